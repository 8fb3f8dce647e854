/*
 * A SQL column that also keeps its own alias, name and an optional SQL text, with getters for all
 * three and a setter for the text.
 */
using EvdeFen.Sql;

namespace ehp220I
{
	internal class GenericColumn : SqlGeneralColumn
	{


		private string alias;

		private string name;

		private string sql;


		public GenericColumn(string columnAlias, string columnName)
			: base(columnName, columnAlias)
		{
			alias = columnAlias;
			name = columnName;
		}

		public GenericColumn(string columnAlias, string columnName, string newSql)
			: base(columnName, columnAlias)
		{
			alias = columnAlias;
			name = columnName;
			sql = newSql;
		}

		public string q()
		{
			string result = sql;
			return result;
		}

		public void L(string newSql)
		{
			sql = newSql;
		}

		public string P()
		{
			string result = alias;
			return result;
		}

		public string i()
		{
			string result = name;
			return result;
		}

		/// <summary>
		/// Clone goes through the three-argument constructor because the base constructor takes
		/// only name and alias, and the stored SQL text would otherwise be lost; Copy(this) is then
		/// called on the new column.
		/// </summary>
		public override object Clone()
		{
			GenericColumn column = new GenericColumn(GetAlias(), GetColumnName(), sql);
			column.Copy(this);
			object result = column;
			return result;
		}
	}
}
