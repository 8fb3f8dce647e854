/*
 * Ordinal position (first to fourth, or last) qualifying a recurrence day; None means the day
 * carries no position.
 */
namespace Syrilix.Common.Appointments
{
    public enum DayInterval
    {
        None,

        First,

        Second,

        Third,

        Fourth,

        Last
    }
}
