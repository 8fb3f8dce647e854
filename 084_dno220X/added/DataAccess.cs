using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dno220X
{
    /// <summary>
    /// The bottom layer of the provider's data access (ProviderCommon.M): it answers the catalog and runs statements by running
    /// the operations ProviderCommon registers (LISTTABLES, LISTCOLUMNS, SELECT, INSERT, UPDATE, DELETE, GETDELETED,
    /// TESTCONNECTION) on the connection, with the statement as "query".
    /// </summary>
    internal class OperationDataAccess : ProxyIDataAccess
    {
        private const string Prefix = "MELMETRO.NETSUITEADOOPS.";
        private readonly GA connection;

        public OperationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
            this.connection = (GA)connection;
        }

        /// <summary>Runs a registered operation over the input (with the statement as "query"); returns the rows it sends (of every page of a search).</summary>
        internal static List<qKl> Run(GA connection, string operation, qKl input, SqlParser query)
        {
            Type type = ProviderCommon.U.p(operation);
            if (type == null)
            {
                throw BnT.O("500", "Unsupported operation: {0}.", operation);
            }
            var items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            items["connection"] = connection;
            items["query"] = query;
            items["statestore"] = new fix();
            var pages = new zy();
            items["pageprovider"] = pages;
            var rows = new Rows();
            var context = new qAx(input ?? new qKl(), items, rows);
            ((IProviderOperation)Activator.CreateInstance(type)).ft(context);
            // A search notes the service's next page (SelectProcedure, SearchMoreWithIdOperation); each is read in turn until none is left.
            for (string next = pages.Next(); next != null && operation == Prefix + "SELECT"; next = pages.Next())
            {
                pages.tP(null);
                context.XG("rows@next", next);
                ((IProviderOperation)Activator.CreateInstance(type)).ft(context);
            }
            return rows.List;
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            return connection.GetTables(catalog, schema, table);
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column)
        {
            var found = new List<ColumnInfo>();
            foreach (ColumnInfo info in connection.GetColumns(catalog, schema, table))
            {
                if (column == null || string.Equals(column, info.GetColumnName(), StringComparison.OrdinalIgnoreCase)) found.Add(info);
            }
            return found.ToArray();
        }

        public override void TestConnection()
        {
            Run(connection, "MELMETRO.NETSUITERESTOPS.TESTCONNECTION", null, null);
        }

        public override IDataStatement CreateStatement(SQLQuery query)
        {
            return new DataStatement(connection, query);
        }

        /// <summary>Runs the statement through the operation registered for its type and returns the rows it sends.</summary>
        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior)
        {
            SqlParser parser = statement.GetQuery().GetQuery();
            SqlStatement sql = parser.GetStatement();
            foreach (SqlValueExpression parameter in sql.GetParameterList())
            {
                QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
                if (value != null) parameter.SetParameterValue(value.GetOriginalValue());
            }
            string operation;
            switch (parser.GetStatementType())
            {
                case StatementType.SELECT: operation = xG.RA("SuiteQL", connection.GetSchemaName()) ? "SUITEQLQUERY" : "SELECT"; break;
                case StatementType.INSERT: operation = "INSERT"; break;
                case StatementType.UPDATE: operation = "UPDATE"; break;
                case StatementType.DELETE: operation = "DELETE"; break;
                case StatementType.GETDELETED: operation = "GETDELETED"; break;
                default: throw BnT.O("500", "Unsupported request: {0}.", parser.GetOriginal());
            }
            // The operations key the tables by alias: a table without one goes by its name.
            foreach (SqlTable table in sql.GetTables())
            {
                if (string.IsNullOrEmpty(table.GetAlias()) && table.GetName() != null) table.SetAlias(table.GetName());
            }
            if (parser.GetSelect() != null)
            {
                foreach (SqlJoin join in parser.GetSelect().GetJoins())
                {
                    SqlTable table = join.GetTable();
                    if (table != null && string.IsNullOrEmpty(table.GetAlias()) && table.GetName() != null) table.SetAlias(table.GetName());
                }
            }
            // As the engine gives statements to the provider: each column linked to its table and named by its alias
            // (its name when it has none).
            SqlParser.Normalize(parser, connection, new NormalizationOption());
            foreach (SqlColumn column in sql.GetColumns())
            {
                if (string.IsNullOrEmpty(column.GetAlias()) && column is SqlGeneralColumn) column.SetAlias(column.GetColumnName());
            }
            // A write takes its record only from equalities of the table's keys that every row must meet; the rest of its
            // WHERE (a repeated key among it) is checked first on the rows a SELECT * of the whole WHERE reads.
            if (operation == "UPDATE" || operation == "DELETE")
            {
                ColumnInfo[] keys = Array.FindAll(connection.GetColumns(null, null, sql.GetTableName()), c => c.GetIsKey());
                var named = new List<string>();
                SqlConditionNode found = null;
                SqlConditionNode rest = RowFilter.Without(sql.GetCriteria(), c =>
                {
                    SqlCriteria key = Key(c, keys);
                    if (key == null || named.Contains(((SqlColumn)key.GetLeft()).GetColumnName().ToLower())) return false;
                    named.Add(((SqlColumn)key.GetLeft()).GetColumnName().ToLower());
                    found = found == null ? key : new SqlCondition(found, SqlLogicalOperator.And, key);
                    return true;
                });
                ColumnInfo missing = Array.Find(keys, k => !named.Contains(k.GetColumnName().ToLower()));
                if (keys.Length == 0 || missing != null)
                    throw BnT.O("500", keys.Length == 0 ? "The table {1} has no key column to name the record of a {0}." : "A {0} on {1} needs an equality of its key {2} that every row must meet.", operation, sql.GetTableName(), missing == null ? "" : missing.GetColumnName());
                if (rest != null)
                {
                    SqlParser read = SqlParser.Parse("SELECT * FROM [" + sql.GetTableName() + "]");
                    ((SqlQueryStatement)read.GetStatement()).SetCriteria(sql.GetCriteria());
                    if (!ExecuteQuery(CreateStatement(new SQLQuery(read, 0)), null, 0).Next()) return new RowsResultSet(new ColumnInfo[0], new List<qKl>(), 0);
                }
                sql.SetCriteria(found);
            }
            var input = new qKl();
            // A search (no join) applies what it does not take, as the part's evaluator NetSuiteQueryEvaluation tells, to its rows by the
            // engine's row filter: it then reads every column with the conditions it takes, unsorted and unlimited.
            SqlSelectStatement select = operation == "SELECT" && !sql.IsJoinQuery() ? parser.GetSelect() as SqlSelectStatement : null;
            var evaluation = new NetSuiteQueryEvaluation();
            evaluation.SetConnection(connection);
            if (select != null && evaluation.CanExecute(statement.GetQuery()).GetResultInfo() != ResultInfo.Complete)
            {
                var read = (SqlSelectStatement)select.Clone();
                read.GetColumns().Clear();
                read.GetColumns().Add(new SqlWildcardColumn(read.GetTable()));
                read.GetOrderBy().Clear();
                read.SetOffsetExpr(null);
                read.SetLimitExpr(null);
                read.SetDistinct(false);
                parser = new SqlParser(parser.GetOriginal(), read, StatementType.SELECT);
            }
            List<qKl> rows = Run(connection, Prefix + operation, input, parser);
            if (select != null) return RowFilter.Apply(new RowsResultSet(connection.GetColumns(null, null, sql.GetTableName()), rows, -1), select);
            ColumnInfo[] columns = Columns(parser, sql, rows);
            return new RowsResultSet(columns, rows, operation == "SELECT" || operation == "SUITEQLQUERY" ? -1 : xG.RX(input.sY("@affectedrows"), rows.Count));
        }

        /// <summary>The criteria as column = value when it is an equality of one of the key columns to a value (not NULL), else null.</summary>
        private static SqlCriteria Key(SqlCriteria criteria, ColumnInfo[] keys)
        {
            var column = (criteria.GetLeft() as SqlGeneralColumn) ?? (criteria.GetRight() as SqlGeneralColumn);
            var value = (criteria.GetLeft() as SqlValueExpression) ?? (criteria.GetRight() as SqlValueExpression);
            if (criteria.GetOperator() != ComparisonType.EQUAL || column == null || value == null || RowFilter.Evaluate(value, name => null) == null) return null;
            return Array.Exists(keys, k => string.Equals(k.GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase)) ? new SqlCriteria(column, ComparisonType.EQUAL, value) : null;
        }

        /// <summary>The columns of the result: those the statement names (all the table's for "*").</summary>
        private ColumnInfo[] Columns(SqlParser parser, SqlStatement sql, List<qKl> rows)
        {
            string table = sql.GetTableName();
            ColumnInfo[] all = table == null ? new ColumnInfo[0] : connection.GetColumns(null, null, table);
            var named = new List<ColumnInfo>();
            if (parser.GetSelect() != null && !parser.GetSelect().IsAsteriskQuery())
            {
                var map = new MB(all);
                foreach (SqlColumn column in sql.GetColumns())
                {
                    string name = column.GetAlias() ?? column.GetColumnName();
                    named.Add(map.d(column.GetColumnName()) ?? new ColumnInfo(name, name));
                }
                return named.ToArray();
            }
            if (all.Length > 0) return all;
            foreach (qKl row in rows)
            {
                foreach (string name in row.sJ())
                {
                    if (!named.Exists(c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase))) named.Add(new ColumnInfo(name, name));
                }
            }
            return named.ToArray();
        }

        private sealed class Rows : IRowReceiver
        {
            public readonly List<qKl> List = new List<qKl>();
            public void fG(qKl row) { List.Add(row); }
        }
    }

    /// <summary>The layers of the provider's data access above OperationDataAccess (ProviderCommon.M): each passes every call on.</summary>
    internal class fyy : ProxyIDataAccess
    {
        public fyy(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }

    internal class qfw : ProxyIDataAccess
    {
        public qfw(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }

    internal class CC : ProxyIDataAccess
    {
        public CC(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }

    internal class Hr : ProxyIDataAccess
    {
        public Hr(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }

    /// <summary>A statement on the connection.</summary>
    internal class DataStatement : IDataStatement
    {
        private readonly GA connection;
        private SQLQuery query;
        private QueryParameterCollection parameters = new QueryParameterCollection();
        private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
        private int timeout;
        private bool passThrough;

        public DataStatement(GA connection, SQLQuery query)
        {
            this.connection = connection;
            this.query = query;
        }

        public IDataConnection GetConnection() { return connection; }
        public string GetUserStatementId() { return null; }
        public int GetTimeout() { return timeout; }
        public void SetTimeout(int timeout) { this.timeout = timeout; }
        public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
        public bool GetQueryPassThrough() { return passThrough; }
        public SQLQuery GetQuery() { return query; }
        public void SetQuery(SQLQuery query) { this.query = query; }
        public QueryParameterCollection GetQueryParameters() { return parameters; }
        public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
        public void Close() { }
        public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
        public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
        public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
    }

    /// <summary>The rows an operation sent, read by column name in the column's type; GetRowsAffected is -1 for a query.</summary>
    internal class RowsResultSet : IResultSet
    {
        private readonly ColumnInfo[] columns;
        private readonly List<qKl> rows;
        private readonly int affected;
        private int at = -1;

        public RowsResultSet(ColumnInfo[] columns, List<qKl> rows, int affected)
        {
            this.columns = columns;
            this.rows = rows;
            this.affected = affected;
        }

        public bool Previous() { return Absolute(at - 1); }
        public bool Next() { return Absolute(at + 1); }

        public bool Absolute(int row)
        {
            at = Math.Max(-1, Math.Min(row, rows.Count));
            return at >= 0 && at < rows.Count;
        }

        public void Close() { }
        public ColumnInfo[] GetMetadata() { return columns; }
        public object GetValue(int colIndex) { return RowFilter.Typed(rows[at].sY(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
        public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
        public int GetColumnCount() { return columns.Length; }
        public int GetRowsAffected() { return affected; }

        public void AddNextPageWatcher(INextPageWatcher watcher)
        {
            throw new NotSupportedException("The rows of a NetSuite query come in one page.");
        }
    }
}
