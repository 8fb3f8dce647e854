/*
 * Holds one column filter: column name, comparison, value and table. The comparison starts as
 * NONE, and only name and table have getters.
 */
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class ColumnFilter
	{
		public string I()
		{
			string result = this.columnName;
			return result;
		}

		public void t(string value)
		{
			this.columnName = value;
		}

		public void G(ComparisonType value)
		{
			this.comparison = value;
		}

		public void U(string value)
		{
			this.value = value;
		}

		public SqlTable O()
		{
			SqlTable result = this.table;
			return result;
		}

		public void H(SqlTable value)
		{
			this.table = value;
		}

		private string columnName;

		private string value;

		private SqlTable table;

		private ComparisonType comparison = ComparisonType.NONE;
	}
}
