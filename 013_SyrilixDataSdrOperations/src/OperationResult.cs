/*
 * Records one record operation's outcome by copying its operation kind and record; a null error
 * means success.
 */
using System;

namespace Syrilix.Data.Sdr.Operations
{
    public class OperationResult
    {
        public OperationResult(RecordOperation operation, Exception error = null)
        {
            this.Operation = operation.Operation;
            this.Record = operation.Record;
            this.Error = error;
        }

        public Exception Error { get; }
        /// <summary>
        /// True only when the constructor received no exception.
        /// </summary>
        public bool Success => Error == null;
        public Operations.Operation Operation { get; }
        public Record Record { get; }
    }
}
