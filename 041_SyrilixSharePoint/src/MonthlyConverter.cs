/*
 * Converts monthly recurrences between RecurrenceInfo and two SharePoint forms. The monthly form
 * repeats on a fixed day of the month, taken from the item's start. The monthlyByDay form repeats
 * on weekday patterns, such as a given occurrence of a named day or of any weekday or weekend day.
 * RecurrenceInfo with no days maps to the first form and with days to the second. Reading inspects
 * the matched element's name to tell the two forms apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common.Appointments;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
    internal class MonthlyConverter : RecurrenceConverterBase
    {
        private const string MONTHLY_PATTERN_XPATH = "/recurrence/rule/repeat/monthly";
        private const string MONTHLY_BY_DAY_PATTERN_XPATH = "/recurrence/rule/repeat/monthlyByDay";

        internal MonthlyConverter()
            : base(RecurrencePattern.Monthly)
        {
        }

        protected override IEnumerable<string> GetXPaths()
        {
            return new[] {MONTHLY_PATTERN_XPATH, MONTHLY_BY_DAY_PATTERN_XPATH};
        }

        /// <summary>
        /// Overrides the base check to look for monthlyByDay first and then monthly, parsing the
        /// string once per lookup.
        /// </summary>
        public override bool CanConvertFrom(object recurrence)
        {
            if (String.IsNullOrEmpty(recurrence as string))
                return false;

            return NodeExists(recurrence, MONTHLY_BY_DAY_PATTERN_XPATH) || NodeExists(recurrence, MONTHLY_PATTERN_XPATH);
        }

        private static Boolean NodeExists(object recurrenceData, string xpath)
        {
            XmlDocument document = CreateDocument(recurrenceData);
            return (document.SelectSingleNode(xpath) != null);
        }

        protected override string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // With no days, the day of month comes from the item's start: an interval of 2 and a
            // start on the 15th give <monthly monthFrequency="2" day="15" />.
            if (!recurrenceInfo.Days.Any())
            {
                var node = new XElement("monthly", new XAttribute("monthFrequency", recurrenceInfo.Interval));
                DateTime date = item.GetStart();
                int day = date.Day;

                node.Add(new XAttribute("day", day));
                return node.ToString();
            }

            var dayNode = new XElement("monthlyByDay", new XAttribute("monthFrequency", recurrenceInfo.Interval));

            // Each day adds its own attributes to the same element: the lowercased interval name
            // as weekdayOfMonth, a two-letter day name set to TRUE, or a weekday or weekend_day
            // flag.
            foreach (RecurrenceDay recurrenceDay in recurrenceInfo.Days)
            {
                if (recurrenceDay.Interval != DayInterval.None)
                    dayNode.Add(new XAttribute("weekdayOfMonth", recurrenceDay.Interval.ToString().ToLower()));

                if (recurrenceDay.Day.HasValue)
                    dayNode.Add(new XAttribute(GetShortDayName(recurrenceDay.Day.Value), "TRUE"));

                if (recurrenceDay.Kind == DayKind.Weekday)
                    dayNode.Add(new XAttribute("weekday", "TRUE"));

                if (recurrenceDay.Kind == DayKind.WeekendDay)
                    dayNode.Add(new XAttribute("weekend_day", "TRUE"));
            }

            return dayNode.ToString();
        }

        protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
        {
            var recurrenceInfo = new RecurrenceInfo
                {
                    Pattern = RecurrencePattern.Monthly,
                    Interval = recurrenceData.ReadAttribute("monthFrequency", 1)
                };

            // A plain monthly element yields only pattern and interval; the day of month is not
            // read back.
            if (recurrenceData.Name.Equals("monthlyByDay", StringComparison.InvariantCultureIgnoreCase))
            {
                // Attributes is null only for nodes that are not elements, in which case no days
                // are added.
                if (recurrenceData.Attributes == null)
                    return recurrenceInfo;

                var days = new List<DayOfWeek>();

                // Only attributes whose value is TRUE are considered, and GetDay turns names such
                // as "tu" into days; names matching no weekday are ignored.
                foreach (XmlAttribute attribute in recurrenceData.Attributes)
                {
                    if (!attribute.Value.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    DayOfWeek? day = GetDay(attribute.Name);

                    if (day.HasValue)
                        days.Add(day.Value);
                }

                // If both flags are set, weekend_day wins because it is applied last.
                bool weekend = recurrenceData.ReadAttribute("weekend_day", false);
                bool weekday = recurrenceData.ReadAttribute("weekday", false);
                DayInterval interval = ParseEnum(recurrenceData, "weekdayOfMonth", DayInterval.None);
                DayKind kind = DayKind.Any;

                if (weekday)
                    kind = DayKind.Weekday;

                if (weekend)
                    kind = DayKind.WeekendDay;

                // Named days each become a RecurrenceDay sharing the same interval; without any,
                // one RecurrenceDay is built from the interval and the day kind.
                if (days.Any())
                {
                    foreach (DayOfWeek day in days)
                        recurrenceInfo.AddDay(new RecurrenceDay(interval, day));
                }
                else
                {
                    recurrenceInfo.AddDay(new RecurrenceDay(interval, kind));
                }
            }

            return recurrenceInfo;
        }

        /// <summary>
        /// A missing or empty attribute keeps defaultValue; otherwise the name is parsed
        /// case-insensitively with Enum.TryParse.
        /// </summary>
        private static T ParseEnum<T>(XmlNode recurrenceData, string attributeName, T defaultValue)
            where T : struct
        {
            var result = defaultValue;
            var attributeValue = recurrenceData.ReadAttribute(attributeName, String.Empty);

            if (!String.IsNullOrEmpty(attributeValue))
                Enum.TryParse(attributeValue, true, out result);

            return result;
        }
    }
}
