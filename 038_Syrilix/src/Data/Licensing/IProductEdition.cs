namespace Syrilix.Data.Licensing
{
    /// <summary>
    /// Defines a product edition.
    /// </summary>
    internal interface IProductEdition
    {
        /// <summary>
        /// Gets the name of the product edition.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the number of items transferred per synchronization is restricted.
        /// </summary>
        bool IsItemCountRestricted { get; }

        /// <summary>
        /// Gets the maximum number of connections (for all providers) that can be created.
        /// </summary>
        int MaxConnectionCount { get; }
    }
}
