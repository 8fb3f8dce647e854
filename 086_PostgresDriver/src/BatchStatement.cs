/*
 * Base for statements that send many parameter rows as one text. The constructor keeps the row
 * list, quotes the target table and asks the subclass's BuildSql for the command text, which
 * CreateCommand wraps in a Batch cursor request. Subclasses consume rows from that same list, so
 * whatever remains there is what a later call still has to send.
 */
namespace PostgresDriver
{
	/// <summary>
	/// Looping query data. </summary>
	internal abstract class BatchStatement : StoredProcResultSet
	{
		public abstract int GetAffected(int count);
		protected internal abstract SqlBuilder2 BuildSql(ItemList<ItemList<object>> values, string tableName, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PostgresConnection conn);

		protected internal BatchStatement(ItemList<ItemList<object>> rows, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PostgresConnection connection, ISessionContext stmt) : base(null, connection, stmt)
		{
			pendingRows = rows;
			// BuildSql is virtual and runs here, inside the base constructor, so derived
			// constructor bodies have not run yet when it builds the text.
			SetCommandText(BuildStatementText(rows, stmt.GetParser().GetStatement(), columns, connection));
		}

		private string BuildStatementText(ItemList<ItemList<object>> values, EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PostgresConnection connection)
		{
			EvdeFen.Sql.SqlTable table = statement.GetTable();
			SqlBuilder2 sb = new SqlBuilder2();
			if (!StringChecks.JY(table.GetSchema()))
			{
				sb.CM('"').CM(table.GetSchema()).CM("\".");
			}
			sb.CM('"').CM(table.GetName()).CM('"');
			string t = sb.ToString();
			string a = BuildSql(values, t, columns, connection).ToString();
			return a;
		}

		protected internal override ExecutionBase CreateCommand(StatementKind type, bool isForwardOnly, bool isCloseEOF)
		{
			ExecutionBase a = new CursorRequest(StatementKind.Batch, isForwardOnly, isCloseEOF, GetCommandText(), GetContext(), this, "");
			return a;
		}

		public virtual int CountRows2()
		{
			int a = pendingRows.Ge();
			return a;
		}

		// list of values from the query params
		// that haven't been executed.
		private ItemList<ItemList<object>> pendingRows;
	}
}
