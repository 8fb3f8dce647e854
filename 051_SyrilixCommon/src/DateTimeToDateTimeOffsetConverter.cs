using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class DateTimeToDateTimeOffsetConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return targetType == typeof(DateTimeOffset) && sourceValue is DateTime;
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            var dateTime = (DateTime)sourceValue;
            // Values at or below MinValue once in UTC map straight to MinValue, and those at or above
            // MaxValue once in UTC map straight to MaxValue. Building an offset
            // for them could throw, because the local offset pushes them out of range.
            return dateTime.ToUniversalTime() <= DateTime.MinValue
                ? DateTimeOffset.MinValue
                : dateTime.ToUniversalTime() >= DateTime.MaxValue
                    ? DateTimeOffset.MaxValue
                    : new DateTimeOffset((DateTime)sourceValue);
        }
    }
}
