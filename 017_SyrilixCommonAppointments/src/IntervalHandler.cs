/*
 * Maps the "recurrenceinterval" field directly to RecurrenceInfo.Interval as a boxed int rather
 * than text; SetValue needs a boxed int, and the property rejects values below 1.
 */
namespace Syrilix.Common.Appointments
{
    internal class IntervalHandler : RecurrenceInfoHandler
    {
        public override object GetValue(RecurrenceInfo recurrenceInfo)
        {
            return recurrenceInfo.Interval;
        }

        public override void SetValue(RecurrenceInfo recurrenceInfo, object value)
        {
            recurrenceInfo.Interval = (int)value;
        }
    }
}
