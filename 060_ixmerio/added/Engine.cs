namespace ProviderEngine {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.CData.AuthorizeNet;
	using System.Data.Common;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public connection: its connection string (connectionStringValue), its properties,
	/// the data connection that runs statements, its events; it opens behind the connection's licence check.
	/// </summary>
	public abstract class CoreConnection : ixmerio.ConnectionBase {
		public delegate void LogEventHandler(object sender, string message);

		internal string connectionStringValue = "";
		internal DataConnectionBase dataConnection;
		internal PropertyMap properties = new PropertyMap();
		internal LogEventHandler logHandler;
		internal SyncTransformEventHandler syncTransformSchemaHandler;
		internal SyncTransformEventHandler syncTransformRowHandler;
		internal object log;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract DataConnectionBase DataConnection { get; }

		internal abstract void Initialize();

		internal override DataConnectionBase Entity {
			get { return DataConnection; }
		}

		internal CData.Core.DatabaseConnection GetDbEntity() {
			return dataConnection;
		}

		internal CData.Core.IDatabaseDriver GetProvider() {
			return ProviderInfo.Descriptor;
		}

		internal System.Data.CData.AuthorizeNet.IDataStatement Create(int commandType, string commandText) {
			return GetProvider().CreateStatement(DataConnection, commandType, commandText);
		}

		/// <summary>Makes the data connection a statement needs (its properties read) when there is none yet.</summary>
		internal void FillDTX() {
			if (dataConnection == null) {
				Initialize();
			}
		}

		/// <summary>Refuses a change while the connection is open.</summary>
		internal void EnsureClosed() {
			if (State == ConnectionState.Open) {
				throw ixmerio.ProviderMessages.F(200);
			}
		}

		/// <summary>
		/// Reads the properties, runs the connection's licence check, then opens the data connection (kept in the
		/// pool when UseConnectionPooling is set).
		/// </summary>
		public override void Open() {
			DataConnectionBase connection = DataConnection;
			AuthorizeNetConnection authorizeNet = this as AuthorizeNetConnection;
			if (authorizeNet != null) {
				authorizeNet.CheckLicense();
			}
			connection.Open();
			if (ixmerio.ValueHelpers.ak(connection.GetConnectionProperty("useconnectionpooling"), false)) {
				ConnectionPoolManager.GetInstance().Add(connectionStringValue, ConnString);
			}
		}

		public override void Close() {
			if (dataConnection != null) {
				dataConnection.Close();
			}
		}

		internal void TestConnect() {
			if (State != ConnectionState.Open) {
				throw ixmerio.ProviderMessages.c(500, "A connection must be opened before it can be tested.");
			}
			dataConnection.TestConnection();
		}

		internal Hashtable GetLastMetaInfo() {
			return dataConnection == null ? new Hashtable() : dataConnection.LastResult;
		}

		/// <summary>A configuration command (name=value pairs): each pair is set as a connection property.</summary>
		internal string Handle(ConfigStatement statement) {
			foreach (KeyValuePair<string, string> pair in statement.Pairs) {
				properties.Set(StringUtil.NormalizeKey(pair.Key), pair.Value);
				if (dataConnection != null) {
					dataConnection.SetConnectionProperty(pair.Key, pair.Value);
				}
			}
			return "";
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables, Columns (restrictions: catalog, schema, table),
		/// Procedures and ProcedureParameters (restrictions: the procedure, or catalog, schema, procedure).
		/// </summary>
		internal DataTable GetSchemaInternal(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			string name = restrictions == null || restrictions.Length == 0 ? null : restrictions[restrictions.Length > 2 ? 2 : 0];
			DataTable result = new DataTable(collection);
			if (StringUtil.EqualsIgnoreCase(collection, SchemaCollections.MetaDataCollections)) {
				result.Columns.Add("CollectionName");
				foreach (string known in new[] { "Tables", "Columns", "Procedures", "ProcedureParameters" }) {
					result.Rows.Add(known);
				}
			} else if (StringUtil.EqualsIgnoreCase(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				result.Columns.Add("DESCRIPTION");
				foreach (TableInfo info in dataConnection.GetTables(null, null, name)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType(), info.GetRemark());
				}
			} else if (StringUtil.EqualsIgnoreCase(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				result.Columns.Add("IS_KEY", typeof(bool));
				foreach (TableInfo info in dataConnection.GetTables(null, null, name)) {
					foreach (ColumnInfo column in dataConnection.GetColumns(null, null, info.GetTableName())) {
						result.Rows.Add(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(), ((DbType)column.GetDataType()).ToString(), column.GetIsKey());
					}
				}
			} else if (StringUtil.EqualsIgnoreCase(collection, "Procedures")) {
				result.Columns.Add("SPECIFIC_CATALOG");
				result.Columns.Add("SPECIFIC_SCHEMA");
				result.Columns.Add("SPECIFIC_NAME");
				result.Columns.Add("DESCRIPTION");
				foreach (SpInfo info in dataConnection.GetProcedures(null, null, name)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName(), info.GetDescription());
				}
			} else if (StringUtil.EqualsIgnoreCase(collection, CData.Utilities.SchemaNames.ProcedureParameters)) {
				result.Columns.Add("SPECIFIC_NAME");
				result.Columns.Add("PARAMETER_NAME");
				result.Columns.Add("PROVIDER_TYPE", typeof(Type));
				result.Columns.Add("PARAMETER_MODE");
				foreach (SpParameterInfo parameter in dataConnection.GetProcedureParameters(null, null, name)) {
					result.Rows.Add(parameter.GetProcedureName(), parameter.GetParameterName(), CData.Core.TypeCodes.GetType((DbType)parameter.GetDataType()), "IN");
				}
			} else {
				throw ixmerio.ProviderMessages.c(500, ixmerio.fD.q("The requested collection ({0}) is not defined.", new object[] { collection }));
			}
			return result;
		}
	}

	/// <summary>
	/// The connection's properties by normalized name.
	/// </summary>
	internal sealed class PropertyMap : KeyValueMap<string, object> {
		public void Set(string key, object value) {
			Put(key, value);
		}
	}

	/// <summary>
	/// The data connection as the public connection uses it: its properties from the connection string, opening
	/// and closing its data-access chain, transactions, its log listener and schema definition.
	/// </summary>
	internal abstract class DataConnectionBase : ixmerio.ProviderDataConnection {
		private bool open;

		protected DataConnectionBase(CData.Core.IDatabaseDriver descriptor) : base(descriptor) {
		}

		/// <summary>The provider signs in with its login id and transaction key: it asks no token store.</summary>
		internal static void SetTokenStoreFactory(TokenStoreFactoryAdapter factory) {
		}

		internal void Initialize(PropertyMap values) {
			properties = new KeyValueMap<string, object>();
			foreach (KeyValuePair<string, object> pair in values) {
				properties.Put(StringUtil.NormalizeKey(pair.Key), pair.Value);
			}
		}

		internal bool IsOpen() {
			return open;
		}

		internal void Open() {
			Access.Connect();
			open = true;
		}

		internal void Close() {
			if (open) {
				Access.Disconnect();
				Drop();
				open = false;
			}
		}

		internal void TestConnection() {
			Access.TestConnection();
		}

		internal bool GetConfigAsBool(DbOptions option, bool defaultValue) {
			return ixmerio.YmJ.O.GetConfigAsBoolean(option, defaultValue);
		}

		internal int GetIntProperty(string name, int defaultValue) {
			return ixmerio.ValueHelpers.aN(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>The Timeout property, in seconds.</summary>
		internal int GetTimeout() {
			return GetIntProperty("timeout", 0);
		}

		internal void SetIsolationLevel(int level) {
			Access.SetIsolationLevel(level);
		}

		internal void BeginTransaction() {
			Access.BeginTransaction();
		}

		internal void CommitTransaction() {
			Access.CommitTransaction();
		}

		internal void RollbackTransaction() {
			Access.RollbackTransaction();
		}

		/// <summary>The data connection writes no log entries, so it tells no listener.</summary>
		internal void SetLogListener(object listener) {
		}

		internal void SetSchemaDefinition(ixmerio.ITableDefinitionSource definition) {
			schemaDefinition = definition;
		}
	}

	/// <summary>
	/// The provider's name and the driver its statements are made with.
	/// </summary>
	internal static class ProviderInfo {
		public static readonly string ServerName = ixmerio.ProductInfo.DataSourceName;
		public static readonly CData.Core.IDatabaseDriver Descriptor = CData.Core.Drivers.Builtin.AuthorizeNet;
	}

	/// <summary>
	/// Text helpers of the connection: names compared without case, property names normalized (lower case).
	/// </summary>
	internal static class StringUtil {
		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string NormalizeKey(string key) {
			return key == null ? null : key.Trim().ToLowerInvariant();
		}

		public static bool StartsWith(string value, string prefix, bool caseSensitive) {
			return value != null && value.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// A name and value of a connection string.
	/// </summary>
	internal sealed class ConnectionStringPair {
		public readonly string Name;
		public readonly string Value;

		public ConnectionStringPair(string name, string value) {
			Name = name;
			Value = value;
		}
	}

	/// <summary>
	/// Reads a connection string's pairs one by one (NextPair; null after the last).
	/// </summary>
	internal sealed class ConnectionStringParser {
		private readonly List<ConnectionStringPair> pairs = new List<ConnectionStringPair>();
		private int index;

		public ConnectionStringParser(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			foreach (string key in builder.Keys) {
				pairs.Add(new ConnectionStringPair(key, Convert.ToString(builder[key])));
			}
		}

		public ConnectionStringPair NextPair() {
			return index < pairs.Count ? pairs[index++] : null;
		}
	}

	/// <summary>
	/// The provider's licence checks. No licence file, runtime key (RTK) or OEM key of the maker comes with the
	/// project, so none passes: no key is accepted and none is made.
	/// </summary>
	internal static class LicenseChecker {
		internal const string Refused = "The provider's licence could not be validated: no valid runtime key (RTK) or OEM key was given.";

		/// <summary>Whether an OEM key is valid: none is.</summary>
		public static bool IsValidOemKey(string key) {
			return false;
		}

		/// <summary>Validates a runtime key for the product (daysLeft stays as it is); every key is refused.</summary>
		public static void Validate(int product, Type type, string rtk, ref int daysLeft) {
			throw new System.ComponentModel.LicenseException(type, null, Refused);
		}

		/// <summary>The runtime key derived from an installed development licence: there is none, so no key.</summary>
		public static string GetRuntimeLicense(int product, Type type, ref int daysLeft) {
			return null;
		}

		/// <summary>Checks a runtime key: 0 when valid; every key gives 1.</summary>
		public static int CheckRuntimeLicense(int product, string rtk) {
			return 1;
		}
	}

	/// <summary>
	/// The licence context the connection validates in at run time (it holds no saved keys).
	/// </summary>
	internal sealed class RuntimeLicenseContext : System.ComponentModel.LicenseContext {
	}

	/// <summary>
	/// Appends lines to a log file.
	/// </summary>
	internal sealed class LogWriter {
		private readonly string path;

		private LogWriter(string path) {
			this.path = path;
		}

		public static LogWriter Open(string path) {
			return new LogWriter(path);
		}

		public void Write(int level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("o") + " [" + level + "] " + message + Environment.NewLine);
		}
	}

	/// <summary>
	/// The settings of a pooled connection string.
	/// </summary>
	internal sealed class PooledEntry {
		public readonly DbConnectionStringBuilder Settings;

		public PooledEntry(DbConnectionStringBuilder settings) {
			Settings = settings;
		}
	}

	/// <summary>
	/// The pool: the settings of the connection strings opened with UseConnectionPooling, by connection string.
	/// </summary>
	internal sealed class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
		private readonly Dictionary<string, PooledEntry> entries = new Dictionary<string, PooledEntry>();

		public static ConnectionPoolManager GetInstance() {
			return instance;
		}

		public PooledEntry Find(string connectionString) {
			lock (entries) {
				PooledEntry entry;
				return entries.TryGetValue(connectionString ?? "", out entry) ? entry : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder settings) {
			lock (entries) {
				entries[connectionString ?? ""] = new PooledEntry(settings);
			}
		}

		public void ClearPool(string connectionString) {
			lock (entries) {
				entries.Remove(connectionString ?? "");
			}
		}

		public void ClearAll() {
			lock (entries) {
				entries.Clear();
			}
		}
	}

	/// <summary>
	/// The language the provider's messages are given in.
	/// </summary>
	internal static class Localization {
		public static void SetLanguage(string language) {
			ixmerio.MessageLanguage.language = language;
		}
	}

	/// <summary>
	/// Wraps an error as the provider's (AuthorizeNetException, code 500).
	/// </summary>
	internal sealed class ExceptionHelper : ixmerio.ProviderMessages {
		public static Exception Wrap(Exception error) {
			return T(error);
		}
	}

	/// <summary>
	/// The schema collection names of the connection's GetSchema.
	/// </summary>
	internal static class SchemaCollections {
		public const string MetaDataCollections = "MetaDataCollections";
	}

	/// <summary>
	/// The SQL functions registered for the provider's connections.
	/// </summary>
	internal static class FunctionRegistry {
		private static readonly List<IFunction> functions = new List<IFunction>();

		public static void Register(IFunction function) {
			lock (functions) {
				functions.Add(function);
			}
		}
	}

	/// <summary>
	/// A configuration command: its name=value pairs (separated by ;).
	/// </summary>
	internal sealed class ConfigStatement {
		public readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigStatement(string config) {
			ConnectionStringParser parser = new ConnectionStringParser(config ?? "");
			ConnectionStringPair pair;
			while ((pair = parser.NextPair()) != null) {
				Pairs.Add(new KeyValuePair<string, string>(pair.Name, pair.Value));
			}
		}
	}

	/// <summary>
	/// A token store factory given to the connections (the provider signs in with its login id and transaction key,
	/// so nothing asks it for tokens).
	/// </summary>
	internal sealed class TokenStoreFactoryAdapter {
		public TokenStoreFactoryAdapter(object factory) {
		}
	}

	/// <summary>
	/// A schema definition given to the connection, as the data connection reads table definitions.
	/// </summary>
	internal sealed class SchemaDefinitionAdapter : ixmerio.SchemaDefinitionWrapper {
		public SchemaDefinitionAdapter(ISchemaDefinition definition) : base(definition) {
		}
	}

	/// <summary>
	/// Any object with ListSchemas() and GetSchema(string) as a schema definition of the connection.
	/// </summary>
	internal sealed class ReflectionSchemaProvider : ixmerio.ITableDefinitionSource {
		private readonly object source;

		public ReflectionSchemaProvider(object source) {
			this.source = source;
		}

		public ixmerio.nBB<string> Yf() {
			ixmerio.nBB<string> names = new ixmerio.nBB<string>();
			IEnumerable listed = source.GetType().GetMethod("ListSchemas", Type.EmptyTypes).Invoke(source, null) as IEnumerable;
			if (listed != null) {
				foreach (object name in listed) {
					names.Add(Convert.ToString(name));
				}
			}
			return names;
		}

		public string OX(string name) {
			return source.GetType().GetMethod("GetSchema", new[] { typeof(string) }).Invoke(source, new object[] { name }) as string;
		}
	}

	/// <summary>
	/// The provider's options (YmJ.O).
	/// </summary>
	internal static class ProviderConfig {
		public static string GetConfigAsString(DbOptions option, string defaultValue) {
			return ixmerio.YmJ.O.GetConfigAsString(option, defaultValue);
		}
	}
}

namespace System.Data.CData.AuthorizeNet {
	using System;
	using System.Data.Common;

	using EvdeFen.Sql;

	/// <summary>
	/// A source of table definitions given to a connection: the names of its definitions and each one's text.
	/// </summary>
	public interface ISchemaDefinition {
		ixmerio.nBB<string> ListSchemas();

		string GetSchema(string name);
	}

	/// <summary>
	/// Tells of a schema or a value being transformed.
	/// </summary>
	public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);

	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

	public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);

	/// <summary>
	/// Formats the provider's messages (through its message table, ProviderMessages).
	/// </summary>
	internal sealed class SR : ixmerio.ProviderMessages {
		public static string Format(string format, params object[] args) {
			return y(format, args);
		}
	}

	/// <summary>
	/// The data connection of an Authorize.Net connection.
	/// </summary>
	internal sealed class AuthorizeNetDataConnection : ProviderEngine.DataConnectionBase {
		public AuthorizeNetDataConnection(global::CData.Core.IDatabaseDriver descriptor) : base(descriptor) {
		}
	}

	/// <summary>
	/// A command's statement as the command runs it: prepared, run through a data-access chain with the
	/// command's parameters, cancelled and closed.
	/// </summary>
	internal interface IDataStatement {
		void SetTimeout(int timeout);

		void SetOutputBehavior(int behavior);

		SqlTable GetSqlInfo();

		SqlParser GetCommandInfo();

		void SetCommandInfo(SqlParser parser);

		global::CData.Core.DatabaseConnection GetEntity();

		void SetEntity(global::CData.Core.DatabaseConnection entity);

		int GetRequiredMask();

		IDataAccess GetRootDataAccess();

		void SetNext(IDataAccess access);

		void SetupEvents();

		bool RequiresCursor();

		IResultSet GetResultSet();

		void Prepare();

		IResultSet ExecuteDataAccess(QueryParameterCollection parameters);

		void Cancel();

		void Close();
	}
}
