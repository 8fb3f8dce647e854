namespace Syrilix.Common.Appointments
{
    /// <summary>
    /// Defines the possible day intervals in a given month.
    /// </summary>
    internal enum DayInterval
    {
        /// <summary>
        /// No day interval set.
        /// </summary>
        None,

        /// <summary>
        /// First day in the month.
        /// </summary>
        First,
        
        /// <summary>
        /// Second day in the month.
        /// </summary>
        Second,
        
        /// <summary>
        /// Third day in the month.
        /// </summary>
        Third,
        
        /// <summary>
        /// Fourth day in the month.
        /// </summary>
        Fourth,
        
        /// <summary>
        /// Last day in the month.
        /// </summary>
        Last
    }
}
