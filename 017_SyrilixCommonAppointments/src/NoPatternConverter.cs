/*
 * Handles non-recurring items. A RecurrenceInfo whose Pattern is None is written as null, and a
 * null stored value, or one whose ToString is empty, reads back as a fresh RecurrenceInfo. That
 * fresh info has the defaults Pattern None, Interval 1 and FirstDayOfWeek Monday.
 */
using System;

namespace Syrilix.Common.Appointments
{
    public class NoPatternConverter : IRecurrenceConverter
    {
        public bool CanConvertFrom(RecurrenceInfo recurrenceInfo)
        {
            return recurrenceInfo.Pattern == RecurrencePattern.None;
        }

        public bool CanConvertFrom(object recurrence)
        {
            return recurrence == null || recurrence.ToString() == string.Empty;
        }

        public object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            return null;
        }

        public RecurrenceInfo ConvertToRecurrenceInfo(object recurrence, IRecurrenceItem item)
        {
            return new RecurrenceInfo();
        }
    }
}
