/*
 * Points to a SharePoint file by its server reference and opens its content on demand through
 * SharePointFileStreamSource. Folders and references without a file name give an empty stream. The
 * saved and displayed string form is just the file name, and restoring it sets only FileName,
 * leaving FileRef and the size unchanged.
 */
using System.IO;
using Syrilix.Common;
using Syrilix.Common.Interfaces;
using Syrilix.CloudConnector.Common;

namespace Syrilix.SharePoint
{
    internal class FileReference : IFileReference, ISaveAsString, IStreamSource
    {
        private readonly SharePointClientContext _context;
        private readonly bool _isFolder;

        public string FileName { get; private set; }
        public long FileSize { get; }
        public string FileRef { get; set; }
        public long Length => FileSize;

        internal FileReference(SharePointClientContext context, string fileRef, string fileName, bool isFolder, long fileSize)
        {
            _context = context;
            _isFolder = isFolder;
            FileName = fileName;
            FileSize = fileSize;
            FileRef = fileRef;
        }

        #region IFileReference implementation

        public Stream Open()
        {
            if (string.IsNullOrEmpty(FileName) || _isFolder)
            {
                return new MemoryStream();
            }
            // A new stream source is created on every Open, so each call streams the content
            // again.
            var source = new SharePointFileStreamSource(_context, FileRef, FileSize);
            return source.Open();
        }

        #endregion
        
        #region overrides

        public override string ToString()
        {
            return FileName;
        }

        #endregion

        #region ISaveAsString implementation

        public string ToStringRepresentation()
        {
            return FileName;
        }

        public void FromStringRepresentation(string data)
        {
            FileName = data;
        }

        #endregion
    }
}
