using System;
using System.Collections.Generic;
using System.Data.CData.Square;
using System.Data.Common;
using System.Linq;
using System.Net;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using SquareConnector;
using Xunit;

namespace BackEnd.Tests.Provider097
{
    /// <summary>
    /// The Square provider's statements through its data-access chain (ProviderSetup.CreateDataAccess) against a local
    /// stand-in of the Square Connect API: the provider's requests to the service's address are sent to the local
    /// server through a WebRequest prefix. The tests share that prefix, so they run one after another (one class).
    /// </summary>
    public class SquareProviderTests : IDisposable
    {
        private static string serverAddress;
        private readonly Dictionary<string, Queue<LocalHttpServer.Reply>> answers = new Dictionary<string, Queue<LocalHttpServer.Reply>>();
        private readonly LocalHttpServer server;

        static SquareProviderTests()
        {
            WebRequest.RegisterPrefix("https://connect.squareup.com/", new ToLocalServer());
        }

        public SquareProviderTests()
        {
            server = new LocalHttpServer(request =>
            {
                lock (answers)
                {
                    Queue<LocalHttpServer.Reply> queue;
                    return answers.TryGetValue(request.Method + " " + request.PathAndQuery, out queue) && queue.Count > 0
                        ? queue.Dequeue()
                        : new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"errors\":[{\"code\":\"NOT_FOUND\",\"detail\":\"No route " + request.PathAndQuery + "\"}]}" };
                }
            });
            serverAddress = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private SquareProviderTests Answer(string methodAndPath, string json, int status = 200)
        {
            if (!answers.ContainsKey(methodAndPath))
            {
                answers[methodAndPath] = new Queue<LocalHttpServer.Reply>();
            }
            answers[methodAndPath].Enqueue(new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = json });
            return this;
        }

        private static DataConnectionImpl Connection(params string[] properties)
        {
            SettingsDictionary values = new SettingsDictionary();
            values.a("Schema", "v2");
            for (int i = 0; i < properties.Length; i += 2)
            {
                values.a(properties[i], properties[i + 1]);
            }
            DataConnectionImpl connection = new DataConnectionImpl(ConnectionConstants.s);
            connection.l(values);
            return connection;
        }

        private static IResultSet Execute(DataConnectionImpl connection, string sql)
        {
            IDataAccess chain = ProviderSetup.CreateDataAccess(connection, DataAccessOptions.EnhancedQuery);
            return chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
        }

        private static List<object[]> Rows(IResultSet result)
        {
            List<object[]> rows = new List<object[]>();
            while (result.Next())
            {
                object[] row = new object[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = result.GetValue(i);
                }
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public void SelectReadsEveryPageOfTheTable()
        {
            Answer("GET /v2/customers", "{\"customers\":[{\"id\":\"C1\",\"given_name\":\"Ann\",\"address\":{\"locality\":\"Oslo\"},\"created_at\":\"2020-01-02T03:04:05Z\"}],\"cursor\":\"K2\"}")
                .Answer("GET /v2/customers?cursor=K2", "{\"customers\":[{\"id\":\"C2\",\"given_name\":\"Bob\"}]}");

            List<object[]> rows = Rows(Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L1"), "SELECT Id, GivenName, AddressLocality, CreatedAt FROM Customers"));

            Assert.Equal(new[] { "C1", "C2" }, rows.Select(row => (string)row[0]).ToArray());
            Assert.Equal(new object[] { "C1", "Ann", "Oslo", new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc) }, rows[0]);
            Assert.Equal(new[] { "GET /v2/customers", "GET /v2/customers?cursor=K2" }, server.Requests.Select(r => r.Method + " " + r.PathAndQuery).ToArray());
            Assert.Equal("Bearer tok1", server.Requests[0].Headers["Authorization"]);
        }

        [Fact]
        public void SchemaListsTheTablesAndColumnsOfTheConnectionsApiVersion()
        {
            IDataAccess chain = ProviderSetup.CreateDataAccess(Connection(), DataAccessOptions.EnhancedQuery);

            Assert.Contains("Payments", chain.GetTables(null, null, null, null).Select(table => table.GetTableName()));
            ColumnInfo[] columns = chain.GetColumns(null, null, "Customers", null);
            Assert.Equal("Id", columns[0].GetColumnName());
            Assert.True(columns[0].GetIsKey());
            Assert.Equal("given_name", columns.Single(column => column.GetColumnName() == "GivenName").GetExtraInfo("other:OutputName"));
            Assert.Empty(ProviderSetup.CreateDataAccess(Connection("Schema", "v1"), DataAccessOptions.EnhancedQuery).GetTables(null, null, "Payments", null));
        }

        [Fact]
        public void InsertPostsTheColumnsAtTheirPathsAndKeepsTheNewRow()
        {
            Answer("POST /v2/customers", "{\"customer\":{\"id\":\"C9\",\"given_name\":\"Ann\"}}");
            DataConnectionImpl connection = Connection("OAuthAccessToken", "tok1");

            IResultSet result = Execute(connection, "INSERT INTO Customers (GivenName, Email, AddressLocality) VALUES ('Ann', 'ann@example.org', 'Oslo')");

            Assert.Equal(1, result.GetRowsAffected());
            Assert.Equal("{\"given_name\":\"Ann\",\"email_address\":\"ann@example.org\",\"address\":{\"locality\":\"Oslo\"}}", server.Requests.Single().Body);
            Assert.Equal("C9", connection.LastResult["id"]);
            Answer("POST /v2/refunds", "{\"refund\":{\"id\":\"R9\",\"status\":\"PENDING\"}}");
            Assert.Equal(1, Execute(connection, "INSERT INTO Refunds (PaymentId, RefundedMoneyAmount, RefundedMoneyCurrency) VALUES ('P1', 100, 'USD')").GetRowsAffected());
            Assert.Matches("^\\{\"idempotency_key\":\"[^\"]+\",\"payment_id\":\"P1\",\"amount_money\":\\{\"amount\":100,\"currency\":\"USD\"}}$", server.Requests.Last().Body);
            Assert.Equal("R9", connection.LastResult["id"]);
        }

        [Fact]
        public void PaymentsWithoutALocationAreReadForEachLocation()
        {
            Answer("GET /v2/locations", "{\"locations\":[{\"id\":\"L1\"},{\"id\":\"L2\"}]}")
                .Answer("GET /v2/payments?location_id=L1&begin_time=2000-01-01T00:00:00Z", "{\"payments\":[{\"id\":\"P1\",\"location_id\":\"L1\"}]}")
                .Answer("GET /v2/payments?location_id=L2&begin_time=2000-01-01T00:00:00Z", "{\"payments\":[{\"id\":\"P2\",\"location_id\":\"L2\"}]}");

            List<object[]> rows = Rows(Execute(Connection("OAuthAccessToken", "tok1"), "SELECT Id, LocationId FROM Payments"));

            Assert.Equal(new[] { "P1 L1", "P2 L2" }, rows.Select(row => row[0] + " " + row[1]).ToArray());
            Assert.Equal(3, server.Requests.Count);
            // the list answers for the last year only unless it is sent a begin_time: a plain SELECT reads from the earliest time
            Assert.Equal("/v2/payments?location_id=L2&begin_time=2000-01-01T00:00:00Z", server.Requests.Last().PathAndQuery);
        }

        [Fact]
        public void PayoutsAreReadForEachLocationOrTheConnectionsAndTheirAmountsAreNumbers()
        {
            Answer("GET /v2/locations", "{\"locations\":[{\"id\":\"L1\"},{\"id\":\"L2\"}]}")
                .Answer("GET /v2/payouts?location_id=L1&begin_time=2000-01-01T00:00:00Z", "{\"payouts\":[{\"id\":\"PO1\",\"location_id\":\"L1\",\"amount_money\":{\"amount\":900}}]}")
                .Answer("GET /v2/payouts?location_id=L2&begin_time=2000-01-01T00:00:00Z", "{\"payouts\":[{\"id\":\"PO2\",\"location_id\":\"L2\",\"amount_money\":{\"amount\":1000}}]}")
                .Answer("GET /v2/payouts?location_id=L2&begin_time=2000-01-01T00:00:00Z", "{\"payouts\":[{\"id\":\"PO2\",\"location_id\":\"L2\",\"amount_money\":{\"amount\":1000}}]}");

            List<object[]> rows = Rows(Execute(Connection("OAuthAccessToken", "tok1"), "SELECT Id, AmountMoneyAmount FROM Payouts ORDER BY AmountMoneyAmount DESC"));

            Assert.Equal(new[] { new object[] { "PO2", 1000L }, new object[] { "PO1", 900L } }, rows);
            Assert.Equal("PO2", Rows(Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L2"), "SELECT Id FROM Payouts")).Single()[0]);
        }

        [Fact]
        public void ALocationConditionBesidesAnEqualityReadsEachLocationAndAReadByKeyChecksTheRestOnTheRow()
        {
            Answer("GET /v2/locations", "{\"locations\":[{\"id\":\"L1\"},{\"id\":\"L2\"}]}")
                .Answer("GET /v2/payments?location_id=L1&begin_time=2000-01-01T00:00:00Z", "{\"payments\":[{\"id\":\"P1\",\"location_id\":\"L1\"}]}")
                .Answer("GET /v2/payments?location_id=L2&begin_time=2000-01-01T00:00:00Z", "{\"payments\":[{\"id\":\"P2\",\"location_id\":\"L2\",\"status\":\"FAILED\"},{\"id\":\"P3\",\"location_id\":\"L2\"}]}")
                .Answer("GET /v2/payments/P2", "{\"payment\":{\"id\":\"P2\",\"location_id\":\"L2\"}}")
                .Answer("GET /v2/customers/C1", "{\"customer\":{\"id\":\"C1\"}}");
            DataConnectionImpl connection = Connection("OAuthAccessToken", "tok1");

            Assert.Equal("P1 P2", string.Join(" ", Rows(Execute(connection, "SELECT Id FROM Payments WHERE LocationId = 'L1' OR Status = 'FAILED'")).Select(row => row[0])));
            Assert.Empty(Rows(Execute(connection, "SELECT Id FROM Payments WHERE LocationId = 'L1' AND Id = 'P2'")));
            Assert.Empty(Rows(Execute(connection, "SELECT Id FROM Customers WHERE Id = 'C1' AND Id = 'C2'")));
            Assert.Equal(new[] { "/v2/payments/P2", "/v2/customers/C1" }, server.Requests.Skip(3).Select(r => r.PathAndQuery).ToArray());
            Answer("GET /v2/payments?location_id=L1&begin_time=2000-01-01T00:00:00Z", "{\"payments\":[{\"id\":\"P1\",\"location_id\":\"L1\"}]}");
            Assert.Equal("P1", Rows(Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L2"), "SELECT Id FROM Payments WHERE LocationId = 'L1'")).Single()[0]);
        }

        [Fact]
        public void ALocationListIsReadOneLocationAtATime()
        {
            Answer("GET /v2/refunds?location_id=L1&begin_time=2000-01-01T00:00:00Z", "{\"refunds\":[{\"id\":\"R1\",\"location_id\":\"L1\"}]}")
                .Answer("GET /v2/refunds?location_id=L2&begin_time=2000-01-01T00:00:00Z", "{\"refunds\":[{\"id\":\"R2\",\"location_id\":\"L2\"}]}");

            List<object[]> rows = Rows(Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L1"), "SELECT Id FROM Refunds WHERE LocationId IN ('L1', 'L2')"));

            Assert.Equal(new[] { "R1", "R2" }, rows.Select(row => (string)row[0]).ToArray());
        }

        [Fact]
        public void ATeamMemberIsAtEachLocationOfItsListOrAtAllWhereTheRowsAreChecked()
        {
            for (int i = 0; i < 2; i++)
            {
                Answer("POST /v2/team-members/search", "{\"team_members\":[{\"id\":\"TM-1\",\"assigned_locations\":{\"assignment_type\":\"EXPLICIT_LOCATIONS\",\"location_ids\":[\"L1\",\"L2\"]}},"
                    + "{\"id\":\"TM-2\",\"assigned_locations\":{\"assignment_type\":\"ALL_CURRENT_AND_FUTURE_LOCATIONS\"}},{\"id\":\"TM-3\",\"assigned_locations\":{\"assignment_type\":\"EXPLICIT_LOCATIONS\",\"location_ids\":[\"L3\"]}}]}");
            }
            DataConnectionImpl connection = Connection("OAuthAccessToken", "tok1");

            Assert.Equal("TM-1 TM-2", string.Join(" ", Rows(Execute(connection, "SELECT Id FROM Teams WHERE LocationId = 'L2' OR Id = 'TM-9'")).Select(row => row[0])));
            Assert.Equal("TM-3", string.Join(" ", Rows(Execute(connection, "SELECT Id FROM Teams WHERE LocationId <> 'L1'")).Select(row => row[0])));
        }

        [Fact]
        public void TheCommandReadsAnItemByItsIdAndAnItemNotFoundIsNoRow()
        {
            Answer("GET /v2/customers/C1", "{\"customer\":{\"id\":\"C1\",\"given_name\":\"Ann\"}}");
            using (SquareConnection connection = new SquareConnection("OAuthAccessToken=tok1;Schema=v2"))
            {
                // the data connection opens behind the licence check
                connection.DataConnection.Open();
                SquareCommand command = connection.CreateCommand();
                command.CommandText = "SELECT GivenName FROM Customers WHERE Id = @id";
                command.Parameters.AddWithValue("@id", "C1");

                Assert.Equal("Ann", command.ExecuteScalar());
                command.Parameters["@id"].Value = "C2";
                Assert.Null(command.ExecuteScalar());
                Assert.Equal(new[] { "/v2/customers/C1", "/v2/customers/C2" }, server.Requests.Select(r => r.PathAndQuery).ToArray());
            }
        }

        [Fact]
        public void ADateInTheFutureIsRefusedBeforeAnyRequest()
        {
            DbException error = Assert.ThrowsAny<DbException>(() => Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L1"), "SELECT Id FROM Refunds WHERE CreatedAt < '2999-01-01'"));

            Assert.Contains("query a date in the future", error.Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void AReadOnlyTableRefusesAnInsert()
        {
            DbException error = Assert.ThrowsAny<DbException>(() => Execute(Connection("OAuthAccessToken", "tok1"), "INSERT INTO BankAccounts (Id) VALUES ('B1')"));

            Assert.Contains("BankAccounts does not support INSERT", error.Message);
        }

        [Fact]
        public void WithoutAnAccessTokenNoRequestIsSent()
        {
            DbException error = Assert.ThrowsAny<DbException>(() => Execute(Connection(), "SELECT Id FROM Customers"));

            Assert.Contains("You must provide the OAuth access token", error.Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void CaptureTransactionPostsToTheLocationsTransaction()
        {
            Answer("POST /v2/locations/L1/transactions/T1/capture", "{}");

            List<object[]> rows = Rows(Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L1"), "EXEC CaptureTransaction @TransactionId = 'T1'"));

            Assert.Equal(true, rows.Single()[0]);
        }

        [Fact]
        public void ChargeAndCreateOrderPostUnderTheLocationsAddress()
        {
            Answer("POST /v2/locations/L1/transactions", "{\"transaction\":{\"id\":\"T7\"}}")
                .Answer("POST /v2/locations/L1/orders", "{\"order\":{\"id\":\"O7\"}}");
            DataConnectionImpl connection = Connection("OAuthAccessToken", "tok1", "LocationId", "L1");

            Assert.Single(Rows(Execute(connection, "EXEC Charge @AmountMoney = '100', @AmountMoneyCurrency = 'USD', @CardNonce = 'n1'")));
            Assert.Single(Rows(Execute(connection, "EXEC CreateOrder @ReferenceId = 'ref1'")));
            Assert.Equal(new[] { "POST /v2/locations/L1/transactions", "POST /v2/locations/L1/orders" }, server.Requests.Select(r => r.Method + " " + r.PathAndQuery).ToArray());
        }

        [Fact]
        public void RemoveFeeFromItemSendsADelete()
        {
            Answer("DELETE /v1/L1/items/I1/fees/F1", "{}");

            Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L1", "Schema", "v1"), "EXEC RemoveFeeFromItem @ItemId = 'I1', @FeeId = 'F1'");

            Assert.Equal("DELETE /v1/L1/items/I1/fees/F1", server.Requests.Single().Method + " " + server.Requests.Single().PathAndQuery);
        }

        [Fact]
        public void ThePublicConnectionDoesNotOpenWithoutALicence()
        {
            using (SquareConnection connection = new SquareConnection("OAuthAccessToken=tok1;Schema=v2;RTK=ABC"))
            {
                DbException error = Assert.ThrowsAny<DbException>(() => connection.Open());

                Assert.Contains("licence could not be validated", error.Message);
                Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void AReadAppliesWhatTheServiceDoesNotTakeToTheRowsOfEveryPage()
        {
            Answer("GET /v2/customers", "{\"customers\":[{\"id\":\"C1\",\"given_name\":\"Ann\"},{\"id\":\"C2\",\"given_name\":\"Bob\"}],\"cursor\":\"K2\"}")
                .Answer("GET /v2/customers?cursor=K2", "{\"customers\":[{\"id\":\"C3\",\"given_name\":\"Cid\"}]}")
                .Answer("GET /v2/customers", "{\"customers\":[{\"id\":\"C1\",\"given_name\":\"Ann\"},{\"id\":\"C2\",\"given_name\":\"Bob\"}],\"cursor\":\"K2\"}")
                .Answer("GET /v2/customers?cursor=K2", "{\"customers\":[{\"id\":\"C3\",\"given_name\":\"Cid\"}]}")
                .Answer("GET /v2/payments/P2", "{\"payment\":{\"id\":\"P2\"}}")
                .Answer("GET /v2/payments?begin_time=2026-11-01T10:00:00Z&end_time=2026-11-03T10:00:00Z&location_id=L1", "{\"payments\":[{\"id\":\"P1\",\"created_at\":\"2026-11-01T10:00:00Z\"},{\"id\":\"P2\",\"created_at\":\"2026-11-02T10:00:00Z\"},{\"id\":\"P3\",\"created_at\":\"2026-11-02T11:00:00Z\"}]}")
                .Answer("POST /v2/orders/batch-retrieve", "{\"orders\":[{\"id\":\"ORD-3\",\"location_id\":\"L2\"}]}")
                .Answer("POST /v2/team-members/search", "{\"team_members\":[{\"id\":\"TM-1\"},{\"id\":\"TM-2\"}],\"cursor\":\"T2\"}")
                .Answer("POST /v2/team-members/search", "{\"team_members\":[{\"id\":\"TM-3\"}]}");
            DataConnectionImpl connection = Connection("OAuthAccessToken", "tok1");

            List<object[]> rows = Rows(Execute(connection, "SELECT GivenName AS N, Id FROM Customers ORDER BY N DESC LIMIT 1 OFFSET 1"));
            Assert.Equal("Bob C2", string.Join(" | ", rows.Select(row => row[0] + " " + row[1])));
            Assert.Equal(2, Rows(Execute(connection, "SELECT COUNT(*) FROM Customers WHERE GivenName <> 'Bob'")).Single()[0]);
            Assert.Equal("P2", Rows(Execute(connection, "SELECT Id FROM Payments WHERE Id = 'P2'")).Single()[0]);
            Assert.Equal("P2", Rows(Execute(Connection("OAuthAccessToken", "tok1", "LocationId", "L1"), "SELECT Id FROM Payments WHERE CreatedAt = '2026-11-02T10:00Z'")).Single()[0]);
            Assert.Equal("ORD-3", Rows(Execute(connection, "SELECT Id FROM Orders WHERE Id = 'ORD-3'")).Single()[0]);
            Assert.Equal("TM-1 TM-2 TM-3", string.Join(" ", Rows(Execute(connection, "SELECT Id FROM Teams")).Select(row => row[0])));
            Assert.Contains("\"cursor\":\"T2\"", server.Requests.Last().Body);
        }

        [Fact]
        public void AWriteChangesOnlyTheRowsItsWholeWhereNames()
        {
            for (int i = 0; i < 3; i++)
            {
                Answer("GET /v2/customers", "{\"customers\":[{\"id\":\"C1\",\"given_name\":\"Ann\"},{\"id\":\"C2\",\"given_name\":\"Bob\"}],\"cursor\":\"K2\"}")
                    .Answer("GET /v2/customers?cursor=K2", "{\"customers\":[{\"id\":\"C3\",\"given_name\":\"Cid\"}]}");
            }
            Answer("DELETE /v2/customers/C1", "{}").Answer("DELETE /v2/customers/C3", "{}").Answer("DELETE /v2/customers/C2", "{}")
                .Answer("PUT /v2/customers/C2", "{\"customer\":{\"id\":\"C2\",\"family_name\":\"Z\"}}")
                .Answer("GET /v2/catalog/list?types=ITEM", "{\"objects\":[{\"id\":\"I1\",\"item_data\":{\"name\":\"Arnott\"}},{\"id\":\"I2\",\"item_data\":{\"name\":\"Tim Tam\"}}]}")
                .Answer("GET /v2/catalog/object/I2", "{\"object\":{\"type\":\"ITEM\",\"id\":\"I2\",\"version\":7,\"item_data\":{\"name\":\"Tim Tam\",\"description\":\"Biscuit\"}}}")
                .Answer("POST /v2/catalog/object?id=I2", "{\"catalog_object\":{\"id\":\"I2\"}}");
            DataConnectionImpl connection = Connection("OAuthAccessToken", "tok1");

            Assert.Equal(0, Execute(connection, "UPDATE Customers SET FamilyName = 'Z' WHERE Id = 'C1' AND GivenName = 'Nobody'").GetRowsAffected());
            Assert.Equal(2, Execute(connection, "DELETE FROM Customers WHERE Id = 'C1' OR Id = 'C3'").GetRowsAffected());
            Assert.Equal(1, Execute(connection, "DELETE FROM Customers WHERE Id IN ('C2', 'C9')").GetRowsAffected());
            Assert.Equal(1, Execute(connection, "UPDATE Customers SET FamilyName = 'Z' WHERE Id = 'C2'").GetRowsAffected());
            Assert.Equal(1, Execute(connection, "UPDATE CatalogItems SET Name = 'Tim Tam Dark' WHERE Name = 'Tim Tam'").GetRowsAffected());
            Assert.Contains("\"id\":\"I2\",\"version\":7,\"item_data\":{\"name\":\"Tim Tam Dark\",\"description\":\"Biscuit\"}", server.Requests.Last().Body);
            Assert.Equal(new[] { "DELETE /v2/customers/C1", "DELETE /v2/customers/C3", "DELETE /v2/customers/C2", "PUT /v2/customers/C2" },
                server.Requests.Where(r => r.Method != "GET" && r.Method != "POST").Select(r => r.Method + " " + r.PathAndQuery).ToArray());
        }

        /// <summary>Sends the provider's requests to the service's address to the local server.</summary>
        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(serverAddress + uri.PathAndQuery.TrimStart('/')));
            }
        }
    }
}
