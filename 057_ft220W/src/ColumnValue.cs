using EvdeFen.Sql;

namespace ft220W
{
	/// <summary>
	/// One column value or filter: name, value, operator and column metadata.
	/// </summary>
	internal class ColumnValue
	{
		private ColumnInfo column;

		private string name;

		private ComparisonType comparison;

		private string value;

		private string targetName;

		private SqlTable table;

		public ColumnValue()
		{
		}

		/// <summary>
		/// Filter form: the operator is kept with the column metadata, the target name and table
		/// stay unset.
		/// </summary>
		public ColumnValue(string name, string value, ComparisonType comparison, ColumnInfo column)
		{
			this.name = name;
			this.comparison = comparison;
			this.value = value;
			this.column = column;
		}

		public ColumnInfo k()
		{
			return column;
		}

		public void k(ColumnInfo info)
		{
			column = info;
		}

		public string i()
		{
			return name;
		}

		public void i(string text)
		{
			name = text;
		}

		public void y(ComparisonType type)
		{
			comparison = type;
		}

		public string y()
		{
			return value;
		}

		public void n(string text)
		{
			value = text;
		}

		public string n()
		{
			return targetName;
		}

		public void P(string text)
		{
			targetName = text;
		}

		public SqlTable P()
		{
			return table;
		}

		public void t(SqlTable sqlTable)
		{
			table = sqlTable;
		}
	}
}
