/*
 * Declares a contract for running a batch of record operations, handing each operation to a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations
{
    public interface IOperationExecutor
    {
        /// <summary>
        /// Callers learn per-operation outcomes through the callback rather than a return value.
        /// </summary>
        Task ExecuteAsync(IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken);
    }
}
