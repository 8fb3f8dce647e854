using System.Collections.Generic;
using System.Linq;
using BackEnd.Tests.Providers;
using bz220n;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Provider080
{
    public class MagentoProviderTests
    {
        private static readonly Dictionary<string, string> Products = new Dictionary<string, string>
        {
            { "MB-01", MagentoService.Product(1, "MB-01", "Joust Bag", "34", "49") },
            { "MB-02", MagentoService.Product(2, "MB-02", "Strive Bag", "32.5", "50") },
            { "MB-03", MagentoService.Product(3, "MB-03", "Wayfarer Bag", "45", "49") },
        };

        /// <summary>Sales rules as the store keeps them: rule_id, name, is_active (0 or 1) and description (- for none).</summary>
        private static Dictionary<string, JObject> Rules()
        {
            return new[] { "1 Spring 1 first", "2 Summer 1 -", "3 Old 0 retired", "4 Fall 1 x", "5 Winter 1 big", "6 Ship 1 ship" }.Select(line => line.Split(' '))
                .ToDictionary(part => part[0], part => new JObject { { "rule_id", int.Parse(part[0]) }, { "name", part[1] }, { "is_active", int.Parse(part[2]) }, { "description", part[3] == "-" ? null : part[3] } });
        }

        /// <summary>Runs sql through the provider's data-access chain (MagentoProviderSetup.V on the connection) and reads the rows as text.</summary>
        private static List<string[]> Run(MagentoConnection connection, string sql, params QueryParameter[] parameters)
        {
            IResultSet result = Execute(connection, sql, parameters);
            List<string[]> rows = new List<string[]>();
            while (result.Next())
                rows.Add(Enumerable.Range(0, result.GetColumnCount()).Select(index => Text(result.GetValue(index))).ToArray());
            return rows;
        }

        private static string Text(object value)
        {
            return value is System.DateTime ? ((System.DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static IResultSet Execute(MagentoConnection connection, string sql, params QueryParameter[] parameters)
        {
            IDataAccess access = connection.DataAccess();
            QueryParameterCollection values = new QueryParameterCollection();
            foreach (QueryParameter parameter in parameters)
                values.Add(parameter);
            return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), values, 0);
        }

        private static MagentoConnection Connect(LocalHttpServer server, string more = "")
        {
            return new MagentoConnection("URL=" + server.BaseUrl + ";User=admin;Password=secret" + more);
        }

        [Fact]
        public void SelectSignsInListsTheSchemaAndSendsTheFilterAsSearchCriteria()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                MagentoConnection connection = Connect(server);

                List<string[]> rows = Run(connection, "SELECT Sku, Name, Price, CreatedAt, color FROM Products WHERE Name = @name", new QueryParameter("@name", "Strive Bag"));

                Assert.Contains("Products", connection.GetTables(null, null, null).Select(table => table.GetTableName()));
                string[] columns = connection.GetColumns(null, null, "Products").Select(column => column.GetColumnName()).ToArray();
                Assert.Equal(new[] { "Id", "CreatedAt", "ExtensionAttributes", "Name", "Price", "SearchCriteria", "Sku", "TotalCount", "color" }, columns);
                LocalHttpServer.Request token = server.Requests[0];
                Assert.Equal("POST /rest/V1/integration/admin/token {\"username\":\"admin\",\"password\":\"secret\"}", token.Method + " " + token.PathAndQuery + " " + token.Body);
                LocalHttpServer.Request search = server.Requests.Last();
                Assert.Equal("/rest/default/V1/products?searchCriteria[currentPage]=1&searchCriteria[pageSize]=100&searchCriteria[filter_groups][0][filters][0][field]=name"
                    + "&searchCriteria[filter_groups][0][filters][0][value]=Strive Bag&searchCriteria[filter_groups][0][filters][0][condition_type]=eq", search.PathAndQuery);
                Assert.Equal("Bearer TOKEN1", search.Headers["Authorization"]);
                Assert.Equal(new[] { "MB-02", "Strive Bag", "32.5", "2024-01-02 03:04:05", "50" }, rows.Single());
            }
        }

        [Fact]
        public void TaxClassRowsMeetTheWholeStatementAndTheKeyTakesThePathOnlyFromAnEquality()
        {
            Dictionary<string, string> classes = new[] { "31 Retail CUSTOMER", "32 Taxable PRODUCT", "33 Wholesale CUSTOMER", "34 Shipping PRODUCT" }
                .Select(line => line.Split(' ')).ToDictionary(part => part[0], part => "{'class_id':" + part[0] + ",'class_name':'" + part[1] + "','class_type':'" + part[2] + "'}");
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products, classes)))
            {
                MagentoConnection connection = Connect(server, ";PageSize=2;RowScanDepth=2");

                Assert.Equal(new[] { "31", "33" }, Run(connection, "SELECT ClassId FROM TaxClass WHERE NOT ClassType = 'PRODUCT'").Select(row => row[0]));
                Assert.Equal(new[] { "34", "33" }, Run(connection, "SELECT ClassId FROM TaxClass WHERE ClassId > 32 ORDER BY ClassName").Select(row => row[0]));
                Assert.Equal(new[] { "33", "31" }, Run(connection, "SELECT ClassId AS Id FROM TaxClass WHERE ClassId IN (31, 33) ORDER BY 1 DESC").Select(row => row[0]));
                Assert.DoesNotContain(server.Requests, request => request.PathAndQuery.Contains("/taxClasses/3"));
                Assert.Equal(new[] { "Taxable" }, Run(connection, "SELECT ClassName FROM TaxClass ORDER BY ClassId LIMIT 1 OFFSET 1").Single());
                Assert.Equal(new[] { "3" }, Run(connection, "SELECT COUNT(*) FROM TaxClass WHERE NOT ClassName = 'Retail'").Single());
                Assert.Equal(new[] { "2" }, Run(connection, "SELECT COUNT(*) FROM TaxClass WHERE ClassType = 'CUSTOMER'").Single());
                IResultSet one = Execute(connection, "SELECT ClassId, ClassName FROM TaxClass WHERE ClassId = 32 AND ClassType = 'PRODUCT'");
                Assert.True(one.Next());
                Assert.Equal(new object[] { 32, "Taxable" }, new[] { one.GetValue(0), one.GetValue(1) });
                Assert.False(one.Next());
                Assert.StartsWith("/rest/default/V1/taxClasses/32?", server.Requests.Last().PathAndQuery);
                Assert.Empty(Run(connection, "SELECT ClassId FROM TaxClass WHERE ClassId = 32 AND ClassType = 'CUSTOMER'"));
                Assert.Empty(Run(connection, "SELECT ClassId FROM TaxClass WHERE ClassId = 39"));
                Assert.ThrowsAny<System.Exception>(() => Execute(connection, "SELECT ClassId, Colour FROM TaxClass"));
            }
        }

        [Fact]
        public void ANotEqualConditionIsSentAsNeq()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                List<string[]> rows = Run(Connect(server), "SELECT Sku FROM Products WHERE Name <> 'Strive Bag'");

                Assert.EndsWith("[filters][0][field]=name&searchCriteria[filter_groups][0][filters][0][value]=Strive Bag"
                    + "&searchCriteria[filter_groups][0][filters][0][condition_type]=neq", server.Requests.Last().PathAndQuery);
                Assert.Equal(new[] { "MB-01", "MB-03" }, rows.Select(row => row[0]));
            }
        }

        [Fact]
        public void ADateTheStoreCannotTakeAndAListValueWithACommaAreAppliedToTheRows()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                MagentoConnection connection = Connect(server);

                Assert.Equal(3, Run(connection, "SELECT Sku FROM Products WHERE CreatedAt > '2024-1-2'").Count);
                Assert.DoesNotContain("[value]=null", server.Requests.Last().PathAndQuery);
                Assert.Equal(new[] { "1" }, Run(connection, "SELECT COUNT(*) FROM Products WHERE Name IN ('Joust Bag', 'x,Strive Bag')").Single());
            }
        }

        [Fact]
        public void ConditionsJoinedByAndTakeAFilterGroupEach()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products, null, Rules())))
            {
                Assert.Equal(new[] { "0" }, Run(Connect(server), "SELECT COUNT(*) FROM SalesRule WHERE IsActive = true AND (Name = 'Summer' AND Description = 'first')").Single());
                Assert.Contains("[filter_groups][2][filters][0][field]=", server.Requests.Last().PathAndQuery);
            }
        }

        [Fact]
        public void ABooleanConditionIsSentAsTheStoresOneOrZero()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products, null, Rules())))
            {
                MagentoConnection connection = Connect(server);

                Assert.Equal(new[] { "1", "2", "4", "5", "6" }, Run(connection, "SELECT RuleId, Name FROM SalesRule WHERE IsActive = true").Select(row => row[0]));
                Assert.EndsWith("[filters][0][field]=is_active&searchCriteria[filter_groups][0][filters][0][value]=1"
                    + "&searchCriteria[filter_groups][0][filters][0][condition_type]=eq", server.Requests.Last().PathAndQuery);
                Assert.Equal(new[] { "4" }, Run(connection, "SELECT COUNT(Description) FROM SalesRule WHERE IsActive = true").Single());
            }
        }

        [Fact]
        public void AnUpdatePutsABooleanAsAJsonFlag()
        {
            Dictionary<string, JObject> rules = Rules();
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products, null, rules)))
            {
                IResultSet result = Execute(Connect(server), "UPDATE SalesRule SET IsActive = false WHERE RuleId = 2");

                Assert.Equal("{\"rule\":{\"rule_id\":2,\"name\":\"Summer\",\"is_active\":false,\"description\":null}}", server.Requests.Last().Body);
                Assert.Equal(new[] { 1, 0, 0, 1, 1, 1 }, rules.Values.Select(rule => (int)rule["is_active"]));
                Assert.Equal(1, result.GetRowsAffected());
            }
        }

        [Fact]
        public void PagesAreReadUntilTheTotalCount()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                List<string[]> rows = Run(Connect(server, ";PageSize=2;RowScanDepth=2"), "SELECT Sku FROM Products");

                Assert.Equal(new[] { "MB-01", "MB-02", "MB-03" }, rows.Select(row => row[0]));
                Assert.Equal(new[] { "searchCriteria[currentPage]=1", "searchCriteria[currentPage]=2" },
                    server.Requests.Where(request => request.PathAndQuery.StartsWith("/rest/default/V1/products?")).Select(request => request.PathAndQuery.Split('?', '&')[1]));
            }
        }

        [Fact]
        public void InsertPostsTheColumnsUnderTheBodysRequiredElement()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                IResultSet result = Execute(Connect(server), "INSERT INTO Products (Sku, Name, Price, color) VALUES ('NEW-1', 'New', 1.5, '7')");

                LocalHttpServer.Request post = server.Requests.Last();
                Assert.Equal("POST /rest/default/V1/products", post.Method + " " + post.PathAndQuery);
                Assert.Equal("{\"product\":{\"sku\":\"NEW-1\",\"name\":\"New\",\"price\":1.5,\"custom_attributes\":[{\"attribute_code\":\"color\",\"value\":7}]}}", post.Body);
                Assert.Equal(1, result.GetRowsAffected());
            }
        }

        [Fact]
        public void UpdatePutsTheCurrentRecordWithTheChangedColumns()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                IResultSet result = Execute(Connect(server), "UPDATE Products SET Price = 30 WHERE Sku = 'MB-01'");

                LocalHttpServer.Request put = server.Requests.Last();
                Assert.Equal("PUT /rest/default/V1/products/MB-01", put.Method + " " + put.PathAndQuery);
                Assert.Equal("{\"product\":{\"id\":1,\"sku\":\"MB-01\",\"name\":\"Joust Bag\",\"price\":30,\"created_at\":\"2024-01-02 03:04:05\","
                    + "\"extension_attributes\":{\"website_ids\":[1]},\"custom_attributes\":[{\"attribute_code\":\"color\",\"value\":\"49\"}]}}", put.Body);
                Assert.Equal(1, result.GetRowsAffected());
            }
        }

        [Fact]
        public void AWriteWhoseWhereIsMoreThanItsKeyIsRefusedBeforeAnyChange()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                MagentoConnection connection = Connect(server);

                Assert.ThrowsAny<mo>(() => Execute(connection, "DELETE FROM Products WHERE Sku = 'MB-01' AND Name = 'Strive Bag'"));
                Assert.ThrowsAny<mo>(() => Execute(connection, "DELETE FROM Products WHERE Sku = 'MB-01' OR Sku = 'MB-02'"));
                Assert.ThrowsAny<mo>(() => Execute(connection, "DELETE FROM Products WHERE Sku = 'MB-01' AND Sku = 'MB-02'"));
                mo error = Assert.ThrowsAny<mo>(() => Execute(connection, "UPDATE Products SET Price = 1 WHERE Sku IN ('MB-01', 'MB-02')"));

                Assert.Equal("UPDATE takes only equalities on the key columns (joined by AND) in its WHERE.", error.Message);
                Assert.DoesNotContain(server.Requests, request => request.Method == "DELETE" || request.Method == "PUT");
            }
        }

        [Fact]
        public void AKeyAndThePathInputOfOneRecordWithTwoValuesAreRefusedBeforeAnyChange()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products, new Dictionary<string, string> { ["33"] = "{'class_id':33,'class_name':'Retail','class_type':'CUSTOMER'}" })))
            {
                MagentoConnection connection = Connect(server);

                Assert.ThrowsAny<mo>(() => Execute(connection, "UPDATE TaxClass SET ClassName = 'Lux' WHERE ClassId = 33 AND taxClassId = '34'"));
                Assert.ThrowsAny<mo>(() => Execute(connection, "DELETE FROM ProductMedia WHERE sku = 'MB-01' AND entryId = '13' AND Id = 11"));
                Assert.DoesNotContain(server.Requests, request => request.Method == "DELETE" || request.Method == "PUT");

                Assert.Equal(1, Execute(connection, "DELETE FROM ProductMedia WHERE sku = 'MB-01' AND entryId = '13' AND Id = 13").GetRowsAffected());
                Assert.StartsWith("/rest/default/V1/products/MB-01/media/13?", server.Requests.Single(request => request.Method == "DELETE").PathAndQuery);
            }
        }

        [Fact]
        public void AMissingProductIsReportedWithTheStoresMessage()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                mo error = Assert.ThrowsAny<mo>(() => Execute(Connect(server), "DELETE FROM Products WHERE Sku = 'NOPE'"));

                Assert.Equal("The product that was requested does not exist. Verify the product and try again.", error.Message);
            }
        }

        [Fact]
        public void ARowScanDeeperThanAPageIsRefused()
        {
            using (LocalHttpServer server = new LocalHttpServer(MagentoService.Store(Products)))
            {
                mo error = Assert.ThrowsAny<mo>(() => Execute(Connect(server, ";PageSize=50"), "SELECT Sku FROM Products"));

                Assert.StartsWith("RowScanDepth can not exceed page size property!", error.Message);
            }
        }

        [Fact]
        public void AConnectionWithoutUrlIsRefusedBeforeAnyRequest()
        {
            mo error = Assert.ThrowsAny<mo>(() => new MagentoConnection("User=admin;Password=secret").GetTables(null, null, null));

            Assert.Equal("Connection property url is required.", error.Message);
        }
    }
}
