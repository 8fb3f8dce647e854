/*
 * Marks the EWS daily recurrence pattern as the daily pattern, inheriting all conversion from the
 * base converter.
 */
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
  internal class DailyConverter : PatternConverter<Recurrence.DailyPattern>
  {
    protected override RecurrencePattern Pattern
    {
      get { return RecurrencePattern.Daily; }
    }
  }
}
