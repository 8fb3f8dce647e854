using System;
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using BackEnd.Tests.Providers;
using Connection.Validation;
using djo250e;
using EvdeFen.Sql;
using Xunit;
using JsonCommand = System.Data.CData.JSON.JSONCommand;
using JsonConnection = System.Data.CData.JSON.JSONConnection;
using JsonConnectionStringBuilder = System.Data.CData.JSON.JSONConnectionStringBuilder;

namespace BackEnd.Tests.Provider079
{
    /// <summary>
    /// The JSON provider (part 079), behind its licence check (OpenData): by default (its streaming parser) the tables
    /// it finds in a document the test writes, a SELECT on one and its columns, and a table the document does not
    /// hold, and the tables of its relational data model; in its backwards-compatible mode a SELECT on a document the
    /// test writes or serves from a localhost listener, the table and columns it lists, its result-code and
    /// error-message rules and a missing file; then its licence check,
    /// its connection-property rules and the operations it registers.
    /// </summary>
    public class JsonProviderTests
    {
        private const string People = "{\"people\":[{\"id\":1,\"name\":\"Ada\",\"address\":{\"city\":\"London\"}},{\"id\":2,\"name\":\"Linus\",\"address\":{\"city\":\"Helsinki\"}}]}";

        /// <summary>Runs the test on a folder holding people.json, deleted afterwards.</summary>
        private static void WithDocument(Action<string> test)
        {
            string folder = Path.Combine(Path.GetTempPath(), "json079-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "people.json");
                File.WriteAllText(file, People);
                test(file);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static string Read(JsonConnection connection, string sql = "SELECT * FROM people")
        {
            using (DbDataReader reader = new JsonCommand(sql, connection).ExecuteReader())
            {
                string rows = "";
                while (reader.Read())
                {
                    rows += reader["id"] + " " + reader["name"] + " " + reader["address_city"] + ";";
                }
                return rows;
            }
        }

        [Fact]
        public void ASelectOnAFileComesBackAsRows()
        {
            WithDocument(file =>
            {
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";JSONPath=$.people;BackwardsCompatibilityMode=true"))
                {
                    connection.OpenData();
                    Assert.Equal("1 Ada London;2 Linus Helsinki;", Read(connection));
                }
            });
        }

        [Fact]
        public void ByDefaultTheTablesOfTheDocumentAreFoundAndReadAsRows()
        {
            WithDocument(file =>
            {
                using (JsonConnection connection = new JsonConnection("URI=" + file))
                {
                    connection.OpenData();
                    TableInfo table = Assert.Single(connection.GetTables(null, null, null));
                    Assert.Equal("people", table.GetTableName());
                    Assert.Equal("$.people", table.GetExtraInfo("other:jsonpath"));
                    using (DbDataReader reader = new JsonCommand("SELECT * FROM people", connection).ExecuteReader())
                    {
                        string rows = "";
                        while (reader.Read())
                        {
                            rows += reader["id"] + " " + reader["name"] + " " + reader["address.city"] + ";";
                        }
                        Assert.Equal("1 Ada London;2 Linus Helsinki;", rows);
                    }
                    ColumnInfo[] columns = connection.GetColumns(null, null, "people");
                    Assert.Equal(new[] { "address.city", "id", "name" }, Array.ConvertAll(columns, c => c.GetColumnName()));
                    Assert.Equal("/json/people/address/city", columns[0].GetExtraInfo("other:xPath"));
                }
            });
        }

        [Fact]
        public void OnlyTheRowsTheCriteriaHoldForComeBackWithTheNamedColumns()
        {
            WithDocument(file =>
            {
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";JSONPath=$.people;BackwardsCompatibilityMode=true"))
                {
                    connection.OpenData();
                    using (DbDataReader reader = new JsonCommand("SELECT name FROM people WHERE id > 1 AND address_city = 'Helsinki'", connection).ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        Assert.Equal(1, reader.FieldCount);
                        Assert.Equal("Linus", reader["name"]);
                        Assert.False(reader.Read());
                    }
                }
            });
        }

        [Fact]
        public void TheSchemaListsTheDocumentAsATable()
        {
            WithDocument(file =>
            {
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";BackwardsCompatibilityMode=true"))
                {
                    connection.OpenData();
                    TableInfo table = Assert.Single(connection.GetTables(null, null, null));
                    Assert.Equal("JSONData", table.GetTableName());
                    Assert.Equal("TABLE", table.GetTableType());
                    Assert.Equal(file, table.GetExtraInfo("other:uri"));
                }
            });
        }

        [Fact]
        public void ASelectOnAUrlReadsTheServedDocument()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "application/json", Body = People }))
            using (JsonConnection connection = new JsonConnection("URI=" + server.BaseUrl + "people.json;JSONPath=$.people;BackwardsCompatibilityMode=true"))
            {
                connection.OpenData();
                Assert.Equal("1 Ada London;2 Linus Helsinki;", Read(connection, "SELECT id, name, address_city FROM people"));
                Assert.All(server.Requests, request => Assert.Equal("/people.json", request.PathAndQuery));
            }
        }

        [Fact]
        public void TheColumnsOfATableAreListedWithTheirTypes()
        {
            WithDocument(file =>
            {
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";JSONPath=$.people;BackwardsCompatibilityMode=true"))
                {
                    connection.OpenData();
                    ColumnInfo[] columns = connection.GetColumns(null, null, "people");
                    Assert.Equal(new[] { "address_city", "id", "name" }, Array.ConvertAll(columns, c => c.GetColumnName()));
                    Assert.Equal(new[] { "String", "Int32", "String" }, Array.ConvertAll(columns, c => c.GetDataTypeName()));
                }
            });
        }

        [Fact]
        public void AMissingFileIsReportedByItsUri()
        {
            using (JsonConnection connection = new JsonConnection("URI=" + Path.Combine(Path.GetTempPath(), "json079-none.json") + ";BackwardsCompatibilityMode=true"))
            {
                connection.OpenData();
                Exception error = Assert.ThrowsAny<Exception>(() => Read(connection));
                Assert.Contains("Could not resolve URI", error.Message);
            }
        }

        [Fact]
        public void ByDefaultTheJsonPathNamesTheTableAndOnlyItsItemsAreRows()
        {
            WithDocument(file =>
            {
                File.WriteAllText(file, "{\"teams\":[{\"id\":7}]," + People.Substring(1));
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";JSONPath=$.people"))
                {
                    connection.OpenData();
                    Assert.Equal("people", Assert.Single(connection.GetTables(null, null, null)).GetTableName());
                    using (DbDataReader reader = new JsonCommand("SELECT * FROM people", connection).ExecuteReader())
                    {
                        string ids = "";
                        while (reader.Read())
                        {
                            ids += reader["id"] + ";";
                        }
                        Assert.Equal("1;2;", ids);
                    }
                }
            });
        }

        [Fact]
        public void ByDefaultATableTheDocumentDoesNotHoldHasNoColumns()
        {
            WithDocument(file =>
            {
                using (JsonConnection connection = new JsonConnection("URI=" + file))
                {
                    connection.OpenData();
                    Exception error = Assert.ThrowsAny<Exception>(() => connection.GetColumns(null, null, "teams"));
                    Assert.Contains("Unable to identify table", error.Message);
                }
            });
        }

        [Fact]
        public void AResultCodeOtherThanTheSuccessCodeFailsTheQuery()
        {
            WithDocument(file =>
            {
                File.WriteAllText(file, "{\"status\":\"expired\",\"people\":[]}");
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";ResultCodeXPath=$.status;ResultSuccessCode=ok;BackwardsCompatibilityMode=true"))
                {
                    connection.OpenData();
                    Assert.Equal("expired", Assert.ThrowsAny<Exception>(() => Read(connection)).Message);
                }
            });
        }

        [Fact]
        public void TheErrorMessageAtItsPathFailsTheQuery()
        {
            WithDocument(file =>
            {
                File.WriteAllText(file, "{\"status\":\"expired\",\"message\":\"Token expired\",\"people\":[]}");
                foreach (string codes in new[] { "ResultCodeXPath=$.status;ResultSuccessCode=ok;", "" })
                {
                    using (JsonConnection connection = new JsonConnection("URI=" + file + ";" + codes + "ErrorMsgXPath=$.message;BackwardsCompatibilityMode=true"))
                    {
                        connection.OpenData();
                        Assert.Equal("Token expired", Assert.ThrowsAny<Exception>(() => Read(connection)).Message);
                    }
                }
            });
        }

        [Fact]
        public void ARelationalTableDoesNotExcludeASiblingWhoseNameItsOwnStarts()
        {
            WithDocument(file =>
            {
                File.WriteAllText(file, "{\"team\":[{\"id\":1}],\"teams\":[{\"id\":2}]}");
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";DataModel=Relational"))
                {
                    connection.OpenData();
                    TableInfo team = Array.Find(connection.GetTables(null, null, null), t => t.GetTableName() == "team");
                    Assert.Equal("", team.GetExtraInfo("other:excludepaths"));
                }
            });
        }

        private const string Boats = "{\"boats\":[{\"name\":\"Ada\",\"lengthM\":23.0,\"sails\":true,\"built\":\"2019-04-01T00:00:00Z\"},{\"name\":\"Bea\",\"lengthM\":7.5,\"sails\":false,\"built\":\"2021-06-15T00:00:00Z\"},{\"name\":\"Cy\",\"lengthM\":12.25,\"sails\":true}]}";

        /// <summary>The rows of a statement, each as its values joined by "|" (null as "NULL"), with the type of each value.</summary>
        private static string Rows(JsonConnection connection, string sql)
        {
            using (DbDataReader reader = new JsonCommand(sql, connection).ExecuteReader())
            {
                string rows = "";
                while (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        rows += (i > 0 ? "|" : "") + (value is DBNull ? "NULL" : string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", value, value.GetType().Name));
                    }
                    rows += ";";
                }
                return rows;
            }
        }

        [Fact]
        public void WhatTheDocumentReaderDoesNotDoIsAppliedToTheRowsWithTheColumnsTypes()
        {
            WithDocument(file =>
            {
                File.WriteAllText(file, Boats);
                using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "application/json", Body = Boats }))
                {
                    foreach (string uri in new[] { "URI=" + file, "URI=" + file + ";BackwardsCompatibilityMode=true", "URI=" + server.BaseUrl + "boats.json;BackwardsCompatibilityMode=true" })
                    {
                        using (JsonConnection connection = new JsonConnection(uri + ";JSONPath=$.boats"))
                        {
                            connection.OpenData();
                            Assert.Equal("Ada:String|23:Double|True:Boolean;", Rows(connection, "SELECT name, lengthM, sails FROM boats WHERE name = 'Ada'"));
                            Assert.Equal("Ada:String;Cy:String;", Rows(connection, "SELECT name FROM boats WHERE sails = true"));
                            Assert.Equal("3:Int32;", Rows(connection, "SELECT COUNT(*) FROM boats"));
                            Assert.Equal("Cy:String;Bea:String;", Rows(connection, "SELECT name FROM boats ORDER BY lengthM DESC LIMIT 2 OFFSET 1"));
                            Assert.Equal("15:Double;", Rows(connection, "SELECT lengthM * 2 AS twice FROM boats WHERE name = 'Bea'"));
                            Assert.Equal("Bea:String|06/15/2021 00:00:00:DateTime;", Rows(connection, "SELECT name, built FROM boats WHERE built > '2019-04-01'"));
                        }
                    }
                }
            });
        }

        [Fact]
        public void AnAliasedColumnIsNamedAndFoundByItsAlias()
        {
            WithDocument(file =>
            {
                File.WriteAllText(file, Boats);
                using (JsonConnection connection = new JsonConnection("URI=" + file + ";JSONPath=$.boats"))
                {
                    connection.OpenData();
                    using (DbDataReader reader = new JsonCommand("SELECT name AS n, lengthM AS len FROM boats ORDER BY len DESC", connection).ExecuteReader())
                    {
                        Assert.Equal("n,len", reader.GetName(0) + "," + reader.GetName(1));
                        Assert.True(reader.Read());
                        Assert.Equal("Ada", reader["n"]);
                        Assert.Equal(23.0, reader["len"]);
                    }
                }
            });
        }

        [Fact]
        public void OpenIsRefusedWithoutALicence()
        {
            using (JsonConnection connection = new JsonConnection("URI=people.json;RTK=ABCDEFGH"))
            {
                Assert.Throws<LicenseException>(() => connection.Open());
            }
        }

        [Fact]
        public void KnownPropertiesMatchTheirJoinedAndSpacedSpellingsOnly()
        {
            KnownPropertyValidator validator = new KnownPropertyValidator();
            Assert.True(validator.IsKnownProperty("AWSAccessKey"));
            Assert.True(validator.IsKnownProperty("AWS Access Key"));
            Assert.False(validator.IsKnownProperty("AWSAccess Key"));
        }

        [Fact]
        public void AnUnknownPropertyHasNoCanonicalName()
        {
            JsonConnectionStringBuilder builder = new JsonConnectionStringBuilder();
            Assert.Equal("Auth Scheme", builder.GetCanonicalPropertyName("authscheme"));
            Assert.Equal("", builder.GetCanonicalPropertyName("NoSuchProperty"));
        }

        [Fact]
        public void TheDataAccessFindsTheOperationsTheProviderRegisters()
        {
            Assert.Equal(typeof(JsonGetOperation), OperationDataAccess.OperationType("GET"));
            Assert.Equal(typeof(SystemTablesOperation), OperationDataAccess.OperationType("SYSTABLES"));
            Assert.Throws<InvalidOperationException>(() => OperationDataAccess.OperationType("NOSUCHOPERATION"));
        }
    }
}
