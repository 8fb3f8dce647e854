/*
 * Parses configuration-style strings to bool, accepting the short forms listed here before falling
 * back to bool.TryParse.
 */
using System;
using System.Linq;

namespace Syrilix.Common
{
    internal class BooleanParser : Parser<bool>
    {
        private static readonly string[] TRUE_EQUIVALENTS = { "T", "1", "Y", "Yes" };
        private static readonly string[] FALSE_EQUIVALENTS = { "F", "0", "N", "No" };

        protected override ParseResult<bool> ParseInternal(Type type, string value, System.Globalization.CultureInfo culture)
        {
            // Null or empty maps to false rather than to a parse failure.
            if (string.IsNullOrEmpty(value))
            {
                return ParseResult<bool>.FromValue(false);
            }

            // Short forms are checked first. Anything else, such as "true", falls through to
            // bool.TryParse.
            if (TRUE_EQUIVALENTS.Any(e => StringExtender.EqualsIgnoreCase(e, value)))
            {
                return ParseResult<bool>.FromValue(true);
            }

            if (FALSE_EQUIVALENTS.Any(e => StringExtender.EqualsIgnoreCase(e, value)))
            {
                return ParseResult<bool>.FromValue(false);
            }

            // bool.TryParse accepts "true" or "false" in any case. Text such as "2" fails and
            // yields NotParsed.
            if (!bool.TryParse(value, out bool boolValue))
            {
                return ParseResult<bool>.NotParsed;
            }

            return ParseResult<bool>.FromValue(boolValue);
        }
    }
}
