/*
 * Exception that exposes a sequence of DataRowError entries through RowErrors; no message is
 * passed to the base.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data
{
    internal class MultipleRowErrorsException : Exception
    {
        public MultipleRowErrorsException(IEnumerable<DataRowError> rowErrors)
        {
            RowErrors = rowErrors;
        }

        public IEnumerable<DataRowError> RowErrors { get; private set; }
    }
}
