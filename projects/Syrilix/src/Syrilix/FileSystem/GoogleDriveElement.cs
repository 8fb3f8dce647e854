/*
 * Wraps a GoogleDriveItem snapshot and forwards changes to the GoogleDriveClient. After a write or
 * a modified-time change, the snapshot is replaced by the item the client returns, so reads stay
 * current without another lookup. The _exists flag records whether the item is on the drive: a
 * delete sets it false, a write sets it true, and nothing else checks it against the drive again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A file or folder on Google Drive. The drive keeps the modified time writable and the created
    /// time read-only.
    /// </summary>
    public class GoogleDriveElement : ElementBase
    {
        private readonly GoogleDriveClient _client;
        private readonly ChildRetrieval _childRetrieval;
        private GoogleDriveItem _item;
        private bool _exists;

        public GoogleDriveElement(GoogleDriveClient client, string rootPath, GoogleDriveItem item, bool exists, ChildRetrieval childRetrieval)
            : base(rootPath, item.Path, '/', childRetrieval)
        {
            _client = client;
            _item = item;
            _exists = exists;
            _childRetrieval = childRetrieval;
        }

        public override bool Exists => _exists;

        public override bool IsFolder => _item.IsDirectory;

        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            // A file or a not-yet-written folder returns no children and sends no request.
            if (!_item.IsDirectory || !_exists)
            {
                return new IElement[0];
            }

            // includeHidden is not used; every child the client returns is wrapped and marked as
            // existing.
            return _client.GetChildren(_item.Path)
                .Select(x => (IElement)new GoogleDriveElement(_client, Root, x, true, _childRetrieval))
                .ToList();
        }

        public override IStreamSource CreateStreamSource() => new GoogleDriveReference(_client, _item);

        protected override long GetSize() => _item.Size;

        /// <summary>
        /// Created time is read-only on the drive, so any value written here is ignored.
        /// </summary>
        protected override void SetCreated(DateTime? value)
        {
        }

        protected override DateTime? GetCreated() => _item.Created;

        protected override void SetModified(DateTime? value)
        {
            // Only an existing file takes a new time; a null value, a folder, or an item not yet
            // written is left unchanged.
            if (value.HasValue && _exists && !_item.IsDirectory)
            {
                _item = _client.SetModified(_item.Path, value.Value);
            }
        }

        protected override DateTime? GetModified() => _item.Modified;

        protected override DateTime? GetLastAccessTime() => _item.Modified;

        protected override string GetOwner() => string.Empty;

        protected override string GetAttributes() => string.Empty;

        /// <summary>
        /// The snapshot is kept, so a later write recreates the item at the same path.
        /// </summary>
        protected override void DeleteInternal()
        {
            _client.Delete(_item.Path);
            _exists = false;
        }

        protected override void WriteInternal(Stream stream)
        {
            // A folder write ignores the stream and creates the directory; a file write uploads
            // the stream's content.
            _item = _item.IsDirectory ? _client.CreateDirectory(_item.Path) : _client.Upload(_item.Path, stream);
            _exists = true;
        }
    }
}
