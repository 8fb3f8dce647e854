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
        public void EverySelectPassesTheRowFilterAndAKeyIsTakenOnlyFromAnEqualityEveryRowMeets()
        {
            var store = new SortedDictionary<string, string[]>(StringComparer.Ordinal)
            {
                { "crate:1", new[] { "dest", "Quito", "weight", "9" } },
                { "crate:2", new[] { "dest", "Lima", "weight", "10" } },
                { "crate:3", new[] { "dest", "Cusco", "weight", "2" } },
                { "crate:4", new[] { "dest", "Quito", "weight", "30" } },
            };
            var keys = new List<string>(store.Keys);
            Func<string[], string> answer = command =>
            {
                switch (command[0].ToUpperInvariant())
                {
                    case "PING": return "+PONG\r\n";
                    case "SELECT": return "+OK\r\n";
                    case "SCAN":   // pages of two keys
                        int at = int.Parse(command[1]);
                        return LocalRespServer.Array(at + 2 >= keys.Count ? "0" : (at + 2).ToString(), LocalRespServer.Array(keys.GetRange(at, 2).ToArray()));
                    case "TYPE": return store.ContainsKey(command[1]) ? "+hash\r\n" : "+none\r\n";
                    case "HGETALL": return store.ContainsKey(command[1]) ? LocalRespServer.Array(store[command[1]]) : "*0\r\n";
                    default: return null;
                }
            };
            using (var redis = new LocalRespServer(answer))
            {
                var connection = new DataConnection("Server=localhost;Port=" + redis.Port + ";TablePattern=*:*;");

                Assert.Equal(new[] { "COUNT=4" }, Read(connection.Query("SELECT COUNT(*) FROM crate", null)));
                Assert.Equal(new[] { "dest=Cusco", "dest=Lima", "dest=Quito", "dest=Quito" }, Read(connection.Query("SELECT dest FROM crate ORDER BY dest", null)));
                Assert.Equal(new[] { "RedisKey=crate:4,weight=30" }, Read(connection.Query("SELECT RedisKey, weight FROM crate ORDER BY weight OFFSET 3 ROWS", null)));
                IResultSet typed = connection.Query("SELECT weight FROM crate WHERE RedisKey = 'crate:1'", null);
                Assert.True(typed.Next());
                Assert.Equal<object>(9, typed.GetValue(0));
                Assert.Contains("nosuch", Assert.ThrowsAny<Exception>(() => connection.Query("SELECT nosuch FROM crate", null)).Message);
                Assert.Equal(new[] { "RedisKey=crate:1", "RedisKey=crate:2", "RedisKey=crate:4" },
                    Read(connection.Query("SELECT RedisKey FROM crate WHERE dest = 'Quito' OR RedisKey = 'crate:2'", null)));
                Assert.Equal(new[] { "RedisKey=crate:2" }, Read(connection.Query("SELECT RedisKey FROM crate WHERE RedisKey IN ('crate:2', 'crate:3') AND weight > 5", null)));
                Assert.Equal("HGETALL crate:3", redis.Commands[redis.Commands.Count - 1]);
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

        [Fact]
        public void TheSchemaIsReadWithoutATablePatternAndWithAPatternOfOnlyAStar()
        {
            var plain = new DataConnection("Server=localhost;Port=" + server.Port + ";");

            Assert.Equal(new[] { "RedisKey", "ValueIndex", "Value", "RedisType", "ValueScore" },
                Array.ConvertAll(plain.GetColumns(null, null, "customer"), c => c.GetColumnName()));
            Assert.Equal(new[] { "Keys", "customer" }, Array.ConvertAll(Connect("TablePattern=*").GetTables(null, null, null), t => t.GetTableName()));
        }

        [Fact]
        public void AWriteCountsTheReplyOfEveryCommandAndAWhereItCannotReadIsRefused()
        {
            Func<string[], string> answer = command =>
            {
                switch (command[0].ToUpperInvariant())
                {
                    case "PING": return "+PONG\r\n";
                    case "SELECT": return "+OK\r\n";
                    case "SCAN": return LocalRespServer.Array("0", LocalRespServer.Array("box:1", "box:2"));
                    case "TYPE": return command[1].StartsWith("list:") ? "+list\r\n" : "+hash\r\n";
                    case "HGETALL": return LocalRespServer.Array("size", "L");
                    case "HMSET": case "LSET": return "+OK\r\n";
                    case "DEL": return ":" + (command.Length - 1) + "\r\n";
                    default: return null;
                }
            };
            using (var redis = new LocalRespServer(answer))
            {
                var connection = new DataConnection("Server=localhost;Port=" + redis.Port + ";TablePattern=*:*;");

                // One HMSET and two LSETs: three replies, each an OK.
                Assert.Equal(3, connection.Query("UPDATE Keys SET Value = 'X' WHERE (RedisKey = 'box:1' OR RedisKey = 'list:1' OR RedisKey = 'list:2') AND ValueIndex = '1'", null).GetRowsAffected());
                Assert.Contains("non-value expression", Assert.Throws<RedisCommandException>(() => connection.Query("DELETE FROM box WHERE RedisKey = LOWER('BOX:1')", null)).Message);
                Assert.DoesNotContain(redis.Commands, c => c.StartsWith("DEL"));
            }
        }

        [Fact]
        public void ACommandThatOnlyHasFlushdbAsAValueIsSentAndAnswered()
        {
            Func<string[], string> answer = command =>
            {
                switch (command[0].ToUpperInvariant())
                {
                    case "PING": return "+PONG\r\n";
                    case "SELECT": return "+OK\r\n";
                    case "SET": return "+OK\r\n";
                    default: return null;
                }
            };
            using (var redis = new LocalRespServer(answer))
            {
                var access = new RedisDataAccess(new DataConnection("Server=localhost;Port=" + redis.Port + ";"));

                ItemList<object> result = access.ExecuteCommand("SET note FLUSHDB;");

                Assert.Equal(new List<object> { "OK" }, new List<object>(result));
            }
        }

        [Fact]
        public void AParallelQueryOfKeysEndsWhenItsKeyScanFails()
        {
            Func<string[], string> answer = command =>
            {
                switch (command[0].ToUpperInvariant())
                {
                    case "PING": return "+PONG\r\n";
                    case "SELECT": return "+OK\r\n";
                    // The table scan asks for 10000 keys and is answered; the key scan of the query asks for 1000 and fails.
                    case "SCAN": return command[5] == "1000" ? "-ERR scan refused\r\n" : LocalRespServer.Array("0", LocalRespServer.Array("box:1"));
                    case "TYPE": return "+hash\r\n";
                    default: return null;
                }
            };
            using (var redis = new LocalRespServer(answer))
            {
                var connection = new DataConnection("Server=localhost;Port=" + redis.Port + ";TablePattern=*:*;ParallelMode=true;");

                var query = System.Threading.Tasks.Task.Run(() => Read(connection.Query("SELECT * FROM Keys", null)));

                Assert.True(query.Wait(10000), "the query never ended");
            }
        }
    }
}
