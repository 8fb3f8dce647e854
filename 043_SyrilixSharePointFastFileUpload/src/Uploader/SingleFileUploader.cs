/*
 * Base for uploaders that handle exactly one file per call over a connection opened at
 * construction. The public Upload checks the count and passes the file to the abstract Upload. It
 * turns any exception into file.Fail, so per-file errors never reach the caller. A ServerException
 * whose message contains "FileTooLarge" is first wrapped with a message that gives the size in MB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint.FastFileUpload.Uploader
{
    internal abstract class SingleFileUploader : IUploader
    {
        private readonly ISharePointConnection _sharePointConnection;

        protected ISharePointConnection SharePointConnection => _sharePointConnection;

        protected SingleFileUploader(ISharePointConnectionProvider sharePointConnectionProvider,
            CancellationToken cancellationToken)
        {
            _sharePointConnection = sharePointConnectionProvider.Open(cancellationToken);
        }

        public bool SupportsBatching => false;

        public void Upload(IEnumerable<UploadState> files)
        {
            var fileList = files.ToList();
            // Passing more than one file throws. An empty sequence makes First throw outside the
            // try, so that error reaches the caller.
            if (fileList.Count > 1)
            {
                throw new ArgumentException(GetType().Name + " cannot handle multiple files!");
            }

            var file = fileList.First();
            try
            {
                Upload(file);
            }
            catch (Exception ex)
            {
                // Sizes use 1,000,000 bytes per MB and are rounded. For example, 2,600,000 bytes
                // is reported as 3 MB.
                if (ex is ServerException && ex.Message.Contains("FileTooLarge"))
                {
                    ex = ErrorHandling.CreateException(ex, $"The maximum upload size has been excedeed. The file of size {(int)Math.Round(file.Size / 1000000.0)} MB has been rejected by the SharePoint server as too large." +
                                                           "In order to upload large files please configure this option in your Central Administration on SharePoint on-premises.");
                }
                file.Fail(ex);
            }
        }

        /// <summary>
        /// This closes the connection that every subclass shares through SharePointConnection.
        /// </summary>
        public void Dispose()
        {
            _sharePointConnection?.Dispose();
        }

        protected abstract void Upload(UploadState file);
    }
}
