/*
 * Pairs a row with the exception raised for it; both are set once in the constructor and then only
 * read.
 */
using System;
using System.Data;


namespace Syrilix.Data
{
    public class DataRowError
    {
        public DataRowError(DataRow row, Exception ex)
        {
            Error = ex;
            Row = row;
        }

        public Exception Error { get; private set; }
        public DataRow Row { get; private set; }
    }
}
