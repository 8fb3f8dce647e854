namespace Syrilix.SharePoint
{
    using System;

    /// <summary>
    /// The duration field is being converted between seconds in SharePoint and a <see cref="TimeSpan"/>.
    /// </summary>
    internal class DurationField : TypedReplacementFieldDefinition<TimeSpan>
    {
        #region Overrides of TypedReplacementFieldDefinition<TimeSpan>

        /// <summary>
        /// Gets the name of the field: Duration.
        /// </summary>
        public override string Name { get { return "Duration"; } }

        /// <summary>
        /// Converts the value to the number of seconds.
        /// </summary>
        /// <param name="value">The value achieved from typed object.</param>
        /// <returns>The value normalized for SharePoint list</returns>
        protected override object ConvertToSharePoint(object value)
        {
            // Numbers are taken as seconds already; a TimeSpan is turned into total seconds, so
            // 1.5 minutes becomes 90.
            if (value is double)
            {
                return (double)value;
            }

            if (value is int)
            {
                return System.Convert.ToDouble(value);
            }

            if (value is TimeSpan)
            {
                return ((TimeSpan)value).TotalSeconds;
            }

            // Any other type, including null, is stored as zero seconds.
            return 0;
        }

        /// <summary>
        /// Converts the number of seconds to a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="listItem">The list item to read value from.</param>
        /// <param name="value">The value acquired from SharePoint.</param>
        /// <returns>The duration as <see cref="TimeSpan"/>.</returns>
        protected override TimeSpan Convert(SharePointListItemChangeTracker listItem, object value)
        {
            // Convert.ToInt32 rounds to the nearest whole second, so 90.6 becomes 91 seconds and
            // sub-second precision is lost.
            return new TimeSpan(0, 0, System.Convert.ToInt32(value));
        }
        #endregion
    }
}
