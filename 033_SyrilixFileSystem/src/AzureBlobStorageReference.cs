/*
 * Stream source for one element. Open downloads the blob synchronously, or returns an empty
 * MemoryStream for a folder, so callers can read every element the same way. Length is the item's
 * size captured at construction. The string form is the fixed text "Binary", and loading from a
 * string does nothing.
 */
using Syrilix.CloudConnector.Common;
using System.IO;

namespace Syrilix.FileSystem
{
    public class AzureBlobStorageReference : IStreamSource, ISaveAsString
    {
        private readonly AzureBlobStorageClient _client;
        private readonly AzureBlobStorageItem _blobStorageItem;

        public AzureBlobStorageReference(AzureBlobStorageClient client, AzureBlobStorageItem blobStorageItem)
        {
            _client = client;
            _blobStorageItem = blobStorageItem;
            Length = blobStorageItem.Size;
        }

        public Stream Open()
        {
            return _blobStorageItem.IsDirectory ? new MemoryStream() : _client.Download(_blobStorageItem.Path).WaitFor();
        }

        public long Length { get; }

        public void FromStringRepresentation(string data) { }

        public string ToStringRepresentation()
        {
            return "Binary";
        }

        public override string ToString()
        {
            return _blobStorageItem.Path;
        }
    }
}
