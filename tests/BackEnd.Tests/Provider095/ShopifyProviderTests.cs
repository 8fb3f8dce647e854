using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using ShopifyConnector;
using Xunit;

namespace BackEnd.Tests.Provider095
{
    /// <summary>
    /// The Shopify provider's statements through its data-access chain (DataAccessFactory.CreateDataAccess) against a
    /// local server that answers as the Shopify Admin API would, with the provider's ShopUrl pointed at it. The table
    /// scripts the provider reads from its Location folder are written by the tests (none ships with the part).
    /// </summary>
    public class ShopifyProviderTests : IDisposable
    {
        private const string Script = "<api:script xmlns:api=\"urn:test:api\" xmlns:xs=\"urn:test:xs\" xmlns:other=\"urn:test:other\">{0}</api:script>";

        private readonly Dictionary<string, Queue<string>> answers = new Dictionary<string, Queue<string>>();
        private readonly LocalHttpServer server;
        private readonly string location = Path.Combine(Path.GetTempPath(), "shopify095-" + Guid.NewGuid().ToString("N"));

        public ShopifyProviderTests()
        {
            server = new LocalHttpServer(request =>
            {
                lock (answers)
                {
                    Queue<string> queue;
                    string reply = answers.TryGetValue(request.Method + " " + request.PathAndQuery, out queue) && queue.Count > 0 ? queue.Dequeue() : "404 {\"errors\":\"Not Found\"}";
                    return new LocalHttpServer.Reply { Status = int.Parse(reply.Substring(0, 3)), ContentType = "application/json", Body = reply.Substring(4) };
                }
            });
            Directory.CreateDirectory(location);
            Table("Customers", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" readonly=\"true\" other:filterable=\"true\" other:internalName=\"id\"/>"
                + "<attr name=\"Email\" xs:type=\"string\" other:internalName=\"email\"/><attr name=\"FirstName\" xs:type=\"string\" other:internalName=\"first_name\"/>",
                "/json/customers", "<api:set attr=\"insertRoot\" value=\"/json/customer/\"/><api:set attr=\"insertReturnedId\" value=\"customer_id\"/>");
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(location, true);
        }

        private void Table(string name, string columns, string repeatPath, string inputs = "", string info = "")
        {
            File.WriteAllText(Path.Combine(location, name + ".rsd"), string.Format(Script, "<api:info title=\"" + name + "\" " + info + ">" + columns
                + "</api:info><api:set attr=\"repeatElementXPath\" value=\"" + repeatPath + "\"/>" + inputs));
        }

        private void Answer(string methodAndPath, int status, string json)
        {
            lock (answers)
            {
                if (!answers.ContainsKey(methodAndPath))
                    answers[methodAndPath] = new Queue<string>();
                answers[methodAndPath].Enqueue(status + " " + json);
            }
        }

        private ConnectionInfo Connect(string extra = "")
        {
            return new ConnectionInfo("ShopUrl=" + server.BaseUrl + ";AuthScheme=AccessToken;AccessToken=shpat_test;Location=" + location + ";" + extra);
        }

        private static List<string> Read(ConnectionInfo connection, string sql)
        {
            IResultSet rows = new ShopifyStatement(connection, sql).Execute(new QueryParameterCollection());
            var read = new List<string>();
            while (rows.Next())
                read.Add(string.Join(",", Enumerable.Range(0, rows.GetColumnCount()).Select(i => rows.GetMetadata()[i].GetColumnName() + "=" + rows.GetValue(i))));
            return read;
        }

        private List<string> Paths()
        {
            lock (server.Requests)
                return server.Requests.Select(r => r.Method + " " + r.PathAndQuery).ToList();
        }

        [Fact]
        public void QueryReadsTheCustomersOfTheRestApi()
        {
            Answer("GET /admin/api/2021-10/customers.json?limit=250&since_id=0", 200,
                "{\"customers\":[{\"id\":207119551,\"email\":\"bob@example.com\",\"first_name\":\"Bob\"},{\"id\":207119552,\"email\":\"ann@example.com\",\"first_name\":\"Ann\"}]}");

            var rows = Read(Connect(), "SELECT Id, Email, FirstName FROM Customers");

            Assert.Equal(new[] { "Id=207119551,Email=bob@example.com,FirstName=Bob", "Id=207119552,Email=ann@example.com,FirstName=Ann" }, rows);
            Assert.Equal("shpat_test", server.Requests.Single().Headers["X-Shopify-Access-Token"]);
        }

        [Fact]
        public void SchemaListsTheScriptedAndTheCustomFieldTables()
        {
            File.WriteAllText(Path.Combine(location, "ProductsInternal.rsd"), string.Format(Script, "<api:info title=\"Products\"><attr name=\"Id\" xs:type=\"long\" key=\"true\"/></api:info>"));
            ConnectionInfo connection = Connect("IncludeCustomFields=true");

            Assert.Equal(new[] { "Products", "ProductVariants", "Customers" }, connection.GetTables(null, null, null).Select(t => t.GetTableName()));
            Assert.Equal("products/{id}/metafields.json", connection.GetTables(null, null, "Products")[0].GetExtraInfo("other:mfUrl"));
            Assert.Equal(new[] { "Id:String:True", "Email:String:False", "FirstName:String:False" },
                connection.GetColumns(null, null, "Customers").Select(c => c.GetColumnName() + ":" + c.GetDataTypeName() + ":" + c.GetIsKey()));
        }

        [Fact]
        public void FullPageAsksForTheRowsAfterItsLastId()
        {
            Answer("GET /admin/api/2021-10/customers.json?limit=250&since_id=0", 200,
                "{\"customers\":[" + string.Join(",", Enumerable.Range(1, 250).Select(i => "{\"id\":" + i + "}")) + "]}");
            Answer("GET /admin/api/2021-10/customers.json?limit=250&since_id=250", 200, "{\"customers\":[{\"id\":251}]}");

            Assert.Equal(251, Read(Connect(), "SELECT Id FROM Customers").Count);
            Assert.Equal(2, server.Requests.Count);
        }

        [Fact]
        public void InsertPostsTheCustomerAndGivesItsId()
        {
            Answer("POST /admin/api/2021-10/customers.json", 201, "{\"customer\":{\"id\":42,\"email\":\"eve@example.com\"}}");

            IResultSet result = new ShopifyStatement(Connect(), "INSERT INTO Customers (Email, FirstName) VALUES ('eve@example.com', 'Eve')").Execute(new QueryParameterCollection());

            Assert.Equal(1, result.GetRowsAffected());
            Assert.True(result.Next());
            Assert.Equal("42", result.GetValue(0));
            Assert.Equal("{\"customer\":{\"email\":\"eve@example.com\",\"first_name\":\"Eve\"}}", server.Requests.Single().Body);
        }

        [Fact]
        public void RefusedInsertReportsTheServicesValidationErrors()
        {
            Answer("POST /admin/api/2021-10/customers.json", 422, "{\"errors\":{\"email\":[\"has already been taken\"]}}");

            var error = Assert.ThrowsAny<Exception>(() => new ShopifyStatement(Connect(), "INSERT INTO Customers (Email) VALUES ('eve@example.com')").Execute(new QueryParameterCollection()));

            Assert.Equal("Validation failed : email => has already been taken", error.Message);
        }

        [Fact]
        public void UpdateSendsTheNullAndEmptyValuesItSets()
        {
            Table("Customers", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" readonly=\"true\" other:internalName=\"id\"/><attr name=\"Email\" xs:type=\"string\" other:internalName=\"email\"/>"
                + "<attr name=\"FirstName\" xs:type=\"string\" other:internalName=\"first_name\"/>", "/json/customers", "<api:set attr=\"repeatElementXPathSingle\" value=\"/json/customer\"/><api:set attr=\"insertRoot\" value=\"/json/customer/\"/>");
            Answer("PUT /admin/api/2021-10/customers/7.json", 200, "{\"customer\":{\"id\":7}}");

            Assert.Equal(1, new ShopifyStatement(Connect(), "UPDATE Customers SET Email = NULL, FirstName = '' WHERE Id = '7'").Execute(new QueryParameterCollection()).GetRowsAffected());

            Assert.Equal("{\"customer\":{\"email\":null,\"first_name\":\"\"}}", server.Requests.Single().Body);
        }

        [Fact]
        public void ChildTableIsReadForEachRowOfItsParent()
        {
            Table("Orders", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/>", "/json/orders");
            Table("OrderTransactions", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/>"
                + "<attr name=\"OrderId\" xs:type=\"string\" other:filterable=\"true\" other:filterName=\"order_id\" other:internalName=\"order_id\"/>", "/json/transactions");
            Answer("GET /admin/api/2021-10/orders.json?status=any&limit=250&since_id=0", 200, "{\"orders\":[{\"id\":1},{\"id\":2}]}");
            Answer("GET /admin/api/2021-10/orders/1/transactions.json?limit=250&since_id=0", 200, "{\"transactions\":[{\"id\":10,\"order_id\":1}]}");
            Answer("GET /admin/api/2021-10/orders/2/transactions.json?limit=250&since_id=0", 200, "{\"transactions\":[{\"id\":20,\"order_id\":2},{\"id\":21,\"order_id\":2}]}");

            Assert.Equal(new[] { "Id=10,OrderId=1", "Id=20,OrderId=2", "Id=21,OrderId=2" }, Read(Connect(), "SELECT Id, OrderId FROM OrderTransactions"));
        }

        [Fact]
        public void GraphQlQueryFollowsTheCursorsAndSortsByTheFirstOrderColumn()
        {
            Table("Orders", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:relativePath=\"id\"/>"
                + "<attr name=\"Name\" xs:type=\"string\" other:relativePath=\"name\" other:orderBy=\"NAME\" other:orderByArgumentType=\"OrderSortKeys\"/>",
                "/json/data/orders/edges/node", "", "other:possiblePaths=\"{'path':'orders/edges/node'}\" other:paginationObjects=\"{'orders':{'isConnection':'true'}}\" other:pageSizes=\"2\"");
            string page = "{{\"data\":{{\"orders\":{{\"edges\":[{0}],\"pageInfo\":{{\"hasNextPage\":{1}}}}}}},\"extensions\":{{\"cost\":{{\"requestedQueryCost\":10,\"throttleStatus\":{{\"currentlyAvailable\":990,\"restoreRate\":50}}}}}}}}";
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "{\"cursor\":\"c1\",\"node\":{\"id\":\"gid://1\",\"name\":\"#1001\"}},{\"cursor\":\"c2\",\"node\":{\"id\":\"gid://2\",\"name\":\"#1002\"}}", "true"));
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "{\"cursor\":\"c3\",\"node\":{\"id\":\"gid://3\",\"name\":\"#1003\"}}", "false"));

            var rows = Read(Connect("Schema=GRAPHQL"), "SELECT Id, Name FROM Orders ORDER BY Name DESC");

            Assert.Equal(new[] { "Id=gid://1,Name=#1001", "Id=gid://2,Name=#1002", "Id=gid://3,Name=#1003" }, rows);
            Assert.Matches("\"first\":2[,}]", server.Requests[0].Body);
            Assert.Contains("\"sortKey\":\"NAME\"", server.Requests[0].Body);
            Assert.Contains("\"reverse\":true", server.Requests[0].Body);
            Assert.Contains("\"after\":\"c2\"", server.Requests[1].Body);
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "{\"cursor\":\"c3\",\"node\":{\"id\":\"gid://3\",\"name\":\"#1003\"}},{\"cursor\":\"c1\",\"node\":{\"id\":\"gid://1\",\"name\":\"#1001\"}}", "false"));
            Assert.Equal(new[] { "Name=#1001", "Name=#1003" }, Read(Connect("Schema=GRAPHQL"), "SELECT Name AS N FROM Orders ORDER BY N"));
        }

        [Fact]
        public void GraphQlChildTableFollowsThePagesOfEachParentsChildren()
        {
            Table("OrderLineItems", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:relativePath=\"id\"/><attr name=\"OrderId\" xs:type=\"string\" other:depth=\"1\" other:relativePath=\"id\"/>",
                "/json/data/orders/edges/node/lineItems/edges/node", "", "other:possiblePaths=\"{'path':'orders/edges/node/lineItems/edges/node'}\" other:paginationObjects=\"{'orders':{'isConnection':'true'},'lineItems':{'isConnection':'true'}}\" other:pageSizes=\"2,2\"");
            string page = "{{\"data\":{{\"orders\":{{\"edges\":[{{\"cursor\":\"{0}\",\"node\":{{\"id\":\"{0}\",\"lineItems\":{{\"edges\":[{1}],\"pageInfo\":{{\"hasNextPage\":{2}}}}}}}}}],\"pageInfo\":{{\"hasNextPage\":{3}}}}}}}}}";
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "o1", "{\"cursor\":\"l1\",\"node\":{\"id\":\"l1\"}},{\"cursor\":\"l2\",\"node\":{\"id\":\"l2\"}}", "true", "true"));
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "o1", "{\"cursor\":\"l3\",\"node\":{\"id\":\"l3\"}}", "false", "true"));
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "o2", "", "false", "true"));
            Answer("POST /admin/api/2021-10/graphql.json", 200, string.Format(page, "o3", "{\"cursor\":\"l4\",\"node\":{\"id\":\"l4\"}}", "false", "false"));

            Assert.Equal(new[] { "Id=l1,OrderId=o1", "Id=l2,OrderId=o1", "Id=l3,OrderId=o1", "Id=l4,OrderId=o3" }, Read(Connect("Schema=GRAPHQL"), "SELECT Id, OrderId FROM OrderLineItems"));
            Assert.Contains("\"variables\":{\"first\":1,\"after_2\":\"l2\",\"first_2\":2}", server.Requests[1].Body);
            Assert.Contains("\"variables\":{\"after\":\"o2\",\"first\":1,\"first_2\":2}", server.Requests[3].Body);
        }

        [Fact]
        public void GraphQlErrorOfTheServiceIsRaised()
        {
            Table("Orders", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:relativePath=\"id\"/>", "/json/data/orders/edges/node", "",
                "other:possiblePaths=\"{'path':'orders/edges/node'}\" other:paginationObjects=\"{'orders':{'isConnection':'true'}}\" other:pageSizes=\"50\"");
            Answer("POST /admin/api/2021-10/graphql.json", 200, "{\"errors\":[{\"message\":\"Throttled\",\"extensions\":{\"code\":\"THROTTLED\"}}]}");
            Answer("POST /admin/api/2021-10/graphql.json", 401, "{\"errors\":\"[API] Invalid API key or access token\"}");

            var error = Assert.ThrowsAny<Exception>(() => Read(Connect("Schema=GRAPHQL"), "SELECT Id FROM Orders"));

            Assert.Equal("Throttled", error.Message);
            Assert.Equal("[API] Invalid API key or access token", Assert.ThrowsAny<Exception>(() => Read(Connect("Schema=GRAPHQL"), "SELECT Id FROM Orders")).Message);
        }

        [Fact]
        public void ReadOrDeleteWithoutTheKeysOfItsEndpointsAndRefusedTokenAreClearErrors()
        {
            Table("Redirects", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/><attr name=\"Path\" xs:type=\"string\" other:internalName=\"path\"/>", "/json/redirects");
            Table("FulfillmentEvents", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/>"
                + "<attr name=\"OrderId\" xs:type=\"string\" other:filterable=\"true\" other:filterName=\"orderid\" other:internalName=\"order_id\"/>", "/json/fulfillment_events");
            Answer("GET /admin/api/2021-10/customers.json?limit=250&since_id=0", 401, "{\"errors\":\"[API] Invalid API key or access token (unrecognized login or wrong password)\"}");

            var delete = Assert.ThrowsAny<Exception>(() => new ShopifyStatement(Connect(), "DELETE FROM Redirects WHERE Path = '/kissen'").Execute(new QueryParameterCollection()));
            var read = Assert.ThrowsAny<Exception>(() => Read(Connect(), "SELECT Id FROM FulfillmentEvents WHERE OrderId = '1'"));
            var refused = Assert.ThrowsAny<Exception>(() => Read(Connect(), "SELECT Id FROM Customers"));

            Assert.Contains("redirects/{id}.json", delete.Message);
            Assert.Contains("endpoints of the table [FulfillmentEvents] (orders/{orderid}/fulfillments/{fulfillmentid}/events.json", read.Message);
            Assert.Contains("401", refused.Message);
            Assert.Contains("Invalid API key or access token", refused.Message);
            Assert.Equal(new[] { "GET /admin/api/2021-10/customers.json?limit=250&since_id=0" }, Paths());
        }

        [Fact]
        public void QueryAppliesItsWholeStatementToTheRowsInTheirTypes()
        {
            Table("Customers", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:filterable=\"true\" other:internalName=\"id\"/><attr name=\"Email\" xs:type=\"string\" other:internalName=\"email\"/>"
                + "<attr name=\"Orders\" xs:type=\"int\" other:internalName=\"orders_count\"/><attr name=\"Since\" xs:type=\"datetime\" other:internalName=\"created_at\"/>"
                + "<attr name=\"Verified\" xs:type=\"boolean\" other:internalName=\"verified_email\"/>", "/json/customers");
            string[] sql = { "SELECT * FROM Customers WHERE Email = 'al_x@example.com'", "SELECT Id AS CustomerId FROM Customers ORDER BY Orders DESC LIMIT 2", "SELECT COUNT(*) FROM Customers",
                "SELECT COUNT(*) FROM Customers WHERE Since > '2021-01-15'", "SELECT Id FROM Customers WHERE Email LIKE 'al_x%' OR Verified IS NULL ORDER BY 1",
                "SELECT Id FROM Customers WHERE Id IN ('2', '3') AND NOT Orders = 100", "SELECT Id FROM Customers WHERE Id > '1' ORDER BY Since OFFSET 1" };
            for (int i = 0; i < sql.Length + 2; i++)
                Answer("GET /admin/api/2021-10/customers.json?limit=250&since_id=0", 200, "{\"customers\":[{\"id\":3,\"email\":\"cy@example.com\",\"orders_count\":42,\"created_at\":\"2021-03-01T10:00:00Z\",\"verified_email\":true},"
                    + "{\"id\":1,\"email\":\"al_x@example.com\",\"orders_count\":7,\"created_at\":\"2021-01-01T10:00:00Z\",\"verified_email\":false},{\"id\":2,\"email\":\"bo@example.com\",\"orders_count\":100,\"created_at\":\"2021-02-01T10:00:00Z\"}]}");
            ConnectionInfo connection = Connect();

            IResultSet all = new ShopifyStatement(connection, sql[0]).Execute(new QueryParameterCollection());
            Assert.True(all.Next());
            Assert.Equal(new object[] { "1", "al_x@example.com", 7, new DateTime(2021, 1, 1, 10, 0, 0), false }, Enumerable.Range(0, 5).Select(i => all.GetValue(i)));
            Assert.False(all.Next());
            IResultSet aliased = new ShopifyStatement(connection, sql[1]).Execute(new QueryParameterCollection());
            Assert.Equal("CustomerId", aliased.GetMetadata().Single().GetColumnAlias());
            Assert.Equal(new[] { "Id=2", "Id=3" }, Read(connection, sql[1]));
            Assert.Equal(new[] { "COUNT=3" }, Read(connection, sql[2]));
            Assert.Equal(new[] { "COUNT=2" }, Read(connection, sql[3]));
            Assert.Equal(new[] { "Id=1", "Id=2" }, Read(connection, sql[4]));
            Assert.Equal(new[] { "Id=3" }, Read(connection, sql[5]));
            Assert.Equal(new[] { "Id=3" }, Read(connection, sql[6]));
            Assert.Contains("Colour", Assert.ThrowsAny<Exception>(() => Read(connection, "SELECT Id, Colour FROM Customers")).Message);
            Assert.All(Paths(), path => Assert.Equal("GET /admin/api/2021-10/customers.json?limit=250&since_id=0", path));
        }

        [Fact]
        public void TimeEqualityIsSentAsBothEndsOfTheServicesRange()
        {
            Table("Customers", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/><attr name=\"Since\" xs:type=\"datetime\" other:filterable=\"true\" other:filterName=\"created_at_max,created_at_min\" other:internalName=\"created_at\"/>", "/json/customers");
            Answer("GET /admin/api/2021-10/customers.json?created_at_max=2021-01-15T17:00:00+00:00&created_at_min=2021-01-15T17:00:00+00:00&limit=250&since_id=0", 200, "{\"customers\":[{\"id\":4,\"created_at\":\"2021-01-15T12:00:00-05:00\"}]}");

            Assert.Equal(new[] { "Id=4" }, Read(Connect(), "SELECT Id FROM Customers WHERE Since = '2021-01-15 17:00:00'"));
        }

        [Fact]
        public void DeleteWithAKeyAndAnotherConditionChangesTheRowOnlyWhereItMeetsBoth()
        {
            Table("Customers", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:filterable=\"true\" other:internalName=\"id\"/><attr name=\"Email\" xs:type=\"string\" other:internalName=\"email\"/>",
                "/json/customers", "<api:set attr=\"isSpecificKeySelect\" value=\"true\"/><api:set attr=\"repeatElementXPathSingle\" value=\"/json/customer\"/>");
            for (int i = 0; i < 2; i++)
                Answer("GET /admin/api/2021-10/customers/2.json?limit=250&since_id=0", 200, "{\"customer\":{\"id\":2,\"email\":\"bo@example.com\"}}");
            Answer("DELETE /admin/api/2021-10/customers/2.json", 200, "{}");

            Assert.Equal(0, new ShopifyStatement(Connect(), "DELETE FROM Customers WHERE Id = '2' AND Email = 'x'").Execute(new QueryParameterCollection()).GetRowsAffected());
            Assert.Equal(1, new ShopifyStatement(Connect(), "DELETE FROM Customers WHERE Id = '2' AND Email = 'bo@example.com'").Execute(new QueryParameterCollection()).GetRowsAffected());
            Assert.Contains("customers/{id}.json", Assert.ThrowsAny<Exception>(() => new ShopifyStatement(Connect(), "DELETE FROM Customers WHERE Id = '1' OR Id = '2'").Execute(new QueryParameterCollection())).Message);
            Assert.Equal(new[] { "GET /admin/api/2021-10/customers/2.json?limit=250&since_id=0", "GET /admin/api/2021-10/customers/2.json?limit=250&since_id=0", "DELETE /admin/api/2021-10/customers/2.json" }, Paths());
        }

        [Fact]
        public void WriteTakesItsRowOnlyFromKeyEqualitiesThatAgree()
        {
            Table("Users", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/>", "/json/users");
            string[] sql = { "UPDATE Customers SET FirstName = 'x' WHERE Id <> '2'", "DELETE FROM Users WHERE Id = '1' OR Id = '2'" };

            foreach (string statement in sql)
                Assert.Contains("{id}.json", Assert.ThrowsAny<Exception>(() => new ShopifyStatement(Connect(), statement).Execute(new QueryParameterCollection())).Message);
            Assert.Contains("two values", Assert.ThrowsAny<Exception>(() => new ShopifyStatement(Connect(), "UPDATE Customers SET FirstName = 'x' WHERE Id = '1' AND Id = '2'").Execute(new QueryParameterCollection())).Message);
            Table("ShippingZones", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/>", "/json/shipping_zones");
            Assert.Contains("no endpoint that names a row", Assert.ThrowsAny<Exception>(() => new ShopifyStatement(Connect(), "DELETE FROM ShippingZones WHERE Id <> '5'").Execute(new QueryParameterCollection())).Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void GraphQlSearchTextTurnsANegatedAndIntoOrAndEscapesQuotes()
        {
            Table("Orders", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:relativePath=\"id\"/><attr name=\"Email\" xs:type=\"string\" other:relativePath=\"email\" other:filterName=\"email\"/>"
                + "<attr name=\"Test\" xs:type=\"boolean\" other:relativePath=\"test\" other:filterName=\"test\"/>", "/json/data/orders/edges/node", "",
                "other:possiblePaths=\"{'path':'orders/edges/node'}\" other:paginationObjects=\"{'orders':{'isConnection':'true'}}\" other:pageSizes=\"50\"");
            Answer("POST /admin/api/2021-10/graphql.json", 200, "{\"data\":{\"orders\":{\"edges\":[{\"cursor\":\"c1\",\"node\":{\"id\":\"gid://1\",\"email\":\"bob@ex.com\",\"test\":false}},"
                + "{\"cursor\":\"c2\",\"node\":{\"id\":\"gid://2\",\"email\":\"bob@ex.com\",\"test\":true}}],\"pageInfo\":{\"hasNextPage\":false}}}}");

            Assert.Equal(new[] { "Id=gid://1" }, Read(Connect("Schema=GRAPHQL"), "SELECT Id FROM Orders WHERE NOT (Email = 'bob@ex.com' AND Test = true)"));
            Assert.Contains("(-email:'bob@ex.com' OR -test:true)", server.Requests.Single().Body);
            Answer("POST /admin/api/2021-10/graphql.json", 200, "{\"data\":{\"orders\":{\"edges\":[{\"cursor\":\"c1\",\"node\":{\"id\":\"gid://3\",\"email\":\"o'hare@ex.com\"}}],\"pageInfo\":{\"hasNextPage\":false}}}}");
            Assert.Equal(new[] { "Id=gid://3" }, Read(Connect("Schema=GRAPHQL"), "SELECT Id FROM Orders WHERE Email = 'o''hare@ex.com'"));
            Assert.Contains("\"query\":\"email:'o\\\\'hare@ex.com'\"", server.Requests[1].Body);
        }

        [Fact]
        public void FulfillmentServicesAreAskedForEveryScope()
        {
            Table("FulfillmentServices", "<attr name=\"Id\" xs:type=\"string\" key=\"true\" other:internalName=\"id\"/><attr name=\"Name\" xs:type=\"string\" other:internalName=\"name\"/>", "/json/fulfillment_services");
            Answer("GET /admin/api/2021-10/fulfillment_services.json?scope=all&limit=250&since_id=0", 200, "{\"fulfillment_services\":[{\"id\":61,\"name\":\"Mars\"}]}");

            Assert.Equal(new[] { "Id=61,Name=Mars" }, Read(Connect(), "SELECT Id, Name FROM FulfillmentServices"));
        }

        [Fact]
        public void MissingShopUrlOrUnknownTableIsAnError()
        {
            Assert.Contains("'ShopUrl' is required", Assert.ThrowsAny<Exception>(() => Read(new ConnectionInfo("AccessToken=x"), "SELECT Id FROM Customers")).Message);
            Assert.Contains("'Nothing' does not exist", Assert.ThrowsAny<Exception>(() => Read(Connect(), "SELECT Id FROM Nothing")).Message);
            Assert.Empty(server.Requests);
        }
    }
}
