using System;
using System.Collections.Generic;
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

        /// <summary>Runs sql through the provider's data-access chain (ImH.v) and reads the rows as text.</summary>
        private static List<string[]> Query(sT connection, string sql)
        {
            IDataAccess access = ImH.v(connection, DataAccessOptions.None);
            IResultSet result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), null, 0);
            List<string[]> rows = new List<string[]>();
            while (result.Next())
                rows.Add(Enumerable.Range(0, result.GetColumnCount()).Select(index => (string)result.GetValue(index)).ToArray());
            return rows;
        }

        [Fact]
        public void Select_GetsTokenThenReadsWebhooks()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                request.PathAndQuery.StartsWith("/v1/oauth2/token")
                    ? Json("{\"access_token\":\"TOKEN1\",\"expires_in\":3600}")
                    : Json("{\"webhooks\":[{\"id\":\"W1\",\"url\":\"https://shop.test/a\"},{\"id\":\"W2\",\"url\":\"https://shop.test/b\"}]}")))
            {
                sT connection = new sT("BaseURL=" + server.BaseUrl + ";OAuthClientId=client;OAuthClientSecret=secret");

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
                sT connection = new sT("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                List<string[]> rows = Query(connection, "SELECT Id FROM SaleDetails WHERE Id = 'S1' OR Id = 'S2'");

                Assert.Equal(new[] { "/v1/payments/sale/S1", "/v1/payments/sale/S2" }, server.Requests.Select(request => request.PathAndQuery.Split('?')[0]));
                Assert.Equal(new[] { "S1", "S2" }, rows.Select(row => row[0]));
            }
        }

        [Fact]
        public void Select_WithoutTheKeyItsPathNeeds_IsRefused()
        {
            sT connection = new sT("BaseURL=http://localhost:1/;OAuthAccessToken=T");

            eH error = Assert.ThrowsAny<eH>(() => Query(connection, "SELECT * FROM CaptureDetails"));

            Assert.Equal("Those columns are required : id", error.Message);
        }

        [Fact]
        public void Select_ServiceError_IsReportedWithItsNameAndMessage()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"name\":\"RESOURCE_NOT_FOUND\",\"message\":\"The specified resource does not exist.\"}", 404)))
            {
                sT connection = new sT("BaseURL=" + server.BaseUrl + ";OAuthAccessToken=T");

                eH error = Assert.ThrowsAny<eH>(() => Query(connection, "SELECT * FROM Webhooks WHERE Id = 'NOPE'"));

                Assert.Equal("RESOURCE_NOT_FOUND => The specified resource does not exist.", error.Message);
                Assert.Equal("/v1/notifications/webhooks/NOPE", server.Requests.Single().PathAndQuery.Split('?')[0]);
            }
        }
    }
}
