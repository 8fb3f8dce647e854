using System;
using System.Collections.Generic;
using System.Data.CData.ServiceNow;
using System.Linq;
using App.Data;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider094
{
    /// <summary>
    /// Part 094 (ServiceNow): a query through the command's statement, the data-access chain and the REST request to a
    /// local ServiceNow table API, the schema readers, and the part's rules (licence, required URL).
    /// </summary>
    public class ServiceNowProviderTests
    {
        private static LocalHttpServer.Reply Json(string body, int total = 0)
        {
            var reply = new LocalHttpServer.Reply { ContentType = "application/json", Body = body };
            reply.Headers["X-Total-Count"] = total.ToString();
            return reply;
        }

        private static LocalHttpServer.Reply Answer(LocalHttpServer.Request request)
        {
            var path = request.PathAndQuery;
            if (path.StartsWith("/api/now/v1/table/sys_db_object"))
                return Json("{\"result\":[{\"sys_id\":\"t1\",\"name\":\"incident\",\"super_class\":\"\"}]}");
            if (path.StartsWith("/api/now/v1/table/sys_dictionary"))
                return Json("{\"result\":["
                    + "{\"name\":\"incident\",\"element\":\"sys_id\",\"internal_type\":{\"value\":\"GUID\"},\"max_length\":\"32\"},"
                    + "{\"name\":\"incident\",\"element\":\"number\",\"internal_type\":{\"value\":\"string\"},\"max_length\":\"40\"},"
                    + "{\"name\":\"incident\",\"element\":\"short_description\",\"internal_type\":{\"value\":\"string\"},\"max_length\":\"160\"},"
                    + "{\"name\":\"incident\",\"element\":\"sys_updated_on\",\"internal_type\":{\"value\":\"glide_date_time\"},\"max_length\":\"40\"}]}");
            if (path.StartsWith("/api/now/v1/table/sys_audit_delete"))
                return Json("{\"result\":[{\"payload\":\"<xml><incident><sys_id>d9</sys_id><number>INC009</number><short_description>Gone</short_description></incident></xml>\"}]}", 1);
            if (path.StartsWith("/api/now/v1/table/incident"))
                return Json("{\"result\":[{\"sys_id\":\"a1\",\"number\":\"INC001\",\"short_description\":\"Printer down\"}]}", 1);
            return new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"error\":{\"message\":\"No such table\"}}" };
        }

        private static NativeDataConnection Connect(string url)
        {
            var connection = new ConnectionSession(ProviderConstants.A);
            var properties = new UserInputCollection();
            if (url != null) properties.w("url", url.TrimEnd('/'));
            properties.w("user", "admin");
            properties.w("password", "secret");
            properties.w("authscheme", "Basic");
            connection.a(properties);
            return connection;
        }

        [Fact]
        public void SelectRunsThroughTheTableApiAndGivesRows()
        {
            using (var server = new LocalHttpServer(Answer))
            {
                var connection = Connect(server.BaseUrl);
                var statement = new StatementFactory().qH(connection, 1, "SELECT number, short_description FROM incident WHERE number = @n");
                var parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@n", 16, "INC001"));
                var rows = statement.ExecuteReader(parameters);

                Assert.Equal(new[] { "number", "short_description" }, rows.GetMetadata().Select(c => c.GetColumnName()).ToArray());
                Assert.True(rows.Next());
                Assert.Equal("INC001", rows.GetValue(0));
                Assert.Equal("Printer down", rows.GetValue(1));
                Assert.False(rows.Next());

                var query = server.Requests.Last(r => r.PathAndQuery.StartsWith("/api/now/v1/table/incident"));
                Assert.Contains("sysparm_query=number=INC001", query.PathAndQuery);
                Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("admin:secret")), query.Headers["Authorization"]);
            }
        }

        [Fact]
        public void GetDeletedReadsTheAuditOfDeletedRows()
        {
            using (var server = new LocalHttpServer(Answer))
            {
                var connection = Connect(server.BaseUrl);
                var rows = new StatementFactory().qH(connection, 1, "GETDELETED FROM incident WHERE sys_updated_on > '2024-01-01'").ExecuteReader(new QueryParameterCollection());

                Assert.True(rows.Next());
                var names = rows.GetMetadata().Select(c => c.GetColumnName()).ToList();
                Assert.Equal("INC009", rows.GetValue(names.IndexOf("number")));
                Assert.False(rows.Next());
                var query = server.Requests.Last(r => r.PathAndQuery.StartsWith("/api/now/v1/table/sys_audit_delete"));
                Assert.EndsWith("sysparm_query=tablename=incident^sys_updated_on>2024-01-01 00:00:00", Uri.UnescapeDataString(query.PathAndQuery));
            }
        }

        [Fact]
        public void SchemaReadersListTablesAndColumns()
        {
            using (var server = new LocalHttpServer(Answer))
            {
                var connection = Connect(server.BaseUrl);
                Assert.Equal(new[] { "incident" }, connection.GetTables(null, null, null).Select(t => t.GetTableName()).ToArray());
                var columns = connection.GetColumns(null, null, "incident");
                Assert.Equal(new[] { "sys_id", "number", "short_description", "sys_tags", "sys_updated_on" }, columns.Select(c => c.GetColumnName()).ToArray());
                Assert.True(columns[0].GetIsKey());
            }
        }

        [Fact]
        public void MissingUrlAndInstanceIsRefused()
        {
            var connection = Connect(null);
            var error = Assert.ThrowsAny<Exception>(() => connection.GetTables(null, null, null));
            Assert.Contains("Parameter url is required in the connection string", error.Message);
        }

        [Fact]
        public void OpeningWithoutALicenceIsRefused()
        {
            var connection = new ServiceNowConnection("URL=http://localhost:1;User=admin;Password=secret");
            Assert.ThrowsAny<Exception>(() => connection.Open());
            Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
        }
    }
}
