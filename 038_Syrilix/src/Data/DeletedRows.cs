/*
 * Makes a non-null DataTable enumerable through DeletedRowEnumerator. Every GetEnumerator call,
 * generic or not, starts a new enumerator over the same table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class DeletedRows : IEnumerable<DataRow>
	{
		private readonly DataTable _table;

		public DeletedRows(DataTable table)
		{
			ErrorHandling.CheckForNull("table", table);

			_table = table;
		}

		public IEnumerator<DataRow> GetEnumerator()
		{
			return new DeletedRowEnumerator(_table);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
