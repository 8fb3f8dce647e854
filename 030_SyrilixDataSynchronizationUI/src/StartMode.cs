namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// Numbering starts at 1, so default(StartMode), which is 0, matches no member. Keep these
    /// values unchanged if they are stored.
    /// </summary>
    public enum StartMode
    {
        /// <summary>
        /// Service will be automatically started on system boot.
        /// </summary>
        Automatic = 1,
        /// <summary>
        /// Service will be started on user demand. 
        /// </summary>
        Manual = 2,
        /// <summary>
        /// Service is disabled and will not be started even on user demand. 
        /// </summary>
        Disabled = 3
    }
}
