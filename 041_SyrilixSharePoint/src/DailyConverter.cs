/*
 * Converts a daily recurrence between RecurrenceInfo and SharePoint's daily repeat element, whose
 * only attribute is the day interval.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using Syrilix.Common.Appointments;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
    internal class DailyConverter : RecurrenceConverterBase
    {
        internal DailyConverter()
            : base(RecurrencePattern.Daily)
        {
        }

        protected override IEnumerable<string> GetXPaths()
        {
            return new[] { "/recurrence/rule/repeat/daily" };
        }

        protected override string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // For example, an interval of 3 yields <daily dayFrequency="3" />; the base class
            // wraps this in the full recurrence XML.
            var node = new XElement("daily", new XAttribute("dayFrequency", recurrenceInfo.Interval));
            return node.ToString();
        }

        protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
        {
            // Reading sets only pattern and interval; 1 is passed as the default when dayFrequency
            // is absent.
            return new RecurrenceInfo()
            {
                Pattern = RecurrencePattern.Daily,
                Interval = recurrenceData.ReadAttribute("dayFrequency", 1)
            };
        }
    }
}
