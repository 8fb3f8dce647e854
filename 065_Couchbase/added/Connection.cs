/*
 * Holds the connection side of the provider. The public connection's Open builds the data
 * connection through Initialize, attaches the log handler, runs the licence check for the
 * provider's own connection type, and registers the raw connection string with the pool manager
 * when UseConnectionPooling is set; only then does it open the data connection. The data
 * connection keeps its properties in a case-insensitive map that falls back to defaults read once
 * from the property catalog. It builds its data-access chain the first time Access is read, and
 * metadata, schema collections and transactions all go through that chain. Connection strings are
 * read by a quote-aware parser and written back by a matching writer, and Config text is split
 * into settings and questions.
 */
namespace Couchbase.Provider {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using EvdeFen.Sql;

	/// <summary>The names the provider goes by.</summary>
	internal static class ProviderConstants {
		public const string ProviderName = "Couchbase";
		public const string DataSourceName = "Couchbase";
	}

	/// <summary>The connection properties a connection is opened with (keys normalized: lower case, no spaces).</summary>
	internal sealed class ConnectionProperties {
		/// <summary>
		/// Keys compare case-insensitively, so setting "Timeout" after "timeout" replaces the
		/// earlier value instead of adding a second entry, and the later Set of a key always wins.
		/// </summary>
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public void Set(string key, object value) {
			values[key] = value;
		}

		public bool ContainsKey(string key) {
			return values.ContainsKey(key);
		}

		/// <summary>
		/// Exposes the live dictionary as a sequence; SetProperties on the data connection walks it
		/// to copy each value across.
		/// </summary>
		internal IEnumerable<KeyValuePair<string, object>> Entries {
			get { return values; }
		}
	}

	/// <summary>
	/// The provider's data connection (the engine's IDataConnection): its properties (defaults from the property
	/// catalog), its data-access chain (ProviderSetup.CreateDataAccess), the metadata it has read (fR), its session
	/// (temporary tables, transaction state) and logger.
	/// </summary>
	internal abstract class NativeConnection : IDataConnection, DataSession {
		/// <summary>
		/// Built once per process, the first time the class is used, and shared by every
		/// connection; GetConnectionProperty falls back to it only for keys this connection has not
		/// set.
		/// </summary>
		private static readonly Dictionary<string, string> Defaults = ReadDefaults();
		private static TokenStoreFactoryAdapter tokenStoreFactory;
		/// <summary>
		/// Values set on this connection under their normalized names. A key stored with a null
		/// value still hides its default, because TryGetValue finds the key and
		/// GetConnectionProperty returns the null.
		/// </summary>
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly MetadataCatalog catalog = new MetadataCatalog();
		private readonly StateStore session = new StateStore();
		/// <summary>
		/// The session's temporary-table rows: InsertTemporary in the base access layer stores rows
		/// here, and Request in that layer takes batches back from it.
		/// </summary>
		private readonly ResultTarget temporaryTables = new ResultTarget();
		private readonly DataTypeMapper typeMapper = new DataTypeMapper();
		private readonly string providerName;
		private IDataAccess access;
		private ILogger logger;
		private System.Data.CData.Couchbase.ConnectionLogHandler logTarget;
		private SchemaDefinitionBase schemaDefinition;
		private bool open;

		public int TrialRowsLimit = -1;

		protected NativeConnection(string providerName) {
			this.providerName = providerName;
		}

		/// <summary>
		/// The catalog's metadata is a flat string array, read in groups of 19 entries: entry i is
		/// the property name, normalized like every lookup key, and entry i + 3 is its default. The
		/// test i + 3 &lt; Length skips a trailing group too short to hold a default, so for a
		/// length of 40 only i = 0 and i = 19 are read.
		/// </summary>
		private static Dictionary<string, string> ReadDefaults() {
			Dictionary<string, string> defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string[] metadata = new PropertyCatalog().GetPropertyMetadata();
			for (int i = 0; i + 3 < metadata.Length; i += 19) {
				defaults[StringUtils.NormalizeKey(metadata[i])] = metadata[i + 3];
			}
			return defaults;
		}

		/// <summary>
		/// Static, so the factory set here applies to every connection in the process, and the last
		/// call wins.
		/// </summary>
		public static void SetTokenStoreFactory(TokenStoreFactoryAdapter factory) {
			tokenStoreFactory = factory;
		}

		/// <summary>The data-access chain (made when the connection opens).</summary>
		internal IDataAccess Access {
			get {
				// The chain is built on first read, not in the constructor, so properties set
				// before Open are the ones it is created with; after that the same chain is
				// reused.
				if (access == null) {
					access = ProviderSetup.CreateDataAccess(this, DataAccessOptions.None);
				}
				return access;
			}
		}

		public void SetProperties(ConnectionProperties values) {
			foreach (KeyValuePair<string, object> entry in values.Entries) {
				// Null stays null, so the key still overrides its default. Other values become
				// text in the invariant culture, so 1.5 is stored as "1.5" whatever the thread's
				// culture.
				properties[StringUtils.NormalizeKey(entry.Key)] = entry.Value == null ? null : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
			}
		}

		public string GetConnectionProperty(string name) {
			// The name goes through the same NormalizeKey as every stored key, so both sides of
			// the lookup agree; when neither this connection nor the defaults hold the key, the
			// result is null.
			string key = StringUtils.NormalizeKey(name);
			string value;
			if (properties.TryGetValue(key, out value)) {
				return value;
			}
			return Defaults.TryGetValue(key, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			properties[StringUtils.NormalizeKey(name)] = value;
		}

		/// <summary>Sets a property (value first).</summary>
		public void SetProperty(string value, string name) {
			SetConnectionProperty(name, value);
		}

		public int GetIntConnectionProperty(string name, int defaultValue) {
			return StringUtils.ns(GetConnectionProperty(name), defaultValue);
		}

		public ItemList<string> ListConnectionPropertyNames() {
			// The set names and the default names are merged with a case-insensitive comparison,
			// so a name present in both lists appears once.
			return new ItemList<string>(properties.Keys.Union(Defaults.Keys, StringComparer.OrdinalIgnoreCase));
		}

		public bool GetBooleanOption(DbOptions option, bool defaultValue) {
			return ProviderSetup.optionBuilder.GetConfigAsBoolean(option, defaultValue);
		}

		public object GetDbOption(DbOptions option) {
			return ProviderSetup.optionBuilder.GetConfigAsObject(option);
		}

		public string GetCatalogName() {
			// The catalog name is fixed; GetCatalogs and GetSchemas in the base access layer
			// report it as the only catalog.
			return "EvdeFen";
		}

		public string GetSchemaName() {
			// The schema name is the provider name given to the constructor.
			return providerName;
		}

		public int GetConnectionTimeout() {
			return GetIntConnectionProperty("Timeout", 60);
		}

		/// <summary>The folder of the schema files (Location, with environment variables expanded).</summary>
		public string GetLocation() {
			string location = GetConnectionProperty("Location");
			// The value comes back unchanged when StringUtils.Oj holds for it; otherwise
			// environment variables in it, such as %APPDATA%, are expanded.
			return StringUtils.Oj(location) ? location : Environment.ExpandEnvironmentVariables(location);
		}

		public bool IsOpen() {
			return open;
		}

		public void Open() {
			// Connect runs first; if it throws, the flag stays false and IsOpen keeps reporting a
			// closed connection.
			Access.Connect();
			open = true;
		}

		public void Close() {
			// Disconnect is skipped when the chain was never built, so closing an unopened
			// connection creates no chain through Access; the flag is cleared either way.
			if (access != null && open) {
				access.Disconnect();
			}
			open = false;
		}

		public void TestConnection() {
			// This and the transaction calls below go through Access, so calling any of them
			// before Open still builds the chain.
			Access.TestConnection();
		}

		public void SetIsolationLevel(int level) {
			Access.SetIsolationLevel(level);
		}

		public void BeginTransaction() {
			Access.BeginTransaction();
		}

		public void CommitTransaction() {
			Access.CommitTransaction();
		}

		public void RollbackTransaction() {
			Access.RollbackTransaction();
		}

		/// <summary>The handler the log's messages also go to (null: none).</summary>
		public void SetLogTarget(System.Data.CData.Couchbase.ConnectionLogHandler target) {
			logTarget = target;
		}

		public void SetSchemaDefinition(SchemaDefinitionBase definition) {
			schemaDefinition = definition;
		}

		public StateStore GetSessionStore() {
			return session;
		}

		public ResultTarget Eu() {
			return temporaryTables;
		}

		public MetadataCatalog fR() {
			return catalog;
		}

		public DataTypeMapper fI() {
			return typeMapper;
		}

		/// <summary>The name the provider gives itself to the cluster.</summary>
		public string fe() {
			return "EvdeFen ADO.NET Provider for Couchbase";
		}

		public ILogger GetLogger() {
			if (logger == null) {
				// Built on first use from Logfile and Verbosity (1 as the fallback) as they stand
				// at that moment, so later changes to those properties do not reach it. The
				// callback reads logTarget each time a message is written, so a handler set after
				// the logger exists still receives messages.
				logger = new ConnectionLogger(GetConnectionProperty("Logfile"), GetIntConnectionProperty("Verbosity", 1), message => {
					if (logTarget != null) {
						logTarget(this, message);
					}
				});
			}
			return logger;
		}

		/// <summary>The columns of each table a statement reads or writes (by name in lower case; temporary tables left out).</summary>
		public KeyedDictionary<string, TableInfo2> EO(SqlStatement statement) {
			// Tables are keyed by their lower-case name, so a table met twice (a self-join, or
			// once in each branch of a UNION) is looked up once. Temporary and cache tables are
			// skipped and never asked for columns. Each remaining table's columns are read under
			// the fixed catalog and the provider's schema, whatever catalog or schema the
			// statement named.
			KeyedDictionary<string, TableInfo2> tables = new KeyedDictionary<string, TableInfo2>();
			foreach (SqlTable table in TablesOf(statement)) {
				string key = table.GetName().ToLowerInvariant();
				if (tables.ContainsKey(key) || SqlUtilities.IsTempTable(table.GetName()) || SqlUtilities.IsCacheTable(table.GetName())) {
					continue;
				}
				tables.L(key, new TableInfo2(GetColumns(GetCatalogName(), GetSchemaName(), table.GetName())));
			}
			return tables;
		}

		/// <summary>
		/// Walks the statement recursively. A UNION yields its left branch's tables, then its
		/// right's. A derived table yields the tables of its inner query instead of itself, and
		/// nested joins and table-valued functions yield nothing. An INSERT with a SELECT adds that
		/// SELECT's tables after the statement's own. A null statement yields nothing, which ends a
		/// branch with no side.
		/// </summary>
		private static IEnumerable<SqlTable> TablesOf(SqlStatement statement) {
			if (statement == null) {
				yield break;
			}
			if (statement is SqlSelectUnionStatement) {
				foreach (SqlTable table in TablesOf(((SqlSelectUnionStatement)statement).GetLeft()).Concat(TablesOf(((SqlSelectUnionStatement)statement).GetRight()))) {
					yield return table;
				}
				yield break;
			}
			foreach (SqlTable table in statement.GetTables()) {
				if (table.GetQuery() != null) {
					foreach (SqlTable inner in TablesOf(table.GetQuery())) {
						yield return inner;
					}
				} else if (table.GetNestedJoin() == null && !table.IsFunctionValueTable()) {
					yield return table;
				}
			}
			if (statement is SqlXsertStatement && ((SqlXsertStatement)statement).GetSelect() != null) {
				foreach (SqlTable table in TablesOf(((SqlXsertStatement)statement).GetSelect())) {
					yield return table;
				}
			}
		}

		public CatalogInfo[] GetCatalogs() {
			return Access.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalogName) {
			return Access.GetSchemas(catalogName);
		}

		public TableInfo[] GetTables(string catalogName, string schema, string table) {
			// Null types means every table type is returned; GetViews below asks for VIEW only.
			return Access.GetTables(catalogName, schema, table, null);
		}

		public TableInfo[] GetViews(string catalogName, string schema, string view) {
			return Access.GetTables(catalogName, schema, view, new[] { "VIEW" });
		}

		public ColumnInfo[] GetColumns(string catalogName, string schema, string table) {
			// Cast because the three-argument GetColumns is declared on ProxyIDataAccess; if the
			// chain's head is not one, the cast throws InvalidCastException.
			return ((ProxyIDataAccess)Access).GetColumns(catalogName, schema, table);
		}

		public SpInfo[] GetProcedures(string catalogName, string schema, string procedure) {
			return Access.GetProcedures(catalogName, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalogName, string schema, string procedure) {
			return Access.GetProcedureParameters(catalogName, schema, procedure);
		}

		public void RegisterFunction(IFunction function) {
			FunctionRegistry.Register(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			// A new resolver on each call; the statement is not looked at.
			return new FunctionResolver();
		}
	}

	/// <summary>The data connection of one session of the provider.</summary>
	internal sealed class SessionConnection : NativeConnection {
		public SessionConnection(string providerName) : base(providerName) {
		}
	}

	/// <summary>
	/// The connection's log: the messages of the verbosity asked for (Verbosity) go to the Logfile (one a line) and to
	/// the connection's log handler.
	/// </summary>
	internal sealed class ConnectionLogger : ILogger {
		private readonly string file;
		private readonly int verbosity;
		private readonly Action<string> handler;

		public ConnectionLogger(string file, int verbosity, Action<string> handler) {
			this.file = file;
			this.verbosity = verbosity;
			this.handler = handler;
		}

		public bool IsEnabled(int level, ILogModule module) {
			// Messages at or below the verbosity pass: with verbosity 1 only level 1 is enabled,
			// and with 3, levels 1 to 3. The module plays no part.
			return level <= verbosity;
		}

		/// <summary>
		/// Applies the same level test, hands the text to the handler first, then appends one line
		/// to the file stamped with the local time in the invariant sortable "s" format. The file
		/// step is skipped when StringUtils.Oj holds for its name. The lock on this logger keeps
		/// two threads using it from interleaving their appends.
		/// </summary>
		private void Write(int level, string text) {
			if (level > verbosity) {
				return;
			}
			if (handler != null) {
				handler(text);
			}
			if (!StringUtils.Oj(file)) {
				lock (this) {
					File.AppendAllText(file, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + " " + text + Environment.NewLine);
				}
			}
		}

		public void Log(int level, ILogModule module, string message, params object[] args) {
			// Format is applied only when arguments are given, so a message with literal braces
			// and no arguments is written as it stands instead of throwing FormatException.
			Write(level, args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args));
		}

		/// <summary>
		/// Only the given slice of the buffer is decoded, as UTF-8.
		/// </summary>
		public void Log(int level, ILogModule module, byte[] message, int offset, int length) {
			Write(level, Encoding.UTF8.GetString(message, offset, length));
		}

		public void Log(int level, ILogModule module, Exception ex) {
			Write(level, ex.ToString());
		}

		/// <summary>
		/// The code is put directly in front of the message with no separator, so callers add their
		/// own, as TraceAccess does with a trailing space in "[Couchbase] ".
		/// </summary>
		public void Log(int logLevel, string code, string message) {
			Write(logLevel, code + message);
		}

		/// <summary>
		/// Module and sub-module are ignored here, as in every overload that takes them.
		/// </summary>
		public void Log(int logLevel, string code, string message, string module, string subModule) {
			Write(logLevel, code + message);
		}

		public void Log(int logLevel, string code, byte[] message) {
			Write(logLevel, code + Encoding.UTF8.GetString(message));
		}

		public void Log(int logLevel, string code, byte[] message, string module, string subModule) {
			Write(logLevel, code + Encoding.UTF8.GetString(message));
		}

		public void Log(int logLevel, string code, byte[] message, int offset, int length) {
			Write(logLevel, code + Encoding.UTF8.GetString(message, offset, length));
		}

		public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) {
			Write(logLevel, code + Encoding.UTF8.GetString(message, offset, length));
		}

		/// <summary>
		/// Unlike the params overload, this always formats, so braces in the format must be escaped
		/// even when args is empty.
		/// </summary>
		public void Log(int logLevel, string code, string format, string[] args) {
			Write(logLevel, code + string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) {
			Write(logLevel, code + string.Format(CultureInfo.InvariantCulture, format, args));
		}

		/// <summary>
		/// Only the exception's message is written, after the code and a space; the stack trace
		/// that Log(level, module, ex) writes through ToString is left out.
		/// </summary>
		public void LogException(int verbosity, string code, Exception ex) {
			Write(verbosity, code + " " + ex.Message);
		}
	}

	/// <summary>
	/// Levels are compared against a logger's verbosity: a lower number passes at lower verbosity.
	/// </summary>
	internal enum LogLevel {
		Error = 1,
		Info = 2,
		Debug = 3
	}

	/// <summary>The log file of a connection's licence messages (GetLogger(file).Log).</summary>
	internal sealed class Logger {
		private readonly string file;

		private Logger(string file) {
			this.file = file;
		}

		public static Logger GetLogger(string file) {
			return new Logger(file);
		}

		public void Log(LogLevel level, string message) {
			// A new ConnectionLogger with verbosity Debug (3) and no handler is made for each
			// message, so every level here is written to the file and nothing else receives it;
			// the empty code leaves the message unprefixed.
			new ConnectionLogger(file, (int)LogLevel.Debug, null).Log((int)level, "", message);
		}
	}

	/// <summary>The language of the provider's messages (they are in English).</summary>
	internal static class LocalizationSettings {
		/// <summary>
		/// The language given is ignored.
		/// </summary>
		public static void SetLanguage(string language) {
		}
	}

	internal static class SchemaCollectionNames {
		public const string MetaDataCollections = "MetaDataCollections";
	}

	/// <summary>A schema definition an application gives the connection (held by the data connection).</summary>
	internal abstract class SchemaDefinitionBase {
	}

	internal sealed class SchemaDefinitionAdapter : SchemaDefinitionBase {
		internal readonly System.Data.CData.Couchbase.ISchemaDefinition Definition;

		public SchemaDefinitionAdapter(System.Data.CData.Couchbase.ISchemaDefinition definition) {
			Definition = definition;
		}
	}

	internal sealed class ObjectSchemaDefinitionAdapter : SchemaDefinitionBase {
		internal readonly object Definition;

		public ObjectSchemaDefinitionAdapter(object definition) {
			Definition = definition;
		}
	}

	/// <summary>The store of sign-in tokens an application gives the provider (held; the provider signs in with a password).</summary>
	internal sealed class TokenStoreFactoryAdapter {
		internal readonly object Factory;

		public TokenStoreFactoryAdapter(object factory) {
			Factory = factory;
		}
	}

	/// <summary>One name=value setting of a connection string (Name/W, Value/I).</summary>
	internal sealed class ConnectionSetting {
		public readonly string Name;
		public readonly object Value;

		public ConnectionSetting(string name, string value) {
			Name = name;
			Value = value;
		}

		public string W {
			get { return Name; }
		}

		public string I {
			get { return (string)Value; }
		}
	}

	/// <summary>Reads the settings of a connection string one by one (Next, g); values may be quoted with ' or ".</summary>
	internal sealed class ConnectionStringParser {
		private readonly string text;
		private int position;

		public ConnectionStringParser(string text) {
			// A null text is read as empty, so the first Next returns null.
			this.text = text ?? "";
		}

		public ConnectionSetting Next() {
			while (true) {
				// Skips separators and whitespace between settings, so ";;a=1; ;b=2" yields two
				// settings.
				while (position < text.Length && (text[position] == ';' || char.IsWhiteSpace(text[position]))) {
					position++;
				}
				if (position >= text.Length) {
					return null;
				}
				// The name runs to the first '='. A ';' before it, or no '=' at all, throws: for
				// "a;b=1" the ';' at index 1 comes before the '=' at index 3.
				int equals = text.IndexOf('=', position);
				int semicolon = text.IndexOf(';', position);
				if (equals < 0 || (semicolon >= 0 && semicolon < equals)) {
					throw new ArgumentException("Format of the connection string is not valid at '" + text.Substring(position) + "'");
				}
				string name = text.Substring(position, equals - position).Trim();
				// Reading continues after the '='; whitespace before the value is skipped so that
				// a quote can be recognised after spaces.
				position = equals + 1;
				while (position < text.Length && char.IsWhiteSpace(text[position])) {
					position++;
				}
				string value;
				// Quoted value: a doubled quote character inside stands for one, so 'it''s' reads
				// as it's. The closing quote ends the value and reading resumes right after it; a
				// value with no closing quote takes the rest of the text.
				if (position < text.Length && (text[position] == '"' || text[position] == '\'')) {
					char quote = text[position++];
					StringBuilder quoted = new StringBuilder();
					while (position < text.Length) {
						if (text[position] == quote) {
							if (position + 1 < text.Length && text[position + 1] == quote) {
								quoted.Append(quote);
								position += 2;
								continue;
							}
							position++;
							break;
						}
						quoted.Append(text[position++]);
					}
					value = quoted.ToString();
				} else {
					// Unquoted value: it runs to the next ';' or the end and is trimmed, so "a= x
					// ;b=2" gives "x" for a.
					int end = text.IndexOf(';', position);
					if (end < 0) {
						end = text.Length;
					}
					value = text.Substring(position, end - position).Trim();
					position = end;
				}
				// A setting with an empty name, such as "=x", is dropped and the loop reads on, so
				// no setting with an empty name is returned.
				if (name.Length > 0) {
					return new ConnectionSetting(name, value);
				}
			}
		}

		/// <summary>
		/// Another entry point to Next; both advance the same position.
		/// </summary>
		public ConnectionSetting g() {
			return Next();
		}
	}

	/// <summary>Writes settings as a connection string (Hy adds one, i gives the text).</summary>
	internal sealed class ConnectionStringWriter {
		private readonly StringBuilder text = new StringBuilder();

		/// <summary>
		/// Settings are joined with ';', with no separator before the first. A value that holds ';'
		/// or a quote, or has leading or trailing whitespace, is wrapped in double quotes with its
		/// inner double quotes doubled, the form ConnectionStringParser reads back: a b"c becomes
		/// "a b""c". A null value writes only name=.
		/// </summary>
		public void Hy(string name, string value) {
			if (text.Length > 0) {
				text.Append(';');
			}
			text.Append(name).Append('=');
			if (value != null && (value.IndexOfAny(new[] { ';', '\'', '"' }) >= 0 || value.Trim() != value)) {
				text.Append('"').Append(value.Replace("\"", "\"\"")).Append('"');
			} else {
				text.Append(value);
			}
		}

		public string i() {
			return text.ToString();
		}
	}

	/// <summary>Settings given to a connection's Config ("name=value;..." sets, "name" asks).</summary>
	internal sealed class ConfigSettings {
		internal readonly List<ConnectionSetting> Settings = new List<ConnectionSetting>();
		internal readonly List<string> Questions = new List<string>();

		public ConfigSettings(string config) {
			// Splits on every ';' with no quoting, so a value here cannot hold ';'. Parts with '='
			// are split at the first one, so "a=b=c" sets a to "b=c"; non-empty parts without '='
			// become questions; empty parts are dropped.
			foreach (string part in (config ?? "").Split(';')) {
				int equals = part.IndexOf('=');
				if (equals < 0) {
					if (part.Trim().Length > 0) {
						Questions.Add(part.Trim());
					}
				} else {
					Settings.Add(new ConnectionSetting(part.Substring(0, equals).Trim(), part.Substring(equals + 1).Trim()));
				}
			}
		}
	}

	/// <summary>A pooled connection string: its parsed builder.</summary>
	internal sealed class ConnectionPoolEntry {
		public DbConnectionStringBuilder ConnectionStringBuilder;
	}

	/// <summary>The connection strings whose connections are pooled (UseConnectionPooling).</summary>
	internal sealed class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
		/// <summary>
		/// Keyed by the raw connection string with ordinary case-sensitive comparison, so two
		/// strings that differ only in case or spacing are separate entries.
		/// </summary>
		private readonly Dictionary<string, ConnectionPoolEntry> entries = new Dictionary<string, ConnectionPoolEntry>();

		public static ConnectionPoolManager GetInstance() {
			return instance;
		}

		public ConnectionPoolEntry GetEntry(string connectionString) {
			ConnectionPoolEntry entry;
			lock (entries) {
				// A null string returns null instead of reaching the dictionary, which would
				// throw.
				return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder builder) {
			lock (entries) {
				// Adding the same string again replaces its entry with a new one holding the
				// latest builder.
				entries[connectionString] = new ConnectionPoolEntry { ConnectionStringBuilder = builder };
			}
		}

		public void ClearPool(string connectionString) {
			lock (entries) {
				// Removing a string that is not in the pool does nothing.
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
	/// The licence checks of the provider. No licence, runtime key or OEM key is held here, so none passes: Validate
	/// refuses, ValidateOemKey and CheckRuntimeLicense report failure, GetRuntimeLicense makes no key.
	/// </summary>
	internal static class LicenseValidator {
		public static bool ValidateOemKey(string oemKey) {
			return false;
		}

		public static void Validate(int product, Type type, string runtimeKey, ref int daysLeft) {
			// daysLeft is written before the throw, and a ref argument changes at once, so the
			// caller's variable holds -1 even though the call fails.
			daysLeft = -1;
			// The message tells an absent runtime key from one that was given, using
			// StringUtils.Oj on the key.
			throw new LicenseException(type, null, "No valid license was found for the Couchbase provider (runtime key " + (StringUtils.Oj(runtimeKey) ? "not given" : "not accepted") + ").");
		}

		public static string GetRuntimeLicense(int product, Type type, ref int daysLeft) {
			daysLeft = -1;
			throw new LicenseException(type, null, "No license is installed to derive a runtime license from.");
		}

		public static int CheckRuntimeLicense(int product, string runtimeKey) {
			return 1;
		}
	}

	/// <summary>The licence context the connection validates in at run time.</summary>
	internal sealed class RuntimeLicenseContext : LicenseContext {
		public override LicenseUsageMode UsageMode {
			get { return LicenseUsageMode.Runtime; }
		}
	}

	/// <summary>
	/// The base of the public connection: its connection string and properties, the data connection it opens
	/// (nativeConnection, made by Initialize), its log and schema-transform handlers. Open runs the licence check
	/// before the data connection opens.
	/// </summary>
	public abstract class ProviderConnection : DbConnection {
		internal NativeConnection nativeConnection;
		internal System.Data.CData.Couchbase.ConnectionLogHandler logHandler;
		internal Delegate syncTransformSchemaHandler;
		internal Delegate syncTransformRowHandler;
		internal object externalLogger;
		internal ConnectionProperties connectionProperties = new ConnectionProperties();
		/// <summary>
		/// Starts as an empty table, so GetLastResultCore returns a table even before any command
		/// reports.
		/// </summary>
		private Hashtable lastResult = new Hashtable();

		internal string RawConnectionString { get; set; }

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract NativeConnection DataConnection { get; }

		internal abstract void Initialize();

		public override void Open() {
			// Initialize runs only while nativeConnection is still null, so it runs once for each
			// connection object.
			if (nativeConnection == null) {
				Initialize();
			}
			// The handler is attached before the licence check and before the data connection
			// opens.
			if (logHandler != null) {
				nativeConnection.SetLogTarget(logHandler);
			}
			// Only the provider's own public connection type is licence-checked; other subclasses
			// go straight on to pooling and opening. If CheckLicense throws, nothing is pooled or
			// opened.
			System.Data.CData.Couchbase.CouchbaseConnection connection = this as System.Data.CData.Couchbase.CouchbaseConnection;
			if (connection != null) {
				connection.CheckLicense();
			}
			// The raw string and its builder are registered before the data connection opens, so a
			// failed open leaves the entry in the pool.
			if (StringUtils.nR(nativeConnection.GetConnectionProperty("UseConnectionPooling"), false)) {
				ConnectionPoolManager.GetInstance().Add(RawConnectionString, ConnString);
			}
			nativeConnection.Open();
		}

		public override void Close() {
			// Does nothing when Open was never called, because no data connection exists then.
			if (nativeConnection != null) {
				nativeConnection.Close();
			}
		}

		internal string ApplyConfig(ConfigSettings settings) {
			StringBuilder answer = new StringBuilder();
			foreach (ConnectionSetting setting in settings.Settings) {
				// Settings are stored in connectionProperties under their normalized names and,
				// once the data connection exists, pushed into it as well, so they take effect on
				// an open connection; before Initialize, only connectionProperties keeps them.
				connectionProperties.Set(StringUtils.NormalizeKey(setting.Name), setting.Value);
				if (nativeConnection != null) {
					nativeConnection.SetConnectionProperty(setting.Name, (string)setting.Value);
				}
			}
			// Questions are answered after all settings are applied, so on an open connection
			// "Timeout=30;Timeout" answers "30". Answers are joined by ';', and with no data
			// connection each answer is empty.
			foreach (string question in settings.Questions) {
				answer.Append(answer.Length == 0 ? "" : ";").Append(nativeConnection == null ? null : nativeConnection.GetConnectionProperty(question));
			}
			return answer.ToString();
		}

		internal Hashtable GetLastResultCore() {
			return lastResult;
		}

		/// <summary>Keeps what the last command reported (its rows affected).</summary>
		internal void SetLastResult(Hashtable result) {
			lastResult = result;
		}

		internal void TestConnectionCore() {
			// Opens first when State, which the subclass reports, is not Open; then it runs the
			// chain's connection test.
			if (State != ConnectionState.Open) {
				Open();
			}
			nativeConnection.TestConnection();
		}

		/// <summary>The connection's schema collections: MetaDataCollections, Tables, Views, Columns, Procedures, ProcedureParameters.</summary>
		internal DataTable GetSchemaCore(string collection, string[] restrictions) {
			// A missing or short restriction array reads as null at the absent positions;
			// GetTables and GetProcedures in the base access layer take a null name as no filter.
			string Restriction(int index) {
				return restrictions != null && restrictions.Length > index ? restrictions[index] : null;
			}
			DataTable table = new DataTable(collection);
			// Collection names match case-insensitively; a null name falls to the default case and
			// throws ArgumentException.
			switch ((collection ?? "").ToLowerInvariant()) {
				case "metadatacollections":
					table.Columns.Add("CollectionName");
					table.Columns.Add("NumberOfRestrictions", typeof(int));
					foreach (string name in new[] { "MetaDataCollections", "Tables", "Views", "Columns", "Procedures", "ProcedureParameters" }) {
						table.Rows.Add(name, name == "MetaDataCollections" ? 0 : name == "Columns" || name == "ProcedureParameters" ? 4 : 3);
					}
					break;
				case "tables":
				case "views":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("TABLE_TYPE");
					table.Columns.Add("DESCRIPTION");
					// Views ask the chain for type VIEW and tables for every type; both take
					// catalog, schema and name from restrictions 0 to 2.
					foreach (TableInfo info in collection.ToLowerInvariant() == "views" ? DataConnection.GetViews(Restriction(0), Restriction(1), Restriction(2)) : DataConnection.GetTables(Restriction(0), Restriction(1), Restriction(2))) {
						table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType(), info.GetRemark());
					}
					break;
				case "columns":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("COLUMN_NAME");
					table.Columns.Add("DATA_TYPE");
					table.Columns.Add("IS_KEY", typeof(bool));
					// Tables are listed first with restrictions 0 to 2, then each table's columns
					// are read and tested against the fourth restriction through StringUtils.nY;
					// with no fourth restriction, every column is kept.
					foreach (TableInfo info in DataConnection.GetTables(Restriction(0), Restriction(1), Restriction(2))) {
						foreach (ColumnInfo column in DataConnection.GetColumns(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName())) {
							if (Restriction(3) == null || StringUtils.nY(Restriction(3), column.GetColumnName())) {
								table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), column.GetColumnName(), column.GetDataTypeName(), column.GetIsKey());
							}
						}
					}
					break;
				case "procedures":
					table.Columns.Add("SPECIFIC_CATALOG");
					table.Columns.Add("SPECIFIC_SCHEMA");
					table.Columns.Add("SPECIFIC_NAME");
					table.Columns.Add("DESCRIPTION");
					foreach (SpInfo info in DataConnection.GetProcedures(Restriction(0), Restriction(1), Restriction(2))) {
						table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName(), info.GetDescription());
					}
					break;
				case "procedureparameters":
					table.Columns.Add("SPECIFIC_NAME");
					table.Columns.Add("PARAMETER_NAME");
					table.Columns.Add("ORDINAL_POSITION", typeof(int));
					table.Columns.Add("DESCRIPTION");
					foreach (SpParameterInfo info in DataConnection.GetProcedureParameters(Restriction(0), Restriction(1), Restriction(2))) {
						table.Rows.Add(info.GetProcedureName(), info.GetParameterName(), info.GetOrdinal(), info.GetDescription());
					}
					break;
				default:
					throw new ArgumentException("The schema collection " + collection + " is not supported");
			}
			return table;
		}
	}
}
