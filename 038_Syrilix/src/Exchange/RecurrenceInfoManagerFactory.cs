/*
 * Builds a RecurrenceInfoManager with converters for no pattern and for daily, monthly, weekly and
 * yearly recurrences; each call creates new instances.
 */
using Syrilix.Common.Appointments;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Factory for an exchange-<see cref="RecurrenceInfoManager"/>.
    /// </summary>
    internal static class RecurrenceInfoManagerFactory
    {
        public static RecurrenceInfoManager Create()
        {
            return new RecurrenceInfoManager(
                new NoPatternConverter(),
                new DailyConverter(),
                new MonthlyConverter(),
                new WeeklyConverter(),
                new YearlyConverter());
        }
    }
}
