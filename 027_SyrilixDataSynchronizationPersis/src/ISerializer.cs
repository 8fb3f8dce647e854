using System.IO;

namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>
    /// Interface for serializer
    /// </summary>
    /// <typeparam name="T">Type which will be serialized</typeparam>
    public interface ISerializer<T>
    {
        /// <summary>
        /// Serializes the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        Stream Serialize(T element);

        /// <summary>
        /// Deserializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        T Deserialize(Stream stream);
    }
}
