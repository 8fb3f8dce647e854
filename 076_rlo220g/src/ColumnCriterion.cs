/*
 * Holds one column condition or assigned value: a key, a comparison operator, a string value and
 * the resolved column metadata. StatementProcessor builds these for WHERE filters and SET or
 * VALUES columns, and SheetRequestBase builds them for row-id filters read from g.pu().
 */
using EvdeFen.Sql;


namespace rlo220g
{
	internal class ColumnCriterion
	{
		public ColumnCriterion()
		{
		}
		public ColumnCriterion(string key, string value, EvdeFen.Sql.ComparisonType op, EvdeFen.Sql.ColumnInfo columnRef)
		{
			this.key = key;
			this.op = op;
			this.value = value;
			this.columnRef = columnRef;
		}
		public EvdeFen.Sql.ColumnInfo S()
		{
			return columnRef;
		}

		public void T(EvdeFen.Sql.ColumnInfo value)
		{
			columnRef = value;
		}

		public string H()
		{
			return key;
		}

		public void k(string key)
		{
			this.key = key;
		}

		public void j(EvdeFen.Sql.ComparisonType op)
		{
			this.op = op;
		}

		public string m()
		{
			return this.value;
		}

		public void m(string value)
		{
			this.value = value;
		}

		public string k()
		{
			return schemaname;
		}

		public EvdeFen.Sql.SqlTable o()
		{
			return sqlTable;
		}

		public void S(EvdeFen.Sql.SqlTable sqlTable)
		{
			this.sqlTable = sqlTable;
		}
		private EvdeFen.Sql.ColumnInfo columnRef;
		private string key;
		/// <summary>
		/// Stays NONE for objects made with the parameterless constructor, as StatementProcessor.Y
		/// does for assigned values.
		/// </summary>
		private EvdeFen.Sql.ComparisonType op = EvdeFen.Sql.ComparisonType.NONE;

		private string value;
		private string schemaname;

		private EvdeFen.Sql.SqlTable sqlTable;
	}
}
