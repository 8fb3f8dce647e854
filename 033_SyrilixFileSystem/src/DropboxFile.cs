/*
 * Wraps one Dropbox file, deleting it and uploading new contents through the client, then
 * refreshing the base element's state.
 */
using System.IO;

namespace Syrilix.FileSystem
{
    public class DropboxFile : DropboxElementBase
    {
        private readonly DropboxClient _client;

        private DropboxItem _dropboxItem;

        public DropboxFile(DropboxClient client, string rootPath, DropboxItem dropboxItem) : base(client, rootPath, dropboxItem, new ChildRetrieval())
        {
            _client = client;
            _dropboxItem = dropboxItem;
        }

        /// <summary>
        /// Builds the item from the path alone via CreateFile.
        /// </summary>
        public DropboxFile(DropboxClient client, string rootPath, string fullPath) : base(client, rootPath, fullPath, false, new ChildRetrieval())
        {
            _client = client;
            _dropboxItem = DropboxItem.CreateFile(fullPath);
        }

        public override bool IsFolder => false;

        /// <summary>
        /// The item's own directory flag picks which client call is made, not IsFolder.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (_dropboxItem.IsDirectory)
            {
                _client.DeleteDirectory(_dropboxItem.Path);
            }
            else
            {
                _client.DeleteFile(_dropboxItem.Path);
            }
        }

        protected override void WriteInternal(Stream stream)
        {
            _dropboxItem = _client.ChunkedUpload(_dropboxItem.Path, stream);
            // The out value of TryLoad replaces the item returned by the upload, so the base
            // receives the re-read item.
            _client.TryLoad(_dropboxItem.Path, out _dropboxItem);
            UpdateItem(_dropboxItem);
            // Marked as existing only after the item has been updated.
            SetExists(true);
        }
    }
}
