/*
 * Exposes a Google Drive item as a stream source. The length comes from the item's size, and
 * opening the item downloads it through the client.
 */
using System.IO;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    public class GoogleDriveReference : IStreamSource, ISaveAsString
    {
        private readonly GoogleDriveClient _client;
        private readonly GoogleDriveItem _googleDriveItem;
        private readonly bool _isFolder;

        public GoogleDriveReference(GoogleDriveClient client, GoogleDriveItem googleDriveItem)
        {
            _client = client;
            _googleDriveItem = googleDriveItem;
            Length = googleDriveItem.Size;
        }

        public long Length { get; }

        public Stream Open()
        {
            // Folders have no content, so they open as an empty memory stream. Files are
            // downloaded by path and wrapped in a GreedyStream.
            return !_googleDriveItem.IsDirectory
                ? new GreedyStream(_client.Download(_googleDriveItem.Path))
                : new MemoryStream();
        }

        /// <summary>
        /// Any input is discarded, and no state is restored from the string.
        /// </summary>
        public void FromStringRepresentation(string data)
        {
        }

        /// <summary>
        /// Returns the same fixed text for every item.
        /// </summary>
        public string ToStringRepresentation()
        {
            return "Binary";
        }


        public override string ToString()
        {
            return _googleDriveItem.Path;
        }
    }
}
