namespace Syrilix.Data.ProviderBase
{
    /// <summary>
    /// The sentinel -1 lies outside any real item count, so it cannot be mistaken for one.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Used in combination with synchronization to report no item count limit.
        /// </summary>
        public const int UnrestrictedSynchronizationItemCount = -1;
    }
}
