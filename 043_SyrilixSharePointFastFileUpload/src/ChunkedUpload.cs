/*
 * Sends one file to SharePoint in pieces. The first UploadChunk call starts an upload session
 * under a per-instance id, later calls continue it, and Finish closes it and returns the list item
 * id. Every CSOM call goes through the injected executeOperation delegate. That delegate must run
 * the queued request before it returns, because the server results are read right after it.
 */
using System;
using System.IO;
using Microsoft.SharePoint.Client;
using File = Microsoft.SharePoint.Client.File;

namespace Syrilix.SharePoint.FastFileUpload
{
    internal class ChunkedUpload : IChunkedUpload
    {
        private readonly Action<Action> _executeOperation;
        private readonly File _file;
        private long _fileOffset;
        /// <summary>
        /// One session id per instance; StartUpload, ContinueUpload and FinishUpload must all pass
        /// this same id.
        /// </summary>
        private readonly Guid _uploadId = Guid.NewGuid();

        public ChunkedUpload(Action<Action> executeOperation, File file)
        {
            _executeOperation = executeOperation;
            _file = file;
        }

        public int Finish()
        {
            File result = null;
            _executeOperation(() =>
            {
                // An empty stream is sent here, so every byte must already have gone through
                // UploadChunk.
                result = _file.FinishUpload(_uploadId, _fileOffset, new MemoryStream());
                result.Context.Load(result.ListItemAllFields);
            });

            // Only valid once the delegate has executed the request that loaded ListItemAllFields.
            var id = result.ListItemAllFields.Id;

            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Verbose, $"Chunked upload of '{result.ListItemAllFields["FileRef"]}' finished. ID {id}");

            return id;
        }

        public void UploadChunk(byte[] buffer, int length)
        {
            using (var chunk = new MemoryStream(buffer, 0, length))
            {
                // Offset zero means no chunk has been sent yet. Each call returns the server's
                // running byte total, so two 4 MB chunks leave 8388608 for the next call.
                _fileOffset = _fileOffset == 0
                  ? StartUpload(chunk)
                  : ContinueUpload(chunk);
            }
        }

        private long ContinueUpload(Stream chunk)
        {
            return PerformUploadOperation(() => _file.ContinueUpload(_uploadId, _fileOffset, chunk));
        }

        private long StartUpload(Stream chunk)
        {
            return PerformUploadOperation(() => _file.StartUpload(_uploadId, chunk));
        }

        private long PerformUploadOperation(Func<ClientResult<long>> operation)
        {
            ClientResult<long> result = null;
            _executeOperation(() =>
            {
                result = operation();
            });

            return result.Value;
        }
    }
}
