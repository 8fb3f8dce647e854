namespace PostgresDriver
{
	/// <summary>
	/// Delete query data. </summary>
	internal sealed class DeleteStatement : BatchStatement
	{
		private int deletedCount;

		protected internal DeleteStatement(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> keyColumns, ItemList<ItemList<object>> rows, PostgresConnection connection, ISessionContext stmt) : base(rows, keyColumns, connection, stmt)
		{
		}

		/// <summary>
		/// Builds a row-value IN list of key tuples, stopping at the buffer limit; rows that do not
		/// fit stay in the list.
		/// </summary>
		protected internal override SqlBuilder2 BuildSql(ItemList<ItemList<object>> values, string tableName, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PostgresConnection conn)
		{
			SqlBuilder2 sb = new SqlBuilder2();
			sb.CM("DELETE FROM ").CM(tableName).CM(" WHERE (");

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
			sb.CM(") IN (");

			bool isFirst = false;
			int saveLimitIndex = 0;
			int len = conn.GetMaxBufferSize();
			int idx = 0; // index of values entry in the query
			BatchSplitter bi = new BatchSplitter(len, conn.GetEncoding());

			while (values.Ge() > 0)
			{
				len = bi.AdjustLimit(sb, idx++);

				ItemList<object> val_set = values.qG(0);

				if (isFirst)
				{
					sb.CM(", (");
				}
				else
				{
					sb.CM("(");
				}
				ParameterWriter.c(conn, sb, val_set);
				sb.CM(")");

				isFirst = true;

				// Truncating drops the overflowing tuple; the closing bracket is appended after
				// the loop.
				if (sb.r() > len && saveLimitIndex > 0) // if we exceed the current max length of the buffer limit flush it before reaching the data source
				{
					// truncate last value set and leave it for subsequential calls
					sb.a(saveLimitIndex);
					break;
				}

				// Counted only after the tuple fits, so the count matches the tuples actually in
				// the query.
				deletedCount++;

				// remove the current item
				values.RemoveAt(0);
				saveLimitIndex = sb.r();
			}

			SqlBuilder2 a = sb.CM(")");
			return a;
		}

		public override int CountRows2()
		{
			int a = deletedCount;
			return a;
		}

		public override int GetAffected(int count)
		{
			// The row count is reported only for the first result; later results report zero.
			int a = count == 0 ? GetRowsAffected() : 0;
			return a;
		}
	}
}
