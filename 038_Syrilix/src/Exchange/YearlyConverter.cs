using Syrilix.Common.Appointments;
using static Microsoft.Exchange.WebServices.Data.Recurrence;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Convertes a <see cref="RecurrenceInfo"/> to a <see cref="YearlyPattern"/>.
    /// </summary>
    internal class YearlyConverter : PatternConverter<YearlyPattern>
    {
        /// <summary>
        /// The pattern to convert
        /// </summary>
        protected override RecurrencePattern Pattern => RecurrencePattern.Yearly;

        /// <summary>
        /// Performs the actual conversion from a internal item to an exchange-item.
        /// </summary>
        /// <param name="recurrenceInfo"></param>
        /// <param name="item">The public item.</param>
        /// <returns>The internal exchange-item</returns>
        protected override YearlyPattern ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            var recurrence = base.ConvertInternal(recurrenceInfo, item);
            var start = item.GetStart();
            recurrence.DayOfMonth = start.Day;
            recurrence.Month = (Microsoft.Exchange.WebServices.Data.Month) start.Month;
            return recurrence;
        }
    }
}
