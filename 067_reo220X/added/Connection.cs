namespace reo220X {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public connection: its connection string (D), its property map (awa), the data
	/// connection (L) that runs statements, and its events; GetSchema's collections come from the data connection.
	/// </summary>
	public abstract class EmailConnectionBase : DbConnection {
		public delegate void XV(object sender, string message);

		internal string D = "";
		internal DataConnectionBase L;
		internal XV m;
		internal System.Data.CData.Email.SyncTransformEventHandler avx;
		internal System.Data.CData.Email.SyncTransformEventHandler avy;
		internal KeyValueMap<string, object> awa = new KeyValueMap<string, object>();
		internal object avw;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract DataConnectionBase DataConnection { get; }

		internal abstract void Initialize();

		/// <summary>
		/// Before the connection string changes: the open data connection is closed and the properties read again.
		/// </summary>
		internal void d() {
			Close();
			L = null;
			awa = new KeyValueMap<string, object>();
		}

		/// <summary>
		/// Reads the properties, runs the connection's licence check, then connects to the mail server.
		/// </summary>
		public override void Open() {
			DataConnectionBase connection = DataConnection;
			System.Data.CData.Email.EmailConnection email = this as System.Data.CData.Email.EmailConnection;
			if (email != null) {
				email.ValidateLicense();
			}
			connection.Open();
			if (pH.kk(connection.GetConnectionProperty("UseConnectionPooling"), false)) {
				ConnectionPoolRegistry.l().Add(D, ConnString);
			}
		}

		public override void Close() {
			if (L != null) {
				L.Close();
			}
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables and Columns (restrictions: catalog, schema, table).
		/// </summary>
		internal DataTable J(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable result = new DataTable(collection);
			if (pH.kd(collection, SchemaCollectionNames.h)) {
				result.Columns.Add("CollectionName");
				result.Rows.Add("Tables");
				result.Rows.Add("Columns");
			} else if (pH.kd(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				foreach (TableInfo info in L.GetTables(null, null, table)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (pH.kd(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				result.Columns.Add("IS_KEY", typeof(bool));
				foreach (TableInfo info in L.GetTables(null, null, table)) {
					foreach (ColumnInfo column in L.GetColumns(null, null, info.GetTableName())) {
						result.Rows.Add(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(),
							((DbType)column.GetDataType()).ToString(), column.GetIsKey());
					}
				}
			} else {
				throw new ArgumentException("The schema collection " + collection + " is not known.");
			}
			return result;
		}

		/// <summary>
		/// A development command (name=value pairs): each pair is set as a connection property.
		/// </summary>
		internal string B(ConfigPairs state) {
			foreach (KeyValuePair<string, string> pair in state.Pairs) {
				awa.x(pH.Ji(pair.Key), pair.Value);
				if (L != null) {
					L.SetConnectionProperty(pH.Ji(pair.Key), pair.Value);
				}
			}
			return "";
		}

		/// <summary>
		/// The last row the last operation gave.
		/// </summary>
		internal Hashtable O() {
			return L == null ? new Hashtable() : L.LastResult;
		}

		internal void Q() {
			if (State != ConnectionState.Open) {
				Open();
			}
			L.TestConnection();
		}
	}

	/// <summary>
	/// The data connection: the connection properties (names in lower case), the data-access chain that the
	/// provider's module builds, and the statement runs through it.
	/// </summary>
	internal abstract class DataConnectionBase : IDataConnection {
		private static TokenStoreFactoryHolder tokenStoreFactory;
		private readonly Func<IDataConnection, DataAccessOptions, IDataAccess> module;
		private KeyValueMap<string, object> properties = new KeyValueMap<string, object>();
		private IDataAccess access;
		private ISchemaSource schemaDefinition;
		private ConnectionLogger logger;
		private int isolationLevel;

		/// <summary>
		/// The most rows a result gives (-1: no limit).
		/// </summary>
		internal int D = -1;

		internal Hashtable LastResult = new Hashtable();

		protected DataConnectionBase(Func<IDataConnection, DataAccessOptions, IDataAccess> module) {
			this.module = module;
		}

		internal static void K(TokenStoreFactoryHolder factory) {
			tokenStoreFactory = factory;
		}

		internal void y(KeyValueMap<string, object> values) {
			properties = values;
		}

		internal void KP(ISchemaSource definition) {
			schemaDefinition = definition;
		}

		internal void f(ConnectionLogger log) {
			logger = log;
		}

		internal bool B() {
			return access != null;
		}

		/// <summary>
		/// The Timeout property, in seconds (60 when not set).
		/// </summary>
		internal int om() {
			return kD("Timeout", 60);
		}

		internal bool kF(DbOptions option, bool defaultValue) {
			return EmailADOFactory.OptionBuilder.GetConfigAsBoolean(option, defaultValue);
		}

		internal int kD(string name, int defaultValue) {
			int value;
			return int.TryParse(GetConnectionProperty(name), out value) ? value : defaultValue;
		}

		internal void R(int level) {
			isolationLevel = level;
		}

		internal void J() {
			Access.SetIsolationLevel(isolationLevel);
			Access.BeginTransaction();
		}

		/// <summary>
		/// Whether the connection lets an operation change (OperationRequirements.w) or create (OperationRequirements.N) data: not when Readonly is set.
		/// </summary>
		internal bool Kf(uint permission) {
			return !pH.kk(GetConnectionProperty("Readonly"), false);
		}

		internal void Open() {
			access = module(this, DataAccessOptions.EnhancedQuery);
			access.Connect();
		}

		internal void Close() {
			if (access != null) {
				access.Disconnect();
				access = null;
			}
		}

		internal void TestConnection() {
			Access.TestConnection();
		}

		private IDataAccess Access {
			get {
				if (access == null) {
					throw new ProviderException("The connection is not open.");
				}
				return access;
			}
		}

		/// <summary>
		/// Runs a statement (values of @name parameters in parameters).
		/// </summary>
		internal IResultSet ExecuteQuery(string sql, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = new SqlParser(sql);
			if (parser.GetFailedParseException() != null) {
				throw ProviderException.E(parser.GetFailedParseException());
			}
			IDataStatement statement = Access.CreateStatement(new SQLQuery(parser, (int)CommandType.Text));
			return Access.ExecuteQuery(statement, parameters, behavior);
		}

		public string GetCatalogName() {
			return "Email";
		}

		public string GetSchemaName() {
			return "Email";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			object value = properties.Get(pH.Ji(name));
			return value == null ? null : value.ToString();
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(pH.Ji(name), value);
		}

		public CatalogInfo[] GetCatalogs() {
			return Access.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Access.GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Access.GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access.GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return EmailADOFactory.OptionBuilder.GetConfigAsStringArray(option, null);
		}

		public void RegisterFunction(IFunction function) {
			CustomFunctions.E(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>
	/// The Email provider's data connection (its module: ProviderDescription.m).
	/// </summary>
	internal class EmailDataConnection : DataConnectionBase {
		public EmailDataConnection(Func<IDataConnection, DataAccessOptions, IDataAccess> module) : base(module) {
		}
	}

	/// <summary>
	/// The provider's description: its data source name (i) and its module (m), which builds the data-access chain.
	/// </summary>
	internal static class ProviderDescription {
		public const string i = "Email";
		public static readonly Func<IDataConnection, DataAccessOptions, IDataAccess> m = EmailADOFactory.CreateDataAccess;
	}

	/// <summary>
	/// The connection pool registry: the connection strings opened with UseConnectionPooling, with their builders.
	/// </summary>
	internal class ConnectionPoolRegistry {
		private static readonly ConnectionPoolRegistry instance = new ConnectionPoolRegistry();
		private readonly Dictionary<string, PoolEntry> entries = new Dictionary<string, PoolEntry>();

		public static ConnectionPoolRegistry l() {
			return instance;
		}

		public PoolEntry x(string connectionString) {
			lock (entries) {
				PoolEntry entry;
				return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder builder) {
			lock (entries) {
				entries[connectionString] = new PoolEntry { d = builder };
			}
		}

		public void ClearPool(string connectionString) {
			lock (entries) {
				entries.Remove(connectionString);
			}
		}

		public void ClearAll() {
			lock (entries) {
				entries.Clear();
			}
		}
	}

	/// <summary>
	/// A pool entry: the builder of its connection string.
	/// </summary>
	internal class PoolEntry {
		public DbConnectionStringBuilder d;
	}

	/// <summary>
	/// Reads a connection string's name=value entries one by one.
	/// </summary>
	internal class qI {
		private readonly List<qc> entries = new List<qc>();
		private int position;

		public qI(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			foreach (string key in builder.Keys) {
				entries.Add(new qc { r = key, P = Convert.ToString(builder[key]) });
			}
		}

		public qc E() {
			return position < entries.Count ? entries[position++] : null;
		}
	}

	/// <summary>
	/// A connection string entry: name (r) and value (P).
	/// </summary>
	internal class qc {
		public string r;
		public string P;
	}

	/// <summary>
	/// The provider's error.
	/// </summary>
	internal class ProviderException : DbException {
		public ProviderException(string message) : base(message) {
		}

		public ProviderException(string message, Exception inner) : base(message, inner) {
		}

		/// <summary>
		/// An error as the provider's DbException (one that is already a DbException stays as it is).
		/// </summary>
		public static DbException E(Exception ex) {
			DbException db = ex as DbException;
			return db ?? new ProviderException(ex.Message, ex);
		}
	}

	/// <summary>
	/// The custom functions registered for queries (EmailConnection.RegisterFunction).
	/// </summary>
	internal static class CustomFunctions {
		internal static readonly List<IFunction> Functions = new List<IFunction>();

		public static void E(IFunction function) {
			lock (Functions) {
				Functions.Add(function);
			}
		}
	}

	/// <summary>
	/// A development command's name=value pairs (EmailConnection.Config).
	/// </summary>
	internal class ConfigPairs {
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigPairs(string config) {
			qI reader = new qI(config ?? "");
			qc entry;
			while ((entry = reader.E()) != null) {
				Pairs.Add(new KeyValuePair<string, string>(entry.r, entry.P));
			}
		}
	}

	/// <summary>
	/// The token store factory a caller sets (EmailConnection.SetTokenStoreFactory).
	/// </summary>
	internal class TokenStoreFactoryHolder {
		internal readonly object Factory;

		public TokenStoreFactoryHolder(object factory) {
			Factory = factory;
		}
	}

	/// <summary>
	/// A schema definition: the schema names it lists and a schema's text.
	/// </summary>
	internal interface ISchemaSource {
		HjB<string> jW();
		string mP(string schema);
	}

	/// <summary>
	/// A schema definition object of the caller's, read through its ListSchemas and GetSchema methods.
	/// </summary>
	internal class SchemaDefinitionSource : ISchemaSource {
		private readonly object definition;

		public SchemaDefinitionSource(object definition) {
			this.definition = definition;
		}

		public HjB<string> jW() {
			HjB<string> names = new HjB<string>();
			IEnumerable listed = definition.GetType().GetMethod("ListSchemas").Invoke(definition, null) as IEnumerable;
			if (listed != null) {
				foreach (object name in listed) {
					names.Add(Convert.ToString(name));
				}
			}
			return names;
		}

		public string mP(string schema) {
			return (string)definition.GetType().GetMethod("GetSchema", new[] { typeof(string) }).Invoke(definition, new object[] { schema });
		}
	}

	/// <summary>
	/// The language of the provider's messages.
	/// </summary>
	internal static class Xj {
		internal static string Language = "en";

		public static void R(string language) {
			Language = language;
		}
	}

	/// <summary>
	/// The schema collection names.
	/// </summary>
	internal static class SchemaCollectionNames {
		public const string h = "MetaDataCollections";
	}

	/// <summary>
	/// A logger the data connection writes to.
	/// </summary>
	internal class ConnectionLogger {
	}

	/// <summary>
	/// A log file: lines appended with their level.
	/// </summary>
	internal class td {
		private readonly string path;

		private td(string path) {
			this.path = path;
		}

		public static td E(string path) {
			return new td(path);
		}

		public void J(int level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
		}
	}
}
