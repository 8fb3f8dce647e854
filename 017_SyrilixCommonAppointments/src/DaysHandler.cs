/*
 * Converts the day selection of a RecurrenceInfo to and from text, and is registered under
 * "recurrencedays" in RecurrenceInfo's handler table. GetValue writes one of two forms: a
 * comma-joined list of weekday names, or a single entry made of an optional interval word and a
 * day name or kind word. SetValue reads the same forms back, clearing the existing days first and
 * adding entries through AddDay, whose checks decide which combinations are accepted.
 */
using System.Linq;

namespace Syrilix.Common.Appointments
{
    internal class DaysHandler : RecurrenceInfoHandler
    {
        public override object GetValue(RecurrenceInfo recurrenceInfo)
        {
            if (!recurrenceInfo.Days.Any())
            {
                return string.Empty;
            }

            // When there are several entries, AddDay has made sure each names a weekday and has
            // Interval None, so only the names are joined: Monday and Wednesday build
            // "Monday,Wednesday," and TrimEnd drops the trailing comma.
            if (recurrenceInfo.Days.Count() > 1)
            {
                return recurrenceInfo.Days.Aggregate(
                    string.Empty,
                    (current, item) => current + item.Day + ",").TrimEnd(',');
            }

            // A single entry falls back to "day", then takes the kind word, then the weekday name,
            // so a set Day wins over the kind and any other kind stays "day".
            var day = recurrenceInfo.Days.Single();
            var dayValue = "day";
            if (day.Kind == DayKind.WeekendDay)
            {
                dayValue = "weekend-day";
            }

            if (day.Kind == DayKind.Weekday)
            {
                dayValue = "weekday";
            }

            if (day.Day != null)
            {
                dayValue = day.Day.ToString();
            }

            var interval = string.Empty;
            // The interval is left out when it is the enum's zero value; otherwise its name and a
            // space come first, giving the interval name followed by " weekend-day", for example.
            if (day.Interval != 0)
            {
                interval = string.Format("{0} ", day.Interval);
            }

            return string.Format("{0}{1}", interval, dayValue);
        }
        
        public override void SetValue(RecurrenceInfo recurrenceInfo, object value)
        {
            // A value that is not a string becomes null here and, like an empty string, leaves the
            // days cleared.
            var valueAsString = value as string;
            // Clearing first makes each call replace the whole selection, and it lets the single
            // AddDay calls below pass AddDay's empty-list checks.
            recurrenceInfo.ClearDays();
            if (string.IsNullOrEmpty(valueAsString))
            {
                return;
            }

            DayInterval interval;
            // If the first space-separated word parses as a DayInterval (ignoring case), the text
            // is treated as the interval form that GetValue writes, and the second word is the
            // day.
            if (System.Enum.TryParse(valueAsString.Split(' ').FirstOrDefault(), true,  out interval))
            {
                var day = valueAsString.Split(' ').ElementAt(1);
                System.DayOfWeek? dayOfWeek = null;
                DayKind? dayKind = null;
                // The second word may be a weekday name or a kind word; "weekend-day" matches with
                // or without its hyphen, while "weekday" and "day" must match exactly apart from
                // case.
                if (System.Enum.TryParse(day, true, out System.DayOfWeek worked))
                {
                    dayOfWeek = worked;
                }

                if (day.Replace("-","").ToLower() == "weekendday")
                {
                    dayKind = DayKind.WeekendDay;
                }

                if (day.ToLower() == "weekday")
                {
                    dayKind = DayKind.Weekday;
                }

                if (day.ToLower() == "day")
                {
                    dayKind = DayKind.Any;
                }

                if (dayOfWeek == null && dayKind == null)
                {
                    throw ErrorHandling.CreateException("The day '{0}' is not valid!", day);
                }

                // The item is built from the kind when a kind word matched, and otherwise from the
                // weekday name.
                var item = new RecurrenceDay(interval, dayOfWeek);
                if (dayKind != null)
                {
                    item = new RecurrenceDay(interval, dayKind.Value);
                }

                recurrenceInfo.AddDay(item);
                return;
            }

            // Without an interval word each comma-separated entry must be a weekday name, except
            // a single day kind written alone; Enum.Parse throws otherwise, and AddDay rejects duplicates.
            var days = valueAsString.Split(',');
            // A lone entry is first checked against the kind words, with surrounding spaces
            // trimmed and hyphens removed, and a match is stored with the default interval.
            if (days.Length == 1)
            {
                var kindText = days[0].Trim().Replace("-", "").ToLower();
                DayKind? singleKind = null;
                if (kindText == "weekendday")
                {
                    singleKind = DayKind.WeekendDay;
                }

                if (kindText == "weekday")
                {
                    singleKind = DayKind.Weekday;
                }

                if (kindText == "day")
                {
                    singleKind = DayKind.Any;
                }

                if (singleKind != null)
                {
                    recurrenceInfo.AddDay(new RecurrenceDay(default(DayInterval), singleKind.Value));
                    return;
                }
            }
            // Each entry is trimmed before parsing, so "Monday, Wednesday" gives the same two days
            // as "Monday,Wednesday".
            foreach (var day in days)
            {
                var dayOfWeek = (System.DayOfWeek)System.Enum.Parse(typeof(System.DayOfWeek), day.Trim(), true);
                recurrenceInfo.AddDay(new RecurrenceDay(dayOfWeek));
            }
        }
    }
}
