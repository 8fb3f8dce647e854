/*
 * Opens a SharePoint file's content as a stream by downloading it through the client context. A
 * file whose reference ends with ".l2cc.zip" is treated as a wrapper archive, the same suffix
 * AutoZippingUploader appends. Its single entry is unpacked into memory and returned in place of
 * the archive.
 */
using System.IO;
using System.IO.Compression;
using System.Web;
using Syrilix.Common;
using Syrilix.Common.Interfaces;

namespace Syrilix.SharePoint
{
    internal class SharePointFileStreamSource : IStreamSource
    {
        private readonly SharePointClientContext _context;
        private readonly string _fileRef;
        private readonly long _fileSize;

        public SharePointFileStreamSource(SharePointClientContext context, string fileRef, long fileSize)
        {
            _context = context;
            _fileRef = fileRef;
            _fileSize = fileSize;
        }

        public Stream Open()
        {
            var fileStream = _context.DownloadFile(_fileRef, _fileSize);
            // The suffix test is case-sensitive, so other casings are returned still zipped.
            if (!_fileRef.EndsWith(".l2cc.zip"))
                return fileStream;
            return GetUnzippedArchiveContent(fileStream);
        }

        private Stream GetUnzippedArchiveContent(Stream contentStream)
        {
            var absoluteUrl = PathUtility.Url.Merge(_context.Url, _fileRef);
            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, "Unzipping file '{0}'", absoluteUrl);
            var zippedArchive = new ZipArchive(contentStream, ZipArchiveMode.Read);
            // Exactly one entry is accepted. Zero or several entries throw, and the message names
            // the count and the file's absolute URL.
            if (zippedArchive.Entries.Count == 1)
            {
                var unzippedContent = zippedArchive.Entries[0].Open();
                var memoryStream = new MemoryStream();
                unzippedContent.CopyTo(memoryStream);
                // Copying into memory and rewinding gives callers a seekable stream positioned at
                // the start.
                memoryStream.Seek(0, SeekOrigin.Begin);
                return memoryStream;
            }
            throw new System.Exception(string.Format(Texts.ErrorWrongNumberOfEntriesInZipFile, zippedArchive.Entries.Count, absoluteUrl));
        }
    }
}
