using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace bj220w {
    /// <summary>
    /// The bottom of the part's data-access chain: runs a SELECT on a JIRA table as the REST request of the
    /// table (JiraTables), after the part's required-input rule (JiraRequiredInputs) is met, and reads the JSON
    /// answer into rows. The service's address is the URL connection property; User and APIToken (or
    /// Password) sign the request (Basic).
    /// </summary>
    internal sealed class JiraService : ProxyIDataAccess {
        private readonly DataConnectionBase connection;

        public JiraService(DataConnectionBase connection) : base(connection, null) {
            this.connection = connection;
        }

        /// <summary>The part's chain of data-access layers over this service, for a connection.</summary>
        internal static IDataAccess Chain(Jira connection) {
            IDataAccess access = new LinkFilterDataAccess(connection, new OVy(connection, new OOc(connection, new JiraQueryExecutor(connection, new JiraService(connection)))));
            connection.SetDataAccess(access);
            return access;
        }

        public override IDataStatement CreateStatement(SQLQuery query) {
            return new JiraStatement(connection, query);
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
            return connection.GetColumns(catalog, schema, table);
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
            return connection.GetTables(catalog, schema, table);
        }

        public override SchemaInfo[] GetSchemas(string catalog) {
            return connection.GetSchemas(catalog);
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            SqlStatement sql = statement.GetQuery().GetQuery().GetStatement();
            string tableName = sql.GetTableName();
            if (sql.GetStatementType() != StatementType.SELECT) {
                return Write(Table(tableName), sql);
            }
            Dictionary<string, string> inputs = Inputs(sql.GetCriteria());
            JiraTables.Def table = Table(tableName);
            // No input column given through ANDs: one under an OR of its equalities or an IN is read for each of its values.
            string column = null;
            List<string> values = null;
            foreach (string[] each in Array.Exists(table.Columns, c => c[1] == null && inputs.ContainsKey(c[0])) ? new string[0][] : table.Columns) {
                if (each[1] == null && values == null && (values = Values(sql.GetCriteria(), each[0])) != null) {
                    inputs[column = each[0]] = values[0];
                }
            }
            CheckRequiredInputs(tableName, inputs);
            ColumnInfo[] columns = connection.GetColumns(null, null, table.Name);
            int pageSize = int.Parse(connection.GetConnectionProperty("Pagesize") ?? "100");
            List<object[]> rows = new List<object[]>();
            for (int startAt = 0, read = 0; ; ) {
                string answer = Get(table.Search ? table.Path + SearchRequest(table, sql, pageSize, startAt, column, column == null ? null : inputs[column]) : Path(table.Path, inputs));
                JToken root = JToken.Parse(answer);
                JToken items = string.IsNullOrEmpty(table.Array) ? root : root[table.Array];
                int before = rows.Count;
                foreach (JToken item in items ?? new JArray()) {
                    object[] row = new object[table.Columns.Length];
                    for (int i = 0; i < row.Length; i++) {
                        string input;
                        JToken value = table.Columns[i][1] == null ? null : item.SelectToken(table.Columns[i][1]);
                        row[i] = table.Columns[i][1] == null ? (inputs.TryGetValue(table.Columns[i][0], out input) ? input : null) : value == null || value.Type == JTokenType.Null ? null : RowFilter.Typed(value.ToString(), columns[i].GetDataType());
                    }
                    rows.Add(row);
                }
                startAt += rows.Count - before;
                int? total = table.Search ? (int?)root["total"] : null;
                if (!table.Search || rows.Count == before || (bool?)root["isLast"] == true || (total == null ? rows.Count - before < pageSize : startAt >= total)) {
                    if (values == null || ++read == values.Count) {
                        break;
                    }
                    inputs[column] = values[read];
                    startAt = 0;
                }
            }
            return RowFilter.Apply(new JiraResultSet(columns, rows, -1), (SqlQueryStatement)sql);
        }

        private static JiraTables.Def Table(string tableName) {
            JiraTables.Def table = JiraTables.Find(tableName);
            if (table == null) {
                throw new uT("JiraService", "The table " + tableName + " does not exist.");
            }
            return table;
        }

        /// <summary>
        /// An INSERT, UPDATE or DELETE: the part's executor of the statement (InsertExecutor inserts, UpdateDeleteExecutor updates and
        /// deletes) writes its request with the request builder (JqlBuilder), and the part's runner (OperationRunner) sends it here
        /// and hands the answer's rows back (an insert's new id and key). The rows affected are the requests
        /// the service answered. An UPDATE or DELETE names its issue by one Key or Id equality, its whole WHERE.
        /// </summary>
        private IResultSet Write(JiraTables.Def table, SqlStatement sql) {
            SqlCriteria key = sql.GetCriteria() as SqlCriteria;
            if (sql.GetStatementType() != StatementType.INSERT && (key == null || key.GetOperator() != ComparisonType.EQUAL || !JiraTables.IsOneOf(key.GetResolvedLeftName(), "Key", "Id") || !(key.GetRight() is SqlValueExpression))) {
                throw new uT("JiraService", "An UPDATE or DELETE of " + table.Name + " takes one row by its key: WHERE Key = value (or Id = value), and no other condition.");
            }
            OperationExecutor executor = sql.GetStatementType() == StatementType.INSERT ? (OperationExecutor)new InsertExecutor() : new UpdateDeleteExecutor();
            executor.I = table.Name;
            executor.h = "rest/api/2/";
            executor.L = Builder(table, sql);
            executor.V = new ValueRow();
            executor.b = new VBA<ValueRow>();
            OperationRunner runner = new OperationRunner();
            runner.connection = connection;
            runner.service = this;
            EagerPagedIteratorStrategy task = new EagerPagedIteratorStrategy(runner, new NWc(), executor, null);
            task.xP();
            List<object[]> rows = new List<object[]>();
            ColumnInfo[] columns = connection.GetColumns(null, null, table.Name);
            foreach (ValueRow answer in task.xl()) {
                object[] row = new object[table.Columns.Length];
                for (int i = 0; i < row.Length; i++) {
                    row[i] = RowFilter.Typed(answer.Hn(table.Columns[i][1]), columns[i].GetDataType());
                }
                rows.Add(row);
            }
            return new JiraResultSet(columns, rows, runner.sent);
        }

        /// <summary>The part's rule: a table listed in JiraRequiredInputs needs one of its input columns in the WHERE.</summary>
        private static void CheckRequiredInputs(string tableName, Dictionary<string, string> inputs) {
            JiraRequiredInputs registry = new JiraRequiredInputs();
            registry.ff();
            string[] required = registry.S.F((tableName ?? "").ToLowerInvariant());
            if (required == null || required.Length == 0) {
                return;
            }
            RequiredInputTracker tracker = new RequiredInputTracker();
            tracker.AddRequired(required[0]);
            for (int i = 1; i < required.Length; i++) {
                VBA<string> first = new VBA<string>();
                first.Add(required[0]);
                tracker.alternatives.eZ(gp.Vy(required[i]), first);
            }
            foreach (string column in inputs.Keys) {
                tracker.Satisfy(column);
            }
            tracker.Validate();
        }

        /// <summary>The values that the WHERE gives columns (column = value, joined by AND, where every row must meet it).</summary>
        private static Dictionary<string, string> Inputs(SqlConditionNode node) {
            Dictionary<string, string> inputs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Collect(node, inputs);
            return inputs;
        }

        private static void Collect(SqlConditionNode node, Dictionary<string, string> inputs) {
            SqlCondition condition = node as SqlCondition;
            if (condition != null) {
                if (condition.GetLogicOp() == SqlLogicalOperator.Or) {
                    return;
                }
                Collect(condition.GetLeft(), inputs);
                Collect(condition.GetRight(), inputs);
                return;
            }
            SqlCriteria criteria = node as SqlCriteria;
            if (criteria != null && criteria.GetOperator() == ComparisonType.EQUAL && criteria.GetRight() is SqlValueExpression) {
                inputs[criteria.GetResolvedLeftName()] = ((SqlValueExpression)criteria.GetRight()).GetParameterValueAsString();
            }
        }

        /// <summary>The values of a column under an OR of its equalities or an IN list, joined to the WHERE by AND; else null.</summary>
        private static List<string> Values(SqlConditionNode node, string column) {
            SqlCondition condition = node as SqlCondition;
            if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
                return Values(condition.GetLeft(), column) ?? Values(condition.GetRight(), column);
            }
            List<string> values = new List<string>();
            return Either(node, column, values) ? values : null;
        }

        private static bool Either(SqlConditionNode node, string column, List<string> values) {
            SqlCondition condition = node as SqlCondition;
            if (condition != null) {
                return condition.GetLogicOp() == SqlLogicalOperator.Or && Either(condition.GetLeft(), column, values) && Either(condition.GetRight(), column, values);
            }
            SqlCriteria criteria = node as SqlCriteria;
            bool list = criteria != null && criteria.GetOperator() == ComparisonType.IN && criteria.GetRight() is SqlExpressionList;
            if (criteria == null || !string.Equals(criteria.GetResolvedLeftName(), column, StringComparison.OrdinalIgnoreCase) || !list && criteria.GetOperator() != ComparisonType.EQUAL) {
                return false;
            }
            foreach (SqlExpression item in list ? (IEnumerable<SqlExpression>)((SqlExpressionList)criteria.GetRight()).GetExprList() : new[] { criteria.GetRight() }) {
                if (!(item is SqlValueExpression)) {
                    return false;
                }
                if (!values.Contains(((SqlValueExpression)item).GetParameterValueAsString())) {
                    values.Add(((SqlValueExpression)item).GetParameterValueAsString());
                }
            }
            return true;
        }

        /// <summary>
        /// The request of a page of a statement's rows, as the part's request builder (JqlBuilder) writes it: for issues the
        /// fields of the table's columns and the JQL of the WHERE and ORDER BY, for users the group of the WHERE
        /// (or the input column's value of this read).
        /// </summary>
        private string SearchRequest(JiraTables.Def table, SqlStatement sql, int pageSize, int startAt, string input, string value) {
            JqlBuilder builder = Builder(table, sql);
            builder.Vm(table.Name == "Issues");
            builder.fW(sql);
            if (input != null) {
                builder.BP(new SqlCriteria(new SqlGeneralColumn(input), ComparisonType.EQUAL, new SqlValueExpression(SqlValue.Of(value))), new VBA<NZL>(), false);
            }
            SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
            foreach (string[] column in table.Columns) {
                columns.Add(new SqlGeneralColumn(column[0]));
            }
            builder.ff(columns);
            builder.T = pageSize;
            builder.L = startAt.ToString();
            return builder.fH();
        }

        /// <summary>The part's request builder for a statement on a table, with the table's columns.</summary>
        private JqlBuilder Builder(JiraTables.Def table, SqlStatement sql) {
            JqlBuilder builder = new JqlBuilder();
            OyI columns = new OyI();
            foreach (ColumnInfo column in connection.GetColumns(null, null, table.Name)) {
                columns.Add(column);
            }
            builder.F = columns;
            builder.G(table.Name);
            builder.C(sql.GetStatementType());
            builder.N(sql);
            return builder;
        }

        /// <summary>The table's REST path with its {Input} parts filled from the inputs (escaped).</summary>
        private static string Path(string path, Dictionary<string, string> inputs) {
            foreach (KeyValuePair<string, string> input in inputs) {
                path = path.Replace("{" + input.Key + "}", Uri.EscapeDataString(input.Value ?? ""));
            }
            return path;
        }

        private string Get(string path) {
            return Send("GET", path, null);
        }

        /// <summary>Sends a request (with a JSON body when one is given) and gives the answer's text.</summary>
        internal string Send(string method, string path, string body) {
            string url = connection.GetConnectionProperty("URL");
            if (string.IsNullOrEmpty(url)) {
                throw new uT("JiraService", "The URL connection property must be set.");
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url.TrimEnd('/') + "/" + path);
            request.Method = method;
            request.Accept = "application/json";
            string user = connection.GetConnectionProperty("User");
            if (!string.IsNullOrEmpty(user)) {
                string secret = connection.GetConnectionProperty("APIToken") ?? connection.GetConnectionProperty("Password");
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + secret));
            }
            if (body != null) {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream()) {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            try {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
                    return reader.ReadToEnd();
                }
            } catch (WebException ex) when (ex.Response != null) {
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8)) {
                    throw new uT("JiraService", ErrorMessage(reader.ReadToEnd(), ex.Message), ex);
                }
            }
        }

        /// <summary>The service's error messages (JIRA's errorMessages and its errors by field), else the transport's message.</summary>
        private static string ErrorMessage(string body, string fallback) {
            try {
                JObject answer = JObject.Parse(body);
                List<string> messages = new List<string>(answer["errorMessages"] is JArray ? answer["errorMessages"].Values<string>() : new string[0]);
                foreach (JProperty error in answer["errors"] is JObject ? ((JObject)answer["errors"]).Properties() : new JProperty[0]) {
                    messages.Add(error.Name + ": " + error.Value);
                }
                if (messages.Count > 0) {
                    return string.Join(" ", messages);
                }
            } catch (Newtonsoft.Json.JsonException) {
            }
            return fallback;
        }
    }

    /// <summary>A statement of the part: its connection and query (and the context variables of NNR).</summary>
    internal sealed class JiraStatement : NNR, IDataStatement {
        private readonly IDataConnection connection;
        private SQLQuery query;
        private QueryParameterCollection parameters;
        private int timeout;
        private bool passThrough;

        public JiraStatement(IDataConnection connection, SQLQuery query) {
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
    }

    /// <summary>Rows read from the service, forward and back, with the table's columns (and the rows a write affected).</summary>
    internal sealed class JiraResultSet : IResultSet {
        private readonly ColumnInfo[] columns;
        private readonly List<object[]> rows;
        private readonly int affected;
        private int position = -1;

        public JiraResultSet(ColumnInfo[] columns, List<object[]> rows, int affected) {
            this.columns = columns;
            this.rows = rows;
            this.affected = affected;
        }

        public bool Previous() { return --position >= 0; }
        public bool Next() { return ++position < rows.Count; }
        public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
        public void Close() { }
        public ColumnInfo[] GetMetadata() { return columns; }
        public object GetValue(int colIndex) { return rows[position][colIndex]; }
        public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
        public int GetColumnCount() { return columns.Length; }
        public int GetRowsAffected() { return affected; }
        public void AddNextPageWatcher(INextPageWatcher watcher) { }
    }
}
