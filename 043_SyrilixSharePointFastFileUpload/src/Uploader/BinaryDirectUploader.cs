/*
 * Uploads one file at a time with UploadFile and records the returned ID or the error on the file.
 * Paths containing '#' or '%' are passed instead to an internal ChunkUploader on the same provider
 * and token. That uploader's own error handling records failures on the file. The file stream is
 * disposed once UploadFile returns.
 */
using System;
using System.Threading;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint.FastFileUpload.Uploader
{
    /// <summary>
    /// Uploads files directly to SharePoint
    /// </summary>
    internal class BinaryDirectUploader : SingleFileUploader
    {
        private const int MB = 1048576;
        private readonly IUploader _alternativeUploader;

        public BinaryDirectUploader(ISharePointConnectionProvider sharePointConnectionProvider, CancellationToken cancellationToken) : base(sharePointConnectionProvider, cancellationToken)
        {
            // The fallback reads the file in chunks of up to 262144000 bytes and opens its own
            // connection from the provider.
            _alternativeUploader = new ChunkUploader(sharePointConnectionProvider, 262144000L, cancellationToken);
        }

        protected override void Upload(UploadState file)
        {
            if (file.Path.Contains("#") || file.Path.Contains("%"))
            {
                Logger.Write(LoggingLevel.Information, Thread.CurrentThread.Name + ": File '" + file.Path + "' contains special characters '#' or '%' and will be uploaded by 'ChunkedUploader'.");
                // The fallback goes through the public Upload, so its exceptions become file.Fail
                // rather than escaping.
                _alternativeUploader.Upload(new[] { file });
                return;
            }

            using (var fileStream = file.Open())
            {
                // The success callback passes the item ID to Succeed. Errors reported by the
                // connection go straight to file.Fail.
                SharePointConnection.UploadFile(file.Path, fileStream,
                    x =>
                    {
                        file.Succeed(x);
                        Logger.Write(LoggingLevel.Information, $"{Thread.CurrentThread.Name}: File '{file.Path}' uploaded by 'SaveBinaryDirect'. ID {x}");
                    },
                        file.Fail);
            }
        }
    }
}
