namespace Syrilix.SharePoint
{
    using Common.Appointments;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;
    using Xml;

    /// <summary>
    /// Converts <see cref="RecurrenceInfo"/> for pattern <see cref="RecurrencePattern.Daily"/>.
    /// </summary>
    /// <example>
    /// <c><![CDATA[
    /// <recurrence>
    ///    <rule>
    ///        <firstDayOfWeek>su</firstDayOfWeek>
    ///        <repeat> 
    ///            <daily dayFrequency="1" />
    ///        </repeat>
    ///        <repeatInstances>10</repeatInstances>
    ///    </rule>
    /// </recurrence>
    /// ]]></c>
    /// </example>
    internal class DailyConverter : RecurrenceConverterBase
    {
        #region Contructors
        /// <summary>
        /// Initializes a new instance of <see cref="DailyConverter"/>.
        /// </summary>
        internal DailyConverter() : base(RecurrencePattern.Daily)
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Gets the XPath for <see cref="RecurrencePattern.Daily"/> node in Repeat node.
        /// </summary>
        protected override IEnumerable<string> GetXPaths()
        {
            // Only this one node path is matched for the daily pattern.
            return new[] { "/recurrence/rule/repeat/daily" };
        }

        /// <summary>
        /// Converts from RecurrenceInfo to SharePoint XML.
        /// </summary>
        /// <param name="recurrenceInfo"><see cref="RecurrenceInfo"/> to convert.</param>
        /// <param name="item">IRecurrenceItem to get start time from to add to recurrence.</param>
        /// <returns>String representation of RecurrenceInfo in SharePoint format.</returns>
        /// <example>
        /// <code><![CDATA[
        /// <recurrence>
        ///    <rule>
        ///        <firstDayOfWeek>su</firstDayOfWeek>
        ///        <repeat> 
        ///            <daily dayFrequency="1" />
        ///        </repeat>
        ///        <repeatInstances>10</repeatInstances>
        ///    </rule>
        /// </recurrence>
        /// ]]></code>
        /// </example>
        protected override string ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // Only the interval is written; the rest of the rule is not produced here.
            XElement dailyNode = new XElement("daily", new XAttribute("dayFrequency", recurrenceInfo.Interval));
            return dailyNode.ToString();            
        }

        /// <summary>
        /// Converts from SharePoint XML to <see cref="RecurrenceInfo"/>.
        /// </summary>
        /// <param name="recurrenceData">Daily node to convert.</param>
        /// <param name="item">IRecurrenceItem to grab item's start time to add to recurrence.</param>
        /// <returns>Recurrence info based on SharePoint data.</returns>
        /// <example>
        /// <code><![CDATA[
        /// <recurrence>
        ///    <rule>
        ///        <firstDayOfWeek>su</firstDayOfWeek>
        ///        <repeat> 
        ///            <daily dayFrequency="1" />
        ///        </repeat>
        ///        <repeatInstances>10</repeatInstances>
        ///    </rule>
        /// </recurrence>
        /// ]]></code>
        /// </example>
        protected override RecurrenceInfo ConvertInternal(XmlNode recurrenceData, IRecurrenceItem item)
        {
            RecurrenceInfo recurrenceInfo = new RecurrenceInfo
            {
                Pattern = RecurrencePattern.Daily,
                Interval = recurrenceData.ReadAttribute<int>("dayFrequency", 1),
            };
            return recurrenceInfo;
        }
        #endregion
    }
}
