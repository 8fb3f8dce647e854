/*
 * Uploads one file in pieces. It opens a chunked upload for the path, sends the stream through a
 * fixed-size buffer, and marks the file as succeeded with the ID returned by Finish. Exceptions
 * escape to SingleFileUploader, which records them on the file.
 */
using System.Threading;
using Syrilix.Diagnostics;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint.FastFileUpload.Uploader
{
    internal class ChunkUploader : SingleFileUploader
    {
        private readonly long _fileChunkSize;

        public ChunkUploader(ISharePointConnectionProvider sharePointConnectionProvider, long fileChunkSize, CancellationToken cancellationToken) : base(sharePointConnectionProvider, cancellationToken)
        {
            _fileChunkSize = fileChunkSize;
        }

        protected override void Upload(UploadState file)
        {
            var upload = SharePointConnection.StartChunkedUpload(file.Path);

            using (var stream = file.Open())
            {
                // One buffer of the full chunk size is allocated per file, whatever the file's
                // size.
                var buffer = new byte[_fileChunkSize];
                int bytesRead;
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The last chunk is usually shorter, so only bytesRead bytes of the buffer are
                    // valid. An empty file sends no chunks and goes straight to Finish.
                    upload.UploadChunk(buffer, bytesRead);
                }

                file.Succeed(upload.Finish());
            }
        }
    }
}
