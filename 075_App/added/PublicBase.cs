namespace App.Sorting {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.CData.GoogleSearch;
	using System.Data.Common;
	using System.Drawing.Design;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public connection: its connection string (l), its property map (E), the data
	/// connection (bak) that runs statements, and its events; GetSchema's collections come from the data connection.
	/// </summary>
	public abstract class ProviderConnectionBase : DbConnection {
		internal string l = "";
		internal DataConnection bak;
		internal PropertyMap E = new PropertyMap();
		internal LogEventHandler J;
		internal Delegate r;
		internal Delegate U;
		internal object c;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract DataConnection DataConnection { get; }

		internal abstract void Initialize();

		internal DataConnection GetClientConnection() {
			return bak;
		}

		internal StatementFactory GetPrepareRequest() {
			return DataConnection.GetStatementFactory();
		}

		internal AdoStatement CreatePreparedStatement(int commandType, string commandText) {
			return GetPrepareRequest().GetPreparedStatement(DataConnection, commandType, commandText);
		}

		/// <summary>
		/// Before the connection string changes: the open data connection is closed and the properties read again.
		/// </summary>
		internal void Y() {
			Close();
			bak = null;
			E = new PropertyMap();
		}

		/// <summary>
		/// Runs the connection's licence check, then opens the data connection.
		/// </summary>
		public override void Open() {
			DataConnection connection = DataConnection;
			GoogleSearchConnection search = this as GoogleSearchConnection;
			if (search != null) {
				search.ValidateLicense();
			}
			connection.Open();
			if (FeatureChecker.gg(connection.GetConnectionProperty("UseConnectionPooling"), false)) {
				ConnectionPoolManager.j().Add(l, ConnString);
			}
		}

		public override void Close() {
			if (bak != null) {
				bak.Close();
			}
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables, Columns (restrictions: catalog, schema, table) and
		/// ProcedureParameters.
		/// </summary>
		internal DataTable V(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable result = new DataTable(collection);
			if (FeatureChecker.gS(collection, SchemaCollectionNames.i)) {
				result.Columns.Add("CollectionName");
				result.Rows.Add("Tables");
				result.Rows.Add("Columns");
				result.Rows.Add(SchemaCollectionNames.ProcedureParameters);
			} else if (FeatureChecker.gS(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				foreach (TableInfo info in bak.GetTables(null, null, table)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (FeatureChecker.gS(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				foreach (TableInfo info in bak.GetTables(null, null, table)) {
					foreach (ColumnInfo column in bak.GetColumns(null, null, info.GetTableName())) {
						result.Rows.Add(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(),
							((DbType)column.GetDataType()).ToString());
					}
				}
			} else if (FeatureChecker.gS(collection, SchemaCollectionNames.ProcedureParameters)) {
				result.Columns.Add("PARAMETER_NAME");
				result.Columns.Add("PROVIDER_TYPE", typeof(Type));
				result.Columns.Add("PARAMETER_MODE");
				string procedure = restrictions != null && restrictions.Length > 0 ? restrictions[restrictions.Length > 2 ? 2 : 0] : null;
				foreach (SpParameterInfo parameter in bak.GetProcedureParameters(null, null, procedure)) {
					result.Rows.Add(parameter.GetParameterName(), typeof(string), "IN");
				}
			} else {
				throw new ArgumentException("The schema collection " + collection + " is not known.");
			}
			return result;
		}

		/// <summary>
		/// A development command (name=value pairs): each pair is set as a connection property.
		/// </summary>
		internal string k(ConfigQuery query) {
			foreach (KeyValuePair<string, string> pair in query.Pairs) {
				E.V(FeatureChecker.tX(pair.Key), pair.Value);
				if (bak != null) {
					bak.SetConnectionProperty(FeatureChecker.tX(pair.Key), pair.Value);
				}
			}
			return "";
		}

		/// <summary>
		/// The last row the last operation gave.
		/// </summary>
		internal Hashtable F() {
			return bak == null ? new Hashtable() : bak.LastResult;
		}

		internal void P() {
			if (State != ConnectionState.Open) {
				Open();
			}
			bak.TestConnection();
		}
	}

	/// <summary>
	/// The base of the provider's public command: the reader it gave last, its statement parser and its parameters.
	/// </summary>
	public abstract class ProviderCommandBase : DbCommand {
		internal DbDataReader CurrentReader;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract QueryParameterCollection DeriveParameters();
	}

	/// <summary>
	/// The base of the provider's factory.
	/// </summary>
	public abstract class ProviderFactoryBase : DbProviderFactory {
	}

	/// <summary>
	/// The base of the provider's parameter collection.
	/// </summary>
	public abstract class ParameterCollectionBase : DbParameterCollection {
	}

	/// <summary>
	/// The base of the provider's parameter: its name (T), value (baw), type (a; J when given), size (bau), source
	/// column (m) and version (bav), nullability (v) and direction (c).
	/// </summary>
	public abstract class ParameterBase : DbParameter {
		internal string T;
		internal object baw;
		internal string m;
		internal bool v;
		internal DataRowVersion bav;
		internal ParameterDirection c;
		internal DbType a;
		internal bool J;
		internal int bau;
		internal bool sourceColumnNullMapping;

		/// <summary>Whether the name is a parameter's (it starts with @, : or ?).</summary>
		internal static bool P(string name) {
			return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
		}

		internal string GetName() {
			return T ?? "";
		}

		/// <summary>The name as the statement writes it (with its @).</summary>
		internal string GetParameterName() {
			return P(T) ? T : "@" + T;
		}

		internal DbType j() { return a; }
		internal void V(DbType type) { a = type; J = true; }
		internal ParameterDirection L() { return c; }
		internal void w(ParameterDirection direction) { c = direction; }
		internal bool t() { return v; }
		internal void j(bool nullable) { v = nullable; }
		internal string k() { return T; }
		internal void t(string name) { T = name; }
		internal int A() { return bau; }
		internal void F(int size) { bau = size; }
		internal string h() { return m; }
		internal void N(string column) { m = column; }
		internal bool F() { return sourceColumnNullMapping; }
		internal void B(bool mapping) { sourceColumnNullMapping = mapping; }
		internal DataRowVersion z() { return bav; }
		internal void e(DataRowVersion version) { bav = version; }
		internal object cb() { return baw; }

		/// <summary>Sets the value; without a given type, the type follows the value's.</summary>
		internal void q(object value) {
			baw = value;
			if (!J) {
				a = value == null || value == DBNull.Value ? DbType.Object : DataTypeMapper.ToDbType(value.GetType());
			}
		}

		public override void ResetDbType() {
			J = false;
			q(baw);
		}
	}

	/// <summary>
	/// The base of the About property's editor: the value stays as it is.
	/// </summary>
	public abstract class TypeEditorBase : UITypeEditor {
		protected object V(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}
}

namespace System.Data.CData.GoogleSearch {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using App.Sorting;
	using EvdeFen.Sql;

	/// <summary>
	/// Fired when the provider writes a log message.
	/// </summary>
	public delegate void LogEventHandler(object sender, string message);

	/// <summary>
	/// Fired when a transformation is applied to a schema or a row.
	/// </summary>
	public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);

	/// <summary>
	/// A schema definition that a caller gives the connection: the schema names it lists and a schema's text.
	/// </summary>
	public interface ISchemaDefinition {
		IList<string> ListSchemas();
		string GetSchema(string name);
	}

	/// <summary>
	/// A transaction of the provider's connection (the service has none: commit and rollback change nothing).
	/// </summary>
	public class GoogleSearchTransaction : DbTransaction {
		private readonly GoogleSearchConnection connection;
		private readonly IsolationLevel isolationLevel;

		public GoogleSearchTransaction(GoogleSearchConnection connection) : this(connection, IsolationLevel.Unspecified) {
		}

		public GoogleSearchTransaction(GoogleSearchConnection connection, IsolationLevel isolationLevel) {
			this.connection = connection;
			this.isolationLevel = isolationLevel;
		}

		protected override DbConnection DbConnection {
			get { return connection; }
		}

		public override IsolationLevel IsolationLevel {
			get { return isolationLevel; }
		}

		public override void Commit() {
			if (isolationLevel != IsolationLevel.Unspecified) {
				connection.GetClientConnection().Access.CommitTransaction();
			}
		}

		public override void Rollback() {
			if (isolationLevel != IsolationLevel.Unspecified) {
				connection.GetClientConnection().Access.RollbackTransaction();
			}
		}
	}

	/// <summary>
	/// The provider's data adapter (RowUpdating: before each row's command runs).
	/// </summary>
	public class GoogleSearchDataAdapter : DbDataAdapter {
		public event EventHandler<RowUpdatingEventArgs> RowUpdating;

		public GoogleSearchDataAdapter() {
		}

		public GoogleSearchDataAdapter(GoogleSearchCommand selectCommand) {
			SelectCommand = selectCommand;
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			EventHandler<RowUpdatingEventArgs> handler = RowUpdating;
			if (handler != null) {
				handler(this, value);
			}
		}
	}

	/// <summary>
	/// The provider's connection string: its documented properties (text values, "" when not set) and the others
	/// (UndocumentedProperties).
	/// </summary>
	public class GoogleSearchConnectionStringBuilder : DbConnectionStringBuilder {
		private static readonly string[] Documented = {
			"APIKey", "AutoCache", "BrowsableSchemas", "CacheConnection", "CacheLocation", "CacheMetadata", "CacheProvider",
			"CacheTolerance", "ConnectionLifeTime", "CustomSearchId", "FirewallPassword", "FirewallPort", "FirewallServer",
			"FirewallType", "FirewallUser", "Location", "Logfile", "LogModules", "MaxLogFileCount", "MaxLogFileSize", "MaxRows",
			"Offline", "Other", "PoolIdleTimeout", "PoolMaxSize", "PoolMinSize", "PoolWaitTime", "ProxyAuthScheme",
			"ProxyAutoDetect", "ProxyExceptions", "ProxyPassword", "ProxyPort", "ProxyServer", "ProxySSLType", "ProxyUser",
			"PseudoColumns", "RTK", "SSLServerCert", "Tables", "Timeout", "UseConnectionPooling", "Verbosity", "Views"
		};

		public GoogleSearchConnectionStringBuilder() {
		}

		public GoogleSearchConnectionStringBuilder(string connectionString) {
			ConnectionString = connectionString ?? "";
		}

		private string Get(string name) {
			object value;
			return TryGetValue(name, out value) ? Convert.ToString(value) : "";
		}

		public string APIKey { get { return Get("APIKey"); } set { this["APIKey"] = value; } }
		public string AutoCache { get { return Get("AutoCache"); } set { this["AutoCache"] = value; } }
		public string BrowsableSchemas { get { return Get("BrowsableSchemas"); } set { this["BrowsableSchemas"] = value; } }
		public string CacheConnection { get { return Get("CacheConnection"); } set { this["CacheConnection"] = value; } }
		public string CacheLocation { get { return Get("CacheLocation"); } set { this["CacheLocation"] = value; } }
		public string CacheMetadata { get { return Get("CacheMetadata"); } set { this["CacheMetadata"] = value; } }
		public string CacheProvider { get { return Get("CacheProvider"); } set { this["CacheProvider"] = value; } }
		public string CacheTolerance { get { return Get("CacheTolerance"); } set { this["CacheTolerance"] = value; } }
		public string ConnectionLifeTime { get { return Get("ConnectionLifeTime"); } set { this["ConnectionLifeTime"] = value; } }
		public string CustomSearchId { get { return Get("CustomSearchId"); } set { this["CustomSearchId"] = value; } }
		public string FirewallPassword { get { return Get("FirewallPassword"); } set { this["FirewallPassword"] = value; } }
		public string FirewallPort { get { return Get("FirewallPort"); } set { this["FirewallPort"] = value; } }
		public string FirewallServer { get { return Get("FirewallServer"); } set { this["FirewallServer"] = value; } }
		public string FirewallType { get { return Get("FirewallType"); } set { this["FirewallType"] = value; } }
		public string FirewallUser { get { return Get("FirewallUser"); } set { this["FirewallUser"] = value; } }
		public string Location { get { return Get("Location"); } set { this["Location"] = value; } }
		public string Logfile { get { return Get("Logfile"); } set { this["Logfile"] = value; } }
		public string LogModules { get { return Get("LogModules"); } set { this["LogModules"] = value; } }
		public string MaxLogFileCount { get { return Get("MaxLogFileCount"); } set { this["MaxLogFileCount"] = value; } }
		public string MaxLogFileSize { get { return Get("MaxLogFileSize"); } set { this["MaxLogFileSize"] = value; } }
		public string MaxRows { get { return Get("MaxRows"); } set { this["MaxRows"] = value; } }
		public string Offline { get { return Get("Offline"); } set { this["Offline"] = value; } }
		public string Other { get { return Get("Other"); } set { this["Other"] = value; } }
		public string PoolIdleTimeout { get { return Get("PoolIdleTimeout"); } set { this["PoolIdleTimeout"] = value; } }
		public string PoolMaxSize { get { return Get("PoolMaxSize"); } set { this["PoolMaxSize"] = value; } }
		public string PoolMinSize { get { return Get("PoolMinSize"); } set { this["PoolMinSize"] = value; } }
		public string PoolWaitTime { get { return Get("PoolWaitTime"); } set { this["PoolWaitTime"] = value; } }
		public string ProxyAuthScheme { get { return Get("ProxyAuthScheme"); } set { this["ProxyAuthScheme"] = value; } }
		public string ProxyAutoDetect { get { return Get("ProxyAutoDetect"); } set { this["ProxyAutoDetect"] = value; } }
		public string ProxyExceptions { get { return Get("ProxyExceptions"); } set { this["ProxyExceptions"] = value; } }
		public string ProxyPassword { get { return Get("ProxyPassword"); } set { this["ProxyPassword"] = value; } }
		public string ProxyPort { get { return Get("ProxyPort"); } set { this["ProxyPort"] = value; } }
		public string ProxyServer { get { return Get("ProxyServer"); } set { this["ProxyServer"] = value; } }
		public string ProxySSLType { get { return Get("ProxySSLType"); } set { this["ProxySSLType"] = value; } }
		public string ProxyUser { get { return Get("ProxyUser"); } set { this["ProxyUser"] = value; } }
		public string PseudoColumns { get { return Get("PseudoColumns"); } set { this["PseudoColumns"] = value; } }
		public string RTK { get { return Get("RTK"); } set { this["RTK"] = value; } }
		public string SSLServerCert { get { return Get("SSLServerCert"); } set { this["SSLServerCert"] = value; } }
		public string Tables { get { return Get("Tables"); } set { this["Tables"] = value; } }
		public string Timeout { get { return Get("Timeout"); } set { this["Timeout"] = value; } }
		public string UseConnectionPooling { get { return Get("UseConnectionPooling"); } set { this["UseConnectionPooling"] = value; } }
		public string Verbosity { get { return Get("Verbosity"); } set { this["Verbosity"] = value; } }
		public string Views { get { return Get("Views"); } set { this["Views"] = value; } }

		/// <summary>The entries that are none of the documented properties.</summary>
		public IEnumerable<KeyValuePair<string, string>> UndocumentedProperties {
			get {
				List<KeyValuePair<string, string>> others = new List<KeyValuePair<string, string>>();
				foreach (string key in Keys) {
					if (Array.FindIndex(Documented, name => string.Equals(name, key, StringComparison.OrdinalIgnoreCase)) < 0) {
						others.Add(new KeyValuePair<string, string>(key, Convert.ToString(this[key])));
					}
				}
				return others;
			}
		}
	}
}
