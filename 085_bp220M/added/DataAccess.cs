using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EvdeFen.Sql;

namespace bp220M
{
    /// <summary>
    /// The provider's connection: its properties (names ignore case; Schema picks the script set, REST by default),
    /// its options (ProviderRegistry.E, with those of the options extension for its schema) and its data-access chain (ProviderRegistry.v).
    /// </summary>
    internal class PayPalConnection : IDataConnection
    {
        private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
        private IDataAccess access;

        public PayPalConnection(string connectionString)
        {
            System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = connectionString };
            foreach (string key in builder.Keys)
                properties.Put(key, Convert.ToString(builder[key]));
        }

        /// <summary>The data-access chain over this connection.</summary>
        internal IDataAccess Access()
        {
            if (access == null) access = ProviderRegistry.v(this, DataAccessOptions.None);
            return access;
        }

        public bool TB(string name, bool fallback)
        {
            return Ad.sm(GetConnectionProperty(name), fallback);
        }

        public string GetCatalogName()
        {
            return "PayPal";
        }

        public string GetSchemaName()
        {
            return Ad.sb(GetConnectionProperty("Schema"), "REST");
        }

        public ItemList<string> ListConnectionPropertyNames()
        {
            return new ItemList<string>(properties.Keys);
        }

        public string GetConnectionProperty(string name)
        {
            return properties.Get(name);
        }

        public void SetConnectionProperty(string name, string value)
        {
            properties.Put(name, value);
        }

        public CatalogInfo[] GetCatalogs()
        {
            return Access().GetCatalogs();
        }

        public SchemaInfo[] GetSchemas(string catalog)
        {
            return Access().GetSchemas(catalog);
        }

        public TableInfo[] GetTables(string catalog, string schema, string table)
        {
            return Access().GetTables(catalog, schema, table, null);
        }

        public TableInfo[] GetViews(string catalog, string schema, string view)
        {
            return new TableInfo[0];
        }

        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            return Access().GetColumns(catalog, schema, table, null);
        }

        public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return Access().GetProcedures(catalog, schema, procedure);
        }

        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return Access().GetProcedureParameters(catalog, schema, procedure);
        }

        /// <summary>The option from the options extension of the connection's schema, else from ProviderRegistry.E.</summary>
        public object GetDbOption(DbOptions option)
        {
            Type extensionType = (Type)ProviderRegistry.E.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass);
            if (extensionType != null)
            {
                OptionsExtensionBase extension = (OptionsExtensionBase)Activator.CreateInstance(extensionType);
                extension.connection = this;
                extension.Initialize();
                object value = extension.GetConfig(option);
                if (value != null) return value;
            }
            return ProviderRegistry.E.GetConfigAsObject(option);
        }

        public void RegisterFunction(IFunction function)
        {
            throw new NotSupportedException("The provider registers no functions.");
        }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement)
        {
            return null;
        }

        public ILogger GetLogger()
        {
            return null;
        }
    }

    /// <summary>Splits a query into queries that the service can answer one by one (DbOptions.QuerySlicer).</summary>
    internal interface IQuerySlicer
    {
        SQLQuery[] Ey(PayPalConnection connection, SQLQuery query);
    }

    /// <summary>An options extension: option sets registered by name (A); mT names the one of the connection.</summary>
    internal abstract class OptionsExtensionBase : IProviderOptionsExtension
    {
        internal IDataConnection connection;
        private readonly vzr<string, DbOptionBuilder> sets = new vzr<string, DbOptionBuilder>();

        public abstract void Initialize();

        protected void A(string name, DbOptionBuilder options)
        {
            sets.R(name, options);
        }

        protected internal virtual string mT()
        {
            return "";
        }

        public IDataConnection GetDataConnection()
        {
            return connection;
        }

        public object GetConfig(DbOptions option)
        {
            DbOptionBuilder options = sets.i(mT());
            return options == null ? null : options.GetConfigAsObject(option);
        }
    }

    /// <summary>A statement of the chain: its connection and query.</summary>
    internal sealed class ScriptStatement : IDataStatement
    {
        private readonly IDataConnection connection;
        private SQLQuery query;
        private QueryParameterCollection parameters;
        private int timeout;
        private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();

        public ScriptStatement(IDataConnection connection, SQLQuery query)
        {
            this.connection = connection;
            this.query = query;
        }

        public IDataConnection GetConnection() { return connection; }
        public string GetUserStatementId() { return null; }
        public int GetTimeout() { return timeout; }
        public void SetTimeout(int timeout) { this.timeout = timeout; }
        public void SetQueryPassThrough(bool passThrough) { }
        public SQLQuery GetQuery() { return query; }
        public void SetQuery(SQLQuery query) { this.query = query; }
        public QueryParameterCollection GetQueryParameters() { return parameters; }
        public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
        public bool GetQueryPassThrough() { return false; }
        public void Close() { }
        public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
        public string GetContextVariableValue(string variableName) { return variables.Get(variableName); }
        public void SetContextVariable(string variableName, string variableValue) { variables.Put(variableName, variableValue); }
    }

    /// <summary>
    /// The bottom layer of the chain: lists the tables and columns from the scripts of the connection's schema
    /// (ScriptResources) and runs a query through its table's script, whose operation (ProviderRegistry.G) sends the request.
    /// </summary>
    internal class ScriptDataAccess : ProxyIDataAccess
    {
        private readonly PayPalConnection connection;

        public ScriptDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
            this.connection = (PayPalConnection)connection;
        }

        private ScriptMap<string, string> Scripts()
        {
            ScriptMap<string, string> scripts = ScriptResources.Scripts.Get(connection.GetSchemaName());
            if (scripts == null) throw ErrorMessageCatalog.K("500", "The schema '{0}' does not exist.", connection.GetSchemaName());
            return scripts;
        }

        /// <summary>The script of the table; an error when there is none.</summary>
        private XmlElement Script(string table)
        {
            string text = Scripts().Get(table + ".RSD");
            if (text == null) throw ErrorMessageCatalog.K("500", "The table '{0}' does not exist.", table);
            return Read(text);
        }

        /// <summary>The script as XML (its "xs:" and "other:" prefixes are kept as parts of the names).</summary>
        private static XmlElement Read(string text)
        {
            XmlDocument document = new XmlDocument();
            using (XmlTextReader reader = new XmlTextReader(new StringReader(text)) { Namespaces = false })
                document.Load(reader);
            return document.DocumentElement;
        }

        /// <summary>The first child element named name.</summary>
        private static XmlElement Child(XmlElement parent, string name)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.Name == name) return (XmlElement)node;
            }
            return null;
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            List<TableInfo> tables = new List<TableInfo>();
            foreach (KeyValuePair<string, string> script in Scripts())
            {
                if (!script.Key.EndsWith(".RSD", StringComparison.OrdinalIgnoreCase) || script.Key.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase)) continue;
                XmlElement info = Child(Read(script.Value), "mirorel:info");
                string title = info.GetAttribute("title");
                if (table == null || Ad.su(table, title))
                    tables.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), title, "TABLE", null, info.GetAttribute("description"), false, null));
            }
            return tables.ToArray();
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column)
        {
            return Columns(table, column, false);
        }

        /// <summary>The script's attr elements as columns, with its input elements as hidden columns where inputs is set.</summary>
        private ColumnInfo[] Columns(string table, string column, bool inputs)
        {
            XmlElement info = Child(Script(table), "mirorel:info");
            string title = info.GetAttribute("title");
            List<ColumnInfo> columns = new List<ColumnInfo>();
            foreach (XmlNode node in info.ChildNodes)
            {
                XmlElement attr = node as XmlElement;
                if (attr == null || attr.Name != "attr" && !(inputs && attr.Name == "input")) continue;
                string name = attr.GetAttribute("name");
                if (column != null && !Ad.su(column, name)) continue;
                List<string> extra = new List<string>();
                foreach (XmlAttribute attribute in attr.Attributes)
                {
                    extra.Add(attribute.Name == "other:filterParameter" ? "filterParameter" : attribute.Name);
                    extra.Add(attribute.Value);
                }
                columns.Add(new ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), title, name, DataType(attr.GetAttribute("xs:type")), 2000, 0, 0, false, false, attr.Name == "input", true, false, Ad.sm(attr.GetAttribute("key"), false), false, attr.GetAttribute("desc"), null, extra));
            }
            return columns.ToArray();
        }

        /// <summary>The System.Data.DbType number of a script type (String when none is given).</summary>
        private static int DataType(string type)
        {
            switch (type.ToLowerInvariant())
            {
                case "boolean": return (int)System.Data.DbType.Boolean;
                case "date": return (int)System.Data.DbType.Date;
                case "datetime": return (int)System.Data.DbType.DateTime;
                case "decimal": return (int)System.Data.DbType.Decimal;
                case "double": return (int)System.Data.DbType.Double;
                case "integer": return (int)System.Data.DbType.Int32;
                default: return (int)System.Data.DbType.String;
            }
        }

        public override IDataStatement CreateStatement(SQLQuery query)
        {
            return new ScriptStatement(connection, query);
        }

        public override void TestConnection()
        {
            Run(SqlParser.Parse("SELECT * FROM Sys_Connect"), new TableColumns(new ColumnInfo[0]));
        }

        public override void Connect()
        {
        }

        public override void Disconnect()
        {
        }

        /// <summary>
        /// Runs the query through its table's script; what the service did not take is applied to the rows (RowFilter). An
        /// input's AND-joined = goes out as the script's input and is left out of the row filter; an input under another operator is refused.
        /// </summary>
        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            SqlParser query = statement.GetQuery().GetQuery();
            SqlStatement sql = query.GetStatement();
            if (query.GetStatementType() != StatementType.SELECT)
                throw ErrorMessageCatalog.K("500", "The SQL statement '{0}' is not supported.", query.GetOriginal());
            TableColumns columns = new TableColumns(Columns(sql.GetTableName(), null, true));
            List<ColumnInfo> selected = new List<ColumnInfo>(columns.qB()).FindAll(column => !column.GetIsHidden());
            Predicate<SqlExpression> input = side => side is SqlColumn && columns.N(((SqlColumn)side).GetColumnName()).GetIsHidden();
            SqlQueryStatement applied = (SqlQueryStatement)query.GetSelect().Clone();
            applied.SetCriteria(RowFilter.Without(applied.GetCriteria(), test => test.GetOperator() == ComparisonType.EQUAL
                && (input(test.GetLeft()) && test.GetRight() is SqlValueExpression || input(test.GetRight()) && test.GetLeft() is SqlValueExpression)));
            if (applied.GetCriteria() != null)
                RowFilter.Matches(applied.GetCriteria(), name => { if (columns.N(name).GetIsHidden()) throw ErrorMessageCatalog.K("500", "The input '{0}' is taken only from = joined by AND.", name); return null; });
            List<object[]> rows = new List<object[]>();
            foreach (ScriptItem item in Run(query, columns))
            {
                object[] row = new object[selected.Count];
                for (int index = 0; index < row.Length; index++)
                    row[index] = RowFilter.Typed(item.HF(selected[index].GetColumnName()), selected[index].GetDataType());
                rows.Add(row);
            }
            return RowFilter.Apply(InfoUtilities.ConvertToMetaInfos(selected.ToArray()), rows, applied, -1);
        }

        /// <summary>
        /// Runs the table's script: each "set" puts a value on the input (with the connection's properties), each
        /// "call" runs its operation; the items the operations push are the result. While the last item of a run
        /// holds the next page's marker (rows@next), the script runs again with it.
        /// </summary>
        private List<ScriptItem> Run(SqlParser query, TableColumns columns)
        {
            ScriptItem input = new ScriptItem();
            foreach (string name in connection.ListConnectionPropertyNames())
                input.mH(name, connection.GetConnectionProperty(name));
            List<ScriptItem> items = new List<ScriptItem>();
            OperationContext context = new OperationContext(input, connection, query, columns, items.Add);
            string next;
            do
            {
                int count = items.Count;
                Run(Script(query.GetStatement().GetTableName()), context, input);
                next = items.Count > count ? items[items.Count - 1].HF("rows@next") : null;
                if (next != null) input.mH("rows@next", next);
            } while (next != null);
            return items;
        }

        private static void Run(XmlElement script, OperationContext context, ScriptItem input)
        {
            foreach (XmlNode node in script.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null) continue;
                if (element.Name == "mirorel:set") input.mH(element.GetAttribute("attr"), element.GetAttribute("value"));
                else if (element.Name == "mirorel:script") Run(element, context, input);
                else if (element.Name == "mirorel:call" || element.HasAttribute("op")) context.sr(Operation(element.GetAttribute("op")), input);
            }
        }

        /// <summary>The operation registered for a script's op name ("paypaladoSelect" is MELMETRO.PAYPALADOOPS.SELECT).</summary>
        private static IOperation Operation(string name)
        {
            const string prefix = "paypalado";
            Type type = name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? ProviderRegistry.G.i("MELMETRO.PAYPALADOOPS." + name.Substring(prefix.Length).ToUpperInvariant()) : null;
            if (type == null) throw ErrorMessageCatalog.K("500", "The operation '{0}' is not supported.", name);
            return (IOperation)Activator.CreateInstance(type);
        }
    }

    /// <summary>A layer of the chain that passes every call on.</summary>
    internal class vAx : ProxyIDataAccess
    {
        public vAx(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }

    /// <summary>A layer of the chain (enhanced queries) that passes every call on.</summary>
    internal class EnhancedQueryDataAccess : ProxyIDataAccess
    {
        public EnhancedQueryDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }

    /// <summary>
    /// The query-slicing layer: binds the command's parameters into the statement; a SELECT that the connection's
    /// slicer (DbOptions.QuerySlicer) splits runs as its slices, and the statement is applied to their rows as one result.
    /// </summary>
    internal class QuerySlicingDataAccess : ProxyIDataAccess
    {
        private readonly PayPalConnection connection;

        public QuerySlicingDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
            this.connection = (PayPalConnection)connection;
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList())
            {
                QueryParameter value = commandParameters == null ? null : commandParameters.Get(parameter.GetParameterName());
                if (value != null) parameter.SetParameterValue(value.GetOriginalValue());
            }
            Type slicerType = connection.GetDbOption(DbOptions.QuerySlicer) as Type;
            SQLQuery[] slices = slicerType == null ? null : ((IQuerySlicer)Activator.CreateInstance(slicerType)).Ey(connection, statement.GetQuery());
            if (slices == null) return next.ExecuteQuery(statement, commandParameters, behavior);
            ColumnInfo[] columns = null;
            List<object[]> rows = new List<object[]>();
            foreach (SQLQuery slice in slices)
            {
                IResultSet result = next.ExecuteQuery(next.CreateStatement(slice), commandParameters, behavior);
                columns = result.GetMetadata();
                while (result.Next())
                {
                    object[] row = new object[result.GetColumnCount()];
                    for (int index = 0; index < row.Length; index++) row[index] = result.GetValue(index);
                    rows.Add(row);
                }
            }
            return RowFilter.Apply(columns, rows, statement.GetQuery().GetQuery().GetSelect(), -1);
        }
    }

    /// <summary>The provider's own layer of enhanced queries; it passes every call on.</summary>
    internal class Imv : ProxyIDataAccess
    {
        public Imv(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }

    /// <summary>The outermost layer of the chain; it passes every call on.</summary>
    internal class OuterDataAccess : ProxyIDataAccess
    {
        public OuterDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }
}
