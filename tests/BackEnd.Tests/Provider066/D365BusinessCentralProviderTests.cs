using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using fbo220A;
using Xunit;

namespace BackEnd.Tests.Provider066
{
    /// <summary>
    /// The Business Central provider's statements through its data connection (behind the licence check) against a
    /// local server that answers as the service's API v2.0 would, with the OrganizationUrl property pointed at it.
    /// </summary>
    public class D365BusinessCentralProviderTests : IDisposable
    {
        private const string Company = "a1b2c3d4-0000-0000-0000-000000000001";
        private const string Invoice = "d1d2d3d4-0000-0000-0000-000000000002";

        private const string ServiceDocument = "{\"@odata.context\":\"$metadata\",\"value\":[" +
            "{\"name\":\"companies\",\"kind\":\"EntitySet\",\"url\":\"companies\"}," +
            "{\"name\":\"customers\",\"kind\":\"EntitySet\",\"url\":\"customers\"}," +
            "{\"name\":\"salesInvoiceLines\",\"kind\":\"EntitySet\",\"url\":\"salesInvoiceLines\"}," +
            "{\"name\":\"items\",\"kind\":\"EntitySet\",\"url\":\"items\"}]}";

        private const string Metadata = "<edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\"><edmx:DataServices>" +
            "<Schema Namespace=\"Microsoft.NAV\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\">" +
            "<EntityType Name=\"customer\"><Key><PropertyRef Name=\"id\"/></Key>" +
            "<Property Name=\"id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"displayName\" Type=\"Edm.String\"/>" +
            "<Property Name=\"blocked\" Type=\"Microsoft.NAV.customerBlocked\"/></EntityType>" +
            "<EntityType Name=\"item\"><Key><PropertyRef Name=\"id\"/></Key><Property Name=\"id\" Type=\"Edm.Guid\" Nullable=\"false\"/>" +
            "<Property Name=\"number\" Type=\"Edm.String\"/><Property Name=\"unitPrice\" Type=\"Edm.Decimal\"/>" +
            "<Property Name=\"blocked\" Type=\"Edm.Boolean\"/><Property Name=\"lastSaleDate\" Type=\"Edm.Date\"/></EntityType>" +
            "<EntityContainer Name=\"default\"><EntitySet Name=\"customers\" EntityType=\"Microsoft.NAV.customer\"/>" +
            "<EntitySet Name=\"items\" EntityType=\"Microsoft.NAV.item\"/></EntityContainer>" +
            "</Schema></edmx:DataServices></edmx:Edmx>";

        private readonly LocalHttpServer server;

        public D365BusinessCentralProviderTests()
        {
            server = new LocalHttpServer(request =>
            {
                string path = request.PathAndQuery.Substring("/api/v2.0".Length);
                switch (request.Method + " " + path)
                {
                    case "GET /":
                        return Json(200, ServiceDocument);
                    case "GET /companies":
                        return Json(200, "{\"value\":[{\"id\":\"" + Company + "\",\"name\":\"CRONUS\"}]}");
                    case "GET /$metadata":
                        return new LocalHttpServer.Reply { ContentType = "application/xml", Body = Metadata };
                    case "GET /companies(" + Company + ")/customers?$filter=displayName ne 'O''Neil'":
                        return Json(200, "{\"value\":[{\"@odata.etag\":\"W/1\",\"id\":\"c1\",\"displayName\":\"Adatum\",\"blocked\":\"_x0020_\"}]," +
                            "\"@odata.nextLink\":\"" + server.BaseUrl + "api/v2.0/companies(" + Company + ")/customers?$skiptoken=2\"}");
                    case "GET /companies(" + Company + ")/customers?$skiptoken=2":
                        return Json(200, "{\"value\":[{\"id\":\"c2\",\"displayName\":\"Trey\",\"blocked\":\"All\"}]}");
                    case "POST /companies(" + Company + ")/salesInvoices(" + Invoice + ")/salesInvoiceLines":
                        return Json(201, "{\"id\":\"l1\",\"documentId\":\"" + Invoice + "\",\"quantity\":3}");
                }
                if (path.StartsWith("/companies(" + Company + ")/items"))
                    return Items(path);
                return Json(404, "{\"error\":{\"code\":\"BadRequest_NotFound\",\"message\":\"Resource not found for the segment '" + path + "'.\"}}");
            });
        }

        /// <summary>The items, two a page, $top kept; a quoted value for a date or flag is refused as the service does.</summary>
        private LocalHttpServer.Reply Items(string path)
        {
            var type = System.Text.RegularExpressions.Regex.Match(path, "(blocked|lastSaleDate) (eq|ne|gt|ge|lt|le) '");
            if (type.Success)
                return Json(400, "{\"error\":{\"code\":\"BadRequest\",\"message\":\"A binary operator with incompatible types was detected. Found operand types 'Edm.Date' and 'Edm.String' for operator kind 'Equal'.\"}}");
            var items = new[] {
                "{\"id\":\"" + Guid(1) + "\",\"number\":\"1000\",\"unitPrice\":40.5,\"blocked\":false,\"lastSaleDate\":\"2024-01-05\"}",
                "{\"id\":\"" + Guid(2) + "\",\"number\":\"900\",\"unitPrice\":1200,\"blocked\":true,\"lastSaleDate\":\"2024-03-01\"}",
                "{\"id\":\"" + Guid(3) + "\",\"number\":\"1_02\",\"unitPrice\":9.5,\"blocked\":false,\"lastSaleDate\":null}",
                "{\"id\":\"" + Guid(4) + "\",\"number\":\"1002\",\"unitPrice\":250,\"blocked\":true,\"lastSaleDate\":\"2023-12-31\"}",
                "{\"id\":\"" + Guid(5) + "\",\"number\":\"1003\",\"unitPrice\":30,\"blocked\":false,\"lastSaleDate\":\"2024-02-10\"}" };
            var skip = System.Text.RegularExpressions.Regex.Match(path, "skiptoken=(\\d+)");
            var top = System.Text.RegularExpressions.Regex.Match(path, "top=(\\d+)");
            int from = skip.Success ? int.Parse(skip.Groups[1].Value) : 0, end = Math.Min(items.Length, top.Success ? int.Parse(top.Groups[1].Value) : items.Length);
            string next = from + 2 < end ? ",\"@odata.nextLink\":\"" + server.BaseUrl + "api/v2.0/companies(" + Company + ")/items?" +
                (top.Success ? "$" + top.Value + "&" : "") + "$skiptoken=" + (from + 2) + "\"" : "";
            return Json(200, "{\"value\":[" + string.Join(",", items.Skip(from).Take(Math.Min(2, end - from))) + "]" + next + "}");
        }

        private static string Guid(int n)
        {
            return "00000000-0000-0000-0000-00000000000" + n;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static LocalHttpServer.Reply Json(int status, string body)
        {
            return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
        }

        private BusinessCentralDataConnection Connect()
        {
            return new BusinessCentralDataConnection("OrganizationUrl=" + server.BaseUrl + "api/v2.0/;Company=CRONUS;OAuthAccessToken=token-1");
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
        public void QueryReadsTheCompanysEntitiesPageByPage()
        {
            BusinessCentralDataConnection connection = Connect();

            var rows = connection.Execute("SELECT id, displayName, blocked FROM customers WHERE displayName <> @name",
                new QueryParameterCollection { new QueryParameter("@name", "O'Neil") });

            Assert.Equal(new[] { "id=c1,displayName=Adatum,blocked=_x0020_", "id=c2,displayName=Trey,blocked=All" }, Read(rows));
            var columns = connection.GetColumns(null, null, "customers");
            Assert.Equal("id:Guid:key,displayName:String:,blocked:String:enum",
                string.Join(",", columns.Select(c => c.GetColumnName() + ":" + (System.Data.DbType)c.GetDataType() + ":" +
                    (c.GetIsKey() ? "key" : c.GetExtraInfo("other:isenumeration") == "true" ? "enum" : ""))));
            var query = server.Requests.First(r => r.PathAndQuery.Contains("$filter"));
            Assert.Equal("Bearer token-1", query.Headers["Authorization"]);
            Assert.Equal("odata.maxpagesize=5000", query.Headers["Prefer"]);
        }

        [Fact]
        public void QueryGivesTheAskedRowsOrderCountAndTypesOverAllPages()
        {
            BusinessCentralDataConnection connection = Connect();
            Func<string, List<string>> rows = sql => Read(connection.Execute(sql, null));

            Assert.Equal(new[] { "number=1000" }, rows("SELECT number FROM items WHERE lastSaleDate = '2024-01-05'"));
            Assert.Equal(new[] { "number=1002" }, rows("SELECT number FROM items WHERE blocked = 'true' AND number <> '900'"));
            Assert.Contains(server.Requests, r => r.PathAndQuery.EndsWith("?$filter=(blocked eq true and number ne '900')"));
            Assert.Equal(new[] { "number=1003", "number=1_02" }, rows("SELECT number FROM items WHERE number LIKE '1\\_0%' ESCAPE '\\' OR NOT (unitPrice > 35) ORDER BY 1"));
            Assert.Equal(new[] { "number=1002", "number=1000" }, rows("SELECT number FROM items ORDER BY unitPrice DESC LIMIT 2 OFFSET 1"));
            Assert.Equal(new[] { "number=1000", "number=900", "number=1_02" }, rows("SELECT number FROM items LIMIT 3"));
            Assert.Equal(new[] { "COUNT=2" }, rows("SELECT COUNT(*) FROM items WHERE blocked = true"));
            var reader = new System.Data.CData.D365BusinessCentral.D365BusinessCentralDataReader(
                connection.Execute("SELECT number AS no, unitPrice, blocked, lastSaleDate FROM items WHERE id = '" + Guid(2) + "'", null));
            Assert.True(reader.Read());
            Assert.Equal("no", reader.GetName(0));
            Assert.Equal(new object[] { "900", 1200m, true, new DateTime(2024, 3, 1) }, Enumerable.Range(0, 4).Select(reader.GetValue));
            Assert.Equal(typeof(decimal), reader.GetFieldType(1));
            Assert.Contains("[nope] does not exist", Assert.ThrowsAny<Exception>(() => connection.Execute("SELECT nope FROM items", null)).Message);
        }

        [Fact]
        public void InsertIntoInvoiceLinesPostsUnderTheirInvoice()
        {
            var result = Connect().Execute("INSERT INTO salesInvoiceLines (documentId, quantity) VALUES ('" + Invoice + "', 3)", null);

            Assert.Equal(1, result.GetRowsAffected());
            var post = server.Requests.Single(r => r.Method == "POST");
            Assert.Equal("{\"documentId\":\"" + Invoice + "\",\"quantity\":3}", post.Body);
        }

        [Fact]
        public void UpdateOfAMissingEntityRaisesResourceNotFound()
        {
            var error = Assert.Throws<ResourceNotFoundException>(() =>
                Connect().Execute("UPDATE customers SET displayName = 'X' WHERE id = 'c9'", null));

            Assert.Contains("Resource not found", error.Message);
            Assert.Equal("*", server.Requests.Single(r => r.Method == "PATCH").Headers["If-Match"]);
        }

        [Fact]
        public void ConnectionWithoutOrganizationUrlIsRefused()
        {
            var error = Assert.Throws<MR>(() => new BusinessCentralDataConnection("Company=CRONUS;OAuthAccessToken=token-1").GetTables(null, null, null));

            Assert.Equal("The OrganizationUrl connection property is required.", error.Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void UnknownEndpointTypeOfTheWebClientUrlIsRefused()
        {
            var error = Assert.Throws<MR>(() => new BusinessCentralDataConnection("OrganizationUrl=https://businesscentral.dynamics.com/tenant/env;EndpointType=Other;OAuthAccessToken=t")
                .GetTables(null, null, null));

            Assert.Equal("Unrecognized EndpointType [Other]", error.Message);
        }

        [Fact]
        public void PublicConnectionRefusesToOpenWithoutALicence()
        {
            var connection = new System.Data.CData.D365BusinessCentral.D365BusinessCentralConnection(
                "OrganizationUrl=" + server.BaseUrl + "api/v2.0/;OAuthAccessToken=token-1;RTK=ABCD");

            Assert.Throws<LicenseException>(() => connection.Open());
            Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
        }
    }
}
