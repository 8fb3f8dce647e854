/*
 * Collects items from any thread into a blocking queue that one long-running task drains. The task
 * matches each item by path to a record and sends the record's values, plus the item ID, as a
 * batched update over a single connection. Records are indexed case-insensitively by their
 * formatted FilePath, and a later record with the same path replaces an earlier one. Items without
 * a record, and the success or failure of each update, go to the finished callback. Finish
 * completes the queue and waits for the task, whose last step flushes the connection; Dispose then
 * releases the queue and the connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Writes the other columns of uploaded files and folders: each added item gets the values of its record
    /// (found by path) in batched updates of its list item; the outcome is reported per item.
    /// </summary>
    internal class MetadataUpdater : IDisposable
    {
        /// <summary>
        /// These record columns are not sent as item values; ID is then set from the upload state
        /// instead.
        /// </summary>
        private static readonly string[] _omittedFields = { "ID", "FilePath", "FileContent", "IsFolder" };
        private readonly Dictionary<string, Record> _records;
        private readonly Action<UploadState> _onFinished;
        private readonly CancellationToken _cancellationToken;
        private readonly BlockingCollection<UploadState> _queue = new BlockingCollection<UploadState>();
        private readonly ISharePointConnection _connection;
        private readonly Task _task;
        private readonly IMetric _updated;

        public MetadataUpdater(ISharePointConnectionProvider connectionProvider, IEnumerable<Record> records, Action<UploadState> onFinished, CancellationToken cancellationToken)
        {
            _records = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);
            foreach (var record in records)
                _records[PathUtility.Url.Format(record.GetFieldValue("FilePath", string.Empty))] = record;
            _onFinished = onFinished;
            _updated = new CallbackMetric("Metadata updates", "Items whose metadata has been written", () => Interlocked.Read(ref _updatedCount));
            _cancellationToken = cancellationToken;
            _connection = connectionProvider.Open(cancellationToken);
            // Run names its thread, and a pool thread's name can only be set once.
            _task = Task.Factory.StartNew(Run, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public IEnumerable<IMetric> Metrics => new IMetric[] { _updated };

        public void Add(UploadState uploadState)
        {
            _queue.Add(uploadState);
        }

        private void Run()
        {
            Thread.CurrentThread.Name = "Metadata update";
            foreach (var state in _queue.GetConsumingEnumerable())
            {
                // After cancellation the loop stops taking items, and items still queued get no
                // finished callback; the flush after the loop still runs.
                if (_cancellationToken.IsCancellationRequested)
                    break;
                Record record;
                if (!_records.TryGetValue(state.Path, out record))
                {
                    _onFinished(state);
                    continue;
                }
                // The values are copied into a new dictionary for each item, so setting ID does
                // not change the record itself.
                var values = record.Where(x => !_omittedFields.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
                values["ID"] = state.Id;
                var current = state;
                _connection.AddUpdate(values, x =>
                {
                    // Interlocked is used because the metric callback reads this count from other
                    // threads.
                    Interlocked.Increment(ref _updatedCount);
                    _onFinished(current);
                }, ex =>
                {
                    current.Fail(ex);
                    _onFinished(current);
                });
            }
            // Runs after the queue has ended or the loop has stopped, so updates added but not yet
            // sent are handed to the connection one last time.
            _connection.Flush();
        }

        private long _updatedCount;

        /// <summary>Waits until every added item has been written.</summary>
        public void Finish()
        {
            // CompleteAdding lets the consuming loop end once the queue is empty; calling Add
            // after this throws InvalidOperationException.
            _queue.CompleteAdding();
            _task.Wait();
        }

        public void Dispose()
        {
            _queue.Dispose();
            _connection.Dispose();
        }
    }
}
