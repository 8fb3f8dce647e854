using System.Collections.Generic;
using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// One side of a condition as the part reads it: a column (q its metadata, c the name the service knows it by)
	/// or a value (c the value as text, T the values of an IN list; hq gives them, hf and fh read and set c).
	/// </summary>
	internal class ConditionOperand {
		public ColumnInfo q;
		public string c;
		public PIQ<string> T;

		public PIQ<string> hq() {
			return T;
		}

		public string hf() {
			return c;
		}

		public void fh(string value) {
			c = value;
		}
	}

	/// <summary>
	/// The columns of a table for one statement (a copy the statement may add columns to): H is the count, N the
	/// columns, S tells an empty list, T adds one, I tells whether a name (or alias) is there, d finds one by name
	/// (an unknown name is an error).
	/// </summary>
	internal class StatementColumns {
		private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

		public StatementColumns() {
		}

		public StatementColumns(ColumnInfo[] columns) {
			this.columns.AddRange(columns);
		}

		public int H() {
			return columns.Count;
		}

		public ColumnInfo[] N() {
			return columns.ToArray();
		}

		public bool S() {
			return columns.Count == 0;
		}

		public void T(ColumnInfo column) {
			columns.Add(column);
		}

		public bool I(string name, string alias) {
			return Find(name) != null || Find(alias) != null;
		}

		public ColumnInfo d(string name) {
			ColumnInfo column = Find(name);
			if(column == null) {
				throw StatementErrors.Y("400", "The column [{0}] does not exist", name);
			}
			return column;
		}

		internal ColumnInfo Find(string name) {
			return columns.Find(column => xa.wp(column.GetColumnName(), name));
		}
	}

	/// <summary>A condition left for the rows once they are read (StatementProcessor.W), with the stage it belongs to.</summary>
	internal class RowCondition {
		public readonly SqlExpression Condition;
		public readonly OperationRank Rank;

		public RowCondition(SqlExpression condition, OperationRank rank) {
			Condition = condition;
			Rank = rank;
		}
	}

	/// <summary>A criteria the Drive query could not take (DriveQueryBuilder.cV).</summary>
	internal class RejectedCondition : RowCondition {
		public RejectedCondition(SqlCriteria criteria, OperationRank rank) : base(criteria, rank) {
		}
	}

	/// <summary>What a builder of a service query (DriveQueryBuilder) tells: whether it takes a condition, an order or a column.</summary>
	internal interface IQueryCapabilities {
	}

	/// <summary>Splits a statement into several before it runs (SpreadsheetQuerySplitter): pL gives the statements, or null for none.</summary>
	internal interface IStatementSplitter {
		SQLQuery[] pL(GoogleSheetsConnection connection, SQLQuery query);
	}

	/// <summary>
	/// The rows of another table that a statement takes its values from (INSERT ... SELECT): read through the
	/// connection when they are first asked for.
	/// </summary>
	internal class SourceTableRows {
		private readonly GoogleSheetsConnection connection;
		private readonly string table;
		private jcx[] rows;

		public SourceTableRows(GoogleSheetsConnection connection, string table) {
			this.connection = connection;
			this.table = table;
		}

		public jcx[] Rows() {
			if(rows == null) {
				rows = connection.Query(table);
			}
			return rows;
		}
	}

	/// <summary>
	/// Maps the rows of another table to the columns a statement writes: for an INSERT ... SELECT, the n-th column
	/// the SELECT names goes to the n-th column of the INSERT (with SELECT *, the INSERT's columns by name); for a
	/// DELETE, the key column.
	/// </summary>
	internal class SourceRowMapper {
		private readonly List<string> targets = new List<string>();
		private readonly List<string> sources = new List<string>();

		public SourceRowMapper(SourceTableRows records, SqlParser query, StatementColumns columns, IDataConnection connection) {
			string key = xa.wO(connection.GetConnectionProperty("primaryKeyIdentifier"), "id");
			targets.Add(key.ToLower());
			sources.Add(key);
		}

		public SourceRowMapper(SourceTableRows records, SqlParser query, GoogleSheetsConnection connection, StatementColumns columns, bool insert) {
			SqlQueryStatement select = query.GetInsert().GetSelect();
			SqlCollection<SqlColumn> written = query.GetInsert().GetColumns();
			bool all = select.GetColumns().Size() == 1 && select.GetColumns().Get(0) is SqlWildcardColumn;
			for(int i = 0; i < written.Size(); i++) {
				targets.Add(written.Get(i).GetColumnName().ToLower());
				sources.Add(all ? written.Get(i).GetColumnName() : select.GetColumns().Get(i).GetColumnName());
			}
		}

		public ObjectMap Map(jcx record) {
			ObjectMap values = new ObjectMap();
			for(int i = 0; i < targets.Count; i++) {
				values.U(targets[i], record.yG(sources[i]));
			}
			return values;
		}
	}

	/// <summary>
	/// Helpers for the rows of statements: g and l give the values to write (from another table's rows, or from an
	/// INSERT's VALUES), keyed by the lower-case column name; o copies a row; C and d sort numbers; W reads a date.
	/// </summary>
	internal static class RowHelpers {
		public static ObjectMap[] g(SourceTableRows records, SourceRowMapper mapper) {
			List<ObjectMap> values = new List<ObjectMap>();
			foreach(jcx record in records.Rows()) {
				values.Add(mapper.Map(record));
			}
			return values.ToArray();
		}

		public static ObjectMap[] l(SqlParser query, string keyColumn, string defaultKey) {
			SqlInsertStatement insert = query.GetInsert();
			SqlCollection<SqlColumn> columns = insert.GetColumns();
			List<ObjectMap> rows = new List<ObjectMap>();
			foreach(SqlExpression[] row in insert.GetValues()) {
				ObjectMap values = new ObjectMap();
				for(int i = 0; i < row.Length && i < columns.Size(); i++) {
					SqlValueExpression value = row[i] as SqlValueExpression;
					values.U(columns.Get(i).GetColumnName().ToLower(), value != null ? value.GetParameterValueAsString() : row[i].Evaluate().GetValueAsString(null));
				}
				rows.Add(values);
			}
			return rows.ToArray();
		}

		public static void o(jcx from, jcx to) {
			if(from != to) {
				to.tX(from);
			}
		}

		/// <summary>A copy sorted from the largest down.</summary>
		public static PIQ<T> C<T>(PIQ<T> items) {
			List<T> sorted = new List<T>(items);
			sorted.Sort();
			sorted.Reverse();
			PIQ<T> list = new PIQ<T>();
			foreach(T item in sorted) {
				list.Add(item);
			}
			return list;
		}

		/// <summary>Sorts the list in place, from the smallest up (or down).</summary>
		public static void d<T>(PIQ<T> items, bool ascending) {
			List<T> sorted = new List<T>(items);
			sorted.Sort();
			if(!ascending) {
				sorted.Reverse();
			}
			for(int i = 0; i < sorted.Count; i++) {
				items.v(i, sorted[i]);
			}
		}

		/// <summary>A date written in the connection's Culture, as yyyy-MM-ddTHH:mm:ss; other text stays as it is.</summary>
		public static string W(jcx settings, string value) {
			global::System.DateTime date;
			global::System.Globalization.CultureInfo culture = xa.hw(settings.yG("Culture")) ? global::System.Globalization.CultureInfo.InvariantCulture : new global::System.Globalization.CultureInfo(settings.yG("Culture"));
			return global::System.DateTime.TryParse(value, culture, global::System.Globalization.DateTimeStyles.None, out date) ? date.ToString("yyyy-MM-dd'T'HH:mm:ss", global::System.Globalization.CultureInfo.InvariantCulture) : value;
		}
	}
}
