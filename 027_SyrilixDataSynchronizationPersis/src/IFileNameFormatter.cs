namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>
    /// Maps an element to and from a file name. The Mask is the pattern that matches those file
    /// names.
    /// </summary>
    internal interface IFileNameFormatter<in T>
    {
        /// <summary>
        /// Gets the mask.
        /// </summary>
        string Mask { get; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        string GetFileName(T element);

        /// <summary>
        /// Sets the name of the file.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="fileName">Name of the file.</param>
        void SetFileName(T element, string fileName);
    }
}
