namespace PostgresDriver
{
	/// <summary>
	/// Looping query data for modifying query. </summary>
	internal sealed class ScriptCommand : StoredProcResultSet
	{
		protected internal ScriptCommand(StringQueue set, PostgresConnection conn, ISessionContext stmt) : base(CombineQueries(set, conn), conn, stmt)
		{
		}

		/// <summary>
		/// Combines individual queries provided in an array to one query. </summary>
		private static string CombineQueries(StringQueue set, PostgresConnection conn)
		{
			SqlBuilder2 sb = new SqlBuilder2();
			bool isFirst = false;
			int saveLimitIndex = 0;
			int len = conn.GetMaxBufferSize();
			int idx = 0; // index of values entry in the query
			BatchSplitter bi = new BatchSplitter(len, conn.GetEncoding());
			while (set.GetCount() > 0)
			{
				len = bi.AdjustLimit(sb, idx++);
				string stmt = set.Peek();
				if (isFirst)
				{
					sb.CM(";");
				}
				sb.CM(stmt);

				// A statement is popped only when it fits, so an overflowing one stays queued for
				// the next call.
				if (sb.r() > len) // if we exceed the current max length of the buffer limit flush it before reaching the data source
				{
					// truncate last insert statement and leave it for subsequential calls
					sb.a(saveLimitIndex);
					break;
				}

				// Set only after a statement fits, so a separator is never written before the
				// first kept statement.
				isFirst = true;

				set.Pop();
				saveLimitIndex = sb.r();
			}

			string a = sb.ToString();
			return a;
		}

		protected internal override ExecutionBase CreateCommand(StatementKind type, bool isForwardOnly, bool isCloseEOF)
		{
			ExecutionBase a = new CursorRequest(StatementKind.Batch, isForwardOnly, isCloseEOF, GetCommandText(), GetContext(), this, "");
			return a;
		}
	}
}
