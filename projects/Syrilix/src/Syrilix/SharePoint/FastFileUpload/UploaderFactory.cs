/*
 * Maps a configured method name to a new uploader bound to the given connection provider and
 * cancellation token; only the chunk uploader receives the chunk size.
 */
using System;
using System.Threading;
using Syrilix.SharePoint.FastFileUpload.Uploader;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>Creates the uploader for a method name: ContentStream (batched), BinaryDirect or ChunkUploader.</summary>
    internal static class UploaderFactory
    {
        public static Uploader.IUploader Create(string methodName, long chunkSize, ISharePointConnectionProvider connectionProvider, CancellationToken cancellationToken)
        {
            // Names are matched exactly, including case. Any other name, including null, throws an
            // ArgumentException that names the parameter.
            switch (methodName)
            {
                case "ContentStream":
                    return new Uploader.ContentStreamUploader(connectionProvider, cancellationToken);
                case "BinaryDirect":
                    return new BinaryDirectUploader(connectionProvider, cancellationToken);
                case "ChunkUploader":
                    return new ChunkUploader(connectionProvider, chunkSize, cancellationToken);
                default:
                    throw new ArgumentException("Unknown upload method '" + methodName + "'.", nameof(methodName));
            }
        }
    }
}
