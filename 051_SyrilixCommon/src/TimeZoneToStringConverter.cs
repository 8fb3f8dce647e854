/*
 * Writes a TimeZoneInfo as its Id, the identifier that TimeZoneInfoParser resolves back to the
 * same zone.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class TimeZoneToStringConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return sourceValue is TimeZoneInfo && targetType == typeof(string);
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            return ((TimeZoneInfo)sourceValue).Id;
        }
    }
}
