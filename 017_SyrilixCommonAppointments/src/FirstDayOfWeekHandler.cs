/*
 * Reads and writes RecurrenceInfo.FirstDayOfWeek as a weekday name for the
 * "recurrencefirstdayofweek" field. Null, empty or non-string input falls back to Monday, the same
 * default the RecurrenceInfo constructor sets. Other text is parsed case-insensitively, and
 * Enum.Parse throws on an unknown name.
 */
namespace Syrilix.Common.Appointments
{
    internal class FirstDayOfWeekHandler : RecurrenceInfoHandler
    {
        public override object GetValue(RecurrenceInfo recurrenceInfo)
        {
            return recurrenceInfo.FirstDayOfWeek.ToString();
        }

        public override void SetValue(RecurrenceInfo recurrenceInfo, object value)
        {
            var valueAsString = value as string;
            if (string.IsNullOrEmpty(valueAsString))
            {
                valueAsString = "Monday";
            }

            recurrenceInfo.FirstDayOfWeek = (System.DayOfWeek)System.Enum.Parse(typeof(System.DayOfWeek), valueAsString, true);
        }
    }
}
