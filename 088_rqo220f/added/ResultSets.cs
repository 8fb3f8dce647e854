using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace rqo220f {
	/// <summary>
	/// A result set over rows held in memory (the base of the pipeline's layers): the columns, the rows as value arrays,
	/// the position, and the count of rows a statement changed.
	/// </summary>
	internal abstract class RowsResultSet : IResultSet {
		protected readonly lt connection;
		protected ColumnInfo[] columns = new ColumnInfo[0];
		protected List<object[]> rows = new List<object[]>();
		protected int position = -1;
		protected int rowsAffected = -1;

		protected RowsResultSet(lt connection) {
			this.connection = connection;
		}

		public virtual bool Next() {
			if (position < rows.Count) position++;
			return position < rows.Count;
		}

		public virtual bool Previous() {
			if (position >= 0) position--;
			return position >= 0;
		}

		public virtual bool Absolute(int row) {
			position = row;
			return row >= 0 && row < rows.Count;
		}

		public virtual void Close() {
			position = rows.Count;
		}

		public virtual ColumnInfo[] GetMetadata() {
			return columns;
		}

		public virtual object GetValue(int colIndex) {
			object[] row = rows[position];
			return colIndex < row.Length ? row[colIndex] : null;
		}

		public virtual object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}

		public virtual int GetColumnCount() {
			return columns.Length;
		}

		public virtual int GetRowsAffected() {
			return rowsAffected;
		}

		public virtual void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}

	/// <summary>
	/// A static result: a count of changed rows (c() makes it ready), or the given columns and rows.
	/// </summary>
	internal class StaticResultSet : RowsResultSet {
		public StaticResultSet(lt connection, int value) : base(connection) {
			rowsAffected = value;
		}

		public StaticResultSet(lt connection, ColumnInfo[] columns, Xtw<XtS> rows) : base(connection) {
			this.columns = columns;
			foreach (XtS row in rows) {
				this.rows.Add(row.ToArray(typeof(object)));
			}
		}

		public void c() {
			position = -1;
		}
	}

	/// <summary>
	/// The rows a service answered (each a record of column values) for a statement's table; f sets the evaluator
	/// of its columns, qA the columns of each table.
	/// </summary>
	internal class ServiceRowsResultSet : RowsResultSet {
		private readonly SqlStatement statement;
		private readonly RecordList<XQc> records;
		private Me evaluator;
		private vzS<string, Gn> tableColumns;

		public ServiceRowsResultSet(lt connection, SqlStatement statement, RecordList<XQc> records) : base(connection) {
			this.statement = statement;
			this.records = records;
			columns = SelectedColumns(statement);
			foreach (XQc record in records) {
				object[] values = new object[columns.Length];
				for (int i = 0; i < columns.Length; i++) {
					values[i] = record.Get(columns[i].GetColumnName());
				}
				rows.Add(values);
			}
		}

		private static ColumnInfo[] SelectedColumns(SqlStatement statement) {
			List<ColumnInfo> list = new List<ColumnInfo>();
			foreach (SqlColumn column in statement.GetColumns()) {
				list.Add(new ColumnInfo(statement.GetTableName(), null, column.GetColumnName(), null, 16, 2000));
			}
			return list.ToArray();
		}

		public void f(Me evaluator) {
			this.evaluator = evaluator;
		}

		public void qA(vzS<string, Gn> tableColumns) {
			this.tableColumns = tableColumns;
		}
	}

	/// <summary>
	/// A layer over another result set that applies a projection or evaluator (b) on the statement's columns; S makes
	/// it ready. It gives the rows of the result set below.
	/// </summary>
	internal class ProjectionResultSet : RowsResultSet {
		private readonly SqlStatement statement;
		private readonly IResultSet inner;
		private tj context;
		private object projection;
		private bool enabled;

		public ProjectionResultSet(lt connection, SqlStatement statement, IResultSet inner) : base(connection) {
			this.statement = statement;
			this.inner = inner;
		}

		public void P(tj context) {
			this.context = context;
		}

		public void b(object projection) {
			this.projection = projection;
		}

		public void Y(bool enabled) {
			this.enabled = enabled;
		}

		public void S() {
			columns = inner.GetMetadata();
		}

		public override bool Next() { return inner.Next(); }
		public override bool Previous() { return inner.Previous(); }
		public override bool Absolute(int row) { return inner.Absolute(row); }
		public override void Close() { inner.Close(); }
		public override object GetValue(int colIndex) { return inner.GetValue(colIndex); }
		public override int GetRowsAffected() { return inner.GetRowsAffected(); }
	}

	/// <summary>
	/// A pageable result set (vfc) read one page at a time: b sets the page size.
	/// </summary>
	internal class PagedResultSet : RowsResultSet {
		private readonly zn paging;
		private readonly vfc inner;
		private int pageSize;

		public PagedResultSet(lt connection, zn paging, vfc inner) : base(connection) {
			this.paging = paging;
			this.inner = inner;
			columns = inner.GetMetadata();
		}

		public void b(int pageSize) {
			this.pageSize = pageSize;
		}

		public override bool Next() { return inner.Next(); }
		public override bool Previous() { return inner.Previous(); }
		public override bool Absolute(int row) { return inner.Absolute(row); }
		public override void Close() { inner.Close(); }
		public override object GetValue(int colIndex) { return inner.GetValue(colIndex); }
	}
}

namespace rqo220f {
	internal static class DataAccessColumns {
		/// <summary>A table's columns (all of them) from any layer of a data-access chain.</summary>
		public static ColumnInfo[] GetColumns(this IDataAccess dataAccess, string catalog, string schema, string table) {
			return dataAccess.GetColumns(catalog, schema, table, null);
		}
	}
}

namespace rqo220f {
	internal static class LineFields {
		/// <summary>The line's LinkToTxn value (InvoiceLine sets it with L(string); InvoiceComponent reads it with L()).</summary>
		public static string L(this InvoiceLine line) {
			return ((AggregateBase)line).FieldValue("LinkToTxn");
		}
	}
}
