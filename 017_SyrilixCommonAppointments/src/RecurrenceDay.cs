/*
 * Immutable description of one recurrence day: either a plain weekday, or an interval combined
 * with a weekday or a DayKind. Properties left unset keep their defaults (Kind Any, Interval None,
 * Day null), which DaysHandler and AddDay rely on to tell the forms apart.
 */
using System;

namespace Syrilix.Common.Appointments
{
    public class RecurrenceDay
    {
        public RecurrenceDay(DayOfWeek day)
        {
            Day = day;
        }

        public RecurrenceDay(DayInterval interval, DayKind kind)
        {
            Interval = interval;
            Kind = kind;
        }

        public RecurrenceDay(DayInterval interval, DayOfWeek? day)
        {
            Day = day;
            Interval = interval;
        }

        public DayKind Kind { get; private set; }

        public DayInterval Interval { get; private set; }

        public DayOfWeek? Day { get; private set; }
    }
}
