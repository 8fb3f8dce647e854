/*
 * Buffers incoming rows until the connection's PageSize (default 100) is reached, then builds a
 * column schema from the buffered rows, writes it once, and writes every buffered and later row to
 * the request context. hV starts a run, aM receives each row, and Flush drains the buffer.
 */
namespace ft220W;

abstract class EaF : ENJ, Esa
{
	private dQC<ENI> buffered;
	private int pageSize;
	private int count;
	private ENQ context;
	private bool schemaWritten;
	private string tableName;

	public abstract ENJ C();

	public void hV(ENQ request)
	{
		EvdeFen.Sql.SqlParser query = (EvdeFen.Sql.SqlParser)request.aK("query");
		oXN connection = (oXN)request.aK("connection");
		this.tableName = query == null ? request.aq("TableName") : query.GetStatement().GetTableName();
		this.schemaWritten = false;
		this.context = request;
		this.buffered = new dQC<ENI>();
		this.pageSize = connection.NM("PageSize", 100);
		if (!oCm.Ah(request.aq("rows@next")))
		{
			// Starting past the page size makes every aM call flush and write at once, so no row
			// is buffered.
			this.count = this.pageSize + 1;
			request.Ue(this.C(), request.dh(), this, null);
		}
		else
		{
			request.Ue(this.C(), request.dh(), this, null);
			this.Flush();
		}
	}

	public string Mg()
	{
		return null;
	}

	public void aM(ENI row)
	{
		// With PageSize 100 and count starting at zero, rows one to 100 are buffered; the 101st
		// flushes them and is written directly.
		if (count >= pageSize)
		{
			this.Flush();
			WriteRow(row);
		}
		else
		{
			this.buffered.Add(row);
		}

			this.count++;
	}

	private void WriteSchema()
	{
		if (!this.schemaWritten)
		{
			okg columns = new okg();
			int ordinal;
				using (dQl<ENI> rows = buffered.t())
			{
				while (rows.MoveNext())
				{
						ENI row = rows.get_Current();
						foreach (string name in row.de())
					{
							columns.n(name, row.hr(name));
					}
				}
			}

			ordinal = 0;
				using (dQl<string> names = columns.D().t())
			{
				while (names.MoveNext())
				{
					string name = names.get_Current();
					if (!oCm.VU(name, "rows@next"))
					{
						SchemaRowHelpers.v(context, new EvdeFen.Sql.ColumnInfo(ordinal++, tableName, tableName, name, name, Tds.qV(columns.P(name)), columns.Q(name)));
					}
				}
			}
		}

			// Set even when no columns were found, so later flushes never rebuild the schema.
			schemaWritten = true;
	}

	private void Flush()
	{
			WriteSchema();
			WriteBuffered();
	}

	private void WriteBuffered()
	{
			using (dQl<ENI> rows = buffered.t())
		{
			while (rows.MoveNext())
			{
				ENI row = rows.get_Current();
					WriteRow(row);
			}
		}

			buffered.Clear();
	}

	private void WriteRow(ENI row)
	{
			context.dd().hX(null);
			context.dd().hg(true);
			context.dd().hJ(row.dK());
			context.dd().hf(row.dZ());
			context.dq();
	}
}
