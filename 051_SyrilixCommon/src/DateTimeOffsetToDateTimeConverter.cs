/*
 * Converts a DateTimeOffset to a DateTime by taking its DateTime property, which keeps the clock
 * time and drops the offset.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class DateTimeOffsetToDateTimeConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return targetType == typeof(DateTime) && sourceValue is DateTimeOffset;
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            return ((DateTimeOffset)sourceValue).DateTime;
        }
    }
}
