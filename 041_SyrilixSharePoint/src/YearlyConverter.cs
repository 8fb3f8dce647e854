/*
 * Converts yearly recurrences between RecurrenceInfo and SharePoint's yearly repeat element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common.Appointments;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
    internal class YearlyConverter : RecurrenceConverterBase
    {
        internal YearlyConverter()
            : base(RecurrencePattern.Yearly)
        {
        }

        protected override IEnumerable<string> GetXPaths()
        {
            return new[] { "/recurrence/rule/repeat/yearly" };
        }

        protected override string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // Day and month come from the item's start, not from RecurrenceInfo: an item starting
            // on 3 March with interval 1 gives yearFrequency 1, day 3, month 3.
            var start = item.GetStart();
            var node = new XElement("yearly",
                                    new XAttribute("yearFrequency", recurrenceInfo.Interval),
                                    new XAttribute("day", start.Day),
                                    new XAttribute("month", start.Month));

            return node.ToString();
        }

        /// <summary>
        /// Only pattern and interval are read back; the day and month attributes are not read.
        /// </summary>
        protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
        {
            return new RecurrenceInfo
                {
                    Pattern = RecurrencePattern.Yearly,
                    Interval = recurrenceData.ReadAttribute("yearFrequency", 1)
                };
        }
    }
}
