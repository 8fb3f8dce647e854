using System;
using System.Collections.Generic;
using System.Net;
using EvdeFen.Sql;

namespace fx220L
{
	/// <summary>The operations' look-ups of schemas, tables, columns and criteria values, and the connection's kept values.</summary>
	internal static class hf
	{
		private static DataConnectionBase Connection(OperationContext context) {
			return (DataConnectionBase)context.Gc("connection");
		}

		/// <summary>The columns of the table.</summary>
		public static TableColumns A(OperationContext context, string catalog, string schema, string table) {
			return new TableColumns(Connection(context).GetColumns(catalog, schema, table));
		}

		/// <summary>The table of that name; when required and there is none, an error.</summary>
		public static TableInfo E(OperationContext context, string table, bool required) {
			foreach (TableInfo info in Connection(context).GetTables(null, null, table)) {
				return info;
			}
			if (required) {
				throw new ProviderException("500", "The table '" + table + "' does not exist.");
			}
			return null;
		}

		/// <summary>The schema of that name (null when there is none).</summary>
		public static SchemaInfo l(OperationContext context, string catalog, string schema) {
			foreach (SchemaInfo info in Connection(context).GetSchemas(catalog)) {
				if (bh.GF(info.GetSchemaName(), schema)) {
					return info;
				}
			}
			return null;
		}

		public static ColumnInfo Z(string column, TableColumns columns) {
			foreach (ColumnInfo info in columns.o()) {
				if (bh.GF(info.GetColumnName(), column)) {
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Reads a criteria whose one side is a column of the table and the other a value or a list of values (IN):
		/// the column goes to column, the values to value; false when it is not of that form.
		/// </summary>
		public static bool N(SqlCriteria criteria, iC column, iC value, TableColumns columns, ComparisonType op, object unused) {
			SqlColumn name = criteria.GetLeft() as SqlColumn;
			SqlExpression other = criteria.GetRight();
			if (name == null) {
				name = criteria.GetRight() as SqlColumn;
				other = criteria.GetLeft();
			}
			ColumnInfo info = name == null ? null : Z(name.GetColumnName(), columns);
			if (info == null || other == null || other is SqlColumn) {
				return false;
			}
			((iA)column).Column = info;
			if (other is SqlExpressionList) {
				foreach (SqlExpression item in ((SqlExpressionList)other).GetExprList()) {
					((iA)value).Values.Add(item.Evaluate().GetValueAsString(null));
				}
			} else {
				((iA)value).Values.Add(other.Evaluate().GetValueAsString(null));
			}
			return true;
		}

		public static string b(StatementType type) {
			return type.ToString();
		}

		/// <summary>Whether tables are asked for (the listing's TableType is empty or holds TABLE).</summary>
		public static bool aQ(OperationContext context) {
			string type = context.GT("TableType");
			return bh.GX(type) || type.IndexOf("TABLE", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public static object XL(ConnectionValues store, string name) {
			object value;
			return store.Values.TryGetValue(name, out value) ? value : null;
		}

		public static void FP(ConnectionValues store, string name, object value) {
			store.Values[name] = value;
		}

		/// <summary>The values the connection keeps for the files of other tenants.</summary>
		public static ConnectionValues aN(OperationContext context) {
			return Connection(context).FileState;
		}

		/// <summary>The values the connection keeps.</summary>
		public static ConnectionValues ax(OperationContext context) {
			return Connection(context).State;
		}

		/// <summary>A request's settings with the connection's Timeout and proxy (ProxyServer, ProxyPort, ProxyUser, ProxyPassword).</summary>
		public static AG at(DataConnectionBase connection) {
			AG settings = new AG();
			settings.Timeout = connection.Ik("Timeout", 60);
			string proxy = connection.GetConnectionProperty("ProxyServer");
			if (!bh.GX(proxy)) {
				WebProxy web = new WebProxy(proxy, connection.Ik("ProxyPort", 80));
				if (!bh.GX(connection.GetConnectionProperty("ProxyUser"))) {
					web.Credentials = new NetworkCredential(connection.GetConnectionProperty("ProxyUser"), connection.GetConnectionProperty("ProxyPassword"));
				}
				settings.Proxy = web;
			}
			return settings;
		}

		/// <summary>The connection's OAuth values (refresh_token, client_id, client_secret) in a row.</summary>
		public static void H(ValueRow settings, IDataConnection connection) {
			settings.TG("refresh_token", connection.GetConnectionProperty("OAuthRefreshToken"));
			settings.TG("client_id", connection.GetConnectionProperty("OAuthClientId"));
			settings.TG("client_secret", connection.GetConnectionProperty("OAuthClientSecret"));
		}

		/// <summary>Maps each column of the table to the position of its value in the rows (by name).</summary>
		public static void w(pEs rowColumns, TableColumns columns, SqlStatement statement, pEs columnMap, string mirrorInfo) {
			foreach (ColumnInfo column in columns.o()) {
				if (rowColumns.ContainsKey(column.GetColumnName())) {
					columnMap.y(column.GetColumnName(), rowColumns.cG(column.GetColumnName()));
				}
			}
		}

		/// <summary>
		/// The row's values by the table's columns: the row already holds them under the columns' names (elementname),
		/// so nothing moves.
		/// </summary>
		public static void d(pEs rowColumns, pEm values, pEs columnMap) {
		}
	}

	/// <summary>The columns of a table: W one by index, o all, J their count, Oh an extra info of a column named.</summary>
	internal sealed class TableColumns
	{
		private readonly ColumnInfo[] columns;

		public TableColumns(ColumnInfo[] columns) {
			this.columns = columns;
		}

		public ColumnInfo W(int index) {
			return columns[index];
		}

		public ColumnInfo[] o() {
			return columns;
		}

		public int J() {
			return columns.Length;
		}

		public string Oh(string column, string info) {
			ColumnInfo found = hf.Z(column, this);
			return found == null ? null : found.GetExtraInfo(info);
		}
	}

	/// <summary>A side of a criteria: qO its column, qL its value, qm its values (IN).</summary>
	internal interface iC
	{
		ColumnInfo qO();

		string qL();

		AYU<string> qm();
	}

	internal sealed class iA : iC
	{
		internal ColumnInfo Column;
		internal readonly AYU<string> Values = new AYU<string>();

		public ColumnInfo qO() {
			return Column;
		}

		public string qL() {
			return Values.TR() > 0 ? Values.BG(0) : null;
		}

		public AYU<string> qm() {
			return Values;
		}
	}

	/// <summary>The base of the class that adds columns to tables of the metadata (n.p: the table and its columns).</summary>
	internal abstract class MetadataAdjusterBase
	{
		protected internal readonly AZm<string, string[]> n = new AZm<string, string[]>();

		public abstract void hG();
	}

	/// <summary>The base of the class that gives the tables a table refers to (hc), with the connection (q) and data access.</summary>
	internal abstract class ParentReferenceProviderBase
	{
		protected internal readonly IDataConnection q;
		protected internal readonly IDataAccess dataAccess;

		protected ParentReferenceProviderBase(IDataConnection connection, IDataAccess dataAccess) {
			q = connection;
			this.dataAccess = dataAccess;
		}

		public abstract AYU<ParentReferenceProviderBase.TableReference> hc(string tableName);

		/// <summary>A reference: the column, the table it refers to and that table's column.</summary>
		public sealed class TableReference
		{
			public readonly string Column;
			public readonly string Table;
			public readonly string TableColumn;

			public TableReference(string column, string table, string tableColumn) {
				Column = column;
				Table = table;
				TableColumn = tableColumn;
			}
		}
	}

	/// <summary>Reads a table name ([catalog].[schema].table, a range after its "!" or "#" kept on the name) from a tokenizer.</summary>
	internal static class TableNameReader
	{
		public static SqlTable v(SqlTokenizer tokenizer) {
			string text = tokenizer.GetText();
			SqlParser parser = new SqlParser("SELECT * FROM " + text);
			int range = text.LastIndexOfAny(new[] { '!', '#' });
			if (parser.GetFailedParseException() != null && range > 0) {
				parser = new SqlParser("SELECT * FROM " + text.Substring(0, range));
				if (parser.GetFailedParseException() == null) {
					SqlTable table = parser.GetStatement().GetTable();
					return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + text.Substring(range));
				}
			}
			return parser.GetFailedParseException() != null ? null : parser.GetStatement().GetTable();
		}
	}

	/// <summary>
	/// The connection's own tables (temporary tables, LastResultInfo): M empties one, J sets its columns, r adds a row,
	/// i reads one.
	/// </summary>
	internal sealed class hG
	{
		private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);
		private string current;

		public void M(string name) {
			tables[name] = new Table();
			current = name;
		}

		public void J(ColumnInfo[] columns) {
			tables[current].Columns = columns;
		}

		public void r(string name, ValueRow row) {
			Table table;
			if (!tables.TryGetValue(name, out table)) {
				table = new Table();
				tables[name] = table;
			}
			table.Rows.Add(row);
		}

		public hl i(SqlTable name) {
			Table table;
			return tables.TryGetValue(name.GetName(), out table) ? new hl(table.Rows) : null;
		}

		private sealed class Table
		{
			internal ColumnInfo[] Columns = new ColumnInfo[0];
			internal readonly List<ValueRow> Rows = new List<ValueRow>();
		}
	}

	/// <summary>A cursor over a table's rows: aT counts them, aq moves to the next, mR gives a column's position in the row, mw a value by position.</summary>
	internal sealed class hl
	{
		private readonly List<ValueRow> rows;
		private int position = -1;
		private List<string> names = new List<string>();

		public hl(List<ValueRow> rows) {
			this.rows = rows;
		}

		public int aT() {
			return rows.Count;
		}

		public bool aq() {
			position++;
			if (position >= rows.Count) {
				return false;
			}
			names = new List<string>(rows[position].Names());
			return true;
		}

		public int mR(string column) {
			return names.FindIndex(n => bh.GF(n, column));
		}

		public string mw(int index) {
			return rows[position].GV(names[index]);
		}
	}

	/// <summary>The header of an INSERT from a query: W the names of the inserted columns, in the order of the query's.</summary>
	internal sealed class InsertHeader
	{
		public readonly string[] W;

		public InsertHeader(hl rows, SqlCollection<SqlColumn> selected, SqlCollection<SqlColumn> inserted, SqlTable table, DataConnectionBase connection) {
			List<string> names = new List<string>();
			foreach (SqlColumn column in inserted) {
				names.Add(column.GetColumnName().ToUpperInvariant());
			}
			W = names.ToArray();
		}
	}
}
