using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using App.ProviderMetadata;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider090
{
    using DataConnection = App.ProviderMetadata.DataConnection;   // 061 declares a DataConnection in the global namespace

    /// <summary>The Redis provider's reply parser, parallel reads, deletes of members and batches against a local RESP server.</summary>
    public class RedisRepliesAndBatchesTests
    {
        private static Func<string[], string> Store(Dictionary<string, string[]> hashes, Dictionary<string, string> types = null)
        {
            return command =>
            {
                switch (command[0].ToUpperInvariant())
                {
                    case "PING": return "+PONG\r\n";
                    case "SELECT": return "+OK\r\n";
                    case "SCAN": return LocalRespServer.Array("0", LocalRespServer.Array(new List<string>(hashes.Keys).ToArray()));
                    case "TYPE": return types != null && types.ContainsKey(command[1]) ? "+" + types[command[1]] + "\r\n" : hashes.ContainsKey(command[1]) ? "+hash\r\n" : "+none\r\n";
                    case "HGETALL": return hashes.ContainsKey(command[1]) ? LocalRespServer.Array(hashes[command[1]]) : "*0\r\n";
                    case "HMSET": case "SREM": return ":1\r\n";
                    default: return null;
                }
            };
        }

        private static DataConnection Connect(LocalRespServer redis, string extra = "")
        {
            return new DataConnection("Server=localhost;Port=" + redis.Port + ";TablePattern=*:*;" + extra);
        }

        [Fact]
        public void AReplyCutRightAfterItsCarriageReturnWaitsForTheLineFeedAndAnUnknownMarkerIsAnError()
        {
            var group = new QueryGroup(0, null);
            group.AddCommand(RedisCommand.CommandKind.Del, "k");
            var parser = new ResponseParser(null);
            parser.Enqueue(new ReadBuffer(group));
            byte[] chunk = Encoding.ASCII.GetBytes(":1\r\n");   // the '\n' is a stale byte past the 3 bytes read

            parser.Feed(chunk, 0, 3);
            Assert.False(group.IsComplete());
            parser.Feed(new[] { (byte)'\n' }, 0, 1);
            Assert.True(group.IsComplete());

            foreach (string reply in new[] { "!1\r\n", "*1\r\n!1\r\n" })
            {
                var next = new ResponseParser(null);
                next.Enqueue(new ReadBuffer(group));
                byte[] bad = Encoding.ASCII.GetBytes(reply);
                Task<bool> feed = Task.Run(() => next.Feed(bad, 0, bad.Length));
                Assert.IsType<InvalidDataException>(Assert.Throws<AggregateException>(() => feed.Wait(5000)).InnerException);
            }
        }

        [Fact]
        public void AScanJobOfNamedKeysCompletes()
        {
            var keys = new ItemList<string>();
            keys.Add("settings");
            var job = new ScanJob(-1, keys, null, null, null, new RedisClusterSession(new DataConnection("Server=localhost;"), new ConnectionSettings2()));

            for (int wait = 0; wait < 100 && !job.IsComplete(); wait++) System.Threading.Thread.Sleep(50);
            Assert.True(job.IsComplete());
            job.Stop();
        }

        [Fact]
        public void ADeleteOfASetMemberSendsOnlyTheMember()
        {
            var hashes = new Dictionary<string, string[]>();
            using (var redis = new LocalRespServer(Store(hashes, new Dictionary<string, string> { { "tags", "set" } })))
            {
                Connect(redis).Query("DELETE FROM tags WHERE Value = 'red'", null);

                Assert.Contains("SREM tags red", redis.Commands);
            }
        }

        [Fact]
        public void ABatchedInsertTakesALiteralRedisKeyAndRunBatchCommandKeepsTheCallersTable()
        {
            var hashes = new Dictionary<string, string[]> { { "trip:1", new[] { "dest", "Lima" } } };
            using (var redis = new LocalRespServer(Store(hashes)))
            {
                DataConnection connection = Connect(redis);
                connection.GetTables(null, null, null);
                RedisDataAccess access = RunCommandOperation.ResolveDataAccess(connection.DataAccess());
                var parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("dest", "Quito"));
                access.AddBatch(SqlParser.Parse("INSERT INTO trip (RedisKey, dest) VALUES ('trip:7', @dest)"), parameters);

                access.ExecuteBatch();
                Assert.Null(access.GetBatchError(0));
                Assert.Contains("HMSET trip:7 dest Quito", redis.Commands);

                var table = new SqlTable("Commands#TEMP");
                connection.iX().G(table, new[] { new ColumnInfo("CommandLine", 16, 2000) });
                var line = new RowCells();
                line.Add("PING");
                connection.iX().u(table, line);
                for (int run = 0; run < 2; run++)
                {
                    var context = new OperationContext();
                    context.Set("DATAACCESS", connection.DataAccess());
                    context.Set("connection", connection);
                    context.Set("CommandTable", "Commands#TEMP");
                    new RunBatchCommandOperation().Execute(context);
                    Assert.Single(context.Rows);
                }
            }
        }
    }
}
