/*
 * Uploads UploadState files and records the results on them. SupportsBatching tells whether more
 * than one file may be passed at a time.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.SharePoint.FastFileUpload.Uploader
{
    public interface IUploader : IDisposable
    {
        bool SupportsBatching { get; }

        void Upload(IEnumerable<UploadState> files);
    }
}
