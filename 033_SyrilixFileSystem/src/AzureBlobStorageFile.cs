/*
 * Represents a single blob as a file element, with synchronous delete and write that block on the
 * client's async calls through WaitFor. A write uploads the stream and replaces the item with the
 * one the client reads back, so size and dates reflect the stored blob.
 */
using Syrilix.CloudConnector.Common;
using System.IO;

namespace Syrilix.FileSystem
{
    public class AzureBlobStorageFile : AzureBlobStorageElementBase
    {
        private readonly AzureBlobStorageClient _client;

        public AzureBlobStorageFile(AzureBlobStorageClient client, string rootPath, AzureBlobStorageItem blobStorageItem)
            : base(client, rootPath, blobStorageItem, new ChildRetrieval())
        {
            _client = client;
            BlobStorageItem = blobStorageItem;
        }

        public AzureBlobStorageFile(AzureBlobStorageClient client, string rootPath, string fullPath)
            : base(client, rootPath, fullPath, false, new ChildRetrieval())
        {
            _client = client;
            BlobStorageItem = AzureBlobStorageItem.CreateFile(fullPath);
        }

        public override bool IsFolder => false;

        protected override void DeleteInternal()
        {
            _client.DeleteFile(BlobStorageItem.Path).WaitFor();
            SetExists(false);
        }

        protected override void WriteInternal(Stream stream)
        {
            // Exists becomes the overwrite flag, so an element built from a path fails to upload
            // if a blob has appeared at that path in the meantime.
            BlobStorageItem = _client.Upload(BlobStorageItem.Path, stream, Exists).WaitFor();
            SetExists(true);
        }
    }
}
