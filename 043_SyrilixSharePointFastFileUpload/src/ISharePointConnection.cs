/*
 * Queues SharePoint operations on folders, files, deletions, item updates and folder metadata, and
 * reports each outcome through success and error callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Exposes basic interface to SharePoint CSOM
    /// </summary>
    public interface ISharePointConnection: IDisposable
    {
        void AddFolder(string path, Action<int> onSuccess, Action<Exception> onError);

        /// <summary>
        /// ContentStreamUploader queues files with AddFile and calls Flush only after all of them
        /// are queued. It disposes the file streams only after Flush, because the connection may
        /// still read them until then.
        /// </summary>
        void Flush();

        void AddFile(string filePath, Stream fileStream, Action<int> onSuccess, Action<Exception> onError);

        void UploadFile(string filePath, Stream fileStream, Action<int> onSuccess, Action<Exception> onError);

        IChunkedUpload StartChunkedUpload(string fileName);

        void AddDeletion(int id, Action onSuccess, Action<Exception> onError);

        void AddUpdate(IDictionary<string, object> fieldValues, Action<IDictionary<string, object>> onSuccess, Action<Exception> onError);

        void AddFolderMetadataUpdate(string folderPath, Action<UploadState> onUpdateProcessed);
    }
}
