/*
 * Shared base for blob-backed elements. It keeps the current AzureBlobStorageItem and reads size,
 * created, modified and last-access values from it. It also hands out stream sources over the
 * client. Subclasses replace BlobStorageItem after writes and call SetExists after deletes or
 * uploads, because existence is tracked locally and is not queried again.
 */
using Syrilix.CloudConnector.Common;
using System;
using System.Collections.Generic;

namespace Syrilix.FileSystem
{
    public abstract class AzureBlobStorageElementBase : ElementBase
    {
        private readonly AzureBlobStorageClient _client;
        /// <summary>
        /// True for elements built from a loaded item; false for those built from a path, because
        /// the second constructor leaves it at its default.
        /// </summary>
        private bool _exists;

        protected AzureBlobStorageItem BlobStorageItem { get; set; }

        protected AzureBlobStorageElementBase(AzureBlobStorageClient client, string rootPath, AzureBlobStorageItem blobStorageItem, ChildRetrieval childRetrieval)
            : base(rootPath, blobStorageItem.Path, '/', childRetrieval)
        {
            _client = client;
            BlobStorageItem = blobStorageItem;
            _exists = true;
        }

        protected AzureBlobStorageElementBase(AzureBlobStorageClient client, string rootPath, string fullPath, bool isDir, ChildRetrieval childRetrieval)
            : base(rootPath, fullPath, '/', childRetrieval)
        {
            _client = client;
            BlobStorageItem = new AzureBlobStorageItem(fullPath, 0, isDir);
        }

        public override IStreamSource CreateStreamSource()
        {
            // The reference captures the item as it is now; after a write replaces
            // BlobStorageItem, a new stream source is needed to see the new size.
            return new AzureBlobStorageReference(_client, BlobStorageItem);
        }

        /// <summary>
        /// Date setters are ignored, which matches the read-only availability that the file system
        /// reports for both dates.
        /// </summary>
        protected override void SetCreated(DateTime? value) { }

        protected override DateTime? GetCreated()
        {
            return BlobStorageItem.Created;
        }

        protected override void SetModified(DateTime? value) { }

        protected override string GetOwner()
        {
            return "";
        }
        protected override DateTime? GetModified()
        {
            return BlobStorageItem.Modified;
        }

        protected override string GetAttributes()
        {
            return "";
        }

        /// <summary>
        /// Last access is reported as the modified time, which may be null for listed or path-only
        /// items.
        /// </summary>
        protected override DateTime? GetLastAccessTime()
        {
            return BlobStorageItem.Modified;
        }

        public override bool Exists => _exists;

        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            // No children by default; directories override this.
            return new IElement[0];
        }

        protected void SetExists(bool value)
        {
            _exists = value;
        }

        protected override long GetSize()
        {
            return BlobStorageItem.Size;
        }
    }
}
