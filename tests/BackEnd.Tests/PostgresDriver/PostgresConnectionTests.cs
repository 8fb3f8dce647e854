using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using PostgresDriver;
using Xunit;

namespace BackEnd.Tests.PostgresDriver
{
    /// <summary>
    /// The PostgreSQL driver (part 086) against a running server: PGHOST, PGPORT, PGUSER, PGPASSWORD and
    /// PGDATABASE give the server (localhost defaults); .ci/run starts one.
    /// </summary>
    public class PostgresConnectionTests
    {
        private static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        private static PostgresConnection Open(string more = "")
        {
            string settings = string.Format("server={0};port={1};user={2};password={3};database={4}",
                Env("PGHOST", "localhost"), Env("PGPORT", "5432"), Env("PGUSER", "postgres"), Env("PGPASSWORD", ""), Env("PGDATABASE", "postgres")) + more;
            PostgresConnection connection = new PostgresConnection(null, ConnectionHandle.Parse(settings, null), PostgresConnection.KindPrimary);
            connection.ResetState();
            return connection;
        }

        private static List<object[]> Rows(PostgresConnection connection, string sql, params int[] types)
        {
            IResultSet rs = connection.ExecuteQuery(sql);
            List<object[]> rows = new List<object[]>();
            while (rs.Next())
            {
                object[] row = new object[types.Length];
                for (int i = 0; i < types.Length; i++)
                {
                    row[i] = rs.GetValue(i, types[i]);
                }
                rows.Add(row);
            }
            rs.Close();
            return rows;
        }

        private static int Affected(PostgresConnection connection, string sql)
        {
            IResultSet rs = connection.ExecuteQuery(sql);
            int n = rs.GetRowsAffected();
            rs.Close();
            return n;
        }

        [Fact]
        public void SelectInsertUpdateDeleteOnATable()
        {
            PostgresConnection connection = Open();
            try
            {
                string table = "pg086_items_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Affected(connection, "CREATE TABLE " + table + " (id int PRIMARY KEY, name text, price numeric(8,2))");
                try
                {
                    Assert.Equal(2, Affected(connection, "INSERT INTO " + table + " VALUES (1, 'apple', 1.50), (2, 'pear', 2.25)"));
                    Assert.Equal(1, Affected(connection, "UPDATE " + table + " SET name = 'green apple', price = 1.75 WHERE id = 1"));
                    Assert.Equal(1, Affected(connection, "DELETE FROM " + table + " WHERE id = 2"));

                    List<object[]> rows = Rows(connection, "SELECT id, name, price FROM " + table + " ORDER BY id", 11, 16, 7);
                    Assert.Single(rows);
                    Assert.Equal(1, rows[0][0]);
                    Assert.Equal("green apple", rows[0][1]);
                    Assert.Equal(1.75m, rows[0][2]);
                }
                finally
                {
                    Affected(connection, "DROP TABLE " + table);
                }
            }
            finally
            {
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void TheCatalogGivesATablesColumnsAndPrimaryKey()
        {
            PostgresConnection connection = Open();
            try
            {
                string table = "pg086_o'cat_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Affected(connection, "CREATE TABLE \"" + table + "\" (id int PRIMARY KEY, name text)");
                try
                {
                    ColumnInfo[] columns = connection.GetColumns("public", table);
                    Assert.Equal(new[] { "id", "name" }, Array.ConvertAll(columns, c => c.GetColumnName()));
                    Assert.True(columns[0].GetIsKey());
                    PrimaryKeyInfo[] keys = connection.GetPrimaryKeys("public", table);
                    Assert.Single(keys);
                }
                finally
                {
                    Affected(connection, "DROP TABLE \"" + table + "\"");
                }
            }
            finally
            {
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void AParameterizedQueryRunsOverTheExtendedProtocol()
        {
            PostgresConnection connection = Open();
            try
            {
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("a", 11, 40));
                parameters.Add(new QueryParameter("b", 16, "it's"));
                // Key information asks for the statement described: Parse, Bind, Describe, Execute, Sync.
                IResultSet rs = connection.CreateStatement(connection, DataStatementContext.Empty.Clone(),
                    "SELECT $1::int + 2, $2::text || ' here'", parameters, FetchOptions.KeyInfo, false);
                Assert.True(rs.Next());
                Assert.Equal(42, rs.GetValue(0, 11));
                Assert.Equal("it's here", rs.GetValue(1, 16));
                Assert.False(rs.Next());
                rs.Close();
            }
            finally
            {
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void ALongResultIsReadWholeAcrossItsThousandRowPauses()
        {
            PostgresConnection connection = Open();
            try
            {
                List<object[]> rows = Rows(connection, "SELECT g FROM generate_series(1, 2500) g", 11);
                Assert.Equal(2500, rows.Count);
                for (int i = 0; i < rows.Count; i++)
                {
                    Assert.Equal(i + 1, rows[i][0]);
                }
                // The connection is free again afterwards.
                Assert.Equal(7, Rows(connection, "SELECT 3 + 4", 11)[0][0]);
            }
            finally
            {
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void WithAFetchSizeInATransactionAPortalIsReadInPortions()
        {
            PostgresConnection connection = Open(";FetchSize=100");
            try
            {
                connection.BeginTransaction();
                Assert.True(connection.UsesFetchSize());
                // A forward-only read: Execute of a named portal for 100 rows, resumed after each PortalSuspended.
                IResultSet rs = connection.CreateStatement(connection, DataStatementContext.Empty.Clone(), "SELECT g FROM generate_series(1, 250) g", null, 0, true);
                int n = 0;
                while (rs.Next())
                {
                    Assert.Equal(++n, rs.GetValue(0, 11));
                }
                rs.Close();
                Assert.Equal(250, n);
                connection.CommitTransaction();
            }
            finally
            {
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void AServerErrorIsThrownWithItsSqlState()
        {
            PostgresConnection connection = Open();
            try
            {
                Exception e = Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("SELECT * FROM pg086_no_such_table"));
                Assert.Contains("42P01", e.Message);
                // The session goes on after the error.
                Assert.Equal(7, Rows(connection, "SELECT 3 + 4", 11)[0][0]);
            }
            finally
            {
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void ACompositeForeignKeyPairsColumnsOfDifferentDigitCounts()
        {
            PostgresConnection connection = Open();
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            string pk = "pg086_pk_" + suffix, fk = "pg086_fk_" + suffix;
            try
            {
                Affected(connection, "CREATE TABLE " + pk + " (a int, b int, PRIMARY KEY (a, b))");
                // y is column 2 and x column 10: the key is (10, 2) against (1, 2).
                Affected(connection, "CREATE TABLE " + fk + " (id int, y int, c3 int, c4 int, c5 int, c6 int, c7 int, c8 int, c9 int, x int, " +
                    "FOREIGN KEY (x, y) REFERENCES " + pk + " (a, b))");
                ForeignKeyInfo[] keys = connection.GetForeignKeys("public", fk, true);
                Array.Sort(keys, (l, r) => l.GetKeySeq().CompareTo(r.GetKeySeq()));
                Assert.Equal(new[] { "1 x a", "2 y b" }, Array.ConvertAll(keys, k => k.GetKeySeq() + " " + k.GetFkColumnName() + " " + k.GetPkColumnName()));
            }
            finally
            {
                Affected(connection, "DROP TABLE IF EXISTS " + fk + ", " + pk);
                connection.Disconnect(true);
            }
        }

        [Fact]
        public void SquareGivesTheSquareOfItsArgument()
        {
            PostgresConnection connection = Open();
            try
            {
                string sql = SqlFunctionMapper.CreateBuilder(false).Build(SqlParser.Parse("SELECT SQUARE(3) AS s", new PostgresDialect()).GetStatement());
                Assert.Equal(9.0, Convert.ToDouble(Rows(connection, sql, 8)[0][0]));
            }
            finally
            {
                connection.Disconnect(true);
            }
        }
    }
}
