namespace Syrilix.Common.Appointments
{
    /// <summary>
    /// Defines the supported recurrence patterns.
    /// </summary>
    internal enum RecurrencePattern
    {
        /// <summary>
        /// Not recurring.
        /// </summary>
        None,

        /// <summary>
        /// Recurs on a daily interval.
        /// </summary>
        Daily,

        /// <summary>
        /// Recurs on a weekly interval.
        /// </summary>
        Weekly,

        /// <summary>
        /// Recurs on a monthly interval.
        /// </summary>
        Monthly,

        /// <summary>
        /// Recurs on a yearly interval.
        /// </summary>
        Yearly
    }
}
