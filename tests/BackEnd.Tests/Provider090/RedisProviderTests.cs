using System;
using System.Collections.Generic;
using App.ProviderMetadata;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider090
{
    using DataConnection = App.ProviderMetadata.DataConnection;   // 061 declares a DataConnection in the global namespace

    /// <summary>The Redis provider's connection, schema readers and query path against a local RESP server.</summary>
    public class RedisProviderTests : IDisposable
    {
        private static readonly Dictionary<string, string[]> Hashes = new Dictionary<string, string[]>
        {
            { "customer:1", new[] { "name", "Ann", "city", "Oslo" } },
            { "customer:2", new[] { "name", "Bob", "city", "Rome" } },
        };

        private readonly LocalRespServer server;

        public RedisProviderTests()
        {
            server = new LocalRespServer(Answer);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static string Answer(string[] command)
        {
            switch (command[0].ToUpperInvariant())
            {
                case "PING": return "+PONG\r\n";
                case "SELECT": return "+OK\r\n";
                case "AUTH": return "-WRONGPASS invalid username-password pair\r\n";
                case "SCAN": return LocalRespServer.Array("0", LocalRespServer.Array(new List<string>(Hashes.Keys).ToArray()));
                case "TYPE": return Hashes.ContainsKey(command[1]) ? "+hash\r\n" : "+none\r\n";
                case "HGETALL": return Hashes.ContainsKey(command[1]) ? LocalRespServer.Array(Hashes[command[1]]) : "*0\r\n";
                default: return null;
            }
        }

        private DataConnection Connect(string extra = "")
        {
            return new DataConnection("Server=localhost;Port=" + server.Port + ";TablePattern=*:*;" + extra);
        }

        private static List<string> Read(IResultSet rows)
        {
            var read = new List<string>();
            while (rows.Next())
            {
                var values = new List<string>();
                for (int i = 0; i < rows.GetColumnCount(); i++)
                    values.Add(rows.GetMetadata()[i].GetColumnName() + "=" + rows.GetValue(i));
                read.Add(string.Join(",", values));
            }
            return read;
        }

        [Fact]
        public void ListsTablesAndColumnsAndReadsTheRowsOfATable()
        {
            DataConnection connection = Connect();

            TableInfo[] tables = connection.GetTables(null, null, null);
            ColumnInfo[] columns = connection.GetColumns(null, null, "customer");
            List<string> rows = Read(connection.Query("SELECT * FROM customer", null));

            Assert.Equal(new[] { "Keys", "customer" }, Array.ConvertAll(tables, t => t.GetTableName()));
            Assert.Equal(new[] { "RedisKey", "city", "name" }, Array.ConvertAll(columns, c => c.GetColumnName()));
            Assert.Equal(new[] { "RedisKey=customer:1,city=Oslo,name=Ann", "RedisKey=customer:2,city=Rome,name=Bob" }, rows);
        }

        [Fact]
        public void AWhereOnRedisKeyReadsOnlyThatKey()
        {
            List<string> rows = Read(Connect().Query("SELECT * FROM customer WHERE RedisKey = 'customer:2'", null));

            Assert.Equal(new[] { "RedisKey=customer:2,city=Rome,name=Bob" }, rows);
            Assert.Equal("HGETALL customer:2", server.Commands[server.Commands.Count - 1]);
        }

        [Fact]
        public void AnInsertIsReadBackAndAWhereOnAFieldKeepsTheMatchingRows()
        {
            var store = new Dictionary<string, List<string>>
            {
                { "trip:1", new List<string> { "dest", "Quito", "origin", "Lima" } },
                { "trip:2", new List<string> { "dest", "Cusco", "origin", "Lima" } },
            };
            Func<string[], string> answer = command =>
            {
                lock (store)
                {
                    switch (command[0].ToUpperInvariant())
                    {
                        case "PING": return "+PONG\r\n";
                        case "SELECT": return "+OK\r\n";
                        case "SCAN": return LocalRespServer.Array("0", LocalRespServer.Array(new List<string>(store.Keys).ToArray()));
                        case "TYPE": return store.ContainsKey(command[1]) ? "+hash\r\n" : "+none\r\n";
                        case "HGETALL": return store.ContainsKey(command[1]) ? LocalRespServer.Array(store[command[1]].ToArray()) : "*0\r\n";
                        case "HMSET":
                            store[command[1]] = new List<string>(command).GetRange(2, command.Length - 2);
                            return "+OK\r\n";
                        default: return null;
                    }
                }
            };
            using (var redis = new LocalRespServer(answer))
            {
                var connection = new DataConnection("Server=localhost;Port=" + redis.Port + ";TablePattern=*:*;");

                Assert.Equal(1, connection.Query("INSERT INTO trip (RedisKey, dest, origin) VALUES ('trip:3', 'Quito', 'Tacna')", null).GetRowsAffected());
                Assert.Contains("HMSET trip:3 dest Quito origin Tacna", redis.Commands);
                // The key is chosen by RedisKey only; a condition on a field is applied to the rows read.
                Assert.Equal(new[] { "RedisKey=trip:1,dest=Quito,origin=Lima", "RedisKey=trip:3,dest=Quito,origin=Tacna" },
                    Read(connection.Query("SELECT * FROM trip WHERE dest = 'Quito'", null)));
                Assert.DoesNotContain("TYPE Quito", redis.Commands);
                Assert.Equal(new[] { "origin=Tacna" }, Read(connection.Query("SELECT origin FROM trip WHERE dest = 'Quito' ORDER BY origin DESC LIMIT 1", null)));
                Assert.Equal(new[] { "RedisKey=trip:3,dest=Quito,origin=Tacna" }, Read(connection.Query("SELECT * FROM trip WHERE RedisKey = 'trip:3'", null)));
            }
        }

        [Fact]
        public void ATablePatternWithoutATrailingStarIsRejected()
        {
            var error = Assert.Throws<RedisCommandException>(() => Connect("TablePattern=customer").GetTables(null, null, null));

            Assert.Contains("'TablePattern' is nonstandard", error.Message);
        }

        [Fact]
        public void TheServersRefusalOfThePasswordEndsTheConnect()
        {
            var error = Assert.Throws<RedisCommandException>(() => Connect("AuthScheme=Password;Password=wrong").GetTables(null, null, null));

            Assert.Contains("WRONGPASS", error.Message);
        }
    }
}
