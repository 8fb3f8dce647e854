/*
 * Represents a folder in the blob container as a file system element whose children are read from
 * the client one hierarchy level at a time. Each child item is turned back into a directory or a
 * file element that shares the same client, root path and child retrieval setting, so browsing can
 * continue downward.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syrilix.FileSystem
{
    public class AzureBlobStorageDirectory : AzureBlobStorageElementBase
    {
        private readonly AzureBlobStorageClient _client;
        private readonly string _rootPath;
        private AzureBlobStorageItem _blobStorageItem;
        private readonly ChildRetrieval _childRetrieval;

        public AzureBlobStorageDirectory(AzureBlobStorageClient client, string rootPath, AzureBlobStorageItem blobStorageItem, ChildRetrieval childRetrieval)
            : base(client, rootPath, blobStorageItem, childRetrieval)
        {
            _client = client;
            _rootPath = rootPath;
            _blobStorageItem = blobStorageItem;
            _childRetrieval = childRetrieval;
        }

        public AzureBlobStorageDirectory(AzureBlobStorageClient client, string rootPath, string fullPath, ChildRetrieval childRetrieval)
            : base(client, rootPath, fullPath, false, childRetrieval)
        {
            _client = client;
            _rootPath = rootPath;
            // Built from a path alone, the item is a size-0 directory with no dates, and the base
            // constructor leaves the element marked as not existing.
            _blobStorageItem = AzureBlobStorageItem.CreateDirectory(fullPath);
            _childRetrieval = childRetrieval;
        }

        public override bool IsFolder => true;

        protected override void DeleteInternal()
        {
            _client.DeleteDirectory(_blobStorageItem.Path);
            SetExists(false);
        }

        protected override void WriteInternal(Stream stream)
        {
            // Writing a directory uploads nothing; it only resets the item to a fresh directory
            // entry at the same path, which drops any dates.
            BlobStorageItem = AzureBlobStorageItem.CreateDirectory(BlobStorageItem.Path);
        }

        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            // The client lists the folder as soon as this method runs, but Select is lazy, so each
            // enumeration builds new element objects.
            return _client.GetChildren(_blobStorageItem.Path).Select<AzureBlobStorageItem, AzureBlobStorageElementBase>(CreateElement);
        }

        private AzureBlobStorageElementBase CreateElement(AzureBlobStorageItem blobStorageItem)
        {
            if (blobStorageItem.IsDirectory)
                return new AzureBlobStorageDirectory(_client, _rootPath, blobStorageItem, _childRetrieval);
            return new AzureBlobStorageFile(_client, _rootPath, blobStorageItem);
        }
    }
}
