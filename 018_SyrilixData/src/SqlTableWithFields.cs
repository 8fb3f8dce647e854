/*
 * Holds the table and the column identifiers read from an INSERT INTO clause.
 */
using System.Collections.Generic;


namespace Syrilix.Data
{
	internal class SqlTableWithFields
	{
		public SqlTableWithFields(SqlIdentifier table, IEnumerable<SqlIdentifier> fieldNames)
		{
			Table = table;
			FieldNames = fieldNames;
		}

		public SqlIdentifier Table { get; }
		public IEnumerable<SqlIdentifier> FieldNames { get; }
	}
}
