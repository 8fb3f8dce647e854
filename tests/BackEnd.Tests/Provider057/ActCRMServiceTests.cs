using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Xml;
using EvdeFen.Sql;
using BackEnd.Tests.Providers;
using Xunit;
using ActCRMCommand = System.Data.CData.ActCRM.ActCRMCommand;
using ActCRMConnection = System.Data.CData.ActCRM.ActCRMConnection;

namespace BackEnd.Tests.Provider057
{
    /// <summary>
    /// The Act! CRM provider's main path behind its licence check (started through its internal data connection):
    /// a SELECT runs the table's GET operation, which signs in and reads the table's rows from a localhost listener
    /// that the Url property points at.
    /// </summary>
    public class ActCRMServiceTests
    {
        private static ft220W.ActCRMDataConnection Connection(string url)
        {
            ft220W.ActCRMDataConnection connection = new ft220W.ActCRMDataConnection("ActCRM");
            connection.SetConnectionProperty("Url", url);
            connection.SetConnectionProperty("User", "u");
            connection.SetConnectionProperty("Password", "p");
            connection.SetConnectionProperty("ActDatabase", "Demo");
            return connection;
        }

        private static LocalHttpServer.Reply Answer(LocalHttpServer.Request request)
        {
            if (request.PathAndQuery == "/act.web.api/authorize")
            {
                return new LocalHttpServer.Reply { Body = "token-1" };
            }
            if (request.PathAndQuery == "/act.web.api/api/activities?$top=5000&$skip=0" && request.Headers["Authorization"] == "Bearer token-1")
            {
                return new LocalHttpServer.Reply
                {
                    ContentType = "application/json",
                    Body = "[{\"id\":\"a1\",\"subject\":\"Call Ann\",\"isCleared\":true,\"attachment\":{\"fileName\":\"notes.txt\"}},{\"id\":\"a2\",\"subject\":\"Visit Bob\",\"isCleared\":false}]"
                };
            }
            return new LocalHttpServer.Reply { Status = 404, Body = "{\"exceptionMessage\":\"no such resource\"}" };
        }

        [Fact]
        public void ASelectSignsInAndReadsTheTablesRowsFromTheService()
        {
            using (LocalHttpServer server = new LocalHttpServer(Answer))
            {
                ActCRMConnection connection = new ActCRMConnection("Url=" + server.BaseUrl + ";User=u;Password=p;ActDatabase=Demo");
                // Behind the licence check: the data connection is opened through the connection's internals.
                connection.DataConnection.Open();
                ActCRMCommand command = new ActCRMCommand("SELECT Id, Subject, IsCleared, AttachmentFileName FROM Activities", connection);

                List<string> read = new List<string>();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        read.Add(reader.GetValue(0) + "|" + reader.GetValue(1) + "|" + reader.GetValue(2) + "|" + reader.GetValue(3));
                    }
                }
                Assert.Equal(new[] { "a1|Call Ann|True|notes.txt", "a2|Visit Bob|False|" }, read);
                Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("u:p")), server.Requests[0].Headers["Authorization"]);
                Assert.Equal("Demo", server.Requests[0].Headers["Act-Database-Name"]);
            }
        }

        [Fact]
        public void TheRowsOfASelectAreThoseItsWhereClauseHoldsForWithTheParametersValues()
        {
            using (LocalHttpServer server = new LocalHttpServer(Answer))
            {
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@cleared", false));
                IResultSet rows = Connection(server.BaseUrl).Execute("SELECT Subject FROM Activities WHERE IsCleared = @cleared", parameters);

                Assert.True(rows.Next());
                Assert.Equal("Visit Bob", rows.GetValue(0));
                Assert.False(rows.Next());
            }
        }

        /// <summary>Three rows over two pages of two: the statements' ORDER BY, OFFSET/LIMIT and COUNT are applied to all of them.</summary>
        private static LocalHttpServer.Reply Paged(LocalHttpServer.Request request)
        {
            string json = request.PathAndQuery == "/act.web.api/api/activities?$top=2&$skip=0"
                ? "[{\"id\":\"a1\",\"subject\":\"Call Ann\",\"isCleared\":true},{\"id\":\"a2\",\"subject\":\"Visit Bob\",\"isCleared\":false}]"
                : request.PathAndQuery == "/act.web.api/api/activities?$top=2&$skip=2" ? "[{\"id\":\"a3\",\"subject\":\"Email Cy\",\"isCleared\":false}]" : null;
            return json == null ? Answer(request) : new LocalHttpServer.Reply { ContentType = "application/json", Body = json };
        }

        private static List<string> Read(IResultSet rows)
        {
            List<string> read = new List<string>();
            while (rows.Next())
            {
                List<string> cells = new List<string>();
                for (int i = 0; i < rows.GetColumnCount(); i++)
                {
                    cells.Add(Convert.ToString(rows.GetValue(i)));
                }
                read.Add(string.Join("|", cells));
            }
            return read;
        }

        [Fact]
        public void OrderByOffsetLimitAndCountAreAppliedToTheRowsOfEveryPage()
        {
            using (LocalHttpServer server = new LocalHttpServer(Paged))
            {
                ft220W.ActCRMDataConnection connection = Connection(server.BaseUrl);
                connection.SetConnectionProperty("PageSize", "2");
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@cleared", false));

                Assert.Equal(new[] { "Visit Bob", "Email Cy", "Call Ann" }, Read(connection.Execute("SELECT Subject FROM Activities ORDER BY Subject DESC", new QueryParameterCollection())));
                Assert.Equal(new[] { "Email Cy|False", "Call Ann|True" }, Read(connection.Execute("SELECT Subject, IsCleared FROM Activities WHERE Subject IN ('Call Ann', 'Email Cy') OR Subject LIKE 'Nobody%' ORDER BY Subject DESC", new QueryParameterCollection())));
                Assert.Equal(new[] { "Visit Bob" }, Read(connection.Execute("SELECT Subject FROM Activities WHERE NOT IsCleared = true AND Subject LIKE '%i_it%'", new QueryParameterCollection())));
                Assert.Equal(new[] { "a2|Visit Bob" }, Read(connection.Execute("SELECT Id, Subject FROM Activities WHERE IsCleared = @cleared ORDER BY Subject LIMIT 1 OFFSET 1", parameters)));
                IResultSet count = connection.Execute("SELECT COUNT(*) FROM Activities WHERE IsCleared = @cleared", parameters);
                Assert.True(count.Next());
                Assert.Equal(2, count.GetValue(0));
                Assert.False(count.Next());
            }
        }

        [Fact]
        public void TheStatusOfAnOpportunityAndTheHierarchyLevelOfAGroupAreReadFromTheirFields()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                request.PathAndQuery == "/act.web.api/api/opportunities?$top=5000&$skip=0" ? new LocalHttpServer.Reply { ContentType = "application/json", Body = "[{\"id\":\"o1\",\"status\":2}]" }
                : request.PathAndQuery == "/act.web.api/api/groups?$top=5000&$skip=0" ? new LocalHttpServer.Reply { ContentType = "application/json", Body = "[{\"id\":\"g1\",\"hierarchyLevel\":1}]" }
                : Answer(request)))
            {
                ft220W.ActCRMDataConnection connection = Connection(server.BaseUrl);

                Assert.Equal(new[] { "o1|2" }, Read(connection.Execute("SELECT Id, Status FROM Opportunities", new QueryParameterCollection())));
                Assert.Equal(new[] { "g1|1" }, Read(connection.Execute("SELECT Id, HierarchyLevel FROM Groups", new QueryParameterCollection())));
            }
        }

        [Fact]
        public void APageRefusedWithAnEmptyUnauthorizedAnswerSignsInAgainAndIsAskedAgain()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => request.Headers["Authorization"] == "Bearer ended" ? new LocalHttpServer.Reply { Status = 401 } : Answer(request)))
            {
                ft220W.ActCRMDataConnection connection = Connection(server.BaseUrl);
                connection.SetConnectionProperty("_session", "ended");

                IResultSet rows = connection.Execute("SELECT Id FROM Activities", new QueryParameterCollection());

                Assert.True(rows.Next());
                Assert.Equal("token-1", connection.GetConnectionProperty("_session"));
                Assert.Equal(3, server.Requests.Count);
            }
        }

        [Fact]
        public void ASelectWithoutTheActDatabasePropertyIsRefusedBeforeAnyRequest()
        {
            using (LocalHttpServer server = new LocalHttpServer(Answer))
            {
                ft220W.ActCRMDataConnection connection = Connection(server.BaseUrl);
                connection.SetConnectionProperty("ActDatabase", "");

                Exception error = Assert.ThrowsAny<Exception>(() => connection.Execute("SELECT * FROM Activities", new QueryParameterCollection()));
                Assert.Equal("The connection property ActDatabase is required", error.Message);
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void ASelectOnATableWithNoScriptIsRefusedBeforeAnyRequest()
        {
            using (LocalHttpServer server = new LocalHttpServer(Answer))
            {
                Exception error = Assert.ThrowsAny<Exception>(() => Connection(server.BaseUrl).Execute("SELECT * FROM Meetings", new QueryParameterCollection()));
                Assert.Equal("The file 'Meetings.rsd' does not exist.", error.Message);
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void TheSchemaReadersListTheTablesOfTheScriptsAndTheColumnsOfTheirAttrs()
        {
            ft220W.ActCRMDataConnection connection = Connection("http://localhost:1/");

            TableInfo[] tables = connection.GetTables(null, null, null);
            Assert.Contains(tables, t => t.GetTableName() == "Activities");
            Assert.DoesNotContain(tables, t => t.GetTableName().StartsWith("Sys_", StringComparison.OrdinalIgnoreCase));
            ColumnInfo id = connection.GetColumns(null, null, "Activities")[0];
            Assert.Equal("Id", id.GetColumnName());
            Assert.True(id.GetIsKey());
        }

        [Fact]
        public void EveryScriptOfTheProviderIsWellFormedXml()
        {
            List<string> malformed = new List<string>();
            foreach (KeyValuePair<string, string> script in ft220W.Tzm.G.A("ACTCRM"))
            {
                try
                {
                    using (XmlTextReader reader = new XmlTextReader(new StringReader(script.Value)) { Namespaces = false })
                    {
                        while (reader.Read())
                        {
                        }
                    }
                }
                catch (XmlException)
                {
                    malformed.Add(script.Key);
                }
            }
            Assert.Empty(malformed);
        }

        /// <summary>The layer below the metadata layer: one table, counting how often it is asked.</summary>
        private sealed class CountingTables : ProxyIDataAccess
        {
            public int Calls;

            public CountingTables() : base(null, null)
            {
            }

            public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
            {
                Calls++;
                return new[] { new TableInfo("CData", "ActCRM", "Contacts", "TABLE", null, null, false, null) };
            }
        }

        [Fact]
        public void TheMetadataLayerAsksForTheTablesOnceAndThenAnswersFromItsCache()
        {
            ft220W.ActCRMDataConnection connection = new ft220W.ActCRMDataConnection("ActCRM");
            connection.SetConnectionProperty("Other", Guid.NewGuid().ToString());
            CountingTables below = new CountingTables();
            ft220W.MetadataLayer layer = new ft220W.MetadataLayer(connection, below);

            layer.GetTables(null, null, null, null);
            Assert.Equal("Contacts", Assert.Single(layer.GetTables(null, null, null, null)).GetTableName());
            Assert.Equal(1, below.Calls);
        }
    }
}
