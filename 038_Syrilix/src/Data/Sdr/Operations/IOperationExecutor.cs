using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations
{
    /// <summary>
    /// Executor of record operations.
    /// </summary>
    public interface IOperationExecutor
    {
        /// <summary>
        /// Executes the operations asynchronously.
        /// </summary>
        /// <param name="operations">The operations.</param>
        /// <param name="onOperationProcessed">The action to perform on operation processed (successfully or not).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task ExecuteAsync(IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken);
    }
}
