/*
 * Parses date-time strings by trying a strict round-trip form first, then a series of
 * culture-based parses. TryParseDateTime runs the strict check and falls back to the compatibility
 * path only when it fails. The compatibility path tries the current culture, the current UI
 * culture, then de-DE, en-US and en-GB in that order, and returns the first success.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Syrilix.Data.Synchronization.Persistence
{
    public static class SerializerHelper
    {
        /// <summary>
        /// The pattern has no anchors, so IsMatch succeeds when the string merely contains this
        /// form somewhere: seven fractional-second digits, then Z or a signed hh:mm offset.
        /// </summary>
        private const string UNIVERSAL_PATTERN =
            @"\d{4}-[01]\d-[0-3]\dT[0-2]\d:[0-5]\d:[0-5]\d.\d{7}(Z|[+-][012]\d:[0-5]\d)"; // strict format

        private static readonly Regex REGEX = new Regex(UNIVERSAL_PATTERN,
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public static bool TryParseDateTime(string dateTimeStr, out DateTime result)
        {
            // When the strict parse fails, the fallback's out value replaces the result.
            return TryParseDateTimeCultureIndependent(dateTimeStr, out result)
                   || TryParseDateTimeForCompatibility(dateTimeStr, out result);
        }

        private static bool TryParseDateTimeCultureIndependent(string dateTimeStr, out DateTime result)
        {
            // Null or empty input yields DateTime.MinValue and false.
            if (String.IsNullOrEmpty(dateTimeStr))
            {
                result = DateTime.MinValue;
                return false;
            }

            if (!REGEX.IsMatch(dateTimeStr))
            {
                result = DateTime.MinValue;
                return false;
            }

            // The regex only guards the format. The parse keeps the stored kind and offset.
            if (DateTime.TryParse(dateTimeStr, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
            {
                return true;
            }

            return false;
        }

        private static bool TryParseDateTimeForCompatibility(string dateTimeStr, out DateTime result)
        {
            // Leading, trailing and inner whitespace is accepted.
            const DateTimeStyles SELECTED_DATE_TIME_STYLE = DateTimeStyles.AllowWhiteSpaces;

            if (DateTime.TryParse(dateTimeStr, CultureInfo.CurrentCulture, SELECTED_DATE_TIME_STYLE, out result))
            {
                return true;
            }

            if (DateTime.TryParse(dateTimeStr, CultureInfo.CurrentUICulture, SELECTED_DATE_TIME_STYLE, out result))
            {
                return true;
            }

            // The first culture that accepts an ambiguous day/month string decides its meaning, so
            // reordering these attempts can change results.
            if (DateTime.TryParse(dateTimeStr, new CultureInfo("de-DE"), SELECTED_DATE_TIME_STYLE, out result))
            {
                return true;
            }

            if (DateTime.TryParse(dateTimeStr, new CultureInfo("en-US"), SELECTED_DATE_TIME_STYLE, out result))
            {
                return true;
            }

            if (DateTime.TryParse(dateTimeStr, new CultureInfo("en-GB"), SELECTED_DATE_TIME_STYLE, out result))
            {
                return true;
            }

            // Result holds DateTime.MinValue from the last failed TryParse.
            return false;
        }
    }
}
