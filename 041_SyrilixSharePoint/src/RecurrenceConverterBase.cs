/*
 * Shared logic for converters between RecurrenceInfo and SharePoint's recurrence XML. Each
 * subclass names the XPath(s) of its repeat element and converts that inner element in both
 * directions. This class selects a converter by pattern or by matching XPath and wraps the inner
 * element in the recurrence, rule and repeat elements. It also writes and reads the first day of
 * the week and the end condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Syrilix.Common.Appointments;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
    internal abstract class RecurrenceConverterBase : IRecurrenceConverter
    {
        private readonly RecurrencePattern _pattern;

        protected RecurrenceConverterBase(RecurrencePattern pattern)
        {
            _pattern = pattern;
        }

        protected abstract IEnumerable<string> GetXPaths();

        protected abstract string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item);

        protected abstract RecurrenceInfo ConvertInternal(XmlNode recurrenceInfo, IRecurrenceItem item);

        public bool CanConvertFrom(RecurrenceInfo recurrenceInfo)
        {
            return recurrenceInfo.Pattern == _pattern;
        }

        /// <summary>
        /// Only a non-empty string qualifies; it is parsed as XML and must match at least one XPath
        /// from GetXPaths.
        /// </summary>
        public virtual bool CanConvertFrom(object recurrence)
        {
            if (String.IsNullOrEmpty(recurrence as string))
                return false;

            return GetPatternNode(recurrence) != null;
        }

        /// <summary>
        /// Returns the first node matched, trying XPaths in the order GetXPaths lists them.
        /// </summary>
        private XmlNode GetPatternNode(object recurrence)
        {
            XmlDocument document = CreateDocument(recurrence);

            return GetXPaths()
                .Select(document.SelectSingleNode)
                .FirstOrDefault(x => x != null);
        }

        protected static XmlDocument CreateDocument(object recurrenceData)
        {
            var document = new XmlDocument();
            document.LoadXml((String)recurrenceData);
            return document;
        }

        /// <summary>
        /// An empty inner element yields an empty string with no wrapper. Without an end the rule
        /// carries repeatForever FALSE. With an end, a positive occurrence count wins over the end
        /// date; for example, 5 gives &lt;repeatInstances&gt;5&lt;/repeatInstances&gt;.
        /// </summary>
        public object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            string recurrenceNode = ConvertInternal(recurrenceInfo, item);

            if (String.IsNullOrEmpty(recurrenceNode))
                return String.Empty;

            String firstDayOfWeek = GetShortDayName(recurrenceInfo.FirstDayOfWeek);
            String endOfRecurrence = "<repeatForever>FALSE</repeatForever>";

            if (recurrenceInfo.HasEnd)
            {
                if (recurrenceInfo.EndAfterOccurrences > 0)
                {
                    endOfRecurrence = String.Format("<repeatInstances>{0}</repeatInstances>", recurrenceInfo.EndAfterOccurrences);
                }
                else
                {
                    // The time part is fixed at midnight followed by a literal Z, whatever time
                    // EndDate holds.
                    endOfRecurrence = String.Format("<windowEnd>{0}</windowEnd>", recurrenceInfo.EndDate.ToString("yyyy-MM-ddT00:00:00Z"));
                }
            }

            return String.Format("<recurrence><rule><firstDayOfWeek>{0}</firstDayOfWeek><repeat>{1}</repeat>{2}</rule></recurrence>", firstDayOfWeek, recurrenceNode, endOfRecurrence);
        }

        /// <summary>
        /// Takes the first two letters, lowercased: Monday becomes "mo", Thursday becomes "th".
        /// </summary>
        protected static String GetShortDayName(DayOfWeek day)
        {
            return day.ToString().Substring(0, 2).ToLower();
        }

        /// <summary>
        /// Parses the string for the rule-level values and locates the repeat element, which the
        /// subclass converts first. The rule-level values then override its defaults.
        /// </summary>
        public RecurrenceInfo ConvertToRecurrenceInfo(object recurrence, IRecurrenceItem item)
        {
            var document = CreateDocument(recurrence);
            XmlNode node = GetPatternNode(recurrence);
            var recurrenceInfo = ConvertInternal(node, item);

            // A missing firstDayOfWeek reads as "mo", which gives Monday.
            DayOfWeek? day = GetDay(document.ReadNodeValue("/recurrence/rule/firstDayOfWeek", "mo"));
            if (day.HasValue) 
                recurrenceInfo.FirstDayOfWeek = day.Value;

            if (document.NodeExists("/recurrence/rule/repeatInstances"))
                recurrenceInfo.EndAfterOccurrences = document.ReadNodeValue("/recurrence/rule/repeatInstances", 1);

            if (document.NodeExists("/recurrence/rule/windowEnd"))
                recurrenceInfo.EndDate = document.ReadNodeValue("/recurrence/rule/windowEnd", DateTime.MinValue);

            return recurrenceInfo;
        }

        /// <summary>
        /// Matches case-insensitively by prefix, in enum order starting at Sunday: "tu" gives
        /// Tuesday, and an ambiguous prefix such as "s" gives Sunday before Saturday. Returns null
        /// when nothing matches.
        /// </summary>
        protected static DayOfWeek? GetDay(string shortName)
        {
            var days = Enum
                .GetValues(typeof(DayOfWeek))
                .Cast<DayOfWeek>()
                .Where(x => x.ToString().StartsWith(shortName, StringComparison.InvariantCultureIgnoreCase))
                .ToArray();

            if (!days.Any())
                return null;

            return days.FirstOrDefault();
        }
    }
}
