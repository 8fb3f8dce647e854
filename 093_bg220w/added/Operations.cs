namespace bg220w {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// An operation of the part: jF runs it in a context (its input, its output rows); jd names its next step (none).
	/// </summary>
	internal interface ISendGridOperation {
		void jF(OperationContext context);

		string jd();
	}

	/// <summary>
	/// The receiver of a response reader's rows: u takes the context's current row (the reader's), g all of them.
	/// </summary>
	internal interface IResponseRowReceiver {
		void u(OperationContext context);

		void g(pKY<NamedValueItem> rows);
	}

	/// <summary>
	/// The receiver of the rows an operation run by OperationContext.Mn gives, one by one.
	/// </summary>
	internal interface IRowReceiver {
		void jH(NamedValueItem row);
	}

	/// <summary>
	/// An item of named values (an operation's input, a row): the names compare ignoring case and index the item's
	/// values (Tu: name to position, Tg: the values; the rows of one response share one index); a value that has
	/// several is a WGA. A name set with a trailing '#' adds a value to that name.
	/// </summary>
	internal class NamedValueItem {
		private WGf index;
		private WGA values = new WGA();

		public NamedValueItem() : this(new WGf()) {
		}

		internal NamedValueItem(WGf sharedIndex) {
			index = sharedIndex;
		}

		/// <summary>The (first) value of a name; null when it has none.</summary>
		public string Tl(string name) {
			object value = Raw(name);
			WGA list = value as WGA;
			if (list != null) {
				value = list.qs(0);
			}
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public void nT(string name, string value) {
			if (name.EndsWith("#", StringComparison.Ordinal)) {
				Append(name.Substring(0, name.Length - 1), value);
			} else {
				SetRaw(name, value);
			}
		}

		/// <summary>How many values a name has.</summary>
		public int Td(string name) {
			object value = Raw(name);
			WGA list = value as WGA;
			return list != null ? list.y() : (value == null ? 0 : 1);
		}

		/// <summary>The names that have a value.</summary>
		public string[] Td() {
			List<string> names = new List<string>();
			foreach (KeyValuePair<object, object> entry in index) {
				if (values.qs((int)entry.Value) != null) {
					names.Add((string)entry.Key);
				}
			}
			return names.ToArray();
		}

		/// <summary>The value of a name at a position (its only value at 0).</summary>
		public string nY(string name, int position) {
			object value = Raw(name);
			WGA list = value as WGA;
			if (list != null) {
				value = list.qs(position);
			} else if (position != 0) {
				value = null;
			}
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public WGA Tg() {
			return values;
		}

		/// <summary>Takes the values of another item.</summary>
		public void Tg(NamedValueItem source) {
			TextHelpers.aZ(source, this, true);
		}

		public WGf Tu() {
			return index;
		}

		/// <summary>Drops a name's value; null drops every value (the item gets its own index).</summary>
		public void Tu(string name) {
			if (name == null) {
				index = new WGf();
				values = new WGA();
			} else if (index.ContainsKey(name)) {
				values.i((int)index.qT(name), null);
			}
		}

		/// <summary>Marks the item as a row of a result (every item can be one here, so nothing changes).</summary>
		public void TZ(bool value) {
		}

		internal object Raw(string name) {
			object position = index.qT(name);
			return position == null ? null : values.qs((int)position);
		}

		internal void SetRaw(string name, object value) {
			object position = index.qT(name);
			if (position == null) {
				position = NextPosition();
				index.y(name, position);
			}
			values.i((int)position, value);
		}

		internal void Append(string name, object value) {
			object current = Raw(name);
			if (current == null) {
				SetRaw(name, value);
			} else if (current is WGA) {
				((WGA)current).Add(value);
			} else {
				WGA list = new WGA();
				list.Add(current);
				list.Add(value);
				SetRaw(name, list);
			}
		}

		private int NextPosition() {
			int last = values.y() - 1;
			foreach (object position in index.Values) {
				last = Math.Max(last, (int)position);
			}
			return last + 1;
		}
	}

	/// <summary>
	/// The context an operation runs in: its input item (TT, read by Tn, TB, Bx), its current row (Tq: it starts as a
	/// copy of the input, BH sets its values, Ts gives it on as an output row and starts the next), the objects of the statement it serves (Tq(name): "connection", "query", "pageprovider",
	/// "statestore"), and the runs of other operations (Mn: each row to a receiver; BV: the rows to this context's
	/// output; Bw: the rows back; Bd: a file reader's rows).
	/// </summary>
	internal class OperationContext {
		private readonly NamedValueItem input;
		private readonly KeyValueMap<string, object> objects;
		private readonly Action<NamedValueItem> output;
		private NamedValueItem current;

		public OperationContext(NamedValueItem input, KeyValueMap<string, object> objects, Action<NamedValueItem> output) {
			this.input = input;
			this.objects = objects;
			this.output = output;
			current = Fresh();
		}

		private NamedValueItem Fresh() {
			NamedValueItem row = new NamedValueItem();
			TextHelpers.aZ(input, row, true);
			return row;
		}

		public NamedValueItem Tq() {
			return current;
		}

		/// <summary>Makes a row the current output row.</summary>
		internal void Current(NamedValueItem row) {
			current = row;
		}

		public object Tq(string name) {
			return objects.Get(name);
		}

		public NamedValueItem TT() {
			return input;
		}

		public NamedValueItem TH() {
			return new NamedValueItem();
		}

		public string Tn(string name) {
			return input.Tl(name);
		}

		public int TB(string name) {
			return input.Td(name);
		}

		public string Bx(string name, int position) {
			return input.nY(name, position);
		}

		public void BH(string name, string value) {
			current.nT(name, value);
		}

		/// <summary>Gives the current row on as an output row; the next one starts as a copy of the input.</summary>
		public void Ts() {
			NamedValueItem row = current;
			current = Fresh();
			output(row);
		}

		public void Mn(ISendGridOperation operation, NamedValueItem operationInput, IRowReceiver receiver) {
			Run(operation, operationInput, row => {
				current = row;
				receiver.jH(row);
			});
		}

		public void BV(ISendGridOperation operation, NamedValueItem operationInput) {
			Run(operation, operationInput, output);
		}

		/// <summary>The rows of an operation; null when it gave none.</summary>
		public NamedValueItem[] Bw(ISendGridOperation operation, NamedValueItem operationInput) {
			List<NamedValueItem> rows = new List<NamedValueItem>();
			Run(operation, operationInput, rows.Add);
			return rows.Count == 0 ? null : rows.ToArray();
		}

		/// <summary>Reads the file at the input's url with the reader; the rows it gives are walked by the cursor.</summary>
		public RowCursor Bd(FileReaderBase reader, NamedValueItem readerInput) {
			return new RowCursor(reader.Read(readerInput));
		}

		private void Run(ISendGridOperation operation, NamedValueItem operationInput, Action<NamedValueItem> rows) {
			operation.jF(new OperationContext(operationInput, objects, rows));
		}
	}

	/// <summary>
	/// Walks the rows a file reader gave: TZ whether one is left, qF takes it, qj gives it to a context's output.
	/// </summary>
	internal sealed class RowCursor {
		private readonly List<NamedValueItem> rows;
		private int position = -1;

		public RowCursor(List<NamedValueItem> rows) {
			this.rows = rows;
		}

		/// <summary>How many rows are read ahead (the file's rows are read whole, so all are).</summary>
		public void qB(int size) {
		}

		public bool TZ() {
			return position + 1 < rows.Count;
		}

		public NamedValueItem qF() {
			return rows[++position];
		}

		public void qj(OperationContext context) {
			context.Current(rows[position]);
			context.Ts();
		}
	}

	/// <summary>
	/// A statement's state kept from one page to the next.
	/// </summary>
	internal sealed class StatementState {
		private readonly KeyValueMap<string, object> values = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);

		public void MY(string name, object value) {
			values.Put(name, value);
		}

		public object oH(string name) {
			return values.Get(name);
		}
	}

	/// <summary>
	/// The statement state of a context (C) and its values (L sets, X reads).
	/// </summary>
	internal static class StatementStateStore {
		public static StatementState C(OperationContext context) {
			return (StatementState)context.Tq("statestore");
		}

		public static void L(StatementState store, string name, object value) {
			store.MY(name, value);
		}

		public static object X(StatementState store, string name) {
			return store.oH(name);
		}
	}

	/// <summary>
	/// The pages of a statement: FV names the next page ("rows@next" of the next run).
	/// </summary>
	internal sealed class StatementPages {
		internal string NextPage;

		public void FV(string next) {
			NextPage = next;
		}
	}

	/// <summary>
	/// The file reader of an export kept over pages (j walks its rows).
	/// </summary>
	internal sealed class pKq {
		internal RowCursor j = new RowCursor(new List<NamedValueItem>());
	}

	/// <summary>
	/// The state an operation takes from its context, with the names the obfuscated operations read it by: the
	/// table operations' base, SendGridCloudObjectBase.
	/// </summary>
	internal class qpD : SendGridCloudObjectBase {
		protected internal void D(OperationContext context) {
			Initialize(context);
		}

		protected internal NamedValueItem s {
			get { return Reader; }
		}

		protected internal string cvp {
			get { return TableName; }
		}

		protected internal SendGridUrlBuilder cvr {
			get { return UrlBuilder; }
		}

		protected internal TableColumns cvq {
			get { return Table; }
		}

		protected internal OperationContext cvo {
			get { return Region; }
		}

		protected internal SqlParser B {
			get { return Query; }
		}

		protected internal string A(string tableName, pKY<string> passedColumns) {
			return BuildPostData(tableName, passedColumns);
		}

		protected internal string v(bool byId) {
			return GetRepeatElementPath(byId);
		}
	}

	/// <summary>
	/// The base of a procedure's operation: its context (k), the connection (p) and the procedure's name (W).
	/// </summary>
	internal abstract class ProcedureOperationBase {
		protected internal OperationContext k;
		protected internal DataConnectionBase p;
		protected internal string W;

		protected internal void xa(OperationContext context) {
			k = context;
			p = (DataConnectionBase)context.Tq("connection");
			W = context.Tn("operationName");
		}
	}

	/// <summary>
	/// The key columns of tables that xY declares (k: lower-case table name to its key columns).
	/// </summary>
	internal abstract class KeyColumnsBase {
		protected internal pzA<string, string[]> k;

		public abstract void xY();

		/// <summary>The key columns declared for a table (null when none are).</summary>
		internal string[] Keys(string tableName) {
			if (k == null) {
				k = new pzA<string, string[]>();
				xY();
			}
			return k.ag(tableName.ToLowerInvariant());
		}
	}

	/// <summary>
	/// The layer of the data-access chain that gives a table's foreign keys from the relations xq declares.
	/// </summary>
	internal abstract class ForeignKeyAccessBase : ProxyIDataAccess {
		protected ForeignKeyAccessBase(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public abstract pKY<ForeignKeyReference> xq(string tableName);

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			List<ForeignKeyInfo> keys = new List<ForeignKeyInfo>();
			foreach (ForeignKeyReference relation in xq(table)) {
				keys.Add(new ForeignKeyInfo((short)(keys.Count + 1), catalog, schema, relation.ParentTable, relation.ParentColumn, catalog, schema, table, relation.Column, null, null, ForeignKeyInfo.DEFERRABILITY_NOTDEFERRABLE, null));
			}
			return keys.ToArray();
		}

		/// <summary>A column of a table that refers to a parent table's column.</summary>
		internal sealed class ForeignKeyReference {
			internal readonly string Column;
			internal readonly string ParentTable;
			internal readonly string ParentColumn;

			public ForeignKeyReference(string column, string parentTable, string parentColumn) {
				Column = column;
				ParentTable = parentTable;
				ParentColumn = parentColumn;
			}
		}
	}

	/// <summary>
	/// The connection a procedure reads its tables and aggregates from.
	/// </summary>
	internal sealed class sW {
		private readonly DataConnectionBase connection;

		public sW(DataConnectionBase connection) {
			this.connection = connection;
		}

		/// <summary>The rows of a table of the connection.</summary>
		internal NamedValueItem[] Rows(string table) {
			IResultSet result = connection.IZ().Fw(connection, (int)System.Data.CommandType.Text, "SELECT * FROM [" + table + "]").Mw(new QueryParameterCollection());
			ColumnInfo[] columns = result.GetMetadata();
			List<NamedValueItem> rows = new List<NamedValueItem>();
			while (result.Next()) {
				NamedValueItem row = new NamedValueItem();
				for (int i = 0; i < columns.Length; i++) {
					object value = result.GetValue(i);
					if (value != null) {
						row.nT(columns[i].GetColumnName(), Convert.ToString(value, CultureInfo.InvariantCulture));
					}
				}
				rows.Add(row);
			}
			return rows.ToArray();
		}
	}

	/// <summary>
	/// Reads a procedure's aggregate input (a JSON object or array of objects: each object a row, each property a
	/// value) or, for any other text, the rows of the table it names.
	/// </summary>
	internal static class AggregateInputReader {
		public static Tu n(sW connection, string source, string name, string filter, bool required, bool aggregate) {
			return new Tu(a(connection, source, name, filter, required, aggregate));
		}

		public static NamedValueItem[] a(sW connection, string source, string name, string filter, bool required, bool aggregate) {
			string text = (source ?? "").Trim();
			if (!text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("[", StringComparison.Ordinal)) {
				return connection.Rows(text);
			}
			Newtonsoft.Json.Linq.JToken json = Newtonsoft.Json.Linq.JToken.Parse(text);
			List<NamedValueItem> rows = new List<NamedValueItem>();
			foreach (Newtonsoft.Json.Linq.JToken item in json is Newtonsoft.Json.Linq.JArray ? (IEnumerable<Newtonsoft.Json.Linq.JToken>)json : new[] { json }) {
				NamedValueItem row = new NamedValueItem();
				foreach (Newtonsoft.Json.Linq.JProperty property in ((Newtonsoft.Json.Linq.JObject)item).Properties()) {
					row.nT(property.Name, property.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)property.Value : property.Value.ToString(Newtonsoft.Json.Formatting.None));
				}
				rows.Add(row);
			}
			return rows.ToArray();
		}
	}

	/// <summary>
	/// Walks rows by column: jo moves on, Ms gives a column's position (-1 when no row has it), Mc the value there.
	/// </summary>
	internal sealed class Tu {
		private readonly NamedValueItem[] rows;
		private readonly List<string> columns = new List<string>();
		private int position = -1;

		public Tu(NamedValueItem[] rows) {
			this.rows = rows;
			foreach (NamedValueItem row in rows) {
				foreach (string name in row.Td()) {
					if (Ms(name) < 0) {
						columns.Add(name);
					}
				}
			}
		}

		public bool jo() {
			return ++position < rows.Length;
		}

		public int Ms(string name) {
			return columns.FindIndex(column => string.Equals(column, name, StringComparison.OrdinalIgnoreCase));
		}

		public string Mc(int column) {
			return column < 0 ? null : rows[position].Tl(columns[column]);
		}
	}

	/// <summary>
	/// Local files of the procedures: Ip reads one, FH writes one.
	/// </summary>
	internal static class LocalFiles {
		public static byte[] Ip(OperationContext context, string path, int mode) {
			return File.ReadAllBytes(path);
		}

		public static void FH(OperationContext context, byte[] data, string path, int mode) {
			File.WriteAllBytes(path, data);
		}
	}

	/// <summary>
	/// An error of the operations, with its code.
	/// </summary>
	internal class OperationException : Exception {
		internal readonly string Code;

		public OperationException(string code, string message) : base(message) {
			Code = code;
		}

		public OperationException(string code, string message, params object[] args) : this(code, string.Format(CultureInfo.InvariantCulture, message, args)) {
		}
	}

	/// <summary>
	/// A request that got no answer (the service could not be reached).
	/// </summary>
	internal class NoResponseException : OperationException {
		public NoResponseException(string message, Exception inner) : base("500", message) {
			Inner = inner;
		}

		internal readonly Exception Inner;
	}

	/// <summary>
	/// A procedure's error, with the error it comes from.
	/// </summary>
	internal class ProcedureException : Exception {
		public ProcedureException(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>
	/// A table that has no rows to read.
	/// </summary>
	internal class NoRowsException : Exception {
		public NoRowsException(string message) : base(message) {
		}
	}

	/// <summary>
	/// The base of a source of the operations' messages.
	/// </summary>
	internal abstract class MessageSourceBase {
	}

	/// <summary>
	/// Makes the operations' errors: B gives a message (translated by its source, F) as an error.
	/// </summary>
	internal static class OperationErrors {
		public const string F = "message";

		public static OperationException B(MessageSourceBase source, string code, string message, object[] args) {
			ErrorMessages messages = source as ErrorMessages;
			string text = messages == null ? message : messages.e(F, message);
			return new OperationException(code, text, args);
		}
	}

	/// <summary>
	/// Puts the connection's properties into an operation's input (those it does not hold yet).
	/// </summary>
	internal static class ConnectionPropertyFiller {
		public static void C(OperationContext region, NamedValueItem reader) {
			DataConnectionBase connection = region.Tq("connection") as DataConnectionBase;
			if (connection == null) {
				return;
			}
			foreach (string name in connection.ListConnectionPropertyNames()) {
				if (reader.Td(name) == 0) {
					reader.nT(name, connection.GetConnectionProperty(name));
				}
			}
		}
	}

	/// <summary>
	/// A table's columns: v gives one by name (an error when the table has none of that name), ju all of them.
	/// </summary>
	internal sealed class TableColumns {
		internal readonly string Name;
		private readonly ColumnInfo[] columns;

		public TableColumns(string name, ColumnInfo[] columns) {
			Name = name;
			this.columns = columns;
		}

		public ColumnInfo v(string name) {
			ColumnInfo column = Find(name);
			if (column == null) {
				throw new OperationException("500", "The column {0} does not exist in the table {1}.", name, Name);
			}
			return column;
		}

		internal ColumnInfo Find(string name) {
			return Array.Find(columns, column => string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase));
		}

		public ColumnInfo[] ju() {
			return columns;
		}
	}

	/// <summary>
	/// A side of a criteria: the column's name (ok) and column (oI), or the value (ok) and the values of an IN list (oM).
	/// </summary>
	internal sealed class ComparisonSide {
		internal string Text;
		internal ColumnInfo Column;
		internal string[] Values = new string[0];

		public string ok() {
			return Text;
		}

		public ColumnInfo oI() {
			return Column;
		}

		public string[] oM() {
			return Values;
		}
	}

	/// <summary>
	/// A parameter of a request's address: its name (t), value (Y), column and comparison (u).
	/// </summary>
	internal sealed class RequestParameter {
		public string t;
		public string Y;
		public string Column;
		public string u;

		public RequestParameter(string name, string value) : this(name, value, name, "=") {
		}

		public RequestParameter(string name, string value, string column, string op) {
			t = name;
			Y = value;
			Column = column;
			u = op;
		}
	}

	/// <summary>
	/// Schema definitions given to a connection: BH lists their names, ox gives one's table script.
	/// </summary>
	internal interface zA {
		pKY<string> BH();

		string ox(string name);
	}
}

namespace bg220w.cz {
	/// <summary>
	/// The names of the sets of table and procedure scripts (XXD) a connection reads, by its schema.
	/// </summary>
	internal static class ScriptSets {
		public const string Legacy = "LEGACY";
		public const string NewMarketingCampaigns = "NMC";

		/// <summary>The set of a schema: "Legacy" reads the legacy scripts, any other the NMC ones.</summary>
		public static string Of(string schema) {
			return string.Equals(schema, "Legacy", global::System.StringComparison.OrdinalIgnoreCase) ? Legacy : NewMarketingCampaigns;
		}
	}
}
