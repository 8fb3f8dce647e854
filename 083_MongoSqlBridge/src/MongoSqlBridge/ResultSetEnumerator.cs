/*
 * Presents rows from a CursorReader one at a time. It holds the current batch in a RowBuffer and
 * refills it from the next batch when the buffer runs out. Loading is lazy: the first MoveNext or
 * GetRowCount call reads the first batch. With an array path, rows come from array expansion
 * instead of one row per document. Errors from reading are rethrown as NotFoundException with the
 * original as the inner exception.
 */
namespace MongoSqlBridge
{
	using System;

	internal sealed class ResultSetEnumerator : DocumentSource
	{
		private int rowIndex;
		private ReadRequest rows;
		private readonly CursorReader reader;
		private readonly ColumnSelector[] columns;
		private ColumnSelector[] parentColumns;
		private ColumnSelector arrayPath;
		public ResultSetEnumerator(CursorReader reader, ColumnSelector[] columns) : this(reader, null, null, columns)
		{
		}
		public ResultSetEnumerator(CursorReader reader, ColumnSelector[] parentColumns, ColumnSelector arrayPath, ColumnSelector[] columns)
		{
			// Starts at -1 so the first successful MoveNext lands on row 0.
			rowIndex = -1;
			rows = null;
			this.reader = reader;
			this.columns = columns;
			this.parentColumns = parentColumns;
			this.arrayPath = arrayPath;
		}
		private void LoadFirstBatch()
		{
			if (rows == null)
			{
				rows = new RowBuffer();
			}
			try
			{
				// The return value is ignored; on the first call TryAdvance always reads the
				// initial reply.
				reader.TryAdvance();
				if (this.arrayPath != null)
				{
					reader.ProjectRowsWithArray(rows, parentColumns, this.arrayPath, columns);
				}
				else
				{
					reader.ProjectRows(rows, columns);
				}
			}
			catch (Exception ex)
			{
				throw new NotFoundException((string)null, StringHelper.GetMessage(ex), ex);
			}
		}
		public bool MoveNext()
		{
			bool moved;
			if (rows == null)
			{
				LoadFirstBatch();
			}
			// When the buffered batch is used up, the next batch is fetched; a batch that gives no
			// rows (documents whose array is empty) is passed over while the cursor is open.
			if (rowIndex + 1 < rows.GetCount())
			{
				rowIndex++;
				moved = true;
			}
			else
			{
				moved = false;
				try
				{
					while (!moved && reader.TryAdvance())
					{
						rows.Clear();
						if (this.arrayPath != null)
						{
							reader.ProjectRowsWithArray(rows, parentColumns, this.arrayPath, columns);
						}
						else
						{
							reader.ProjectRows(rows, columns);
						}
						if (rows.GetCount() == 0)
						{
							moved = false;
						}
						else
						{
							rowIndex = 0;
							moved = true;
						}
					}
				}
				catch (Exception ex)
				{
					throw new NotFoundException((string)null, StringHelper.GetMessage(ex), ex);
				}
			}
			return moved;
		}
		public object GetValue(int ordinal)
		{
			// Reads from the current row, so MoveNext must have returned true first.
			object value = rows.GetRow(rowIndex)[ordinal];
			return value;
		}
		/// <summary>
		/// Counts only the rows of the current batch, not the whole result.
		/// </summary>
		public int GetRowCount()
		{
			int count;
			if (rows == null)
			{
				LoadFirstBatch();
			}
			count = rows.GetCount();
			return count;
		}
		public void Close()
		{
			if (rows != null)
			{
				rows.Clear();
				rows = null;
			}
		}
		public bool HasNextResultSet()
		{
			bool hasNext = false;
			return hasNext;
		}
		public bool IsNullAt(int ordinal)
		{
			bool isNull = false;
			return isNull;
		}
		public bool IsClosed()
		{
			bool closed = false;
			return closed;
		}
	}
}
