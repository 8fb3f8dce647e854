using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Syrilix.OData;
using Xunit;

namespace BackEnd.Tests.Providers
{
    public class ODataProviderTests
    {
        private const string Metadata = @"<edmx:Edmx Version=""4.0"" xmlns:edmx=""http://docs.oasis-open.org/odata/ns/edmx"">
  <edmx:DataServices>
    <Schema Namespace=""Shop"" xmlns=""http://docs.oasis-open.org/odata/ns/edm"">
      <EntityType Name=""Customer"">
        <Key><PropertyRef Name=""Id"" /></Key>
        <Property Name=""Id"" Type=""Edm.Int32"" Nullable=""false"" />
        <Property Name=""Name"" Type=""Edm.String"" MaxLength=""40"" />
        <Property Name=""City"" Type=""Edm.String"" />
      </EntityType>
      <EntityContainer Name=""Container"">
        <EntitySet Name=""Customers"" EntityType=""Shop.Customer"" />
      </EntityContainer>
    </Schema>
  </edmx:DataServices>
</edmx:Edmx>";

        /// <summary>
        /// An OData 4 service over an in-memory list: a service document, metadata, pages of two
        /// with next links, $top and $skip, and POST, PATCH and DELETE on the entity set.
        /// </summary>
        private sealed class CustomerService : IDisposable
        {
            private readonly LocalHttpServer _server;

            public CustomerService()
            {
                _server = new LocalHttpServer(Handle);
            }

            public List<JObject> Customers { get; } = new List<JObject>();

            /// <summary>The service root; the entity set is named by the select statement.</summary>
            public string Url => _server.BaseUrl + "odata/";

            public List<LocalHttpServer.Request> Requests => _server.Requests;

            private LocalHttpServer.Reply Handle(LocalHttpServer.Request request)
            {
                var reply = new LocalHttpServer.Reply { ContentType = "application/json; odata.metadata=minimal" };
                reply.Headers["OData-Version"] = "4.0";
                var path = request.PathAndQuery.Split('?')[0];
                var query = request.PathAndQuery.Contains("?") ? request.PathAndQuery.Split(new[] { '?' }, 2)[1] : string.Empty;
                int Parameter(string name, int fallback)
                {
                    var match = Regex.Match(query, @"(^|&)\" + name + @"=(\d+)");
                    return match.Success ? int.Parse(match.Groups[2].Value) : fallback;
                }

                if (path == "/odata/$metadata")
                {
                    reply.ContentType = "application/xml";
                    reply.Body = Metadata;
                    return reply;
                }

                if (path == "/odata/" || path == "/odata")
                {
                    reply.Body = new JObject
                    {
                        ["@odata.context"] = _server.BaseUrl + "odata/$metadata",
                        ["value"] = new JArray(new JObject { ["name"] = "Customers", ["kind"] = "EntitySet", ["url"] = "Customers" })
                    }.ToString();
                    return reply;
                }

                var key = Regex.Match(path, @"^/odata/Customers\((\d+)\)$");
                lock (Customers)
                {
                    if (path == "/odata/Customers" && request.Method == "GET")
                    {
                        var skip = Parameter("$skip", 0);
                        var top = Parameter("$top", int.MaxValue);
                        var page = Customers.Skip(skip).Take(Math.Min(top, 2)).ToList();
                        var body = new JObject { ["@odata.context"] = _server.BaseUrl + "odata/$metadata#Customers", ["value"] = new JArray(page) };
                        if (top > 2 && skip + 2 < Customers.Count)
                        {
                            body["@odata.nextLink"] = _server.BaseUrl + "odata/Customers?$skip=" + (skip + 2);
                        }

                        reply.Body = body.ToString();
                        return reply;
                    }

                    if (path == "/odata/Customers" && request.Method == "POST")
                    {
                        var customer = JObject.Parse(request.Body);
                        Customers.Add(customer);
                        reply.Status = 201;
                        reply.Body = customer.ToString();
                        return reply;
                    }

                    if (key.Success)
                    {
                        var customer = Customers.Single(x => (int)x["Id"] == int.Parse(key.Groups[1].Value));
                        if (request.Method == "DELETE")
                            Customers.Remove(customer);
                        else if (request.Method == "PATCH")
                            customer.Merge(JObject.Parse(request.Body));
                        reply.Status = 204;
                        return reply;
                    }
                }

                reply.Status = 404;
                reply.Body = "{\"error\":{\"code\":\"404\",\"message\":\"Resource not found\"}}";
                return reply;
            }

            public void Dispose() => _server.Dispose();
        }

        private static JObject Customer(int id, string name, string city) => new JObject { ["Id"] = id, ["Name"] = name, ["City"] = city };

        [Fact]
        public void ReadsPagedRecordsAndWritesChangesThroughTheFactory()
        {
            using (var service = new CustomerService())
            {
                service.Customers.AddRange(new[] { Customer(1, "Ann", "Aachen"), Customer(2, "Bob", "Bonn"), Customer(3, "Cid", "Celle") });
                var factory = (DbProviderFactory)Syrilix.OData.Provider.Instance;
                var connection = factory.CreateConnection();
                connection.ConnectionString = $"Url={service.Url};Collection=Customers;Batching=Disabled";
                var command = factory.CreateCommand();
                command.Connection = connection;
                command.CommandText = "SELECT * FROM Customers";
                var adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                var builder = factory.CreateCommandBuilder();
                builder.DataAdapter = adapter;
                var table = new DataTable();
                adapter.Fill(table);

                Assert.Equal(new[] { "Ann", "Bob", "Cid" }, table.Rows.Cast<DataRow>().Select(x => x["Name"]));
                Assert.Equal(typeof(int), table.Columns["Id"].DataType);

                table.Rows.Cast<DataRow>().Single(x => (int)x["Id"] == 2)["City"] = "Berlin";
                table.Rows.Cast<DataRow>().Single(x => (int)x["Id"] == 3).Delete();
                table.Rows.Add(4, "Dan", "Dresden");
                adapter.Update(table);

                Assert.Equal(new[] { "1 Ann Aachen", "2 Bob Berlin", "4 Dan Dresden" }, service.Customers.Select(x => $"{x["Id"]} {x["Name"]} {x["City"]}"));
                Assert.Contains(service.Requests, x => x.Method == "PATCH" && x.PathAndQuery == "/odata/Customers(2)");
                Assert.Contains(service.Requests, x => x.Method == "POST" && x.PathAndQuery == "/odata/Customers");
            }
        }

        /// <summary>
        /// A select statement becomes OData query options: comparison operators turn into their
        /// OData names, TOP and SKIP into $top and $skip, the table into the collection.
        /// </summary>
        [Theory]
        [InlineData("SELECT Name, City FROM Customers WHERE City = 'Bonn'", "Customers", "$filter=City  eq  'Bonn'|$select=Name,City")]
        [InlineData("SELECT * FROM Customers WHERE Id >= 2 AND Id <> 3", "Customers", "$filter=Id  ge  2 AND Id  ne  3")]
        [InlineData("$filter=Id gt 1&$orderby=Name desc,City&$top=5&$skip=2&custom=x", null, "$filter=Id gt 1|$orderby=Name desc,City|$skip=2|$top=5|custom=x")]
        [InlineData("$TOP=3", null, "$top=3")]
        public void QueriesAreTranslatedIntoODataQueryOptions(string text, string collection, string expected)
        {
            var query = ODataQuery.Parse(text);

            Assert.Equal(collection, query.Collection);
            var options = ODataQuery.CreateQueryString(query).TrimStart('?').Split('&').Select(Uri.UnescapeDataString).OrderBy(x => x, StringComparer.Ordinal);
            Assert.Equal(expected, string.Join("|", options));
        }

        [Theory]
        [InlineData("$unknown=1", "Unknown OData query-parameter")]
        [InlineData("$top=-2", "must be -1 or more")]
        [InlineData("SELECT Name AS N FROM Customers", "Aliases are currently not supported")]
        [InlineData("SELECT * FROM Customers, Orders", "Only one table can be specified")]
        public void UnsupportedQueriesAreRejected(string text, string message)
        {
            var exception = Assert.ThrowsAny<Exception>(() => ODataQuery.Parse(text));
            Assert.Contains(message, exception.Message);
        }

        [Fact]
        public void MetadataBecomesEntityTypesAndSets()
        {
            var model = EdmParser.Parse(Metadata);

            var entitySet = model.FindEntitySet("Customers");
            Assert.Equal("Shop.Customer", entitySet.TypeName);
            var entityType = model.FindEntityType(entitySet.TypeName);
            Assert.Equal(new[] { "Id" }, entityType.KeyProperties);
            Assert.Equal(new[] { "Id:System.Int32:False", "Name:System.String:True", "City:System.String:True" }, entityType.SubProperties.Select(x => $"{x.Name}:{x.Type}:{x.IsNullable}"));
            Assert.Equal(40, entityType["name"].MaxLength);
        }

        [Fact]
        public void AnAtomTimeIsReadAsADuration()
        {
            const string entry = @"<entry xmlns=""http://www.w3.org/2005/Atom"" xmlns:d=""http://schemas.microsoft.com/ado/2007/08/dataservices"" xmlns:m=""http://schemas.microsoft.com/ado/2007/08/dataservices/metadata"">
  <content type=""application/xml""><m:properties><d:Start m:type=""Edm.Time"">PT13H20M</d:Start></m:properties></content>
</entry>";

            var record = new AtomRecordSerializer().Deserialize(entry).Single();

            Assert.Equal(new TimeSpan(13, 20, 0), record["Start"]);
        }

        private sealed class AnsweringHandler : HttpMessageHandler
        {
            private readonly Func<HttpRequestMessage, HttpResponseMessage> _answer;

            public AnsweringHandler(Func<HttpRequestMessage, HttpResponseMessage> answer)
            {
                _answer = answer;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) => Task.FromResult(_answer(request));
        }

        /// <summary>
        /// The version header wins; without it, the metadata's MaxDataServiceVersion tells the
        /// version; otherwise the default (here V1) stays. Only the version's first digit counts,
        /// and an unknown one means V4.
        /// </summary>
        [Theory]
        [InlineData("Customers", "2.0;NetFx", null, ODataVersion.V2)]
        [InlineData("$metadata", "3.0", "1.0", ODataVersion.V3)]
        [InlineData("$metadata", null, "3.0", ODataVersion.V3)]
        [InlineData("Customers", null, "2.0", ODataVersion.V1)]
        [InlineData("$metadata", null, null, ODataVersion.V1)]
        [InlineData("Customers", "9.1", null, ODataVersion.V4)]
        public void TheServiceVersionIsRecognized(string resource, string header, string maxVersion, ODataVersion expected)
        {
            var metadata = maxVersion == null
                ? Metadata
                : $@"<edmx:Edmx Version=""1.0"" xmlns:edmx=""http://schemas.microsoft.com/ado/2007/06/edmx""><edmx:DataServices m:DataServiceVersion=""1.0"" m:MaxDataServiceVersion=""{maxVersion}"" xmlns:m=""http://schemas.microsoft.com/ado/2007/08/dataservices/metadata"" /></edmx:Edmx>";
            var recognizer = new ODataVersionRecognizer("DataServiceVersion", ODataVersion.V1)
            {
                InnerHandler = new AnsweringHandler(request =>
                {
                    var response = new HttpResponseMessage { RequestMessage = request, Content = new StringContent(metadata) };
                    if (header != null)
                        response.Headers.Add("DataServiceVersion", header);
                    return response;
                })
            };

            using (var invoker = new HttpMessageInvoker(recognizer))
            {
                invoker.SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://localhost/service/" + resource), CancellationToken.None).Wait();
            }

            Assert.Equal(expected, recognizer.Version);
        }

        /// <summary>
        /// Entity ids: a single key is its bare value, strings are quoted, Guids get the guid
        /// prefix before OData 4, and composite keys are name=value pairs.
        /// </summary>
        [Theory]
        [InlineData(new[] { "Id" }, ODataVersion.V4, "5")]
        [InlineData(new[] { "Code" }, ODataVersion.V4, "'abc'")]
        [InlineData(new[] { "Key" }, ODataVersion.V2, "guid'00000000-0000-0000-0000-000000000001'")]
        [InlineData(new[] { "Key" }, ODataVersion.V3, "guid'00000000-0000-0000-0000-000000000001'")]
        [InlineData(new[] { "Key" }, ODataVersion.V4, "00000000-0000-0000-0000-000000000001")]
        [InlineData(new[] { "Id", "Code" }, ODataVersion.V4, "Id=5,Code='abc'")]
        public void EntityIdsAreFormattedByKeyTypeAndVersion(string[] keys, ODataVersion version, string expected)
        {
            var values = new Dictionary<string, object> { ["Id"] = 5, ["Code"] = "abc", ["Key"] = new Guid("00000000-0000-0000-0000-000000000001") };
            var schema = new Syrilix.Data.Sdr.Schema { KeyFields = keys };
            var record = new Syrilix.Data.Sdr.Record();
            foreach (var key in keys)
            {
                schema.AddField(new Syrilix.Data.Sdr.Field(key, values[key].GetType()));
                record.Add(key, values[key]);
            }

            Assert.Equal(expected, Util.GetIdString(schema, record, version));
        }
    }
}
