namespace Syrilix.SharePoint
{
    using Common;
    using Common.Appointments;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Xml;

    /// <summary>
    /// Converts <see cref="RecurrenceInfo"/> for pattern <see cref="RecurrencePattern.Monthly"/>.
    /// </summary>
    /// <example>
    /// <c><![CDATA[
    /// <recurrence>
    ///    <rule>
    ///        <firstDayOfWeek>su</firstDayOfWeek>
    ///        <repeat> 
    ///            <monthly day="22" monthFrequency="1" />
    ///        </repeat>
    ///        <repeatInstances>10</repeatInstances>
    ///    </rule>
    /// </recurrence>
    /// 
    /// <recurrence>
    ///    <rule>
    ///        <firstDayOfWeek>su</firstDayOfWeek> 
    ///        <repeat> 
    ///            <monthlyByDay weekdayOfMonth="second" weekend_day="TRUE" monthFrequency="1" />
    ///        </repeat> 
    ///        <repeatInstances>10</repeatInstances>
    ///    </rule>
    /// </recurrence>
    /// ]]></c>
    /// </example>
    internal class MonthlyConverter : RecurrenceConverterBase
    {
        #region Constants
        private const string MONTHLY_PATTERN_XPATH = "/recurrence/rule/repeat/monthly";
        private const string MONTHLY_BY_DAY_PATTERN_XPATH = "/recurrence/rule/repeat/monthlyByDay";
        #endregion

        #region Contructors
        /// <summary>
        /// Initializes a new instance of <see cref="MonthlyConverter"/>.
        /// </summary>
        internal MonthlyConverter() : base(RecurrencePattern.Monthly) {}
        #endregion

        #region Overrides
        /// <summary>
        /// Gets XPath for pattern nodes.
        /// </summary>
        protected override IEnumerable<string> GetXPaths()
        {
            return new [] { MONTHLY_PATTERN_XPATH, MONTHLY_BY_DAY_PATTERN_XPATH };
        }

        /// <summary>
        /// Confirms if the recurrence string can be converted from SharePoint format.
        /// </summary>
        /// <param name="recurrence">Recurrence as string.</param>
        /// <returns><value>True</value> if recurrence string can be converted.</returns>
        public override bool CanConvertFrom(object recurrence)
        {
            // Non-string or empty input is rejected before any XML is parsed.
            if (string.IsNullOrEmpty(recurrence as string))
            {
                return false;
            }

            // Each check parses the document again, so the XML can be parsed up to twice here.
            return NodeExists(recurrence, MONTHLY_BY_DAY_PATTERN_XPATH) ||
                   NodeExists(recurrence, MONTHLY_PATTERN_XPATH);
        }

        /// <summary>
        /// Tries to load recurrence node from XML.
        /// </summary>
        /// <param name="recurrenceData">String containing recurrence.</param>
        /// <param name="xpath">Xpath of the node.</param>
        /// <returns>True if node is found by xpath.</returns>
        private static bool NodeExists(object recurrenceData, string xpath)
        {
            XmlDocument document = CreateDocument(recurrenceData);
            return document.SelectSingleNode(xpath) != null;
        }

        /// <summary>
        /// Converts from RecurrenceInfo to SharePoint XML.
        /// </summary>
        /// <param name="recurrenceInfo"><see cref="RecurrenceInfo"/> to convert.</param>
        /// <param name="item">IRecurrenceItem to get start time from to add to recurrence.</param>
        /// <example>
        /// <code><![CDATA[
        /// <recurrence>
        ///    <rule>
        ///        <firstDayOfWeek>su</firstDayOfWeek>
        ///        <repeat> 
        ///            <monthly day="22" monthFrequency="1" />
        ///        </repeat>
        ///        <repeatInstances>10</repeatInstances>
        ///    </rule>
        /// </recurrence>
        /// 
        /// <recurrence>
        ///    <rule>
        ///        <firstDayOfWeek>su</firstDayOfWeek> 
        ///        <repeat> 
        ///            <monthlyByDay weekdayOfMonth="second" weekend_day="TRUE" monthFrequency="1" />
        ///        </repeat> 
        ///        <repeatInstances>10</repeatInstances>
        ///    </rule>
        /// </recurrence>
        /// ]]></code>
        /// </example>
        /// <returns>String value of recurrence info.</returns>
        protected override string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // With no days set the rule becomes "day N of every month", where N is the item's
            // start day; a start on the 22nd gives day="22".
            if (!recurrenceInfo.Days.Any())
            {
                XElement monthlyNode = new XElement("monthly", new XAttribute("monthFrequency", recurrenceInfo.Interval));
                var startTime = item.GetStart();
                var day = startTime.Day;
                monthlyNode.Add(new XAttribute("day", day));
                return monthlyNode.ToString();
            }

            var monthlyByDayNode = new XElement("monthlyByDay", new XAttribute("monthFrequency", recurrenceInfo.Interval));
            // Each day adds attributes to the same node; a second day that sets the same attribute
            // again makes XElement throw for a duplicate.
            foreach (var day in recurrenceInfo.Days)
            {
                if (day.Interval != default(DayInterval))
                {
                    // The enum name is written in lower case, so Second becomes "second".
                    monthlyByDayNode.Add(new XAttribute("weekdayOfMonth", day.Interval.ToString().ToLower()));
                }
                if (day.Day.HasValue)
                {
                    monthlyByDayNode.Add(new XAttribute(GetShortDayName(day.Day.Value), "TRUE"));
                }
                if (day.Kind == DayKind.Weekday)
                {
                    monthlyByDayNode.Add(new XAttribute("weekday", "TRUE"));
                }

                if (day.Kind == DayKind.WeekendDay)
                {
                    monthlyByDayNode.Add(new XAttribute("weekend_day", "TRUE"));
                }
            }

            return monthlyByDayNode.ToString();
        }

        /// <summary>
        /// Converts from SharePoint format to <see cref="RecurrenceInfo"/> that can copy properties.
        /// </summary> 
        /// <param name="recurrenceData">Monthly node to convert.</param>
        /// <example>
        /// <code><![CDATA[
        /// <recurrence>
        ///    <rule>
        ///        <firstDayOfWeek>su</firstDayOfWeek>
        ///        <repeat> 
        ///            <monthly day="22" monthFrequency="1" />
        ///        </repeat>
        ///        <repeatInstances>10</repeatInstances>
        ///    </rule>
        /// </recurrence>
        /// 
        /// <recurrence>
        ///    <rule>
        ///        <firstDayOfWeek>su</firstDayOfWeek> 
        ///        <repeat> 
        ///            <monthlyByDay weekdayOfMonth="second" weekend_day="TRUE" monthFrequency="1" />
        ///        </repeat> 
        ///        <repeatInstances>10</repeatInstances>
        ///    </rule>
        /// </recurrence>
        /// ]]></code>
        /// </example>
        /// <returns>Recurrence info based on SharePoint data.</returns>
        protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
        {
            RecurrenceInfo recurrenceInfo = new RecurrenceInfo
            {
                Pattern = RecurrencePattern.Monthly,
                Interval = recurrenceData.ReadAttribute<int>("monthFrequency", 1),
            };

            if (recurrenceData.Name.Equals("monthlyByDay", StringComparison.InvariantCultureIgnoreCase))
            {
                if (recurrenceData.Attributes == null)
                {
                    return recurrenceInfo;
                }

                var dayList = new List<DayOfWeek>();
                foreach (XmlAttribute attribute in recurrenceData.Attributes)
                {
                    // Every attribute whose value is TRUE is tried as a day name; GetDay returning
                    // null skips it, as with weekday and weekend_day.
                    if (attribute.Value.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var day = GetDay(attribute.Name);
                        if (day != null)
                        {
                            dayList.Add(day.Value);
                        }
                    }
                }

                var isWeekendDay = recurrenceData.ReadAttribute("weekend_day", false);
                var isWeekDay = recurrenceData.ReadAttribute("weekday", false);

                var dayInterval = ParseEnum(recurrenceData, "weekdayOfMonth", DayInterval.None);
                DayKind dayKind = DayKind.Any;

                // When both flags are set, weekend_day wins because it is checked last.
                if (isWeekDay)
                {
                    dayKind = DayKind.Weekday;
                }
                if (isWeekendDay)
                {
                    dayKind = DayKind.WeekendDay;
                }
                // Named days take precedence: one day is added for each, and dayKind is then
                // ignored.
                if (dayList.Any())
                {
                    foreach (DayOfWeek day in dayList)
                    {
                        recurrenceInfo.AddDay(new RecurrenceDay(dayInterval, day));
                    }

                    return recurrenceInfo;
                }

                // With no named days a single day of the chosen kind is added, for example the
                // second weekend day.
                recurrenceInfo.AddDay(new RecurrenceDay(dayInterval, dayKind));
            }

            return recurrenceInfo;
        }

        private static T ParseEnum<T>(XmlNode recurrenceData, string attributeName, T defaultValue) where T : struct
        {
            var result = defaultValue;
            var value = recurrenceData.ReadAttribute(attributeName, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                // Case-insensitive parse; a value that fails to parse leaves the default unless
                // TryParse changes result on failure.
                value.TryParse(true, out result);
            }
            return result;
        }
        #endregion
    }
}
