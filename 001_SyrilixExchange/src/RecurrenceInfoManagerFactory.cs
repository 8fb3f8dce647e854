/*
 * Builds a new RecurrenceInfoManager on each call, holding one converter per recurrence kind:
 * none, daily, monthly, weekly and yearly.
 */
using Syrilix.Common.Appointments;

namespace Syrilix.Exchange
{
    internal static class RecurrenceInfoManagerFactory
    {
        public static RecurrenceInfoManager Create()
        {
            return new RecurrenceInfoManager(new IRecurrenceConverter[]
            {
                new NoPatternConverter(),
                new DailyConverter(),
                new MonthlyConverter(),
                new WeeklyConverter(),
                new YearlyConverter()
            });
        }
    }
}
