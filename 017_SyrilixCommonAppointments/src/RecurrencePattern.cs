/*
 * Recurrence frequency of an appointment; None, the default value, marks a non-recurring item,
 * which NoPatternConverter handles.
 */
namespace Syrilix.Common.Appointments
{
    public enum RecurrencePattern
    {
        None,

        Daily,

        Weekly,

        Monthly,

        Yearly
    }
}
