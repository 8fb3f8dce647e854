/*
 * Declares a disposable loader: BeginLoadRecords starts loading a record count into Table,
 * LoadCompleted signals the end, and AbortLoader stops it.
 */
using System;
using System.Data;

namespace Syrilix.Data.Synchronization.UI
{
    public interface IEntityDataLoader : IDisposable
    {
        event EventHandler LoadCompleted;
        bool ExecutionCompleted { get; }
        ErrorInfo Error { get; }

        DataTable Table { get; }
        void BeginLoadRecords(int recordCount, bool forceCurrentThreadAbort);

        void AbortLoader();

        bool IsActive { get; }
    }
}
