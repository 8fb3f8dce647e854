using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>A row of a row source: its values in column order (cG adds one).</summary>
	internal class eL : ValueBase {
		private readonly string source;
		private readonly ItemList<IValue> values = new ItemList<IValue>();

		public eL(string source, IRowContext context) : base(null, 0, context) {
			this.source = source;
		}

		internal void cG(IValue value) {
			values.Add(value);
		}

		internal ItemList<IValue> GetValues() {
			return values;
		}

		public override object GetValue() {
			return values;
		}

		public override bool IsNull() {
			return values.Count() == 0;
		}
	}

	/// <summary>The row a row source gives when it has none left (every value null).</summary>
	internal sealed class NullRow : eL {
		public NullRow(string source, IRowContext context) : base(source, context) {
		}
	}

	/// <summary>A row read from a row source's result.</summary>
	internal sealed class fQ : eL {
		public fQ(string source, object key, IRowContext context) : base(source, context) {
		}
	}

	/// <summary>The union of a recursive common table expression: the union with the CTE's name (j) and whether it
	/// recurses (U).</summary>
	internal sealed class RecursiveCteUnion : SqlSelectUnionStatement {
		private readonly string cteName;
		private readonly bool recursive;

		public RecursiveCteUnion(SqlSelectUnionStatement union, string cteName, bool recursive) : base(union.GetLeft(), union.GetRight(), union.GetUnionType(), union.GetDialectProcessor()) {
			this.cteName = cteName;
			this.recursive = recursive;
			SetOrderBy(union.GetOrderBy());
			SetLimitExpr(union.GetLimitExpr());
			SetOffsetExpr(union.GetOffsetExpr());
		}

		internal string j() {
			return cteName;
		}

		internal bool U() {
			return recursive;
		}
	}

	/// <summary>The rows of an UNPIVOT: for each source row, one row per unpivoted column (its name and its value).</summary>
	internal sealed class UnpivotResultSet : IResultSet {
		private readonly ItemList<string> sourceColumns;
		private readonly fX source;
		private readonly ColumnInfo[] columns;
		private readonly List<object[]> rows = new List<object[]>();
		private int position = -1;

		public UnpivotResultSet(ItemList<string> sourceColumns, fX source, ColumnInfo[] columns) {
			this.sourceColumns = sourceColumns;
			this.source = source;
			this.columns = columns;
			eL row = source == null ? null : source.Fetch(null) as eL;
			if (row != null) {
				ItemList<IValue> values = row.GetValues();
				for (int i = 0; i < values.Count() && i < sourceColumns.Count(); i++) {
					rows.Add(new object[] { sourceColumns.Get(i), values.Get(i).GetValue() });
				}
			}
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return rows[position][colIndex]; }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return -1; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	/// <summary>A result given by another result set with other column metadata (a cached query's rows under the
	/// statement's column names).</summary>
	internal class CachedResultSet : IResultSet {
		private readonly IResultSet inner;
		private readonly ColumnInfo[] columns;

		public CachedResultSet(object connection, IResultSet inner, ColumnInfo[] columns) {
			this.inner = inner;
			this.columns = columns;
		}

		public bool Previous() { return inner.Previous(); }
		public bool Next() { return inner.Next(); }
		public bool Absolute(int row) { return inner.Absolute(row); }
		public void Close() { inner.Close(); }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return inner.GetValue(colIndex); }
		public object GetValue(int colIndex, int dataType) { return inner.GetValue(colIndex, dataType); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return inner.GetRowsAffected(); }
		public void AddNextPageWatcher(INextPageWatcher watcher) { inner.AddNextPageWatcher(watcher); }
	}

	/// <summary>Runs a statement over a given result (the script engine's constant SELECT over no rows): its rows are
	/// those of the result.</summary>
	internal sealed class SqlStatementExecutor : CachedResultSet {
		private object metadata;
		private object options;
		private bool flag;

		public SqlStatementExecutor(object connection, SqlStatement statement, IResultSet result) : base(connection, result, result.GetMetadata()) {
		}

		internal void U(object value) {
			metadata = value;
		}

		internal void P(object value) {
			options = value;
		}

		internal void q(bool value) {
			flag = value;
		}

		/// <summary>Starts the run (the rows are read as the result is).</summary>
		internal void O() {
		}
	}

	/// <summary>The data access of the cache database: a chain layer over the connection.</summary>
	internal sealed class DataAccessFactory : ProxyIDataAccess {
		public DataAccessFactory(object connection, object next) : base(connection as IDataConnection, next as IDataAccess) {
		}
	}

	/// <summary>Something a tracked list marks as tracked.</summary>
	internal interface Trackable {
		void SetTracked(bool tracked);
	}

	/// <summary>Walks keys: DB moves on, Di gives the current key.</summary>
	internal abstract class KeyEnumerator {
		public abstract bool DB();

		public abstract object Di();
	}
}
