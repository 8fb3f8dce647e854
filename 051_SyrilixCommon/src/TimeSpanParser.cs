/*
 * Parses text such as "01:30:00" into a TimeSpan, with null or empty becoming TimeSpan.Zero.
 */
using System;

namespace Syrilix.Common
{
    internal class TimeSpanParser : Parser<TimeSpan>
    {
        protected override ParseResult<TimeSpan> ParseInternal(Type type, string value, System.Globalization.CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
            {
                return ParseResult<TimeSpan>.FromValue(TimeSpan.Zero);
            }
            // This TimeSpan.TryParse overload uses the current culture, not the culture argument.
            if (!TimeSpan.TryParse(value, out TimeSpan timeSpanValue))
            {
                return ParseResult<TimeSpan>.NotParsed;
            }

            return ParseResult<TimeSpan>.FromValue(timeSpanValue);
        }
    }
}
