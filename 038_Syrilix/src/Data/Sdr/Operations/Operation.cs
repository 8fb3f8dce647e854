namespace Syrilix.Data.Sdr.Operations
{
    /// <summary>
    /// Possible record operations.
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// Update.
        /// </summary>
        Update,

        /// <summary>
        /// Insert.
        /// </summary>
        Insert,

        /// <summary>
        /// Delete.
        /// </summary>
        Delete
    }
}
