/*
 * Reports the common Daily recurrence pattern for the EWS daily recurrence pattern type, through
 * the generic PatternConverter base.
 */
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class DailyConverter : PatternConverter<Recurrence.DailyPattern>
    {
        protected override Common.Appointments.RecurrencePattern Pattern
        {
            get { return Common.Appointments.RecurrencePattern.Daily; }
        }
    }
}
