/*
 * Saves a running synchronization's metabase in the background at a fixed interval. The
 * constructor clones the three tables and the history item, then starts a task. On each pass the
 * task copies the current rows of the live tables into the clones, updates the cloned metabase
 * from the history snapshot and writes it to the metabase entity. Callers stop the loop with
 * Cancel and release the clones with Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    internal class AutoBackup : IDisposable
    {
        private readonly Connection _connection;
        private readonly TimeSpan _interval;
        private readonly SynchronizationTable _originalSynchronizationTable;
        private readonly IDataEntity _metabaseEntity;
        private readonly SynchronizationTable _synchronizationTableClone;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly Task _backupTask;
        private readonly CancellationToken _cancellationToken;
        private readonly SynchronizationStatistics _historyItem;
        private readonly MetabaseUpdater _metabaseUpdater;


        public AutoBackup(Connection connection, SynchronizationStatistics historyItem, TimeSpan interval, SynchronizationTable synchronizationTable, IDataEntity metabaseEntity)
        {
            _connection = connection;
            _interval = interval;
            // A negative interval turns backup off and leaves the other fields null, which is why
            // Cancel and Dispose repeat this check. A zero interval still runs, with backups back
            // to back.
            if (!CanRun()) return;
            _originalSynchronizationTable = synchronizationTable;
            _metabaseEntity = metabaseEntity;

            // The history item is cloned only once here, so every backup records the statistics as
            // they were at construction.
            _historyItem = historyItem.Clone();
            var clonedMetabaseTable = synchronizationTable.MetabaseTable.Clone();
            var clonedLeftTable = synchronizationTable.LeftTable.Clone();
            var clonedRightTable = synchronizationTable.RightTable.Clone();
            _synchronizationTableClone = new SynchronizationTable(synchronizationTable.Configuration, clonedLeftTable, clonedRightTable, clonedMetabaseTable);
            _metabaseUpdater = new MetabaseUpdater(_synchronizationTableClone);

            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;
            // The task has no cancellation token, so a cancel inside BackupLoop ends it as Faulted
            // with an OperationCanceledException rather than as Canceled. Both the continuation
            // and Cancel filter out that case.
            _backupTask = new Task(BackupLoop);
            _backupTask.ContinueWith(BackupLoopExceptionHandler, TaskContinuationOptions.OnlyOnFaulted);
            _backupTask.Start();
        }


        private void BackupLoopExceptionHandler(Task task)
        {
            if (task.Exception == null) return;
            var e = task.Exception.Flatten().InnerException;
            // Cancellation is the normal way to stop and is not logged; any other failure is
            // logged and the whole connection is aborted.
            if (e is OperationCanceledException) return;
            Logger.LogException(new ApplicationException($"Backup task aborted due to the following error: {e.Message}.", e));
            _connection.Abort();
        }


        public void Dispose()
        {
            if (!CanRun()) return;

            _synchronizationTableClone.LeftTable.Dispose();
            _synchronizationTableClone.RightTable.Dispose();

            _synchronizationTableClone.Dispose();
            _cancellationTokenSource.Dispose();
        }


        public void Cancel()
        {
            if (!CanRun()) return;
            _cancellationTokenSource.Cancel();
            try
            {
                // Waits at most five seconds, so Cancel can return while a copy or a write is
                // still running.
                _backupTask.Wait(5000);
            }
            catch (AggregateException ex)
            {
                // Only cancellation exceptions are swallowed; Handle rethrows any other fault from
                // the loop to the caller.
                ex.Handle(x => x is OperationCanceledException);
            }
        }


        private bool CanRun()
        {
            return _interval >= TimeSpan.Zero;
        }


        private void BackupLoop()
        {
            Logger.ThreadContextIdentifier = "AutoBackup";

            do
            {
                // Throws OperationCanceledException once Cancel is called, which ends the loop
                // without a final backup.
                Task.Delay(_interval, _cancellationToken).Wait(_cancellationToken);
                if (_cancellationToken.IsCancellationRequested) return;
                _originalSynchronizationTable.MetabaseTable.CopyRowsTo(_synchronizationTableClone.MetabaseTable);
                if (_cancellationToken.IsCancellationRequested) return;
                _originalSynchronizationTable.LeftTable.CopyRowsTo(_synchronizationTableClone.LeftTable);
                if (_cancellationToken.IsCancellationRequested) return;
                _originalSynchronizationTable.RightTable.CopyRowsTo(_synchronizationTableClone.RightTable);
                if (_cancellationToken.IsCancellationRequested) return;

                _metabaseUpdater.Update(_historyItem);
                _metabaseEntity.Write(_synchronizationTableClone.MetabaseTable);
            } while (!_cancellationToken.IsCancellationRequested);
        }
    }
}
