/*
 * Wraps a sequence of data rows and returns the one belonging to a table with a given name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data
{
	internal class LinkedRows
	{
		private readonly IEnumerable<DataRow> _rows;

		internal LinkedRows (IEnumerable<DataRow> rows)
		{
			if (rows == null) throw new ArgumentNullException("rows");
			_rows = rows;
		}

		public DataRow GetRow (DataTable table)
		{
			if (table == null) throw new ArgumentNullException("table");
			// Table names are compared exactly and case-sensitively; gives null when no row
			// matches.
			return _rows.FirstOrDefault(dataRow => dataRow.Table.TableName == table.TableName);
		}
	}
}
