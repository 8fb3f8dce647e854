/*
 * Implements an ADO.NET DbConnection that gets its working connection from a pool manager and
 * answers GetSchema requests. Open copies properties into settings and sets internalConnection
 * through ConnectionManager; Close and Dispose release it under a lock, and a later Open clears
 * the disposed flag again. GetSchema checks the collection name and restriction count against a
 * static definition list, pads empty restrictions to one null entry, and hands off to a builder
 * for that collection. Many builders run a LIKE-filtered query against a sys_ table and reshape
 * the result to SchemaRegistry column descriptors; others build their rows in memory through
 * BuildResultSet.
 */
using StatementType = EvdeFen.Sql.StatementType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

using EvdeFen.Sql;

namespace HubSpotConnector {
  
  /// <summary>
  /// Subclasses supply ConnString and DataConnection. Every query path in this class goes through
  /// DataConnection, and every schema path that logs or reads table types goes through
  /// internalConnection, which is only set once Open has run.
  /// </summary>
  public abstract class AdoConnection : DbConnection, IConnectionMessageSink, ITransformEvents {
    
    /// <summary>
    /// Static, so it is shared by every instance in the process: the rows are built once from
    /// whichever connection first asks for data types, and later connections reuse them unchanged.
    /// </summary>
    private static ValueList dataTypeRows = null;
    
    /// <summary>
    /// Static cache filled by GetCollectionDefinitions. Whether the catalog and user collections
    /// are included is fixed by the internal connection of the first instance that builds it.
    /// </summary>
    private static ValueList collectionDefinitions = null;
    
    private static string[] standardCollections = new string[] {ConstantNames.t, ConstantNames.d, ConstantNames.m, ConstantNames.q};
    
    /// <summary>
    /// Set before Open to receive messages: Open passes it into settings under "_logsinkevent", and
    /// IConnectionMessageSink.F calls it directly.
    /// </summary>
    internal AdoConnection.InfoMessageHandler infoMessageHandler = null;
    
    /// <summary>
    /// Handed to the connection settings under "CustomizedLog" on each Open when not null.
    /// </summary>
    internal object customLogSink = null;
    
    /// <summary>
    /// Called through DynamicInvoke with (this, args). It is registered with the internal
    /// connection only if it is already set when Open runs.
    /// </summary>
    internal Delegate transformSchemaHandler = null;
    
    /// <summary>
    /// Filled lazily by GetMetadataCache on first use and never refreshed after that.
    /// </summary>
    private MetadataCache metadataCache = null;
    
    /// <summary>
    /// Created on demand by GetFallbackConnection so that BuildResultSet has a connection before
    /// Open; Dispose drops the reference.
    /// </summary>
    private InternalConnection fallbackConnection = null;
    
    /// <summary>
    /// Replaced on every Open with the connection returned by ConnectionManager. It stays null
    /// until then, which several methods check to return empty results or skip logging.
    /// </summary>
    internal InternalConnection internalConnection = null;
    
    /// <summary>
    /// Source string for connection properties: passed to ConnectionManager on Open and, when not
    /// empty, parsed by GetFallbackConnection.
    /// </summary>
    internal string settingsSource;
    
    internal ConnectionProperties settings;
    
    /// <summary>
    /// Passed unchanged as the last settings argument when Open asks ConnectionManager for a
    /// connection.
    /// </summary>
    internal ConnectionProperties settingsOverrides;
    
    /// <summary>
    /// Backing store for ResolveOption keys that are neither "Timeout" nor "FlatProcedureResults".
    /// </summary>
    private Hashtable optionValues = new Hashtable();
    
    /// <summary>
    /// Cleared by ClearPool; the same instance is wrapped by poolManager.
    /// </summary>
    private ConnectionPool connectionPool;
    
    /// <summary>
    /// Cast to PoolProvider and handed to ConnectionManager.L in both Open and Dispose, so the same
    /// manager both gives out and takes back internalConnection.
    /// </summary>
    private PoolManager poolManager;
    
    /// <summary>
    /// Serialises Dispose so that two concurrent calls cannot both release internalConnection.
    /// </summary>
    private object disposeLock = new object();
    
    /// <summary>
    /// Set only after a successful release in Dispose, and reset by Open, so the same object can be
    /// closed and opened again.
    /// </summary>
    private bool disposed = false;
    
    
    /// <summary>
    /// Equal to the literal level 5 that every Log call in this class passes.
    /// </summary>
    public const int TraceLevel = 5;
    
    /// <summary>
    /// Each instance gets its own settings, pool and pool manager, so pooling here is per
    /// connection object and not shared between instances.
    /// </summary>
    public AdoConnection() {
      this.settings = new ConnectionProperties();
      this.connectionPool = new ConnectionPool();
      this.poolManager = new PoolManager(connectionPool);
      this.disposed = false;
    }
    
    /// <summary>
    /// Exceptions are swallowed here because an exception escaping a finalizer ends the process.
    /// </summary>
    ~AdoConnection() {
      try {
        this.Dispose(true);
      }
      catch (Exception) {
      }
    }
    
    internal abstract DbConnectionStringBuilder ConnString {
      get;
    }
    
    internal abstract DataConnection DataConnection {
      get;
    }
    
    /// <summary>
    /// Returns at once when already disposed, so repeated Close calls are harmless. If ReleaseConn
    /// throws, the exception goes through ErrorFactory.n and is thrown before disposed is set, so a
    /// later call tries the release again. GC.SuppressFinalize keeps the finalizer from running
    /// Dispose a second time after an explicit close.
    /// </summary>
    protected sealed override void Dispose(bool disposing) {
      lock(disposeLock) {
        if (disposed) {
          return;
        }
        if (fallbackConnection != null) {
          fallbackConnection = null;
        }
        if (internalConnection != null) {
          try {
            ConnectionManager.L((PoolProvider)poolManager).ReleaseConn(internalConnection);
          }
          catch (Exception ex) {
            throw ErrorFactory.n(ex);
          }
        }
        disposed = true;
        base.Dispose(disposing);
        GC.SuppressFinalize(this);
      }
    }
    
    /// <summary>
    /// Builds a name-to-value table from the last row in the list returned by statement.o(); it is
    /// empty when there is no connection, statement or row. For each name from row.WS() the inner
    /// loop runs row.OJ(name) times. With a count of 1 the key is the bare name; otherwise keys are
    /// name#1, name#2 and so on. For example, a name "b" whose count is 2 gives keys "b#1" and
    /// "b#2".
    /// </summary>
    internal Hashtable GetLastRowValues() {
      Hashtable values = new Hashtable();
      StatementInfo statement = ((internalConnection == null)
                ? null
                : internalConnection.GetSchemaAccessor());
      ItemList<ResultRow> rows = ((statement == null)
                ? null
                : statement.o());
      ResultRow row = ((rows == null) || (rows.Count() == 0))
                ? null
                : rows[rows.Count() - 1];
      if (row != null) {
        // Prefixes considered known: a name such as "a:x" also gets the short key "x" only when
        // "a" is in this list.
        ValueList prefixes = ((RowSource)(row)).p().F();
        // Every full name goes into this list first, so a short key is never added when some
        // column already has that short form as its full name. Without this, Hashtable.Add would
        // throw when the full-name key is added later.
        List<string> names = new List<string>(row.WS());
        foreach (string name in row.WS()) {
          // Only the first colon splits the name, so "a:b:c" gives prefix "a" and short name
          // "b:c".
          int separator = name.IndexOf(":");
          string shortName = null;
          string prefix = null;
          if (separator > -1) {
            prefix = name.Substring(0, separator);
            shortName = name.Substring(separator + 1);
            if (!prefixes.Contains(prefix)) {
              shortName = null;
            }
          }
          for (int index = 0; index < row.OJ(name); ++index) {
            if (row.OJ(name) == 1) {
              if (shortName != null && !names.Contains(shortName) && !values.ContainsKey(shortName)) {
                // If two known-prefix columns share a short name that no column has as its full
                // name, the first one keeps the short key.
                values.Add(shortName, row.KR(name, index));
              }
              values.Add(name, row.KR(name, index));
            }
            else {
              // For repeated columns the short key carries the same #index suffix as the full key,
              // for example "x#2" next to "a:x#2".
              if (shortName != null && !names.Contains(shortName) && !values.ContainsKey(shortName + "#" + (index + 1))) {
                values.Add(shortName + "#" + (index + 1), row.KR(name, index));
              }
              values.Add(name + "#" + (index + 1), row.KR(name, index));
            }
          }
        }
      }
      return values;
    }
    
    /// <summary>
    /// Declared new rather than override, so a call made through a DbConnection reference reaches
    /// the base GetSchema, not this one. ValidateCollection runs outside the try block, so its
    /// exceptions are thrown as they are, while any failure in a builder goes through
    /// ErrorFactory.n.
    /// </summary>
    internal new DataTable GetSchema(string collectionName, string[] restrictions) {
      ValidateCollection(collectionName, restrictions);
      IResultSet result = null;
      // Validation has already passed, so padding to a one-element null array is always allowed;
      // it lets every builder read restrictions[0] without a length check. For example, null
      // becomes {null}, which GetColumns reads as "no table filter".
      if (restrictions == null || (restrictions.Length == 0)) {
        restrictions = new string[1];
      }
      try {
        if (StringHelper.oE(collectionName, ConstantNames.P)) {
          result = GetColumns(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.J)) {
          result = GetCatalogs(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.E)) {
          result = GetUsers(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.d)) {
          result = GetConnectionProperties(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.t)) {
          // Data source information is returned as a DataTable built directly, so it skips the
          // SchemaRegistry.d conversion the other collections go through.
          return GetDataSourceInformation();
        }
        else if (StringHelper.oE(collectionName, ConstantNames.s)) {
          result = GetDataTypes();
        }
        else if (StringHelper.oE(collectionName, ConstantNames.N)) {
          result = GetForeignKeys(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.A)) {
          result = GetIndexColumns(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.R)) {
          result = GetIndexes(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.q)) {
          result = GetMetadataCollections();
        }
        else if (StringHelper.oE(collectionName, ConstantNames.X)) {
          result = GetProcedureParameters(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.Y)) {
          result = GetProcedures(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.H)) {
          result = GetReservedWords();
        }
        else if (StringHelper.oE(collectionName, ConstantNames.v)) {
          result = GetTables(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.W)) {
          result = GetViewColumns(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.U)) {
          result = GetViews(restrictions);
        }
        else if (StringHelper.oE(collectionName, ConstantNames.m)) {
          result = GetRestrictions();
        }
        // A name that passes validation but matches no branch above ends here and gives an empty,
        // column-less DataTable.
        if ((result == null)) {
          return new DataTable();
        }
        return SchemaRegistry.d(result, collectionName);
      }
      catch (Exception ex) {
        throw ErrorFactory.n(ex);
      }
    }
    
    /// <summary>
    /// Open clears the disposed flag first, so a Dispose after this Open releases the new
    /// connection instead of returning early.
    /// </summary>
    public override void Open() {
      this.disposed = false;
      MapEntryEnumerator entries;
      // On a reopen, the properties of the previous internal connection are copied into settings,
      // so values set on it survive into the next connection.
      if (internalConnection != null) {
        entries = internalConnection.ConnectionProperties.C();
        while (entries.SU()) {
          string name = (string)(entries.Sf());
          settings.o(name, internalConnection.ConnectionProperties.C(name));
        }
      }
      if ((infoMessageHandler != null)) {
        settings.o("_logsinkevent", infoMessageHandler);
      }
      if ((customLogSink != null)) {
        settings.o("CustomizedLog", customLogSink);
      }
      // The cast result replaces internalConnection without any separate release of the old one.
      internalConnection = (InternalConnection)(ConnectionManager.L((PoolProvider)poolManager).F(ConnectionKind.K, settingsSource, settings, settingsOverrides));
      // Only a handler set before this point is passed on through tC; assigning
      // transformSchemaHandler after Open does not reach the internal connection by this path.
      if ((transformSchemaHandler != null)) {
        internalConnection.tC(this);
      }
      if (internalConnection.GetOptionalProvider() != null) {
        internalConnection.GetOptionalProvider().H(ConnString);
      }
    }
    
    /// <summary>
    /// Close is Dispose, so it also suppresses finalization; Open can still be called again
    /// afterwards because it resets disposed.
    /// </summary>
    public override void Close() {
      Dispose(true);
    }
    
    /// <summary>
    /// The closed-state exception is thrown inside the try block, so it also passes through
    /// ErrorFactory.n before it reaches the caller.
    /// </summary>
    public virtual void ExecuteCommand() {
      try {
        if (State != System.Data.ConnectionState.Open) {
          throw ErrorFactory.p(ErrorFactory.X("Cannot execute a command on a closed connection."));
        }
        internalConnection.WE();
      }
      catch (Exception ex) {
        throw ErrorFactory.n(ex);
      }
    }
    
    public virtual void ExecuteBatch() {
      try {
        if (State != System.Data.ConnectionState.Open) {
          throw ErrorFactory.p(ErrorFactory.X("Cannot execute a command on a closed connection."));
        }
        internalConnection.WW();
      }
      catch (Exception ex) {
        throw ErrorFactory.n(ex);
      }
    }
    
    /// <summary>
    /// Throws only when an internal connection exists and reports open; a never-opened or closed
    /// instance passes.
    /// </summary>
    internal void EnsureNotOpened() {
      if (((internalConnection != null)
            && internalConnection.IsOpen())) {
        throw ErrorFactory.p(Localizer.L("The connection string cannot be modified after the connection has been opened."));
      }
    }
    
    /// <summary>
    /// Unlike EnsureNotOpened, this requires a connection that exists and is open before
    /// VerifyConnection runs.
    /// </summary>
    internal void TestConnection() {
      if (((internalConnection == null)
            || !internalConnection.IsOpen())) {
        throw ErrorFactory.p(ErrorFactory.X("A connection must be opened before it can be tested."));
      }
      internalConnection.VerifyConnection();
    }
    
    internal void ClearPool() {
      if ((this.connectionPool != null)) {
        this.connectionPool.d();
      }
    }
    
    /// <summary>
    /// Serves as getter or setter depending on option.t(). When it returns true, the current value
    /// is returned; otherwise the value from option is stored and "" is returned. "Timeout" and
    /// "FlatProcedureResults" go to DataConnection; every other option lives in optionValues.
    /// </summary>
    internal string ResolveOption(ConnectionOptions option) {
      string key;
      if (option.F("Timeout")) {
        if (option.t()) {
          return StringHelper.jm(DataConnection.Wc());
        }
        DataConnection.SetConnectionProperty("Timeout", option.H());
      }
      else if (option.F("FlatProcedureResults")) {
        if (option.t()) {
          // FlatProcedureResults is reported and stored through the DataConnection read-only flag,
          // as the strings "True" or "False".
          return DataConnection.IsReadOnly()
                    ? "True"
                    : "False";
        }
        DataConnection.SetReadOnly(option.m());
      }
      else {
        // Keys are normalised through StringHelper.js, so names that normalise the same way share
        // one slot.
        key = StringHelper.js(option.s());
        if ((optionValues.ContainsKey(key))) {
          if (option.t()) {
            return (string)(optionValues[key]);
          }
          optionValues[key] = option.q();
        }
        else {
          // Reading an option that was never set returns "" and does not create an entry.
          if (option.t()) {
            return "";
          }
          optionValues.Add(key, option.q());
        }
      }
      return "";
    }

    /// <summary>
    /// The runner comes from the cached MetadataCache, so it is tied to the DataConnection that
    /// existed when the cache was first created.
    /// </summary>
    internal CommandRunner CreateCommandRunner(int kind, string sql) {
      return GetMetadataCache().Gh(DataConnection, kind, sql);
    }
    
    internal MetadataCache GetMetadataCache() {
      if (metadataCache == null) {
        metadataCache = DataConnection.fU();
      }
      return metadataCache;
    }
    
    internal DataConnection GetDataConnection() {
      return DataConnection;
    }
    
    /// <summary>
    /// Empty virtual hook for subclasses; nothing in this class calls it.
    /// </summary>
    internal virtual void Initialize() {
    }

    /// <summary>
    /// Restriction layout: fewer than three entries means [0] is the table name; three or four
    /// means catalog, schema, table, and a fourth entry is the column. Validation caps the count at
    /// four. For example, {null, null, "Deals"} filters only on TABLE_NAME.
    /// </summary>
    private IResultSet GetColumns(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetColumns(" + FormatRestrictions(restrictions) + ")", 5);
      string table = null;
      string catalog = null;
      string schema = null;
      string column = null;
      if ((restrictions.Length < 3)) {
        table = restrictions[0];
      }
      else if (((restrictions.Length == 3)
                    || (restrictions.Length == 4))) {
        catalog = restrictions[0];
        schema = restrictions[1];
        table = restrictions[2];
      }
      if ((restrictions.Length == 4)) {
        column = restrictions[3];
      }
      string[] filterColumns = new string[] {"TABLE_CATALOG", 
                  "TABLE_SCHEMA", 
                  "TABLE_NAME", 
                  "ColumnName"};
      string[] filterValues = new string[] {catalog, schema, table, column};
      IResultSet result = QuerySystemTable("sys_tablecolumns", filterColumns, filterValues, SchemaRegistry.bjy);
      return result;
    }

    /// <summary>
    /// Table types come from the internal connection, so this collection needs Open to have run
    /// first.
    /// </summary>
    private IResultSet GetTables(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetTables(" + FormatRestrictions(restrictions) + ")", 5);
      ITableTypeExtension tableTypes = internalConnection.Wo();
      IResultSet result = QueryTables(restrictions, SchemaRegistry.J, tableTypes);
      return result;
    }

    /// <summary>
    /// With one or two restrictions only [0] is used, as a TableName LIKE pattern. With three or
    /// more, catalog, schema and table each add a LIKE condition when not null. All conditions are
    /// ANDed before the query runs.
    /// </summary>
    private IResultSet QueryTables(string[] restrictions, ColumnDescriptor2[] columns, ITableTypeExtension tableTypes) {
      ItemList<SqlConditionNode> conditions = new ItemList<SqlConditionNode>();
      if (((restrictions != null)
            && (restrictions.Length > 0))) {
        // The padded copy is only read for [0] in the short branch; the long branch reads
        // restrictions directly.
        string[] padded = new string[4];
        restrictions.CopyTo(padded, 0);
        if ((restrictions.Length < 3)) {
          if ((padded[0] != null)) {
            conditions.Add(SqlUtilities.CreateColumnCondition("TableName", ComparisonType.LIKE, padded[0]));
          }
        }
        else {
          if ((restrictions[0] != null)) {
            conditions.Add(SqlUtilities.CreateColumnCondition("CatalogName", 
                                      ComparisonType.LIKE, restrictions[0]));
          }
          if ((restrictions[1] != null)) {
            conditions.Add(SqlUtilities.CreateColumnCondition("SchemaName", ComparisonType.LIKE, 
                                        restrictions[1]));
          }
          if ((restrictions[2] != null)) {
            conditions.Add(SqlUtilities.CreateColumnCondition("TableName", ComparisonType.LIKE, 
                                        restrictions[2]));
          }
        }
      }
      string[] types = new string[] {};
      if (((restrictions.Length > 3)
            && (restrictions[3] != null))) {
        // "TABLE" must match exactly, while "BASE TABLE" matches in any case. Either one maps to
        // the table types from the extension, "VIEW" maps to the view types, and any other value
        // adds no type filter.
        if (((string.Compare("TABLE", restrictions[3]) == 0)
              || (string.Compare("BASE TABLE", restrictions[3], true) == 0))) {
          types = tableTypes.GetTableTypes();
        }
        else if ((string.Compare("VIEW", restrictions[3]) == 0)) {
          types = tableTypes.GetViewTypes();
        }
      }
      if (((types != null)
            && (types.Length > 0))) {
        // A single type becomes TableType = value; several types become one IN condition.
        if ((types.Length == 1)) {
          conditions.Add(SqlUtilities.CreateColumnCondition("TableType", ComparisonType.EQUAL, 
                                      types[0]));
        }
        else {
          conditions.Add(SqlUtilities.CreateInCondition("TableType", types));
        }
      }
      SqlConditionNode criteria = SqlUtilities.JoinConditions(conditions, SqlLogicalOperator.And);
      IResultSet result = QueryTableWithCriteria("sys_tables", columns, criteria);
      return result;
    }

    /// <summary>
    /// Starts from the extension's view types. A fourth restriction other than an exact "VIEW"
    /// replaces that list with the given value alone, so {null, null, null, "SYSTEM VIEW"} filters
    /// TableType = 'SYSTEM VIEW'. The type conditions are ORed together and then ANDed with the
    /// name filters.
    /// </summary>
    private IResultSet QueryViews(string[] restrictions, ITableTypeExtension tableTypes) {
      ItemList<SqlConditionNode> conditions = new ItemList<SqlConditionNode>();
      string[] viewTypes = tableTypes.GetViewTypes();
      if ((restrictions.Length < 3)) {
        if ((restrictions[0] != null)) {
          conditions.Add(SqlUtilities.CreateColumnCondition("TableName", ComparisonType.LIKE, 
                                      restrictions[0]));
        }
      }
      else if ((restrictions.Length >= 3)) {
        if ((restrictions[0] != null)) {
          conditions.Add(SqlUtilities.CreateColumnCondition("CatalogName", 
                                      ComparisonType.LIKE, restrictions[0]));
        }
        if ((restrictions[1] != null)) {
          conditions.Add(SqlUtilities.CreateColumnCondition("SchemaName", ComparisonType.LIKE, 
                                      restrictions[1]));
        }
        if ((restrictions[2] != null)) {
          conditions.Add(SqlUtilities.CreateColumnCondition("TableName", ComparisonType.LIKE, 
                                      restrictions[2]));
        }
        if (((restrictions.Length > 3)
              && (restrictions[3] != null))) {
          if ((string.Compare("VIEW", restrictions[3]) != 0)) {
            string[] requestedType = new string[] {restrictions[3]};
            viewTypes = requestedType;
          }
        }
      }
      ItemList<SqlConditionNode> typeConditions = new ItemList<SqlConditionNode>();
      // An empty view-type list adds no type conditions, so only the name filters apply.
      for (int index = 0; (index < viewTypes.Length); ++index) {
        typeConditions.Add(SqlUtilities.CreateColumnCondition("TableType", ComparisonType.EQUAL, viewTypes[index]));
      }
      if ((typeConditions.Eh() != 0)) {
        conditions.Add(SqlUtilities.JoinConditions(typeConditions, SqlLogicalOperator.Or));
      }
      SqlConditionNode criteria = SqlUtilities.JoinConditions(conditions, SqlLogicalOperator.And);
      IResultSet result = QueryTableWithCriteria("sys_tables", SchemaRegistry.I, criteria);
      return result;
    }

    private IResultSet GetViews(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetViews(" + FormatRestrictions(restrictions) + ")", 5);
      ITableTypeExtension tableTypes = internalConnection.Wo();
      IResultSet result = QueryViews(restrictions, tableTypes);
      return result;
    }

    /// <summary>
    /// One or two restrictions give the procedure name, three add catalog and schema, and four add
    /// the procedure type. The extra filter "IncludeFunctions = true" is always appended, so
    /// functions are listed along with procedures.
    /// </summary>
    private IResultSet GetProcedures(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetProcedures(" + FormatRestrictions(restrictions) + ")", 5);
      string procedure = null;
      string catalog = null;
      string schema = null;
      string procedureType = null;
      if ((restrictions.Length < 3)) {
        procedure = restrictions[0];
      }
      else if ((restrictions.Length == 3)) {
        catalog = restrictions[0];
        schema = restrictions[1];
        procedure = restrictions[2];
      }
      else if ((restrictions.Length == 4)) {
        catalog = restrictions[0];
        schema = restrictions[1];
        procedure = restrictions[2];
        procedureType = restrictions[3];
      }
      string[] filterColumns = new string[] {"CatalogName", "SchemaName", 
                  "ProcedureName", 
                  "ProcedureType"};
      string[] filterValues = new string[] {catalog, schema, procedure, procedureType};
      IResultSet result = QuerySystemTable("sys_procedures", filterColumns, filterValues, SchemaRegistry.F, 
                          "IncludeFunctions = true");
      return result;
    }

    /// <summary>
    /// Unlike the other builders, only exactly one restriction is read as the procedure name. A
    /// two-element array matches no branch, so every filter stays null and nothing is filtered.
    /// </summary>
    private IResultSet GetProcedureParameters(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetProcedureParameters(" + FormatRestrictions(restrictions) + ")", 5);
      string procedure = null;
      string catalog = null;
      string schema = null;
      string parameter = null;
      if ((restrictions.Length == 1)) {
        procedure = restrictions[0];
      }
      else if ((restrictions.Length == 3)) {
        catalog = restrictions[0];
        schema = restrictions[1];
        procedure = restrictions[2];
      }
      else if ((restrictions.Length == 4)) {
        catalog = restrictions[0];
        schema = restrictions[1];
        procedure = restrictions[2];
        parameter = restrictions[3];
      }
      string[] filterColumns = new string[] {"CatalogName", "SchemaName", 
                  "ProcedureName", 
                  "ColumnName"};
      string[] filterValues = new string[] {catalog, schema, procedure, parameter};
      IResultSet result = QuerySystemTable("sys_procedureparameters", filterColumns, filterValues, 
                          SchemaRegistry.bjz, "IncludeFunctions = true");
      if ((result != null)) {
        ColumnInfo[] metadata = result.GetMetadata();
        if ((metadata != null)) {
          RowCollection<ValueList> rows = new RowCollection<ValueList>();
          if ((result != null)) {
            ColumnInfo[] columns = result.GetMetadata();
            int catalogIndex = FindColumnIndex(columns, "SPECIFIC_CATALOG");
            int schemaIndex = FindColumnIndex(columns, "SPECIFIC_SCHEMA");
            int parameterIndex = FindColumnIndex(columns, "PARAMETER_NAME");
            // The parameter, name and mode columns must exist because the merge key and the mode
            // rule below depend on them; a missing catalog or schema column is not checked here.
            if ((parameterIndex == -1)) {
              throw ErrorFactory.p(Localizer.L("The column [{0}] does not exist", 
                                                  "PARAMETER_NAME"));
            }
            int nameIndex = FindColumnIndex(columns, "SPECIFIC_NAME");
            if ((nameIndex == -1)) {
              throw ErrorFactory.p(Localizer.L("The column [{0}] does not exist", 
                                                  "SPECIFIC_NAME"));
            }
            int modeIndex = FindColumnIndex(columns, "PARAMETER_MODE");
            if ((modeIndex == -1)) {
              throw ErrorFactory.p(Localizer.L("The column [{0}] does not exist", 
                                                  "PARAMETER_MODE"));
            }
            // Rows are keyed by catalog, schema, upper-cased procedure name and upper-cased
            // parameter name. RETURN rows are skipped. For a repeated key, an IN row followed by
            // an OUT row, or the reverse, leads to existing.B(modeIndex, "INOUT") on the first row
            // kept; any other repeat is dropped. For example, P.X as IN and then P.X as OUT leave
            // one row.
            Hashtable seen = new Hashtable();
            while (result.Next()) {
              string rowCatalog = ((string)(result.GetValue(catalogIndex, 
                                              16)));
              string rowSchema = ((string)(result.GetValue(schemaIndex, 
                                              16)));
              string parameterName = ((string)(result.GetValue(parameterIndex, 
                                              16)));
              string procedureName = ((string)(result.GetValue(nameIndex, 
                                              16))).ToUpperInvariant();
              string mode = ((string)(result.GetValue(modeIndex, 
                                              16)));
              if (StringHelper.oE(mode, "RETURN")) {
                continue;
              }
              parameterName = parameterName.ToUpperInvariant();
              // A null catalog or schema adds nothing between the commas, so "C,,P,X" stands for a
              // null schema.
              string key = rowCatalog + "," + rowSchema + "," + procedureName + "," + parameterName;
              if (seen.ContainsKey(key)) {
                string newMode = ((string)(result.GetValue(modeIndex, 
                                              16)));
                ValueList existing = ((ValueList)(seen[key]));
                string existingMode = ((string)(existing.H(modeIndex)));
                if (((StringHelper.oE(newMode, "IN")
                            && StringHelper.oE(existingMode, "OUT"))
                            || (StringHelper.oE(newMode, "OUT")
                            && StringHelper.oE(existingMode, "IN")))) {
                  existing.B(modeIndex, "INOUT");
                }
              }
              else {
                // Each kept row copies every column in metadata order, so index modeIndex in the
                // copy is the mode column.
                ValueList row = new ValueList();
                for (int index = 0; (index < metadata.Length); ++index) {
                  row.Add(result.GetValue(index));
                }
                seen.Add(key, row);
                rows.Add(row);
              }
            }
          }
          // The loop above has read the original result to its end, so a new result set over the
          // collected rows and the original metadata is returned in its place.
          IResultSet merged = new ResultSetBuilder(internalConnection, null).s(result.GetMetadata(), rows).r();
          return merged;
        }
      }
      return result;
    }

    /// <summary>
    /// Convenience overload with no extra filter.
    /// </summary>
    private IResultSet QuerySystemTable(string table, string[] filterColumns, string[] filterValues, ColumnDescriptor2[] columns) {
      IResultSet result = QuerySystemTable(table, filterColumns, filterValues, columns, (string)(null));
      return result;
    }

    private IResultSet QuerySystemTable(string table, string[] filterColumns, string[] filterValues, ColumnDescriptor2[] columns, string extraFilter) {
      QueryParameterCollection parameters = new QueryParameterCollection();
      string sql = "SELECT * FROM " + table + " ";
      string projection = "SELECT " + BuildSelectList(columns) + " FROM " + table + " ";
      bool first = true;
      if (((filterColumns != null)
            && (filterValues != null))) {
        // Names and values are paired by position, so arrays of different lengths are rejected
        // before any SQL is built.
        if ((filterValues.Length != filterColumns.Length)) {
          throw ErrorFactory.p(ErrorFactory.X("Invalid parameters."));
        }
        int[] indexes = MapColumnIndexes(columns, filterColumns);
        for (int index = 0; (index < filterColumns.Length); ++index) {
          if ((string.IsNullOrEmpty(filterValues[index]))) {
            continue;
          }
          string column = filterColumns[index];
          // When a descriptor whose F equals the filter name exists, that descriptor's O is used
          // as the column in the WHERE clause; otherwise the filter name is used as written.
          if ((indexes[index] != -1)) {
            column = columns[indexes[index]].O;
          }
          if ((first == true)) {
            sql = sql + " WHERE " + column + " LIKE @p" + index;
            first = false;
          }
          else {
            sql = sql + " AND " + column + " LIKE @p" + index;
          }
          parameters.Add(new QueryParameter("p" + index, filterValues[index]));
        }
        // The extra filter is only appended inside this block, so it is dropped when filterColumns
        // or filterValues is null.
        if (!StringHelper.Qj(extraFilter)) {
          if ((first == true)) {
            sql = sql + " WHERE " + extraFilter;
          }
          else {
            sql = sql + " AND " + extraFilter;
          }
        }
      }
      CommandRunner runner = new QueryCommand(false);
      runner.L(DataConnection);
      runner.Jf(SqlParser.Parse(sql));
      runner.q(1);
      runner.MI();
      runner.n(parameters);
      int flags = runner.Mc();
      // The closed-connection error is raised only when DataConnection is not open and bit 2 of
      // runner.Mc() is set.
      if ((!DataConnection.IsOpen()
                  && (((flags & 2)) > 0))) {
        throw ErrorFactory.p("Cannot execute a command on a closed connection.");
      }
      IResultSet rawResult = runner.JG(runner.X());
      // The projection is parsed only to drive metadata and column binding over the raw rows; it
      // is never executed.
      SqlStatement statement = SqlParser.Parse(projection).GetStatement();
      StatementMetadata statementMetadata = new StatementMetadata(internalConnection, statement, rawResult.GetMetadata());
      // SourceResolvesFunctions is set to "Disable" on the metadata built from the projection
      // statement.
      statementMetadata.o(DbOptions.SourceResolvesFunctions, "Disable");
      MetadataResultSet resultSet = new MetadataResultSet(internalConnection, statement, rawResult);
      resultSet.F(CreateResultPolicy(columns));
      resultSet.Y(new ColumnBinder(columns));
      resultSet.m(statementMetadata);
      resultSet.H(false);
      resultSet.H();
      IResultSet result = resultSet;
      return result;
    }

    /// <summary>
    /// Same shaping as QuerySystemTable, but the query is built as a SqlSelectStatement object with
    /// a wildcard column list instead of SQL text, so no parameters are used. A null criteria
    /// leaves the select without a WHERE.
    /// </summary>
    private IResultSet QueryTableWithCriteria(string table, ColumnDescriptor2[] columns, SqlConditionNode criteria) {
      string projection = "SELECT " + BuildSelectList(columns) + " FROM " + table + " ";
      SqlSelectStatement select = new SqlSelectStatement(null);
      select.SetTable(SqlTable.CreateBuilder(table).Build());
      SqlCollection<SqlColumn> selectColumns = new SqlCollection<SqlColumn>();
      selectColumns.Add(new SqlWildcardColumn());
      select.SetColumns(selectColumns);
      if ((criteria != null)) {
        select.SetCriteria(criteria);
      }
      CommandRunner runner = new QueryCommand(false);
      runner.L(DataConnection);
      runner.Jf(new SqlParser(null, select, StatementType.SELECT));
      runner.q(1);
      runner.MI();
      int flags = runner.Mc();
      if ((!DataConnection.IsOpen()
                  && (((flags & 2)) > 0))) {
        throw ErrorFactory.p("Cannot execute a command on a closed connection.");
      }
      IResultSet rawResult = runner.JG(runner.X());
      SqlStatement statement = SqlParser.Parse(projection).GetStatement();
      StatementMetadata statementMetadata = new StatementMetadata(internalConnection, statement, rawResult.GetMetadata());
      statementMetadata.o(DbOptions.SourceResolvesFunctions, "Disable");
      MetadataResultSet resultSet = new MetadataResultSet(internalConnection, statement, rawResult);
      resultSet.F(CreateResultPolicy(columns));
      resultSet.Y(new ColumnBinder(columns));
      resultSet.m(statementMetadata);
      resultSet.H(false);
      resultSet.H();
      IResultSet result = resultSet;
      return result;
    }
    
    /// <summary>
    /// Returns the first column of the first row as a string. Both a missing row and a null value
    /// give "".
    /// </summary>
    private string ExecuteScalarString(string sql) {
      CommandRunner runner = this.CreateCommandRunner(1, sql);
      IResultSet result = runner.JG(runner.X());
      if ((result.Next() == true)) {
        object value = result.GetValue(0);
        if ((value == null)) {
          return "";
        }
        return value.ToString();
      }
      return "";
    }

    /// <summary>
    /// The name must match a definition through StringHelper.oE, or the call throws. The
    /// restriction count may be lower than the defined count but not higher. For example,
    /// ConstantNames.t defines no restrictions, so any non-empty array throws for it, while null or
    /// an empty array passes.
    /// </summary>
    private void ValidateCollection(string collectionName, string[] restrictions) {
      this.GetCollectionDefinitions();
      bool found = false;
      int restrictionCount = -1;
      foreach (CollectionDefinition definition in collectionDefinitions) {
        if (StringHelper.oE(definition.E, collectionName)) {
          found = true;
          restrictionCount = definition.bkh.Length;
          break;
        }
      }
      if ((found == false)) {
        throw ErrorFactory.p("The requested collection (" + collectionName + ") is not defined.");
      }
      if (((restrictions != null)
            && (restrictions.Length > restrictionCount))) {
        throw ErrorFactory.p("More restrictions were provided than the requested " +
                    "schema (\'" + collectionName + "\') supports.");
      }
    }

    /// <summary>
    /// Same restriction layout as GetColumns and the same sys_tablecolumns table, but shaped with
    /// the SchemaRegistry.bkg descriptors.
    /// </summary>
    private IResultSet GetViewColumns(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetViewColumns(" + FormatRestrictions(restrictions) + ")", 5);
      string table = null;
      string catalog = null;
      string schema = null;
      string column = null;
      if ((restrictions.Length < 3)) {
        table = restrictions[0];
      }
      else if (((restrictions.Length == 3)
                    || (restrictions.Length == 4))) {
        catalog = restrictions[0];
        schema = restrictions[1];
        table = restrictions[2];
      }
      if ((restrictions.Length == 4)) {
        column = restrictions[3];
      }
      string[] filterColumns = new string[] {"TABLE_CATALOG", 
                  "TABLE_SCHEMA", 
                  "TABLE_NAME", 
                  "ColumnName"};
      string[] filterValues = new string[] {catalog, schema, table, column};
      IResultSet result = QuerySystemTable("sys_tablecolumns", filterColumns, filterValues, SchemaRegistry.bkg);
      return result;
    }

    /// <summary>
    /// Only data access that implements IRelationalDataAccess can list catalogs; any other kind
    /// throws ArgumentException, which GetSchema then passes through ErrorFactory.n.
    /// </summary>
    private IResultSet GetCatalogs(string[] restrictions) {
      IDataAccess dataAccess = DataConnection.fa();
      IRelationalDataAccess relational = (dataAccess as IRelationalDataAccess);
      if ((relational == null)) {
        throw new ArgumentException("Invalid collection");
      }
      // After GetSchema's padding the array always has at least one entry, so the length test only
      // matters for other callers.
      string name = ((restrictions.Length > 0)
              ? restrictions[0]
              : null);
      IResultSet result = relational.GetRelationalCatalogs(name);
      return result;
    }
    
    /// <summary>
    /// Same rule as GetCatalogs: without IRelationalDataAccess the collection is rejected.
    /// </summary>
    private IResultSet GetUsers(string[] restrictions) {
      IDataAccess dataAccess = DataConnection.fa();
      IRelationalDataAccess relational = (dataAccess as IRelationalDataAccess);
      if ((relational == null)) {
        throw new ArgumentException("Invalid collection");
      }
      string name = ((restrictions.Length > 0)
              ? restrictions[0]
              : null);
      IResultSet result = relational.GetRelationalUsers(name);
      return result;
    }
    
    /// <summary>
    /// Builds a one-row DataTable in memory. The two identifier quote characters each cost one
    /// query against sys_sqlinfo, so this collection needs a working DataConnection. The parameter
    /// marker format and the maximum parameter name length come from HubSpotFactory.baseOptions,
    /// with defaults "@{0}" and 128.
    /// </summary>
    private DataTable GetDataSourceInformation() {
      Log(LogModule.JH, "ADOConnectionImpl.GetDataSourceInformation()", 5);
      DataTable table = new DataTable(ConstantNames.t);
      table.Columns.Add(DataSourceColumns.Y, typeof(string));
      table.Columns.Add(DataSourceColumns.A, typeof(string));
      table.Columns.Add(DataSourceColumns.t, typeof(bool));
      table.Columns.Add(DataSourceColumns.f, typeof(string));
      table.Columns.Add(DataSourceColumns.W, typeof(string));
      table.Columns.Add(DataSourceColumns.d, typeof(string));
      table.Columns.Add(DataSourceColumns.S, typeof(string));
      table.Columns.Add(DataSourceColumns.K, typeof(GroupByBehavior));
      table.Columns.Add(DataSourceColumns.R, typeof(string));
      table.Columns.Add(DataSourceColumns.x, typeof(IdentifierCase));
      table.Columns.Add(DataSourceColumns.P, typeof(bool));
      table.Columns.Add(DataSourceColumns.V, typeof(string));
      table.Columns.Add(DataSourceColumns.L, typeof(string));
      table.Columns.Add(DataSourceColumns.U, typeof(int));
      table.Columns.Add(DataSourceColumns.M, typeof(string));
      table.Columns.Add(DataSourceColumns.C, typeof(string));
      table.Columns.Add(DataSourceColumns.I, typeof(IdentifierCase));
      table.Columns.Add(DataSourceColumns.O, typeof(string));
      table.Columns.Add(DataSourceColumns.N, typeof(string));
      table.Columns.Add(DataSourceColumns.H, typeof(SupportedJoinOperators));
      table.Columns.Add(DataSourceColumns.e, typeof(bool));
      table.Columns.Add(DataSourceColumns.q, typeof(string));
      table.Columns.Add(DataSourceColumns.b, typeof(bool));
      table.Columns.Add(DataSourceColumns.J, typeof(bool));
      table.Columns.Add(DataSourceColumns.G, typeof(bool));
      table.Columns.Add(DataSourceColumns.z, typeof(bool));
      table.Columns.Add(DataSourceColumns.AY, typeof(bool));
      table.Columns.Add(DataSourceColumns.AA, typeof(bool));
      table.Columns.Add(DataSourceColumns.Ad, typeof(bool));
      table.Columns.Add(DataSourceColumns.AS, typeof(string));
      table.Columns.Add(DataSourceColumns.AK, typeof(bool));
      table.Columns.Add(DataSourceColumns.AR, typeof(bool));
      table.Columns.Add(DataSourceColumns.Ax, typeof(bool));
      table.Columns.Add(DataSourceColumns.AP, typeof(bool));
      table.Columns.Add(DataSourceColumns.AV, typeof(string));
      table.Columns.Add(DataSourceColumns.AL, typeof(string));
      // Values are assigned to the new row by column name, so each assignment relies on the column
      // added with the same DataSourceColumns member above.
      DataRow row = table.NewRow();
      row[DataSourceColumns.Y] = "\\.";
      row[DataSourceColumns.A] = DataSource;
      row[DataSourceColumns.t] = "true";
      row[DataSourceColumns.f] = GetIdentifierQuoteOpen();
      row[DataSourceColumns.W] = this.GetIdentifierQuoteClose();
      row[DataSourceColumns.d] = ServerVersion;
      row[DataSourceColumns.S] = ServerVersion;
      row[DataSourceColumns.K] = "2";
      row[DataSourceColumns.R] = "(^\\[\\p{Lo}\\p{Lu}\\p{Ll}_@#][\\p{Lo}\\p{Lu}\\p{Ll}\\p{Nd}@$#_]*$)|(^\\[[^\\]\\0]|\\]\\]+\\]$)|(^\\\"[^\\\"\\0]|\\\"\\\"+\\\"$)";
      row[DataSourceColumns.x] = "1";
      row[DataSourceColumns.P] = "false";
      row[DataSourceColumns.V] = HubSpotFactory.baseOptions.GetConfigAsString(DbOptions.ParameterMarkerFormat, 
                  "@{0}");
      row[DataSourceColumns.L] = "@[\\p{Lo}\\p{Lu}\\p{Ll}\\p{Lm}_@#][\\p{Lo}\\p{Lu}\\p{Ll}\\p{Lm}\\p{Nd}\\uff3f_@#\\$]*(?=\\s+|$)";
      row[DataSourceColumns.U] = HubSpotFactory.baseOptions.GetConfigAsInteger(DbOptions.ParameterNameMaxLength, 
                  128);
      row[DataSourceColumns.M] = "^[\\p{Lo}\\p{Lu}\\p{Ll}\\p{Lm}_@#][\\p{Lo}\\p{Lu}\\p{Ll}\\p{Lm}\\p{Nd}\\uff3f_@#\\$]*(?=\\s+|$)";
      row[DataSourceColumns.C] = "(([^\\[]|\\]\\])*)";
      row[DataSourceColumns.I] = "1";
      row[DataSourceColumns.O] = ";";
      row[DataSourceColumns.N] = "'(([^']|'')*)'";
      row[DataSourceColumns.H] = ((JoinSupport)(15));
      row[DataSourceColumns.e] = true;
      row[DataSourceColumns.q] = "@";
      row[DataSourceColumns.b] = true;
      row[DataSourceColumns.J] = false;
      row[DataSourceColumns.G] = true;
      row[DataSourceColumns.z] = true;
      row[DataSourceColumns.AY] = false;
      row[DataSourceColumns.AA] = true;
      row[DataSourceColumns.Ad] = true;
      row[DataSourceColumns.AS] = "M";
      row[DataSourceColumns.AK] = true;
      row[DataSourceColumns.AR] = false;
      row[DataSourceColumns.Ax] = true;
      row[DataSourceColumns.AP] = true;
      row[DataSourceColumns.AV] = DataSource;
      row[DataSourceColumns.AL] = ServerVersion;
      table.Rows.Add(row);
      DataTable result = table;
      return result;
    }
    
    /// <summary>
    /// Rows come from the collection definitions, so the list matches exactly what
    /// ValidateCollection accepts.
    /// </summary>
    private IResultSet GetMetadataCollections() {
      Log(LogModule.JH, "ADOConnectionImpl.GetMetadataCollection()", 5);
      IResultSet result = BuildResultSet(SchemaRegistry.bkc, BuildMetadataCollectionRows());
      return result;
    }
    
    /// <summary>
    /// One row per defined restriction, built in the order of the definitions.
    /// </summary>
    private IResultSet GetRestrictions() {
      Log(LogModule.JH, "ADOConnectionImpl.GetRestrictions()", 5);
      IResultSet result = BuildResultSet(SchemaRegistry.bkd, BuildRestrictionRows());
      return result;
    }
    
    /// <summary>
    /// One or two restrictions give the table name; three or more give catalog, schema and table.
    /// Any fourth or fifth entry is not used as a filter.
    /// </summary>
    private IResultSet GetIndexes(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetIndexes(" + FormatRestrictions(restrictions) + ")", 5);
      string table = null;
      string catalog = null;
      string schema = null;
      if (((restrictions != null)
            && (restrictions.Length > 0))) {
        string[] copy = new string[restrictions.Length];
        restrictions.CopyTo(copy, 0);
        if ((restrictions.Length < 3)) {
          table = copy[0];
        }
        else {
          catalog = restrictions[0];
          schema = restrictions[1];
          table = restrictions[2];
        }
      }
      string[] filterColumns = new string[] {"INDEX_CATALOG", 
                  "INDEX_SCHEMA", 
                  "TABLE_NAME"};
      string[] filterValues = new string[] {catalog, schema, table};
      IResultSet result = QuerySystemTable("sys_indexes", filterColumns, filterValues, SchemaRegistry.bka);
      return result;
    }
    
    /// <summary>
    /// Queries the same sys_indexes table with the same filters as GetIndexes; only the
    /// SchemaRegistry.R descriptors that shape the output differ.
    /// </summary>
    private IResultSet GetIndexColumns(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetIndexColumns(" + FormatRestrictions(restrictions) + ")", 5);
      string table = null;
      string catalog = null;
      string schema = null;
      if (((restrictions != null)
            && (restrictions.Length > 0))) {
        string[] copy = new string[restrictions.Length];
        restrictions.CopyTo(copy, 0);
        if ((restrictions.Length < 3)) {
          table = copy[0];
        }
        else {
          catalog = restrictions[0];
          schema = restrictions[1];
          table = restrictions[2];
        }
      }
      string[] filterColumns = new string[] {"INDEX_CATALOG", 
                  "INDEX_SCHEMA", 
                  "TABLE_NAME"};
      string[] filterValues = new string[] {catalog, schema, table};
      IResultSet result = QuerySystemTable("sys_indexes", filterColumns, filterValues, SchemaRegistry.R);
      return result;
    }
    
    /// <summary>
    /// One or two restrictions filter on the constraint name only; three give catalog, schema and
    /// table; four or more add the constraint. A fifth entry is not used. The fixed fifth filter
    /// value "FOREIGNKEY_TYPE_IMPORT" is always sent as a LIKE on ForeignKeyType.
    /// </summary>
    private IResultSet GetForeignKeys(string[] restrictions) {
      Log(LogModule.JH, "ADOConnectionImpl.GetForeignKeys(" + FormatRestrictions(restrictions) + ")", 5);
      string table = null;
      string catalog = null;
      string schema = null;
      string constraint = null;
      if ((restrictions.Length < 3)) {
        constraint = restrictions[0];
      }
      else if ((restrictions.Length == 3)) {
        catalog = restrictions[0];
        schema = restrictions[1];
        table = restrictions[2];
      }
      else if ((restrictions.Length >= 4)) {
        catalog = restrictions[0];
        schema = restrictions[1];
        table = restrictions[2];
        constraint = restrictions[3];
      }
      string[] filterColumns = new string[] {"TABLE_CATALOG", 
                  "TABLE_SCHEMA", "TABLE_NAME", 
                  "CONSTRAINT_NAME", 
                  "ForeignKeyType"};
      string[] filterValues = new string[] {catalog, schema, table, constraint, 
                  "FOREIGNKEY_TYPE_IMPORT"};
      IResultSet result = QuerySystemTable("sys_foreignkeys", filterColumns, filterValues, SchemaRegistry.bkb);
      return result;
    }
    
    private IResultSet GetDataTypes() {
      Log(LogModule.JH, "ADOConnectionImpl.GetDataTypes()", 5);
      // Built only once for the whole process: the type list comes from the internal connection's
      // data-type extension when it has one, or from SchemaRegistry.X() otherwise.
      if ((dataTypeRows == null)) {
        ValueList rows = new ValueList();
        IDataTypeExtension extension = internalConnection.WU();
        int[] types = new int[0];
        if ((extension != null)) {
          DataTypeInfo[] infos = extension.GetSupportedDataTypes();
          types = new int[infos.Length];
          for (int index = 0; (index < infos.Length); index++) {
            types[index] = infos[index].DataType;
          }
        }
        else {
          types = SchemaRegistry.X();
        }
        for (int index = 0; (index < types.Length); ++index) {
          int dataType = types[index];
          rows.Add(CreateDataTypeRow(dataType));
        }
        dataTypeRows = rows;
      }
      IResultSet result = BuildResultSet(SchemaRegistry.bkf, dataTypeRows);
      return result;
    }
    
    /// <summary>
    /// Before Open there is no internal connection, so an empty result with the reserved-word
    /// columns is returned.
    /// </summary>
    private IResultSet GetReservedWords() {
      Log(LogModule.JH, "ADOConnectionImpl.GetReservedWords()", 5);
      if ((internalConnection == null)) {
        IResultSet empty = BuildResultSet(SchemaRegistry.bke, new ValueList());
        return empty;
      }
      // Empty entries are removed, so "SELECT,,FROM" gives two rows, not three.
      string[] words = internalConnection.TY().Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
      ValueList rows = new ValueList();
      foreach (string word in words) {
        ValueList row = new ValueList();
        row.Add(word);
        rows.Add(row);
      }
      IResultSet result = (BuildResultSet(SchemaRegistry.bke, rows));
      return result;
    }
    
    /// <summary>
    /// Platform defaults to "ado". Because the value is put into the SQL text rather than bound as
    /// a parameter, single quotes are doubled, so o'x becomes 'o''x'. Invisible properties are
    /// included only when StringHelper.ob(restrictions[1], false) returns true.
    /// </summary>
    private IResultSet GetConnectionProperties(string[] restrictions) {
      Log(LogModule.J, ((("ADOConnectionImpl.GetConnectionProperties(" + FormatRestrictions(restrictions)) + ")")), 5);
      string platform = ((restrictions.Length >= 1)
              ? restrictions[0]
              : null);
      if ((platform == null)) {
        platform = "ado";
      }
      StringBuilder sql = new StringBuilder();
      sql.Append("SELECT * FROM ").Append("sys_connection_props");
      sql.Append(" WHERE platform = \'" + platform.Replace("'", "''") + "\' ");
      bool includeHidden = ((restrictions.Length >= 2)
              && StringHelper.ob(restrictions[1], false));
      if ((includeHidden)) {
        sql.Append(" AND visible in (true, false) ");
      }
      else {
        sql.Append(" AND visible in (true) ");
      }
      CommandRunner runner = new QueryCommand(false);
      runner.L(DataConnection);
      runner.Jf(SqlParser.Parse(sql.ToString()));
      runner.q(1);
      runner.MI();
      IResultSet result = runner.JG(new QueryParameterCollection());
      return result;
    }
    
    private string GetIdentifierQuoteOpen() {
      string quote = ExecuteScalarString("SELECT VALUE FROM sys_sqlinfo WHERE NAME = 'IDENTIFIER_QUOTE_OPEN_CHAR'");
      return quote;
    }
    
    private string GetIdentifierQuoteClose() {
      string quote = ExecuteScalarString(
                      "SELECT VALUE FROM sys_sqlinfo WHERE NAME = 'IDENTIFIER_QUOTE_CLOSE_CHAR'");
      return quote;
    }
    
    /// <summary>
    /// Builds a "SELECT col, ... FROM TABLE_EMPTY" statement only for its parsed shape. It then
    /// wraps the given rows with one MetaInfo per descriptor, built from its F and J. Each entry of
    /// values must be a ValueList, or the cast throws, and any failure goes through ErrorFactory.n.
    /// </summary>
    private IResultSet BuildResultSet(ColumnDescriptor2[] columns, ValueList values) {
      try {
        MetaInfo[] metadata = new MetaInfo[columns.Length];
        StringBuilder sql = new StringBuilder();
        sql.Append("SELECT ");
        for (int index = 0; (index < columns.Length); ++index) {
          if ((index > 0)) {
            sql.Append(", ");
          }
          sql.Append(columns[index].F);
          metadata[index] = new MetaInfo(-1, "", "", "", "", columns[index].F, 
                              columns[index].F, columns[index].J, 0, 
                              2000, 0, 0, false, false, false, true, 
                              true, false, false, 
                              null, null, null);
        }
        sql.Append(" FROM TABLE_EMPTY");
        SqlParser parser = SqlParser.Parse(sql.ToString());
        RowCollection<ValueList> rows = new RowCollection<ValueList>();
        foreach (object value in values) {
          rows.Add((ValueList)(value));
        }
        // Before Open, the fallback connection stands in, so metadata collections and restrictions
        // can be listed on an unopened instance.
        InternalConnection connection = internalConnection;
        if ((connection == null)) {
          connection = GetFallbackConnection();
        }
        IResultSet result = new ResultSetBuilder(connection, 
                                          null).s(
                      metadata, rows).n(CreateResultPolicy(columns), new ColumnBinder(columns), parser.GetStatement(), true).r();
        return result;
      }
      catch (Exception ex) {
        throw ErrorFactory.n(ex);
      }
    }
    
    private ValueList ToValueList(string[] items) {
      ValueList list = new ValueList();
      for (int index = 0; (index < items.Length); ++index) {
        list.Add(items[index]);
      }
      return list;
    }
    
    /// <summary>
    /// Joins descriptors with commas, writing "Y() as F" when L is set and "O as F" otherwise. For
    /// example, two plain descriptors give "O1 as F1,O2 as F2".
    /// </summary>
    private string BuildSelectList(ColumnDescriptor2[] columns) {
      StringBuilder builder = new StringBuilder();
      foreach (ColumnDescriptor2 column in columns) {
        if (builder.Length != 0) {
          builder.Append(",");
        }
        if (column.L != null) {
          builder.Append(((column.Y + "() as ")) + column.F);
        }
        else {
          builder.Append(((column.O + " as ")) + column.F);
        }
      }
      string result = builder.ToString();
      return result;
    }
    
    /// <summary>
    /// For each name, returns the index of the descriptor whose F matches, or -1. The loop does not
    /// stop at the first hit, so with duplicates the last matching descriptor wins.
    /// </summary>
    private int[] MapColumnIndexes(ColumnDescriptor2[] columns, string[] names) {
      int[] indexes = new int[names.Length];
      for (int nameIndex = 0; (nameIndex < names.Length); ++nameIndex) {
        indexes[nameIndex] = -1;
        for (int columnIndex = 0; (columnIndex < columns.Length); ++columnIndex) {
          if (StringHelper.oE(names[nameIndex], columns[columnIndex].F)) {
            indexes[nameIndex] = columnIndex;
          }
        }
      }
      return indexes;
    }
    
    /// <summary>
    /// Used only to build log text: null entries print as null and others in single quotes, so
    /// {null, "Deals"} gives null,'Deals'. A null array is not handled here.
    /// </summary>
    private string FormatRestrictions(string[] restrictions) {
      StringBuilder builder = new StringBuilder();
      foreach (string restriction in restrictions) {
        if (builder.Length != 0) {
          builder.Append(",");
        }
        builder.Append(((restriction == null)
                        ? "null"
                        : (((("\'" + restriction) + "\'")))));
      }
      string result = builder.ToString();
      return result;
    }
    
    /// <summary>
    /// Returns 22 values by position, and the order must match the SchemaRegistry.bkf descriptors
    /// used in GetDataTypes. Flags are bool values turned into "True" or "False". For a string
    /// type, the entry after the first "TRUE" reads "False", the primitive-or-string entry "True",
    /// the not-object entry "True" and the unsigned entry "False", and both quote entries are a
    /// single quote.
    /// </summary>
    private ValueList CreateDataTypeRow(int dataType) {
      Type type = SchemaRegistry.n(dataType);
      ValueList row = new ValueList();
      row.Add(SchemaRegistry.C(dataType));
      row.Add(dataType);
      row.Add(null);
      row.Add(null);
      row.Add(null);
      row.Add(type.ToString());
      row.Add(null);
      row.Add("TRUE");
      row.Add(null);
      row.Add(null);
      row.Add("" + (type != typeof(string)));
      row.Add(null);
      row.Add("" + (type.IsPrimitive || (type == typeof(string))));
      row.Add(null);
      row.Add("TRUE");
      row.Add("" + (type != typeof(object)));
      row.Add(null);
      row.Add("" + ((type == typeof(byte)) || (type == typeof(ushort)) || (type == typeof(uint)) || (type == typeof(ulong))));
      // Only string, DateTime, TimeSpan and Guid get a single quote as both literal prefix and
      // suffix; every other type gets nulls there.
      if (((type == typeof(string)) 
              || (type == typeof(DateTime)) 
              || (type == typeof(TimeSpan)) 
              || (type == typeof(Guid)))) {
        row.Add("\'");
        row.Add("\'");
      }
      else {
        row.Add(null);
        row.Add(null);
      }
      row.Add(null);
      row.Add(null);
      ValueList result = row;
      return result;
    }
    
    private ValueList GetCollectionDefinitions() {
      if ((collectionDefinitions == null)) {
        ValueList definitions = new ValueList();
        definitions.Add(new CollectionDefinition(ConstantNames.t, new RestrictionDefinition[] {}));
        definitions.Add(new CollectionDefinition(ConstantNames.v, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), new RestrictionDefinition("TableType", 3)}, 3));
        definitions.Add(new CollectionDefinition(ConstantNames.s, new RestrictionDefinition[] {}));
        definitions.Add(new CollectionDefinition(ConstantNames.H, new RestrictionDefinition[] {}));
        definitions.Add(new CollectionDefinition(ConstantNames.d, new RestrictionDefinition[] {
                    new RestrictionDefinition("Target", 0), 
                    new RestrictionDefinition("IncludeInVisible", 1)}));
        definitions.Add(new CollectionDefinition(ConstantNames.P, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), new RestrictionDefinition("Column", 3)}));
        definitions.Add(new CollectionDefinition(ConstantNames.U, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), 
                    new RestrictionDefinition("TableType", 3)}));
        definitions.Add(new CollectionDefinition(ConstantNames.W, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), new RestrictionDefinition("Column", 3)}));
        definitions.Add(new CollectionDefinition(ConstantNames.Y, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Name", 2), 
                    new RestrictionDefinition("RoutineType", 3)}));
        definitions.Add(new CollectionDefinition(ConstantNames.X, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Name", 2), 
                    new RestrictionDefinition("ParameterName", 3)}));
        definitions.Add(new CollectionDefinition(ConstantNames.R, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), new RestrictionDefinition("Name", 3)}));
        definitions.Add(new CollectionDefinition(ConstantNames.A, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), 
                    new RestrictionDefinition("TableUniqueKey", 3), 
                    new RestrictionDefinition("Name", 4)}));
        definitions.Add(new CollectionDefinition(ConstantNames.N, new RestrictionDefinition[] {
                    new RestrictionDefinition("Catalog", 0), new RestrictionDefinition("Schema", 1), 
                    new RestrictionDefinition("Table", 2), 
                    new RestrictionDefinition("TableForeignKey", 3), 
                    new RestrictionDefinition("ColumnName", 4)}));
        definitions.Add(new CollectionDefinition(ConstantNames.q, new RestrictionDefinition[] {}));
        definitions.Add(new CollectionDefinition(ConstantNames.m, new RestrictionDefinition[] {}));
        // Catalog and user collections are listed only when the internal connection's data access
        // is relational. Because the result is cached in a static field, a first build before Open
        // leaves them out for every later instance.
        if ((internalConnection != null)) {
          IDataAccess dataAccess = internalConnection.fa();
          IRelationalDataAccess relational = (dataAccess as IRelationalDataAccess);
          if ((relational != null)) {
            definitions.Add(new CollectionDefinition(ConstantNames.J, new RestrictionDefinition[] {new RestrictionDefinition("Name", 0)}));
            definitions.Add(new CollectionDefinition(ConstantNames.E, new RestrictionDefinition[] {new RestrictionDefinition("Name", 0)}));
          }
        }
        collectionDefinitions = definitions;
      }
      ValueList result = collectionDefinitions;
      return result;
    }
    
    /// <summary>
    /// Each row repeats definition.L in its second and third cells, or "" when L is null, after the
    /// collection name.
    /// </summary>
    private ValueList BuildMetadataCollectionRows() {
      this.GetCollectionDefinitions();
      ValueList rows = new ValueList();
      foreach (CollectionDefinition definition in collectionDefinitions) {
        rows.Add(this.ToValueList(new string[] {
                            definition.E, 
                            ((definition.L == null)
                                    ? ""
                                    : (definition.L + "")), 
                            ((definition.L == null)
                                    ? ""
                                    : (definition.L + ""))}));
      }
      ValueList result = rows;
      return result;
    }
    
    /// <summary>
    /// Produces one four-cell row for each restriction of each collection; a collection with no
    /// restrictions adds no rows.
    /// </summary>
    private ValueList BuildRestrictionRows() {
      this.GetCollectionDefinitions();
      ValueList rows = new ValueList();
      foreach (CollectionDefinition definition in collectionDefinitions) {
        RestrictionDefinition[] restrictionList = definition.bkh;
        for (int index = 0; (index < restrictionList.Length); ++index) {
          RestrictionDefinition restriction = restrictionList[index];
          rows.Add(this.ToValueList(new string[] {
                              definition.E, restriction.E, restriction.W, 
                              ((restriction.C == null)
                                      ? ""
                                      : ((restriction.C + "")))}));
        }
      }
      ValueList result = rows;
      return result;
    }
    
    /// <summary>
    /// Returns a new DefaultResultPolicy as soon as any descriptor has a non-null L, and null when
    /// none has.
    /// </summary>
    private ResultPolicy CreateResultPolicy(ColumnDescriptor2[] columns) {
      DefaultResultPolicy policy = null;
      for (int index = 0; (index < columns.Length); ++index) {
        ColumnDescriptor2 column = columns[index];
        if ((column.L != null)) {
          if ((policy == null)) {
            return new DefaultResultPolicy();
          }
        }
      }
      ResultPolicy result = policy;
      return result;
    }
    
    /// <summary>
    /// A column whose alias passes StringHelper.Qj is matched by its column name; any other column
    /// is matched only by its alias. The first match wins, and a null array gives -1.
    /// </summary>
    private int FindColumnIndex(ColumnInfo[] columns, string name) {
      if ((columns == null)) {
        return -1;
      }
      for (int index = 0; (index < columns.Length); ++index) {
        ColumnInfo column = columns[index];
        if (StringHelper.Qj(column.GetColumnAlias())) {
          if (StringHelper.oE(column.GetColumnName(), name)) {
            return index;
          }
        }
        else if (StringHelper.oE(column.GetColumnAlias(), name)) {
          return index;
        }
      }
      return -1;
    }

    /// <summary>
    /// Messages are dropped when no handler was set; otherwise the code and text are passed to it
    /// in an InfoMessageEventArgs with this connection as sender.
    /// </summary>
    void IConnectionMessageSink.F(string message, int code) {
      if ((infoMessageHandler != null)) {
        infoMessageHandler(this, new InfoMessageEventArgs(code, message));
      }
    }
    
    void ITransformEvents.FireTransformSchema(TransformEventArgs args) {
      if ((transformSchemaHandler != null)) {
        // DynamicInvoke passes exactly two arguments, so the stored delegate must accept (sender,
        // args); an exception thrown by the handler reaches the caller wrapped in
        // TargetInvocationException.
        transformSchemaHandler.DynamicInvoke(new Object[] {this, args});
      }
    }
    
    /// <summary>
    /// Created once under the name "ADO Alternative" and reused. When settingsSource is not empty,
    /// the properties parsed from it are copied in one by one, so the fallback gets the same
    /// settings text as Open.
    /// </summary>
    private InternalConnection GetFallbackConnection() {
      if ((fallbackConnection == null)) {
        fallbackConnection = new InternalConnection("ADO Alternative");
        if (!StringHelper.Qj(settingsSource)) {
          ConnectionProperties properties = ColumnLookup.r(settingsSource);
          MapEntryEnumerator entries = properties.k();
          while (entries.SU()) {
            string name = (string)(entries.Sf());
            object value = properties.k(name);
            fallbackConnection.w(name, value);
          }
        }
      }
      InternalConnection result = fallbackConnection;
      return result;
    }
    
    /// <summary>
    /// Does nothing before Open, so schema calls made on an unopened instance leave no log entries.
    /// </summary>
    private void Log(LogModule module, string message, int level) {
      if ((internalConnection != null)) {
        internalConnection.GetLogger().Log(level, module, message);
      }
    }
    
    /// <summary>
    /// Signature of the handler stored in infoMessageHandler and called from
    /// IConnectionMessageSink.F.
    /// </summary>
    public delegate void InfoMessageHandler(object sender, InfoMessageEventArgs e);
  }
}
