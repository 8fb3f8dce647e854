/*
 * Reads and writes RecurrenceInfo.Pattern as its enum name for the "recurrencepattern" field.
 * Null, empty or non-string input becomes None, so clearing the field makes the item
 * non-recurring. Other text is parsed case-insensitively, and Enum.Parse throws on an unknown
 * name.
 */
using System;

namespace Syrilix.Common.Appointments
{
    internal class PatternHandler : RecurrenceInfoHandler
    {
        public override object GetValue(RecurrenceInfo recurrenceInfo)
        {
            return recurrenceInfo.Pattern.ToString();
        }

        public override void SetValue(RecurrenceInfo recurrenceInfo, object value)
        {
            var valueAsString = value as string;
            if (string.IsNullOrEmpty(valueAsString))
            {
                valueAsString = "None";
            }

            recurrenceInfo.Pattern = (RecurrencePattern)Enum.Parse(typeof(RecurrencePattern), valueAsString, true);
        }
    }
}
