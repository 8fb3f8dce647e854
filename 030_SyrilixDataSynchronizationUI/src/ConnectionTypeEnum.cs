namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// Defines the synchronization direction
    /// </summary>
    public enum ConnectionTypeEnum
    {
        /// <summary>
        /// synchronization direction is from application 2 to application 1.
        /// </summary>
        RightToLeft,
        /// <summary>
        /// synchronization direction is from application 1 to application 2.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// synchronization direction is up and down.
        /// </summary>
        BiDirectional
    }
}
