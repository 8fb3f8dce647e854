/*
 * Serves rows that are already in memory through one cursor position that starts before the first
 * row. Next, Previous and Absolute move the cursor, GetValue reads a column of the row under it,
 * and Close moves it past the end.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>A result set over rows that are already read: each row holds one value for each column.</summary>
	public class RowResultSet : IResultSet {
		protected ColumnInfo[] columns;
		protected List<object[]> rows;
		/// <summary>
		/// -1 stands before the first row and rows.Count past the last one.
		/// </summary>
		protected int position = -1;
		protected int affected;

		public RowResultSet() : this(new ColumnInfo[0], new List<object[]>(), -1) {
		}

		public RowResultSet(ColumnInfo[] columns, List<object[]> rows, int affected) {
			this.columns = columns;
			this.rows = rows;
			this.affected = affected;
		}

		public bool Previous() {
			if (position < 0) {
				return false;
			}
			position--;
			return position >= 0;
		}

		/// <summary>
		/// With two rows, Next gives true (0), true (1), then false (2), and stays there.
		/// </summary>
		public virtual bool Next() {
			if (position >= rows.Count) {
				return false;
			}
			position++;
			return position < rows.Count;
		}

		public bool Absolute(int row) {
			position = row;
			return row >= 0 && row < rows.Count;
		}

		public virtual void Close() {
			// Past the end, Next keeps returning false.
			position = rows.Count;
		}

		public ColumnInfo[] GetMetadata() {
			return columns;
		}

		public object GetValue(int colIndex) {
			object[] row = rows[position];
			// A row shorter than the columns reads null for the missing ones.
			return colIndex < row.Length ? row[colIndex] : null;
		}

		public object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}

		public int GetColumnCount() {
			return columns.Length;
		}

		public int GetRowsAffected() {
			return affected;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}
}
