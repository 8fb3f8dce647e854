/*
 * Queues a metadata update for each folder on a SharePoint connection from a dedicated background
 * task, then flushes the connection. The constructor opens the connection and copies the folder
 * sequence into an array before the task starts, so later changes to the source don't affect the
 * run. Finish blocks until the task ends. Dispose releases everything at once, or defers the
 * connection's release if the task is still running.
 */
using Syrilix.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Syrilix.SharePoint.FastFileUpload
{
    public class FolderMetadataUpdater : IDisposable
    {
        private readonly Task _task;
        private readonly IEnumerable<FileSystemElement> _foldersToUpdate;
        private readonly ISharePointConnectionProvider _sharePointConnectionProvider;
        private readonly ISharePointConnection _sharePointConnection;

        public FolderMetadataUpdater(IEnumerable<FileSystemElement> foldersToUpdate,
            ISharePointConnectionProvider connectionProvider,
            Action<UploadState> onProcessed,
            CancellationToken cancellationToken)
        {
            // Opened on the calling thread, so if Open throws, no task is started.
            _sharePointConnection = connectionProvider.Open(cancellationToken);

            FileSystemElement[] folders = foldersToUpdate.ToArray();

            // A thread of its own: the task names its thread, and a pool thread's name can only be set once.
            _task = Task.Factory.StartNew(() =>
            {
                Thread.CurrentThread.Name = "Folder metadata update";

                foreach (FileSystemElement folder in folders)
                {
                    // Cancellation between folders stops queuing but still flushes the updates
                    // already added.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        _sharePointConnection.Flush();

                        return;
                    }

                    _sharePointConnection.AddFolderMetadataUpdate(folder.Path, onProcessed);
                }

                // A cancellation that arrives after the last folder is queued skips this flush.
                if (!cancellationToken.IsCancellationRequested)
                {
                    _sharePointConnection.Flush();
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void Finish()
        {
            // Any exception from the task is rethrown here, wrapped in an AggregateException.
            _task.Wait();
            Logger.Write(LoggingLevel.Debug, "Folder metadata upload finished.");
        }

        public void Dispose()
        {
            if (_task != null && !_task.IsCompleted)
            {
                // The connection is released once the background task ends.
                _task.ContinueWith(t => _sharePointConnection?.Dispose(), TaskScheduler.Default);
                return;
            }

            _task?.Dispose();
            _sharePointConnection?.Dispose();
        }
    }
}
