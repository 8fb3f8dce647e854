using System.Collections.Generic;
using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// One side of a condition as the part reads it: a column (q its metadata, c the name the service knows it by)
	/// or a value (c the value as text, T the values of an IN list; hq gives them, hf and fh read and set c).
	/// </summary>
	internal class QT {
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
	internal class au {
		private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

		public au() {
		}

		public au(ColumnInfo[] columns) {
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
				throw kh.Y("400", "The column [{0}] does not exist", name);
			}
			return column;
		}

		internal ColumnInfo Find(string name) {
			return columns.Find(column => xa.wp(column.GetColumnName(), name));
		}
	}

	/// <summary>A condition left for the rows once they are read (StatementProcessor.W), with the stage it belongs to.</summary>
	internal class jDD {
		public readonly SqlExpression Condition;
		public readonly OperationRank Rank;

		public jDD(SqlExpression condition, OperationRank rank) {
			Condition = condition;
			Rank = rank;
		}
	}

	/// <summary>A criteria the Drive query could not take (DriveQueryBuilder.cV).</summary>
	internal class YIV : jDD {
		public YIV(SqlCriteria criteria, OperationRank rank) : base(criteria, rank) {
		}
	}

	/// <summary>What a builder of a service query (DriveQueryBuilder) tells: whether it takes a condition, an order or a column.</summary>
	internal interface YIO {
	}

	/// <summary>Splits a statement into several before it runs (SpreadsheetQuerySplitter): pL gives the statements, or null for none.</summary>
	internal interface Zx {
		SQLQuery[] pL(GoogleSheetsConnection connection, SQLQuery query);
	}

	/// <summary>
	/// The rows of another table that a statement takes its values from (INSERT ... SELECT): read through the
	/// connection when they are first asked for.
	/// </summary>
	internal class OD {
		private readonly GoogleSheetsConnection connection;
		private readonly string table;
		private jcx[] rows;

		public OD(GoogleSheetsConnection connection, string table) {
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
	internal class Oh {
		private readonly List<string> targets = new List<string>();
		private readonly List<string> sources = new List<string>();

		public Oh(OD records, SqlParser query, au columns, IDataConnection connection) {
			string key = xa.wO(connection.GetConnectionProperty("primaryKeyIdentifier"), "id");
			targets.Add(key.ToLower());
			sources.Add(key);
		}

		public Oh(OD records, SqlParser query, GoogleSheetsConnection connection, au columns, bool insert) {
			SqlQueryStatement select = query.GetInsert().GetSelect();
			SqlCollection<SqlColumn> written = query.GetInsert().GetColumns();
			bool all = select.GetColumns().Size() == 1 && select.GetColumns().Get(0) is SqlWildcardColumn;
			for(int i = 0; i < written.Size(); i++) {
				targets.Add(written.Get(i).GetColumnName().ToLower());
				sources.Add(all ? written.Get(i).GetColumnName() : select.GetColumns().Get(i).GetColumnName());
			}
		}

		public jrn Map(jcx record) {
			jrn values = new jrn();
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
	internal static class jZr {
		public static jrn[] g(OD records, Oh mapper) {
			List<jrn> values = new List<jrn>();
			foreach(jcx record in records.Rows()) {
				values.Add(mapper.Map(record));
			}
			return values.ToArray();
		}

		public static jrn[] l(SqlParser query, string keyColumn, string defaultKey) {
			SqlInsertStatement insert = query.GetInsert();
			SqlCollection<SqlColumn> columns = insert.GetColumns();
			List<jrn> rows = new List<jrn>();
			foreach(SqlExpression[] row in insert.GetValues()) {
				jrn values = new jrn();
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
