using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// The base of a sync destination over a data connection: the statements it writes run through the connection
	/// (vv, K); its settings (axl, axs), identifier quoting (C), names (L, iT, E), literals (Nl) and log (C, J, S)
	/// are the ones its subclasses use or override.
	/// </summary>
	internal abstract class SyncProviderBase {
		protected internal readonly IDataConnection connection;
		protected internal ProviderOptions axl;
		protected internal SyncOptions axs = new SyncOptions();
		private readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);

		protected SyncProviderBase(IDataConnection connection) {
			this.connection = connection;
		}

		protected internal virtual void ApplyOptions(bool value) {
		}

		public virtual ProviderOptions CreateSyncSettings() {
			return new ProviderOptions();
		}

		public virtual ProviderOptions GetDefaultSettings() {
			return new ProviderOptions();
		}

		public virtual string RewriteStatement(SqlStatement statement) {
			return statement.ToString();
		}

		public virtual SqlTable CreateTempTable(SqlTable table, string flagColumn, ItemList<string> keyColumns) {
			return table;
		}

		public virtual string BuildUpdateExistsQuery(SqlTable table, string flagColumn, string sourceTable, ItemList<string> keyColumns) {
			return null;
		}

		public virtual void RunSync(SqlTable sourceTable, SqlTable targetTable, SyncOptions options) {
		}

		/// <summary>
		/// The destination's column types (TypeDefinition entries); none by default.
		/// </summary>
		protected internal virtual PageInfo GetTypeDefinitions() {
			return new PageInfo();
		}

		public virtual SyncResult ApplyAlterOptions(IResultSet resultSet, SqlTable table, SyncOptions options) {
			return new SyncResult();
		}

		public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}

		public virtual string GetTempKeyword(bool isLocal) {
			return "TEMPORARY";
		}

		public virtual void CreateTempTableAs(SqlTable table, string subquery, string pkName, bool isTemp) {
		}

		public virtual SqlTable CreateTempTable(SqlTable originalTable, SqlTable table, bool dropExisting, SyncOptions options) {
			return table;
		}

		public virtual void ApplyChanges(SqlTable srcTable, SqlTable destTable, SyncOptions options) {
		}

		/// <summary>
		/// Opens the destination's connection when it is not open.
		/// </summary>
		protected internal void A() {
			global::DataConnection target = connection as global::DataConnection;
			if (target != null && !target.IsOpen()) {
				target.Open();
			}
		}

		/// <summary>
		/// Runs a statement on the destination.
		/// </summary>
		protected internal IResultSet vv(SQLQuery query, QueryParameterCollection parameters, int behavior) {
			return ((global::DataConnection)connection).Execute(query, parameters, behavior);
		}

		/// <summary>
		/// Runs a query on the destination and reads its rows by column name.
		/// </summary>
		protected internal QueryResultReader K(string query, QueryParameterCollection parameters) {
			return new QueryResultReader(vv(new SQLQuery(SqlParser.Parse(query), 1), parameters, 0));
		}

		/// <summary>
		/// The destination server (k: its major version, from the ServerVersion property).
		/// </summary>
		protected internal ServerInfo f() {
			return new ServerInfo(FeatureFlags.vd((connection.GetConnectionProperty("ServerVersion") ?? "").Split('.')[0], 0));
		}

		/// <summary>
		/// A name without the quotes it may be written with.
		/// </summary>
		protected internal string L(string name) {
			return name == null ? null : name.Trim('[', ']', '"', '`');
		}

		/// <summary>
		/// An identifier quoted for the destination.
		/// </summary>
		protected internal string C(string identifier) {
			return "\"" + identifier.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// A table's full name quoted for the destination.
		/// </summary>
		protected internal string iT(SqlTable table) {
			List<string> parts = new List<string>();
			foreach (string part in new[] { table.GetCatalog(), table.GetSchema(), table.GetName() }) {
				if (!FeatureFlags.lp(part)) {
					parts.Add(C(part));
				}
			}
			return string.Join(".", parts.ToArray());
		}

		/// <summary>
		/// The parts of a table's name joined by '_' (a name other tables can be named after).
		/// </summary>
		protected internal string E(string catalog, string schema, string name) {
			List<string> parts = new List<string>();
			foreach (string part in new[] { catalog, schema, name }) {
				if (!FeatureFlags.lp(part)) {
					parts.Add(part);
				}
			}
			return string.Join("_", parts.ToArray());
		}

		/// <summary>
		/// Drops a table (only if it exists when ifExists).
		/// </summary>
		protected internal void NU(SqlTable table, bool ifExists) {
			vv(new SQLQuery(new SqlParser("DROP TABLE " + (ifExists ? "IF EXISTS " : "") + iT(table), null, StatementType.UNKNOWN), 1), null, 0);
		}

		/// <summary>
		/// Creates a table with the flag column (BOOLEAN) and the key columns given (text).
		/// </summary>
		protected internal void T(SqlTable table, string flagColumn, ItemList<string> keyColumns, bool isTemp) {
			List<string> definitions = new List<string>();
			if (keyColumns != null) {
				foreach (string key in keyColumns) {
					definitions.Add(C(key) + " VARCHAR");
				}
			}
			definitions.Add(C(flagColumn) + " BOOLEAN");
			string sql = "CREATE " + (isTemp ? GetTempKeyword(true) + " " : "") + "TABLE " + iT(table) + " (" + string.Join(", ", definitions.ToArray()) + ")";
			vv(new SQLQuery(new SqlParser(sql, null, StatementType.UNKNOWN), 1), null, 0);
		}

		/// <summary>
		/// A value as an SQL literal of a data type.
		/// </summary>
		protected internal string Nl(object value, int dataType, int scale) {
			if (value == null) {
				return "NULL";
			}
			if (value is bool) {
				return (bool)value ? "TRUE" : "FALSE";
			}
			if (value is string || value is DateTime || value is Guid) {
				return "'" + EntityBody.Text(value).Replace("'", "''") + "'";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The destination's name in log messages.
		/// </summary>
		protected internal string NM() { return ProductInfo.q; }

		/// <summary>
		/// The id of this destination in its log messages.
		/// </summary>
		protected internal string Nc() { return id; }

		protected internal void C(string message, int level) {
			Log(level, message);
		}

		protected internal void J(int level, string format, string[] arguments) {
			Log(level, string.Format(CultureInfo.InvariantCulture, format, arguments));
		}

		protected internal void S(int level, string prefix, string message, Exception error) {
			Log(level, prefix + message + (error == null ? "" : " " + error.Message));
		}

		private void Log(int level, string message) {
			global::DataConnection target = connection as global::DataConnection;
			if (target != null && target.GetLogger() != null) {
				target.GetLogger().Log(level, "Sync", message);
			}
		}
	}

	/// <summary>
	/// The log levels of a sync (N: details, axd: warnings) and the table a sync writes (dB).
	/// </summary>
	internal static class SyncLogger {
		internal const int N = 3;
		internal const int axd = 1;

		internal static SqlTable dB(SqlTable table, SyncOptions options) {
			return table;
		}
	}

	/// <summary>
	/// A destination server (k: its major version).
	/// </summary>
	internal class ServerInfo {
		internal readonly int k;

		public ServerInfo(int version) {
			k = version;
		}
	}

	/// <summary>
	/// Creates a table with columns like the given ones, in the destination's types (TypeDefinition: the first of the
	/// column's data type; its format takes the length or precision and the scale).
	/// </summary>
	internal static class TempTableCreator {
		internal static void X(SyncProviderBase provider, SqlTable table, ColumnInfo[] columns, string tempKeyword, object unused, SyncOptions options) {
			List<string> definitions = new List<string>();
			foreach (ColumnInfo column in columns) {
				string type = "VARCHAR";
				foreach (object entry in provider.GetTypeDefinitions()) {
					TypeDefinition definition = (TypeDefinition)entry;
					if (definition.d == column.GetDataType()) {
						string size = column.GetColumnSize() > 0 ? column.GetColumnSize().ToString(CultureInfo.InvariantCulture) : definition.m;
						string scale = column.GetScale() > 0 ? column.GetScale().ToString(CultureInfo.InvariantCulture) : definition.I;
						type = string.Format(CultureInfo.InvariantCulture, definition.bbf, size ?? definition.o.ToString(CultureInfo.InvariantCulture), scale ?? "0");
						break;
					}
				}
				definitions.Add(provider.C(column.GetColumnName()) + " " + type);
			}
			string sql = "CREATE " + (FeatureFlags.lp(tempKeyword) ? "" : tempKeyword + " ") + "TABLE " + provider.iT(table) + " (" + string.Join(", ", definitions.ToArray()) + ")";
			provider.vv(new SQLQuery(new SqlParser(sql, null, StatementType.UNKNOWN), 1), null, 0);
		}
	}

	/// <summary>
	/// Drops a temporary table a batch read its rows from.
	/// </summary>
	internal static class TempTableCleaner {
		internal static void R(global::DataConnection connection, string table) {
			connection.Execute(new SQLQuery(new SqlParser("DROP TABLE [" + table + "]", null, StatementType.UNKNOWN), 1), null, 0);
		}

		internal static void Drop(global::DataConnection connection, string table) {
			R(connection, table);
		}
	}

	/// <summary>
	/// Reads a query's rows by column name: V (next row), y (text), O (number), s (flag), A (close).
	/// </summary>
	internal class QueryResultReader {
		private readonly IResultSet result;
		private readonly Dictionary<string, int> ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		public QueryResultReader(IResultSet result) {
			this.result = result;
			ColumnInfo[] columns = result.GetMetadata();
			for (int n = 0; n < columns.Length; n++) {
				ordinals[columns[n].GetColumnName()] = n;
			}
		}

		internal bool V() { return result.Next(); }

		internal string y(string name, string fallback) {
			int ordinal;
			object value = ordinals.TryGetValue(name, out ordinal) ? result.GetValue(ordinal) : null;
			return value == null ? fallback : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal int O(string name, int fallback) { return FeatureFlags.vd(y(name, null), fallback); }
		internal bool s(string name, bool fallback) { return FeatureFlags.vY(y(name, null), fallback); }
		internal void A() { result.Close(); }
	}

	/// <summary>
	/// A destination column type: x its name, d its data type, o its largest size, bbf its DDL format, O the names of
	/// its parameters, H its base name, w whether it is fixed, N whether its parameters are optional, m and I the
	/// defaults of its parameters.
	/// </summary>
	internal class TypeDefinition {
		internal string x;
		internal int d;
		internal long o;
		internal string bbf;
		internal string O;
		internal string H;
		internal bool w;
		internal bool N;
		internal string m;
		internal string I;
	}

	/// <summary>
	/// The settings of a sync destination (y: it writes sync tables, C: it creates them as plain tables).
	/// </summary>
	internal class ProviderOptions {
		internal bool y;
		internal bool C;
	}

	/// <summary>
	/// The options of a sync: the key column (X), whether it tracks history (F) in batches (D), its modes (g) and
	/// its alteration flags (N, W).
	/// </summary>
	internal class SyncOptions {
		internal string X;
		internal bool F;
		internal bool D;
		internal int Mode;
		internal int N;

		internal bool g(int flag) { return (Mode & flag) != 0; }
		internal bool W(int flag) { return (N & flag) != 0; }
		internal SyncOptions y() { return (SyncOptions)MemberwiseClone(); }
	}

	/// <summary>
	/// The result of applying a sync's alterations.
	/// </summary>
	internal class SyncResult {
	}
}
