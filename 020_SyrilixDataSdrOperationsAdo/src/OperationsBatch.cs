/*
 * Holds the pending operations of one batch together with the DataRow each came from. The two
 * parallel lists are kept at the same index, so a finished operation can be traced back to its
 * row.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	class OperationsBatch
	{
		private readonly IList<DataRow> _rows = new List<DataRow>();
		private readonly IList<RecordOperation> _operations = new List<RecordOperation>();

		public void Add(DataRow row, RecordOperation recordOperation)
		{
			_rows.Add(row);
			_operations.Add(recordOperation);
		}

		public IEnumerable<RecordOperation> Operations
		{
			get { return _operations; }
		}

		public DataRow GetRow(RecordOperation operation)
		{
			return _rows.ElementAt(_operations.IndexOf(operation));
		}
	}
}
