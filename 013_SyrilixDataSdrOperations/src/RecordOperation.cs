/*
 * Pairs a record with the change to apply to it and holds the outcome once the change is run.
 */
using System;

namespace Syrilix.Data.Sdr.Operations
{
    public class RecordOperation
    {
        public RecordOperation(Operation operation, Record record)
        {
            Operation = operation;
            Record = record;
        }

        /// <summary>
        /// Passing no error leaves Error null, so Success reads true; a later call replaces the
        /// earlier outcome.
        /// </summary>
        public void SetExecuted(Exception error = null)
        {
            Executed = true;
            Error = error;
        }
        public Operation Operation { get; }
        public Record Record { get; }
        public Exception Error { get; private set; }
        /// <summary>
        /// Also true before execution, since Error starts null; check Executed too.
        /// </summary>
        public bool Success => Error == null;
        public bool Executed { get; private set; }
    }
}
