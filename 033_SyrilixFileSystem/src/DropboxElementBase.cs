/*
 * Base for elements backed by a Dropbox path and its metadata. Size, created and modified dates,
 * and the stream source all read the current DropboxItem, which subclasses replace through
 * UpdateItem. Existence is a separate flag changed through SetExists. Children are always empty,
 * and the date setters do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    public abstract class DropboxElementBase : ElementBase
    {
        private readonly DropboxClient _client;

        private DropboxItem _dropboxItem;

        private bool _exists;

        protected DropboxElementBase(
            DropboxClient client, string rootPath, DropboxItem dropboxItem,
            ChildRetrieval childRetrieval) : base(
            rootPath, dropboxItem.Path, '/', childRetrieval)
        {
            _client = client;
            _dropboxItem = dropboxItem;
            // An element built from retrieved metadata starts as existing; one built from a bare
            // path keeps the default false until SetExists is called.
            _exists = true;
        }

        protected DropboxElementBase(
            DropboxClient client, string rootPath, string fullPath, bool isDir,
            ChildRetrieval childRetrieval) : base(
            rootPath, fullPath, '/', childRetrieval)
        {
            _client = client;
            // Placeholder metadata with size 0 and no dates.
            _dropboxItem = new DropboxItem(fullPath, 0, isDir);
        }

        public override sealed bool Exists => _exists;

        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            return Enumerable.Empty<IElement>();
        }

        protected override long GetSize()
        {
            return _dropboxItem.Size;
        }

        public override IStreamSource CreateStreamSource()
        {
            return new DropboxReference(_client, _dropboxItem);
        }

        public override bool IsFolder => false;

        /// <summary>
        /// No-op, so an assigned created date is not stored.
        /// </summary>
        protected override void SetCreated(DateTime? value)
        {
        }

        protected override DateTime? GetCreated()
        {
            return _dropboxItem.Created;
        }

        protected override void SetModified(DateTime? value)
        {
        }

        protected override string GetOwner()
        {
            return "unknown";
        }

        protected override DateTime? GetModified()
        {
            return _dropboxItem.Modified;
        }

        protected override string GetAttributes()
        {
            return string.Empty;
        }

        /// <summary>
        /// The modified time stands in for the last access time.
        /// </summary>
        protected override DateTime? GetLastAccessTime()
        {
            return _dropboxItem.Modified;
        }

        protected void SetExists(bool value)
        {
            _exists = value;
        }

        protected void UpdateItem(DropboxItem dropboxItem)
        {
            _dropboxItem = dropboxItem;
        }
    }
}
