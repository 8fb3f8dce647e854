/*
 * Parses a string to DateTime using the supplied culture, so text such as "01/02/2020" is read in
 * that culture's day and month order.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class DateTimeParser : Parser<DateTime>
    {
        protected override ParseResult<DateTime> ParseInternal(Type type, string value, System.Globalization.CultureInfo culture)
        {
            // Null or empty yields DateTime.MinValue instead of a failure.
            if (string.IsNullOrEmpty(value))
            {
                return ParseResult<DateTime>.FromValue(DateTime.MinValue);
            }

            if (!DateTime.TryParse(value, culture, DateTimeStyles.None, out var dateTimeValue))
            {
                return ParseResult<DateTime>.NotParsed;
            }

            return ParseResult<DateTime>.FromValue(dateTimeValue);
        }
    }
}
