using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace MailChimpConnector {
  /// <summary>
  /// The bottom layer of the provider's data access: it answers the catalog and runs statements by running the
  /// operations ConnectorBootstrap registers (LISTTABLES and LISTVIEWS, LISTTABLECOLUMNS, TESTCONNECTION, and
  /// EXECUTEOPERATION with the statement's table, its resource and its operation) on the connection.
  /// </summary>
  internal class MailChimpDataAccess : ProxyIDataAccess {
    private const string Prefix = "MELMETRO.MAILCHIMPADOOPS.";
    private readonly MailChimpConnection connection;
    private bool updating; // an UPDATE runs: its lookup of the current row reads the values in the service's text

    public MailChimpDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
      this.connection = (MailChimpConnection)connection;
    }

    /// <summary>Runs the registered operation on input (with the statement as "query") and returns the rows it pushes.</summary>
    internal List<RequestParameters> Run(string operation, RequestParameters input, SqlParser query) {
      Dictionary<string, object> objects = new Dictionary<string, object> { { "connection", connection }, { "query", query } };
      List<RequestParameters> rows = new List<RequestParameters>();
      IRequest request = (IRequest)Activator.CreateInstance(ConnectorBootstrap.OperationTypes.w(Prefix + operation));
      bool outer = updating;
      updating = query != null && query.GetStatementType() == StatementType.UPDATE;
      try {
        request.Execute(new ExecutionContext(input, objects, rows.Add));
      } finally {
        updating = outer;
      }
      return rows;
    }

    public override CatalogInfo[] GetCatalogs() {
      return connection.GetCatalogs();
    }

    public override SchemaInfo[] GetSchemas(string catalog) {
      return connection.GetSchemas(catalog);
    }

    public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
      RequestParameters input = new RequestParameters();
      input.og("types", types == null ? "" : string.Join(",", types));
      List<RequestParameters> rows = Run("LISTTABLES", input, null);
      rows.AddRange(Run("LISTVIEWS", input, null));
      List<TableInfo> tables = new List<TableInfo>();
      foreach (RequestParameters row in rows) {
        if (table == null || StringUtil.Yb(table, row.gg("TableName"))) {
          tables.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.gg("TableName"), row.gg("TableType"), null,
            row.gg("Description"), false, Extra(row)));
        }
      }
      return tables.ToArray();
    }

    public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
      RequestParameters input = new RequestParameters();
      input.og("tablename", table);
      List<ColumnInfo> columns = new List<ColumnInfo>();
      foreach (RequestParameters row in Run("LISTTABLECOLUMNS", input, null)) {
        if (column == null || StringUtil.Yb(column, row.gg("ColumnName"))) {
          columns.Add(Column(columns.Count, table, row.gg("ColumnName"), row.gg("DataTypeName"), row.gg("IsKey"), row.gg("IsReadOnly"),
            row.gg("IsNullable"), row.gg("Description"), row.gg("ColumnSize"), row));
        }
      }
      return columns.ToArray();
    }

    /// <summary>A column from the values a listing gives (every attribute of the row is its extra information).</summary>
    internal static ColumnInfo Column(int ordinal, string table, string name, string dataTypeName, string isKey, string isReadonly, string isNullable,
        string description, string columnSize, RequestParameters row) {
      System.Data.DbType type;
      if (!Enum.TryParse(dataTypeName, true, out type)) {
        type = System.Data.DbType.String;
      }
      return new ColumnInfo(ordinal, null, null, table, name, (int)type, StringUtil.q(columnSize, 0), 0, 0, false, false, false,
        StringUtil.YY(isNullable, true), StringUtil.YY(isReadonly, false), StringUtil.YY(isKey, false), false, description, null, Extra(row));
    }

    private static IList<string> Extra(RequestParameters row) {
      List<string> extra = new List<string>();
      foreach (string name in row.gY("*")) {
        extra.Add(name);
        extra.Add(row.gg(name));
      }
      return extra;
    }

    public override void TestConnection() {
      Run("TESTCONNECTION", new RequestParameters(), null);
    }

    public override IDataStatement CreateStatement(SQLQuery query) {
      return new ResultQuery(connection, query);
    }

    /// <summary>
    /// Runs the statement through EXECUTEOPERATION: a SELECT gives the rows of every page that its WHERE keeps, in its
    /// order, with its select list (RowFilter applies what the service does not take), an INSERT, UPDATE or DELETE
    /// the rows it changed (and the row the service returns, if any).
    /// </summary>
    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
      SqlParser parser = statement.GetQuery().GetQuery();
      SqlStatement sql = parser.GetStatement();
      foreach (SqlValueExpression parameter in sql.GetParameterList()) {
        QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
        if (value != null) {
          parameter.SetParameterValue(value.GetOriginalValue());
        }
      }
      string operation;
      switch (parser.GetStatementType()) {
        case StatementType.SELECT: operation = "mailchimpQuery"; break;
        case StatementType.INSERT: operation = "mailchimpAdd"; break;
        case StatementType.UPDATE: operation = "mailchimpUpdate"; break;
        case StatementType.DELETE: operation = "mailchimpDelete"; break;
        default: throw new MailChimpException("MailChimp", "Statements of type " + parser.GetStatementType() + " are not supported.");
      }
      RequestParameters input = new RequestParameters();
      input.og("operation", operation);
      TableInfo[] tables = GetTables(null, null, sql.GetTableName(), null);
      if (tables.Length > 0) {
        input.og("resource", tables[0].GetExtraInfo("resource"));
        input.og("xpath", tables[0].GetExtraInfo("xpath"));
      }
      // The service takes a query's equalities on key columns, its column list and LIMIT; what it does not take is
      // applied below by RowFilter. A statement with other conditions, an order, an offset or an expression asks the
      // service for every column and row, so that the filter sees them.
      SqlParser service = parser;
      SqlQueryStatement select = parser.GetSelect();
      if (select != null && (sql.GetCriteria() != null || select.GetOrderBy().Count > 0 || select.GetOffset() > 0
          || !new List<SqlColumn>(sql.GetColumns()).TrueForAll(c => c is SqlWildcardColumn || (c.GetExpr() == c && !(c is SqlFormulaColumn))))) {
        service = (SqlParser)parser.Clone();
        service.GetStatement().SetColumns(new SqlCollection<SqlColumn> { new SqlWildcardColumn() });
        service.GetSelect().SetLimitExpr(null);
      }
      // A query's page that ends with a full count marks its last row with "rows@next" (the offset of the next
      // page); the next page is asked for until a page comes back without it.
      List<RequestParameters> rows = new List<RequestParameters>();
      for (string next = null; ; ) {
        List<RequestParameters> page = Run("EXECUTEOPERATION", input, service);
        rows.AddRange(page);
        RequestParameters marked = page.FindLast(row => row.gg("rows@next") != null);
        if (operation != "mailchimpQuery" || marked == null || marked.gg("rows@next") == next) {
          break;
        }
        if (marked.gY("*").Length == 1) {
          rows.Remove(marked); // the mark of a page whose last member has no tags (ListMemberTags_), not a row
        }
        next = marked.gg("rows@next");
        input.og("rows@next", next);
      }
      int affected = operation == "mailchimpQuery" ? -1 : 0;
      rows.RemoveAll(row => {
        if (row.gg("@affectedrows") == null) {
          return false;
        }
        affected += StringUtil.q(row.gg("@affectedrows"), 0);
        return true;
      });
      ColumnInfo[] columns = GetColumns(null, null, sql.GetTableName(), null);
      if (select != null) {
        return RowFilter.Apply(new RowResultSet(columns, rows, affected) { Text = updating }, select);
      }
      return new RowResultSet(columns, rows, affected);
    }
  }

  /// <summary>The layers of the provider's data access above MailChimpDataAccess (ConnectorBootstrap.CreateDataAccess): each passes every call on.</summary>
  internal class cqi : ProxyIDataAccess {
    public cqi(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  internal class hck : ProxyIDataAccess {
    public hck(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  internal class pw : ProxyIDataAccess {
    public pw(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  internal class bU : ProxyIDataAccess {
    public bU(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  internal class haU : ProxyIDataAccess {
    public haU(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }
}
