/*
 * Wraps a set of per-item commit failures in one exception; the sequence is stored as given,
 * without being copied or enumerated.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.SharePoint
{
    public class BatchErrorsException : Exception
    {
        public BatchErrorsException(IEnumerable<CommittingChangesException> batchErrors)
        {
            BatchErrors = batchErrors;
        }

        public IEnumerable<CommittingChangesException> BatchErrors { get; private set; }
    }
}
