/*
 * Deletes SharePoint list items described by records. Each record becomes an UploadState carrying
 * its FilePath and ID. The work then runs on a dedicated long-running thread, which opens one
 * connection, queues one deletion per item in descending path order and flushes the rest. Each
 * item's success or failure callback updates its state and reports it through onProcessed.
 * Cancellation is checked before each item and returns before Flush is reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint.FastFileUpload
{
    public class DeletionManager
    {
        private readonly ISharePointConnectionProvider _connectionProvider;

        public DeletionManager(ISharePointConnectionProvider connectionProvider)
        {
            _connectionProvider = connectionProvider;
        }

        public async Task Delete(IEnumerable<Record> itemsToDelete, Action<UploadState> onProcessed, CancellationToken cancellationToken)
        {
            // A thread of its own: Delete names its thread, and a pool thread's name can only be set once.
            await Task.Factory.StartNew(() => Delete(_connectionProvider, itemsToDelete.Select(CreateUploadState), onProcessed, cancellationToken),
                CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        private static UploadState CreateUploadState(Record record)
        {
            var fileSystemElement = GetFileSystemElement(record);
            // The record's ID field is the list item id that AddDeletion later targets.
            return UploadState.Create(fileSystemElement, record.GetFieldValue<int>("ID"));
        }

        private static FileSystemElement GetFileSystemElement(Record record)
        {
            var filePath = record.GetFieldValue<string>("FilePath");

            // Deletion needs only the path and id, so the element gets an empty stream and a
            // length of zero.
            return new FileSystemElement(filePath, () => new MemoryStream(), 0L);
        }

        private static void Delete(ISharePointConnectionProvider connectionProvider, IEnumerable<UploadState> itemsToDelete, Action<UploadState> onProcessed, CancellationToken cancellationToken)
        {
            Thread.CurrentThread.Name = "Deletion";
            using (var sharePoint = connectionProvider.Open(cancellationToken))
            {
                // Descending order puts deeper paths such as 'a/b/c' before their parent 'a/b', so
                // contents are queued before the folder holding them.
                foreach (var folder in itemsToDelete.OrderByDescending(x => x.Path))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    AddDeletion(onProcessed, folder, sharePoint);
                }

                sharePoint.Flush();
            }

            Logger.Write(LoggingLevel.Information, "Deletions finished.");
        }

        private static void AddDeletion(Action<UploadState> onProcessed, UploadState item, ISharePointConnection sharePoint)
        {
            Logger.Write(LoggingLevel.Information, "Adding deletion of '" + item.Path + "'.");
            sharePoint.AddDeletion(item.Id, () =>
            {
                Logger.Write(LoggingLevel.Verbose, "File '" + item.Path + "' successfully deleted.");
                // No new item is created, so success records the same id the item already had.
                item.Succeed(item.Id);

                onProcessed(item);
            }, x =>
            {
                Logger.Write(LoggingLevel.Critical, "File '" + item.Path + "' deletion failed: " + x.Message + ".");
                item.Fail(x);
                onProcessed(item);
            });
        }
    }
}
