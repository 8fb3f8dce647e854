/*
 * Handles the yearly pattern: writes yearFrequency from Interval plus the day and month of the
 * item's start, and reads back only the frequency.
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
			var yearFrequencyAttribute = new XAttribute("yearFrequency", recurrenceInfo.Interval);
			// Day and month come from item.GetStart, not from RecurrenceInfo, so a start on day 14
			// of month 3 with Interval 1 gives yearly yearFrequency=1 day=14 month=3.
			var startDate = item.GetStart();
			var dayAttribute = new XAttribute("day", startDate.Day);
			var monthAttribute = new XAttribute("month", startDate.Month);
			var rule = new XElement("yearly", yearFrequencyAttribute, dayAttribute, monthAttribute);
			return rule.ToString();
		}

		protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
		{
			// The day and month attributes are not read; only yearFrequency is restored, with 1
			// passed as its default.
			return new RecurrenceInfo
				{
					Pattern = RecurrencePattern.Yearly,
					Interval = recurrenceData.ReadAttribute("yearFrequency", 1)
				};
		}
	}
}
