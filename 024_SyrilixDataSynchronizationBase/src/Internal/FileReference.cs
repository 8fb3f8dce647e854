using System.IO;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Synchronization.Base.Internal
{
    /// <summary>
    /// References a file only by name, and that name is its string form for saving and loading.
    /// Open returns a new, empty in-memory stream on each call; IsChanged is always false and
    /// ChangedOn is DateTime.MinValue.
    /// </summary>
    internal class FileReference : IStreamSource, ISaveAsString
    {
        /// <summary>
        /// Lets the reference be created empty and filled later through FromStringRepresentation.
        /// </summary>
        public FileReference()
        {
        }

        public FileReference(string fileName)
        {
            FileName = fileName;
        }

        public Stream Open()
        {
            return new MemoryStream();
        }

        public bool IsChanged
        {
            get { return false; }
        }

        public global::System.DateTime ChangedOn
        {
            get { return global::System.DateTime.MinValue; }
        }

        public string FileName { get; private set; }

        /// <summary>
        /// The setter is private and nothing in this class assigns it, so it stays 0.
        /// </summary>
        public long Length { get; private set; }

        public string ToStringRepresentation()
        {
            return FileName;
        }

        /// <summary>
        /// Restores the name written by ToStringRepresentation, so saving and loading round-trip.
        /// </summary>
        public void FromStringRepresentation(string data)
        {
            FileName = data;
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}
