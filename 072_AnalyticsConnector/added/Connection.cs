using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.CData.GoogleAnalytics;
using System.Data.Common;
using System.IO;
using EvdeFen.Sql;

namespace AnalyticsConnector {
  /// <summary>
  /// The connection the engine and the operations see: its properties (names in key form, ConnectionStringParser2.
  /// NormalizeKey), the data-access chain GoogleAnalyticsConfig builds, the schema definition a caller gives, and the
  /// schema files' folder (If, the Location property).
  /// </summary>
  internal class EvdeFenConnection : IDataConnection {
    protected readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>();
    protected IDataAccess access;
    internal ISchemaSource SchemaDefinition;
    internal LogEventHandler Logger;

    /// <summary>The last row an operation gave.</summary>
    internal Hashtable LastResult = new Hashtable();

    public string GetConnectionProperty(string name) {
      return properties.Get(ConnectionStringParser2.NormalizeKey(name));
    }

    public void SetConnectionProperty(string name, string value) {
      properties.Put(ConnectionStringParser2.NormalizeKey(name), value);
    }

    /// <summary>The properties as an operation's inputs.</summary>
    internal JsonRecord Properties() {
      JsonRecord input = new JsonRecord();
      foreach (KeyValuePair<string, string> pair in properties) {
        if (pair.Value != null) {
          input.Em(pair.Key, pair.Value);
        }
      }
      return input;
    }

    /// <summary>Writes a message of a log module to the log file (Logfile) and the Log event.</summary>
    public void B(string module, string message) {
      if (Logger != null) {
        Logger(this, message);
      }
      string file = GetConnectionProperty("Logfile");
      if (!ConnectionStringParser2.fS(file)) {
        FileLogger.GetLogger(file).log(1, "[" + module + "] " + message);
      }
    }

    /// <summary>The folder of the schema files (Location; environment variables expanded).</summary>
    public string If() {
      string location = GetConnectionProperty("Location");
      return ConnectionStringParser2.fS(location) ? location : Environment.ExpandEnvironmentVariables(location);
    }

    /// <summary>Whether statements are split by the provider's query slicer (DbOptions.QuerySlicer).</summary>
    public bool ID() {
      return GetDbOption(DbOptions.QuerySlicer) != null;
    }

    internal IDataAccess Access {
      get {
        if (access == null) {
          throw new ApiException("500", "The connection is not open.");
        }
        return access;
      }
    }

    public string GetCatalogName() {
      return "CData";
    }

    public string GetSchemaName() {
      return ConnectionStringParser2.yy(GetConnectionProperty("Schema"), AnalyticsBase.Ga4Schema);
    }

    public ItemList<string> ListConnectionPropertyNames() {
      return new ItemList<string>(properties.Keys);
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
      return GoogleAnalyticsConfig.OptionBuilder.GetConfigAsObject(option, null);
    }

    public void RegisterFunction(IFunction function) {
      FunctionRegistry.Register(function);
    }

    public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
      return null;
    }

    public ILogger GetLogger() {
      return null;
    }
  }

  /// <summary>The connection as the public classes use it: opening and closing, settings, statements and transactions.</summary>
  internal class CDataConnection : EvdeFenConnection {
    private static TokenStoreFactoryAdapter tokenStoreFactory;
    private int isolationLevel;

    /// <summary>The most rows a trial licence gives (no licence passes here, so it is never used to allow rows).</summary>
    internal int TrialVersionRowsLimit = 0;

    /// <summary>The connection's options: q, whether DateTime parameter values are sent as UTC.</summary>
    internal readonly ConnectionOptions ayr = new ConnectionOptions();

    internal static void UpdateTokenStoreFactory(TokenStoreFactoryAdapter factory) {
      tokenStoreFactory = factory;
    }

    /// <summary>Takes the connection's properties (names in key form).</summary>
    internal void config(KeyValueMap<string, object> bag) {
      foreach (KeyValuePair<string, object> pair in bag) {
        properties.Put(ConnectionStringParser2.NormalizeKey(pair.Key), pair.Value == null ? null : Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture));
      }
      ayr.q = ConnectionStringParser2.Z(GetConnectionProperty("ConvertDatetimeToGMT"), false);
    }

    internal void updateGlobalLogger(LogEventHandler logger) {
      Logger = logger;
    }

    internal void SetSchemaDefinition(ISchemaSource definition) {
      SchemaDefinition = definition;
    }

    internal bool isOpen() {
      return access != null;
    }

    internal bool of() {
      return isOpen();
    }

    /// <summary>The Timeout property, in seconds (60 when not set).</summary>
    internal int getTimeout() {
      return parseInt("Timeout", 60);
    }

    internal int parseInt(string name, int defaultValue) {
      return ConnectionStringParser2.M(GetConnectionProperty(name), defaultValue);
    }

    /// <summary>The most rows a reader gives (MaxRows; -1: all).</summary>
    internal int IV() {
      int rows = parseInt("MaxRows", -1);
      return rows == 0 ? -1 : rows;
    }

    internal bool GetDataSourceSettings(DbOptions option, bool defaultValue) {
      return GoogleAnalyticsConfig.OptionBuilder.GetConfigAsBoolean(option, defaultValue);
    }

    internal string Lz(DbOptions option, string defaultValue) {
      return GoogleAnalyticsConfig.OptionBuilder.GetConfigAsString(option, defaultValue);
    }

    internal void SetAutoCommit(int level) {
      isolationLevel = level;
    }

    internal void BeginTr() {
      Access.SetIsolationLevel(isolationLevel);
      Access.BeginTransaction();
    }

    /// <summary>Builds the data-access chain (with the result cache when AutoCache is set) and connects it.</summary>
    internal void Open() {
      DataAccessOptions options = ConnectionStringParser2.Z(GetConnectionProperty("AutoCache"), false) ? DataAccessOptions.EnhancedQuery : DataAccessOptions.None;
      IDataAccess chain = GoogleAnalyticsConfig.CreateDataAccess(this, options);
      chain.Connect();
      access = chain;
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

    /// <summary>The top of the data-access chain (null while closed).</summary>
    internal IDataAccess DT() {
      return access;
    }

    internal StatementFactory Dz() {
      return new StatementFactory();
    }
  }

  /// <summary>A connection of the provider's edition (ProviderConfig.EditionName).</summary>
  internal class ConnectionSession : CDataConnection {
    internal readonly string Edition;

    public ConnectionSession(string edition) {
      Edition = edition;
    }
  }

  /// <summary>The connection's options: q, whether DateTime parameter values are sent as UTC (ConvertDatetimeToGMT).</summary>
  internal class ConnectionOptions {
    public bool q;
  }

  /// <summary>The connection's property map (Set puts a value).</summary>
  internal class ConfigBag : KeyValueMap<string, object> {
    public void Set(string name, object value) {
      Put(name, value);
    }
  }

  /// <summary>
  /// The base of the provider's public connection: its connection string, the property map (configbag), the data
  /// connection that runs statements, its events, and the schema collections read through the data connection.
  /// </summary>
  public abstract class ProviderConnectionBase : DbConnection {
    internal string rawConnectionString = "";
    internal CDataConnection dataConnection;
    internal ConfigBag configbag = new ConfigBag();
    internal LogEventHandler logHandlers;
    internal Delegate syncTransformSchemaHandlers;
    internal Delegate syncTransformRowHandlers;
    internal object ParentCustomLogger;

    internal abstract DbConnectionStringBuilder ConnString { get; }

    internal abstract CDataConnection DataConnection { get; }

    internal abstract void Initialize();

    public event LogEventHandler Log {
      add { logHandlers += value; }
      remove { logHandlers -= value; }
    }

    /// <summary>A new connection string: the connection is closed and its properties read again.</summary>
    public override string ConnectionString {
      get { return rawConnectionString; }
      set {
        Close();
        rawConnectionString = value ?? "";
        dataConnection = null;
        configbag = new ConfigBag();
      }
    }

    internal CDataConnection M() {
      return dataConnection;
    }

    internal StatementFactory W() {
      return DataConnection.Dz();
    }

    internal AdoStatement M(int commandType, string commandText) {
      return W().Lw(DataConnection, commandType, commandText);
    }

    /// <summary>Runs the connection's licence check, then opens the data connection.</summary>
    public override void Open() {
      CDataConnection connection = DataConnection;
      connection.updateGlobalLogger(logHandlers);
      GoogleAnalyticsConnection analytics = this as GoogleAnalyticsConnection;
      if (analytics != null) {
        analytics.ValidateLicense();
      }
      connection.Open();
      if (ConnectionStringParser2.Z(connection.GetConnectionProperty("UseConnectionPooling"), false)) {
        ConnectionPoolManager.GetInstance().Add(rawConnectionString, ConnString);
      }
    }

    public override void Close() {
      if (dataConnection != null) {
        dataConnection.Close();
      }
    }

    internal Hashtable GetLastResultMap() {
      return dataConnection == null ? new Hashtable() : dataConnection.LastResult;
    }

    internal void TestConnectionCore() {
      if (State != ConnectionState.Open) {
        Open();
      }
      dataConnection.TestConnection();
    }

    /// <summary>A development command (name=value pairs): each pair is set as a connection property.</summary>
    internal string ExecuteConfig(ConfigParser config) {
      foreach (KeyValuePair<string, string> pair in config.Pairs) {
        configbag.Set(ConnectionStringParser2.NormalizeKey(pair.Key), pair.Value);
        if (dataConnection != null) {
          dataConnection.SetConnectionProperty(pair.Key, pair.Value);
        }
      }
      return "";
    }

    /// <summary>
    /// The schema collections: MetaDataCollections, Tables, Columns (restrictions: catalog, schema, table) and
    /// ProcedureParameters (restriction: the procedure).
    /// </summary>
    internal DataTable GetSchemaCore(string collection, string[] restrictions) {
      if (State != ConnectionState.Open) {
        Open();
      }
      string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
      DataTable result = new DataTable(collection);
      if (ConnectionStringParser2.yi(collection, SchemaCollections.MetaDataCollections)) {
        result.Columns.Add("CollectionName");
        result.Rows.Add("Tables");
        result.Rows.Add("Columns");
        result.Rows.Add(SchemaCollections.c);
      } else if (ConnectionStringParser2.yi(collection, "Tables")) {
        result.Columns.Add("TABLE_CATALOG");
        result.Columns.Add("TABLE_SCHEMA");
        result.Columns.Add("TABLE_NAME");
        result.Columns.Add("TABLE_TYPE");
        result.Columns.Add("DESCRIPTION");
        foreach (TableInfo info in dataConnection.GetTables(null, null, table)) {
          result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType(), info.GetRemark());
        }
      } else if (ConnectionStringParser2.yi(collection, "Columns")) {
        result.Columns.Add("TABLE_CATALOG");
        result.Columns.Add("TABLE_SCHEMA");
        result.Columns.Add("TABLE_NAME");
        result.Columns.Add("COLUMN_NAME");
        result.Columns.Add("DATA_TYPE");
        result.Columns.Add("IS_DIMENSION");
        result.Columns.Add("DESCRIPTION");
        foreach (TableInfo info in dataConnection.GetTables(null, null, table)) {
          foreach (ColumnInfo column in dataConnection.GetColumns(null, null, info.GetTableName())) {
            result.Rows.Add(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(),
              ((DbType)column.GetDataType()).ToString(), column.GetExtraInfo(AnalyticsTableBase.h), column.GetDescription());
          }
        }
      } else if (ConnectionStringParser2.yi(collection, SchemaCollections.c)) {
        result.Columns.Add("PARAMETER_NAME");
        result.Columns.Add("PROVIDER_TYPE", typeof(Type));
        result.Columns.Add("PARAMETER_MODE");
        string procedure = restrictions != null && restrictions.Length > 0 ? restrictions[restrictions.Length > 2 ? 2 : 0] : null;
        foreach (SpParameterInfo parameter in dataConnection.GetProcedureParameters(null, null, procedure)) {
          result.Rows.Add(parameter.GetParameterName(), typeof(string), "IN");
        }
      } else {
        throw new ArgumentException("The schema collection " + collection + " is not known.");
      }
      return result;
    }
  }

  /// <summary>The base of the provider's public command: the reader it gave last (W), its statement parser and its parameters.</summary>
  public abstract class CommandBase : DbCommand {
    internal DbDataReader W;

    internal abstract SqlParser GetSqlParser(string commandText);

    internal abstract QueryParameterCollection DeriveParameters();
  }

  /// <summary>The base of the provider's factory.</summary>
  public abstract class ProviderFactoryBase : DbProviderFactory {
  }

  /// <summary>The base of the provider's parameter collection.</summary>
  public abstract class ParameterCollectionBase : DbParameterCollection {
  }

  /// <summary>
  /// The base of the provider's parameter: its name, value, type (hasExplicitDbType when one was given, else it
  /// follows the value), size, source column and version, nullability and direction.
  /// </summary>
  public abstract class ParameterBase : DbParameter {
    internal string paramName;
    internal object paramValue;
    internal string paramSourceColumn;
    internal bool paramIsNullable;
    internal DataRowVersion paramSourceVersion;
    internal ParameterDirection paramDirection;
    internal DbType paramDbType;
    internal bool hasExplicitDbType;
    internal int paramSize;
    internal bool paramSourceColumnNullMapping;

    /// <summary>Whether a name is a parameter's (it starts with @, : or ?).</summary>
    internal static bool IsParameterName(string name) {
      return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
    }

    /// <summary>The name as given.</summary>
    internal string a() {
      return paramName ?? "";
    }

    /// <summary>The name as the statement writes it (with its @).</summary>
    internal string S() {
      return IsParameterName(paramName) ? paramName : "@" + paramName;
    }

    internal DbType GetDbType() { return paramDbType; }
    internal void SetDbType(DbType type) { paramDbType = type; hasExplicitDbType = true; }
    internal ParameterDirection GetDirection() { return paramDirection; }
    internal void SetDirection(ParameterDirection direction) { paramDirection = direction; }
    internal bool GetIsNullable() { return paramIsNullable; }
    internal void SetIsNullable(bool nullable) { paramIsNullable = nullable; }
    internal string GetParameterName() { return paramName; }
    internal void SetParameterName(string name) { paramName = name; }
    internal int GetSize() { return paramSize; }
    internal void SetSize(int size) { paramSize = size; }
    internal string GetSourceColumn() { return paramSourceColumn; }
    internal void SetSourceColumn(string column) { paramSourceColumn = column; }
    internal bool GetSourceColumnNullMapping() { return paramSourceColumnNullMapping; }
    internal void SetSourceColumnNullMapping(bool mapping) { paramSourceColumnNullMapping = mapping; }
    internal DataRowVersion GetSourceVersion() { return paramSourceVersion; }
    internal void SetSourceVersion(DataRowVersion version) { paramSourceVersion = version; }
    internal object GetValue() { return paramValue; }

    /// <summary>Sets the value; without a given type, the type follows the value's.</summary>
    internal void SetValue(object value) {
      paramValue = value;
      if (!hasExplicitDbType) {
        paramDbType = value == null || value == DBNull.Value ? DbType.Object : CriteriaConverter.g(value.GetType());
      }
    }

    public override void ResetDbType() {
      hasExplicitDbType = false;
      SetValue(paramValue);
    }
  }

  /// <summary>Makes the statements of commands.</summary>
  internal class StatementFactory {
    public AdoStatement Lw(CDataConnection connection, int commandType, string commandText) {
      if (commandType == (int)CommandType.StoredProcedure) {
        return new ParameterizedAdoStatement(connection, commandType, commandText);
      }
      return new AdoStatement(connection, commandType, commandText);
    }
  }

  /// <summary>
  /// A command's statement: its SQL parsed once (M), run through the connection's data-access chain (bG). om gives
  /// what it needs before it runs: 2, an open connection; 4, the licence check.
  /// </summary>
  internal class AdoStatement {
    protected CDataConnection connection;
    protected readonly int commandType;
    private SqlParser parser;
    private SqlTable table;
    private IDataStatement statement;
    private int timeout;
    private int behavior;

    public AdoStatement(CDataConnection connection, int commandType, string commandText) {
      this.connection = connection;
      this.commandType = commandType;
      parser = new SqlParser(Text(commandType, commandText ?? ""));
      table = g();
    }

    /// <summary>A stored procedure's name runs as EXEC name.</summary>
    private static string Text(int commandType, string commandText) {
      return commandType == (int)CommandType.StoredProcedure ? "EXEC " + commandText : commandText;
    }

    public void e(int seconds) {
      timeout = seconds;
    }

    public void r(int commandBehavior) {
      behavior = commandBehavior;
    }

    /// <summary>Whether the statement changes data (no rows to read).</summary>
    public bool r() {
      return parser.GetStatement() != null && parser.GetStatementType() != EvdeFen.Sql.StatementType.SELECT
        && parser.GetStatementType() != EvdeFen.Sql.StatementType.EXEC;
    }

    public int om() {
      return 2 | 4;
    }

    public SqlParser M() {
      return parser;
    }

    public void bR(SqlParser value) {
      parser = value;
    }

    /// <summary>The statement's table (its alias names a reader's table).</summary>
    public SqlTable cc() {
      return table;
    }

    /// <summary>The parsed statement's table.</summary>
    public SqlTable g() {
      return parser.GetFailedParseException() == null && parser.GetStatement() != null ? parser.GetStatement().GetTable() : null;
    }

    public void v(SqlTable value) {
      table = value;
    }

    public CDataConnection c() {
      return connection;
    }

    public void y(CDataConnection value) {
      connection = value;
    }

    /// <summary>The statement that runs (null before it ran and after oY).</summary>
    public IDataStatement W() {
      return statement;
    }

    /// <summary>Checks the SQL parsed.</summary>
    public void oC() {
      if (parser.GetFailedParseException() != null) {
        throw ExceptionFactory.p(parser.GetFailedParseException());
      }
    }

    /// <summary>The statement's streams are read whole, so there are none to keep open.</summary>
    public void oJ() {
    }

    public virtual IResultSet bG(QueryParameterCollection parameters) {
      oC();
      IDataAccess chain = connection.Access;
      statement = chain.CreateStatement(new SQLQuery(parser, commandType));
      statement.SetTimeout(timeout);
      return chain.ExecuteQuery(statement, parameters, behavior);
    }

    public void O() {
      if (statement != null && connection.isOpen()) {
        connection.Access.CancelQuery(statement);
      }
    }

    public void oY() {
      if (statement != null) {
        statement.Close();
        statement = null;
      }
    }
  }

  /// <summary>A stored procedure's statement; Q gives the procedure's parameters.</summary>
  internal class ParameterizedAdoStatement : AdoStatement {
    private readonly string procedure;

    public ParameterizedAdoStatement(CDataConnection connection, int commandType, string procedure) : base(connection, commandType, procedure) {
      this.procedure = procedure;
    }

    public StatementInfo Q() {
      StatementInfo info = new StatementInfo();
      if (connection.isOpen()) {
        foreach (SpParameterInfo parameter in connection.GetProcedureParameters(null, null, procedure)) {
          info.Add(parameter);
        }
      }
      return info;
    }
  }

  /// <summary>A stored procedure's parameters.</summary>
  internal class StatementInfo : CollectionWrapper<SpParameterInfo> {
    public StatementInfo() : base(parameter => parameter.GetParameterName()) {
    }
  }

  /// <summary>The connection strings opened with UseConnectionPooling, with their builders.</summary>
  internal class ConnectionPoolManager {
    private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
    private readonly Dictionary<string, ConnectionDescriptor> entries = new Dictionary<string, ConnectionDescriptor>();

    public static ConnectionPoolManager GetInstance() {
      return instance;
    }

    public ConnectionDescriptor GetDescriptor(string connectionString) {
      lock (entries) {
        ConnectionDescriptor entry;
        return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
      }
    }

    internal void Add(string connectionString, DbConnectionStringBuilder settings) {
      lock (entries) {
        entries[connectionString] = new ConnectionDescriptor { Settings = settings };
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

  /// <summary>A pooled connection string: its builder.</summary>
  internal class ConnectionDescriptor {
    public DbConnectionStringBuilder Settings;
  }

  /// <summary>A connection string's name=value entry (Name and Key are the name).</summary>
  internal class ConnectionStringPair {
    public string Name;
    public string Value;

    public string Key {
      get { return Name; }
    }
  }

  /// <summary>Reads a connection string's name=value entries one by one (GetNextPair or Next; null at the end).</summary>
  internal class ConnectionStringParser {
    private readonly List<ConnectionStringPair> entries = new List<ConnectionStringPair>();
    private int position;

    public ConnectionStringParser(string connectionString) {
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
      foreach (string key in builder.Keys) {
        entries.Add(new ConnectionStringPair { Name = key, Value = Convert.ToString(builder[key]) });
      }
    }

    public ConnectionStringPair GetNextPair() {
      return position < entries.Count ? entries[position++] : null;
    }

    public ConnectionStringPair Next() {
      return GetNextPair();
    }
  }

  /// <summary>Writes name=value entries as a connection string (values quoted where they need it).</summary>
  internal class ConnectionStringWriter {
    private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();

    public void Add(string name, string value) {
      builder[name] = value;
    }

    public string ToConnectionString() {
      return builder.ConnectionString;
    }
  }

  /// <summary>A development command's name=value pairs (GoogleAnalyticsConnection.Config).</summary>
  internal class ConfigParser {
    internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

    public ConfigParser(string config) {
      ConnectionStringParser reader = new ConnectionStringParser(config);
      ConnectionStringPair pair;
      while ((pair = reader.GetNextPair()) != null) {
        Pairs.Add(new KeyValuePair<string, string>(pair.Name, pair.Value));
      }
    }
  }

  /// <summary>A log file: lines appended with their level.</summary>
  internal class FileLogger {
    private readonly string path;

    private FileLogger(string path) {
      this.path = path;
    }

    public static FileLogger GetLogger(string path) {
      return new FileLogger(path);
    }

    public void log(int level, string message) {
      File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
    }
  }

  /// <summary>The scalar functions registered for every connection (GoogleAnalyticsConnection.RegisterFunction).</summary>
  internal static class FunctionRegistry {
    internal static readonly List<IFunction> Functions = new List<IFunction>();

    public static void Register(IFunction function) {
      lock (Functions) {
        Functions.Add(function);
      }
    }
  }

  /// <summary>The schema collection names (c: the procedures' parameters).</summary>
  internal static class SchemaCollections {
    public const string MetaDataCollections = "MetaDataCollections";
    public const string c = "ProcedureParameters";
  }

  /// <summary>A source of schema definitions (the texts of table scripts by name) that a caller gives the connection.</summary>
  internal interface ISchemaSource {
    ObjectList<string> GetSchemaList();

    string GetSchemaByName(string name);
  }

  /// <summary>A schema definition object of the caller's, read through its ListSchemas and GetSchema methods.</summary>
  internal class SchemaDefinitionObjectAdapter : ISchemaSource {
    private readonly object definition;

    public SchemaDefinitionObjectAdapter(object definition) {
      this.definition = definition;
    }

    public ObjectList<string> GetSchemaList() {
      ObjectList<string> names = new ObjectList<string>();
      IEnumerable listed = definition.GetType().GetMethod("ListSchemas").Invoke(definition, null) as IEnumerable;
      if (listed != null) {
        foreach (object name in listed) {
          names.Add(Convert.ToString(name));
        }
      }
      return names;
    }

    public string GetSchemaByName(string name) {
      return (string)definition.GetType().GetMethod("GetSchema", new[] { typeof(string) }).Invoke(definition, new object[] { name });
    }
  }

  /// <summary>The token store factory a caller sets (GoogleAnalyticsConnection.SetTokenStoreFactory).</summary>
  internal class TokenStoreFactoryAdapter {
    internal readonly object Factory;

    public TokenStoreFactoryAdapter(object factory) {
      Factory = factory;
    }
  }

  /// <summary>The process's provider settings, set as name=value texts (g).</summary>
  internal class ConnectionSettings {
    internal static readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public void g(string setting) {
      int equals = setting.IndexOf('=');
      lock (Values) {
        Values[equals < 0 ? setting : setting.Substring(0, equals)] = equals < 0 ? "" : setting.Substring(equals + 1);
      }
    }
  }

  /// <summary>A large parameter value (a stream or a long text).</summary>
  internal class LobValue {
    public readonly object Value;

    public LobValue(object value) {
      Value = value;
    }

    public override string ToString() {
      return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }
  }

  /// <summary>The table name a reader gets when the statement names none.</summary>
  internal static class AliasDefaults {
    public const string A = "Table";
  }

  /// <summary>The engine calls the part names in its own words.</summary>
  internal static class EngineCalls {
    /// <summary>Sets an option to a list of values.</summary>
    public static DbOptionBuilder Config(this DbOptionBuilder builder, DbOptions option, object first, params object[] more) {
      object[] values = new object[more.Length + 1];
      values[0] = first;
      more.CopyTo(values, 1);
      return builder.Config(option, values);
    }

    /// <summary>A value's text (null for none).</summary>
    public static string GetValueAsString(this SqlValue value) {
      return value.GetValueAsString(null);
    }

    /// <summary>A column's name qualified by its table's (a function column's: the function's name).</summary>
    public static string GetFullName(this SqlColumn column) {
      return ConnectionStringParser2.fS(column.GetTableName()) ? column.GetColumnName() : column.GetTableName() + "." + column.GetColumnName();
    }
  }
}

namespace EvdeFen.Sql {
  using System.Collections.Generic;

  /// <summary>Collects the parameters (@name) a statement names, with the values bound to them.</summary>
  internal static class SqlUtilities {
    public static void CollectParameters(SqlStatement statement, List<QueryParameter> parameters) {
      foreach (SqlValueExpression parameter in statement.GetParameterList()) {
        parameters.Add(new QueryParameter(parameter.GetParameterName(), parameter.IsEvaluatable() ? parameter.GetParameterValueAsString() : null));
      }
    }
  }
}
