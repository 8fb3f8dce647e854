/*
 * Handles the weekly pattern. It writes a weekly element with weekFrequency taken from Interval
 * and one TRUE attribute per selected day, and reads it back by turning each TRUE attribute into a
 * day.
 */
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
			// For example, Interval 2 with Monday and Friday gives weekly weekFrequency=2 mo=TRUE
			// fr=TRUE; days with no value are skipped.
			var weeklyElement = new XElement("weekly", new XAttribute("weekFrequency", recurrenceInfo.Interval));

			foreach (var day in recurrenceInfo.Days)
			{
				if (!day.Day.HasValue)
				{
					continue;
				}

				var dayName = GetShortDayName(day.Day.Value);
				var dayAttribute = new XAttribute(dayName, "TRUE");
				weeklyElement.Add(dayAttribute);
			}

			return weeklyElement.ToString();
		}

		protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
		{
			var info = new RecurrenceInfo
				{
					Pattern = RecurrencePattern.Weekly,
					Interval = recurrenceData.ReadAttribute("weekFrequency", 1)
				};

			if (recurrenceData.Attributes == null)
			{
				return info;
			}

			foreach (XmlAttribute attribute in recurrenceData.Attributes)
			{
				// Only attributes whose value is TRUE, in any case, are kept; GetDay maps each
				// name by prefix, and names that match no day are dropped.
				if (!attribute.Value.Equals("TRUE", System.StringComparison.InvariantCultureIgnoreCase))
				{
					continue;
				}

				var day = GetDay(attribute.Name);
				if (day.HasValue)
				{
					info.AddDay(new RecurrenceDay(day.Value));
				}
			}

			return info;
		}
	}
}
