namespace PostgresDriver
{
	/// <summary>
	/// Insert query data. </summary>
	internal sealed class InsertStatement : ColumnListStatement
	{
		protected internal InsertStatement(ItemList<ItemList<object>> rows, PostgresConnection connection, ISessionContext stmt) : base(rows, connection, stmt)
		{
		}

		protected internal override string GetPrefix()
		{
			string a = "INSERT INTO ";
			return a;
		}

		protected internal override string GetSuffix()
		{
			string a = " VALUES ";
			return a;
		}

		protected internal override SqlBuilder2 BuildSql(ItemList<ItemList<object>> values, string tableName, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PostgresConnection conn)
		{
			// Appends value tuples until the buffer limit is passed; the tuple that passes it is
			// cut off and stays in the list for the next command.
			SqlBuilder2 sb = base.BuildSql(values, tableName, columns, conn);

			bool isFirst = false;
			int saveLimitIndex = 0;
			int len = conn.GetMaxBufferSize();
			int idx = 0; // index of values entry in the query
			BatchSplitter bi = new BatchSplitter(len, conn.GetEncoding());

			// The first tuple is always written, and if it alone passes the limit it is kept
			// whole, so every command carries at least one tuple.
			while (values.Ge() > 0)
			{
				len = bi.AdjustLimit(sb, idx++);

				// we need to keep last buffer length to truncate it if the new value exceeds the buffer threshold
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

				if (sb.r() > len && saveLimitIndex > 0) // if we exceed the current max length of the buffer limit flush it before reaching the data source
				{
					// truncate last insert statement and leave it for subsequential calls
					sb.a(saveLimitIndex);
					break;
				}

				// Counted and removed only after the size check, so a truncated tuple is neither
				// counted nor lost.
				Increment();

				// remove the current item
				values.RemoveAt(0);
				// Marks the end of the last tuple kept, used to truncate if the next one
				// overflows.
				saveLimitIndex = sb.r();
			}

			SqlBuilder2 a = sb;
			return a;
		}
	}
}
