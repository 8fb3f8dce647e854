using System.Collections.Generic;

namespace Syrilix.Data.Sdr
{
    /// <summary>
    /// Defines a serializer used to serialize SDR records.
    /// </summary>
    internal interface IRecordSerializer
    {
        /// <summary>
        /// Gets the media type.
        /// </summary>
        /// <value>
        /// The media type.
        /// </value>
        string MediaType { get; }

        /// <summary>
        /// Deserializes the specified serialized records.
        /// </summary>
        /// <param name="serializedRecords">The serialized records.</param>
        IEnumerable<Record> Deserialize(string serializedRecords);

        /// <summary>
        /// Serializes the specified records.
        /// </summary>
        /// <param name="records">The records.</param>
        string Serialize(IEnumerable<Record> records);
    }
}
