/*
 * Converts weekly recurrences in both directions between the shared RecurrenceInfo model and the
 * EWS WeeklyPattern. On top of what the base PatternConverter copies, it sets the week-start day
 * and the days of the week. When no days are given, the weekday of the item's start is used; for
 * example, an item starting on a Tuesday with no days recurs on Tuesdays.
 */
using System;
using System.Linq;
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;
using static Microsoft.Exchange.WebServices.Data.Recurrence;

namespace Syrilix.Exchange
{
    internal class WeeklyConverter : PatternConverter<WeeklyPattern>
    {
        protected override RecurrencePattern Pattern
        {
            get { return RecurrencePattern.Weekly; }
        }

        protected override WeeklyPattern ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            var recurrence = base.ConvertInternal(recurrenceInfo, item);
            var start = item.GetStart();
            recurrence.FirstDayOfWeek = recurrenceInfo.FirstDayOfWeek;

            if (!recurrenceInfo.Days.Any())
            {
                recurrence.DaysOfTheWeek.Add(start.DayOfWeek);
            }

            foreach (var recurrenceDay in recurrenceInfo.Days)
            {
                // Days whose Day is null are skipped when building the EWS pattern.
                if (recurrenceDay.Day != null)
                    recurrence.DaysOfTheWeek.Add(recurrenceDay.Day.Value);
            }

            return recurrence;
        }

        protected override RecurrenceInfo ConvertInternal(WeeklyPattern recurrence, IRecurrenceItem item)
        {
            var recurrenceInfo = base.ConvertInternal(recurrence, item);
            var start = item.GetStart();
            try
            {
                recurrenceInfo.FirstDayOfWeek = recurrence.FirstDayOfWeek;
            }
            catch (ServiceValidationException)
            {
                recurrenceInfo.FirstDayOfWeek = DayOfWeek.Sunday;
            }

            if (!recurrence.DaysOfTheWeek.Any())
            {
                recurrenceInfo.AddDay(new RecurrenceDay(start.DayOfWeek));
            }

            foreach (var day in recurrence.DaysOfTheWeek)
            {
                recurrenceInfo.AddDay(new RecurrenceDay(day));
            }
            return recurrenceInfo;
        }
    }
}
