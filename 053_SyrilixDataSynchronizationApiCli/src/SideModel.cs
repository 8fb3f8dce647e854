namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// Defines SideModel
    /// </summary>
    public enum SideModel
    {
        
        /// <summary>
        /// Enum Left for value: left
        /// </summary>
        Left = 0,
        
        /// <summary>
        /// Enum Right for value: right
        /// </summary>
        Right = 1
    }
}
