/*
 * Maps the PercentComplete field between SharePoint's fraction and an integer percentage: values
 * written are divided by 100, and values read are multiplied by 100 and floored.
 */
using System;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal class PercentCompleteField : TypedReplacementFieldDefinition<int>
    {
        public override string Name
        {
            get { return "PercentComplete"; }
        }

        protected override object ConvertToSharePoint(Object value)
        {
            return (System.Convert.ToDouble(value))/100.0;
        }

        protected override int Convert(SharePointListItemChangeTracker listItem, object value)
        {
            // The value must be a boxed double; 0.257 becomes 25.7 in decimal, then floors to 25.
            return (int)Math.Floor((decimal)(double)value * 100m);
        }
    }
}
