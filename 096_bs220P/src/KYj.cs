/*
 * Runs the inner operation returned by q() with itself as the row receiver (Gh), and pages the
 * rows into the output. Rows are buffered until pageSize is reached. The first flush then writes
 * schema rows, built from the fields of every buffered row, followed by the buffered rows, and
 * each later row is written straight through. When rows@next is set, rowCount starts past
 * pageSize, so rows go out at once with no buffered schema scan and no final flush.
 */
using System;
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal abstract class KYj : eD, hD
    {
		private RtV<Record> buffer;
		private int pageSize;
		private int rowCount;
		private OperationContext output;
		private bool schemaWritten;
		private string tableName;
		public abstract eD q();
		public void GF(OperationContext reader)
        {
			EvdeFen.Sql.SqlParser sqlParser = (EvdeFen.Sql.SqlParser)reader.PJ("query");
			SmartsheetDataConnection connection = (SmartsheetDataConnection)reader.PJ("connection");
			// With no parsed query in the context, the table name comes from the TableName
			// property.
			this.tableName = ((sqlParser == null) ? reader.Pt("TableName") : sqlParser.GetStatement().GetTableName());
			this.schemaWritten = false;
			this.rowCount = 0;
			this.output = reader;
			this.buffer = new RtV<Record>();
			this.pageSize = connection.Fd("PageSize", 100);
			// With rows@next, the first Gh call flushes an empty buffer. This marks the schema as
			// written without emitting any column rows.
			if (WK.hq(reader.Pt("rows@next")) == false)
            {
				this.rowCount = this.pageSize + 1;
				reader.FQ(this.q(), reader.PP(), this, null);
			}
            else
            {
				reader.FQ(this.q(), reader.PP(), this, null);
				// This runs after FQ returns and writes whatever is still buffered, so a result
				// smaller than pageSize still gets its schema and rows.
				this.Flush();
			}
		}

		public string GQ()
		{
			return null;
		}

		public void Gh(Record chunk)
		{
			// Example with pageSize 100 and no rows@next: rows 1 to 100 are buffered while
			// rowCount goes from 0 to 99. Row 101 sees 100, so the schema and the 100 buffered
			// rows are flushed before row 101 is written. Later rows flush an empty buffer and
			// write directly.
			if (this.rowCount >= this.pageSize)
			{
				this.Flush();
				this.WriteRow(chunk);
			}
			else
			{
				this.buffer.Add(chunk);
			}
			this.rowCount++;
		}

		private void WriteSchema()
		{
			if (this.schemaWritten == false)
			{
				TypeScanner types = new TypeScanner();
				CxB<Record> u = this.buffer.f();
				try
				{
					while (u.MoveNext())
					{
						Record row = u.get_Current();
						string[] array = row.PQ();
						for (int i = 0; i < array.Length; i++)
						{
							string name = array[i];
							types.q(name, row.Pi(name));
						}
					}
				}
				finally
				{
					if (u != null)
					{
						((IDisposable)u).Dispose();
					}
				}
				int num = 0;
				CxB<string> names = types.E().f();
				try
				{
					while (names.MoveNext())
					{
						string columnName = names.get_Current();
						// Columns that WK.hf matches to rows@next are left out, and num advances
						// only for written columns, so ordinals run from 0 without gaps.
						if (!WK.hf(columnName, "rows@next"))
						{
							KYK.x(this.output, new EvdeFen.Sql.ColumnInfo(num++, this.tableName, this.tableName, columnName, columnName, RCe.W(types.p(columnName)), types.U(columnName)));
						}
					}
				}
				finally
				{
					if (names != null)
					{
						((IDisposable)names).Dispose();
					}
				}
			}
			// Set even when the buffer was empty, so later flushes never scan rows or write schema
			// rows again.
			this.schemaWritten = true;
		}

		private void Flush()
		{
			this.WriteSchema();
			this.WriteBuffered();
		}

		private void WriteBuffered()
		{
			CxB<Record> u = this.buffer.f();
			try
			{
				while (u.MoveNext())
				{
					Record chunk = u.get_Current();
					this.WriteRow(chunk);
				}
			}
			finally
			{
				if (u != null)
				{
					((IDisposable)u).Dispose();
				}
			}
			this.buffer.Clear();
		}

		private void WriteRow(Record row)
		{
			// Each row reuses the output's current record: PS(null), PZ(true), then the row's PS()
			// and Pd(), and PK emits it.
			this.output.PJ().PS(null);
			this.output.PJ().PZ(true);
			this.output.PJ().Jm(row.PS());
			this.output.PJ().JF(row.Pd());
			this.output.PK();
		}
	}

}
