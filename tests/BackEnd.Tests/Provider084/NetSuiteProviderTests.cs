using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using BackEnd.Tests.Providers;
using Xunit;

namespace BackEnd.Tests.Provider084
{
    // Inside the namespace, so that the provider's names go before any global-namespace names of other parts.
    using dno220X;
    using EvdeFen.Sql;

    /// <summary>
    /// The NetSuite provider behind its licence check: its SOAP operations against a local server that answers as the
    /// SuiteTalk service would (the web services address must be https, so it is sent to the local server through a
    /// WebRequest prefix), and its data access over a schema file the test writes into the connection's schema folder.
    /// </summary>
    public class NetSuiteProviderTests : IDisposable
    {
        private const string Service = "https://webservices.netsuite.test";
        private static string target;

        private const string Schema = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\r\n"
            + "  <api:info title=\"Account\" other:searchname=\"AccountSearchAdvanced\" other:namespaceuri=\"urn:accounting_2021_2.lists.webservices.netsuite.com\">\r\n"
            + "    <attr name=\"InternalId\" xs:type=\"string\" key=\"true\" readonly=\"true\" other:xpath=\"internalid\" />\r\n"
            + "    <attr name=\"AcctName\" xs:type=\"string\" other:xpath=\"acctname\" />\r\n"
            + "  </api:info>\r\n</api:script>\r\n";

        private const string CustomerSchema = "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\r\n"
            + "  <api:info title=\"Customer\" other:searchname=\"CustomerSearchAdvanced\" other:namespaceuri=\"urn:relationships_2021_2.lists.webservices.netsuite.com\">\r\n"
            + "    <attr name=\"InternalId\" xs:type=\"string\" key=\"true\" readonly=\"true\" other:xpath=\"internalid\" />\r\n"
            + "    <attr name=\"CompanyName\" xs:type=\"string\" other:xpath=\"companyname\" />\r\n"
            + "    <attr name=\"EntityId\" xs:type=\"string\" other:xpath=\"entityid\" />\r\n"
            + "    <attr name=\"Balance\" xs:type=\"double\" other:xpath=\"balance\" />\r\n"
            + "    <attr name=\"DateCreated\" xs:type=\"datetime\" other:xpath=\"datecreated\" />\r\n"
            + "    <attr name=\"IsInactive\" xs:type=\"boolean\" other:xpath=\"isinactive\" />\r\n"
            + "  </api:info>\r\n</api:script>\r\n";

        private const string Found = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>"
            + "<searchResponse xmlns=\"urn:messages_2021_2.platform.webservices.netsuite.com\"><platformCore:searchResult xmlns:platformCore=\"urn:core_2021_2.platform.webservices.netsuite.com\">"
            + "<platformCore:status isSuccess=\"true\"/><platformCore:totalRecords>2</platformCore:totalRecords><platformCore:totalPages>1</platformCore:totalPages>"
            + "<platformCore:recordList><platformCore:record internalId=\"1\"><acctName>Cash</acctName></platformCore:record>"
            + "<platformCore:record internalId=\"2\"><acctName>Bank</acctName></platformCore:record></platformCore:recordList>"
            + "</platformCore:searchResult></searchResponse></soapenv:Body></soapenv:Envelope>";

        private static readonly string Customers = Found.Replace("<platformCore:recordList>", "<platformCore:recordList>"
            + Customer(7, "CUST-HW-7", "Hardware 7", "900", "2021-03-01", "false") + Customer(8, "CUST-HW-8", "Hardware 8", "1200", "2020-05-01", "true")
            + Customer(9, "CUST-TX_9", "Textiles", "75.5", "2022-01-15", "false"));

        private static string Customer(int id, string entity, string company, string balance, string created, string inactive)
        {
            return "<platformCore:record internalId=\"" + id + "\"><entityId>" + entity + "</entityId><companyName>" + company + "</companyName><balance>" + balance
                + "</balance><dateCreated>" + created + "</dateCreated><isInactive>" + inactive + "</isInactive></platformCore:record>";
        }

        private readonly string folder = Path.Combine(Path.GetTempPath(), "ns084-" + Guid.NewGuid().ToString("N"));
        private readonly LocalHttpServer server;
        private string answer = Found;

        static NetSuiteProviderTests()
        {
            WebRequest.RegisterPrefix(Service, new ToLocalServer());
        }

        public NetSuiteProviderTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Account.rsd"), Schema);
            server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "text/xml", Body = answer });
            target = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }

        private IDataAccess Connect()
        {
            return ProviderCommon.M(Connection(), DataAccessOptions.None);
        }

        private GA Connection()
        {
            var properties = new Dictionary<string, string>
            {
                { "location", folder }, { "user", "user@example.com" }, { "password", "secret" },
                { "_webservicesurl", Service }, { "_resturl", Service }, { "_systemurl", Service }
            };
            return new GA(properties, null, null);
        }

        private static IResultSet Run(IDataAccess access, string sql)
        {
            return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), new QueryParameterCollection(), 0);
        }

        /// <summary>The settings the provider's layers put into a call (Bqq.S), with the search element SelectProcedure builds.</summary>
        private static qKl Search(string webServicesUrl)
        {
            var settings = new qKl();
            settings.HD("webservicesurl", webServicesUrl);
            settings.HD("nsversion", "2021_2");
            settings.HD("user", "user@example.com");
            settings.HD("password", "secret");
            settings.HD("accountid", "tstdrv1-sb1");
            settings.HD("query", "<search xmlns=\"urn:messages_2021_2.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"urn:accounting_2021_2.lists.webservices.netsuite.com\" xsi:type=\"platformSearch:AccountSearchAdvanced\">\r\n  </searchRecord>\r\n</search>");
            return settings;
        }

        private static qKl[] Call(IProviderOperation operation, qKl settings)
        {
            return new qAx(new qKl(), new Dictionary<string, object>(), null).Xm(operation, settings);
        }

        [Fact]
        public void SearchPostsTheEnvelopeAndReadsTheRecords()
        {
            qKl[] rows = Call(new SearchOperation(), Search(Service));

            Assert.Equal(new[] { "1|Cash|2", "2|Bank|2" }, Array.ConvertAll(rows, r => r.sY("internalid") + "|" + r.sY("acctname") + "|" + r.sY("totalrecords")));
            LocalHttpServer.Request request = server.Requests[0];
            Assert.Equal("/services/NetSuitePort_2021_2", request.PathAndQuery);
            Assert.Equal("search", request.Headers["SOAPAction"]);
            Assert.Contains("<platformCore:email>user@example.com</platformCore:email>", request.Body);
            Assert.Contains("<platformCore:account>TSTDRV1_SB1</platformCore:account>", request.Body);
            Assert.Contains("xsi:type=\"platformSearch:AccountSearchAdvanced\"", request.Body);
        }

        [Fact]
        public void SchemaFolderListsTablesAndColumns()
        {
            IDataAccess access = Connect();

            TableInfo table = Assert.Single(access.GetTables(null, null, null, null));
            ColumnInfo[] columns = access.GetColumns(null, null, "Account", null);

            Assert.Equal("Account", table.GetTableName());
            Assert.Equal("AccountSearchAdvanced", table.GetExtraInfo("other:searchname"));
            Assert.Equal(new[] { "InternalId", "AcctName" }, Array.ConvertAll(columns, c => c.GetColumnName()));
            Assert.True(columns[0].GetIsKey());
            Assert.Equal("acctname", columns[1].GetExtraInfo("other:xpath"));
        }

        [Fact]
        public void SelectReadsTheShippedSearchModelsThenStopsAtTheAccountId()
        {
            File.WriteAllText(Path.Combine(folder, "Customer.rsd"), CustomerSchema);

            // The search date values it needs now ship; the session pool then wants the account id, whose property
            // name is among the hidden strings, so nothing is sent.
            Ew error = Assert.Throws<Ew>(() => Run(Connect(), "SELECT InternalId, CompanyName FROM Customer"));

            Assert.StartsWith("Specify the user, password, and account Id", error.Message);
            Assert.Empty(server.Requests);
            Assert.Contains("today", (IEnumerable<string>)((SimpleTypeModel)OperationBase.x("SearchDate", "2021_2", false)).M);
            Assert.Contains("customer", (IEnumerable<string>)((SimpleTypeModel)OperationBase.x("RecordType", "2021_2", false)).M);
        }

        [Fact]
        public void UnknownTableIsRefused()
        {
            Ew error = Assert.Throws<Ew>(() => Run(Connect(), "SELECT * FROM Nope"));

            Assert.Equal("The table Nope does not exist.", error.Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void FailedStatusRaisesTheServiceMessage()
        {
            answer = Found.Replace("<platformCore:status isSuccess=\"true\"/>", "<platformCore:status isSuccess=\"false\"><platformCore:statusDetail><platformCore:code>INVALID_LOGIN_CREDENTIALS</platformCore:code>"
                + "<platformCore:message>Invalid login attempt.</platformCore:message></platformCore:statusDetail></platformCore:status>");

            Ew error = Assert.Throws<Ew>(() => Call(new SearchOperation(), Search(Service)));

            Assert.Equal("INVALID_LOGIN_CREDENTIALS", error.x());
            Assert.Equal("Invalid login attempt.", error.Message);
        }

        [Fact]
        public void PlainHttpAddressIsRefused()
        {
            Ew error = Assert.Throws<Ew>(() => Call(new SearchOperation(), Search("http://webservices.netsuite.test")));

            Assert.Equal("An HTTPS URL must be used in order to connect to NetSuite Web Services.", error.Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void TokenCredentialsGoBeforeThePassword()
        {
            qKl settings = Search(Service);
            foreach (string name in new[] { "consumerkey", "consumersecret", "tokenid", "tokensecret" })
                settings.HD(name, name + "-value");

            Call(new SearchOperation(), settings);

            string body = server.Requests[0].Body;
            Assert.Contains("<platformCore:token>tokenid-value</platformCore:token>", body);
            Assert.Contains("<platformCore:signature algorithm=\"HMAC_SHA256\">", body);
            Assert.DoesNotContain("<platformCore:password>", body);
        }

        [Fact]
        public void CommandsStopAtTheLicenceCheck()
        {
            Exception error = Record.Exception(() =>
            {
                using (var connection = new System.Data.CData.NetSuite.NetSuiteConnection("User=user@example.com;Password=secret;OEMKey=any-key;Location=" + folder))
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM Account";
                    command.ExecuteReader();
                }
            });

            Assert.IsAssignableFrom<System.ComponentModel.LicenseException>(error);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void SelectAppliesWhatTheSearchDoesNotTakeToItsRows()
        {
            File.WriteAllText(Path.Combine(folder, "Customer.rsd"), CustomerSchema);
            answer = Customers;
            Type select = ProviderCommon.U.p("MELMETRO.NETSUITEADOOPS.SELECT");
            ProviderCommon.U.d("MELMETRO.NETSUITEADOOPS.SELECT", typeof(SearchRows));
            try
            {
                IDataAccess access = Connect();
                // No criteria attribute takes EntityId: the search reads every row and the condition is applied to them.
                Assert.Equal(new[] { "InternalId|EntityId", "7|CUST-HW-7" }, Read(access, "SELECT InternalId, EntityId FROM Customer WHERE EntityId = 'CUST-HW-7'"));
                Assert.True(SearchRows.Given.GetSelect().IsAsteriskQuery());
                Assert.Equal(new[] { "Who|B", "CUST-HW-8|1200", "CUST-HW-7|900" }, Read(access, "SELECT EntityId AS Who, Balance B FROM Customer WHERE IsInactive = false AND DateCreated > '2021-01-01' OR EntityId LIKE 'CUST-_W-8' ORDER BY 2 DESC LIMIT 2"));
                Assert.Null(SearchRows.Given.GetSelect().GetLimitExpr());
                Assert.Equal(new[] { "COUNT", "2" }, Read(access, "SELECT COUNT(*) FROM Customer WHERE Balance BETWEEN 80 AND 1500 AND NOT EntityId IS NULL"));
                IResultSet rows = Run(access, "SELECT Balance, DateCreated, IsInactive FROM Customer WHERE InternalId IN ('8', '9') ORDER BY CompanyName DESC");
                Assert.True(rows.Next());
                Assert.Equal(new object[] { 75.5d, new DateTime(2022, 1, 15), false }, new[] { rows.GetValue(0), rows.GetValue(1), rows.GetValue(2) });
                Assert.Equal("The column [Nope] does not exist.", Assert.ThrowsAny<Exception>(() => Read(access, "SELECT Nope FROM Customer WHERE Balance > 1")).Message);
            }
            finally
            {
                ProviderCommon.U.d("MELMETRO.NETSUITEADOOPS.SELECT", select);
            }
        }

        [Fact]
        public void DeleteTakesItsRecordFromTheKeyAndChecksTheRestOfTheWhereFirst()
        {
            File.WriteAllText(Path.Combine(folder, "Customer.rsd"), CustomerSchema);
            answer = Customers;
            Type select = ProviderCommon.U.p("MELMETRO.NETSUITEADOOPS.SELECT");
            ProviderCommon.U.d("MELMETRO.NETSUITEADOOPS.SELECT", typeof(SearchRows));
            try
            {
                IDataAccess access = Connect();
                Assert.Equal("A DELETE on Customer needs an equality of its key InternalId that every row must meet.", Assert.Throws<Ew>(() => Run(access, "DELETE FROM Customer WHERE InternalId = '7' OR InternalId = '8'")).Message);
                Assert.Equal("A DELETE on Customer needs an equality of its key InternalId that every row must meet.", Assert.Throws<Ew>(() => Run(access, "DELETE FROM Customer WHERE InternalId = NULL")).Message);
                Assert.Empty(server.Requests);
                // Record 7 is not named Nobody: the rows read first leave nothing to delete.
                Assert.Equal(0, Run(access, "DELETE FROM Customer WHERE InternalId = '7' AND CompanyName = 'Nobody'").GetRowsAffected());
                // Record 7 meets the whole WHERE: the delete goes on, to the stop at the hidden account id.
                Assert.StartsWith("Specify the user, password, and account Id", Assert.Throws<Ew>(() => Run(access, "DELETE FROM Customer WHERE InternalId = '7' AND CompanyName = 'Hardware 7'")).Message);
                Assert.All(server.Requests, request => Assert.Equal("search", request.Headers["SOAPAction"]));
            }
            finally
            {
                ProviderCommon.U.d("MELMETRO.NETSUITEADOOPS.SELECT", select);
            }
        }

        [Fact]
        public void SearchCriteriaTakeTheServiceFormOrAreLeftToTheRows()
        {
            File.WriteAllText(Path.Combine(folder, "Customer.rsd"), CustomerSchema.Replace("other:xpath=\"datecreated\"", "other:xpath=\"datecreated\" other:criteriacolumnname=\"dateCreated\" other:criteriatype=\"SearchDateField\"")
                .Replace("other:xpath=\"isinactive\"", "other:xpath=\"isinactive\" other:criteriacolumnname=\"isInactive\" other:criteriatype=\"SearchBooleanField\"")
                .Replace("other:xpath=\"entityid\"", "other:xpath=\"entityid\" other:criteriacolumnname=\"entityId\" other:criteriatype=\"SearchStringField\"")
                .Replace("other:xpath=\"internalid\"", "other:xpath=\"internalid\" other:criteriacolumnname=\"internalId\" other:criteriatype=\"SearchMultiSelectField\""));
            GA connection = Connection();
            SqlParser query = SqlParser.Parse("SELECT * FROM Customer WHERE DateCreated > '2021-03-02' AND IsInactive = false AND EntityId LIKE 'CUST-_W%' AND NOT InternalId IN ('8', '9')");
            query.GetSelect().GetTable().SetAlias("Customer");
            RecordModelCatalog.Load("2021_2", null);
            var search = new BBu();
            search.A("Customer", uA.M(connection, "Customer", true));
            search.W("Customer", uA.U(connection, "Customer"));
            search.d(connection);
            search.g(query.GetSelect());

            string criteria = search.Q();
            Assert.Contains("<platformCore:searchValue>2021-03-02T00:00:00Z</platformCore:searchValue>", criteria);
            Assert.Contains("<platformCore:searchValue>false</platformCore:searchValue>", criteria);
            Assert.DoesNotContain("entityId", criteria);
            Assert.Contains("<platformCommon:internalId platformCommon:operator=\"noneOf\">", criteria);
            // NOT of an id equality is no read of that one record.
            SqlParser negated = SqlParser.Parse("SELECT * FROM Customer WHERE NOT InternalId = '8'");
            negated.GetSelect().GetTable().SetAlias("Customer");
            search.g(negated.GetSelect());
            Assert.Equal("", search.A());
        }

        [Fact]
        public void AValueLeftOfAColumnKeepsTheStrictnessOfItsComparison()
        {
            File.WriteAllText(Path.Combine(folder, "Customer.rsd"), CustomerSchema.Replace("other:xpath=\"balance\"", "other:xpath=\"balance\" other:criteriacolumnname=\"balance\" other:criteriatype=\"SearchDoubleField\""));
            GA connection = Connection();
            SqlParser query = SqlParser.Parse("SELECT * FROM Customer WHERE 900 > Balance");
            query.GetSelect().GetTable().SetAlias("Customer");
            RecordModelCatalog.Load("2021_2", null);
            var search = new BBu();
            search.A("Customer", uA.M(connection, "Customer", true));
            search.W("Customer", uA.U(connection, "Customer"));
            search.d(connection);
            search.g(query.GetSelect());

            Assert.Contains("<platformCommon:balance platformCommon:operator=\"lessThan\">", search.Q());
            // A date left of LastModified with < bounds the modified records from below.
            search.h(SqlParser.Parse("SELECT * FROM Customer WHERE '2021-03-02' < LastModified").GetSelect());
            Assert.Equal("", search.K());
            Assert.NotEqual("", search.W());
        }

        [Fact]
        public void DeletingTwoListEntriesOfARecordClearsBothOfThem()
        {
            var row = new qKl();
            foreach (string value in new[] { "first", "second", "third" })
                row.Hs("addressbook", value);
            var rows = new fzv<string, qKl>();
            rows.d("7", row);
            var ids = new fzv<string, qTd<string>>();
            ids.d("7", new qTd<string>(new[] { "1", "2" }));
            var attributes = new qTd<string>(new[] { "addressbook" });

            typeof(DeleteProcedure).GetMethod("ClearRemovedValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new DeleteProcedure(), new object[] { rows, ids, attributes, false });

            Assert.Equal(new[] { null, null, "third" }, new[] { row.HR("addressbook", 0), row.HR("addressbook", 1), row.HR("addressbook", 2) });
        }

        [Fact]
        public void ASearchReadPastItsSecondPageQueuesTheThirdOfThree()
        {
            var state = new fix();
            state.Yk("pageobj", new Bnr { l = "search-1", o = 3 });
            var pages = new zy();
            var search = new GetDeletedProcedure();
            typeof(GetDeletedProcedure).GetField("item", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(search, new qAx(new qKl(), new Dictionary<string, object> { { "statestore", state }, { "pageprovider", pages } }, null));
            var record = new qKl();
            record.HD("searchid", "search-1");
            record.HD("totalpages", "3");
            search.csx.Add(record);

            typeof(GetDeletedProcedure).GetMethod("ReadRows", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search, new object[] { null, "2" });

            Assert.Equal("3", pages.Next());
        }

        [Fact]
        public void AnUpdateOf199Or200RecordsSendsEachRecordOnce()
        {
            foreach (int count in new[] { 199, 200 })
            {
                var update = new OperationBase { csz = new GA(new Dictionary<string, string> { { "location", folder } }, null, null), o = new qKl(), csy = new qAx(new qKl(), new Dictionary<string, object>(), null) };
                var rows = new qTd<qKl>();
                for (int i = 0; i < count; i++)
                    rows.Add(new qKl());
                var sent = new RecordCounts();

                update.X(new qTd<ColumnInfo>(), new ComplexTypeModel { e = "Customer", v = "listRel" }, rows, "urn:relationships", "", "", sent, "", null, false, "", new fzv<int, int>(), true, false, 0);

                Assert.Equal(new[] { count }, sent.Sizes.ToArray());
            }
        }

        private static string[] Read(IDataAccess access, string sql)
        {
            IResultSet rows = Run(access, sql);
            var lines = new List<string> { string.Join("|", Array.ConvertAll(rows.GetMetadata(), c => c.GetColumnAlias() ?? c.GetColumnName())) };
            while (rows.Next())
                lines.Add(string.Join("|", Array.ConvertAll(rows.GetMetadata(), c => Convert.ToString(rows.GetValue(Array.IndexOf(rows.GetMetadata(), c)), System.Globalization.CultureInfo.InvariantCulture))));
            return lines.ToArray();
        }

        /// <summary>
        /// In the place of the SELECT operation, which stops at the hidden account id before it sends anything: the
        /// search it would send, whose records it passes on as its rows in two pages; notes the statement it was given.
        /// </summary>
        private sealed class SearchRows : IProviderOperation
        {
            public static SqlParser Given;

            public string fI() { return ""; }

            public void ft(qAx context)
            {
                Given = (SqlParser)context.DI("query");
                qKl[] records = context.Xm(new SearchOperation(), Search(Service));
                bool first = context.Do("rows@next") == null;
                if (first)
                    ((zy)context.DI("pageprovider")).tP("2");
                for (int i = first ? 0 : 2; i < (first ? 2 : records.Length); i++)
                    context.Push(records[i]);
            }
        }

        /// <summary>In the place of the update operation: notes how many records each request carries.</summary>
        private sealed class RecordCounts : IProviderOperation
        {
            public readonly List<int> Sizes = new List<int>();

            public string fI() { return ""; }

            public void ft(qAx context) { Sizes.Add(context.DP().sf("record")); }
        }

        /// <summary>Sends the requests to the service's address to the local server.</summary>
        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(target + uri.PathAndQuery.TrimStart('/')));
            }
        }
    }
}
