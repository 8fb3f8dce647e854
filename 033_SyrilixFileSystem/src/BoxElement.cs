/*
 * Adapts one Box item, or a path where no item exists yet, to the ElementBase element model.
 * Existence just means a BoxItem is held. Writing creates the folder or file, or uploads a new
 * version, and keeps the item Box returns. Timestamp, delete and child operations are forwarded to
 * the shared BoxClient.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Box.V2;
using Box.V2.Models;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.FileSystem
{
    public class BoxElement : ElementBase
    {
        private readonly BoxClient _client;
        private BoxItem _item;

        /// <summary>
        /// Path-only constructor for items not yet created. _item stays null, so Exists is false
        /// until WriteInternal runs.
        /// </summary>
        private BoxElement(BoxClient client, string fullPath, bool isFolder, ChildRetrieval childRetrieval) 
            : base("", fullPath, '/', childRetrieval)
        {
            _client = client;
            IsFolder = isFolder;
        }

        public BoxElement(BoxClient client, BoxItem item, bool isFolder, ChildRetrieval childRetrieval) :
        base("", item.GetPath(), '/', childRetrieval)
        {
            _client = client;
            _item = item;
            IsFolder = isFolder;
        }

        public static BoxElement CreateExistingFile(BoxClient boxClient, BoxItem item, ChildRetrieval childRetrieval)
        {
            return new BoxElement(boxClient, item, false, childRetrieval);
        }
        public static BoxElement CreateNonExistingFile(BoxClient boxClient, string fullPath, ChildRetrieval childRetrieval)
        {
            return new BoxElement(boxClient, fullPath, false, childRetrieval);
        }
        public static BoxElement CreateExistingFolder(BoxClient boxClient, BoxItem item, ChildRetrieval childRetrieval)
        {
            return new BoxElement(boxClient, item, true, childRetrieval);
        }
        public static BoxElement CreateNonExistingFolder(BoxClient boxClient, string fullPath, ChildRetrieval childRetrieval)
        {
            return new BoxElement(boxClient, fullPath, true, childRetrieval);
        }
        public sealed override bool Exists => _item != null;
        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            // Missing elements and files have no children, so an empty array is returned without
            // calling Box.
            if (Exists.IsFalse() || IsFolder.IsFalse()) return Array.Empty<IElement>();
            return _client.GetChildren(_item);
        }
        public override IStreamSource CreateStreamSource()
        {
            return new BoxReference(_client, _item);
        }
        public override bool IsFolder { get; }
        protected override void SetCreated(DateTime? value)
        {
            // A null value, or an item not yet created, is ignored.
            if (value.HasValue.IsFalse() || _item == null) return;
            _client.SetCreated(_item, value.Value);
        }

        protected override DateTime? GetCreated()
        {
            // Files report their content-created date, and folders report Box's own created date.
            if (_item is BoxFile file) return file.ContentCreatedAt?.DateTime;
            if (_item is BoxFolder folder) return folder.CreatedAt?.DateTime;
            throw ErrorHandling.CreateException($"Invalid BoxItem type: '{_item.Type}'");
        }
        protected override void SetModified(DateTime? value)
        {
            if (value.HasValue.IsFalse() || _item == null) return;
            _client.SetModified(_item, value.Value);
        }

        protected override string GetOwner()
        {
            return "";
        }

        protected override void DeleteInternal()
        {
            _client.Delete(_item);
            // Clearing the item makes Exists false, so a later write creates the item again at the
            // same path.
            _item = null;
        }

        protected override void WriteInternal(Stream stream)
        {
            // An existing folder matches no branch, so writing it does nothing. The stream is used
            // only for files.
            if (IsFolder && Exists.IsFalse())
            {
                _item = _client.CreateDirectory(AbsolutePath);
            }
            else if (IsFolder.IsFalse() && Exists.IsFalse())
            {
                _item = _client.CreateFile(AbsolutePath, stream);
            }
            else if (IsFolder.IsFalse() && Exists)
            {
                _item = _client.UpdateFile(_item, stream);
            }
        }

        protected override DateTime? GetModified()
        {
            if (_item is BoxFile file) return file.ContentModifiedAt?.DateTime;
            if (_item is BoxFolder folder) return folder.ModifiedAt?.DateTime;
            throw ErrorHandling.CreateException($"Invalid BoxItem type: '{_item.Type}'");
        }

        protected override string GetAttributes()
        {
            return "";
        }

        protected override DateTime? GetLastAccessTime()
        {
            // No value available
            return null;
        }
    }
}
