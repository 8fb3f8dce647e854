/*
 * Converts weekly recurrences between RecurrenceInfo and SharePoint's weekly repeat element. The
 * interval is written as weekFrequency, and each selected day becomes a two-letter attribute set
 * to TRUE. Reading reverses this, so days survive a round trip, while the start, end and first day
 * of the week are handled by the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common.Appointments;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
    internal class WeeklyConverter : RecurrenceConverterBase
    {
        internal WeeklyConverter()
            : base(RecurrencePattern.Weekly)
        {
        }

        protected override IEnumerable<string> GetXPaths()
        {
            return new[] { "/recurrence/rule/repeat/weekly" };
        }

        protected override string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            var node = new XElement("weekly", new XAttribute("weekFrequency", recurrenceInfo.Interval));

            // Days without a specific weekday, such as the weekday or weekend-day kinds, are
            // skipped, since the weekly form only has per-day flags.
            foreach (RecurrenceDay recurrenceDay in recurrenceInfo.Days)
            {
                if (recurrenceDay.Day.HasValue)
                {
                    string dayName = GetShortDayName(recurrenceDay.Day.Value);
                    node.Add(new XAttribute(dayName, "TRUE"));
                }
            }

            return node.ToString();
        }

        protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
        {
            var recurrenceInfo = new RecurrenceInfo
                {
                    Pattern = RecurrencePattern.Weekly,
                    Interval = recurrenceData.ReadAttribute("weekFrequency", 1)
                };

            if (recurrenceData.Attributes == null)
                return recurrenceInfo;

            // Every attribute whose value is TRUE and whose name prefixes a weekday becomes a day:
            // mo="TRUE" fr="TRUE" gives Monday and Friday, while weekFrequency is ignored because
            // its value is not TRUE.
            foreach (XmlAttribute attribute in recurrenceData.Attributes)
            {
                if (attribute.Value.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase))
                {
                    DayOfWeek? day = GetDay(attribute.Name);

                    if (day.HasValue)
                        recurrenceInfo.AddDay(new RecurrenceDay(day.Value));
                }
            }

            return recurrenceInfo;
        }
    }
}
