namespace Syrilix.Common
{
    /// <summary>
    /// Creates instances of <see cref="IPersistenceHandler"/>.
    /// </summary>
    public interface IPersistenceHandlerFactory
    {
        /// <summary>
        /// Creates a new persistence handler.
        /// The given <paramref name="name"/> uniquely identifies the value.
        /// It is up to the concrete implementation how to use the value.
        /// </summary>
        /// <param name="name">The name of the value.</param>
        IPersistenceHandler Create(string name);
    }
}
