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

        /// <summary>Five incidents, read two a page; like a service that takes no condition, every row comes back.</summary>
        private static LocalHttpServer.Reply Incidents(LocalHttpServer.Request request)
        {
            var path = request.PathAndQuery;
            if (path.StartsWith("/api/now/v1/table/sys_dictionary"))
                return Json("{\"result\":[" + string.Join(",", new[] { "sys_id:GUID", "short_description:string", "priority:integer", "category:string" }.Select(c =>
                    "{\"name\":\"incident\",\"element\":\"" + c.Split(':')[0] + "\",\"internal_type\":{\"value\":\"" + c.Split(':')[1] + "\"},\"max_length\":\"40\"}")) + "]}");
            if (request.Method == "DELETE")
                return new LocalHttpServer.Reply { Status = 204 };
            if (!path.StartsWith("/api/now/v1/table/incident?"))
                return Answer(request);
            var rows = new[] { "inc0001:Printer jam:1:hardware", "inc0002:Router down:2:network", "inc0003:Printer jam:4:hardware", "inc0004:Email slow:3:software", "inc0005:VPN fails:4:network" }
                .Select(r => r.Split(':')).Select(v => "{\"sys_id\":\"" + v[0] + "\",\"short_description\":\"" + v[1] + "\",\"priority\":\"" + v[2] + "\",\"category\":\"" + v[3] + "\"}");
            var offset = System.Text.RegularExpressions.Regex.Match(path, "sysparm_offset=(\\d+)");
            var limit = System.Text.RegularExpressions.Regex.Match(path, "sysparm_limit=(\\d+)");
            return Json("{\"result\":[" + string.Join(",", rows.Skip(offset.Success ? int.Parse(offset.Groups[1].Value) : 0).Take(int.Parse(limit.Groups[1].Value))) + "]}", 5);
        }

        /// <summary>The incidents, incident extending task, and a database view u_inc_view of three of their fields (prefix inc).</summary>
        private static LocalHttpServer.Reply IncidentView(LocalHttpServer.Request request)
        {
            var path = request.PathAndQuery;
            if (path.StartsWith("/api/now/v1/table/sys_db_object"))
                return Json("{\"result\":[{\"sys_id\":\"t0\",\"name\":\"task\"},{\"sys_id\":\"t1\",\"name\":\"incident\",\"super_class\":{\"value\":\"t0\"}}]}");
            if (path.StartsWith("/api/now/v1/table/sys_db_view_table_field"))
                return Json("{\"result\":[" + string.Join(",", new[] { "sys_id", "short_description", "priority" }.Select(f => "{\"view_table\":{\"value\":\"vt1\"},\"field\":\"" + f + "\"}")) + "]}");
            if (path.StartsWith("/api/now/v1/table/sys_db_view_table"))
                return Json("{\"result\":[{\"sys_id\":\"vt1\",\"view\":{\"value\":\"v1\"},\"table\":\"incident\",\"variable_prefix\":\"inc\"}]}");
            if (path.StartsWith("/api/now/v1/table/sys_db_view"))
                return Json("{\"result\":[{\"sys_id\":\"v1\",\"name\":\"u_inc_view\"}]}");
            var reply = Incidents(new LocalHttpServer.Request { Method = request.Method, PathAndQuery = path.Replace("/u_inc_view?", "/incident?") });
            if (path.StartsWith("/api/now/v1/table/sys_dictionary"))
                reply.Body = reply.Body.Replace("{\"result\":[", "{\"result\":[{\"name\":\"task\",\"element\":\"number\",\"internal_type\":{\"value\":\"string\"}},");
            if (path.StartsWith("/api/now/v1/table/u_inc_view?"))
                reply.Body = System.Text.RegularExpressions.Regex.Replace(reply.Body, "\"(\\w+)\":\"", "\"inc_$1\":\"");
            return reply;
        }

        private static object[] Column(NativeDataConnection connection, string sql, int index = 0)
        {
            var rows = new StatementFactory().qH(connection, 1, sql).ExecuteReader(new QueryParameterCollection());
            var values = new List<object>();
            while (rows.Next()) values.Add(rows.GetValue(index));
            return values.ToArray();
        }

        private static NativeDataConnection Connect(string url, bool views = false)
        {
            var connection = new ConnectionSession(ProviderConstants.A);
            var properties = new UserInputCollection();
            if (url != null) properties.w("url", url.TrimEnd('/'));
            properties.w("user", "admin");
            properties.w("password", "secret");
            properties.w("authscheme", "Basic");
            properties.w("pagesize", "2");
            if (views) properties.w("includedatabaseviews", "true");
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
        public void WhatTheEncodedQueryCannotSayIsAppliedToTheRows()
        {
            using (var server = new LocalHttpServer(Incidents))
            {
                var connection = Connect(server.BaseUrl);
                Assert.Equal(new object[] { "inc0002", "inc0004", "inc0005" }, Column(connection, "SELECT sys_id FROM incident WHERE NOT short_description = 'Printer jam'"));
                Assert.Empty(Column(connection, "SELECT sys_id FROM incident WHERE category = 'network' AND short_description LIKE 'R_oter%'"));
                Assert.Equal(new object[] { "inc0003", "inc0005" }, Column(connection, "SELECT sys_id FROM incident WHERE category = 'hardware' AND priority = 4 OR sys_id = 'inc0005'"));
                Assert.Equal(new object[] { 4, 3 }, Column(connection, "SELECT sys_id, priority AS p FROM incident ORDER BY p DESC LIMIT 2 OFFSET 1", 1));
                Assert.Equal(new object[] { "inc0004" }, Column(connection, "SELECT sys_id FROM incident WHERE short_description IN ('Email slow', 'Printer jam, tray 2') OR category = 'soft^ware'"));
                Assert.DoesNotContain(server.Requests, r => r.PathAndQuery.Contains("Printer jam") || r.PathAndQuery.Contains("^ORsys_id"));
            }
        }

        [Fact]
        public void UpdateAndDeleteTakeOnlyTheKeyAsTheirWhere()
        {
            using (var server = new LocalHttpServer(r => r.Method == "PATCH" ? Json("{\"result\":{\"sys_id\":\"inc0003\",\"category\":\"\"}}") : Incidents(r)))
            {
                var connection = Connect(server.BaseUrl);
                var error = Assert.ThrowsAny<Exception>(() => Column(connection, "UPDATE incident SET priority = 9 WHERE sys_id = 'inc0003' AND priority = 9"));
                Assert.Contains("takes only sys_id = value", error.Message);
                Assert.ThrowsAny<Exception>(() => Column(connection, "DELETE FROM incident WHERE sys_id = 'inc0004' OR sys_id = 'inc0005'"));
                Assert.ThrowsAny<Exception>(() => Column(connection, "DELETE FROM incident WHERE sys_id = 'inc0004' AND sys_id = 'inc0005'"));
                Assert.DoesNotContain(server.Requests, r => r.Method == "PATCH" || r.Method == "DELETE");

                Assert.Equal(1, new StatementFactory().qH(connection, 1, "DELETE FROM incident WHERE sys_id = 'inc0004'").ExecuteReader(new QueryParameterCollection()).GetRowsAffected());
                Assert.Equal("/api/now/v1/table/incident/inc0004", server.Requests.Single(r => r.Method == "DELETE").PathAndQuery);
                Column(connection, "UPDATE incident SET category = NULL WHERE sys_id = 'inc0003'");
                Assert.Equal("{\"category\":\"\"}", server.Requests.Single(r => r.Method == "PATCH").Body);
            }
        }

        /// <summary>category as a reference field: a value comes as {link, value}, an empty one as "" (first on its page).</summary>
        [Fact]
        public void EmptyFieldsReadAsNull()
        {
            using (var server = new LocalHttpServer(r => { var reply = Incidents(r); reply.Body = System.Text.RegularExpressions.Regex.Replace(reply.Body.Replace("\"category\":\"hardware\"", "\"category\":\"\"").Replace("category\",\"internal_type\":{\"value\":\"string", "category\",\"internal_type\":{\"value\":\"reference"), "\"category\":\"(\\w+)\"", "\"category\":{\"link\":\"l\",\"value\":\"$1\"}"); return reply; }))
            {
                var connection = Connect(server.BaseUrl);
                Assert.Equal(new object[] { "inc0001", "inc0003" }, Column(connection, "SELECT sys_id FROM incident WHERE category IS NULL"));
                Assert.Equal(new object[] { 3 }, Column(connection, "SELECT COUNT(category) FROM incident"));
                Assert.Equal(new object[] { null, "network", null, "software", "network" }, Column(connection, "SELECT category FROM incident"));
            }
        }

        [Fact]
        public void DatabaseViewsAndParentTablesGiveTheirColumnsAndRows()
        {
            using (var server = new LocalHttpServer(IncidentView))
            {
                var connection = Connect(server.BaseUrl, true);
                Assert.Contains("number", connection.GetColumns(null, null, "incident").Select(c => c.GetColumnName()));
                Assert.Equal(new[] { "inc_sys_id", "inc_priority", "inc_short_description" }, connection.GetColumns(null, null, "u_inc_view").Select(c => c.GetColumnName()).ToArray());
                const string sql = "SELECT inc_sys_id, inc_priority FROM u_inc_view WHERE NOT inc_short_description = 'Printer jam' ORDER BY inc_priority DESC";
                Assert.Equal(new object[] { "inc0005", "inc0004", "inc0002" }, Column(connection, sql));
                Assert.Equal(new object[] { 4, 3, 2 }, Column(connection, sql, 1));
            }
        }

        /// <summary>Listed with every table, a view's plain columns read their own prefixed fields.</summary>
        [Fact]
        public void ViewColumnsListedWithAllTablesReadTheirPrefixedFields()
        {
            using (var server = new LocalHttpServer(IncidentView))
            {
                var columns = Connect(server.BaseUrl, true).GetColumns(null, null, null).Where(c => c.GetColumnName().StartsWith("inc_"));
                Assert.Equal(new[] { "inc_sys_id=inc_sys_id", "inc_priority=inc_priority", "inc_short_description=inc_short_description" },
                    columns.Select(c => c.GetColumnName() + "=" + c.GetExtraInfo("other:projection")).ToArray());
            }
        }

        /// <summary>With active a boolean: 0 goes out as false; a date-time goes out as given (UTC, as the rows read), whatever the machine's zone.</summary>
        [Fact]
        public void ConditionValuesGoOutInTheServicesForm()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            using (var server = new LocalHttpServer(r => { var reply = Answer(r); reply.Body = reply.Body.Replace("{\"name\":\"incident\",\"element\":\"number\"", "{\"name\":\"incident\",\"element\":\"active\",\"internal_type\":{\"value\":\"boolean\"}},{\"name\":\"incident\",\"element\":\"number\""); return reply; }))
            {
                try
                {
                    Environment.SetEnvironmentVariable("TZ", "America/New_York");
                    TimeZoneInfo.ClearCachedData();
                    Column(Connect(server.BaseUrl), "SELECT number FROM incident WHERE active = 0 AND sys_updated_on < '2024-02-15 09:00:00'");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TZ", zone);
                    TimeZoneInfo.ClearCachedData();
                }
                Assert.Contains("sysparm_query=active=false^sys_updated_on<2024-02-15 09:00:00^", server.Requests.Last().PathAndQuery);
            }
        }

        /// <summary>SUM and AVG are read from the stats API and come as numbers.</summary>
        [Fact]
        public void SumAndAverageComeAsNumbers()
        {
            using (var server = new LocalHttpServer(r => r.PathAndQuery.StartsWith("/api/now/v1/stats/incident?") ? Json("{\"result\":{\"stats\":{\"sum\":{\"priority\":\"14\"},\"avg\":{\"priority\":\"2.8\"}}}}") : Incidents(r)))
            {
                var rows = new StatementFactory().qH(Connect(server.BaseUrl), 1, "SELECT SUM(priority), AVG(priority) FROM incident WHERE category = 'network'").ExecuteReader(new QueryParameterCollection());
                Assert.True(rows.Next());
                Assert.Equal(new object[] { 14m, 2.8m }, new[] { rows.GetValue(0), rows.GetValue(1) });
                Assert.Contains(server.Requests, r => r.PathAndQuery.StartsWith("/api/now/v1/stats/incident?sysparm_sum_fields=priority&sysparm_avg_fields=priority&sysparm_query=category=network"));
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

        /// <summary>SubmitOrder posts without a body (a server wants its length) and gives its Success.</summary>
        [Fact]
        public void AnOperationWithoutABodyPostsAndGivesItsSuccess()
        {
            using (var server = new LocalHttpServer(r => Json("{\"result\":{\"sys_id\":\"o1\"}}")))
            {
                Assert.Contains("true", Column(Connect(server.BaseUrl), "EXEC SubmitOrder", 1));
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
