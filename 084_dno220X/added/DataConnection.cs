using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace dno220X
{
    /// <summary>
    /// The part's second table of connection property names (those the operations check). The names are kept
    /// hidden in the first commit; none is decoded here: every entry is null.
    /// </summary>
    internal static class Mv
    {
        public static readonly string H = null, bfr = null, bfs = null, e = null, s = null;
    }

    /// <summary>The data connection of the provider: its connection properties and its tables.</summary>
    internal class GA : IDataConnection, JT
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly fii catalog;
        private readonly ILogger logger;
        private ro store;

        public GA(IDictionary<string, string> properties, fii catalog, ILogger logger)
        {
            if (properties != null)
            {
                foreach (var item in properties) this.properties[item.Key] = item.Value;
            }
            this.catalog = catalog ?? new fii();
            this.logger = logger;
        }

        public string GetCatalogName() { return "CData"; }

        public string GetSchemaName() { return GetConnectionProperty("schema"); }

        public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }

        /// <summary>A connection property, or "" when it is not set.</summary>
        public string GetConnectionProperty(string name)
        {
            string value;
            return name != null && properties.TryGetValue(name, out value) && value != null ? value : "";
        }

        public void SetConnectionProperty(string name, string value)
        {
            if (name != null) properties[name] = value;
        }

        /// <summary>Whether a property is set.</summary>
        public bool UG(string name) { return !string.IsNullOrEmpty(GetConnectionProperty(name)); }

        /// <summary>Checks that a property the method needs is set.</summary>
        public void p(string name, string method)
        {
            if (name != null && !UG(name))
            {
                throw BnT.O(method, "Specify a value for {0}", name);
            }
        }

        /// <summary>A property as a boolean.</summary>
        public bool tI(string name, bool fallback) { return xG.Rt(GetConnectionProperty(name), fallback); }

        /// <summary>A property as a number.</summary>
        public int tw(string name, int fallback) { return xG.RX(GetConnectionProperty(name), fallback); }

        /// <summary>The folder of the metadata files.</summary>
        public string dH() { return GetConnectionProperty("location"); }

        /// <summary>The key of this connection object.</summary>
        public string dd() { return RuntimeHelpersKey(); }

        private string RuntimeHelpersKey() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this).ToString(CultureInfo.InvariantCulture); }

        /// <summary>The session store of the connection.</summary>
        public ro YN()
        {
            if (store == null) store = new ro();
            return store;
        }

        public fii Catalog { get { return catalog; } }

        public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }

        public SchemaInfo[] GetSchemas(string catalogName) { return new SchemaInfo[0]; }

        /// <summary>The tables added to the catalog and those of the schema folder.</summary>
        public TableInfo[] GetTables(string catalogName, string schemaName, string tableName)
        {
            var tables = new List<TableInfo>(catalog.Tables(tableName));
            foreach (KeyValuePair<string, string> file in SchemaFileReader.Files(dH()))
            {
                if ((tableName == null || string.Equals(tableName, file.Key, StringComparison.OrdinalIgnoreCase)) && !catalog.Q(file.Key)) tables.Add(SchemaFileReader.Table(this, file.Key, file.Value));
            }
            return tables.ToArray();
        }

        public TableInfo[] GetViews(string catalogName, string schemaName, string view) { return new TableInfo[0]; }

        public ColumnInfo[] GetColumns(string catalogName, string schemaName, string tableName) { return catalog.Q(tableName) ? catalog.Columns(tableName) : ListColumnsProcedure.Columns(this, tableName); }

        public SpInfo[] GetProcedures(string catalogName, string schemaName, string procedure) { return new SpInfo[0]; }

        public SpParameterInfo[] GetProcedureParameters(string catalogName, string schemaName, string procedure) { return new SpParameterInfo[0]; }

        public object GetDbOption(DbOptions option) { return null; }

        public void RegisterFunction(IFunction function) { }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }

        public ILogger GetLogger() { return logger; }
    }

    /// <summary>The catalog of tables: each table's info and columns.</summary>
    internal class fii
    {
        private readonly Dictionary<string, TableInfo> tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds a table with its columns.</summary>
        public void Add(TableInfo table, ColumnInfo[] tableColumns)
        {
            tables[table.GetTableName()] = table;
            columns[table.GetTableName()] = tableColumns;
        }

        /// <summary>Whether the table is known.</summary>
        public bool Q(string name) { return name != null && tables.ContainsKey(name); }

        /// <summary>The table's info.</summary>
        public TableInfo d(string name) { TableInfo table; return name != null && tables.TryGetValue(name, out table) ? table : null; }

        public TableInfo[] Tables(string name)
        {
            if (name == null) return new List<TableInfo>(tables.Values).ToArray();
            TableInfo table = d(name);
            return table == null ? new TableInfo[0] : new[] { table };
        }

        public ColumnInfo[] Columns(string name)
        {
            ColumnInfo[] found;
            return name != null && columns.TryGetValue(name, out found) ? found : new ColumnInfo[0];
        }
    }

    /// <summary>The columns of a table, looked up by position or name.</summary>
    internal class MB
    {
        private readonly ColumnInfo[] columns;

        public MB(ColumnInfo[] columns) { this.columns = columns ?? new ColumnInfo[0]; }

        public int U() { return columns.Length; }
        public ColumnInfo O(int index) { return columns[index]; }
        public string x(int index) { return columns[index].GetColumnName(); }
        public string cs(int index, string name) { return columns[index].GetExtraInfo(name); }
        public bool Q(string name) { return F(null, null, name, null) >= 0; }
        public ColumnInfo d(string name) { int i = F(null, null, name, null); return i < 0 ? null : columns[i]; }

        /// <summary>The position of a column (the table name may be null), or -1.</summary>
        public int F(string table, string schema, string name, string catalog)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase)
                    && (table == null || columns[i].GetTableName() == null || string.Equals(columns[i].GetTableName(), table, StringComparison.OrdinalIgnoreCase)))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>A value taken from a query: a column name, a literal or a list.</summary>
    internal class dJ
    {
        /// <summary>The column name or the value.</summary>
        public string C;

        /// <summary>What the value is.</summary>
        public uA.Mw k;

        /// <summary>The values of a list.</summary>
        public fiB<string> T;
    }

    /// <summary>Reads tables, columns and values of queries for the operations.</summary>
    internal static class uA
    {
        /// <summary>What a query value is.</summary>
        internal enum Mw { Declared, Variable, List }

        /// <summary>The table's info, or an error when the table is unknown.</summary>
        public static TableInfo e(object connection, string catalog, string schema, string table, bool throwIfMissing, bool ignoreCase)
        {
            TableInfo[] found = ((IDataConnection)connection).GetTables(catalog, schema, table);
            if (found.Length == 0 && throwIfMissing)
            {
                throw BnT.O("500", "The table {0} does not exist.", table);
            }
            return found.Length == 0 ? null : found[0];
        }

        public static TableInfo M(object connection, string table, bool throwIfMissing) { return e(connection, null, null, table, throwIfMissing, true); }

        /// <summary>The key the sessions of the connection's user and account are kept under.</summary>
        public static string jR(IDataConnection connection)
        {
            return connection.GetConnectionProperty("user") + "|" + connection.GetConnectionProperty(Bnw.c);
        }

        /// <summary>Whether the context runs on a data connection.</summary>
        public static bool jP(qAx context) { return context.DI("connection") is GA; }

        /// <summary>Adds a cookie to the request.</summary>
        public static void F(qKl request, string name, string value)
        {
            request.Hs("cookiename", name);
            request.Hs("cookievalue", value);
        }

        /// <summary>Puts the connection's time-out (seconds) into the call's settings.</summary>
        public static void g(qKl settings, GA connection)
        {
            if (!xG.AI(connection.GetConnectionProperty("Timeout"))) settings.HD("timeout", connection.GetConnectionProperty("Timeout"));
        }

        /// <summary>The table's columns.</summary>
        public static ColumnInfo[] F(qAx context, string table)
        {
            var connection = (IDataConnection)context.DI("connection");
            e(connection, null, null, table, true, true);
            return connection.GetColumns(null, null, table);
        }

        public static ColumnInfo[] F(qAx context, string schema, string table) { return F(context, table); }

        public static MB U(IDataConnection connection, string table)
        {
            e(connection, null, null, table, true, true);
            return new MB(connection.GetColumns(null, null, table));
        }

        public static MB v(qAx context, string table) { return new MB(F(context, table)); }

        public static ColumnInfo A(string name, MB columns) { return columns.d(name); }

        /// <summary>A literal value of a query.</summary>
        public static dJ O(SqlValueExpression value, dJ result)
        {
            result.C = value.GetValue().GetValueAsString(null);
            result.k = Mw.Declared;
            return result;
        }

        /// <summary>The values of a list in a query.</summary>
        public static dJ e(SqlExpressionList list, dJ result)
        {
            result.T = new fiB<string>();
            foreach (SqlExpression item in list.GetExprList())
            {
                var value = item as SqlValueExpression;
                result.T.Add(value != null ? value.GetValue().GetValueAsString(null) : item.ToString());
            }
            result.k = Mw.List;
            return result;
        }

        /// <summary>The schema attributes of a column's size, precision and scale (those that are set).</summary>
        public static string q(int type, int size, int precision, int scale)
        {
            string text = "";
            if (size > 0) text += "columnsize=\"" + size + "\" ";
            if (precision > 0) text += "precision=\"" + precision + "\" ";
            if (scale > 0) text += "scale=\"" + scale + "\" ";
            return text.TrimEnd();
        }

        /// <summary>The names (alias, else function name) of the statement's columns that call the function.</summary>
        public static fiB<string> C(string function, SqlStatement statement)
        {
            var names = new fiB<string>();
            foreach (SqlColumn column in statement.GetColumns())
            {
                if (column is SqlFormulaColumn && string.Equals(column.GetColumnName(), function, StringComparison.OrdinalIgnoreCase))
                {
                    names.Add(column.GetAlias() ?? column.GetColumnName());
                }
            }
            return names;
        }

        /// <summary>Sets each of the named columns of the row to the value.</summary>
        public static void T(fiB<string> names, string value, qKl row)
        {
            foreach (string name in names) row.HD(name, value);
        }

        /// <summary>The value a criteria sets a column to (column = value), or null; "" where its equalities disagree.</summary>
        public static string jI(SqlExpression criteria, string column)
        {
            var node = criteria as SqlCondition;
            if (node != null && node.GetLogicOp() == SqlLogicalOperator.And)
            {
                string left = jI(node.GetLeft(), column), right = jI(node.GetRight(), column);
                return left == null || right == null || left == right ? left ?? right : "";
            }
            var criterion = criteria as SqlCriteria;
            if (criterion != null && criterion.GetOperator() == ComparisonType.EQUAL)
            {
                var name = criterion.GetLeft() as SqlColumn;
                var value = criterion.GetRight() as SqlValueExpression;
                if (name != null && value != null && string.Equals(name.GetColumnName(), column, StringComparison.OrdinalIgnoreCase))
                {
                    return value.GetValue().GetValueAsString(null);
                }
            }
            return null;
        }
    }
}

namespace dno220X
{
    /// <summary>The column types (System.Data.DbType codes) by their schema names.</summary>
    internal static class fqT
    {
        private static readonly string[][] names =
        {
            new[] { "string", "16" }, new[] { "int", "11" }, new[] { "long", "12" }, new[] { "double", "8" },
            new[] { "decimal", "7" }, new[] { "boolean", "3" }, new[] { "bool", "3" }, new[] { "date", "5" },
            new[] { "datetime", "6" }, new[] { "time", "13" }, new[] { "float", "15" }
        };

        /// <summary>The type code of a schema type name (string when unknown).</summary>
        public static int U(string name)
        {
            foreach (string[] item in names)
            {
                if (string.Equals(item[0], name, StringComparison.OrdinalIgnoreCase)) return int.Parse(item[1]);
            }
            return 16;
        }

        /// <summary>The schema type name of a type code.</summary>
        public static string e(int type)
        {
            foreach (string[] item in names)
            {
                if (int.Parse(item[1]) == type) return item[0];
            }
            return "string";
        }

        /// <summary>The size, precision and scale of a type: none is set unless given.</summary>
        public static int[] j(IDataConnection connection, int type, string size, string precision, string scale, bool strict)
        {
            return new[] { xG.RX(size, 0), xG.RX(precision, 0), xG.RX(scale, 0) };
        }
    }
}
