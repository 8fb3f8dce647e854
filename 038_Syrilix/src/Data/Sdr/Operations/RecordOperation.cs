using System;
namespace Syrilix.Data.Sdr.Operations
{
    /// <summary>
    /// The <see cref="RecordOperation"/>
    /// </summary>
    public class RecordOperation
    {
        public RecordOperation(Operation operation, Record record)
        {
            Operation = operation;
            Record = record;
        }

        /// <summary>
        /// Marks the operation done whether it worked or not. A null error means success, and
        /// calling again overwrites the earlier error.
        /// </summary>
        public void SetExecuted(Exception error = null)
        {
            Executed = true;
            Error = error;
        }

        /// <summary>
        /// Gets the Operation
        /// </summary>
        public Operation Operation { get; }

        /// <summary>
        /// Gets the Record
        /// </summary>
        public Record Record { get; }

        /// <summary>
        /// Gets the Error
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Success
        /// </summary>
        public bool Success => Error == null;

        /// <summary>
        /// Gets a value indicating whether Executed
        /// </summary>
        public bool Executed { get; private set; }
    }
}
