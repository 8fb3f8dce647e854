/*
 * Builds the shared head of a column-list statement (prefix, quoted table, optional quoted column
 * list and suffix) and leaves row values to subclasses. Subclasses call Increment for each row
 * they take, so CountRows2 reports the rows placed in the text.
 */
namespace PostgresDriver
{
	/// <summary>
	/// Insert query data. </summary>
	internal abstract class ColumnListStatement : BatchStatement
	{
		protected internal abstract string GetPrefix();

		protected internal abstract string GetSuffix();

		// just count driver calls
		// in order to calculate batch size correctly
		private int count;

		protected internal ColumnListStatement(ItemList<ItemList<object>> rows, PostgresConnection connection, ISessionContext stmt) : base(rows, stmt.GetParser().GetStatement().GetColumns(), connection, stmt)
		{
		}

		protected internal void Increment()
		{
			count++;
		}

		protected internal override SqlBuilder2 BuildSql(ItemList<ItemList<object>> values, string tableName, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PostgresConnection conn)
		{
			SqlBuilder2 sb = new SqlBuilder2();
			sb.CM(GetPrefix()).CM(tableName);

			// An empty column collection omits the parentheses entirely; columns a and b give the
			// list ("a","b").
			if (columns.Size() > 0)
			{
				sb.CM(" (");
				// Despite its name, this flag becomes true after the first column, so a comma
				// precedes every later one.
				bool isFirstColumn = false;
				foreach (EvdeFen.Sql.SqlColumn column in columns)
				{
					if (isFirstColumn)
					{
						sb.CM(",");
					}
					sb.CM('"').CM(column.GetColumnName()).CM('"');
					isFirstColumn = true;
				}
				sb.CM(")");
			}

			sb.CM(GetSuffix());

			SqlBuilder2 a = sb;
			return a;
		}

		public override int CountRows2()
		{
			int a = count;
			return a;
		}

		public override int GetAffected(int events)
		{
			int a = 1;
			return a;
		}
	}
}
