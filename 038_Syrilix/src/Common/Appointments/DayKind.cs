namespace Syrilix.Common.Appointments
{
    /// <summary>
    /// Defines the kind of a day: any day, a weekday or a weekend day.
    /// </summary>
    internal enum DayKind
    {
        /// <summary>
        /// Any day.
        /// </summary>
        Any,

        /// <summary>
        /// Monday, Tuesday, Wednesday, Thursday, Friday.
        /// </summary>
        Weekday,

        /// <summary>
        /// Saturday, Sunday.
        /// </summary>
        WeekendDay
    }
}
