/*
 * Builds an EWS YearlyPattern whose date comes from the item's start; for example, a start on 14
 * March gives DayOfMonth 14 and the month number 3 cast to Month. Conversion back to
 * RecurrenceInfo is left to the base PatternConverter.
 */
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;
using static Microsoft.Exchange.WebServices.Data.Recurrence;

namespace Syrilix.Exchange
{
    internal class YearlyConverter : PatternConverter<YearlyPattern>
    {
        protected override RecurrencePattern Pattern
        {
            get { return RecurrencePattern.Yearly; }
        }

        protected override YearlyPattern ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            var recurrence = base.ConvertInternal(recurrenceInfo, item);
            var start = item.GetStart();
            recurrence.DayOfMonth = start.Day;
            recurrence.Month = (Month)start.Month;
            return recurrence;
        }
    }
}
