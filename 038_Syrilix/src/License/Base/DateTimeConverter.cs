/*
 * Formats and parses dates with one fixed pattern: two-digit day and month, then a four-digit
 * year, separated by dots. ParseExact rejects any other shape with a FormatException.
 */
using System;

namespace Syrilix.License.Base
{
    internal static class DateTimeConverter
    {
        private const string DATE_TIME_FORMAT_STRING = "dd.MM.yyyy";

        public static string ToString(DateTime date)
        {
            return date.ToString(DATE_TIME_FORMAT_STRING);
        }

        public static DateTime Parse(string stringValue)
        {
            return DateTime.ParseExact(stringValue, DATE_TIME_FORMAT_STRING, null);
        }
    }
}
