/*
 * Runs SQL over an analytics service through a chain of data-access layers, each built on
 * ProxyIDataAccess with a next layer below it. TopLevelDataAccess binds parameter values,
 * ResultCachingAccess gives a repeated SELECT its stored rows, SchemaDataAccess narrows the table
 * list and keeps columns per table, and QueryDataAccess runs a sliced SELECT part by part directly
 * on RawDataAccess, which it expects as its next layer. RawDataAccess maps each table to a
 * TableScript, which TableScripts reads from .rsd files or the schema definition. It runs the
 * script's operation page by page into JsonRecord rows and wraps them in ResultRows, which type
 * each value by its column, and the engine's RowFilter applies what the service did not.
 * QueryEvaluatorBase records, for the engine, which parts of a SELECT the service cannot run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using EvdeFen.Sql;

namespace AnalyticsConnector {
  /// <summary>
  /// The bottom of the data-access chain: tables and columns are the connection's table scripts (TableScripts), and a
  /// statement runs as the operations GoogleAnalyticsConfig registers ("MELMETRO.GOOGLEANALYTICSADOOPS." + name): a
  /// SELECT as the operation its table's script calls, on the connection's properties and the values the script sets,
  /// again for each next page its rows ("rows@next") or the operation (PAGEPROVIDER) ask for; the procedures
  /// CreateSchema and the OAuth ones as theirs. The rows come back as a result set.
  /// </summary>
  internal class RawDataAccess : ProxyIDataAccess {
    /// <summary>
    /// Joined to the operation name to find its type; every name passed to Run is upper case
    /// (TableScript upper-cases the script's operation, Procedure and TestConnection use upper-case
    /// literals), so e.g. "CREATESCHEMA" is looked up as Prefix + "CREATESCHEMA".
    /// </summary>
    private const string Prefix = "MELMETRO.GOOGLEANALYTICSADOOPS.";
    /// <summary>
    /// The order here is the parameters' order: GetProcedureParameters numbers them 1 to 7 as
    /// listed.
    /// </summary>
    private static readonly string[] CreateSchemaInputs = { "TableName", "Description", "Dimensions", "Metrics", "Profile", "PropertyId", "OutputFolder" };
    private readonly CDataConnection connection;

    public RawDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
      // The cast means a connection of any other type throws at construction, not at the first
      // query.
      this.connection = (CDataConnection)connection;
    }

    public override IDataAccess GetNext() {
      // No layer lies below this one.
      return null;
    }

    /// <summary>Runs a registered operation on input and gives the rows it pushes.</summary>
    internal List<JsonRecord> Run(string operation, JsonRecord input, SqlParser query, StateStore store, PageProvider pages) {
      // The operation's class is made fresh with Activator for every run, so an operation keeps
      // nothing between runs except what it puts in the shared objects.
      Type type = GoogleAnalyticsConfig.SchemaTypes.n(Prefix + operation);
      if (type == null) {
        throw new ApiException("500", "The provider has no operation " + operation + ".");
      }
      // The operation finds its collaborators by these keys in any letter case; "statestore" and
      // "PAGEPROVIDER" are how a SELECT's paging state reaches each page's run.
      Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) {
        { "connection", connection }, { "query", query }, { "statestore", store }, { "PAGEPROVIDER", pages }
      };
      List<JsonRecord> rows = new List<JsonRecord>();
      ((IAnalyticsCommand)Activator.CreateInstance(type)).Execute(new ExecutionContext(input, objects, rows.Add));
      // LastResult is replaced only when some row came back; a run with no rows leaves the
      // previous run's value in place.
      if (rows.Count > 0) {
        // A copy of the last row's fields by name, matched in any letter case, so it does not hold
        // the JsonRecord itself.
        Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (string name in rows[rows.Count - 1].Names()) {
          last[name] = rows[rows.Count - 1].mP(name);
        }
        connection.LastResult = last;
      }
      return rows;
    }

    /// <summary>
    /// Catalog, schema and types are not used; every script becomes a TABLE row, all of them when
    /// table is null. Each call reads the scripts again through TableScripts.List.
    /// </summary>
    public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
      List<TableInfo> tables = new List<TableInfo>();
      foreach (TableScript script in TableScripts.List(connection)) {
        if (table == null || ConnectionStringParser2.yi(table, script.Name)) {
          tables.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), script.Name, "TABLE", null, script.Remark, false, null));
        }
      }
      return tables.ToArray();
    }

    public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
      // An unknown or null table gives no script and so an empty column array, not an error.
      TableScript script = TableScripts.Find(connection, table);
      List<ColumnInfo> columns = new List<ColumnInfo>();
      if (script != null) {
        // Columns keep the script's order and include its input (pseudo) columns.
        foreach (ColumnInfo info in script.Columns) {
          if (column == null || ConnectionStringParser2.yi(column, info.GetColumnName())) {
            columns.Add(info);
          }
        }
      }
      return columns.ToArray();
    }

    public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      List<SpInfo> procedures = new List<SpInfo>();
      // The three procedures are fixed here; Procedure maps the same names to operations.
      foreach (string name in new[] { "CreateSchema", "GetOAuthAccessToken", "GetOAuthAuthorizationURL" }) {
        if (procedure == null || ConnectionStringParser2.yi(procedure, name)) {
          procedures.Add(new SpInfo(connection.GetCatalogName(), connection.GetSchemaName(), name, "PROCEDURE", null, null));
        }
      }
      return procedures.ToArray();
    }

    public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      List<SpParameterInfo> parameters = new List<SpParameterInfo>();
      // Only CreateSchema has parameters; any other name, a listed one included, gets an empty
      // array.
      if (ConnectionStringParser2.yi(procedure, "CreateSchema")) {
        foreach (string name in CreateSchemaInputs) {
          // Each is an input (direction 1) string, numbered from 1 by the list's current count.
          parameters.Add(new SpParameterInfo(parameters.Count + 1, null, connection.GetCatalogName(), connection.GetSchemaName(), procedure, name, 1,
            (int)DbType.String, 0, 0, 0, true, false, "string", null, null));
        }
      }
      return parameters.ToArray();
    }

    public override IDataStatement CreateStatement(SQLQuery query) {
      return new DataStatement(connection, query);
    }

    public override PreparedResult PrepareQuery(IDataStatement statement) {
      // Nothing is described ahead of running: no result columns and no parameters.
      return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      SqlParser parser = statement.GetQuery().GetQuery();
      // The SELECT's rows are read first; RowFilter then applies the cloned statement Select
      // returns through local.
      if (parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT) {
        SqlQueryStatement local;
        return RowFilter.Apply(Select(parser, out local), local);
      }
      if (parser.GetStatementType() == EvdeFen.Sql.StatementType.EXEC) {
        // EXEC results are not filtered: the rows go back as the operation gave them.
        return Procedure(parser);
      }
      throw new ApiException("500", "The provider only reads (SELECT) and runs its procedures; the statement '" + parser.GetOriginal() + "' is not supported.");
    }

    /// <summary>The rows a SELECT reads, and (local) the statement the engine's row filter applies to them.</summary>
    internal ResultRows Select(SqlParser parser, out SqlQueryStatement local) {
      // The table name from the parsed statement; Find gives null both for an unknown name and for
      // a null one.
      string table = parser.GetStatement().GetTableName();
      TableScript script = TableScripts.Find(connection, table);
      if (script == null) {
        throw new ApiException("500", "The table " + table + " does not exist.");
      }
      // A script with no api:call whose op carries the provider's prefix has no Operation and
      // cannot be read.
      if (script.Operation == null) {
        throw new ApiException("500", "The script of table " + table + " calls no operation of the provider.");
      }
      // An input (a pseudo or internal column: the date range, the property) is taken only from an "=" every row meets;
      // a second "=" on StartDate and on EndDate gives a second date range (its rows hold its dates).
      Predicate<string> isInput = name => Array.Exists(script.Columns, c => ConnectionStringParser2.yi(c.GetColumnName(), name)
        && (ConnectionStringParser2.Z(c.GetExtraInfo(AnalyticsTableBase.Y), false) || ConnectionStringParser2.Z(c.GetExtraInfo("IsPseudoColumn"), false)));
      // The full WHERE, kept whole for the local statement built further down.
      SqlConditionNode where = parser.GetSelect().GetCriteria();
      // taken holds the inputs a first "=" gave; second holds StartDate or EndDate when a second
      // "=" on it was taken.
      HashSet<string> taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase), second = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      // The predicate adds to taken and second as it runs, so the order RowFilter.Without visits
      // comparisons decides which "=" counts as first. With StartDate='a' AND EndDate='b' AND
      // StartDate='c' AND EndDate='d' both sets get both names and all four leave rest; a third
      // "=" on StartDate fails both Add calls and stays in rest.
      SqlConditionNode rest = where == null ? null : RowFilter.Without(where, c => {
        string name = c.GetLeft() is SqlColumn ? ((SqlColumn)c.GetLeft()).GetColumnName() : null;
        return c.GetOperator() == ComparisonType.EQUAL && name != null && isInput(name)
          && (taken.Add(name) || (ConnectionStringParser2.yi(name, "StartDate") || ConnectionStringParser2.yi(name, "EndDate")) && second.Add(name));
      });
      // The first input still named in what is left of the WHERE, e.g. a "<" on an input or a
      // third "=" on StartDate.
      string refused = rest == null ? null : GaQueryBuilder.NamedColumns(rest, null).Find(isInput);
      // second.Count == 1 means only one of StartDate and EndDate got a second "=", which gives a
      // second range with only one bound, so it is refused too.
      if (refused != null || second.Count == 1) {
        throw new ApiException("500", "The input " + (refused ?? System.Linq.Enumerable.First(second)) + " is taken only from one '=' that every row meets (two on StartDate and two on EndDate give two date ranges); the statement's other condition on it is not supported.");
      }
      // The input starts from the connection's properties, then gets the script's api:set values
      // in file order and the table's name.
      JsonRecord baseInput = connection.Properties();
      foreach (KeyValuePair<string, string> set in script.Sets) {
        baseInput.Em(set.Key, set.Value);
      }
      baseInput.Em("tablename", script.Name);
      // Set to empty once per SELECT, before the first page runs.
      connection.SetConnectionProperty("_currentRowCount", "");
      // One StateStore for all pages of this SELECT, so what a page's run stores is there for the
      // next page's run and, under "attrBuilder", for the filtering below.
      StateStore store = new StateStore();
      List<JsonRecord> rows = new List<JsonRecord>();
      string next = null;
      while (true) {
        JsonRecord input = new JsonRecord();
        // Each page starts from a fresh copy of baseInput, so what one run adds to its input does
        // not reach the next.
        input.CopyFrom(baseInput, true);
        if (next != null) {
          input.Em("rows@next", next);
        }
        // A new PageProvider for each run; only its NextPage after the run is read here.
        PageProvider pages = new PageProvider();
        List<JsonRecord> page = Run(script.Operation, input, parser, store, pages);
        rows.AddRange(page);
        // The paging token is the rows@next field of the page's last row; an empty page gives
        // none.
        string following = page.Count > 0 ? page[page.Count - 1].mP("rows@next") : null;
        // A new token is taken only when it passes the fS check and differs from the one just
        // sent: if page 1 ends with "t1", page 2 runs with "t1"; if page 2 ends with "t1" too, the
        // token is not followed again.
        if (!ConnectionStringParser2.fS(following) && following != next) {
          next = following;
        } else if (pages.NextPage == null || page.Count == 0) {
          break;
        }
      }
      // The rows hold the table's columns the service gave (all of them for a table that is not a report, whose rows
      // may leave out a field; "*" lists all, those not read empty, and a list the internal ones); the engine's row
      // filter applies the statement to them: its WHERE but the "=" on the script's inputs and the conditions sent on
      // columns the rows do not hold, ORDER BY, OFFSET/LIMIT, the select list and COUNT. Another condition or order on
      // a column the rows do not hold is refused.
      SqlQueryStatement select = parser.GetSelect();
      // The query builder the operation left in the store, or null when it left none or something
      // of another type.
      GaQueryBuilder sent = store.Is("attrBuilder") as GaQueryBuilder;
      // For a Reporting service with rows, a column is held only when the first row has a field of
      // that name: with a first row of date and sessions, users is not held. Otherwise every
      // column counts as held.
      Predicate<string> held = name => rows.Count == 0 || !ConnectionStringParser2.yi(baseInput.mP("service"), "Reporting") || Array.Exists(rows[0].Names(), n => ConnectionStringParser2.yi(n, name));
      List<ColumnInfo> columns = new List<ColumnInfo>();
      List<string> keys = new List<string>();
      foreach (ColumnInfo info in script.Columns) {
        // Pseudo (input) columns never become result columns; others do on SELECT *, when held, or
        // when their AnalyticsTableBase.Y info is set.
        if (!ConnectionStringParser2.Z(info.GetExtraInfo("IsPseudoColumn"), false) && (select.IsAsteriskQuery() || held(info.GetColumnName()) || ConnectionStringParser2.Z(info.GetExtraInfo(AnalyticsTableBase.Y), false))) {
          columns.Add(info);
          // keys runs parallel to columns: ResultRows reads column i from each row's field
          // keys[i].
          keys.Add(info.GetColumnName());
        }
      }
      // The criteria are set on the clone, which RowFilter gets through local; the statement the
      // parser gave is not changed here.
      local = (SqlQueryStatement)select.Clone();
      // An AND-part leaves the local WHERE when it compares an input, or compares an unheld column
      // that the builder did not list among its unsupported filters, or when the builder sent it
      // and it names an unheld column; the service has already applied those.
      local.SetCriteria(where == null ? null : Without(where, node => {
        SqlCriteria criteria = node as SqlCriteria;
        SqlColumn column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
        return column != null && (isInput(column.GetColumnName()) || !held(column.GetColumnName()) && sent != null && !System.Linq.Enumerable.Any(sent.GetUnsupportedFilters(), filter => filter.Operand == criteria))
          || sent != null && sent.GetSentFilters().Contains(node) && GaQueryBuilder.NamedColumns(node, null).Exists(name => !held(name));
      }));
      // What remains of the WHERE, and ORDER BY, may not name a script column the rows do not
      // hold, since the row filter would have no values to work on; e.g. ORDER BY country on
      // Reporting rows without country is refused.
      string missing = GaQueryBuilder.NamedColumns(local.GetCriteria(), select.GetOrderBy()).Find(name => !held(name) && Array.Exists(script.Columns, c => ConnectionStringParser2.yi(c.GetColumnName(), name)));
      if (missing != null) {
        throw new ApiException("500", "Google Analytics can not filter or sort the report as the statement's condition or order on " + missing + " asks, and the rows read do not hold that column: add it to the select list.");
      }
      return new ResultRows(columns.ToArray(), keys.ToArray(), rows);
    }

    /// <summary>The condition without its AND-joined parts that leaveOut names, an OR or NOT sent whole too (RowFilter.Without
    /// leaves out comparisons only); null when nothing is left.</summary>
    private static SqlConditionNode Without(SqlConditionNode condition, Predicate<SqlConditionNode> leaveOut) {
      SqlCondition and = condition as SqlCondition;
      // Only an AND is split; its two sides are pruned separately and joined again.
      if (and != null && and.GetLogicOp() == SqlLogicalOperator.And) {
        SqlConditionNode left = Without(and.GetLeft(), leaveOut), right = Without(and.GetRight(), leaveOut);
        // For (A AND B) AND C with B left out, the inner AND gives A and the result is A AND C;
        // when both sides go, null goes up.
        return left == null ? right : right == null ? left : new SqlCondition(left, SqlLogicalOperator.And, right);
      }
      // Any other node, an OR or NOT included, is kept or left out whole.
      return leaveOut(condition) ? null : condition;
    }

    /// <summary>EXEC procedure @name = value, …: the values are the operation's inputs (names without their @).</summary>
    private IResultSet Procedure(SqlParser parser) {
      SqlStatement exec = parser.GetStatement();
      string procedure = exec.GetTableName();
      // Procedure inputs start from the connection's properties; each argument is added after
      // them.
      JsonRecord input = connection.Properties();
      foreach (SqlColumn argument in exec.GetColumns()) {
        SqlExpression value = argument.GetValueExpr();
        // Arguments with no name left after the @ or with no value expression are skipped.
        string name = (argument.GetColumnName() ?? "").TrimStart('@');
        if (name.Length > 0 && value != null) {
          // Every value is passed as its evaluated text, whatever its SQL type.
          input.Em(name, value.Evaluate().GetValueAsString());
        }
      }
      string operation;
      if (ConnectionStringParser2.yi(procedure, "CreateSchema")) {
        operation = "CREATESCHEMA";
      } else if (ConnectionStringParser2.yi(procedure, "GetOAuthAccessToken") || ConnectionStringParser2.yi(procedure, "GetOAuthAuthorizationURL")) {
        operation = "OAUTH";
        // The OAuth procedures share one operation and are told apart by this input, e.g. EXEC
        // GetOAuthAccessToken gives Operation = "googleauthGetOAuthAccessToken".
        input.Em("Operation", "googleauth" + (ConnectionStringParser2.yi(procedure, "GetOAuthAccessToken") ? "GetOAuthAccessToken" : "GetOAuthAuthorizationURL"));
      } else {
        throw new ApiException("500", "The stored procedure " + procedure + " does not exist.");
      }
      // A single run with a fresh store and page provider: procedure results are not paged.
      List<JsonRecord> rows = Run(operation, input, parser, new StateStore(), new PageProvider());
      List<string> names = new List<string>();
      foreach (JsonRecord row in rows) {
        foreach (string name in row.Names()) {
          // Columns are the field names of all rows in the order first seen, matched in any letter
          // case: rows {a, b} and {b, c} give a, b, c. A row without a field reads null there.
          if (!names.Exists(n => ConnectionStringParser2.yi(n, name))) {
            names.Add(name);
          }
        }
      }
      List<ColumnInfo> columns = new List<ColumnInfo>();
      foreach (string name in names) {
        // Every procedure column is typed String, so values come back as their text.
        columns.Add(new ColumnInfo(procedure, null, name, name, (int)DbType.String, 0));
      }
      return new ResultRows(columns.ToArray(), names.ToArray(), rows);
    }

    public override void TestConnection() {
      // Only that the operation runs through matters; the rows it gives are not used, though Run
      // still sets LastResult from them.
      Run("TESTCONNECTION", connection.Properties(), null, new StateStore(), new PageProvider());
    }

    /// <summary>
    /// Connect, Disconnect and Reset do nothing at this layer.
    /// </summary>
    public override void Connect() {
    }

    public override void Disconnect() {
    }

    public override void Reset() {
    }

    public override int GetIsolationLevel() {
      // Isolation level 0 and auto-commit true are fixed; SetAutoCommit, SetIsolationLevel and the
      // transaction calls further down do nothing.
      return 0;
    }

    public override bool GetAutoCommit() {
      return true;
    }

    public override CatalogInfo[] GetCatalogs() {
      return CatalogInfo.Build(new[] { connection.GetCatalogName() });
    }

    public override SchemaInfo[] GetSchemas(string catalog) {
      return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
    }

    public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
      // Scripts define no keys, indexes or functions, so these lists are always empty.
      return new PrimaryKeyInfo[0];
    }

    public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
      return new ForeignKeyInfo[0];
    }

    public override IndexInfo[] GetIndexes(string catalog, string schema, string table) {
      return new IndexInfo[0];
    }

    public override SpInfo[] GetFunctions(string catalog, string schema, string function) {
      return new SpInfo[0];
    }

    public override SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
      return new SpParameterInfo[0];
    }

    public override void SetAutoCommit(bool commitOption) {
    }

    public override void BeginTransaction() {
    }

    public override void CommitTransaction() {
    }

    public override void RollbackTransaction() {
    }

    public override void SetIsolationLevel(int level) {
    }

    /// <summary>
    /// Nothing is cancelled: a running SELECT goes on through all its pages.
    /// </summary>
    public override void CancelQuery(IDataStatement statement) {
    }
  }

  /// <summary>
  /// The layer of a SELECT's parts: what the service does not run is applied to the rows read (RawDataAccess, the
  /// engine's row filter). A SELECT the provider's query slicer (DbOptions.QuerySlicer) splits runs as its parts, their
  /// rows read one after the other and the statement applied to them all at once.
  /// </summary>
  internal class QueryDataAccess : ProxyIDataAccess {
    private readonly EvdeFenConnection connection;

    public QueryDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
      // The same cast rule as the other layers: the connection must be an EvdeFenConnection.
      this.connection = (EvdeFenConnection)connection;
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      SQLQuery query = statement.GetQuery();
      if (query.GetQuery().GetStatementType() != EvdeFen.Sql.StatementType.SELECT) {
        // Statements that are not SELECT pass down unchanged.
        return base.ExecuteQuery(statement, commandParameters, behavior);
      }
      Type slicerType = connection.GetDbOption(DbOptions.QuerySlicer) as Type;
      // The slicer class is made with its non-public constructor allowed, once per SELECT, and
      // gives the parts or null.
      SQLQuery[] parts2 = slicerType == null ? null : ((QueryRewriter)Activator.CreateInstance(slicerType, true)).RewriteQuery(connection, query);
      // With no slicer, no parts or one part, the SELECT runs as usual through the next layer.
      if (parts2 == null || parts2.Length < 2) {
        return base.ExecuteQuery(statement, commandParameters, behavior);
      }
      List<ResultRows> results = new List<ResultRows>();
      SqlQueryStatement local = null;
      foreach (SQLQuery part in parts2) {
        // Each part goes straight to RawDataAccess.Select, so next must be that class; any other
        // next layer fails the cast.
        results.Add(((RawDataAccess)next).Select(part.GetQuery(), out local));
      }
      // local is the statement of the last part; the columns come from the first part's result,
      // and the whole statement is applied once to all rows.
      return RowFilter.Apply(ResultRows.Concat(results), local);
    }
  }

  /// <summary>
  /// The layer of the schema: the tables listed are the ones the Tables property names (all when it is empty), and a
  /// table's columns are read once per connection.
  /// </summary>
  internal class SchemaDataAccess : ProxyIDataAccess {
    private readonly EvdeFenConnection connection;
    /// <summary>
    /// Full column lists per table name, in any letter case, kept until Disconnect.
    /// </summary>
    private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

    public SchemaDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
      this.connection = (EvdeFenConnection)connection;
    }

    public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
      // The Tables property split on commas; a null or empty list keeps every table.
      string[] listed = ConnectionStringParser2.Rf(connection.GetConnectionProperty("Tables"), true, ",");
      List<TableInfo> tables = new List<TableInfo>();
      foreach (TableInfo info in base.GetTables(catalog, schema, table, types)) {
        // A table stays when yT gives a non-negative result for its name in the list.
        if (listed == null || listed.Length == 0 || ConnectionStringParser2.yT(listed, info.GetTableName()) >= 0) {
          tables.Add(info);
        }
      }
      return tables.ToArray();
    }

    public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
      ColumnInfo[] all;
      lock (columns) {
        // The lock covers the lower layer's call too, so column reads through this layer run one
        // at a time.
        if (table == null || !columns.TryGetValue(table, out all)) {
          // The full list is asked for (column null) so the cache holds every column; the column
          // filter is applied after.
          all = base.GetColumns(catalog, schema, table, null);
          // An empty list is not stored, so an unknown table is asked for again on each call.
          if (table != null && all.Length > 0) {
            columns[table] = all;
          }
        }
      }
      // With no column given, the cached array itself is returned.
      return column == null ? all : Array.FindAll(all, c => ConnectionStringParser2.yi(c.GetColumnName(), column));
    }

    public override void Disconnect() {
      lock (columns) {
        // Clearing before passing Disconnect down means a reconnect reads columns again.
        columns.Clear();
      }
      base.Disconnect();
    }
  }

  /// <summary>
  /// The layer that keeps the rows of each SELECT (AutoCache): the same statement with the same parameter values gives
  /// them again for CacheTolerance seconds (600 when not set).
  /// </summary>
  internal class ResultCachingAccess : ProxyIDataAccess {
    private readonly EvdeFenConnection connection;
    /// <summary>
    /// Statement key to the UTC time stored and the rows stored.
    /// </summary>
    private readonly Dictionary<string, KeyValuePair<DateTime, ResultRows>> results = new Dictionary<string, KeyValuePair<DateTime, ResultRows>>();

    public ResultCachingAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
      this.connection = (EvdeFenConnection)connection;
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      SqlParser parser = statement.GetQuery().GetQuery();
      if (parser.GetStatementType() != EvdeFen.Sql.StatementType.SELECT) {
        return base.ExecuteQuery(statement, commandParameters, behavior);
      }
      // The key is the statement's original text plus one "\nname=value" line per parameter in
      // collection order, so the same text with other values is another entry.
      string key = parser.GetOriginal();
      if (commandParameters != null) {
        foreach (QueryParameter parameter in commandParameters) {
          if (parameter != null) {
            key += "\n" + parameter.GetName() + "=" + parameter.GetValueAsString();
          }
        }
      }
      // CacheTolerance in seconds, 600 when M gives its default.
      int tolerance = ConnectionStringParser2.M(connection.GetConnectionProperty("CacheTolerance"), 600);
      lock (results) {
        KeyValuePair<DateTime, ResultRows> cached;
        // An entry is used while younger than the tolerance: with 600, one 599.9 seconds old is
        // returned, one 600 seconds old is read again.
        if (results.TryGetValue(key, out cached) && (DateTime.UtcNow - cached.Key).TotalSeconds < tolerance) {
          // Copy gives a new cursor before the first row over the same rows, so each reader moves
          // through them apart from the others.
          return cached.Value.Copy();
        }
      }
      // The lock is not held while the query runs, so two callers may both run the same statement;
      // the later store replaces the earlier.
      ResultRows rows = (ResultRows)base.ExecuteQuery(statement, commandParameters, behavior);
      lock (results) {
        // The stored copy has its own cursor, so moving through the returned rows does not move
        // it. An old entry is replaced only when its key runs again.
        results[key] = new KeyValuePair<DateTime, ResultRows>(DateTime.UtcNow, rows.Copy());
      }
      return rows;
    }

    public override void Disconnect() {
      lock (results) {
        results.Clear();
      }
      base.Disconnect();
    }
  }

  /// <summary>
  /// The top layer: it puts the command's parameter values into the statement's parameters (@name) before it runs;
  /// a parameter without a value is an error.
  /// </summary>
  internal class TopLevelDataAccess : ProxyIDataAccess {
    public TopLevelDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      // Every parameter of the statement needs a value: a missing collection or a missing name is
      // an error before anything runs.
      foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList()) {
        QueryParameter value = commandParameters == null ? null : commandParameters.Get(parameter.GetParameterName());
        if (value == null) {
          throw new ApiException("500", "No value was given for the parameter " + parameter.GetParameterName() + ".");
        }
        object given = value.GetOriginalValue();
        // DateTimeValue and LobValue values are set as their ToString text; other values are set
        // as given.
        parameter.SetParameterValue(given is DateTimeValue || given is LobValue ? given.ToString() : given);
      }
      return base.ExecuteQuery(statement, commandParameters, behavior);
    }
  }

  /// <summary>A statement of the connection.</summary>
  internal sealed class DataStatement : IDataStatement {
    private readonly IDataConnection connection;
    /// <summary>
    /// Context variables by name; setting a name again replaces its value.
    /// </summary>
    private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
    private SQLQuery query;
    private QueryParameterCollection parameters;
    private int timeout;
    /// <summary>
    /// Timeout and pass-through are only stored and read back here.
    /// </summary>
    private bool passThrough;

    public DataStatement(IDataConnection connection, SQLQuery query) {
      this.connection = connection;
      this.query = query;
    }

    public IDataConnection GetConnection() { return connection; }
    public string GetUserStatementId() { return null; }
    public int GetTimeout() { return timeout; }
    public void SetTimeout(int value) { timeout = value; }
    public void SetQueryPassThrough(bool value) { passThrough = value; }
    public SQLQuery GetQuery() { return query; }
    public void SetQuery(SQLQuery value) { query = value; }
    public QueryParameterCollection GetQueryParameters() { return parameters; }
    public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
    public bool GetQueryPassThrough() { return passThrough; }
    public void Close() { }
    public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }

    public string GetContextVariableValue(string name) {
      string value;
      return variables.TryGetValue(name, out value) ? value : null;
    }

    public void SetContextVariable(string name, string value) {
      variables[name] = value;
    }
  }

  /// <summary>The rows of a result: each column reads its value by name from the row, in the column's type.</summary>
  internal sealed class ResultRows : IResultSet {
    private readonly ColumnInfo[] columns;
    /// <summary>
    /// The row field each column reads, by index parallel to columns.
    /// </summary>
    private readonly string[] keys;
    private readonly List<JsonRecord> rows;
    /// <summary>
    /// -1 is before the first row; rows.Count is after the last.
    /// </summary>
    private int position = -1;

    public ResultRows(ColumnInfo[] columns, string[] keys, List<JsonRecord> rows) {
      this.columns = columns;
      this.keys = keys;
      this.rows = rows;
    }

    internal ResultRows Copy() {
      // The copy shares the columns, keys and row list and starts its own cursor at -1.
      return new ResultRows(columns, keys, rows);
    }

    /// <summary>The rows of several results with the same columns, one after the other.</summary>
    internal static ResultRows Concat(List<ResultRows> results) {
      List<JsonRecord> rows = new List<JsonRecord>();
      foreach (ResultRows result in results) {
        rows.AddRange(result.rows);
      }
      // The first result's columns describe all rows, so every result needs the same columns in
      // the same order.
      return new ResultRows(results[0].columns, results[0].keys, rows);
    }

    public bool Previous() {
      // At the first row or before it, Previous moves before the first row and gives false.
      if (position <= 0) {
        position = -1;
        return false;
      }
      position--;
      return true;
    }

    public bool Next() {
      // With 2 rows, Next moves to 0 and 1 giving true, then sets 2 and gives false.
      if (position + 1 >= rows.Count) {
        position = rows.Count;
        return false;
      }
      position++;
      return true;
    }

    public bool Absolute(int row) {
      // Row numbers start at 1: Absolute(1) is position 0. An out-of-range number still sets the
      // position and gives false.
      position = row - 1;
      return position >= 0 && position < rows.Count;
    }

    public void Close() {
    }

    public ColumnInfo[] GetMetadata() {
      return columns;
    }

    public object GetValue(int colIndex) {
      // Reads the current row, so a successful Next or Absolute must come first; the value is
      // typed by the column's declared type.
      return Value(rows[position].mP(keys[colIndex]), columns[colIndex].GetDataType());
    }

    public object GetValue(int colIndex, int dataType) {
      // The same read as the other GetValue, but typed by the caller's dataType instead of the
      // column's.
      return Value(rows[position].mP(keys[colIndex]), dataType);
    }

    public int GetColumnCount() {
      return columns.Length;
    }

    public int GetRowsAffected() {
      // -1: a result of rows reports no affected count.
      return -1;
    }

    /// <summary>
    /// Watchers are not kept; all pages are read before the result exists.
    /// </summary>
    public void AddNextPageWatcher(INextPageWatcher watcher) {
    }

    /// <summary>A value's text in a column's type (the text when it reads as none; null for none, but false for a boolean:
    /// the services' JSON leaves out a false one).</summary>
    private static object Value(string text, int dataType) {
      // A missing field is null, except for a Boolean column, which reads false.
      if (text == null) {
        return (DbType)dataType == DbType.Boolean ? (object)false : null;
      }
      CultureInfo invariant = CultureInfo.InvariantCulture;
      switch ((DbType)dataType) {
        case DbType.Int16: case DbType.Int32: {
          int value;
          // Text that does not parse stays text: "12.5" in an Int32 column comes back as the
          // string "12.5", since integer style takes no decimal point.
          return int.TryParse(text, NumberStyles.Integer, invariant, out value) ? (object)value : text;
        }
        case DbType.Int64: {
          long value;
          return long.TryParse(text, NumberStyles.Integer, invariant, out value) ? (object)value : text;
        }
        case DbType.Decimal: case DbType.Currency: {
          decimal value;
          return decimal.TryParse(text, NumberStyles.Float, invariant, out value) ? (object)value : text;
        }
        case DbType.Double: case DbType.Single: {
          double value;
          return double.TryParse(text, NumberStyles.Float, invariant, out value) ? (object)value : text;
        }
        case DbType.Boolean: {
          bool value;
          // bool.TryParse takes "true" or "false" in any case; "1" stays text.
          return bool.TryParse(text, out value) ? (object)value : text;
        }
        case DbType.Date: case DbType.DateTime: {
          DateTime value;
          // Dates parse with the invariant culture, so the reading does not change with the
          // machine's settings.
          return DateTime.TryParse(text, invariant, DateTimeStyles.None, out value) ? (object)value : text;
        }
      }
      // String and every type not listed above give the text unchanged.
      return text;
    }

    /// <summary>The .NET type of a column's values.</summary>
    internal static Type ClrType(int dataType) {
      // The same type mapping Value parses to, so a parsed value has the type reported here; an
      // unparsed one stays a string.
      switch ((DbType)dataType) {
        case DbType.Int16: case DbType.Int32: return typeof(int);
        case DbType.Int64: return typeof(long);
        case DbType.Decimal: case DbType.Currency: return typeof(decimal);
        case DbType.Double: case DbType.Single: return typeof(double);
        case DbType.Boolean: return typeof(bool);
        case DbType.Date: case DbType.DateTime: return typeof(DateTime);
      }
      return typeof(string);
    }
  }

  /// <summary>
  /// A table's script (an .rsd file of the Location folder, or one the connection's schema definition gives): its
  /// columns (attr: xs:type, readonly, desc and the other: settings; input: a pseudo column, IsPseudoColumn, its
  /// default as info:default), the values it sets (api:set) and the operation it calls (api:call op, the provider's
  /// operation after "googleanalyticsado").
  /// </summary>
  internal sealed class TableScript {
    /// <summary>
    /// The op of api:call must start with this, in any case; the rest, upper-cased, is the
    /// operation: op "googleanalyticsadoReport" gives "REPORT".
    /// </summary>
    private const string OperationPrefix = "googleanalyticsado";
    public string Name;
    public string Remark;
    public ColumnInfo[] Columns;
    /// <summary>
    /// The api:set pairs in document order; Select adds them to each run's input in this order.
    /// </summary>
    public readonly List<KeyValuePair<string, string>> Sets = new List<KeyValuePair<string, string>>();
    public string Operation;

    public static TableScript Read(string name, string text, string catalog, string schema) {
      TableScript script = new TableScript { Name = name };
      List<ColumnInfo> columns = new List<ColumnInfo>();
      using (XmlTextReader reader = new XmlTextReader(new StringReader(text))) {
        // With namespaces off, prefixed names such as "api:info" are matched by reader.Name as
        // written; DTDs are refused, so a document with one throws.
        reader.Namespaces = false;
        reader.DtdProcessing = DtdProcessing.Prohibit;
        while (reader.Read()) {
          if (reader.NodeType != XmlNodeType.Element) {
            continue;
          }
          switch (reader.Name) {
            case "api:info":
              // A later api:info replaces the remark of an earlier one.
              script.Remark = reader.GetAttribute("desc");
              break;
            case "attr":
            case "input":
              // Columns are numbered from 1 in document order; input elements become pseudo
              // columns.
              columns.Add(Column(reader, columns.Count + 1, catalog, schema, name, reader.Name == "input"));
              break;
            case "api:set":
              script.Sets.Add(new KeyValuePair<string, string>(reader.GetAttribute("attr"), reader.GetAttribute("value")));
              break;
            case "api:call":
              string op = reader.GetAttribute("op") ?? "";
              // Only the first api:call with the prefix sets the operation; later ones are
              // skipped.
              if (script.Operation == null && op.StartsWith(OperationPrefix, StringComparison.OrdinalIgnoreCase)) {
                script.Operation = op.Substring(OperationPrefix.Length).ToUpperInvariant();
              }
              break;
          }
        }
      }
      script.Columns = columns.ToArray();
      return script;
    }

    private static ColumnInfo Column(XmlTextReader reader, int ordinal, string catalog, string schema, string table, bool pseudo) {
      List<string> extra = new List<string>();
      for (int i = 0; i < reader.AttributeCount; i++) {
        reader.MoveToAttribute(i);
        // Every attribute is kept as a name and value pair; a name without a prefix gets "info:",
        // so default="5" is kept as "info:default", "5", while "xs:type" stays as is.
        extra.Add(reader.Name.Contains(":") ? reader.Name : "info:" + reader.Name);
        extra.Add(reader.Value);
      }
      // Puts the reader back on the element, so the GetAttribute calls below and the caller's Read
      // loop go on from it.
      reader.MoveToElement();
      if (pseudo) {
        extra.Add("IsPseudoColumn");
        extra.Add("true");
      }
      // Pseudo columns are always read-only; others are when their readonly attribute says so, and
      // key marks a key column.
      return new ColumnInfo(ordinal, catalog, schema, table, reader.GetAttribute("name"), (int)DataType(reader.GetAttribute("xs:type")), 0, 0, 0,
        false, false, false, true, pseudo || ConnectionStringParser2.Z(reader.GetAttribute("readonly"), false), ConnectionStringParser2.Z(reader.GetAttribute("key"), false), false,
        reader.GetAttribute("desc"), null, extra);
    }

    private static DbType DataType(string type) {
      // A missing xs:type is a string, names match in any case, and any unknown name maps to
      // String.
      switch ((type ?? "string").ToLowerInvariant()) {
        case "int": case "integer": return DbType.Int32;
        case "long": return DbType.Int64;
        case "decimal": return DbType.Decimal;
        case "double": case "float": return DbType.Double;
        case "bool": case "boolean": return DbType.Boolean;
        case "date": return DbType.Date;
        case "datetime": return DbType.DateTime;
        default: return DbType.String;
      }
    }
  }

  /// <summary>
  /// The table scripts of a connection: the .rsd files of its schema's folder (the Location folder, or its subfolder
  /// named after the schema when the Location names no schema, where CreateSchema writes them) and the ones its schema
  /// definition gives.
  /// </summary>
  internal static class TableScripts {
    public static List<TableScript> List(CDataConnection connection) {
      List<TableScript> scripts = new List<TableScript>();
      // The base folder comes from connection.If().
      string folder = connection.If();
      string schema = connection.GetSchemaName();
      // The schema's subfolder is added only when the folder path does not already contain the
      // schema name in any case: folder "C:\scripts" with schema "GA" gives "C:\scripts\GA".
      if (!ConnectionStringParser2.fS(folder) && !folder.ToLower().Contains(schema.ToLower())) {
        folder = Path.Combine(folder, schema);
      }
      if (!ConnectionStringParser2.fS(folder) && Directory.Exists(folder)) {
        string[] files = Directory.GetFiles(folder, "*.rsd");
        // Sorting by name in any case keeps the table order the same from call to call.
        Array.Sort(files, StringComparer.OrdinalIgnoreCase);
        foreach (string file in files) {
          scripts.Add(TableScript.Read(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file), connection.GetCatalogName(), connection.GetSchemaName()));
        }
      }
      if (connection.SchemaDefinition != null) {
        foreach (string name in connection.SchemaDefinition.GetSchemaList()) {
          // A schema-definition table is added only when no file gave a table of that name; a
          // file's script wins.
          if (!scripts.Exists(s => ConnectionStringParser2.yi(s.Name, name))) {
            scripts.Add(TableScript.Read(name, connection.SchemaDefinition.GetSchemaByName(name), connection.GetCatalogName(), connection.GetSchemaName()));
          }
        }
      }
      return scripts;
    }

    public static TableScript Find(CDataConnection connection, string table) {
      // Each lookup reads every script again; a null table finds none.
      return table == null ? null : List(connection).Find(s => ConnectionStringParser2.yi(s.Name, table));
    }
  }

  /// <summary>Splits a statement into several before it runs (DbOptions.QuerySlicer): RewriteQuery gives them, or null for none.</summary>
  internal interface QueryRewriter {
    SQLQuery[] RewriteQuery(EvdeFenConnection settings, SQLQuery query);
  }

  /// <summary>
  /// The base of the provider's query evaluation (DbOptions.QueryEvaluation): a SELECT's criteria (CanPushDownCriteria:
  /// AND and OR run when both sides do), ORDER BY items (IsUnsupportedTable tells the ones the service cannot sort by)
  /// and select-list items (formulas and sub-queries the service does not compute) are checked, for the parts
  /// DbOptions.SQLCapabilityCriteria names; what is not supported is kept (l) and the result is Partial. u is the
  /// connection.
  /// </summary>
  internal abstract class QueryEvaluatorBase : IQueryEvaluation {
    protected internal IDataConnection u;
    /// <summary>
    /// Replaced at the start of every CanExecute, so it holds the kept parts of the latest query
    /// only.
    /// </summary>
    private KeyValueMap<object, OperationRank> unsupported = new KeyValueMap<object, OperationRank>();

    public IDataConnection GetConnection() {
      return u;
    }

    public void SetConnection(IDataConnection connection) {
      u = connection;
    }

    public IQueryEvaluationResult CanExecute(SQLQuery query) {
      unsupported = new KeyValueMap<object, OperationRank>();
      SqlQueryStatement select = query.GetQuery().GetStatement() as SqlQueryStatement;
      // A statement that is not a SELECT is Complete and carries its query; a SELECT's result from
      // EvaluateQuery carries no executable query.
      return select == null ? new Evaluation(query, ResultInfo.Complete, unsupported) : EvaluateQuery(select);
    }

    public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
      return new Evaluation(query, ResultInfo.Complete, new KeyValueMap<object, OperationRank>());
    }

    protected internal virtual IQueryEvaluationResult EvaluateQuery(SqlQueryStatement query) {
      // The connection's option names which parts are checked; without a connection or that
      // option, the default CriteriaRules.H list is used.
      OperationRank[] checks = (u == null ? null : u.GetDbOption(DbOptions.SQLCapabilityCriteria) as OperationRank[]) ?? CriteriaRules.H;
      // The whole WHERE is kept as one element when it cannot be sent, not its failing parts.
      if (Array.IndexOf(checks, OperationRank.Where) >= 0 && query.GetCriteria() != null && !CanPushDownCriteria(query.GetCriteria())) {
        l(query.GetCriteria(), OperationRank.Where);
      }
      if (Array.IndexOf(checks, OperationRank.OrderBy) >= 0) {
        foreach (SqlOrderSpec spec in query.GetOrderBy()) {
          if (IsUnsupportedTable(spec)) {
            l(spec, OperationRank.OrderBy);
          }
        }
      }
      if (Array.IndexOf(checks, OperationRank.SelectListItem) >= 0) {
        foreach (SqlColumn column in query.GetColumns()) {
          if (column is SqlFormulaColumn || column is SqlOperationColumn || column is SqlSubQueryColumn) {
            l(column, OperationRank.SelectListItem);
          }
        }
      }
      // Partial as soon as one part is kept, Complete otherwise.
      return new Evaluation(null, unsupported.Count == 0 ? ResultInfo.Complete : ResultInfo.Partial, unsupported);
    }

    protected internal virtual bool IsUnsupportedTable(SqlOrderSpec orderSpec) {
      // By default every ORDER BY item is one the service sorts by.
      return false;
    }

    protected internal virtual bool CanPushDownCriteria(SqlExpression expression) {
      SqlCondition condition = expression as SqlCondition;
      // Both sides are checked, with no short cut, before their results are joined.
      if (condition != null && (condition.GetLogicOp() == SqlLogicalOperator.And || condition.GetLogicOp() == SqlLogicalOperator.Or)) {
        bool left = CanPushDownCriteria(condition.GetLeft());
        bool right = CanPushDownCriteria(condition.GetRight());
        return left && right;
      }
      // Here any leaf, and so any tree built of leaves, can not be sent; a subclass decides for
      // leaves by overriding this.
      return false;
    }

    /// <summary>Keeps a part of the query the service does not run.</summary>
    protected internal void l(object element, OperationRank rank) {
      // Kept with its rank in the map that EvaluateQuery turns into the result.
      unsupported.Put(element, rank);
    }

    private sealed class Evaluation : IQueryEvaluationResult {
      private readonly SQLQuery query;
      private readonly ResultInfo info;
      private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
      private readonly ItemList<object> elements = new ItemList<object>();

      public Evaluation(SQLQuery query, ResultInfo info, KeyValueMap<object, OperationRank> parts) {
        this.query = query;
        this.info = info;
        // Each kept part is listed once among the elements and also grouped under its rank.
        foreach (KeyValuePair<object, OperationRank> part in parts) {
          elements.Add(part.Key);
          if (!operations.ContainsKey(part.Value)) {
            operations.Put(part.Value, new ItemList<object>());
          }
          operations.Get(part.Value).Add(part.Key);
        }
      }

      public ResultInfo GetResultInfo() { return info; }
      public SQLQuery GetExecutableQuery() { return query; }
      public ItemList<object> GetUnsupportedElements() { return elements; }
      public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
      /// <summary>
      /// No execution tips are given: always an empty map.
      /// </summary>
      public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
    }
  }
}
