/*
 * Converts between RecurrenceInfo and SharePoint recurrence XML. Each subclass is bound to one
 * pattern and supplies the XPaths for its element, plus two ConvertInternal overloads: one writes
 * the inner repeat markup and one reads a found node. The base class adds firstDayOfWeek and the
 * end clause when writing, and reads them back when parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Syrilix.Common.Appointments;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
	internal abstract class RecurrenceConverterBase: IRecurrenceConverter
	{
		private readonly RecurrencePattern _pattern;

		protected RecurrenceConverterBase(RecurrencePattern pattern)
		{
			_pattern = pattern;
		}

		public bool CanConvertFrom(RecurrenceInfo recurrenceInfo)
		{
			return recurrenceInfo.Pattern == _pattern;
		}

		public virtual bool CanConvertFrom(object recurrence)
		{
			// Non-string or empty input is rejected before parsing; a malformed non-empty string
			// still makes LoadXml throw.
			if (string.IsNullOrEmpty(recurrence as string))
			{
				return false;
			}

			return GetPatternNode(recurrence) != null;
		}

		private XmlNode GetPatternNode(object recurrence)
		{
			var xmlDocument = CreateDocument(recurrence);

			// Each XPath is tried in order and the first match is returned, or null if none
			// matches.
			return GetXPaths().
				Select(xmlDocument.SelectSingleNode).
				FirstOrDefault(x => x != null);
		}

		protected abstract IEnumerable<string> GetXPaths();

		protected static XmlDocument CreateDocument(object recurrenceData)
		{
			var recDoc = new XmlDocument();
			recDoc.LoadXml((string) recurrenceData);
			return recDoc;
		}

		public object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
		{
			var pattern = ConvertInternal(recurrenceInfo, item);
			// An empty pattern gives an empty result rather than a rule with no repeat element.
			if (string.IsNullOrEmpty(pattern))
			{
				return string.Empty;
			}
			
			var firstDayOfWeek = GetShortDayName(recurrenceInfo.FirstDayOfWeek);
			var end = "<repeatForever>FALSE</repeatForever>";

			// With no end, repeatForever FALSE is kept. A positive occurrence count wins over the
			// date, so EndAfterOccurrences 5 gives repeatInstances 5 even if EndDate is set.
			if (recurrenceInfo.HasEnd)
			{
				if (recurrenceInfo.EndAfterOccurrences > 0)
				{
					end = string.Format("<repeatInstances>{0}</repeatInstances>",
						recurrenceInfo.EndAfterOccurrences);
				}
				else
				{
					// T and Z are literals here, so the time of day is dropped and no time-zone
					// conversion is made.
					end = string.Format("<windowEnd>{0}</windowEnd>",
						recurrenceInfo.EndDate.ToString("yyyy-MM-ddT00:00:00Z"));
				}
			}

			var rule =
				string.Format(
					"<recurrence><rule><firstDayOfWeek>{0}</firstDayOfWeek><repeat>{1}</repeat>{2}</rule></recurrence>",
					firstDayOfWeek,
					pattern,
					end);
			return rule;
		}

		protected static string GetShortDayName(DayOfWeek day)
		{
			// Takes the first two letters in lower case: Monday gives mo, Thursday gives th.
			return day.ToString().Substring(0, 2).ToLower();
		}

		protected abstract string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item);

		public RecurrenceInfo ConvertToRecurrenceInfo(object recurrence, IRecurrenceItem item)
		{
			var recDoc = CreateDocument(recurrence);
			var patternNode = GetPatternNode(recurrence);
			var info = ConvertInternal(patternNode, item);

			// If the name matches no day, the FirstDayOfWeek set by the subclass is kept.
			var day = GetDay(recDoc.ReadNodeValue("/recurrence/rule/firstDayOfWeek", "mo"));
			if (day.HasValue)
			{
				info.FirstDayOfWeek = day.Value;
			}

			if (recDoc.NodeExists("/recurrence/rule/repeatInstances"))
			{
				info.EndAfterOccurrences = recDoc.ReadNodeValue("/recurrence/rule/repeatInstances", 1);
			}
			if (recDoc.NodeExists("/recurrence/rule/windowEnd"))
			{
				info.EndDate = recDoc.ReadNodeValue("/recurrence/rule/windowEnd", DateTime.MinValue);
			}

			return info;
		}

		protected abstract RecurrenceInfo ConvertInternal(XmlNode recurrenceInfo, IRecurrenceItem item);

		protected static DayOfWeek? GetDay(string shortName)
		{
			// Matches by case-insensitive prefix in enum order. For example, s matches Sunday and
			// Saturday, and Sunday is returned. An empty name matches every day.
			var days = Enum.GetValues(typeof (DayOfWeek)).
				Cast<DayOfWeek>().
				Where(x => x.ToString().StartsWith(shortName, StringComparison.InvariantCultureIgnoreCase)).
				ToArray();
			if (!days.Any())
			{
				return null;
			}

			return days.FirstOrDefault();
		}
	}
}
