/*
 * Converts the end condition of a RecurrenceInfo to and from text for the "recurrenceend" field:
 * an empty string for no end, an occurrence count, or an end date. The -1 value of
 * EndAfterOccurrences decides which of the last two is current, and the RecurrenceInfo setters
 * keep HasEnd and that value consistent.
 */
using System;

namespace Syrilix.Common.Appointments
{
    internal class RecurrenceEndHandler : RecurrenceInfoHandler
    {
        public override object GetValue(RecurrenceInfo recurrenceInfo)
        {
            if (!recurrenceInfo.HasEnd)
            {
                return string.Empty;
            }

            // A count takes precedence over a date; setting EndDate resets the count to -1, so 5
            // occurrences gives "5".
            if (recurrenceInfo.EndAfterOccurrences != -1)
            {
                return recurrenceInfo.EndAfterOccurrences.ToString();
            }

            return recurrenceInfo.EndDate.ToShortDateString();
        }

        public override void SetValue(RecurrenceInfo recurrenceInfo, object value)
        {
            var valueAsString = value as string;
            if (string.IsNullOrEmpty(valueAsString))
            {
                // Only the flag is cleared; any stored count or date remains, but GetValue ignores
                // it while HasEnd is false.
                recurrenceInfo.HasEnd = false;
                return;
            }

            // Integers are tried before dates, so "10" always means ten occurrences; zero or a
            // negative number makes the EndAfterOccurrences setter throw rather than falling
            // through to the date check.
            if (int.TryParse(valueAsString, out var valueAsNumber))
            {
                recurrenceInfo.EndAfterOccurrences = valueAsNumber;
                return;
            }

            // Parsed with the current culture, matching the ToShortDateString output of GetValue.
            if (DateTime.TryParse(valueAsString, out var valueAsDate))
            {
                recurrenceInfo.EndDate = valueAsDate;
                return;
            }

            throw ErrorHandling.CreateException<ArgumentException>("The value '{0}' is not a valid end specification for a recurring event. Allowed are only a number (number of ocurrences), a date (end date) or an empty string (no end)!", valueAsString);
        }
    }
}
