/*
 * An abstract data connection that reads records from a record source and writes DataRow changes
 * in batches through an operation executor. Initialize must run first to set the batch size, the
 * source and the executor. AddOperation queues rows and flushes a batch whenever it reaches that
 * size, and Finish flushes whatever remains. Every blocking asynchronous call runs on a new joined
 * thread, and any exception from that thread is rethrown on the caller. A shared progress
 * indicator counts processed elements during a read or a write run and is reset when the read ends
 * or when Finish completes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    public abstract class RecordDataConnection : BaseDataConnection
    {
        /// <summary>
        /// Replaced with an empty batch after each flush that the executor completes.
        /// </summary>
        private OperationsBatch _batch = new OperationsBatch();
        private IRecordSource _recordSource;
        private IOperationExecutor _operationExecutor;
        private ProgressIndicator _progressIndicator;
        /// <summary>
        /// Set to Int32.MaxValue by the two-argument Initialize, so the size check in AddOperation
        /// is in practice never met and rows are flushed only by Finish.
        /// </summary>
        private int _batchSize;
        /// <summary>
        /// One token source is shared by reads, connection tests and flushes, and it is also handed
        /// to WaitFor.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public int ElementsProcessed
        {
            // Reads 0 whenever no read or write run is active.
            get { return _progressIndicator == null ? 0 : _progressIndicator.ElementsProcessed;  }
        }

        /// <summary>
        /// Blocks the caller until the action finishes on a new thread that carries the caller's
        /// thread name. An exception from that thread is captured and rethrown on the calling
        /// thread after Join.
        /// </summary>
        protected void ExecuteInThread(Action action)
        {
            Exception exception = null;
            var name = Thread.CurrentThread.Name;

            var thread = new Thread(() => 
            {
                try
                {
                    Thread.CurrentThread.Name = name;
                    action();
                }
                catch(Exception ex)
                {
                    exception = ex;
                }
            });

            thread.Start();
            thread.Join();

            exception?.Rethrow();
        }

        protected void Initialize(int batchSize, IRecordSource recordSource, IOperationExecutor operationExecutor)
        {
            _batchSize = batchSize;
            _recordSource = recordSource;
            _operationExecutor = operationExecutor;
        }

        protected void Initialize(IRecordSource recordSource, IOperationExecutor operationExecutor)
        {
            this.Initialize(Int32.MaxValue, recordSource, operationExecutor);
        }

        /// <summary>
        /// A parameter is included if its column exists and needs updating, if its name starts with
        /// "Metadata." (case-insensitive, current culture), or if it is a primary key field. For
        /// example, "metadata.Owner" is included even when the table has no such column.
        /// </summary>
        public virtual bool DoIncludeParameter(DataRow row, DataParameter parameter)
        {
            if (row.Table.Columns.Contains(parameter.ParameterName) && FieldNeedsToBeUpdated(row, parameter))
            {
                return true;
            }
            else if (parameter.ParameterName.StartsWith("Metadata.", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            else if (IsPrimaryKeyField(row, parameter))
            {
                return true;
            }

            return false;
        }

        public RecordSet Read(string query, int maxItems)
        {
            // Without a record source, Read returns an empty set and never creates a progress
            // indicator.
            if (_recordSource == null)
            {
                return RecordSet.Empty;
            }
            else
            {
                _progressIndicator = new ProgressIndicator();
                var result = RecordSet.Empty;

                try
                {
                    ExecuteInThread(() =>
                    {
                        // The result is assigned on the worker thread, and the caller can see it
                        // after ExecuteInThread joins.
                        result = _recordSource.ReadAsync(query, (Limit)maxItems, _progressIndicator, _cancellationTokenSource.Token).WaitFor(_cancellationTokenSource);
                    });
                }
                finally
                {
                    _progressIndicator = null;
                }

                return result;
            }
        }

        /// <summary>
        /// The flush check runs after each add, so with a batch size of 3 the third row triggers a
        /// flush. A size of 0 or less never matches, because the count is at least 1 after an add.
        /// </summary>
        internal void AddOperation(DataRow row, RecordOperation recordOperation)
        {
            if(_progressIndicator == null)
            {
                _progressIndicator = new ProgressIndicator();
            }

            _batch.Add(row, recordOperation);

            if (_batch.Operations.Count() == _batchSize)
            {
                ExecuteInThread(() => FlushBatch());
            }
        }

        public override void Open()
        {
            // The connection is tested only when a source exists and the connection is not already
            // open.
            if(_recordSource != null && State != ConnectionState.Open)
            {
                this.ExecuteInThread(() =>
                {
                    _recordSource.TestConnectionAsync(_cancellationTokenSource.Token).WaitFor(_cancellationTokenSource); 
                });
            }

            base.Open();
        }

        private void FlushBatch()
        {
            if (_operationExecutor == null)
            {
                throw ErrorHandling.CreateException("Cannot execute operation: Connection has not been initialized!");
            }

            try
            {
                var rowErrors = new List<DataRowError>();

                // The callback runs once for each operation result and maps that result back to
                // its row through the batch.
                _operationExecutor.ExecuteAsync(_batch.Operations, x =>
                {
                    var row = _batch.GetRow(x);

                    if (x.Success)
                    {
                        // Only added or modified rows take back the returned values; deleted rows
                        // are just accepted.
                        if (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Added)
                        {
                            // Update the row's values
                            var flattenedRecord = x.Record.Flatten('/');

                            foreach (var key in flattenedRecord.FieldNames)
                            {
                                // The column's read-only flag is lifted so returned values can be
                                // written, and the finally block restores it.
                                var columnOldReadOnlyValue = false;

                                if (row.Table.Columns.Contains(key))
                                {
                                    try
                                    {
                                        columnOldReadOnlyValue = row.Table.Columns[key].ReadOnly;
                                        row.Table.Columns[key].ReadOnly = false;
                                        row[key] = flattenedRecord[key] ?? DBNull.Value;
                                    }
                                    catch(Exception ex)
                                    {
                                        row.RowError = ex.Message;
                                        rowErrors.Add(new DataRowError(row, ex));
                                        // After the first failed write, this row takes no more
                                        // fields, and its RowError keeps AcceptChanges from
                                        // running below.
                                        break;
                                    }
                                    finally
                                    {
                                        row.Table.Columns[key].ReadOnly = columnOldReadOnlyValue;
                                    }
                                }
                            }

                            // A row whose write failed keeps its pending changes.
                            if (string.IsNullOrEmpty(row.RowError))
                            {
                                row.AcceptChanges();
                            }
                        }
                        else if (row.RowState == DataRowState.Deleted)
                        {
                            row.AcceptChanges();
                        }
                    }
                    else
                    {
                        var exception = x.Error;
                        row.RowError = exception.Message;
                        rowErrors.Add(new DataRowError(row, exception));
                    }

                    // The indicator counts every result, whether it succeeded or failed.
                    _progressIndicator.Increment();
                }, _cancellationTokenSource.Token).WaitFor(_cancellationTokenSource);

                // This is reached only when execution returns normally; if execution throws, the
                // same operations stay queued.
                _batch = new OperationsBatch();

                if (rowErrors.Any())
                {
                    // The row errors are thrown after the batch has been reset, so those rows are
                    // not resent on the next flush.
                    throw new MultipleRowErrorsException(rowErrors);
                }
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is rethrown, and any others are discarded.
                throw ex.InnerExceptions.First();
            }
        }

        protected override DbCommand CreateCommandInternal()
        {
            return new RecordReadCommand();
        }
        
        /// <summary>
        /// FlushBatch throws if no executor was set, even when the batch is empty. If the flush
        /// throws, the progress indicator is not reset.
        /// </summary>
        public void Finish()
        {
            this.ExecuteInThread(() =>
            {
                FlushBatch();
            });
            _progressIndicator = null;
        }
    }
}
