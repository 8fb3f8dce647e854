/*
 * Opens cancellable SharePoint connections and sets how many files UploadTask gathers into one
 * batch.
 */
using System;
using System.Threading;

namespace Syrilix.SharePoint.FastFileUpload
{
    public interface ISharePointConnectionProvider
    {
        ISharePointConnection Open(CancellationToken cancellationToken);
        int WritingBatchSize { get; }
        event EventHandler OverloadDetected;
    }
}
