/*
 * The class of day that a positional recurrence day refers to when no specific weekday is named;
 * Any is the default value.
 */
namespace Syrilix.Common.Appointments
{
    public enum DayKind
    {
        Any,

        Weekday,

        WeekendDay
    }
}
