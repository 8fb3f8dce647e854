/*
 * Runs SQL statements and procedure calls for the Authorize.Net provider against a local HTTP
 * server and checks the rows that come back as well as the XML bodies the provider posted. The
 * static constructor sends every request for the sandbox address through ToLocalServer.
 * ToLocalServer rewrites each address onto whatever server the last Server call, or a test itself,
 * put in serverUrl. Select opens a fresh connection for each statement and flattens each row to
 * one pipe-joined string. Transactions, Unsettled and the inline XML strings build the answers the
 * server gives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.CData.AuthorizeNet;
using System.Data.Common;
using System.Net;
using BackEnd.Tests.Providers;
using CData.Core;
using EvdeFen.Sql;
using ProviderEngine;
using Xunit;

namespace BackEnd.Tests.Provider060
{
    /// <summary>
    /// The Authorize.Net provider (060) behind its licence check: the command's statement (made by the provider's
    /// driver) run through its data connection's data-access chain and table scripts against a local HTTP server
    /// that answers the XML API's requests; the sandbox address (fixed in the provider) is sent there through a
    /// WebRequest prefix. The tests share that prefix, so they stay in one class (run one after another).
    /// </summary>
    public class AuthorizeNetProviderTests
    {
        /// <summary>
        /// Namespace of every answer document; the request bodies the tests compare also carry it
        /// as their xmlns.
        /// </summary>
        private const string Api = "AnetApi/xml/v1/schema/AnetApiSchema.xsd";
        /// <summary>
        /// Written by each test before its statements run and read by ToLocalServer for each
        /// request, so it must be set before the first Select of a test.
        /// </summary>
        private static string serverUrl;

        static AuthorizeNetProviderTests()
        {
            // Any WebRequest the provider makes to this prefix is built by ToLocalServer instead,
            // so no request leaves the machine.
            WebRequest.RegisterPrefix("https://apitest.authorize.net/", new ToLocalServer());
        }

        /// <summary>
        /// Starts a server that answers in turn with the given XML documents and points serverUrl
        /// at it; the caller disposes it.
        /// </summary>
        private static LocalHttpServer Server(params string[] answers)
        {
            int next = 0;
            // Once the list runs out, the last answer repeats: with two answers, the third and
            // later requests all get the second one.
            LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "text/xml", Body = answers[Math.Min(next++, answers.Length - 1)] });
            serverUrl = server.BaseUrl;
            return server;
        }

        /// <summary>
        /// Builds the internal data connection directly, which skips the licence check the public
        /// connection makes; "usesandbox" selects the address the static constructor redirects.
        /// </summary>
        private static AuthorizeNetDataConnection Connect(string transactionKey)
        {
            PropertyMap properties = new PropertyMap();
            properties.Set("loginid", "merchant");
            properties.Set("transactionkey", transactionKey);
            properties.Set("usesandbox", "true");
            AuthorizeNetDataConnection connection = new AuthorizeNetDataConnection(ProviderInfo.Descriptor);
            connection.Initialize(properties);
            connection.Open();
            return connection;
        }

        private static List<string> Select(string sql, params QueryParameter[] parameters)
        {
            QueryParameterCollection given = new QueryParameterCollection();
            foreach (QueryParameter parameter in parameters)
            {
                given.Add(parameter);
            }
            // Each call opens its own connection with key "k3y", so every request body checked
            // below carries that key.
            IResultSet result = Drivers.Builtin.AuthorizeNet.CreateStatement(Connect("k3y"), (int)CommandType.Text, sql).ExecuteDataAccess(given);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < result.GetColumnCount(); i++)
                {
                    object value = result.GetValue(i);
                    // Dates are cut to minutes and other values use the invariant culture, so an
                    // amount reads "15.50" whatever the machine's culture.
                    values.Add(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                }
                rows.Add(string.Join("|", values));
            }
            return rows;
        }

        /// <summary>
        /// Builds a transaction list answer with one transaction per id; the day and amount come
        /// from the id's length. For example, "60001" (5 characters) gets 2024-03-05 and 15.50,
        /// while "600002" gets 2024-03-06 and 16.50.
        /// </summary>
        private static string Transactions(params string[] ids)
        {
            string transactions = "";
            foreach (string id in ids)
            {
                transactions += "<transaction><transId>" + id + "</transId><submitTimeUTC>2024-03-0" + id.Length + "T10:15:00Z</submitTimeUTC><settleAmount>1" + id.Length + ".50</settleAmount><subscription><id>S" + id + "</id></subscription></transaction>";
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><getTransactionListResponse xmlns=\"" + Api + "\"><messages><resultCode>Ok</resultCode><message><code>I00001</code><text>Successful.</text></message></messages><transactions>" + transactions + "</transactions></getTransactionListResponse>";
        }

        [Fact]
        public void SelectPostsTheTablesRequestAndReadsTheAnswerIntoRows()
        {
            using (LocalHttpServer server = Server(Transactions("60001", "600002")))
            {
                List<string> rows = Select("SELECT TransId, SubmitTime, SettleAmount, SubscriptionId FROM TransactionList WHERE BatchId = @batch", new QueryParameter("@batch", "9876"));

                // The DateTime value is read from submitTimeUTC and shown to the minute;
                // SubscriptionId comes from the nested subscription id.
                Assert.Equal(new[] { "60001|2024-03-05 10:15|15.50|S60001", "600002|2024-03-06 10:15|16.50|S600002" }, rows);
                LocalHttpServer.Request request = Assert.Single(server.Requests);
                Assert.Equal("POST /xml/v1/request.api", request.Method + " " + request.PathAndQuery);
                // The first page asks for 1000 rows at offset 1, so pages here are counted from 1,
                // not 0; the @batch parameter's value lands in batchId.
                Assert.Equal("<getTransactionListRequest xmlns=\"" + Api + "\"><merchantAuthentication><name>merchant</name><transactionKey>k3y</transactionKey></merchantAuthentication><batchId>9876</batchId><sorting><orderBy>id</orderBy><orderDescending>false</orderDescending></sorting><paging><limit>1000</limit><offset>1</offset></paging></getTransactionListRequest>", request.Body);
            }
        }

        [Fact]
        public void TheSchemaListsTheTablesAndTheirColumnsFromTheTableScripts()
        {
            AuthorizeNetDataConnection connection = Connect("k3y");

            // sys_extensionColumns is expected to stay out of the table list even though the
            // schema is read from the table scripts.
            Assert.Contains(connection.GetTables(null, null, null), table => table.GetTableName() == "SettledBatchList");
            Assert.DoesNotContain(connection.GetTables(null, null, null), table => table.GetTableName() == "sys_extensionColumns");
            ColumnInfo submitTime = Assert.Single(connection.GetColumns(null, null, "TransactionList"), column => column.GetColumnName() == "SubmitTime");
            Assert.Equal((int)DbType.DateTime, submitTime.GetDataType());
            // The column's extra info keeps the XML element it is read from, which differs in name
            // from the column.
            Assert.Equal("submitTimeUTC", submitTime.GetExtraInfo("other:xPath"));
            Assert.Contains(connection.GetProcedureParameters(null, null, "ChargeCreditCard"), parameter => parameter.GetParameterName() == "CardNumber");
        }

        [Fact]
        public void TheWhereOrderAndColumnListAreAppliedToTheRowsThatComeBack()
        {
            string transactions = "";
            // Four transactions, of which 11 and 13 have LastName "Quince"; 14's "Quincey" must
            // not match an equality test.
            foreach (string row in new[] { "11|Ann|Quince", "12|Bob|Tate", "13|Cy|Quince", "14|Di|Quincey" })
            {
                string[] values = row.Split('|');
                transactions += "<transaction><transId>" + values[0] + "</transId><firstName>" + values[1] + "</firstName><lastName>" + values[2] + "</lastName></transaction>";
            }
            using (LocalHttpServer server = Server("<getTransactionListResponse xmlns=\"" + Api + "\"><messages><resultCode>Ok</resultCode></messages><transactions>" + transactions + "</transactions></getTransactionListResponse>"))
            {
                List<string> rows = Select("SELECT FirstName, TransId AS Id FROM TransactionList WHERE BatchId = '5' AND LastName = 'Quince' ORDER BY TransId DESC");

                // BatchId went into the request, while LastName, ORDER BY and the aliased column
                // list were applied to the answer. That leaves 13 then 11, with FirstName first as
                // the list names it.
                Assert.Equal(new[] { "Cy|13", "Ann|11" }, rows);
                Assert.Contains("<batchId>5</batchId>", Assert.Single(server.Requests).Body);
            }
        }

        [Fact]
        public void KeyValuesJoinedByOrAreAskedForOneByOne()
        {
            // The first request gets Transactions("1") and the second Transactions("22"), in the
            // order the OR names the keys.
            using (LocalHttpServer server = Server(Transactions("1"), Transactions("22")))
            {
                List<string> rows = Select("SELECT TransId, BatchId FROM TransactionList WHERE BatchId = '7' OR BatchId = '8'");

                // BatchId is not in the answers' XML; each row's BatchId is the key value its
                // request asked for.
                Assert.Equal(new[] { "1|7", "22|8" }, rows);
                Assert.Equal(2, server.Requests.Count);
                Assert.Contains("<batchId>8</batchId>", server.Requests[1].Body);
            }
        }

        [Fact]
        public void SettledBatchesAreAskedForPerThirtyDayWindowPageByPage()
        {
            // Counts the requests, so each answer holds a batch with the next id: 1 for the first
            // request, 2 for the second.
            int batch = 0;
            // Each answer's batch is settled one day ago, so it falls inside whatever window was
            // asked for.
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Body = "<getSettledBatchListResponse xmlns=\"" + Api + "\"><messages><resultCode>Ok</resultCode></messages><batchList><batch><batchId>" + ++batch + "</batchId><settlementTimeUTC>" + DateTime.UtcNow.AddDays(-1).ToString("s") + "Z</settlementTimeUTC><settlementState>settledSuccessfully</settlementState></batch></batchList></getSettledBatchListResponse>" }))
            {
                serverUrl = server.BaseUrl;
                string from = DateTime.UtcNow.AddDays(-40).ToString("yyyy-MM-dd");

                // A start 40 days back spans two 30-day windows up to today, hence two requests
                // and two batches.
                List<string> rows = Select("SELECT BatchId, SettlementState FROM SettledBatchList WHERE SettlementTime >= '" + from + "' AND IncludeStatistics = 'false'");

                Assert.Equal(new[] { "1|settledSuccessfully", "2|settledSuccessfully" }, rows);
                Assert.Equal(2, server.Requests.Count);
                Assert.Contains("<firstSettlementDate>" + from + "T00:00:00Z</firstSettlementDate>", server.Requests[0].Body);
            }
        }

        [Fact]
        public void AProcedureChargesTheCardAndGivesTheTransactionsOutputs()
        {
            // One approved answer; the test reads its response code, message code and text,
            // transaction id and AVS code as the procedure's outputs.
            using (LocalHttpServer server = Server("<createTransactionResponse xmlns=\"" + Api + "\"><messages><resultCode>Ok</resultCode></messages><transactionResponse><responseCode>1</responseCode><avsResultCode>Y</avsResultCode><transId>2000</transId><messages><message><code>1</code><description>This transaction has been approved.</description></message></messages></transactionResponse></createTransactionResponse>"))
            {
                QueryParameterCollection given = new QueryParameterCollection();
                // Each "Name=Value" pair becomes an @-prefixed parameter; TransId is given as
                // well, but the body check below covers only the payment part.
                foreach (string pair in new[] { "TransId=7", "Amount=5.00", "CardNumber=4111111111111111", "ExpirationMonth=12", "ExpirationYear=2030", "CardCode=123" })
                {
                    given.Add(new QueryParameter("@" + pair.Split('=')[0], pair.Split('=')[1]));
                }

                IResultSet result = Drivers.Builtin.AuthorizeNet.CreateStatement(Connect("k3y"), (int)CommandType.StoredProcedure, "ChargeCreditCard").ExecuteDataAccess(given);

                Assert.True(result.Next());
                Assert.Equal(new object[] { "1", "1", "This transaction has been approved.", "2000", "Y" }, new[] { result.GetValue(0), result.GetValue(1), result.GetValue(2), result.GetValue(3), result.GetValue(4) });
                // ExpirationYear and ExpirationMonth are joined into one "2030-12" date, and the
                // charge is sent as an auth-and-capture transaction.
                Assert.Contains("<transactionType>authCaptureTransaction</transactionType><amount>5.00</amount><payment><creditCard><cardNumber>4111111111111111</cardNumber><expirationDate>2030-12</expirationDate><cardCode>123</cardCode>", Assert.Single(server.Requests).Body);
            }
        }

        [Fact]
        public void AnErrorAnswerIsRefusedWithItsText()
        {
            using (LocalHttpServer server = Server("<getTransactionListResponse xmlns=\"" + Api + "\"><messages><resultCode>Error</resultCode><message><code>E00007</code><text>User authentication failed due to invalid authentication values.</text></message></messages></getTransactionListResponse>"))
            {
                // An answer whose resultCode is Error becomes an exception carrying the message
                // text, not an empty result.
                Exception error = Assert.ThrowsAny<Exception>(() => Select("SELECT * FROM TransactionList WHERE BatchId = '1'"));
                Assert.Contains("User authentication failed due to invalid authentication values.", error.Message);
            }
        }

        [Fact]
        public void AMissingTransactionKeyOrAnUnknownTableIsRefusedBeforeAnyRequest()
        {
            using (LocalHttpServer server = Server(Transactions("1")))
            {
                // Connect("") opens without complaint; the missing key is only refused when the
                // statement runs.
                Exception missing = Assert.ThrowsAny<Exception>(() => Drivers.Builtin.AuthorizeNet.CreateStatement(Connect(""), (int)CommandType.Text, "SELECT * FROM TransactionList WHERE BatchId = '1'").ExecuteDataAccess(new QueryParameterCollection()));
                Assert.Equal("Connection property TransactionKey is required", missing.Message);
                Exception unknown = Assert.ThrowsAny<Exception>(() => Select("SELECT * FROM Nowhere"));
                Assert.Contains("The table Nowhere does not exist.", unknown.Message);
                // Both refusals happen before anything is posted, so the server records no
                // request.
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void ThePublicConnectionRefusesEveryRuntimeAndOemKey()
        {
            using (LocalHttpServer server = Server(Transactions("1")))
            {
                // The public ADO.NET connection runs the licence check that the internal
                // connection built by Connect skips.
                AuthorizeNetConnection connection = (AuthorizeNetConnection)AuthorizeNetProviderFactory.Instance.CreateConnection();
                connection.ConnectionString = "LoginID=merchant;TransactionKey=k3y;UseSandbox=true;RTK=ABC;OEMKey=XYZ";

                // Giving RTK and OEMKey in the connection string leaves the runtime licence check
                // off.
                Assert.False(connection.CheckRuntimeLicense);
                // The command is run without an explicit Open; the licence refusal surfaces as the
                // inner exception.
                Exception error = Assert.ThrowsAny<Exception>(() => new AuthorizeNetCommand("SELECT * FROM TransactionList WHERE BatchId = '1'", connection).ExecuteReader());
                Assert.IsType<LicenseException>(error.InnerException);
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void ARefusedOpenLeavesNoConnectionThatRunsCommands()
        {
            using (LocalHttpServer server = Server(Transactions("1")))
            {
                DbConnection connection = AuthorizeNetProviderFactory.Instance.CreateConnection();
                connection.ConnectionString = "LoginID=merchant;TransactionKey=k3y;UseSandbox=true";
                // With no licence the open fails, and the connection must be left Closed, not half
                // open.
                Assert.ThrowsAny<Exception>(() => connection.Open());
                Assert.Equal(ConnectionState.Closed, connection.State);

                DbCommand command = connection.CreateCommand();
                command.CommandText = "SELECT * FROM TransactionList WHERE BatchId = '1'";
                // Commands made from the refused connection fail with the licence error again for
                // both reader and non-query execution, and none reaches the server.
                Assert.IsType<LicenseException>(Assert.ThrowsAny<Exception>(() => command.ExecuteReader()).InnerException);
                Assert.IsType<LicenseException>(Assert.ThrowsAny<Exception>(() => command.ExecuteNonQuery()).InnerException);
                Assert.Empty(server.Requests);
            }
        }

        /// <summary>
        /// Builds an unsettled-transaction answer for ids 60000+from through 60000+to. Every third
        /// row is "Medlar" (60003, 60006, ...) and the rest "Quince". Amounts equal i + .25, except
        /// i = 6 gives 60.25 and i = 8 gives 80.25, so those two rank highest.
        /// </summary>
        private static string Unsettled(int from, int to)
        {
            string transactions = "";
            for (int i = from; i <= to; i++)
            {
                transactions += "<transaction><transId>" + (60000 + i) + "</transId><lastName>" + (i % 3 == 0 ? "Medlar" : "Quince") + "</lastName><settleAmount>" + (i == 8 ? 80 : i == 6 ? 60 : i) + ".25</settleAmount></transaction>";
            }
            return "<getUnsettledTransactionListResponse xmlns=\"" + Api + "\"><messages><resultCode>Ok</resultCode></messages><transactions>" + transactions + "</transactions></getUnsettledTransactionListResponse>";
        }

        [Fact]
        public void LimitOffsetPagesKeysAndDateBoundsGiveTheRowsTheStatementNames()
        {
            string day = DateTime.UtcNow.AddDays(-3).ToString("yyyy-MM-dd");
            // The offset test comes first because the second page's request also names the
            // unsettled list. Requests that are neither paged nor for settled batches are
            // transaction lists, answered with 90021 for batch 9002 and 90031 otherwise.
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "text/xml", Body =
                request.Body.Contains("<offset>2</offset>") ? Unsettled(1001, 1150) : request.Body.Contains("Unsettled") ? Unsettled(1, 1000)
                : request.Body.Contains("SettledBatch") ? "<getSettledBatchListResponse xmlns=\"" + Api + "\"><messages><resultCode>Ok</resultCode></messages><batchList><batch><batchId>9001</batchId><settlementTimeUTC>" + day + "T00:00:00Z</settlementTimeUTC></batch><batch><batchId>9002</batchId><settlementTimeUTC>" + day + "T15:30:00Z</settlementTimeUTC></batch></batchList></getSettledBatchListResponse>"
                : Transactions(request.Body.Contains("9002") ? "90021" : "90031") }))
            {
                serverUrl = server.BaseUrl;
                // Among 60001 to 60009, sorting by amount descending puts 60008 (80.25) then 60006
                // (60.25) first.
                Assert.Equal(new[] { "60008", "60006" }, Select("SELECT TransId FROM UnsettledTransactionList WHERE TransId < '60010' ORDER BY SettleAmount DESC LIMIT 2"));
                Assert.Equal(new[] { "60003|Medlar" }, Select("SELECT TransId, LastName FROM UnsettledTransactionList WHERE LastName = 'Medlar' LIMIT 1"));
                // OFFSET 3 skips 60001 to 60003, and LIMIT 2 keeps 60004 and 60005.
                Assert.Equal(new[] { "60004", "60005" }, Select("SELECT TransId FROM UnsettledTransactionList WHERE TransId < '60010' LIMIT 2 OFFSET 3"));
                // The first page holds 1000 rows, so a second page at offset 2 is fetched;
                // together they make 1150 rows.
                Assert.Equal(new[] { "1150" }, Select("SELECT COUNT(*) FROM UnsettledTransactionList"));
                Assert.Contains("<paging><limit>1000</limit><offset>2</offset></paging>", server.Requests[server.Requests.Count - 1].Body);

                // A range on BatchId, or an OR that mixes it with another column, is refused,
                // since each request needs one exact batch id.
                Assert.Contains("BatchId must be specified", Assert.ThrowsAny<Exception>(() => Select("SELECT TransId FROM TransactionList WHERE BatchId >= '9002' AND BatchId <= '9003'")).Message);
                Assert.Contains("BatchId must be specified", Assert.ThrowsAny<Exception>(() => Select("SELECT TransId FROM TransactionList WHERE BatchId = '9002' OR LastName = 'Medlar'")).Message);
                // IN is sent as one request per value, and each row's BatchId is the value asked
                // for.
                Assert.Equal(new[] { "90021|9002", "90031|9003" }, Select("SELECT TransId, BatchId FROM TransactionList WHERE BatchId IN ('9002', '9003')"));
                // The equality narrows the IN to 9002 alone.
                Assert.Equal(new[] { "90021|9002" }, Select("SELECT TransId, BatchId FROM TransactionList WHERE BatchId = '9002' AND BatchId IN ('9002', '9003')"));
                // Batch 9001 settled at midnight of that day and is not strictly greater than it;
                // 9002 at 15:30 is.
                Assert.Equal(new[] { "9002" }, Select("SELECT BatchId FROM SettledBatchList WHERE SettlementTime > '" + day + "'"));
            }
        }

        [Fact]
        public void ProceduresSendTheGivenDescriptionAndRefuseAnErrorAnswer()
        {
            using (LocalHttpServer server = Server("<createTransactionResponse xmlns=\"" + Api + "\"><messages><resultCode>Error</resultCode><message><code>E00007</code><text>User authentication failed due to invalid authentication values.</text></message></messages></createTransactionResponse>"))
            {
                // Each entry is a procedure name and the parameter name it takes for the
                // description; both are expected in the same order element.
                foreach (string procedure in new[] { "CaptureTransaction|Orderdescription", "ChargeCreditCard|TransactionDescription" })
                {
                    QueryParameterCollection given = new QueryParameterCollection();
                    foreach (string pair in new[] { "TransId=7", "Amount=5.00", "CardNumber=4111111111111111", "ExpirationMonth=12", "ExpirationYear=2030", "CardCode=123", "InvoiceNumber=INV1", procedure.Split('|')[1] + "=Books" })
                    {
                        given.Add(new QueryParameter("@" + pair.Split('=')[0], pair.Split('=')[1]));
                    }
                    // Next() is called so that the answer is read inside the lambda; every answer
                    // here is the error document.
                    Exception error = Assert.ThrowsAny<Exception>(() => Drivers.Builtin.AuthorizeNet.CreateStatement(Connect("bad"), (int)CommandType.StoredProcedure, procedure.Split('|')[0]).ExecuteDataAccess(given).Next());
                    Assert.Contains("User authentication failed", error.Message);
                    // The request is checked after the failure: it was sent with the invoice
                    // number and description before the error came back.
                    Assert.Contains("<order><invoiceNumber>INV1</invoiceNumber><description>Books</description></order>", server.Requests[server.Requests.Count - 1].Body);
                }
            }
        }

        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                // The redirected address keeps the sandbox path and query; the leading slash is
                // trimmed because serverUrl is joined directly in front of it.
                return WebRequest.CreateDefault(new Uri(serverUrl + uri.PathAndQuery.TrimStart('/')));
            }
        }
    }
}
