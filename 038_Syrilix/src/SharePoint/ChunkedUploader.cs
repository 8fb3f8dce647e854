/*
 * Uploads a stream to the list's root folder in pieces of up to 100 MB. An empty file is added
 * first. Then StartUpload, ContinueUpload for each later piece, and FinishUpload follow, all under
 * one upload ID, each executed with its own ExecuteQuery.
 */
using System;
using System.IO;
using Syrilix.Diagnostics;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class ChunkedUploader : IUploader
    {
        private const long UPLOAD_BUFFER_SIZE = 1024 * 1024 * 100;  // 100MB

        private readonly List _list;

        public ChunkedUploader(List list)
        {
            _list = list;
        }

        public string UploadFile(string filePath, Stream fileContents)
        {
            var createdFileInfo = new FileCreationInformation
            {
                Url = filePath,
                Overwrite = true,
                ContentStream = new MemoryStream()
            };

            // Overwrite is true, so an existing file at this path is replaced by the empty
            // placeholder that the chunk calls then fill.
            var file = _list.RootFolder.Files.Add(createdFileInfo);
            var uploadId = Guid.NewGuid();
            var buffer = new byte[UPLOAD_BUFFER_SIZE];
            long offset = 0;
            var chunkNumber = 1;

            while (true)
            {
                // Read can return fewer bytes than the buffer holds; only bytesRead bytes are sent
                // with each chunk.
                var bytesRead = fileContents.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                {
                    break;
                }

                ClientResult<long> longResult;

                if (offset == 0)
                {
                    longResult = file.StartUpload(uploadId, new MemoryStream(buffer, 0, bytesRead));
                }
                else
                {
                    longResult = file.ContinueUpload(uploadId, offset, new MemoryStream(buffer, 0, bytesRead));
                }
                _list.Context.ExecuteQuery();

                // The server's returned offset becomes the starting point for the next
                // ContinueUpload and for FinishUpload.
                offset = longResult.Value;

                // Dividing the offset by 1e6 logs the amount uploaded so far in whole megabytes.
                Logger.Write(LoggingLevel.Information, $"Chunk {chunkNumber}: Uploaded {Math.Floor(offset / 1e+6)}.");
                chunkNumber++;
            }

            file.FinishUpload(uploadId, offset, new MemoryStream());
            _list.Context.ExecuteQuery();
            Logger.Write(LoggingLevel.Information, $"Chunk upload finished. ({chunkNumber} chunks).");

            return filePath;
        }
    }
}
