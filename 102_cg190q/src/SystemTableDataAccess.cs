/*
 * Answers read-only SELECT queries on metadata tables such as sys_tables, sys_tablecolumns,
 * sys_keycolumns, sys_sqlinfo and sys_connection_props, using the connection's own catalog,
 * schema, table, column, key, procedure and status lookups. GetColumns supplies each table's
 * column layout. The layouts are built once under a shared lock into static lists, with custom
 * columns from provider configuration added at the end. ExecuteQuery calls GetColumns first, then
 * reads filter values from the WHERE clause, picks a List method by table name and wraps the rows
 * in a StatementResultSet. The schema, table, column and procedure patterns are kept in instance
 * fields that ExecuteQuery writes and the List methods read afterwards, so those methods rely on
 * being reached through ExecuteQuery.
 */
using System;
using EvdeFen.Sql;

namespace cg190q {
  internal class SystemTableDataAccess: EvdeFen.Sql.ProxyIDataAccess, EvdeFen.Sql.IQueryEvaluation {

    /// <summary>
    /// Pairs an extra result column with a lookup key. Name becomes the column name in layouts and
    /// rows, and Key is passed to GetExtraInfo on each catalog, table, view or column item to fetch
    /// that column's value.
    /// </summary>
    private sealed class CustomColumn
    {
      public string Name;
      public string Key;

      public CustomColumn(string name, string key)
      {
        this.Name = name;
        this.Key = key;
      }

      /// <summary>
      /// Only Name is compared, through TextHelpers.ED. Two entries with the same Name and
      /// different Keys count as equal here.
      /// </summary>
      public bool NameEquals(SystemTableDataAccess.CustomColumn other)
      {
        return TextHelpers.ED(this.Name, other.Name);
      }
    }

    /// <summary>
    /// Each list starts null and is built by its getter on first use inside lock(syncRoot). From
    /// then on it is reused for every instance in the process, so the configuration read while
    /// building it is not read again by these getters.
    /// </summary>
    private static ASI<ColumnInfo> catalogColumns;
    private static ASI<ColumnInfo> schemaColumns;
    private static ASI<ColumnInfo> tablesViewsColumns;
    private static ASI<ColumnInfo> tablesColumns;
    private static ASI<ColumnInfo> viewsColumns;
    private static ASI<ColumnInfo> tableColumnColumns;
    private static ASI<ColumnInfo> viewColumnColumns;
    private static ASI<ColumnInfo> procedureColumns;
    private static ASI<ColumnInfo> procedureParameterColumns;
    private static ASI<ColumnInfo> keyColumnColumns;
    private static ASI<ColumnInfo> foreignKeyColumns;
    private static ASI<ColumnInfo> connectionPropColumns;
    private static ASI<ColumnInfo> sqlInfoColumns;
    private static ASI<ColumnInfo> queryStatsColumns;
    private static ASI<ColumnInfo> syncStatusColumns;
    private static ASI<ColumnInfo> identityColumns;
    private static ASI<ColumnInfo> indexColumns;
    private static ASI<ColumnInfo> optionColumns;
    private static ASI<ColumnInfo> informationColumns;

    /// <summary>
    /// Maps each sys_tablesviews column name, lowercased, to its position. GetTablesViewsColumns
    /// builds it and ListTablesViews reads it, so the layout must be built before any
    /// tables-and-views rows are made.
    /// </summary>
    private static AVV tablesViewsColumnIndex;
    /// <summary>
    /// A single lock guards the lazy building of every static layout list and the custom column
    /// lists parsed inside those builders.
    /// </summary>
    private static object syncRoot = new object();

    /// <summary>
    /// These stay null until the matching Ensure method or GetTablesViewsColumns runs. After that
    /// they are never null, because ParseCustomColumns returns an empty list when the configuration
    /// has no entries.
    /// </summary>
    private static ASI<SystemTableDataAccess.CustomColumn> customTableColumns;
    private static ASI<SystemTableDataAccess.CustomColumn> customViewColumns;

    private static ASI<SystemTableDataAccess.CustomColumn> customTables;
    private static ASI<SystemTableDataAccess.CustomColumn> customViews;
    /// <summary>
    /// Holds the custom table columns followed by the custom view columns. GetTablesViewsColumns
    /// sets it when it builds the sys_tablesviews layout.
    /// </summary>
    private static ASI<SystemTableDataAccess.CustomColumn> customTablesViews;
    private static ASI<SystemTableDataAccess.CustomColumn> customCatalogs;

    private static string foreignKeyNameFormat = "FK_{0}_{1}_REF_{2}_{3}";
    /// <summary>
    /// The three patterns are overwritten on each ExecuteQuery call that gets past the early
    /// return, and the List methods read them afterwards. procedurePattern is written only for the
    /// two procedure tables, so for other tables it keeps whatever an earlier call left.
    /// </summary>
    private string schemaPattern;
    private string tablePattern;
    private string columnPattern;
    private string procedurePattern;
    /// <summary>
    /// Passed to TextHelpers.kD together with '\\' as the escape character when a schema, table or
    /// column pattern is turned into a plain name.
    /// </summary>
    private char[] likeSpecialChars = {
                       '%',
                       '_',
                       '^',
                       '[',
                       ']',
                       '\\'
                     };
    /// <summary>
    /// Set only when the given connection is a YouTubeDataConnection. Nearly every lookup below
    /// goes through it.
    /// </summary>
    private YouTubeDataConnection connection;
    /// <summary>
    /// Filled from connection.ML() in the constructor only. SetConnection does not refresh it.
    /// </summary>
    private IDataTypeExtension dataTypeExtension;
    /// <summary>
    /// A connection that is not a YouTubeDataConnection leaves connection and dataTypeExtension null.
    /// </summary>
    public SystemTableDataAccess (IDataConnection dataConnection): base(dataConnection, null) {
      if (dataConnection is YouTubeDataConnection) {
        connection = (YouTubeDataConnection)dataConnection;
        dataTypeExtension = connection.ML();
      }
    }

    /// <summary>
    /// Replaces connection only for a YouTubeDataConnection. Any other connection type leaves the
    /// previous connection in place, and dataTypeExtension is not updated either way.
    /// </summary>
    public void SetConnection (IDataConnection dataConnection) {
      if (dataConnection is YouTubeDataConnection) {
        connection = (YouTubeDataConnection)dataConnection;
      }
    }

    /// <summary>
    /// Every query gets a new SystemTableEvaluation built from it. Nothing is checked here before
    /// that result is returned.
    /// </summary>
    public IQueryEvaluationResult CanExecute (SQLQuery query) {
      IQueryEvaluationResult result = new SystemTableEvaluation(query);
      return result;
    }

    /// <summary>
    /// Insert, update and delete statements always get a fixed ResultInfo.None result, which
    /// matches ExecuteQuery accepting SELECT only.
    /// </summary>
    public IQueryEvaluationResult CanExecuteCUD (SQLQuery query) {
      IQueryEvaluationResult result = new FixedEvaluationResult(ResultInfo.None);
      return result;
    }

    /// <summary>
    /// Returns the stored YouTubeDataConnection. This is null when the object was built with
    /// another connection type and SetConnection never supplied one.
    /// </summary>
    public IDataConnection GetConnection () {
      IDataConnection result = connection;
      return result;
    }
    /// <summary>
    /// Reads the option from connection.SM(). It relies on the connection field, which is set only
    /// when a YouTubeDataConnection was passed in.
    /// </summary>
    public override EvdeFen.Sql.DbOption GetDbOption () {
      EvdeFen.Sql.DbOption option = connection.SM();
      return option;
    }
    /// <summary>
    /// Only the table argument picks the layout; catalog and schema are ignored.
    /// sys_connection_props and sys_connection_properties share one layout. Each call returns a new
    /// array built from the shared static list.
    /// </summary>
    public override ColumnInfo[] GetColumns (string catalog, string schema, string table) {
      TableColumns columns;
      // Table names are matched with TextHelpers.ED. Any name not listed throws.
      if (TextHelpers.ED("sys_catalogs", table)) {
        columns = GetCatalogsColumns();
      } else if (TextHelpers.ED("sys_schemas", table)) {
        columns = GetSchemasColumns();
      } else if (TextHelpers.ED("sys_tables", table)) {
        columns = GetTablesColumns();
      } else if (TextHelpers.ED("sys_views", table)) {
        columns = GetViewsColumns();
      } else if (TextHelpers.ED("sys_tablesviews", table)) {
        columns = GetTablesViewsColumns();
      } else if (TextHelpers.ED("sys_tablecolumns", table)) {
        columns = GetTableColumnsColumns();
      } else if (TextHelpers.ED("sys_viewcolumns", table)) {
        columns = GetViewColumnsColumns();
      } else if (TextHelpers.ED("sys_procedures", table)) {
        columns = GetProceduresColumns();
      } else if (TextHelpers.ED("sys_procedureparameters", table)) {
        columns = GetProcedureParametersColumns();
      } else if (TextHelpers.ED("sys_keycolumns", table)) {
        columns = GetKeyColumnsColumns();
      } else if (TextHelpers.ED("sys_foreignkeys", table)) {
        columns = GetForeignKeysColumns();
      } else if (TextHelpers.ED("sys_connection_props", table) || TextHelpers.ED("sys_connection_properties", table)) {
        columns = GetConnectionPropsColumns();
      } else if (TextHelpers.ED("sys_sqlinfo", table)) {
        columns = GetSqlInfoColumns();
      } else if (TextHelpers.ED("sys_querystats", table)) {
        columns = GetQueryStatsColumns();
      } else if (TextHelpers.ED("sys_syncstatus", table)) {
        columns = GetSyncStatusColumns();
      } else if (TextHelpers.ED("sys_identity", table)) {
        columns = GetIdentityColumns();
      } else if (TextHelpers.ED("sys_indexes", table)) {
        columns = GetIndexesColumns();
      } else if (TextHelpers.ED("sys_options", table)) {
        columns = GetOptionsColumns();
      } else if (TextHelpers.ED("sys_information", table)) {
        columns = GetInformationColumns();
      } else {
        throw new RQ("", nT.o("The table [{0}] does not exist.", new object[] { table }));
      }
      return columns.v();
    }
    /// <summary>
    /// Runs a SELECT against one metadata table. It validates the statement, resolves and checks
    /// its criteria against the table layout, reads filter values from the WHERE clause, and then
    /// lists the rows. When the criteria evaluate to false or null, or the table name matches no
    /// branch, the result set is empty.
    /// </summary>
    public override IResultSet ExecuteQuery (SQLQuery query, QueryParameterCollection parameters, int behavior) {
      SqlParser parser = query.GetQuery();
      // Any statement without a SELECT part is rejected with code 400 before anything else is
      // read.
      if (parser.GetSelect() == null) {
        throw Sm.u(400, nT.o("Only SELECT queries can be executed on metadata tables.", new object[0]));
      }
      SqlQueryStatement statement = parser.GetSelect();
      SqlTable table = statement.GetTable();
      // Maps the lowercased table name to its layout. The name resolver and the criteria visitor
      // both receive this map.
      ApJ<string, TableColumns> tableColumns = new ApJ<string, TableColumns>();
      // The layout lookup happens only when the FROM table has a name. An unknown metadata table
      // therefore throws here from GetColumns, before any listing starts.
      if (table != null && !TextHelpers.tk(table.GetName())) {
        ColumnInfo[] columns = GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
        if (!TextHelpers.tk(statement.GetTableName())) {
          tableColumns.k(statement.GetTableName().ToLower(), new TableColumns(columns));
        }
        // The resolver runs on the parsed query first. The visitor built with it then walks the
        // statement, so it can use the resolved column names.
        ColumnNameResolver resolver = new ColumnNameResolver(connection);
        resolver.L(parser, tableColumns);
        SystemTableCriteriaVisitor visitor = new SystemTableCriteriaVisitor(connection, resolver, table.GetCatalog(), table.GetSchema(), table.GetName(), tableColumns);
        statement.Accept(visitor);
      }
      // When xp.v accepts the behavior flags, an empty result set carrying the statement is
      // returned and no listing is done.
      if (xp.v(behavior)) {
        return new StatementResultSet(new ASI<NamedValueRow>(), (SqlStatement)statement, (IY)connection, (ph)null);
      }

      string columnName = null;
      string tableName = null;
      string schemaName = null;
      // IsPseudoColumn in the WHERE clause is read as a boolean through TextHelpers.Ey, defaulting
      // to false. It decides whether column listings keep only pseudo columns.
      bool pseudoColumns = TextHelpers.Ey(this.GetCriteriaValue(statement, "IsPseudoColumn", parameters), false);
      string catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
      // With isPattern set to true, these lookups return the criteria value only in the form
      // OperationHelpers.o treats as a pattern. A null pattern sends each name to the plain lookup
      // below.
      this.schemaPattern = this.GetCriteriaValue(statement, "SchemaName", parameters, true);
      tablePattern = this.GetCriteriaValue(statement, "TableName", parameters, true);
      this.columnPattern = this.GetCriteriaValue(statement, "ColumnName", parameters, true);
      // The same buffer is passed to all three TextHelpers.ss calls for schema, table and column.
      ADp buffer = new ADp();
      if (this.schemaPattern == null) {
        schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
      } else {
        // The pattern is passed to TextHelpers.kD with the LIKE special characters and '\\' as the escape.
        // When TextHelpers.ss returns true the name is left null and only the pattern filter in the listing
        // applies; otherwise the text written to buffer is used as the name.
        schemaName = TextHelpers.ss(TextHelpers.kD(this.schemaPattern, likeSpecialChars, '\\'), buffer) ? null : buffer.ToString();
      }
      // Same rule as for the schema: a plain TableName value is used as is, otherwise the pattern
      // either becomes a name or is left to the listing filter.
      if (tablePattern == null) {
        tableName = this.GetCriteriaValue(statement, "TableName", parameters);
      } else {
        tableName = TextHelpers.ss(TextHelpers.kD(tablePattern, likeSpecialChars, '\\'), buffer) ? null : buffer.ToString();
      }
      // Same rule again for ColumnName. ListColumns then compares that name exactly with
      // TextHelpers.ED, while the pattern, if kept, is applied through columns.k.
      if (this.columnPattern == null) {
        columnName = this.GetCriteriaValue(statement, "ColumnName", parameters);
      } else {
        columnName = TextHelpers.ss(TextHelpers.kD(this.columnPattern, likeSpecialChars, '\\'), buffer) ? null : buffer.ToString();
      }
      // The criteria are evaluated once here. Only their overall result is used, to decide whether
      // any listing is done at all.
      object criteriaResult = statement.GetCriteria() == null ? null : statement.GetCriteria().Evaluate();
      ASI<NamedValueRow> rows = null;
      // For example, WHERE 1 = 0 evaluates to false, so alwaysFalse is true and the result set
      // stays empty. With no WHERE clause alwaysFalse is false, and the listing runs with every
      // filter null.
      bool alwaysFalse = statement.GetCriteria() != null && (criteriaResult == null || criteriaResult.Equals((object)false));
      if (!alwaysFalse) {
        // The table name from the statement picks the listing. Each branch passes the filter
        // values it needs, plus the custom column list that GetColumns built into the static
        // fields earlier.
        if (TextHelpers.ED("sys_catalogs", statement.GetTableName())) {
          rows = ListCatalogs(customCatalogs);
        } else if (TextHelpers.ED("sys_schemas", statement.GetTableName())) {
          rows = ListSchemas(catalogName);
        } else if (TextHelpers.ED("sys_tables", statement.GetTableName())) {
          // Every TableType value in the criteria is collected. For example, TableType IN
          // ('TABLE', 'SYSTEM TABLE') gives two strings, and a missing TableType gives null.
          string[] tableTypes = this.GetCriteriaValues(statement, "TableType", parameters);
          rows = ListTables(catalogName, schemaName, tableName, tableTypes, customTables);
        } else if (TextHelpers.ED("sys_views", statement.GetTableName())) {
          rows = ListViews(catalogName, schemaName, tableName, customViews);
        } else if (TextHelpers.ED("sys_tablesviews", statement.GetTableName())) {
          rows = ListTablesViews(catalogName, schemaName, tableName);
        } else if (TextHelpers.ED("sys_tablecolumns", statement.GetTableName())) {
          // A true IsKey switches ListColumns to mode 3, which reads the columns through
          // connection.R and keeps only key columns. Otherwise mode 1 uses the fuller column
          // lookup.
          string isKey = this.GetCriteriaValue(statement, "IsKey", parameters);
          bool keysOnly = TextHelpers.Ey(isKey, false);
          rows = ListColumns(catalogName, schemaName, tableName, columnName, keysOnly ? 3 : 1, pseudoColumns, customTableColumns);
        } else if (TextHelpers.ED("sys_viewcolumns", statement.GetTableName())) {
          string isKey = this.GetCriteriaValue(statement, "IsKey", parameters);
          bool keysOnly = TextHelpers.Ey(isKey, false);
          rows = ListColumns(catalogName, schemaName, tableName, columnName, keysOnly ? 3 : 1, pseudoColumns, customViewColumns);
        } else if (TextHelpers.ED("sys_indexes", statement.GetTableName())) {
          rows = ListIndexes(catalogName, schemaName, tableName);
        } else if (TextHelpers.ED("sys_procedures", statement.GetTableName())) {
          // The catalog and schema are read again without pattern handling. This replaces the
          // schema name derived from the pattern above for both procedure tables, while
          // schemaPattern itself stays set for the filters in ListProcedures.
          catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
          schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
          string procedureName = this.GetCriteriaValue(statement, "ProcedureName", parameters);
          string procedureType = this.GetCriteriaValue(statement, "ProcedureType", parameters);
          // Procedure names are kept as the pattern as given. Unlike the schema, table and column
          // patterns, they do not go through TextHelpers.kD with likeSpecialChars.
          procedurePattern = procedureName;
          procedureName = TextHelpers.ss(procedurePattern, buffer) ? null : buffer.ToString();
          rows = this.ListProcedures(catalogName, schemaName, procedureName, procedureType);
        } else if (TextHelpers.ED("sys_procedureparameters", statement.GetTableName())) {
          catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
          schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
          string procedureName = this.GetCriteriaValue(statement, "ProcedureName", parameters);
          // A procedure parameter's name is asked for through the ColumnName criterion, the same
          // column that also sets columnPattern above.
          string parameterName = this.GetCriteriaValue(statement, "ColumnName", parameters);
          procedurePattern = procedureName;
          procedureName = TextHelpers.ss(procedurePattern, buffer) ? null : buffer.ToString();
          rows = this.ListProcedureParameters(catalogName, schemaName, procedureName, parameterName);
        } else if (TextHelpers.ED("sys_keycolumns", statement.GetTableName())) {
          // Mode 2 (primary and foreign keys) is the default. A true IsForeignKey gives mode 4
          // (foreign keys only), and otherwise a true IsKey gives mode 3 (primary keys only).
          // IsForeignKey wins when both are true.
          string isForeignKey = this.GetCriteriaValue(statement, "IsForeignKey", parameters);
          int keyMode = 2;
          if (TextHelpers.Ey(isForeignKey, false)) {
            keyMode = 4;
          } else {
            string isKey = this.GetCriteriaValue(statement, "IsKey", parameters);
            if (TextHelpers.Ey(isKey, false)) {
              keyMode = 3;
            }
          }
          // sys_keycolumns rows get no custom columns.
          rows = ListKeyColumns(catalogName, schemaName, tableName, columnName, keyMode, pseudoColumns, null);
        } else if (TextHelpers.ED("sys_foreignkeys", statement.GetTableName())) {
          // Mode 5 lists imported keys. A ForeignKeyType of FOREIGNKEY_TYPE_EXPORT, compared with
          // TextHelpers.ED, switches to mode 6, which lists exported keys.
          int keyMode = 5;
          string foreignKeyType = this.GetCriteriaValue(statement, "ForeignKeyType", parameters);
          if (TextHelpers.ED("FOREIGNKEY_TYPE_EXPORT", foreignKeyType)) {
            keyMode = 6;
          }
          rows = ListForeignKeys(catalogName, schemaName, tableName, columnName, keyMode, pseudoColumns, null);
        } else if (TextHelpers.ED("sys_connection_props", statement.GetTableName()) || TextHelpers.ED("sys_connection_properties", statement.GetTableName())) {
          // The property rows come from JDh.f(). Values are filled from the connection, and
          // session properties are appended after them.
          ConnectionPropertyRows properties = JDh.f();
          ASI<string> propertyNames = connection.ListConnectionPropertyNames();
          for (int i = 0; i < properties.Y(); i++) {
            NamedValueRow property = properties.q(i);
            string propertyName = TextHelpers.th(property.OT("PropertyName"));
            // Rows for RTK, OAuthClientId and OAuthClientSecret are skipped, so their Value column
            // is never filled from the connection.
            if (ADw.i(propertyName, "RTK") || ADw.i(propertyName, "OAuthClientId") || ADw.i(propertyName, "OAuthClientSecret")) {
              continue;
            }
            // Value is written only for properties the connection reports in
            // ListConnectionPropertyNames. Other rows keep whatever value JDh.f() gave them.
            if (propertyNames.Contains(propertyName)) {
              properties.q(i).mK("Value", connection.GetConnectionProperty(propertyName));
            }
          }
          // Connection property names that start with _persist_ after lowercasing are added as
          // extra rows of category Session. Names containing rtk, oauthclientid or
          // oauthclientsecret are left out, just like the fixed rows above.
          for (int i = 0; i < propertyNames.q(); i++) {
            string sessionName = propertyNames.DJ(i).ToLower();
            if (sessionName.StartsWith("_persist_")) {
              if (sessionName.Contains("rtk") || sessionName.Contains("oauthclientid") || sessionName.Contains("oauthclientsecret")) {
                continue;
              }

              // The row is a fixed list of strings in column order. The lowercased name appears as
              // its first and last entries, and the connection's current value for that name is
              // included.
              ASI<string> values = new ASI<string>();
              values.Add(sessionName);
              values.Add("This is a session property, used to save information about this connection.");
              values.Add("String");
              values.Add("");
              values.Add("");
              values.Add("Session");
              values.Add("false");
              values.Add(connection.GetConnectionProperty(sessionName));
              values.Add("True");
              values.Add("True");
              values.Add(sessionName);
              properties.a(values.u(), ConnectionPropertyRows.y);
            }
          }
          properties.o();
          rows = properties.P();
        } else if (TextHelpers.ED("sys_sqlinfo", statement.GetTableName())) {
          // sys_sqlinfo applies the WHERE clause itself through ListSqlInfo, instead of through
          // values taken from the criteria.
          rows = this.ListSqlInfo(statement.GetCriteria(), connection);
        } else if (TextHelpers.ED("sys_querystats", statement.GetTableName())) {
          // Both Id and ConnectionId may be null. They are passed straight to
          // RunningQueryStatistics.v.
          string id = this.GetCriteriaValue(statement, "Id", parameters);
          string connectionId = this.GetCriteriaValue(statement, "ConnectionId", parameters);
          rows = ListQueryStats(connectionId, id);
        } else if (TextHelpers.ED("sys_syncstatus", statement.GetTableName())) {
          // The Query criterion, when present, is parsed as a REPLICATE statement inside
          // ListSyncStatus.
          string replicateQuery = this.GetCriteriaValue(statement, "Query", parameters);
          rows = ListSyncStatus(replicateQuery);
        } else if (TextHelpers.ED("sys_identity", statement.GetTableName())) {
          rows = this.ListIdentities();
        } else if (TextHelpers.ED("sys_options", statement.GetTableName())) {
          rows = ListOptions(statement.GetCriteria());
        } else if (TextHelpers.ED("sys_information", statement.GetTableName())) {
          rows = ListInformation();
        }
      }
      // Rows stay null when alwaysFalse held or no branch matched the table name. An empty list is
      // used then, so callers always get a result set.
      StatementResultSet result = new StatementResultSet(rows == null ? new ASI<NamedValueRow>() : rows, (SqlStatement)statement, (IY)connection, (ph)null);
      return result;
    }
    /// <summary>
    /// Lists one row per catalog from connection.i(). A failed lookup is rethrown wrapped in RQ,
    /// and a null array gives an empty list.
    /// </summary>
    private ASI<NamedValueRow> ListCatalogs (ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      CatalogInfo[] catalogs = null;
      try {
        catalogs = connection.i();
      } catch (Exception ex) {
        throw new RQ("GetSchemas", TextHelpers.ga(ex), ex);
      }
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      if (catalogs != null) {
        foreach (CatalogInfo catalog in catalogs) {
          NamedValueRow row = EmptyRowFactory.M();
          row.mK("CatalogName", catalog.GetCatalogName());
          // For each custom column, its Key is looked up in the catalog's extra info and stored
          // under its Name. The list is filled by GetCatalogsColumns, which GetColumns runs before
          // ExecuteQuery reaches here.
          if (customColumns != null) {
            using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customColumns.P()) {
              while (enumerator.MoveNext()) {
                SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
                row.mK(custom.Name, catalog.GetExtraInfo(custom.Key));
              }
            }
          }

          rows.Add(row);
        }
      }

      return rows;
    }
    /// <summary>
    /// Lists one row per schema in the given catalog. A null catalog is passed through to
    /// connection.f unchanged, and any failure is wrapped in RQ.
    /// </summary>
    private ASI<NamedValueRow> ListSchemas (string catalog) {
      SchemaInfo[] schemas = null;
      try {
        schemas = connection.f(catalog);
      } catch (Exception ex) {
        throw new RQ("GetCatalogs", TextHelpers.ga(ex), ex);
      }
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      if (schemas != null) {
        foreach (SchemaInfo schema in schemas) {
          NamedValueRow row = EmptyRowFactory.M();
          row.mK("CatalogName", schema.GetCatalogName());
          row.mK("SchemaName", schema.GetSchemaName());
          rows.Add(row);
        }
      }

      return rows;
    }
    /// <summary>
    /// Fetches tables with options taken from the connection and provider configuration. It then
    /// applies the schema and table patterns kept by ExecuteQuery and writes five fixed fields plus
    /// the custom table columns into each row.
    /// </summary>
    private ASI<NamedValueRow> ListTables (string catalog, string schema, string table, string[] tableTypes, ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      xn options = new xn();
      // options.o follows the connection's ExpandCatalogSchemas setting (default true). options.M
      // follows the provider's SortTables setting (default true).
      options.o = connection.AT(DbOptions.ExpandCatalogSchemas, true);
      options.T = false;
      options.M = ProviderRegistry.f.GetConfigAsBoolean(DbOptions.SortTables, true);
      Vm tables;
      try {
        // Whether the CustomizedTableTypeExtension configuration is set decides which connection
        // lookup is used: connection.B when it is null, connection.a when it has a value.
        if (ProviderRegistry.f.GetConfigAsObject(DbOptions.CustomizedTableTypeExtension, (object)null) == null) {
          tables = connection.B(catalog, schema, table, tableTypes, options);
        } else {
          tables = connection.a(catalog, schema, table, tableTypes, options);
        }

      } catch (Exception ex) {
        throw new RQ("", TextHelpers.ga(ex), ex);
      }
      // This pairs with ExecuteQuery: when TextHelpers.ss accepts the pattern, the name passed in
      // was null, so the pattern is applied here through tables.k instead. A null pattern skips
      // the filter.
      if (TextHelpers.ss(this.schemaPattern, null) && this.schemaPattern != null) {
        tables.k(5, this.schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(this.tablePattern, null) && this.tablePattern != null) {
        tables.k(5, this.tablePattern, "TableName");
      }

      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < tables.Y(); i++) {
        NamedValueRow row = EmptyRowFactory.M();
        TableInfo info = tables.j(i);
        row.mK("CatalogName", info.GetCatalogName());
        row.mK("SchemaName", info.GetSchemaName());
        row.mK("TableName", info.GetTableName());
        row.mK("TableType", info.GetTableType());
        row.mK("Description", info.GetRemark());
        if (customColumns != null) {
          using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customColumns.P()) {
            while (enumerator.MoveNext()) {
              SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
              row.mK(custom.Name, info.GetExtraInfo(custom.Key));
            }
          }
        }

        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Builds rows describing the outcome of the connection's last write. Each row has an Id from
    /// the key column, the batch text, an operation label and a message for failures. With no last
    /// result the list is empty.
    /// </summary>
    private ASI<NamedValueRow> ListIdentities () {
      LastWriteResult lastResult = connection.Vm();
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      if (lastResult != null) {
        // The key column name comes from o, which returns an empty string when the target table is
        // null, has no key column, or its columns cannot be read.
        string keyColumn = o(lastResult.c(), (IDataConnection)connection);
        ASI<NamedValueRow> results = lastResult.a();
        string batch = lastResult.d();
        SqlParser parsed = lastResult.x();
        // The label follows the parsed statement type. Any other type, or no parsed statement at
        // all, leaves UNKNOWN.
        string operation = "UNKNOWN";
        if (parsed != null) {
          if (parsed.GetStatementType() == StatementType.INSERT) {
            operation = "INSERTED";
          } else if (parsed.GetStatementType() == StatementType.UPDATE) {
            operation = "UPDATED";
          } else if (parsed.GetStatementType() == StatementType.DELETE) {
            operation = "DELETED";
          } else if (parsed.GetStatementType() == StatementType.UPSERT) {
            operation = "UPSERTED";
          }
        }
        // In-memory results are used when present. Otherwise the rows are read from the
        // LastResultInfo result in the connection's store.
        if (results != null) {
          using (AVz<NamedValueRow> enumerator = results.P()) {
            while (enumerator.MoveNext()) {
              NamedValueRow result = enumerator.get_Current();
              NamedValueRow row = EmptyRowFactory.M();
              // When keyColumn is rejected by TextHelpers.tk, the Id is read from the result's own
              // Id field instead of from the key column.
              row.mK("Id", result.OT(TextHelpers.tk(keyColumn) ? "Id" : keyColumn));
              row.mK("Batch", batch);
              row.mK("Operation", operation);
              // A Message is written only for rows whose Success field is not true and that have
              // an error message. Successful rows get no Message.
              if (!TextHelpers.Ey(result.OT("Success"), false)) {
                string message = result.OT("ErrorMessage");
                string statusCode = result.OT("ErrorStatusCode");
                if (!TextHelpers.tk(message)) {
                  // With status code 404 and message Not found the text is 404:Not found. When
                  // TextHelpers.tk holds for the status code, the text is just FAILED.
                  string text = TextHelpers.tk(statusCode) ? "FAILED" : statusCode + ":" + message;
                  row.mK("Message", text);
                }

              }

              rows.Add(row);
            }
          }
        } else {
          // Fallback path that reads the stored last results through an IResultSet.
          pI store = connection.a();
          IResultSet resultSet;
          TableColumns metadata;
          try {
            resultSet = store.G("LastResultInfo");
            metadata = new TableColumns(resultSet.GetMetadata());
          } catch (Exception) {
            return rows;
          }
          try {
            int successIndex = metadata.Cp("Success", null);
            int statusCodeIndex = metadata.Cp("ErrorStatusCode", null);
            int messageIndex = metadata.Cp("ErrorMessage", null);
            // keyIndex stays -1 when there is no key column name, and then no Id is written for
            // any row.
            int keyIndex = TextHelpers.tk(keyColumn) ? -1 : metadata.Cp(keyColumn, null);
            while (resultSet.Next()) {
              NamedValueRow row = EmptyRowFactory.M();
              if (keyIndex > -1) {
                row.mK("Id", (string)resultSet.GetValue(keyIndex, 16));
              }

              row.mK("Batch", batch);
              row.mK("Operation", operation);
              // A row whose Success value casts to false gets the same Message rule as the
              // in-memory path, using values read by column position.
              if (!(bool)resultSet.GetValue(successIndex, 3)) {
                string message = (string)resultSet.GetValue(messageIndex, 16);
                string statusCode = (string)resultSet.GetValue(statusCodeIndex, 16);
                if (!TextHelpers.tk(message)) {
                  string text = TextHelpers.tk(statusCode) ? "FAILED" : statusCode + ":" + message;
                  row.mK("Message", text);
                }

              }

              rows.Add(row);
            }
          } finally {
            try {
              resultSet.Close();
            } catch (Exception) {
            }
          }
        }
      }

      return rows;
    }
    /// <summary>
    /// Lists index entries, one row per entry from connection.o. The schema and table patterns are
    /// applied in the same way as for tables, and numeric and boolean fields are stored as text
    /// through string concatenation.
    /// </summary>
    private ASI<NamedValueRow> ListIndexes (string catalog, string schema, string table) {
      IndexInfoList indexes = connection.o(catalog, schema, table);
      if (TextHelpers.ss(schemaPattern, null) && schemaPattern != null) {
        indexes.k(5, schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(tablePattern, null) && tablePattern != null) {
        indexes.k(5, tablePattern, "TableName");
      }

      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < indexes.Y(); i++) {
        IndexInfo info = indexes.o(i);
        NamedValueRow row = EmptyRowFactory.M();
        row.mK("CatalogName", info.GetCatalogName());
        row.mK("SchemaName", info.GetSchemaName());
        row.mK("TableName", info.GetTableName());
        row.mK("IndexName", info.GetIndexName());
        row.mK("ColumnName", info.GetColumnName());
        row.mK("IsUnique", "" + info.GetIsUnique());
        row.mK("IsPrimary", "" + info.GetIsprimary());
        row.mK("Type", "" + info.GetType());
        row.mK("SortOrder", info.GetSortOrder());
        row.mK("Ordinal_Position", "" + info.GetOrdinal());
        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Lists views with the same fields and pattern rules as ListTables. It adds IsUpdateable,
    /// which defaults to false because the type passed is VIEW, and the custom view columns.
    /// </summary>
    private ASI<NamedValueRow> ListViews (string catalog, string schema, string table, ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      Vm views = connection.k(catalog, schema, table);
      if (TextHelpers.ss(schemaPattern, null) && schemaPattern != null) {
        views.k(5, schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(tablePattern, null) && tablePattern != null) {
        views.k(5, tablePattern, "TableName");
      }

      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < views.Y(); i++) {
        NamedValueRow row = EmptyRowFactory.M();
        TableInfo info = views.j(i);
        row.mK("CatalogName", info.GetCatalogName());
        row.mK("SchemaName", info.GetSchemaName());
        row.mK("TableName", info.GetTableName());
        row.mK("TableType", info.GetTableType());
        row.mK("Description", info.GetRemark());
        // An IsUpdateable value in the view's extra info, read through TextHelpers.Ey, overrides
        // the default false.
        row.mK("IsUpdateable", IsUpdateable(info, "VIEW"));
        if (customColumns != null) {
          using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customColumns.P()) {
            while (enumerator.MoveNext()) {
              SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
              row.mK(custom.Name, info.GetExtraInfo(custom.Key));
            }
          }
        }

        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Builds sys_tablesviews rows by position instead of by name. Each row's value list must match
    /// the column order in tablesViewsColumns, which GetTablesViewsColumns builds first through
    /// GetColumns.
    /// </summary>
    private ASI<NamedValueRow> ListTablesViews (string catalog, string schema, string table) {
      // The schema and table patterns below are applied after the fetch, just as for tables and
      // views.
      Vm tables = connection.W(catalog, schema, table, false);
      if (TextHelpers.ss(schemaPattern, null) && schemaPattern != null) {
        tables.k(5, schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(tablePattern, null) && tablePattern != null) {
        tables.k(5, tablePattern, "TableName");
      }

      // tables.o() runs only when the connection's SortTables option is on (default true). This
      // check uses connection.AT, while ListTables reads the provider configuration.
      if (connection.AT(DbOptions.SortTables, true)) {
        tables.o();
      }

      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < tables.Y(); i++) {
        // Values are appended in layout order: six fixed fields, then one slot for each custom
        // table column, then one for each custom view column.
        AVo values = new AVo(tablesViewsColumnIndex.G());
        TableInfo info = tables.j(i);
        values.Add((object)info.GetCatalogName());
        values.Add((object)info.GetSchemaName());
        values.Add((object)info.GetTableName());
        values.Add((object)info.GetTableType());
        values.Add((object)info.GetRemark());
        values.Add((object)IsUpdateable(info, (string)null));
        // For example, with one custom table column and one custom view column, a TABLE row ends
        // with [tableExtra, null], and any other type ends with [null, viewExtra].
        bool isTable = TextHelpers.ED("TABLE", info.GetTableType());
        if (customTables != null) {
          using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customTables.P()) {
            while (enumerator.MoveNext()) {
              SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
              if (isTable) {
                values.Add((object)info.GetExtraInfo(custom.Key));
              } else {
                values.Add((object)null);
              }
            }
          }
        }

        if (customViews != null) {
          using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customViews.P()) {
            while (enumerator.MoveNext()) {
              SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
              if (isTable) {
                values.Add((object)null);
              } else {
                values.Add((object)info.GetExtraInfo(custom.Key));
              }
            }
          }
        }

        // The row is built from the shared name-to-position index and the value list, so both must
        // have the same length and order.
        NamedValueRow row = new AUo(new AgT("", new AUp(false, tablesViewsColumnIndex, values, (AVo)null)), true);
        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Produces column rows for sys_tablecolumns and sys_viewcolumns, with keyMode 1 for all
    /// columns and 3 for key columns only. The column lookup, the kept patterns, pseudo-column
    /// rules, key filtering and an exact column name test all narrow the list before each row is
    /// filled.
    /// </summary>
    private ASI<NamedValueRow> ListColumns (string catalog, string schema, string table, string columnName, int keyMode, bool pseudoColumnsOnly, ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      TableColumns columns = new TableColumns();
      // Modes 2 and above read the columns through connection.R. Mode 1 uses connection.a with
      // options. A failed lookup is reported through connection.AJ, and the empty TableColumns
      // stays, so the result has no rows instead of an error.
      if (keyMode >= 2) {
        try {
          columns = connection.R(catalog, schema, table);
        } catch (Exception ex) {
          connection.AJ(WarningText.v(ex), 1);
        }
      } else {
        // ShowAPICallColumn, a connection property read through connection.AQ and off by default,
        // turns on options.s for this lookup only.
        xo options = new xo();
        options.P = true;
        options.i = false;
        options.B = true;
        if (connection.AQ("ShowAPICallColumn", false)) {
          options.s = true;
        }

        try {
          ColumnInfo[] infos = connection.a(catalog, schema, table, options);
          columns = new TableColumns(infos);
        } catch (Exception ex) {
          connection.AJ(WarningText.v(ex), 1);
        }
      }

      if (TextHelpers.ss(schemaPattern, null) && schemaPattern != null) {
        columns.k(5, schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(tablePattern, null) && tablePattern != null) {
        columns.k(5, tablePattern, "TableName");
      }

      if (TextHelpers.ss(columnPattern, null) && columnPattern != null) {
        columns.k(5, columnPattern, "ColumnName");
      }

      // The PseudoColumns connection property and the table name give the list of pseudo columns
      // that may appear in ordinary listings.
      string pseudoColumnsSetting = connection.GetConnectionProperty("PseudoColumns");
      ASI<PseudoColumn> pseudoColumns = ColumnDescriptions.v(pseudoColumnsSetting, table);
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < columns.Y(); i++) {
        NamedValueRow row = EmptyRowFactory.M();
        ColumnInfo column = columns.b(i);
        bool isPseudoColumn = TextHelpers.Ey(column.GetExtraInfo("IsPseudoColumn"), false);
        // With pseudoColumnsOnly set, only columns whose IsPseudoColumn extra info is true are
        // kept. Otherwise a pseudo column is kept only when ColumnDescriptions.a accepts its name
        // against that list.
        if (pseudoColumnsOnly) {
          if (!isPseudoColumn) {
            continue;
          }
        } else {
          if (isPseudoColumn && !ColumnDescriptions.a(pseudoColumns, column.GetColumnName())) {
            continue;
          }
        }
        // In mode 3, columns at positions that columns.bq rejects are dropped.
        if (keyMode == 3 && !((hh)(object)columns).bq(i)) {
          continue;
        }
        // A plain column name, as opposed to a pattern, must match through TextHelpers.ED or the
        // column is skipped.
        if (columnName != null && !TextHelpers.ED(columnName, columns.L(i))) {
          continue;
        }
        row.mK("CatalogName", column.GetCatalogName());
        row.mK("SchemaName", column.GetSchemaName());
        row.mK("TableName", column.GetTableName());
        row.mK("ColumnName", column.GetColumnName());
        int dataType = column.GetDataType();
        row.mK("DataType", "" + dataType);
        string dataTypeName = ColumnTypeName.R(column, connection.ML());
        row.mK("DataTypeName", dataTypeName);
        // Length, NumericScale and NumericPrecision are written only for values above -1. At -1
        // the field is left unset.
        if (column.GetColumnSize() > -1) {
          row.mK("Length", "" + column.GetColumnSize());
        }

        if (column.GetScale() > -1) {
          row.mK("NumericScale", "" + column.GetScale());
        }

        row.mK("IsNullable", "" + column.GetIsNullable());
        row.mK("Description", column.GetDescription());
        row.mK("Ordinal", "" + column.GetOrdinal());
        row.mK("IsAutoIncrement", "" + column.GetIsAutoIncrement());
        row.mK("IsGeneratedColumn", "" + column.GetIsDbGenerated());
        row.mK("IsOwnedByDb", "" + column.GetIsOwnedByDB());
        row.mK("IsReadOnly", "" + column.GetIsReadonly());
        row.mK("IsKey", "" + column.GetIsKey());
        // PrimaryKeyName is added only for key columns, taken from their extra info.
        if (column.GetIsKey()) {
          row.mK("PrimaryKeyName", column.GetExtraInfo("PrimaryKeyName"));
        }

        bool isArray = TextHelpers.Ey(column.GetExtraInfo("IsArray"), false);
        row.mK("IsArray", isArray ? "true" : "false");
        row.mK("IsPseudoColumn", isPseudoColumn ? "true" : "false");
        if (column.GetPrecision() > -1) {
          row.mK("NumericPrecision", "" + column.GetPrecision());
        }

        // Custom fields are added in list order, each read from the column's extra info by its
        // Key.
        if (customColumns != null) {
          using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customColumns.P()) {
            while (enumerator.MoveNext()) {
              SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
              row.mK(custom.Name, column.GetExtraInfo(custom.Key));
            }
          }
        }

        row.mK("IsHidden", "" + column.GetIsHidden());
        // In mode 3, IsKey is written again as true and IsForeignKey as false, after the generic
        // IsKey value written above.
        if (keyMode == 3) {
          row.mK("IsKey", "true");
          row.mK("IsForeignKey", "false");
        }

        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Modes: 4 gives imported foreign keys, 3 gives primary keys, and any other value (2 from
    /// ExecuteQuery) gives primary keys followed by imported foreign keys.
    /// </summary>
    private ASI<NamedValueRow> ListKeyColumns (string catalog, string schema, string table, string column, int keyMode, bool pseudoColumns, ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      ASI<NamedValueRow> rows;
      if (keyMode == 4) {
        rows = ListForeignKeys(catalog, schema, table, column, 5, pseudoColumns, customColumns);
      } else if (keyMode == 3) {
        rows = ListPrimaryKeys(catalog, schema, table);
      } else {
        rows = ListPrimaryKeys(catalog, schema, table);
        // The foreign key rows are appended to the primary key list through rows.n, so primary
        // keys come first.
        rows.n(ListForeignKeys(catalog, schema, table, column, 5, pseudoColumns, customColumns));
      }

      return rows;
    }
    /// <summary>
    /// Keeps only columns that report GetIsKey, in the order connection.R returns them. Unlike
    /// ListColumns, a failed lookup is not caught here.
    /// </summary>
    private ASI<NamedValueRow> ListPrimaryKeys (string catalog, string schema, string table) {
      TableColumns columns = connection.R(catalog, schema, table);
      TableColumns keys = new TableColumns();
      foreach (ColumnInfo column in columns.v()) {
        if (column.GetIsKey()) {
          keys.L(column);
        }
      }

      return PrimaryKeyRows(keys.v());
    }
    /// <summary>
    /// Mode 6 asks connection.L for exported keys (argument 2) and labels them
    /// FOREIGNKEY_TYPE_EXPORT. Every other mode asks for imported keys (argument 1). A failed
    /// lookup is reported through connection.AJ, and the empty array gives no rows.
    /// </summary>
    private ASI<NamedValueRow> ListForeignKeys (string catalog, string schema, string table, string column, int keyMode, bool pseudoColumns, ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      ForeignKeyInfo[] keys = new ForeignKeyInfo[0];
      ASI<NamedValueRow> rows;
      if (keyMode == 6) {
        try {
          keys = connection.L(catalog, schema, table, 2);
        } catch (Exception ex) {
          connection.AJ(WarningText.v(ex), 1);
        }
        rows = ForeignKeyRows(keys, "FOREIGNKEY_TYPE_EXPORT");
      } else {
        try {
          keys = connection.L(catalog, schema, table, 1);
        } catch (Exception ex) {
          connection.AJ(WarningText.v(ex), 1);
        }
        rows = ForeignKeyRows(keys, "FOREIGNKEY_TYPE_IMPORT");
      }

      return rows;
    }
    /// <summary>
    /// Lists procedures and filters them by the kept schema pattern, the procedure pattern and an
    /// exact ProcedureType through procedures.k. Each filter applies only when its value is
    /// present.
    /// </summary>
    private ASI<NamedValueRow> ListProcedures (string catalog, string schema, string procedure, string procedureType) {
      ProcedureInfoList procedures = connection.q(catalog, schema, procedure, false);
      if (TextHelpers.ss(schemaPattern, null) && schemaPattern != null) {
        procedures.k(5, schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(procedurePattern, null) && procedurePattern != null) {
        procedures.k(5, procedurePattern, "ProcedureName");
      }

      // ProcedureType is checked only when TextHelpers.tk rejects it; otherwise all procedure
      // types are kept.
      if (!TextHelpers.tk(procedureType)) {
        procedures.k(5, procedureType, "ProcedureType");
      }

      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < procedures.Y(); i++) {
        NamedValueRow row = EmptyRowFactory.M();
        SpInfo info = procedures.s(i);
        row.mK("CatalogName", info.GetCatalogName());
        row.mK("SchemaName", info.GetSchemaName());
        row.mK("ProcedureName", info.GetProcedureName());
        row.mK("Description", info.GetDescription());
        row.mK("ProcedureType", info.GetProcedureType());
        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Lists procedure parameters with the same schema and procedure pattern filters as
    /// ListProcedures, plus two filters on the parameter name.
    /// </summary>
    private ASI<NamedValueRow> ListProcedureParameters (string catalog, string schema, string procedure, string parameterName) {
      ProcedureParameterInfoList parameters = connection.s(catalog, schema, procedure);
      if (TextHelpers.ss(schemaPattern, null) && schemaPattern != null) {
        parameters.k(5, schemaPattern, "SchemaName");
      }

      if (TextHelpers.ss(procedurePattern, null) && procedurePattern != null) {
        parameters.k(5, procedurePattern, "ProcedureName");
      }

      // The kept column pattern and the plain ColumnName value both filter the ColumnName field.
      // When both are present, a parameter has to pass both.
      if (TextHelpers.ss(columnPattern, null) && columnPattern != null) {
        parameters.k(5, columnPattern, "ColumnName");
      }

      if (!TextHelpers.tk(parameterName)) {
        parameters.k(5, parameterName, "ColumnName");
      }

      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      for (int i = 0; i < parameters.Y(); i++) {
        NamedValueRow row = EmptyRowFactory.M();
        SpParameterInfo info = parameters.v(i);
        row.mK("CatalogName", info.GetCatalogName());
        row.mK("SchemaName", info.GetSchemaName());
        row.mK("ProcedureName", info.GetProcedureName());
        row.mK("ColumnName", info.GetParameterName());
        row.mK("Direction", "" + info.GetParamType());
        row.mK("DataType", "" + info.GetDataType());
        row.mK("DataTypeName", info.GetDataTypeName());
        row.mK("NumericPrecision", "" + info.GetPrecision());
        row.mK("Length", "" + info.GetColumnSize());
        row.mK("NumbericScale", "" + info.GetScale());
        row.mK("IsNullable", "" + info.GetIsNullable());
        row.mK("IsRequired", "" + info.GetIsRequired());
        bool isArray = TextHelpers.Ey(info.GetExtraInfo("IsArray"), false);
        row.mK("IsArray", isArray ? "true" : "false");
        row.mK("Description", info.GetDescription());
        row.mK("Ordinal", "" + info.GetOrdinal());
        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// One row per running or recorded query statistic from RunningQueryStatistics.v, in the order
    /// returned. Null identifiers are passed through unchanged.
    /// </summary>
    private ASI<NamedValueRow> ListQueryStats (string connectionId, string id) {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      QueryStatistics[] stats = RunningQueryStatistics.v(connectionId, id);
      foreach (QueryStatistics stat in stats) {
        rows.Add(QueryStatRow(stat));
      }

      return rows;
    }
    /// <summary>
    /// Lists replication job status rows. When a Query criterion is given it is parsed, and its
    /// REPLICATE part is handed to the status object before the rows are read.
    /// </summary>
    private ASI<NamedValueRow> ListSyncStatus (string replicateQuery) {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      SqlReplicateStatement replicate = null;
      if (!TextHelpers.tk(replicateQuery)) {
        replicate = SqlParser.Parse(replicateQuery).GetReplicate();
      }

      // The status object comes from the connection and connection.WM(). Rows are read by calling
      // status.a() until it returns false.
      ReplicationJobStatus status = ReplicationJobStatus.M(connection, connection.WM());
      status.v(replicate);
      while (status.a()) {
        NamedValueRow row = EmptyRowFactory.M();
        row.mK("ReplicateId", status.u());
        row.mK("Query", status.c());
        row.mK("Source", status.P());
        row.mK("Destination", status.W());
        row.mK("Other", status.s());
        // Timestamp fields are written only when present, formatted with the pattern
        // yyyy-MM-dd'T'HH:mm:ssZ. Info and Status are likewise omitted when null.
        if (status.n() != null) {
          row.mK("LastModTime", status.n().CI("yyyy-MM-dd'T'HH:mm:ssZ"));
        }

        if (status.R() != null) {
          row.mK("LastRunTime", status.R().CI("yyyy-MM-dd'T'HH:mm:ssZ"));
        }

        row.mK("AffectedRows", "" + status.o());
        if (status.k() != null) {
          row.mK("Info", status.k());
        }

        if (status.f() != null) {
          row.mK("Status", status.f());
        }

        rows.Add(row);
      }

      return rows;
    }
    /// <summary>
    /// Turns one statistics record into a sys_querystats row. StartTime is null when the record has
    /// none; otherwise it is formatted as yyyy-MM-dd HH:mm:ss.
    /// </summary>
    private static NamedValueRow QueryStatRow (QueryStatistics stat) {
      NamedValueRow row = EmptyRowFactory.M();
      row.mK("Id", stat.s);
      row.mK("ConnectionId", stat.bgs);
      row.mK("Sql", stat.O);
      row.mK("IsRunning", stat.e ? "true" : "false");
      row.mK("StartTime", stat.N == null ? null : stat.N.CI("yyyy-MM-dd HH:mm:ss"));
      row.mK("AffectedRows", "" + stat.y);
      return row;
    }
    /// <summary>
    /// Builds the sys_catalogs layout on first use: CatalogName, then one string column per
    /// configured custom catalog column, with ordinals continuing from 1.
    /// </summary>
    private TableColumns GetCatalogsColumns () {
      lock (syncRoot) {
        if (catalogColumns == null) {
          catalogColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          catalogColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_catalogs", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          // The custom catalog list is parsed inside the same lock, so the layout and the list
          // ListCatalogs uses come from one parse.
          EnsureCustomCatalogs();
          if (customCatalogs != null) {
            using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customCatalogs.P()) {
              while (enumerator.MoveNext()) {
                SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
                catalogColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_catalogs", custom.Name, "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
              }
            }
          }

        }

      }
      // A new TableColumns is returned on each call, built from an array taken from the shared list.
      return new TableColumns(catalogColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Fixed two-column layout for sys_schemas, built once under the lock.
    /// </summary>
    private TableColumns GetSchemasColumns () {
      lock (syncRoot) {
        if (schemaColumns == null) {
          schemaColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          schemaColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_schemas", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          schemaColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_schemas", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(schemaColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Builds the sys_tablesviews layout: six fixed columns, then the custom table columns, then
    /// the custom view columns. It also builds the name-to-position index that ListTablesViews
    /// depends on.
    /// </summary>
    private TableColumns GetTablesViewsColumns () {
      lock (syncRoot) {
        if (tablesViewsColumns == null) {
          tablesViewsColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", "TableType", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", "Description", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", "IsUpdateable", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          // The merged list puts table columns before view columns, which is the same order
          // ListTablesViews fills the slots in.
          customTablesViews = MergeCustomTablesViews();
          if (customTablesViews != null) {
            using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customTablesViews.P()) {
              while (enumerator.MoveNext()) {
                SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
                tablesViewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tablesviews", custom.Name, "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
              }
            }
          }

          // Every column, custom ones included, is indexed by its lowercased name. For example,
          // TableName maps to 2 and IsUpdateable maps to 5.
          tablesViewsColumnIndex = new AVV();
          for (int i = 0; i < ordinal; i++) {
            tablesViewsColumnIndex.u(tablesViewsColumns.DJ(i).GetColumnName().ToLower(), (object)i);
          }

        }

      }
      return new TableColumns(tablesViewsColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Builds the sys_tables layout of five fixed columns plus the custom table columns, which are
    /// parsed here if not yet present.
    /// </summary>
    private TableColumns GetTablesColumns () {
      lock (syncRoot) {
        if (tablesColumns == null) {
          tablesColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          tablesColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tables", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tables", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tables", "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tables", "TableType", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          tablesColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tables", "Description", "512", ordinal++, "string", false, true, "true", "", "", "", false, null, false));
          EnsureCustomTables();
          if (customTables != null) {
            using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customTables.P()) {
              while (enumerator.MoveNext()) {
                SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
                tablesColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_tables", custom.Name, "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
              }
            }
          }

        }

      }
      return new TableColumns(tablesColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Builds the sys_views layout, which is the sys_tables layout plus IsUpdateable, followed by
    /// the custom view columns.
    /// </summary>
    private TableColumns GetViewsColumns () {
      lock (syncRoot) {
        if (viewsColumns == null) {
          viewsColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", "TableType", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", "Description", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", "IsUpdateable", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          EnsureCustomViews();
          if (customViews != null) {
            using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customViews.P()) {
              while (enumerator.MoveNext()) {
                SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
                viewsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_views", custom.Name, "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
              }
            }
          }

        }

      }
      return new TableColumns(viewsColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Fixed ten-column layout for sys_information. The names match the fields ListInformation
    /// writes.
    /// </summary>
    private TableColumns GetInformationColumns () {
      lock (syncRoot) {
        if (informationColumns == null) {
          informationColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "Product", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "Version", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "Datasource", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "NodeId", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "HelpURL", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "License", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "Location", "4096", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "Environment", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "DataSyncVersion", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          informationColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_information", "DataSyncCategory", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(informationColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Builds the sys_tablecolumns layout from the shared column set, adding the custom table
    /// column entries.
    /// </summary>
    private TableColumns GetTableColumnsColumns () {
      lock (syncRoot) {
        if (tableColumnColumns == null) {
          tableColumnColumns = new ASI<ColumnInfo>();
          EnsureCustomTableColumns();
          AddColumnInfoColumns(tableColumnColumns, "EvdeFen", "YouTube", "sys_tablecolumns", customTableColumns);
        }

      }
      return new TableColumns(tableColumnColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Builds the sys_viewcolumns layout from the same shared set, adding the custom view column
    /// entries.
    /// </summary>
    private TableColumns GetViewColumnsColumns () {
      lock (syncRoot) {
        if (viewColumnColumns == null) {
          viewColumnColumns = new ASI<ColumnInfo>();
          EnsureCustomViewColumns();
          AddColumnInfoColumns(viewColumnColumns, "EvdeFen", "YouTube", "sys_viewcolumns", customViewColumns);
        }

      }
      return new TableColumns(viewColumnColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Appends 18 plain columns, then IsPseudoColumn at ordinal 18, then any custom columns from
    /// ordinal 19 on. Both column tables share this one layout builder.
    /// </summary>
    private static void AddColumnInfoColumns (ASI<ColumnInfo> columns, string catalog, string schema, string table, ASI<SystemTableDataAccess.CustomColumn> customColumns) {
      int ordinal = 0;
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "ColumnName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "DataType", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "DataTypeName", "32", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "Length", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "NumericScale", "5", ordinal++, "int", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsNullable", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "Description", "1024", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "Ordinal", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsAutoIncrement", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsGeneratedColumn", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsReadOnly", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsKey", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "NumericPrecision", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsHidden", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
      columns.Add(ColumnDescriptions.y(catalog, schema, table, "IsArray", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
      // IsPseudoColumn is the only layout column created through ColumnDescriptions.k, with an
      // extra-info entry marking it as a pseudo column.
      AVV extraInfo = new AVV();
      extraInfo.u("IsPseudoColumn", "true");
      columns.Add(ColumnDescriptions.k(catalog, schema, table, "IsPseudoColumn", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false, false, null, extraInfo));
      if (customColumns != null) {
        using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customColumns.P()) {
          while (enumerator.MoveNext()) {
            SystemTableDataAccess.CustomColumn custom = enumerator.get_Current();
            columns.Add(ColumnDescriptions.y(catalog, schema, table, custom.Name, "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          }
        }
      }

    }
    /// <summary>
    /// Four-column layout for sys_identity, matching the Id, Batch, Operation and Message fields
    /// that ListIdentities writes.
    /// </summary>
    private TableColumns GetIdentityColumns () {
      lock (syncRoot) {
        if (identityColumns == null) {
          identityColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          identityColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_identity", "Id", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          identityColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_identity", "Batch", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          identityColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_identity", "Operation", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          identityColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_identity", "Message", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(identityColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Ten-column layout for sys_indexes. The names match the fields ListIndexes writes, including
    /// Ordinal_Position.
    /// </summary>
    private TableColumns GetIndexesColumns () {
      lock (syncRoot) {
        if (indexColumns == null) {
          indexColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "IndexName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "ColumnName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "IsUnique", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "IsPrimary", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "Type", "12", ordinal++, "short", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "SortOrder", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          indexColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_indexes", "Ordinal_Position", "12", ordinal++, "short", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(indexColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Five-column layout for sys_procedures, built once under the lock.
    /// </summary>
    private TableColumns GetProceduresColumns () {
      lock (syncRoot) {
        if (procedureColumns == null) {
          procedureColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          procedureColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedures", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedures", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedures", "ProcedureName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedures", "Description", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedures", "ProcedureType", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(procedureColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Fifteen-column layout for sys_procedureparameters. Its names match the fields
    /// ListProcedureParameters writes, spelling included.
    /// </summary>
    private TableColumns GetProcedureParametersColumns () {
      lock (syncRoot) {
        if (procedureParameterColumns == null) {
          procedureParameterColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "ProcedureName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "ColumnName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "Direction", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "DataType", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "DataTypeName", "32", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "NumericPrecision", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "Length", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "NumbericScale", "5", ordinal++, "int", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "IsNullable", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "IsRequired", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "IsArray", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "Description", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          procedureParameterColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_procedureparameters", "Ordinal", "12", ordinal++, "int", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(procedureParameterColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Twelve-column layout shared in shape by primary and foreign key rows. Fields a row does not
    /// set are left empty.
    /// </summary>
    private TableColumns GetKeyColumnsColumns () {
      lock (syncRoot) {
        if (keyColumnColumns == null) {
          keyColumnColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ColumnName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "IsKey", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "IsForeignKey", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "PrimaryKeyName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ForeignKeyName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedCatalogName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedSchemaName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedTableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          keyColumnColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedColumnName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(keyColumnColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Built separately from the key column layout, but with the same twelve column names and
    /// sizes.
    /// </summary>
    private TableColumns GetForeignKeysColumns () {
      lock (syncRoot) {
        if (foreignKeyColumns == null) {
          foreignKeyColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "CatalogName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "SchemaName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "TableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ColumnName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "IsKey", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "IsForeignKey", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "PrimaryKeyName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ForeignKeyName", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedCatalogName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedSchemaName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedTableName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          foreignKeyColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_keycolumns", "ReferencedColumnName", "512", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(foreignKeyColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Ten-column layout for sys_connection_props, also returned for sys_connection_properties.
    /// </summary>
    private TableColumns GetConnectionPropsColumns () {
      lock (syncRoot) {
        if (connectionPropColumns == null) {
          connectionPropColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Name", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "ShortDescription", "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Type", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Values", "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Default", "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Category", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Required", "3", ordinal++, "boolean", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "Value", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "IsSessionProperty", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          connectionPropColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_connection_props", "IsSensitive", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(connectionPropColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// NAME and VALUE layout. The upper-case names match the rows built by NameValueRow.
    /// </summary>
    private TableColumns GetSqlInfoColumns () {
      lock (syncRoot) {
        if (sqlInfoColumns == null) {
          sqlInfoColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          sqlInfoColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_sqlinfo", "NAME", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          sqlInfoColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_sqlinfo", "VALUE", "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(sqlInfoColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Five-column layout for sys_querystats. Unlike the other layouts, some entries here pass
    /// different flag values to ColumnDescriptions.y.
    /// </summary>
    private TableColumns GetQueryStatsColumns () {
      lock (syncRoot) {
        if (queryStatsColumns == null) {
          queryStatsColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          queryStatsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_querystats", "Id", "255", ordinal++, "string", true, true, null, "", "", "", false, null, false));
          queryStatsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_querystats", "Sql", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          queryStatsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_querystats", "StartTime", "255", ordinal++, "timestamp", false, true, null, "", "", "", false, null, false));
          queryStatsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_querystats", "IsRunning", "3", ordinal++, "boolean", false, false, null, "", "", "", false, null, false));
          queryStatsColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_querystats", "AffectedRows", "255", ordinal++, "long", false, false, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(queryStatsColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Ten-column layout for sys_syncstatus. The names match the fields ListSyncStatus writes.
    /// </summary>
    private TableColumns GetSyncStatusColumns () {
      lock (syncRoot) {
        if (syncStatusColumns == null) {
          syncStatusColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "ReplicateId", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "Source", "4000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "Destination", "4000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "Query", "4000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "LastModTime", "255", ordinal++, "timestamp", false, true, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "LastRunTime", "255", ordinal++, "timestamp", false, true, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "Status", "255", ordinal++, "string", false, false, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "Info", "255", ordinal++, "string", false, false, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "AffectedRows", "255", ordinal++, "long", false, false, null, "", "", "", false, null, false));
          syncStatusColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_syncstatus", "Other", "4000", ordinal++, "string", true, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(syncStatusColumns.E(typeof(ColumnInfo)));
    }
    /// <summary>
    /// Name and Value layout. The mixed-case names match the rows built by OptionRow.
    /// </summary>
    private TableColumns GetOptionsColumns () {
      lock (syncRoot) {
        if (optionColumns == null) {
          optionColumns = new ASI<ColumnInfo>();
          int ordinal = 0;
          optionColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_options", "Name", "255", ordinal++, "string", false, true, null, "", "", "", false, null, false));
          optionColumns.Add(ColumnDescriptions.y("EvdeFen", "YouTube", "sys_options", "Value", "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
        }

      }
      return new TableColumns(optionColumns.E(typeof(ColumnInfo)));
    }

    /// <summary>
    /// Returns the name of the table's first key column. It returns an empty string when the table
    /// is null, no column is a key, or the column lookup throws. For a key made of A and B, the
    /// result is A.
    /// </summary>
    public static string o (SqlTable table, IDataConnection dataConnection) {
      string keyColumn = "";
      try {
        if (table != null) {
          ColumnInfo[] columns = dataConnection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
          foreach (ColumnInfo column in columns) {
            if (column.GetIsKey()) {
              keyColumn = column.GetColumnName();
              break;
            }
          }

        }

      } catch (Exception) {
      }
      return keyColumn;
    }

    /// <summary>
    /// Parses each configuration string as name = key. A null configuration gives an empty list.
    /// Any malformed entry makes the whole parse throw RQ, so one bad entry stops the layout from
    /// being built.
    /// </summary>
    private static ASI<SystemTableDataAccess.CustomColumn> ParseCustomColumns (DbOptions option) {
      string[] values = ProviderRegistry.f.GetConfigAsStringArray(option);
      ASI<SystemTableDataAccess.CustomColumn> result;
      if (values == null) {
        result = new ASI<SystemTableDataAccess.CustomColumn>();
      } else {
        result = new ASI<SystemTableDataAccess.CustomColumn>();
        foreach (string value in values) {
          // For a value such as Owner=OwnerId, the tokens are Owner, the equals sign and OwnerId,
          // and the result is CustomColumn("Owner", "OwnerId").
          SqlTokenizer tokenizer = new SqlTokenizer(value);
          try {
            string name = tokenizer.NextToken().Value;
            tokenizer.EnsureNextToken("=");
            string key = tokenizer.NextToken().Value;
            // Any token left after the key makes the entry invalid. The throw is then rewrapped by
            // the catch below.
            if (!tokenizer.EOF()) {
              throw new RQ("ParseReference", nT.o("CustomizedSysTableOrViewColumns value is invalid.", new object[0]));
            }

            // Entries whose name or key is rejected by TextHelpers.tk are dropped silently instead
            // of raising an error.
            if (!TextHelpers.tk(name) && !TextHelpers.tk(key)) {
              result.Add(new SystemTableDataAccess.CustomColumn(name, key));
            }

          } catch (Exception ex) {
            throw new RQ("", TextHelpers.ga(ex), ex);
          }
        }
      }

      return result;
    }
    /// <summary>
    /// Writes one sys_keycolumns-shaped row per foreign key and labels each row with the given
    /// direction in ForeignKeyType.
    /// </summary>
    private ASI<NamedValueRow> ForeignKeyRows (ForeignKeyInfo[] keys, string foreignKeyType) {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      foreach (ForeignKeyInfo key in keys) {
        NamedValueRow row = EmptyRowFactory.M();
        row.mK("CatalogName", key.GetFkCatalogName());
        row.mK("SchemaName", key.GetFkSchemaName());
        row.mK("TableName", key.GetFkTableName());
        row.mK("ColumnName", key.GetFkColumnName());
        row.mK("IsKey", "false");
        row.mK("IsForeignKey", "true");
        row.mK("PrimaryKeyName", key.GetPkName());
        row.mK("ForeignKeyName", key.GetFkName());
        string referencedCatalog = key.GetPkCatalogName();
        // When the key has no referenced catalog or schema, the connection's current catalog or
        // schema name is written instead.
        row.mK("ReferencedCatalogName", referencedCatalog != null ? referencedCatalog : connection.GetCatalogName());
        string referencedSchema = key.GetPkSchemaName();
        row.mK("ReferencedSchemaName", referencedSchema != null ? referencedSchema : connection.GetSchemaName());
        row.mK("ReferencedTableName", key.GetPkTableName());
        row.mK("ReferencedColumnName", key.GetPkColumnName());
        row.mK("ForeignKeyType", foreignKeyType);
        rows.Add(row);
      }

      return rows;
    }

    /// <summary>
    /// Writes one primary key row per column, with fixed IsKey true and IsForeignKey false.
    /// PrimaryKeyName is added only when the column's extra info has a value for it.
    /// </summary>
    private static ASI<NamedValueRow> PrimaryKeyRows (ColumnInfo[] columns) {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      foreach (ColumnInfo column in columns) {
        NamedValueRow row = EmptyRowFactory.M();
        row.mK("CatalogName", column.GetCatalogName());
        row.mK("SchemaName", column.GetSchemaName());
        row.mK("TableName", column.GetTableName());
        row.mK("ColumnName", column.GetColumnName());
        row.mK("IsKey", "true");
        row.mK("IsForeignKey", "false");
        string primaryKeyName = column.GetExtraInfo("PrimaryKeyName");
        if (!TextHelpers.tk(primaryKeyName)) {
          row.mK("PrimaryKeyName", primaryKeyName);
        }

        rows.Add(row);
      }

      return rows;
    }

    /// <summary>
    /// Keeps the rows whose value in the named column matches. LIKE is compared through ADw.i and
    /// tested with RegexMatcher on TextHelpers.tf of the pattern, and = is tested with ADw.i. Any
    /// other operator, or a null value, drops the row.
    /// </summary>
    private static ASI<NamedValueRow> FilterRows (string columnName, string op, string pattern, ASI<NamedValueRow> rows) {
      ASI<NamedValueRow> result = new ASI<NamedValueRow>();
      using (AVz<NamedValueRow> enumerator = rows.P()) {
        while (enumerator.MoveNext()) {
          NamedValueRow row = enumerator.get_Current();
          string value = row.OT(columnName);
          if (value != null) {
            bool matches = false;
            if (ADw.i(op, "LIKE")) {
              matches = RegexMatcher.n(value, TextHelpers.tf(pattern));
            } else if (op.Equals("=")) {
              matches = ADw.i(value, pattern);
            }

            if (matches) {
              result.Add(row);
            }

          }
        }
      }

      return result;
    }
    /// <summary>
    /// Builds all sys_sqlinfo rows and then applies the WHERE clause only when it is a single
    /// comparison with a column on the left. Any other criteria shape returns every row.
    /// </summary>
    private ASI<NamedValueRow> ListSqlInfo (SqlConditionNode condition, YouTubeDataConnection dataConnection) {
      ASI<NamedValueRow> rows = BuildSqlInfo(dataConnection);
      if (condition is SqlCriteria) {
        SqlCriteria criteria = (SqlCriteria)condition;
        // The right side is evaluated to text before filtering. Failures while evaluating or
        // filtering are wrapped in RQ.
        if (criteria.GetLeft() is SqlGeneralColumn && criteria.GetOperatorAsString() != null && criteria.GetRight() != null) {
          try {
            return FilterRows(criteria.GetResolvedLeftName(), criteria.GetOperatorAsString(), criteria.GetRight().Evaluate().GetValueAsString((string)null), rows);
          } catch (Exception ex) {
            throw new RQ("", WarningText.v(ex), ex);
          }
        }

      }
      return rows;
    }
    /// <summary>
    /// Same filtering rule as ListSqlInfo, applied to the option rows from BuildOptions.
    /// </summary>
    private static ASI<NamedValueRow> ListOptions (SqlConditionNode condition) {
      ASI<NamedValueRow> rows = BuildOptions();
      if (condition is SqlCriteria) {
        SqlCriteria criteria = (SqlCriteria)condition;
        if (criteria.GetLeft() is SqlGeneralColumn && criteria.GetOperatorAsString() != null && criteria.GetRight() != null) {
          try {
            return FilterRows(criteria.GetResolvedLeftName(), criteria.GetOperatorAsString(), criteria.GetRight().Evaluate().GetValueAsString((string)null), rows);
          } catch (Exception ex) {
            throw new RQ("", WarningText.v(ex), ex);
          }
        }

      }

      return rows;
    }
    /// <summary>
    /// Always returns exactly one row. Each of its ten fields is read from JDh.b under the same
    /// name as the column.
    /// </summary>
    private ASI<NamedValueRow> ListInformation () {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      NamedValueRow row = EmptyRowFactory.M();
      row.mK("Product", JDh.b("Product"));
      row.mK("Version", JDh.b("Version"));
      row.mK("Datasource", JDh.b("Datasource"));
      row.mK("NodeId", JDh.b("NodeId"));
      row.mK("HelpURL", JDh.b("HelpURL"));
      row.mK("License", JDh.b("License"));
      row.mK("Location", JDh.b("Location"));
      row.mK("Environment", JDh.b("Environment"));
      row.mK("DataSyncVersion", JDh.b("DataSyncVersion"));
      row.mK("DataSyncCategory", JDh.b("DataSyncCategory"));
      rows.Add(row);
      return rows;
    }
    /// <summary>
    /// Builds one NAME and VALUE row per capability, in a fixed order. Values come from connection
    /// capability flags, connection and provider options, and JDh.
    /// </summary>
    private ASI<NamedValueRow> BuildSqlInfo (YouTubeDataConnection dataConnection) {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      string aggregates = "";
      // AGGREGATE_FUNCTIONS is an empty string, not NO, when the aggs capability is missing.
      if (this.HasCapability("aggs")) {
        aggregates = "AVG, COUNT, MAX, MIN, SUM, DISTINCT";
      }

      rows.Add(NameValueRow("AGGREGATE_FUNCTIONS", aggregates));
      rows.Add(NameValueRow("COUNT", HasCapability("count") ? "YES" : "NO"));
      // The quote characters fall back to [ and ] when the connection gives no IdentifierOpenQuote
      // or IdentifierCloseQuote option.
      rows.Add(NameValueRow("IDENTIFIER_QUOTE_OPEN_CHAR", this.connection.AI(DbOptions.IdentifierOpenQuote, "[")));
      rows.Add(NameValueRow("IDENTIFIER_QUOTE_CLOSE_CHAR", this.connection.AI(DbOptions.IdentifierCloseQuote, "]")));
      ADp operators = new ADp();
      // Each operator from GetSupportedOperators is written to the buffer, with ", " written first
      // whenever buffer.u() is above zero. A null list leaves the text empty.
      if (GetSupportedOperators() != null) {
        foreach (string op in GetSupportedOperators()) {
          if (operators.u() > 0) {
            operators.pr(", ");
          }

          operators.pr(op);
        }

      }

      rows.Add(NameValueRow("SUPPORTED_OPERATORS", operators.ToString()));
      // For example, groupby plus groupbycollate without groupbynorelation gives EQUALS_SELECT,
      // SQL_GB_COLLATE. Without groupby the value is NO, and the other two flags are not read.
      string groupBy = "NO";
      if (HasCapability("groupby")) {
        if (HasCapability("groupbynorelation")) {
          groupBy = "NO_RELATION";
        } else {
          groupBy = "EQUALS_SELECT";
        }
        if (HasCapability("groupbycollate")) {
          groupBy += ", SQL_GB_COLLATE";
        }

      }

      rows.Add(NameValueRow("GROUP_BY", groupBy));
      // joins is checked before joinsfull, so when both are set the shorter LEFT, RIGHT, FULL,
      // INNER list is reported.
      string joins = "";
      if (HasCapability("joins")) {
        joins = "LEFT, RIGHT, FULL, INNER";
      } else if (HasCapability("joinsfull")) {
        joins = "NESTED, LEFT, RIGHT, INNER, NOT_ORDERED, ALL_COMPARISON_OPS";
      }

      rows.Add(NameValueRow("OJ_CAPABILITIES", HasCapability("joins") || HasCapability("joinsfull") ? joins : "NO"));
      rows.Add(NameValueRow("OUTER_JOINS", HasCapability("joins") || HasCapability("joinsfull") ? "YES" : "NO"));
      // As with joins, subqueries wins over subqueriesfull when both are set, and NO is written
      // when neither is set.
      string subqueries = "";
      if (HasCapability("subqueries")) {
        subqueries = "COMPARISON, EXISTS, IN";
      } else if (HasCapability("subqueriesfull")) {
        subqueries = "COMPARISON, EXISTS, IN, CORRELATED_SUBQUERIES, QUANTIFIED";
      }

      rows.Add(NameValueRow("SUBQUERIES", HasCapability("subqueries") || HasCapability("subqueriesfull") ? subqueries : "NO"));
      // Each function list option is normalized by its own formatter, which falls back to a fixed
      // list when the option is empty.
      rows.Add(NameValueRow("STRING_FUNCTIONS", FormatStringFunctions(this.connection.c(DbOptions.StringFunctions))));
      rows.Add(NameValueRow("NUMERIC_FUNCTIONS", FormatNumericFunctions(this.connection.c(DbOptions.NumericFunctions))));
      rows.Add(NameValueRow("TIMEDATE_FUNCTIONS", FormatTimeDateFunctions(this.connection.c(DbOptions.TimeDateFunctions))));
      rows.Add(NameValueRow("REPLICATION_SKIP_TABLES", this.connection.AI(DbOptions.ReplicationSkipTables, null)));
      rows.Add(NameValueRow("REPLICATION_TIMECHECK_COLUMNS", this.connection.AI(DbOptions.ReplicationTimeCheckColumns, null)));
      rows.Add(NameValueRow("IDENTIFIER_PATTERN", this.connection.AI(DbOptions.IdentifierPattern, null)));
      rows.Add(NameValueRow("SUPPORT_TRANSACTION", this.connection.AT(DbOptions.SupportTransaction, false) ? "YES" : "NO"));
      // DIALECT is added only when the option is set and is not a Dialect instance. The value is
      // then cast to string.
      object dialect = this.connection.nn(DbOptions.Dialect);
      if (dialect != null && !(dialect is Dialect)) {
        rows.Add(NameValueRow("DIALECT", (string)dialect));
      }

      rows.Add(NameValueRow("KEY_PROPERTIES", this.connection.AI(DbOptions.KeyProperties, null)));
      rows.Add(NameValueRow("SUPPORTS_MULTIPLE_SCHEMAS", this.connection.AT(DbOptions.SupportsMultipleSchemas, false) ? "YES" : "NO"));
      rows.Add(NameValueRow("SUPPORTS_MULTIPLE_CATALOGS", this.connection.AT(DbOptions.SupportsMultipleCatalogs, false) ? "YES" : "NO"));
      rows.Add(NameValueRow("DataSyncVersion".ToUpper(), JDh.b("DataSyncVersion")));
      rows.Add(NameValueRow("DataSyncCategory".ToUpper(), JDh.b("DataSyncCategory")));
      rows.Add(NameValueRow("SUPPORTSENHANCEDSQL", SupportsEnhancedSql(dataConnection) ? "true" : "false"));
      // Batch support is reported as YES when any one of bulkinsert, bulkupdate or bulkdelete is
      // available.
      rows.Add(NameValueRow("SUPPORTS_BATCH_OPERATIONS", connection.nI("bulkinsert") || connection.nI("bulkupdate") || connection.nI("bulkdelete") ? "YES" : "NO"));
      rows.Add(NameValueRow("SQL_CAP", GetSqlCapabilities()));
      rows.Add(NameValueRow("PREFERRED_CACHE_OPTIONS", (string)this.connection.GetDbOption(DbOptions.PreferredCacheOptions)));
      rows.Add(NameValueRow("ENABLE_EF_ADVANCED_QUERY", ProviderRegistry.f.GetConfigAsBoolean(DbOptions.EnableEFAdvancedQuery, false) ? "YES" : "NO"));
      return rows;
    }
    /// <summary>
    /// Makes one Name and Value row for every DbOptions member that the provider configuration
    /// holds a value for. Members without a value, or whose value has another type, produce no row.
    /// </summary>
    private static ASI<NamedValueRow> BuildOptions () {
      ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
      Array options = Enum.GetValues(typeof(DbOptions));
      if (options != null) {
        foreach (DbOptions option in options) {
          object value = ProviderRegistry.f.GetConfigAsObject(option);
          if (value != null) {
            // String, bool and int values are written through ToString, so a true flag becomes
            // True.
            if (value is string || value is bool || value is int) {
              rows.Add(OptionRow(Enum.GetName(typeof(DbOptions), option), value.ToString()));
            } else if (value is string[]) {
              ADp joined = new ADp();
              string[] items = (string[])value;
              for (int i = 0; i < items.Length; i++) {
                if (i != 0) {
                  joined.pr(",");
                }

                joined.pr(items[i]);
              }

              rows.Add(OptionRow(Enum.GetName(typeof(DbOptions), option), joined.ToString()));
            }

          }

        }

      }
      return rows;
    }
    /// <summary>
    /// The whole access chain is scanned, and the result is true if any link is an EnhancedQueryDataAccess.
    /// </summary>
    private static bool SupportsEnhancedSql (YouTubeDataConnection dataConnection) {
      bool found = false;
      IDataAccess access = dataConnection.VC();
      while (access != null) {
        if (access is EnhancedQueryDataAccess) {
          found = true;
        }

        // If moving to the next link throws, the walk stops and the links seen so far decide the
        // result.
        try {
          access = access.GetNext();
        } catch (Exception) {
          break;
        }

      }

      return found;
    }

    /// <summary>
    /// Each piece TextHelpers.js gives for ',' is trimmed, upper-cased and written with a comma
    /// whenever buffer.u() is above zero. For example, the piece " concat " becomes CONCAT. An
    /// empty option falls back to the fixed string function list.
    /// </summary>
    private static string FormatStringFunctions (string functions) {
      string result;
      if (!TextHelpers.tk(functions)) {
        ADp buffer = new ADp();
        foreach (string function in TextHelpers.js(functions, ',')) {
          string name = function.Trim();
          if (buffer.u() > 0) {
            buffer.pr(",");
          }

          buffer.pr(name.ToUpper());
        }

        result = buffer.ToString();
      } else {
        result = "ASCII,CHAR,CONCAT,LEFT,LTRIM,REPLACE,RIGHT,RTRIM,SOUNDEX,SPACE,SUBSTRING";
      }

      return result;
    }

    /// <summary>
    /// Same normalization as FormatStringFunctions, with a fixed numeric function list as the
    /// fallback.
    /// </summary>
    private static string FormatNumericFunctions (string functions) {
      string result;
      if (!TextHelpers.tk(functions)) {
        ADp buffer = new ADp();
        foreach (string function in TextHelpers.js(functions, ',')) {
          string name = function.Trim();
          if (buffer.u() > 0) {
            buffer.pr(",");
          }

          buffer.pr(name.ToUpper());
        }

        result = buffer.ToString();
      } else {
        result = "ABS,ACOS,ASIN,ATAN,CEILING,COS,COT,DEGREES,EXP,FLOOR,LOG,LOG10,PI,POWER,RADIANS,RAND,ROUND,SIGN,SIN,SQRT,TAN";
      }

      return result;
    }

    /// <summary>
    /// Same normalization again, with CURRENT_DATE, CURRENT_TIMESTAMP, MONTH and YEAR as the
    /// fallback.
    /// </summary>
    private static string FormatTimeDateFunctions (string functions) {
      string result;
      if (!TextHelpers.tk(functions)) {
        ADp buffer = new ADp();
        foreach (string function in TextHelpers.js(functions, ',')) {
          string name = function.Trim();
          if (buffer.u() > 0) {
            buffer.pr(",");
          }

          buffer.pr(name.ToUpper());
        }

        result = buffer.ToString();
      } else {
        result = "CURRENT_DATE,CURRENT_TIMESTAMP,MONTH,YEAR";
      }

      return result;
    }

    /// <summary>
    /// The upper-case NAME and VALUE fields match the sys_sqlinfo layout. FilterRows must be given
    /// those exact names through the criteria.
    /// </summary>
    private static NamedValueRow NameValueRow (string name, string value) {
      NamedValueRow row = EmptyRowFactory.M();
      row.mK("NAME", name);
      row.mK("VALUE", value);
      return row;
    }

    /// <summary>
    /// The mixed-case Name and Value fields match the sys_options layout.
    /// </summary>
    private static NamedValueRow OptionRow (string name, string value) {
      NamedValueRow row = EmptyRowFactory.M();
      row.mK("Name", name);
      row.mK("Value", value);
      return row;
    }

    /// <summary>
    /// Capability checks go straight to connection.nI on each call; nothing is cached.
    /// </summary>
    private bool HasCapability (string capability) {
      bool result = this.connection.nI(capability);
      return result;
    }

    private static string GetSqlCapabilities () {
      string result = JDh.o();
      return result;
    }

    /// <summary>
    /// A null or empty tableType, as judged by TextHelpers.tk, falls back to the item's own type.
    /// The default is false for VIEW and true for any other type, and an IsUpdateable extra-info
    /// value overrides it. The result is the text true or false.
    /// </summary>
    private static string IsUpdateable (TableInfo info, string tableType) {
      if (TextHelpers.tk(tableType)) {
        tableType = info.GetTableType();
      }

      bool defaultValue = !TextHelpers.ED("VIEW", tableType);
      return TextHelpers.Ey(info.GetExtraInfo("IsUpdateable"), defaultValue) ? "true" : "false";
    }
    private static string[] GetSupportedOperators () {
      string[] result = JDh.M();
      return result;
    }
    /// <summary>
    /// Parses both custom lists if needed and joins them, table columns first. ListTablesViews
    /// relies on this order when it fills the value slots.
    /// </summary>
    private static ASI<SystemTableDataAccess.CustomColumn> MergeCustomTablesViews () {
      EnsureCustomTables();
      EnsureCustomViews();
      ASI<SystemTableDataAccess.CustomColumn> merged = new ASI<SystemTableDataAccess.CustomColumn>();
      using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customTables.P()) {
        while (enumerator.MoveNext()) {
          merged.Add(enumerator.get_Current());
        }
      }

      using (AVz<SystemTableDataAccess.CustomColumn> enumerator = customViews.P()) {
        while (enumerator.MoveNext()) {
          merged.Add(enumerator.get_Current());
        }
      }

      return merged;
    }
    /// <summary>
    /// Each Ensure method parses its configuration only while the field is null. Since the result
    /// is never null, the parse runs at most once per process.
    /// </summary>
    private static void EnsureCustomCatalogs () {
      if (customCatalogs == null) {
        customCatalogs = ParseCustomColumns(DbOptions.CustomizedSysCatalogs);
      }

    }

    private static void EnsureCustomTables () {
      if (customTables == null) {
        customTables = ParseCustomColumns(DbOptions.CustomizedSysTables);
      }

    }

    private static void EnsureCustomViews () {
      if (customViews == null) {
        customViews = ParseCustomColumns(DbOptions.CustomizedSysViews);
      }

    }

    private static void EnsureCustomTableColumns () {
      if (customTableColumns == null) {
        customTableColumns = ParseCustomColumns(DbOptions.CustomizedSysTableColumns);
      }

    }

    private static void EnsureCustomViewColumns () {
      if (customViewColumns == null) {
        customViewColumns = ParseCustomColumns(DbOptions.CustomizedSysViewColumns);
      }

    }
    /// <summary>
    /// This returns null when the column has no criteria. Otherwise there is one string per
    /// expression, in the order OperationHelpers.t returns them.
    /// </summary>
    private string[] GetCriteriaValues (SqlQueryStatement statement, string columnName, QueryParameterCollection parameters) {
      SqlExpression[] expressions = OperationHelpers.t(statement.GetCriteria(), columnName);
      if (expressions == null || expressions.Length == 0) {
        return null;
      }

      string[] values = new string[expressions.Length];
      for (int i = 0; i < expressions.Length; i++) {
        // An expression that DT.s accepts is looked up by its parameter name. A missing parameter
        // throws with code 400, and otherwise the parameter's text value is used.
        if (DT.s(expressions[i])) {
          QueryParameter parameter = OperationHelpers.x(parameters, ((SqlValueExpression)expressions[i]).GetParameterName());
          if (parameter == null) {
            throw Sm.u(400, nT.o("Parameter {0} was not found in the parameter collection.", new object[] { ((SqlValueExpression)expressions[i]).GetParameterName() }));
          }

          values[i] = parameter.GetValueAsString();
        } else {
          SqlValue value = expressions[i].Evaluate();
          values[i] = value.GetValueAsString((string)null);
        }
      }

      return values;
    }
    /// <summary>
    /// The common form: looks up the plain value, with isPattern false.
    /// </summary>
    private string GetCriteriaValue (SqlQueryStatement statement, string columnName, QueryParameterCollection parameters) {
      string value = this.GetCriteriaValue(statement, columnName, parameters, false);
      return value;
    }
    /// <summary>
    /// Resolves aliases first. For SELECT TableName AS T ... WHERE T = 'x', asking for TableName
    /// finds the column, sets name to TableName and alias to T, and the second lookup by T finds
    /// 'x'. With no matching select column, both lookups use the name given.
    /// </summary>
    private string GetCriteriaValue (SqlQueryStatement statement, string columnName, QueryParameterCollection parameters, bool isPattern) {
      string name = columnName;
      string alias = columnName;
      foreach (SqlColumn column in statement.GetColumns()) {
        if (ADw.i(columnName, column.GetAlias()) || ADw.i(columnName, column.GetColumnName())) {
          name = column.GetColumnName();
          alias = column.GetAlias();
          break;
        }
      }

      string value = this.FindCriteriaValue(statement, name, parameters, isPattern);
      if (value == null && !ADw.i(name, alias)) {
        value = this.FindCriteriaValue(statement, alias, parameters, isPattern);
      }

      return value;
    }
    /// <summary>
    /// Returns null when no matching criterion exists or the literal is SQL NULL. A parameter value
    /// is taken from the collection, and a missing parameter throws with code 400.
    /// </summary>
    private string FindCriteriaValue (SqlQueryStatement statement, string columnName, QueryParameterCollection parameters, bool isPattern) {
      SqlExpression expression = OperationHelpers.o(statement.GetCriteria(), columnName, isPattern);
      string result;
      if (expression == null) {
        result = null;
      } else if (DT.s(expression)) {
        QueryParameter parameter = OperationHelpers.x(parameters, ((SqlValueExpression)expression).GetParameterName());
        if (parameter == null) {
          throw Sm.u(400, nT.o("Parameter {0} was not found in the parameter collection.", new object[] { ((SqlValueExpression)expression).GetParameterName() }));
        }

        result = parameter.GetValueAsString();
      } else {
        SqlValue value = expression.Evaluate();
        if (value.GetValueType() == SqlValueType.NULL) {
          result = null;
        } else {
          result = value.GetValueAsString((string)null);
        }

      }

      return result;
    }
  }
}
