/*
 * Exception that carries a collection of DataRowError entries; no message is passed to the base,
 * so Message is the default one.
 */
using System;
using System.Collections.Generic;


namespace Syrilix.Data
{
    public class MultipleRowErrorsException : Exception
    {
        public MultipleRowErrorsException(IEnumerable<DataRowError> rowErrors)
        {
            RowErrors = rowErrors;
        }

        public IEnumerable<DataRowError> RowErrors { get; private set; }
    }
}
