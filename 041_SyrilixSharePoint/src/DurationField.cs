/*
 * Stores a TimeSpan in the Duration column as a number of seconds and reads it back as whole
 * seconds.
 */
using System;

namespace Syrilix.SharePoint
{
    internal class DurationField : TypedReplacementFieldDefinition<TimeSpan>
    {
        public override string Name
        {
            get { return "Duration"; }
        }

        protected override object ConvertToSharePoint(object value)
        {
            if (value is double)
                return (double)value;

            if (value is int)
                return System.Convert.ToDouble(value);

            // For example, 1 minute 30 seconds is written as 90.0.
            if (value is TimeSpan)
                return ((TimeSpan)value).TotalSeconds;

            // Types other than double, int and TimeSpan are written as 0.
            return 0;
        }

        protected override TimeSpan Convert(SharePointListItemChangeTracker listItem, object value)
        {
            return new TimeSpan(0, 0, System.Convert.ToInt32(value));
        }
    }
}
