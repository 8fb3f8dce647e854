namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Describes a connection that belongs to the synchronization system, but could not be instantiated and is thus invalid. This type offers an IError implementation.
    /// </summary>
    public interface IInvalidConnectionDefinition
    {
        string Name
        {
            get;
        }

        /// <summary>
        /// Explains why the connection could not be loaded.
        /// </summary>
        IError Error
        {
            get;
        }
    }
}
