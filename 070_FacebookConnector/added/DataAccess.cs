using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EvdeFen.Sql;

namespace FacebookConnector {
  /// <summary>
  /// The bottom layer of the provider's data access (ConnectorSetup.CreateDataAccess): a statement runs through the
  /// operation its table's script names for it (GET for SELECT, POST for INSERT, MERGE for UPDATE, DELETE), a SELECT
  /// split by the query slicer (FacebookPagesQueryRewriter) first and read a page at a time (while its last row gives
  /// "rows@next"); an UPDATE or DELETE takes its entity only from ID = conditions joined by AND that agree (else it
  /// changes nothing), the rest of its WHERE and the connection's Target checked on the entity read first; an INSERT,
  /// UPDATE or DELETE counts the rows its operation reports ("@affectedrows") and gives the rows the service returns;
  /// EXEC runs a procedure's script. The engine's row filter applies the SELECT to the rows once they are read. Tables
  /// and columns come from the connection.
  /// </summary>
  internal class FacebookDataAccess : ProxyIDataAccess {
    private readonly ApiConnection connection;

    public FacebookDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
      this.connection = (ApiConnection)connection;
    }

    public override CatalogInfo[] GetCatalogs() {
      return connection.GetCatalogs();
    }

    public override SchemaInfo[] GetSchemas(string catalog) {
      return connection.GetSchemas(catalog);
    }

    public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
      return connection.GetTables(catalog, schema, table);
    }

    public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
      return Array.FindAll(connection.GetColumns(catalog, schema, table), info => column == null || StringHelper.ch(info.GetColumnName(), column));
    }

    public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      return connection.GetProcedures(catalog, schema, procedure);
    }

    public override IDataStatement CreateStatement(SQLQuery query) {
      return new DataStatement(connection, query);
    }

    public override void TestConnection() {
      DataRow settings = new DataRow();
      connection.Run(Scripts.Operation("SYS_CONNECT.RSD", "GET", settings, connection), settings, null, null);
    }

    public override void Connect() {
    }

    public override void Disconnect() {
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      SqlParser query = statement.GetQuery().GetQuery();
      QueryParameterCollection parameters = commandParameters ?? statement.GetQueryParameters();
      Bind(query.GetStatement(), parameters);
      StatementType type = query.GetStatementType();
      if (type == StatementType.SELECT) {
        return Select(query, parameters);
      }
      if (type == StatementType.EXEC) {
        List<DataRow> result = Exec(query, parameters);
        return new RowsResultSet(Columns(result), result, result.Count);
      }
      string method = type == StatementType.INSERT ? "POST" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : null;
      DataRow settings = new DataRow();
      SqlConditionNode criteria = query.GetStatement().GetCriteria();
      List<string> ids = new List<string>();
      SqlConditionNode rest = criteria == null ? null : RowFilter.Without(criteria, test => {
        bool key = test.GetOperator() == ComparisonType.EQUAL && test.GetLeft() is SqlGeneralColumn && !(test.GetRight() is SqlGeneralColumn)
          && StringHelper.ch("ID", ((SqlGeneralColumn)test.GetLeft()).GetColumnName());
        if (key) {
          ids.Add(test.GetRight().Evaluate().GetValueAsString(null));
        }
        return key;
      });
      if (rest != null && ids.Count == 0) {
        throw new LookupException("500", "An UPDATE or DELETE takes its entity only from ID = conditions joined by AND (the rest of its WHERE is checked on the entity read first).");
      }
      foreach (string name in new[] { "ID", "Target" }) {
        string value = name == "ID" ? (ids.Count == 0 ? null : ids[0]) : CriteriaHelper.FF(criteria, name);
        if (value != null) {
          settings.Vf(name, value);
        }
      }
      SqlParser read = SqlParser.Parse("SELECT [ID] FROM [" + query.GetStatement().GetTableName() + "]");
      read.GetStatement().SetCriteria(criteria);
      List<DataRow> rows = Run(query, method, settings, parameters, () => ids.Count == 0 || ids.Distinct().Count() < 2
        && (rest == null && StringHelper.qP(connection.GetConnectionProperty("Target")) || Select(read, parameters).Next()));
      int affected = 0;
      rows.RemoveAll(row => {
        int count;
        if (!int.TryParse(row.fg("@affectedrows"), out count)) {
          return false;
        }
        affected += count;
        return true;
      });
      return new RowsResultSet(Columns(rows), rows, Math.Max(affected, rows.Count));
    }

    /// <summary>
    /// The rows of a SELECT: each statement the slicer splits it into (or itself) read page by page, each value as its
    /// column's type, then the engine's row filter applies the statement (WHERE, ORDER BY, OFFSET/LIMIT, the select
    /// list, COUNT). Target names the target read, so it is refused in a condition other than an = or IN joined by AND;
    /// an input (TaggedUser, offset) goes to the script by an = joined by AND, else is refused. Without a target, the
    /// IDs every row must hold one of (= or IN, joined by AND or OR) are each read by ID; the Periods every row must
    /// hold one of are each read (as Period =).
    /// </summary>
    private IResultSet Select(SqlParser query, QueryParameterCollection parameters) {
      ColumnInfo[] columns = connection.GetColumns(null, null, query.GetStatement().GetTableName());
      List<object[]> rows = new List<object[]>();
      List<string> used = new List<string>(), inputs = Scripts.Inputs(query.GetStatement().GetTableName());
      Dictionary<string, string> given = new Dictionary<string, string>();
      SqlParser filter = (SqlParser)query.Clone();
      filter.GetStatement().SetCriteria(query.GetStatement().GetCriteria() == null ? null : RowFilter.Without(query.GetStatement().GetCriteria(), test => {
        string input = test.GetOperator() != ComparisonType.EQUAL || !(test.GetLeft() is SqlGeneralColumn) ? null
          : inputs.Find(name => StringHelper.ch(name, ((SqlGeneralColumn)test.GetLeft()).GetColumnName()));
        if (input != null) {
          given[input] = test.GetRight().Evaluate().GetValueAsString(null);
        }
        return input != null;
      }));
      if (filter.GetStatement().GetCriteria() != null) {
        RowFilter.Matches(filter.GetStatement().GetCriteria(), name => { used.Add(name); return null; });
      }
      if (used.Exists(name => StringHelper.ch(name, "Target")) && CriteriaHelper.FF(query.GetStatement().GetCriteria(), "Target") == null) {
        throw new LookupException("500", "A condition on Target is only taken as = or IN joined by AND to the others (it names the target whose rows are read).");
      }
      if (used.Exists(name => inputs.Exists(input => StringHelper.ch(input, name)))) {
        throw new LookupException("500", "A condition on an input of [" + query.GetStatement().GetTableName() + "] (" + string.Join(", ", inputs) + ") is only taken as = joined by AND to the others.");
      }
      List<string> keys = Keys(query.GetStatement().GetCriteria(), "ID");
      SQLQuery[] parts = new FacebookPagesQueryRewriter().Split(connection, new SQLQuery(query, 0)) ?? (keys == null || given.Count > 0
        || !StringHelper.qP(connection.GetConnectionProperty("Target")) ? new SQLQuery[] { new SQLQuery(query, 0) }
        : keys.ConvertAll(key => { SqlParser part = (SqlParser)query.Clone(); part.GetStatement().SetCriteria(new SqlCondition(SqlParser.Parse("SELECT * FROM t WHERE [ID] = '"
        + key.Replace("'", "''") + "'").GetSelect().GetCriteria(), SqlLogicalOperator.And, query.GetStatement().GetCriteria())); return new SQLQuery(part, 0); }).ToArray());
      List<string> periods = Array.Exists(columns, column => StringHelper.ch(column.GetColumnName(), "Period")) ? Keys(query.GetStatement().GetCriteria(), "Period") : null;
      parts = periods == null || periods.Count == 0 ? parts : parts.SelectMany(part => periods.Select(period => {
        SqlParser one = (SqlParser)part.GetQuery().Clone(); one.GetStatement().SetCriteria(new SqlCondition(SqlParser.Parse("SELECT * FROM t WHERE [Period] = '"
        + period.Replace("'", "''") + "'").GetSelect().GetCriteria(), SqlLogicalOperator.And, one.GetStatement().GetCriteria())); return new SQLQuery(one, 0); })).ToArray();
      foreach (SQLQuery part in parts) {
        DataRow input = new DataRow();
        foreach (KeyValuePair<string, string> value in given) {
          input.Vf(value.Key, value.Value);
        }
        while (true) {
          List<DataRow> page = Run(part.GetQuery(), "GET", input, parameters);
          foreach (DataRow row in page) {
            rows.Add(Array.ConvertAll(columns, column => RowFilter.Typed(row.fg(column.GetColumnName()), column.GetDataType())));
          }
          if (page.Count == 0 || StringHelper.qP(page[page.Count - 1].fg("rows@next"))) {
            break;
          }
          input.Vf("rows@next", page[page.Count - 1].fg("rows@next"));
        }
      }
      return RowFilter.Apply(columns, rows, filter.GetSelect(), -1);
    }

    /// <summary>The values of the column one of which every row the condition keeps holds (its = and IN, joined by AND or OR), or null.</summary>
    private static List<string> Keys(SqlConditionNode node, string name) {
      SqlCondition pair = node as SqlCondition;
      if (pair != null) {
        List<string> left = Keys(pair.GetLeft(), name), right = Keys(pair.GetRight(), name);
        return pair.GetLogicOp() == SqlLogicalOperator.Or ? (left == null || right == null ? null : left.Union(right).ToList())
          : left == null ? right : right == null ? left : left.Intersect(right).ToList();
      }
      StringList<string> found = new StringList<string>();
      CriteriaHelper.a(node as SqlCriteria, found, name);
      return found.Vl() == 0 ? null : new List<string>(found);
    }

    /// <summary>Runs the operation the table's script names for the method (when proceed, asked once the operation is known, allows it).</summary>
    private List<DataRow> Run(SqlParser query, string method, DataRow input, QueryParameterCollection parameters, Func<bool> proceed = null) {
      string table = query.GetStatement().GetTableName();
      string operation = method == null || !Scripts.Tables().Exists(name => StringHelper.ch(name, table)) ? null
        : Scripts.Operation(table + ".RSD", method, input, connection);
      if (operation == null) {
        throw new LookupException("500", "The table [" + table + "] does not exist or does not support " + query.GetStatementType() + ".");
      }
      return proceed == null || proceed() ? connection.Run(operation, input, query, parameters) : new List<DataRow>();
    }

    /// <summary>EXEC: runs a procedure's script with the arguments (@name = value) and the values it sets.</summary>
    private List<DataRow> Exec(SqlParser query, QueryParameterCollection parameters) {
      string name = query.GetStatement().GetTableName();
      if (!Scripts.Procedures().Exists(procedure => StringHelper.ch(procedure, name))) {
        throw new LookupException("500", "The procedure [" + name + "] does not exist.");
      }
      DataRow settings = new DataRow();
      foreach (SqlColumn argument in query.GetStatement().GetColumns()) {
        settings.Vf(argument.GetColumnName().TrimStart('@'), argument.GetValueExpr().Evaluate().GetValueAsString(null));
      }
      string operation = Scripts.Operation(name + ".MIROREL", "GET", settings, connection);
      return connection.Run(operation, settings, query, parameters);
    }

    /// <summary>The columns of result rows: every name they have, in order.</summary>
    private static ColumnInfo[] Columns(List<DataRow> rows) {
      List<ColumnInfo> columns = new List<ColumnInfo>();
      foreach (DataRow row in rows) {
        foreach (string name in row.fW()) {
          if (!columns.Exists(column => StringHelper.ch(column.GetColumnName(), name))) {
            columns.Add(new ColumnInfo(name, 16, 2000));
          }
        }
      }
      return columns.ToArray();
    }

    private static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
      if (parameters == null) {
        return;
      }
      foreach (SqlValueExpression parameter in statement.GetParameterList()) {
        QueryParameter value = parameters.Get(parameter.GetParameterName());
        if (value != null) {
          parameter.SetParameterValue(value.GetOriginalValue());
        }
      }
    }
  }

  /// <summary>The layers of the provider's data access above FacebookDataAccess (ConnectorSetup.CreateDataAccess): each passes every call on.</summary>
  internal class TJT : ProxyIDataAccess {
    public TJT(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  internal class bE : ProxyIDataAccess {
    public bE(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  internal class Df : ProxyIDataAccess {
    public Df(IDataConnection connection, IDataAccess next) : base(connection, next) {
    }
  }

  /// <summary>The layer for enhanced queries, with its handler (EnhancedQueryOptions).</summary>
  internal class EnhancedQueryDataAccess : ProxyIDataAccess {
    internal readonly EnhancedQueryOptions Handler;

    public EnhancedQueryDataAccess(IDataConnection connection, IDataAccess next, EnhancedQueryOptions handler) : base(connection, next) {
      Handler = handler;
    }
  }

  /// <summary>The options of the enhanced-query layer: r sets whether the engine may run what the service cannot.</summary>
  internal class EnhancedQueryOptions {
    internal bool Enabled;

    public void r(bool enabled) {
      Enabled = enabled;
    }
  }

  /// <summary>A statement of the chain: the query, its parameters and timeout.</summary>
  internal sealed class DataStatement : IDataStatement {
    private readonly IDataConnection connection;
    private readonly string id = Guid.NewGuid().ToString();
    private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();
    private SQLQuery query;
    private QueryParameterCollection parameters;
    private int timeout;
    private bool passThrough;

    public DataStatement(IDataConnection connection, SQLQuery query) {
      this.connection = connection;
      this.query = query;
    }

    public IDataConnection GetConnection() { return connection; }
    public string GetUserStatementId() { return id; }
    public int GetTimeout() { return timeout; }
    public void SetTimeout(int timeout) { this.timeout = timeout; }
    public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
    public SQLQuery GetQuery() { return query; }
    public void SetQuery(SQLQuery query) { this.query = query; }
    public QueryParameterCollection GetQueryParameters() { return parameters; }
    public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
    public bool GetQueryPassThrough() { return passThrough; }
    public void Close() { }
    public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
    public string GetContextVariableValue(string variableName) { return variables.Get(variableName); }
    public void SetContextVariable(string variableName, string variableValue) { variables.Put(variableName, variableValue); }
  }

  /// <summary>Rows as a result set: each column's value is the row's value under the column's name.</summary>
  internal sealed class RowsResultSet : IResultSet {
    private readonly ColumnInfo[] columns;
    private readonly List<DataRow> rows;
    private readonly int rowsAffected;
    private int position = -1;

    public RowsResultSet(ColumnInfo[] columns, List<DataRow> rows, int rowsAffected) {
      this.columns = columns;
      this.rows = rows;
      this.rowsAffected = rowsAffected;
    }

    public bool Previous() { return Absolute(position - 1); }
    public bool Next() { return Absolute(position + 1); }

    public bool Absolute(int row) {
      position = Math.Max(-1, Math.Min(row, rows.Count));
      return position >= 0 && position < rows.Count;
    }

    public void Close() { }
    public ColumnInfo[] GetMetadata() { return columns; }
    public object GetValue(int colIndex) { return rows[position].fg(columns[colIndex].GetColumnName()); }
    public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
    public int GetColumnCount() { return columns.Length; }
    public int GetRowsAffected() { return rowsAffected; }
    public void AddNextPageWatcher(INextPageWatcher watcher) { }
  }

  /// <summary>
  /// The query evaluation (DbOptions.QueryEvaluation): a query runs complete when each condition of its WHERE is on a
  /// column whose supportedfilters name the operator; other conditions are left to the rows once they are read.
  /// </summary>
  internal class FacebookQueryEvaluation : IQueryEvaluation {
    private IDataConnection connection;

    public IQueryEvaluationResult CanExecute(SQLQuery query) {
      Result result = new Result(query);
      SqlStatement statement = query.GetQuery().GetStatement();
      if (statement.GetCriteria() != null && !Supported(statement.GetCriteria(), connection.GetColumns(null, null, statement.GetTableName()))) {
        result.Add(OperationRank.Where, statement.GetCriteria());
      }
      return result;
    }

    private static bool Supported(SqlConditionNode node, ColumnInfo[] columns) {
      SqlCondition pair = node as SqlCondition;
      if (pair != null) {
        return pair.GetLogicOp() != SqlLogicalOperator.Or && Supported(pair.GetLeft(), columns) && Supported(pair.GetRight(), columns);
      }
      SqlCriteria criteria = node as SqlCriteria;
      SqlGeneralColumn column = criteria == null ? null : criteria.GetLeft() as SqlGeneralColumn;
      ColumnInfo info = column == null ? null : Array.Find(columns, item => StringHelper.ch(item.GetColumnName(), column.GetColumnName()));
      string filters = info == null ? null : info.GetExtraInfo("other:supportedfilters");
      return !StringHelper.qP(filters) && Array.IndexOf(StringHelper.cW(filters, true), criteria.GetOperatorAsString()) >= 0;
    }

    public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
      return new Result(query);
    }

    public IDataConnection GetConnection() {
      return connection;
    }

    public void SetConnection(IDataConnection connection) {
      this.connection = connection;
    }

    private sealed class Result : IQueryEvaluationResult {
      private readonly SQLQuery query;
      private readonly ItemList<object> elements = new ItemList<object>();
      private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();

      public Result(SQLQuery query) {
        this.query = query;
      }

      internal void Add(OperationRank rank, object element) {
        elements.Add(element);
        if (!operations.Contains(rank)) {
          operations.Put(rank, new ItemList<object>());
        }
        operations.Get(rank).Add(element);
      }

      public ResultInfo GetResultInfo() { return elements.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial; }
      public SQLQuery GetExecutableQuery() { return query; }
      public ItemList<object> GetUnsupportedElements() { return elements; }
      public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
      public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
    }
  }

  /// <summary>The base of the query slicer (DbOptions.QuerySlicer).</summary>
  internal abstract class QueryRewriterBase {
  }

  /// <summary>The base of the request preparers.</summary>
  internal abstract class ApiRequestBase {
  }

  /// <summary>The DELETE operation: a like of a target (relation "likes") or an entity by its Id; the one it removed is counted.</summary>
  internal class GraphDeleteRequest : IQueryRequest {
    public void Yh(SelectRequest request) {
      if (StringHelper.ch(request.fJ("RelationType"), "likes")) {
        new DeleteLikeOperation().Yh(request);
      } else {
        new DeleteEntityOperation().Yh(request);
      }
      request.Bl("@affectedrows", "1");
      request.fg();
    }
  }

  /// <summary>The update of an entity: a POST of the fields (FieldName, Fieldvalue) to the entity (ID).</summary>
  internal class GraphUpdateRequest : PostOperationBase, IQueryRequest {
    public void Yh(SelectRequest request) {
      Context = request;
      string body = "";
      for (int i = 0; i < request.fc("FieldName"); i++) {
        body += (i > 0 ? "&" : "") + StringHelper.qc(request.BP("FieldName", i).ToLower()) + "=" + StringHelper.qc(request.BP("Fieldvalue", i));
      }
      SetEntityId(body);
      ExecutePost(request, string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + StringHelper.qc(RequireField("ID", request, "UPDATE")) + "/?");
    }

    public override string GetRequestBody() {
      return "";
    }
  }

  /// <summary>
  /// The upload of a photo or video (MediaType "photos" or "videos") to a target: a local file (Source) is posted as
  /// multipart form data, an address is handed to the service as "url". H tells a location's media type.
  /// </summary>
  internal class UploadRequest : PostOperationBase, IQueryRequest {
    private static readonly string[] Videos = { ".mp4", ".mov", ".avi", ".wmv", ".mkv", ".3gp" };

    public static string H(string location) {
      if (StringHelper.qP(location) || location.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || location.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
        return "notlocalmedia";
      }
      return Array.IndexOf(Videos, Path.GetExtension(location).ToLowerInvariant()) >= 0 ? "videos" : "photos";
    }

    public void Yh(SelectRequest request) {
      Context = request;
      string source = RequireField("Source", request, "upload");
      string url = string.Format("https://graph.facebook.com/v{0}/", request.fJ("Version")) + StringHelper.qc(StringHelper.hm(request.fJ("Target"), "me")) + "/" +
        StringHelper.hm(request.fJ("MediaType"), "photos") + "/?";
      if (H(source) == "notlocalmedia") {
        SetEntityId("url=" + StringHelper.qc(source) + Field(request, "caption") + Field(request, "published"));
      } else {
        Body = Multipart(source, request);
        ContentType = "multipart/form-data; boundary=" + BoundaryMarker;
      }
      ExecutePost(request, url);
    }

    private static string Field(SelectRequest request, string name) {
      return StringHelper.qP(request.fJ(name)) ? "" : "&" + name + "=" + StringHelper.qc(request.fJ(name));
    }

    private byte[] Multipart(string file, SelectRequest request) {
      MemoryStream body = new MemoryStream();
      foreach (string name in new[] { "caption", "published", "Title", "Description" }) {
        if (!StringHelper.qP(request.fJ(name))) {
          Write(body, "--" + BoundaryMarker + "\r\nContent-Disposition: form-data; name=\"" + name.ToLower() + "\"\r\n\r\n" + request.fJ(name) + "\r\n");
        }
      }
      Write(body, "--" + BoundaryMarker + "\r\nContent-Disposition: form-data; name=\"source\"; filename=\"" + Path.GetFileName(file) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
      byte[] data = File.ReadAllBytes(file);
      body.Write(data, 0, data.Length);
      Write(body, "\r\n--" + BoundaryMarker + "--\r\n");
      return body.ToArray();
    }

    private static void Write(MemoryStream stream, string text) {
      byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
      stream.Write(data, 0, data.Length);
    }

    public override string GetRequestBody() {
      return "";
    }
  }

  /// <summary>
  /// CreateInsightSchema: writes a table script for an insight (InsightName, Target, the date range) into the folder
  /// the Location connection property names; the table reads the insight through RetrieveInsights.
  /// </summary>
  internal class CreateInsightSchemaRequest : IQueryRequest {
    private static readonly string[] Columns = { "Target", "InsightName", "Period", "EndTime", "Value", "FromDateTime", "ToDateTime" };

    public void Yh(SelectRequest request) {
      ApiConnection connection = (ApiConnection)request.ft("connection");
      string location = connection.GetConnectionProperty("Location");
      if (StringHelper.qP(location)) {
        throw ErrorMessages.CreateException("CreateSchemaException", "You must specify the Location connection string property to indicate where the schema file will be saved.");
      }
      string insight = new OperationBase().RequireField("InsightName", request, "CreateInsightSchema");
      string target = new OperationBase().RequireField("Target", request, "CreateInsightSchema");
      System.Text.StringBuilder script = new System.Text.StringBuilder();
      script.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">\n  <mirorel:info title=\"" + insight + "\" description=\"" +
        System.Security.SecurityElement.Escape(StringHelper.hm(request.fJ("Description"), insight)) + "\">\n");
      foreach (string column in Columns) {
        script.Append("    <attr name=\"" + column + "\" xs:type=\"" + (column == "EndTime" ? "datetime" : "string") + "\" readonly=\"true\" other:internalcolumnname=\"" + column + "\" />\n");
      }
      script.Append("  </mirorel:info>\n  <mirorel:script method=\"GET\">\n    <mirorel:set attr=\"InsightName\" value=\"" + insight + "\"/>\n" +
        "    <mirorel:set attr=\"Target\" value=\"" + System.Security.SecurityElement.Escape(target) + "\"/>\n" +
        "    <mirorel:call op=\"facebookadoRetrieveInsights\" output=\"out\">\n      <mirorel:push item=\"out\"/>\n    </mirorel:call>\n  </mirorel:script>\n</mirorel:script>\n");
      string file = Path.Combine(location, insight + ".rsd");
      File.WriteAllText(file, script.ToString());
      request.Bl("Result", "Success");
      request.Bl("SchemaFile", file);
      request.Bl("Columns", Columns.Length.ToString(CultureInfo.InvariantCulture));
      request.fg();
    }
  }
}
