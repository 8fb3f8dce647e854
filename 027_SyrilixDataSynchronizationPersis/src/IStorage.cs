using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>
    /// A store for items of type T that holds them in memory until they are saved.
    /// </summary>
    internal interface IStorage<T>
    {
        /// <summary>
        /// Gets the items.
        /// </summary>
        IEnumerable<T> Items { get; }

        /// <summary>
        /// Saves the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        void Save(T element);

        /// <summary>
        /// Saves this instance.
        /// </summary>
        void Save();

        /// <summary>
        /// Removes the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        void Remove(T element);

        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        /// <param name="logSuccess"></param>
        void Reload(bool logSuccess = true);
    }
}
