/*
 * Passes dates to SharePoint untouched and turns each DateTime read back into local time; null
 * stays null.
 */
using System;

namespace Syrilix.SharePoint
{
    internal class DateTimeConverter : ISharePointFieldConverter
    {
        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            return value;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value == null)
            {
                return null;
            }

            return ((DateTime) value).ToLocalTime();
        }
    }
}
