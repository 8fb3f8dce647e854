using System;
using System.Linq;
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;
using static Microsoft.Exchange.WebServices.Data.Recurrence;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Converts a <see cref="RecurrenceInfo"/> to a <see cref="WeeklyPattern"/>.
    /// </summary>
    internal class WeeklyConverter : PatternConverter<WeeklyPattern>
    {
        /// <summary>
        /// The pattern to convert
        /// </summary>
        protected override RecurrencePattern Pattern => RecurrencePattern.Weekly;

        /// <summary>
        /// Performs the actual conversion from a internal item to an exchange-item.
        /// </summary>
        /// <param name="recurrenceInfo"></param>
        /// <param name="item">The public item.</param>
        /// <returns>The internal exchange-item</returns>
        protected override WeeklyPattern ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            var recurrence = base.ConvertInternal(recurrenceInfo, item);
            var start = item.GetStart();
            recurrence.FirstDayOfWeek = recurrenceInfo.FirstDayOfWeek;
            if (!recurrenceInfo.Days.Any())
            {
                recurrence.DaysOfTheWeek.Add(start.DayOfWeek);
            }
            foreach (var day in recurrenceInfo.Days)
            {
                if (day.Day != null)
                {
                    recurrence.DaysOfTheWeek.Add(day.Day.Value);
                }
            }
            return recurrence;
        }

        /// <summary>
        /// Performs the actual conversion from a internal item to an exchange-item.
        /// </summary>
        /// <param name="recurrence"></param>
        /// <param name="item">The public item.</param>
        /// <returns>The internal exchange-item</returns>
        protected override RecurrenceInfo ConvertInternal(WeeklyPattern recurrence, IRecurrenceItem item)
        {
            var info = base.ConvertInternal(recurrence, item);
            var start = item.GetStart();
            try
            {
                info.FirstDayOfWeek = recurrence.FirstDayOfWeek;
            }
            catch (ServiceValidationException)
            {
                info.FirstDayOfWeek = DayOfWeek.Sunday;
            }
            if (!recurrence.DaysOfTheWeek.Any())
            {
                info.AddDay(new RecurrenceDay(start.DayOfWeek));
            }
            foreach (var day in recurrence.DaysOfTheWeek)
            {
                info.AddDay(new RecurrenceDay(day));
            }

            return info;
        }
    }
}
