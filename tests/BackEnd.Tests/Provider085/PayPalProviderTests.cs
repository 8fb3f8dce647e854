using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BackEnd.Tests.Providers;
using bp220M;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider085
{
    public class PayPalProviderTests
    {
        private static LocalHttpServer.Reply Json(string body, int status = 200)
        {
            return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
        }

        /// <summary>Runs sql through the provider's data-access chain (ProviderRegistry.v) and reads the rows' values.</summary>
        private static List<object[]> Values(PayPalConnection connection, string sql, QueryParameterCollection parameters = null)
        {
            IDataAccess access = ProviderRegistry.v(connection, DataAccessOptions.None);
            IResultSet result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), parameters, 0);
            List<object[]> rows = new List<object[]>();
            while (result.Next())
                rows.Add(Enumerable.Range(0, result.GetColumnCount()).Select(index => result.GetValue(index)).ToArray());
            return rows;
        }

        /// <summary>The rows of sql (Values) as text.</summary>
        private static List<string[]> Query(PayPalConnection connection, string sql, QueryParameterCollection parameters = null)
        {
            return Values(connection, sql, parameters).Select(row => row.Select(value => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture)).ToArray()).ToList();
        }

        [Fact]
        public void Select_GetsTokenThenReadsWebhooks()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                request.PathAndQuery.StartsWith("/v1/oauth2/token")
                    ? Json("{\"access_token\":\"TOKEN1\",\"expires_in\":3600}")
                    : Json("{\"webhooks\":[{\"id\":\"W1\",\"url\":\"https://shop.test/a\"},{\"id\":\"W2\",\"url\":\"https://shop.test/b\"}]}")))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthClientId=client;OAuthClientSecret=secret");

                Assert.Contains("Webhooks", connection.GetTables(null, null, null).Select(table => table.GetTableName()));
                Assert.Equal(new[] { "Id", "Url" }, connection.GetColumns(null, null, "Webhooks").Select(column => column.GetColumnName()));

                List<string[]> rows = Query(connection, "SELECT Id, Url FROM Webhooks");

                Assert.Equal(new[] { new[] { "W1", "https://shop.test/a" }, new[] { "W2", "https://shop.test/b" } }, rows);
                LocalHttpServer.Request token = server.Requests[0];
                Assert.Equal("grant_type=client_credentials", token.Body);
                Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("client:secret")), token.Headers["Authorization"]);
                LocalHttpServer.Request webhooks = server.Requests[1];
                Assert.Equal("GET", webhooks.Method);
                Assert.StartsWith("/v1/notifications/webhooks?", webhooks.PathAndQuery);
                Assert.Equal("Bearer TOKEN1", webhooks.Headers["Authorization"]);
            }
        }

        [Fact]
        public void Select_SlicesOneRequestPerKeyValue()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"id\":\"" + request.PathAndQuery.Split('?')[0].Split('/').Last() + "\",\"state\":\"completed\",\"amount\":{\"total\":\"5.00\"}}")))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                List<string[]> rows = Query(connection, "SELECT Id FROM SaleDetails WHERE Id = 'S1' OR Id = 'S2'");

                Assert.Equal(new[] { "/v1/payments/sale/S1", "/v1/payments/sale/S2" }, server.Requests.Select(request => request.PathAndQuery.Split('?')[0]));
                Assert.Equal(new[] { "S1", "S2" }, rows.Select(row => row[0]));
            }
        }

        [Fact]
        public void Select_SendsFiltersReadsSingleItemsAndAppliesTheRest()
        {
            string[][] plans =
            {
                new[] { "P-AA", "PROD-APPLE", "Apple plan" },
                new[] { "P-BB13", "PROD-ORANGE", "Orange plan" },
                new[] { "P-CC", "PROD-ORANGE", "Orange yearly" },
                new[] { "P-DD", "PROD-PEAR", "Pear plan" },
            };
            Func<string[], string> plan = p => "{\"id\":\"" + p[0] + "\",\"product_id\":\"" + p[1] + "\",\"name\":\"" + p[2] + "\",\"status\":\"ACTIVE\"}";
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                string path = request.PathAndQuery.Split('?')[0];
                string query = request.PathAndQuery.Contains("?") ? request.PathAndQuery.Split('?')[1] : "";
                string product = query.Split('&').Where(pair => pair.StartsWith("product_id=")).Select(pair => pair.Substring(11)).FirstOrDefault();
                if (path == "/v1/billing/plans")
                    return Json("{\"plans\":[" + string.Join(",", plans.Where(p => product == null || p[1] == product).Select(plan)) + "]}");
                string[] one = plans.FirstOrDefault(p => path == "/v1/billing/plans/" + p[0]);
                if (one != null) return Json(plan(one));
                if (path == "/v1/customer/disputes/D1") return Json("{\"dispute_id\":\"D1\",\"status\":\"OPEN\"}");
                if (path == "/v2/invoicing/invoices/INV1") return Json("{\"id\":\"INV1\",\"status\":\"PAID\",\"amount\":{\"value\":\"12.50\",\"currency_code\":\"USD\"}}");
                return Json("{\"name\":\"RESOURCE_NOT_FOUND\",\"message\":\"The specified resource does not exist.\"}", 404);
            }))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                Assert.Equal(new[] { new[] { "P-BB13", "Orange plan" }, new[] { "P-CC", "Orange yearly" } }, Query(connection, "SELECT Id, Name FROM Plans WHERE ProductId = 'PROD-ORANGE'"));
                Assert.Contains("product_id=PROD-ORANGE", server.Requests.Last().PathAndQuery.Split('?')[1].Split('&'));
                Assert.Empty(Query(connection, "SELECT Id FROM Plans WHERE ProductId = 'PROD-%41'"));
                Assert.Contains("product_id=PROD-%41", server.Requests.Last().PathAndQuery.Split('?')[1].Split('&'));

                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@id", "P-BB13"));
                Assert.Equal(new[] { new[] { "P-BB13", "Orange plan" } }, Query(connection, "SELECT Id, Name FROM Plans WHERE Id = @id", parameters));
                Assert.Equal("/v1/billing/plans/P-BB13", server.Requests.Last().PathAndQuery.Split('?')[0]);

                eH error = Assert.ThrowsAny<eH>(() => Query(connection, "SELECT Id FROM Plans WHERE Id = 'P-NONE'"));
                Assert.Equal("RESOURCE_NOT_FOUND => The specified resource does not exist.", error.Message);

                Assert.Equal(new[] { new[] { "P-AA" }, new[] { "P-CC" } }, Query(connection, "SELECT Id FROM Plans WHERE Id = 'P-AA' OR Id = 'P-CC'"));
                Assert.Equal("/v1/billing/plans", server.Requests.Last().PathAndQuery.Split('?')[0]);

                Assert.Equal(new[] { new[] { "D1", "OPEN" } }, Query(connection, "SELECT DisputeId, Status FROM Disputes WHERE DisputeId = 'D1'"));
                Assert.Equal(new[] { new[] { "INV1", "PAID", "12.50" } }, Query(connection, "SELECT Id, Status, InvoiceAmount FROM Invoices WHERE Id = 'INV1'"));
                Assert.Equal("/v2/invoicing/invoices/INV1", server.Requests.Last().PathAndQuery.Split('?')[0]);
            }
        }

        [Fact]
        public void Select_FollowsTheNextLinkAndKeepsColumnTypes()
        {
            Func<string, string, string, bool, string> invoice = (id, amount, date, tip) =>
                "{\"id\":\"" + id + "\",\"detail\":{\"invoice_date\":\"" + date + "\"},\"amount\":{\"value\":\"" + amount + "\"},\"configuration\":{\"allow_tip\":" + (tip ? "true" : "false") + "}}";
            using (LocalHttpServer server = new LocalHttpServer(request => request.PathAndQuery.Contains("page=2")
                ? Json("{\"items\":[" + invoice("INV3", "12.00", "2024-03-01T08:00:00Z", true) + "],\"links\":[{\"rel\":\"self\",\"href\":\"x\"}]}")
                : Json("{\"items\":[" + invoice("INV1", "100.00", "2024-01-01T08:00:00Z", false) + "," + invoice("INV2", "9.50", "2024-02-01T08:00:00Z", true) + "],"
                    + "\"links\":[{\"rel\":\"next\",\"href\":\"https://other.test/v2/invoicing/invoices?page=2&page_size=2\"}]}")))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                List<object[]> rows = Values(connection, "SELECT Id, InvoiceAmount, InvoiceDate, AllowTip FROM Invoices ORDER BY InvoiceAmount");

                Assert.Equal(new[] { "/v2/invoicing/invoices?", "/v2/invoicing/invoices?page=2&page_size=2" }, server.Requests.Select(request => request.PathAndQuery));
                Assert.Equal(new object[] { "INV2", 9.50m, new DateTime(2024, 2, 1, 8, 0, 0, DateTimeKind.Utc), true }, rows[0]);
                Assert.Equal(new[] { "INV2", "INV3", "INV1" }, rows.Select(row => row[0]));
                Assert.Equal(new[] { "INV3" }, Query(connection, "SELECT Id FROM Invoices WHERE AllowTip = true AND InvoiceDate > '2024-02-15'").Select(row => row[0]));
                Assert.Equal(new[] { "INV3" }, Query(connection, "SELECT Id FROM Invoices ORDER BY InvoiceDate DESC LIMIT 1").Select(row => row[0]));
            }
        }

        [Fact]
        public void Select_KeysAndFiltersGoOutOnlyFromEqualities_RangesApplyToTheRows()
        {
            Func<string, string, string> arg = (query, name) => query.Split('&').Where(pair => pair.StartsWith(name + "=")).Select(pair => Uri.UnescapeDataString(pair.Substring(name.Length + 1))).FirstOrDefault();
            Func<string, string, string, string[], LocalHttpServer.Reply> page = (list, path, query, items) =>
            {
                int size = int.Parse(arg(query, "page_size") ?? arg(query, "count") ?? "2"), number = int.Parse(arg(query, "page") ?? "1");
                string next = number * size < items.Length ? ",\"links\":[{\"rel\":\"next\",\"href\":\"http://x.test" + path + "?page=" + (number + 1) + "&page_size=" + size + "\"}]" : "";
                return Json("{\"" + list + "\":[" + string.Join(",", items.Skip((number - 1) * size).Take(size)) + "]" + next + "}");
            };
            string[] products = { "PROD-A", "PROD-B", "PROD-C", "PROD-D", "PROD-E" };
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                string path = request.PathAndQuery.Split('?')[0], query = request.PathAndQuery.Split('?').Last();
                if (path == "/v1/billing/plans")
                    return page("plans", path, query, products.Where(p => arg(query, "product_id") == null || p == arg(query, "product_id")).Select(p => "{\"id\":\"P-" + p.Last() + "\",\"product_id\":\"" + p + "\",\"name\":\"" + (p == "PROD-B" ? "Banana" : "Other") + "\"}").ToArray());
                if (path == "/v1/customer/disputes")
                    return page("items", path, query, new[] { "D1:01", "D2:02", "D3:03", "D4:04" }.Where(d => string.CompareOrdinal("2024-" + d.Substring(3) + "-10", arg(query, "start_time") ?? "") >= 0).Select(d => "{\"dispute_id\":\"" + d.Substring(0, 2) + "\",\"dispute_state\":\"" + (d == "D2:02" ? "RESOLVED" : "OPEN_INQUIRIES") + "\",\"create_time\":\"2024-" + d.Substring(3) + "-10T00:00:00.000Z\"}").ToArray());
                string id = path.Split('/').Last();
                return path.StartsWith("/v2/invoicing/invoices/") ? Json("{\"id\":\"" + id + "\",\"status\":\"PAID\"}") : Json("{\"name\":\"RESOURCE_NOT_FOUND\",\"message\":\"The specified resource does not exist.\"}", 404);
            }))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                Assert.Equal(new[] { "P-D", "P-E" }, Query(connection, "SELECT Id FROM Plans WHERE ProductId > 'PROD-C'").Select(row => row[0]));
                Assert.Equal(new[] { "P-D", "P-E" }, Query(connection, "SELECT Id FROM Plans WHERE Id > 'P-C'").Select(row => row[0]));
                Assert.Equal(new[] { "/v1/billing/plans?", "/v1/billing/plans?page=2&page_size=2", "/v1/billing/plans?page=3&page_size=2" }, server.Requests.Skip(3).Select(request => request.PathAndQuery));
                Assert.Equal(new[] { "D1", "D2" }, Query(connection, "SELECT DisputeId FROM Disputes WHERE CreatedTime < '2024-03-01'").Select(row => row[0]));
                Assert.Equal(new[] { "D3", "D4" }, Query(connection, "SELECT DisputeId FROM Disputes WHERE NOT CreatedTime < '2024-03-01'").Select(row => row[0]));
                Assert.Equal(new[] { new[] { "D2", "RESOLVED" } }, Query(connection, "SELECT DisputeId, DisputeState FROM DisputeDetails WHERE DisputeState = 'RESOLVED'"));
                int before = server.Requests.Count;
                Assert.Equal(new[] { "P-B" }, Query(connection, "SELECT Id FROM Plans WHERE Name = 'Banana' LIMIT 1").Select(row => row[0]));
                Assert.Equal(new[] { "/v1/billing/plans?", "/v1/billing/plans?page=2&page_size=2", "/v1/billing/plans?page=3&page_size=2" }, server.Requests.Skip(before).Select(request => request.PathAndQuery));
                before = server.Requests.Count;
                Assert.Equal(new[] { "P-A", "P-B" }, Query(connection, "SELECT Id FROM Plans LIMIT 2").Select(row => row[0]));
                Assert.Equal(new[] { "/v1/billing/plans?count=2" }, server.Requests.Skip(before).Select(request => request.PathAndQuery));
                before = server.Requests.Count;
                Assert.Equal(new[] { "INV1", "INV3" }, Query(connection, "SELECT Id FROM Invoices WHERE Id IN ('INV1', 'INV3', 'INV1')").Select(row => row[0]));
                Assert.Equal(new[] { "/v2/invoicing/invoices/INV1", "/v2/invoicing/invoices/INV3" }, server.Requests.Skip(before).Select(request => request.PathAndQuery.Split('?')[0]));
                Assert.Equal("Those columns are required : id", Assert.ThrowsAny<eH>(() => Query(connection, "SELECT Id FROM SaleDetails WHERE Id = 'S1' OR State = 'completed'")).Message);
            }
        }

        [Fact]
        public void Select_InputEqualitiesGoOutAsInputs_OtherOperatorsOnThemAreRefused()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => request.Method == "POST"
                ? new LocalHttpServer.Reply { Status = 200, ContentType = "text/xml", Body = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ns=\"urn:ebay:api:PayPalAPI\"><SOAP-ENV:Body><ns:TransactionSearchResponse>"
                    + "<ns:PaymentTransactions><ns:TransactionID>TX1</ns:TransactionID></ns:PaymentTransactions></ns:TransactionSearchResponse></SOAP-ENV:Body></SOAP-ENV:Envelope>" }
                : Json("{\"transactions\":[{\"id\":\"T1\",\"status\":\"COMPLETED\"},{\"id\":\"T2\",\"status\":\"REFUNDED\"}]}")))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                Assert.Equal(new[] { new[] { "I-1", "REFUNDED" } }, Query(connection, "SELECT SubscriptionId, Status FROM SubscriptionTransactions WHERE SubscriptionId = 'I-1' AND StartTime = '2019-01-01' AND Status <> 'COMPLETED'"));
                Assert.StartsWith("/v1/billing/subscriptions/I-1/transactions?start_time=2019-01-01T00:00:00Z&end_time=", Uri.UnescapeDataString(server.Requests.Last().PathAndQuery));
                Assert.Equal(12, Values(connection, "SELECT * FROM SubscriptionTransactions WHERE SubscriptionId = 'I-1' AND StartTime = '2019-01-01'")[0].Length);
                Assert.Equal("The input 'StartTime' is taken only from = joined by AND.", Assert.ThrowsAny<eH>(() => Query(connection, "SELECT * FROM SubscriptionTransactions WHERE SubscriptionId = 'I-1' AND StartTime > '2019-01-01'")).Message);
                connection = new PayPalConnection("Schema=SOAP;BaseURL=" + server.BaseUrl + ";User=u;Password=p;Signature=s");
                Assert.Equal(new[] { "TX1" }, Query(connection, "SELECT Id FROM BalanceAffecting WHERE InvoiceId = 'INV-1'").Select(row => row[0]));
                Assert.Contains("<urn:InvoiceId>INV-1</urn:InvoiceId>", server.Requests.Last().Body);
            }
        }

        [Fact]
        public void Select_DistinctWithLimit_ReadsEveryPageBeforeLimiting()
        {
            string[] states = { "approved", "approved", "failed" };
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                int page = request.PathAndQuery.Contains("page=2") ? 2 : 1;
                string next = page == 1 ? ",\"links\":[{\"rel\":\"next\",\"href\":\"http://x.test/v1/payments/payment?page=2&count=2\"}]" : "";
                return Json("{\"payments\":[" + string.Join(",", states.Skip((page - 1) * 2).Take(2).Select(state => "{\"id\":\"P\",\"state\":\"" + state + "\"}")) + "]" + next + "}");
            }))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                Assert.Equal(new[] { "approved", "failed" }, Query(connection, "SELECT DISTINCT State FROM Payments LIMIT 2").Select(row => row[0]));
                Assert.Equal(new[] { "/v1/payments/payment?", "/v1/payments/payment?page=2&count=2" }, server.Requests.Select(request => request.PathAndQuery));
            }
        }

        [Fact]
        public void Select_Soap_GivesEveryRowWithColumnsReadByName()
        {
            Func<int, string> row = i => "<ns:PaymentTransactions><ns:Timestamp>2024-01-0" + i + "T10:00:00Z</ns:Timestamp><ns:TransactionID>TX" + i + "</ns:TransactionID><ns:PayerDisplayName>Payer " + i + "</ns:PayerDisplayName><ns:NetAmount currencyID=\"USD\">" + i + ".50</ns:NetAmount></ns:PaymentTransactions>";
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = 200, ContentType = "text/xml",
                Body = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ns=\"urn:ebay:api:PayPalAPI\"><SOAP-ENV:Body><ns:TransactionSearchResponse>" + row(1) + row(2) + row(3) + "</ns:TransactionSearchResponse></SOAP-ENV:Body></SOAP-ENV:Envelope>" }))
            {
                PayPalConnection connection = new PayPalConnection("Schema=SOAP;BaseURL=" + server.BaseUrl + ";User=u;Password=p;Signature=s");

                Assert.Equal(new[] { new object[] { "TX1", "Payer 1", 1.50m }, new object[] { "TX2", "Payer 2", 2.50m }, new object[] { "TX3", "Payer 3", 3.50m } }, Values(connection, "SELECT Id, PayerDisplayName, NetAmount FROM BalanceAffecting"));
                Assert.Contains("<urn:StartDate>1970-01-01T00:00:00Z</urn:StartDate>", server.Requests.Last().Body);
                Assert.Equal(new[] { "TX2", "TX3" }, Query(connection, "SELECT Id FROM BalanceAffecting WHERE '2024-01-02' < Date").Select(values => values[0]));
                Assert.DoesNotContain("<urn:EndDate>", server.Requests.Last().Body);
                Assert.Equal(new[] { "TX1", "TX2" }, Query(connection, "SELECT Id FROM BalanceAffecting LIMIT 2").Select(values => values[0]));
                Assert.DoesNotContain("<urn:count>", server.Requests.Last().Body);
            }
        }

        [Fact]
        public void Select_SoapBalance_GivesOneTypedRowPerCurrency()
        {
            Func<string, string, string> holding = (currency, amount) => "<ns:BalanceHoldings xsi:type=\"cc:BasicAmountType\" currencyID=\"" + currency + "\">" + amount + "</ns:BalanceHoldings>";
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = 200, ContentType = "text/xml",
                Body = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ns=\"urn:ebay:api:PayPalAPI\" xmlns:cc=\"urn:ebay:apis:CoreComponentTypes\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><SOAP-ENV:Body><ns:GetBalanceResponse><Ack xmlns=\"urn:ebay:apis:eBLBaseComponents\">Success</Ack>"
                    + "<ns:Balance currencyID=\"USD\">12.50</ns:Balance>" + holding("USD", "12.50") + holding("EUR", "3.25") + holding("GBP", "0.75") + "</ns:GetBalanceResponse></SOAP-ENV:Body></SOAP-ENV:Envelope>" }))
            {
                PayPalConnection connection = new PayPalConnection("Schema=SOAP;BaseURL=" + server.BaseUrl + ";User=u;Password=p;Signature=s");

                Assert.Equal(new[] { new object[] { "USD", 12.5d }, new object[] { "EUR", 3.25d }, new object[] { "GBP", 0.75d } }, Values(connection, "SELECT * FROM Balance"));
                Assert.Contains("<urn:GetBalanceRequest><ebl:Version>124.0</ebl:Version><urn:ReturnAllCurrencies>1</urn:ReturnAllCurrencies></urn:GetBalanceRequest>", server.Requests.Last().Body);
                Assert.Equal(new[] { new object[] { "GBP" }, new object[] { "EUR" } }, Values(connection, "SELECT CurrencyID AS C FROM Balance WHERE Balance < 5 OR CurrencyID = 'X' ORDER BY Balance LIMIT 2"));
                Assert.Equal(new[] { new object[] { 2 } }, Values(connection, "SELECT COUNT(*) FROM Balance WHERE CurrencyID IN ('EUR', 'GBP')"));
            }
        }

        [Fact]
        public void Select_SoapTransactionItems_AskGetTransactionDetails()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = 200, ContentType = "text/xml",
                Body = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>" + (request.Body.Contains("<urn:GetTransactionDetailsReq>")
                    ? "<GetTransactionDetailsResponse xmlns=\"urn:ebay:api:PayPalAPI\"><Ack xmlns=\"urn:ebay:apis:eBLBaseComponents\">Success</Ack><PaymentTransactionDetails xmlns=\"urn:ebay:apis:eBLBaseComponents\"><PaymentInfo><TransactionID>T1</TransactionID></PaymentInfo>"
                        + "<PaymentItemInfo><PaymentItem><Name>Rope</Name><Quantity>2</Quantity></PaymentItem><PaymentItem><Name>Hook</Name><Quantity>5</Quantity></PaymentItem></PaymentItemInfo></PaymentTransactionDetails></GetTransactionDetailsResponse>"
                    : "<TransactionSearchResponse xmlns=\"urn:ebay:api:PayPalAPI\"><Ack xmlns=\"urn:ebay:apis:eBLBaseComponents\">Success</Ack></TransactionSearchResponse>") + "</SOAP-ENV:Body></SOAP-ENV:Envelope>" }))
            {
                PayPalConnection connection = new PayPalConnection("Schema=SOAP;BaseURL=" + server.BaseUrl + ";User=u;Password=p;Signature=s");

                Assert.Equal(new[] { new object[] { "T1", "Rope", 2 }, new object[] { "T1", "Hook", 5 } }, Values(connection, "SELECT TransactionID, ItemName, Quantity FROM TransactionItems WHERE TransactionID = 'T1'"));
                Assert.Contains("<urn:GetTransactionDetailsRequest><ebl:Version>124.0</ebl:Version><urn:TransactionID>T1</urn:TransactionID></urn:GetTransactionDetailsRequest>", server.Requests.Single().Body);
            }
        }

        [Fact]
        public void Select_WithoutTheKeyItsPathNeeds_IsRefused()
        {
            PayPalConnection connection = new PayPalConnection("BaseURL=http://localhost:1/;OAuthAccessToken=T");

            eH error = Assert.ThrowsAny<eH>(() => Query(connection, "SELECT * FROM CaptureDetails"));

            Assert.Equal("Those columns are required : id", error.Message);
        }

        [Fact]
        public void Select_ServiceError_IsReportedWithItsNameAndMessage()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"name\":\"RESOURCE_NOT_FOUND\",\"message\":\"The specified resource does not exist.\"}", 404)))
            {
                PayPalConnection connection = new PayPalConnection("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                eH error = Assert.ThrowsAny<eH>(() => Query(connection, "SELECT * FROM Webhooks WHERE Id = 'NOPE'"));

                Assert.Equal("RESOURCE_NOT_FOUND => The specified resource does not exist.", error.Message);
                Assert.Equal("/v1/notifications/webhooks/NOPE", server.Requests.Single().PathAndQuery.Split('?')[0]);
            }
        }

        [Fact]
        public void Select_SoapFailure_IsReportedWithItsMessage()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = 200, ContentType = "text/xml",
                Body = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body><TransactionSearchResponse xmlns=\"urn:ebay:api:PayPalAPI\"><Ack xmlns=\"urn:ebay:apis:eBLBaseComponents\">Failure</Ack><Errors xmlns=\"urn:ebay:apis:eBLBaseComponents\">"
                    + "<ShortMessage>Authorization error</ShortMessage><LongMessage>You do not have permission to make this API call</LongMessage><ErrorCode>10007</ErrorCode><SeverityCode>Error</SeverityCode></Errors></TransactionSearchResponse></SOAP-ENV:Body></SOAP-ENV:Envelope>" }))
            {
                PayPalConnection connection = new PayPalConnection("Schema=SOAP;BaseURL=" + server.BaseUrl + ";User=u;Password=p;Signature=s");

                eH error = Assert.ThrowsAny<eH>(() => Query(connection, "SELECT Id FROM Dividend"));

                Assert.Equal("Authorization error. You do not have permission to make this API call", error.Message);
            }
        }
    }
}
