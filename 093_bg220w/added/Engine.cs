namespace EvdeFen.Sql {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.CData.SendGrid;
	using System.Data.Common;
	using System.Drawing.Design;
	using System.IO;

	using bg220w;

	/// <summary>
	/// The base of the provider's public connection: its connection string (connectionSettings), property map
	/// (connectionProperties), the data connection that runs statements (dataConnection), its events; Open runs the
	/// licence check (X) and opens the data connection; the schema collections come from the data connection.
	/// </summary>
	public abstract class Gp : ProviderCore.ConnectionBase {
		/// <summary>Fired when the provider writes a log message.</summary>
		public delegate void LogEventHandler(object sender, string message);

		internal string connectionSettings = "";
		internal DataConnection dataConnection;
		internal Hashtable connectionProperties = new Hashtable();
		internal LogEventHandler _logEventHandler;
		internal Delegate syncTransformSchemaEventHandler;
		internal Delegate syncTransformRowEventHandler;
		internal object customLogger;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract DataConnection DataConnection { get; }

		internal abstract void Initialize();

		/// <summary>Refuses a change that needs the connection closed.</summary>
		internal void CheckConnectionClosed() {
			if (State == ConnectionState.Open) {
				throw new InvalidOperationException("The connection is open; close it first.");
			}
		}

		/// <summary>The data connection (null before it is made).</summary>
		internal DataConnectionBase r() {
			return dataConnection;
		}

		/// <summary>Makes the connection's statements.</summary>
		internal CommandStatementFactory J() {
			return DataConnection.IZ();
		}

		internal si W(int commandType, string commandText) {
			return J().Fw(DataConnection, commandType, commandText);
		}

		/// <summary>The connection's licence check.</summary>
		internal void X() {
			SendGridConnection connection = this as SendGridConnection;
			if (connection != null) {
				connection.CheckValidLicense();
			}
		}

		/// <summary>
		/// Makes the data connection when there is none (SendGridConnection.Open has read the properties already and
		/// Initialize reads them again, so the undocumented ones, which it adds without looking, are taken out first),
		/// runs the licence check and opens it.
		/// </summary>
		public override void Open() {
			if (dataConnection == null) {
				foreach (KeyValuePair<string, string> pair in ((SendGridConnectionStringBuilder)ConnString).UndocumentedProperties) {
					connectionProperties.Remove(Tools.NormalizeKey(pair.Key));
				}
			}
			DataConnection connection = DataConnection;
			connection.Log(_logEventHandler);
			X();
			connection.Open();
			if (TextHelpers.CA(connection.GetConnectionProperty("UseConnectionPooling"), false)) {
				ConnectionPool.GetDefaultPool().Add(connectionSettings, ConnString);
			}
		}

		/// <summary>Closes the data connection; the next Open reads the connection string's properties again.</summary>
		public override void Close() {
			if (dataConnection != null) {
				dataConnection.Close();
				dataConnection = null;
			}
			connectionProperties = new Hashtable();
		}

		internal void Commit() {
			DataConnection.Chain.CommitTransaction();
		}

		internal void Rollback() {
			DataConnection.Chain.RollbackTransaction();
		}

		/// <summary>A configuration command (name=value pairs): each pair is set as a connection property.</summary>
		internal string ExecConfig(ConfigParser parser) {
			foreach (KeyValuePair<string, string> pair in parser.Pairs) {
				connectionProperties[Tools.NormalizeKey(pair.Key)] = pair.Value;
				if (dataConnection != null) {
					dataConnection.SetConnectionProperty(Tools.NormalizeKey(pair.Key), pair.Value);
				}
			}
			return "";
		}

		internal Hashtable GetLastResultInternal() {
			return dataConnection == null ? new Hashtable() : dataConnection.LastResult;
		}

		internal void TestConnectionInternal() {
			if (State != ConnectionState.Open) {
				Open();
			}
			dataConnection.TestConnection();
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables, Columns (restrictions: catalog, schema, table),
		/// Procedures and ProcedureParameters (restriction: the procedure).
		/// </summary>
		internal DataTable GetSchemaInternal(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable result = new DataTable(collection);
			if (Tools.EqualsIgnoreCase(collection, GetSchemaCollections.MetaDataCollections)) {
				result.Columns.Add("CollectionName");
				foreach (string name in new[] { "Tables", "Columns", "Procedures", Gs.T }) {
					result.Rows.Add(name);
				}
			} else if (Tools.EqualsIgnoreCase(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				foreach (TableInfo info in dataConnection.GetTables(null, null, table)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (Tools.EqualsIgnoreCase(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				result.Columns.Add("IS_KEY", typeof(bool));
				foreach (TableInfo info in dataConnection.GetTables(null, null, table)) {
					foreach (ColumnInfo column in dataConnection.GetColumns(null, null, info.GetTableName())) {
						result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), column.GetColumnName(), ((DbType)column.GetDataType()).ToString(), column.GetIsKey());
					}
				}
			} else if (Tools.EqualsIgnoreCase(collection, "Procedures")) {
				result.Columns.Add("PROCEDURE_CATALOG");
				result.Columns.Add("PROCEDURE_SCHEMA");
				result.Columns.Add("PROCEDURE_NAME");
				foreach (SpInfo info in dataConnection.GetProcedures(null, null, table)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName());
				}
			} else if (Tools.EqualsIgnoreCase(collection, Gs.T)) {
				result.Columns.Add("PARAMETER_NAME");
				result.Columns.Add("PROVIDER_TYPE", typeof(Type));
				result.Columns.Add("PARAMETER_MODE");
				string procedure = restrictions != null && restrictions.Length > 0 ? restrictions[restrictions.Length > 2 ? 2 : 0] : null;
				foreach (SpParameterInfo parameter in dataConnection.GetProcedureParameters(null, null, procedure)) {
					result.Rows.Add(parameter.GetParameterName(), typeof(string), parameter.GetParamType() == (int)ParameterDirection.Input ? "IN" : "OUT");
				}
			} else {
				throw new ArgumentException("The schema collection " + collection + " is not known.");
			}
			return result;
		}
	}

	/// <summary>
	/// The data connection of the public connection: the timeout, the options (DbConfig), transactions, the log
	/// receiver, the schema definitions given to it, and the properties it is given.
	/// </summary>
	internal class DataConnection : DataConnectionBase {
		private static TokenStoreAdapter tokenStore;
		private int isolationLevel;

		/// <summary>The most rows a result gives (-1: no limit).</summary>
		internal int RowLimit = -1;

		public DataConnection(string provider) : base(provider) {
		}

		internal static void SetTokenStore(TokenStoreAdapter store) {
			tokenStore = store;
		}

		internal bool IsOpen {
			get { return Q(); }
		}

		/// <summary>The Timeout property, in seconds (60 when not set).</summary>
		internal int GetConnectionTimeout() {
			return GetConnectionPropertyInt("Timeout", 60);
		}

		internal bool GetInfo(DbOptions option, bool defaultValue) {
			return DbConfig.Default.GetConfigAsBoolean(option, defaultValue);
		}

		internal void SetTransactionIsolationLevel(int level) {
			isolationLevel = level;
		}

		internal void BeginTransaction() {
			Chain.SetIsolationLevel(isolationLevel);
			Chain.BeginTransaction();
		}

		internal void Log(Gp.LogEventHandler handler) {
			Logger = handler;
		}

		internal void SetSchemaOverride(zA schemas) {
			SchemaOverride = schemas;
		}

		/// <summary>Takes the connection's properties (MaxRows sets the row limit).</summary>
		internal void SetConnectionProperties(Hashtable values) {
			foreach (DictionaryEntry entry in values) {
				SetConnectionProperty((string)entry.Key, Convert.ToString(entry.Value, System.Globalization.CultureInfo.InvariantCulture));
			}
			RowLimit = GetConnectionPropertyInt("MaxRows", -1);
		}
	}

	/// <summary>
	/// The SendGrid data connection.
	/// </summary>
	internal sealed class SendGridDataConnection : DataConnection {
		public SendGridDataConnection(string provider) : base(provider) {
		}
	}

	/// <summary>
	/// The runtime and OEM key checks: no key is installed here, so none is found (GetKey), none validates
	/// (CValidate refuses, Validate gives -1) and no key is an OEM key.
	/// </summary>
	internal static class RTK {
		public static string GetKey(int product, Type type, ref int daysLeft) {
			return null;
		}

		public static void CValidate(int product, Type type, string key, ref int daysLeft) {
			throw new LicenseException(type, null, string.IsNullOrEmpty(key) ? "No runtime license key is installed." : "The runtime license key is not valid.");
		}

		public static int Validate(int product, string key) {
			return -1;
		}

		public static bool IsOEMKey(string key) {
			return false;
		}
	}

	/// <summary>
	/// Text helpers of the connection.
	/// </summary>
	internal static class Tools {
		public static bool IsNullOrWhiteSpace(string text) {
			return string.IsNullOrWhiteSpace(text);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A property name as the connection keeps it (lower case).</summary>
		public static string NormalizeKey(string name) {
			return name == null ? null : name.Trim().ToLowerInvariant();
		}

		public static bool StartsWith(string text, string prefix, bool caseSensitive) {
			return text != null && text.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Reads a connection string's name=value entries one by one.
	/// </summary>
	internal sealed class ConnectionString {
		private readonly List<OConnectionStringArgument> arguments = new List<OConnectionStringArgument>();
		private int position;

		public ConnectionString(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			foreach (string key in builder.Keys) {
				arguments.Add(new OConnectionStringArgument { ArgName = key, ArgValue = Convert.ToString(builder[key], System.Globalization.CultureInfo.InvariantCulture) });
			}
		}

		public OConnectionStringArgument GetNextConnectionStringArgument() {
			return position < arguments.Count ? arguments[position++] : null;
		}
	}

	/// <summary>
	/// A connection string entry.
	/// </summary>
	internal sealed class OConnectionStringArgument {
		public string ArgName;
		public string ArgValue;
	}

	/// <summary>
	/// The provider's log files (GetLogger: the logger of a file) and their levels.
	/// </summary>
	internal static class Log {
		public enum LogLevel {
			Error,
			Info,
			Debug
		}

		public static LogWriter GetLogger(string path) {
			return new LogWriter(path);
		}
	}

	/// <summary>
	/// Appends lines with their level to a log file.
	/// </summary>
	internal sealed class LogWriter {
		private readonly string path;

		public LogWriter(string path) {
			this.path = path;
		}

		public void Log(Log.LogLevel level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + " [" + level + "] " + message + Environment.NewLine);
		}
	}

	/// <summary>
	/// The language of the provider's messages.
	/// </summary>
	internal static class SR {
		internal static string Language = "en";

		public static void TransSub(string language) {
			Language = language;
		}
	}

	/// <summary>
	/// The provider's name and the service's address.
	/// </summary>
	internal static class Constants {
		public const string PROVIDER_NAME = XXO.X;
		public const string DEFAULT_URL = "https://api.sendgrid.com/v3/";
	}

	/// <summary>
	/// The connection strings opened with UseConnectionPooling, with their settings.
	/// </summary>
	internal sealed class ConnectionPool {
		private static readonly ConnectionPool pool = new ConnectionPool();
		private readonly Dictionary<string, PooledSetting> settings = new Dictionary<string, PooledSetting>();

		public static ConnectionPool GetDefaultPool() {
			return pool;
		}

		public PooledSetting GetConnectionSetting(string connectionString) {
			lock (settings) {
				PooledSetting setting;
				return connectionString != null && settings.TryGetValue(connectionString, out setting) ? setting : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder builder) {
			lock (settings) {
				settings[connectionString ?? ""] = new PooledSetting { ConnectionSettings = builder };
			}
		}

		public void ClearPool(string connectionString) {
			lock (settings) {
				settings.Remove(connectionString ?? "");
			}
		}

		public void ClearAll() {
			lock (settings) {
				settings.Clear();
			}
		}
	}

	/// <summary>
	/// A pooled connection string's settings.
	/// </summary>
	internal sealed class PooledSetting {
		public DbConnectionStringBuilder ConnectionSettings;
	}

	/// <summary>
	/// Turns an error into the provider's DbException (one that is stays as it is).
	/// </summary>
	internal static class SEHelper {
		public static Exception TraceAndTranslate(Exception error) {
			return DbExceptionFactory.y(error);
		}
	}

	/// <summary>
	/// A configuration command's name=value pairs.
	/// </summary>
	internal sealed class ConfigParser {
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigParser(string config) {
			ConnectionString reader = new ConnectionString(config ?? "");
			OConnectionStringArgument argument;
			while ((argument = reader.GetNextConnectionStringArgument()) != null) {
				Pairs.Add(new KeyValuePair<string, string>(argument.ArgName, argument.ArgValue));
			}
		}
	}

	/// <summary>
	/// A caller's schema definition object of any type, read through its ListSchemas and GetSchema methods.
	/// </summary>
	internal sealed class UntypedSchemaDefinitionAdapter : zA {
		private readonly object definition;

		public UntypedSchemaDefinitionAdapter(object definition) {
			this.definition = definition;
		}

		public pKY<string> BH() {
			pKY<string> names = new pKY<string>();
			IEnumerable listed = definition.GetType().GetMethod("ListSchemas").Invoke(definition, null) as IEnumerable;
			if (listed != null) {
				foreach (object name in listed) {
					names.Add(Convert.ToString(name, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			return names;
		}

		public string ox(string name) {
			return (string)definition.GetType().GetMethod("GetSchema", new[] { typeof(string) }).Invoke(definition, new object[] { name });
		}
	}

	/// <summary>
	/// The token store factory a caller sets (SendGridConnection.SetTokenStoreFactory).
	/// </summary>
	internal sealed class TokenStoreAdapter {
		internal readonly object Factory;

		public TokenStoreAdapter(object factory) {
			Factory = factory;
		}
	}

	/// <summary>
	/// The schema collection names.
	/// </summary>
	internal static class GetSchemaCollections {
		public const string MetaDataCollections = "MetaDataCollections";
	}

	/// <summary>
	/// The base of the About property's editor: the value stays as it is.
	/// </summary>
	public abstract class AboutConnectionTypeEditor : UITypeEditor {
		protected object TryEditValue(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}

	/// <summary>
	/// The custom SQL functions registered with the provider.
	/// </summary>
	internal static class FunctionManager {
		internal static readonly List<IFunction> Functions = new List<IFunction>();

		public static void add(IFunction function) {
			lock (Functions) {
				Functions.Add(function);
			}
		}
	}

	/// <summary>
	/// The provider's options (none set: each caller's default applies).
	/// </summary>
	internal static class DbConfig {
		public static readonly DbOptionBuilder Default = new DbOptionBuilder();
	}

	/// <summary>
	/// Statement helpers of the engine that the part's command calls (the engine does not hold this class yet;
	/// part 060 holds the same member): the parameters a statement names.
	/// </summary>
	internal static class SqlUtilities {
		/// <summary>Adds the statement's parameters (name as written, the value bound to it), in the order they stand.</summary>
		public static void CollectParameters(SqlStatement statement, List<QueryParameter> parameters) {
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				object value = parameter.IsEvaluatable() ? parameter.GetParameterValue() : null;
				parameters.Add(new QueryParameter(parameter.GetParameterName(), (int)TV.f(value == null ? null : value.GetType()), value));
			}
		}
	}
}
