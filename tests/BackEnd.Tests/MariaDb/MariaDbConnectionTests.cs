using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using sr240k;
using Xunit;

namespace BackEnd.Tests.MariaDb
{
    /// <summary>
    /// The MariaDB provider (part 082) against a running server: MARIADB_HOST, MARIADB_PORT, MARIADB_USER,
    /// MARIADB_PASSWORD and MARIADB_DATABASE give the server (localhost defaults); .ci/run starts one.
    /// </summary>
    public class MariaDbConnectionTests
    {
        /// <summary>The host's side of a connection: its settings by name, the MySQL dialect, the provider's column listing.</summary>
        private sealed class Settings : IDataConnection
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public MariaDBDataAccess Access;

            public Settings()
            {
                values["Server"] = Env("MARIADB_HOST", "localhost");
                values["Port"] = Env("MARIADB_PORT", "3306");
                values["User"] = Env("MARIADB_USER", "root");
                values["Password"] = Env("MARIADB_PASSWORD", "");
                values["Database"] = Env("MARIADB_DATABASE", "test");
                values["UseSSL"] = "false";
            }

            public string GetCatalogName() { return null; }
            public string GetSchemaName() { return null; }
            public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(values.Keys); }
            public string GetConnectionProperty(string name) { string v; return values.TryGetValue(name, out v) ? v : null; }
            public void SetConnectionProperty(string name, string value) { values[name] = value; }
            public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }
            public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[0]; }
            public TableInfo[] GetTables(string catalog, string schema, string table) { return new TableInfo[0]; }
            public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
            public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Access.GetColumns(catalog, schema, table, null); }
            public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
            public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
            public object GetDbOption(DbOptions option) { return option == DbOptions.Dialect ? "MySQL" : null; }
            public void RegisterFunction(IFunction function) { }
            public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
            public ILogger GetLogger() { return null; }
        }

        private static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        private static IResultSet Run(MariaDBDataAccess access, string sql, QueryParameterCollection parameters = null)
        {
            IDataStatement statement = access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
            return access.ExecuteQuery(statement, parameters, 0);
        }

        private static QueryParameterCollection Parameters(params object[] nameValue)
        {
            QueryParameterCollection parameters = new QueryParameterCollection();
            for (int i = 0; i < nameValue.Length; i += 2)
            {
                parameters.Add(new QueryParameter((string)nameValue[i], nameValue[i + 1]));
            }
            return parameters;
        }

        [Fact]
        public void SelectInsertUpdateDeleteOnATable()
        {
            Settings settings = new Settings();
            MariaDBDataAccess access = settings.Access = new MariaDBDataAccess(settings);
            access.Connect();
            string table = "m082_items_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Run(access, "CREATE TABLE " + table + " (id INT PRIMARY KEY AUTO_INCREMENT, name VARCHAR(40), price DECIMAL(8,2))").Close();
                try
                {
                    IResultSet inserted = Run(access, "INSERT INTO " + table + " (name, price) VALUES ('apple', 1.50), ('pear', 2.25)");
                    Assert.Equal(2, inserted.GetRowsAffected());
                    Assert.Equal(1, Run(access, "UPDATE " + table + " SET name = @name, price = @price WHERE id = @id",
                        Parameters("name", "green 'apple'", "price", 1.75m, "id", 1)).GetRowsAffected());
                    Assert.Equal(1, Run(access, "DELETE FROM " + table + " WHERE id = 2").GetRowsAffected());

                    IResultSet rows = Run(access, "SELECT id, name, price FROM " + table + " ORDER BY id");
                    List<object[]> read = new List<object[]>();
                    while (rows.Next())
                    {
                        read.Add(new[] { rows.GetValue(0), rows.GetValue(1), rows.GetValue(2) });
                    }
                    rows.Close();
                    Assert.Single(read);
                    Assert.Equal("1", Convert.ToString(read[0][0]));
                    Assert.Equal("green 'apple'", read[0][1]);
                    Assert.Equal(1.75m, Convert.ToDecimal(read[0][2]));
                }
                finally
                {
                    Run(access, "DROP TABLE " + table).Close();
                }
            }
            finally
            {
                access.Disconnect();
            }
        }

        [Fact]
        public void APreparedStatementRunsWithItsValuesSentApart()
        {
            Settings settings = new Settings();
            MariaDBDataAccess access = settings.Access = new MariaDBDataAccess(settings);
            access.Connect();
            string table = "m082_prep_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Run(access, "CREATE TABLE " + table + " (id INT PRIMARY KEY, name VARCHAR(40))").Close();
                try
                {
                    string sql = "INSERT INTO " + table + " (id, name) VALUES (?, ?)";
                    IDataStatement insert = access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
                    access.PrepareQuery(insert);
                    Assert.Equal(1, access.ExecuteQuery(insert, Parameters("id", 7, "name", "it's seven"), 0).GetRowsAffected());
                    insert.Close();

                    IDataStatement select = access.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT name FROM " + table + " WHERE id = ?"), 1));
                    access.PrepareQuery(select);
                    IResultSet rows = access.ExecuteQuery(select, Parameters("id", 7), 0);
                    Assert.True(rows.Next());
                    Assert.Equal("it's seven", rows.GetValue(0));
                    Assert.False(rows.Next());
                    rows.Close();
                    select.Close();
                }
                finally
                {
                    Run(access, "DROP TABLE " + table).Close();
                }
            }
            finally
            {
                access.Disconnect();
            }
        }

        [Fact]
        public void APreparedStatementMadeWhileAReaderIsOpenRunsOnItsOwnConnection()
        {
            Settings settings = new Settings();
            MariaDBDataAccess access = settings.Access = new MariaDBDataAccess(settings);
            access.Connect();
            string table = "m082_open_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Run(access, "CREATE TABLE " + table + " (id INT PRIMARY KEY, name VARCHAR(40))").Close();
                try
                {
                    Run(access, "INSERT INTO " + table + " (id, name) VALUES (1, 'one'), (2, 'two'), (3, 'three')").Close();
                    IResultSet open = Run(access, "SELECT id FROM " + table + " ORDER BY id");
                    Assert.True(open.Next());

                    IDataStatement select = access.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT name FROM " + table + " WHERE id = ?"), 1));
                    access.PrepareQuery(select);
                    IResultSet rows = access.ExecuteQuery(select, Parameters("id", 3), 0);
                    Assert.True(rows.Next());
                    Assert.Equal("three", rows.GetValue(0));
                    Assert.False(rows.Next());
                    rows.Close();
                    select.Close();

                    Assert.Equal("1", Convert.ToString(open.GetValue(0)));
                    Assert.True(open.Next());
                    Assert.Equal("2", Convert.ToString(open.GetValue(0)));
                    open.Close();
                }
                finally
                {
                    Run(access, "DROP TABLE " + table).Close();
                }
            }
            finally
            {
                access.Disconnect();
            }
        }

        [Fact]
        public void BatchedInsertsAreMergedAndCountedPerRow()
        {
            Settings settings = new Settings();
            MariaDBDataAccess access = settings.Access = new MariaDBDataAccess(settings);
            access.Connect();
            string table = "m082_batch_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Run(access, "CREATE TABLE " + table + " (id INT PRIMARY KEY, name VARCHAR(40))").Close();
                try
                {
                    string sql = "INSERT INTO " + table + " (id, name) VALUES (@id, @name)";
                    IDataStatement statement = access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
                    for (int i = 1; i <= 3; i++)
                    {
                        access.AddBatch(statement, SqlParser.Parse(sql), Parameters("id", i, "name", "row " + i));
                    }
                    Assert.Equal(new[] { 1, 1, 1 }, access.ExecuteBatch());

                    IResultSet count = Run(access, "SELECT COUNT(*), MAX(name) FROM " + table);
                    Assert.True(count.Next());
                    Assert.Equal("3", Convert.ToString(count.GetValue(0)));
                    Assert.Equal("row 3", count.GetValue(1));
                    count.Close();
                }
                finally
                {
                    Run(access, "DROP TABLE " + table).Close();
                }
            }
            finally
            {
                access.Disconnect();
            }
        }
    }
}
