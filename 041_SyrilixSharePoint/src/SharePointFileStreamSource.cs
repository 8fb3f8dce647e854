/*
 * Gives access to a SharePoint file as a stream source. Length reports the size given at
 * construction, and Open downloads the file through the context, unpacking it when its path ends
 * in .l2cc.zip.
 */
using System;
using System.IO;
using System.IO.Compression;
using Syrilix.Common;
using Syrilix.CloudConnector.Common;
using Logger = Syrilix.Diagnostics.Logger;
using LogSource = Syrilix.Diagnostics.LoggingLevel;

namespace Syrilix.SharePoint {
	internal class SharePointFileStreamSource : IStreamSource {
		private readonly SharePointClientContext _context;
		private readonly String _fileRef;
		private readonly long _fileSize;

		public SharePointFileStreamSource ( SharePointClientContext context, String fileRef, long fileSize) {
			_context = context;
			_fileRef = fileRef;
			_fileSize = fileSize;
		}

		public long Length {
			get {
				return _fileSize;
			}
		}

		public Stream Open ()
		{
		    var downloadedFile = _context.DownloadFile(_fileRef, _fileSize);

		    // The suffix check is case-sensitive; other files are returned as downloaded.
		    return !_fileRef.EndsWith(".l2cc.zip") 
                ? downloadedFile 
                : GetUnzippedArchiveContent(downloadedFile);
		}

		private Stream GetUnzippedArchiveContent(Stream contentStream)
		{
		    var displayName = PathUtility.Url.Merge(_context.Url, _fileRef);

            Logger.Write(LogSource.Verbose, "Unzipping file '{0}'", displayName);

			var zipArchive = new ZipArchive(contentStream, ZipArchiveMode.Read);

		    // Only an archive with exactly one entry is accepted; its content is copied into
		    // memory and rewound so callers read from the start, and any other entry count throws.
		    if (zipArchive.Entries.Count == 1)
		    {
		        var entryStream = zipArchive.Entries[0].Open();

		        var outStream = new MemoryStream();
		        entryStream.CopyTo(outStream);
		        outStream.Seek(0, SeekOrigin.Begin);

                return outStream;
		    }

		    throw new Exception(string.Format(Texts.ErrorWrongNumberOfEntriesInZipFile, zipArchive.Entries.Count,
		        displayName));
		}
	}
}
