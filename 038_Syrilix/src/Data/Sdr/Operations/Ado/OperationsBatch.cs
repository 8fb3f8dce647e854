using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    /// <summary>
    /// A combination of record operations and DataRow instances which are required to get infos about the datarow
    /// once the operation was started by a data-adapter and an update based on a provider was triggered.
    /// </summary>
    internal class OperationsBatch
    {
        /// <summary>
        /// Adds the specified record operation and its data row.
        /// </summary>
        public void Add(DataRow row, RecordOperation recordOperation)
        {
            // Rows and operations are appended together so both lists keep the same index for one
            // pair.
            _rows.Add(row);
            _operations.Add(recordOperation);
        }

        /// <summary>
        /// Gets the record operations which are contained within the batch.
        /// </summary>
        public IEnumerable<RecordOperation> Operations { get => _operations; }

        /// <summary>
        /// Retrieves the DataRow which belongs to the specified operation. If the row does not exist an exception will be thrown!
        /// </summary>
        /// <param name="operation">The recordoperation which is within the batch.</param>
        public DataRow GetRow(RecordOperation operation)
        {
            // Operations are found by position: the row at the operation's index in the parallel
            // list. An unknown operation gives index -1 and ElementAt throws.
            return _rows.ElementAt(_operations.IndexOf(operation));
        }

        private readonly IList<DataRow> _rows = new List<DataRow>();
        private readonly IList<RecordOperation> _operations = new List<RecordOperation>();
    }
}
