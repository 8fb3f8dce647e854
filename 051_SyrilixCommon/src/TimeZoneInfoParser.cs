/*
 * Resolves a time zone by its system identifier. An unknown identifier throws from
 * FindSystemTimeZoneById rather than returning NotParsed.
 */
using System;

namespace Syrilix.Common
{
    internal class TimeZoneInfoParser : Parser<TimeZoneInfo>
    {
        protected override ParseResult<TimeZoneInfo> ParseInternal(Type type, string value, System.Globalization.CultureInfo culture)
        {
            var timezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(value);

            return ParseResult<TimeZoneInfo>.FromValue(timezoneInfo);
        }
    }
}
