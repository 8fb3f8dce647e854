/*
 * Uploads a whole batch over one connection. Each file is copied into its own MemoryStream and
 * queued with AddFile. A single Flush then sends them all, and results arrive through callbacks
 * that call Succeed or Fail on each file. A file that cannot be opened is failed at once, and the
 * others continue. The in-memory copies are disposed in finally, after Flush, because the
 * connection may read them until then. The whole batch is therefore held in memory during the
 * upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Syrilix.SharePoint.FastFileUpload.Uploader
{
    internal class ContentStreamUploader : IUploader
    {
        private readonly ISharePointConnection _sharePointConnection;

        public bool SupportsBatching => true;

        public ContentStreamUploader(ISharePointConnectionProvider sharePointConnectionProvider,
            CancellationToken cancellationToken)
        {
            _sharePointConnection = sharePointConnectionProvider.Open(cancellationToken);
        }

        public void Upload(IEnumerable<UploadState> files)
        {
            // The input is materialized so a lazy sequence is enumerated only once.
            files = files.ToArray();

            var streams = new List<Stream>();
            try
            {
                foreach (var file in files)
                {
                    Stream fileStream;
                    try
                    {
                        fileStream = file.Open();
                    }
                    catch (Exception ex)
                    {
                        file.Fail(ex);
                        continue;
                    }

                    var single = new MemoryStream();
                    streams.Add(single);
                    using (fileStream)
                    {
                        fileStream.CopyTo(single);
                    }

                    // The copy leaves the position at the end, so it is rewound before the
                    // connection reads from the start.
                    single.Position = 0;

                    _sharePointConnection.AddFile(file.Path, single, x => file.Succeed(x), ex =>
                    {
                        file.Fail(ex);
                    });
                }
                _sharePointConnection.Flush();
            }
            finally
            {
                // we are not in control when the SharePointConnection will access the stream associated with the UploadState
                // thus it is necessary to dispose the intermediate memory streams after flush is called
                streams.ForEach(x => x.Dispose());
            }
        }

        /// <summary>
        /// This closes the connection opened in the constructor.
        /// </summary>
        public void Dispose()
        {
            _sharePointConnection?.Dispose();
        }
    }
}
