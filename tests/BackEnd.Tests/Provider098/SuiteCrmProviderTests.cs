using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using BackEnd.Tests.Providers;
using Newtonsoft.Json.Linq;
using SuiteCrmConnector;
using Xunit;

namespace BackEnd.Tests.Provider098
{
    /// <summary>
    /// The SuiteCRM provider (098) against a local HTTP server that answers as SuiteCRM's v4.1 REST service (a form
    /// POST of "method" and "rest_data" to service/v4_1/rest.php) and its v8 API would, from the data below; the
    /// connection's url property points there. The cache database of REPLICATE and of the Firebird schema reader is a
    /// SQLite file (Mono's provider) in the temporary folder.
    /// </summary>
    public class SuiteCrmProviderTests : IDisposable
    {
        private const string Fields = "{\"module_name\":\"Accounts\",\"module_fields\":{"
            + "\"id\":{\"name\":\"id\",\"type\":\"id\",\"label\":\"ID:\",\"len\":\"\"},"
            + "\"name\":{\"name\":\"name\",\"type\":\"name\",\"label\":\"Name:\",\"len\":\"150\"},"
            + "\"annual_revenue\":{\"name\":\"annual_revenue\",\"type\":\"float\",\"label\":\"Annual Revenue:\",\"len\":\"26,6\"},"
            + "\"rating_c\":{\"name\":\"rating_c\",\"type\":\"varchar\",\"label\":\"Rating\"}}}";

        private readonly LocalHttpServer server;
        private readonly Dictionary<string, Func<JObject, string>> methods = new Dictionary<string, Func<JObject, string>>();
        private readonly Dictionary<string, string> paths = new Dictionary<string, string>();
        private readonly List<string> calls = new List<string>();
        private readonly string cacheFile = Path.Combine(Path.GetTempPath(), "suitecrm098-" + Guid.NewGuid().ToString("N") + ".db");

        public SuiteCrmProviderTests()
        {
            methods["login"] = data => "{\"id\":\"s1\",\"module_name\":\"Users\"}";
            methods["get_available_modules"] = data => "{\"modules\":[{\"module_key\":\"Accounts\",\"module_label\":\"Accounts\"},{\"module_key\":\"Bugs\",\"module_label\":\"Bugs\"}]}";
            methods["get_module_fields"] = data => Fields;
            methods["get_entry_list"] = data => (int)data["offset"] == 0
                ? "{\"result_count\":2,\"total_count\":\"3\",\"next_offset\":2,\"entry_list\":[" + Entry("a1", "Acme", "10.5") + "," + Entry("a2", "Apex", "20") + "]}"
                : "{\"result_count\":1,\"total_count\":\"3\",\"next_offset\":3,\"entry_list\":[" + Entry("a3", "Atlas", "") + "]}";
            server = new LocalHttpServer(Answer);
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(cacheFile);
        }

        private LocalHttpServer.Reply Answer(LocalHttpServer.Request request)
        {
            if (!request.PathAndQuery.StartsWith("/service/v4_1/rest.php"))
            {
                lock (calls)
                {
                    calls.Add(request.Method + " " + request.PathAndQuery + " " + (request.Headers["Authorization"] ?? request.Body));
                }
                return paths.TryGetValue(request.Method + " " + request.PathAndQuery, out string body)
                    ? new LocalHttpServer.Reply { ContentType = "application/vnd.api+json", Body = body }
                    : new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"errors\":{\"status\":404,\"title\":\"Not Found\",\"detail\":\"No route\"}}" };
            }
            Dictionary<string, string> form = request.Body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
            JObject data = JObject.Parse(form["rest_data"]);
            lock (calls)
            {
                calls.Add(form["method"] + " " + data.ToString(Newtonsoft.Json.Formatting.None));
            }
            return new LocalHttpServer.Reply { ContentType = "application/json", Body = methods[form["method"]](data) };
        }

        private static string Entry(string id, string name, string revenue)
        {
            return "{\"id\":\"" + id + "\",\"module_name\":\"Accounts\",\"name_value_list\":{\"id\":{\"name\":\"id\",\"value\":\"" + id + "\"},"
                + "\"name\":{\"name\":\"name\",\"value\":\"" + name + "\"},\"annual_revenue\":{\"name\":\"annual_revenue\",\"value\":\"" + revenue + "\"}}}";
        }

        private SuiteCrmConnection Open(string more = "")
        {
            SuiteCrmConnection connection = new SuiteCrmConnection("url=" + server.BaseUrl + ";user=admin;password=secret" + more);
            connection.Open();
            return connection;
        }

        private static int Execute(SuiteCrmConnection connection, string sql)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteNonQuery();
        }

        private static List<string> Query(DbConnection connection, string sql)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return Query(command);
        }

        private static List<string> Query(DbCommand command)
        {
            List<string> rows = new List<string>();
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? "null" : Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture))));
                }
            }
            return rows;
        }

        private DbConnection Cache()
        {
            DbConnection cache = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
            cache.ConnectionString = "Data Source=" + cacheFile;
            cache.Open();
            return cache;
        }

        [Fact]
        public void EntriesAreReadPageByPageThroughTheCommand()
        {
            List<string> rows;
            using (SuiteCrmConnection connection = Open(";PageSize=2"))
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = "SELECT ID, Name, [Annual Revenue] FROM Accounts WHERE Name LIKE @start ORDER BY Name";
                DbParameter start = command.CreateParameter();
                start.ParameterName = "@start";
                start.Value = "A%";
                command.Parameters.Add(start);
                rows = Query(command);
            }

            Assert.Equal(new[] { "a1|Acme|10.5", "a2|Apex|20", "a3|Atlas|null" }, rows);
            string query = "\"module_name\":\"Accounts\",\"query\":\"(accounts.name LIKE 'A%')\",\"order_by\":\"name ASC\",\"offset\":{0},"
                + "\"select_fields\":[\"id\",\"name\",\"annual_revenue\"],\"link_name_to_fields_array\":[],\"max_results\":2,\"deleted\":0,\"favorites\":false}";
            Assert.Equal(new[]
            {
                "login {\"user_auth\":{\"user_name\":\"admin\",\"password\":\"5ebe2294ecd0e0f08eab7690d2a6ee69\"},\"application_name\":\"\"}",
                "get_available_modules {\"session\":\"s1\"}",
                "get_module_fields {\"session\":\"s1\",\"module\":\"Accounts\"}",
                "get_entry_list {\"session\":\"s1\"," + query.Replace("{0}", "0"),
                "get_entry_list {\"session\":\"s1\"," + query.Replace("{0}", "2")
            }, calls);
        }

        [Fact]
        public void AKeyEqualityInsideAnOrStaysInTheListQueryAndTheEntryOfOneMeetsTheWholeWhere()
        {
            methods["get_entry_list"] = data => (string)data["query"] == "((accounts.name LIKE 'A%') OR (accounts.id = 'b9') )"
                ? "{\"result_count\":3,\"total_count\":\"3\",\"next_offset\":3,\"entry_list\":[" + Entry("a1", "Acme", "10.5") + "," + Entry("a2", "Apex", "20") + "," + Entry("b9", "Bolt", "7") + "]}"
                : "{\"result_count\":0,\"total_count\":\"0\",\"next_offset\":0,\"entry_list\":[]}";
            methods["get_entry"] = data => "{\"entry_list\":[" + Entry((string)data["id"], "Bolt", "7") + "],\"relationship_list\":[]}";
            using (SuiteCrmConnection connection = Open())
            {
                Assert.Equal(new[] { "a1|Acme", "a2|Apex", "b9|Bolt" }, Query(connection, "SELECT ID, Name FROM Accounts WHERE Name LIKE 'A%' OR ID = 'b9' ORDER BY ID"));
                Assert.Equal(new[] { "b9|Bolt" }, Query(connection, "SELECT ID, Name FROM Accounts WHERE Name LIKE 'B%' AND ID = 'b9'"));
                Assert.Empty(Query(connection, "SELECT ID, Name FROM Accounts WHERE Name LIKE 'A%' AND ID = 'b9'"));
                Assert.Empty(Query(connection, "SELECT ID, Name FROM Accounts WHERE ID = 'b9' LIMIT 1 OFFSET 1"));
            }

            Assert.StartsWith("get_entry_list {\"session\":\"s1\",\"module_name\":\"Accounts\",\"query\":\"((accounts.name LIKE 'A%') OR (accounts.id = 'b9') )\"", calls[3]);
            Assert.StartsWith("get_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"id\":\"b9\"", calls[4]);
            Assert.StartsWith("get_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"id\":\"b9\"", calls[5]);
        }

        [Fact]
        public void AnUpdateReadsItsEntryFirstAndWritesGoAsSetEntry()
        {
            methods["get_entry"] = data => "{\"entry_list\":[" + Entry("a1", "Acme", "10.5") + "],\"relationship_list\":[]}";
            methods["set_entry"] = data => "{\"id\":\"n1\"}";
            using (SuiteCrmConnection connection = Open())
            {
                Assert.Equal(1, Execute(connection, "UPDATE Accounts SET Name = 'Acme Ltd' WHERE ID = 'a1'"));
                Assert.Equal(1, Execute(connection, "INSERT INTO Accounts (Name, [Annual Revenue]) VALUES ('New', 5)"));
                Assert.Equal(1, Execute(connection, "DELETE FROM Accounts WHERE ID = 'a2'"));
                Assert.Equal("ID is required to Update the Accounts table", Assert.Throws<ConnectorException>(() => Execute(connection, "DELETE FROM Accounts WHERE Name = 'x'")).Message);
            }

            Assert.Equal(new[]
            {
                "get_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"id\":\"a1\",\"select_fields\":[\"name\"],\"link_name_to_fields_array\":[],\"track_view\":true}",
                "set_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"name_value_list\":[{\"name\":\"name\",\"value\":\"Acme Ltd\"},{\"name\":\"id\",\"value\":\"a1\"}]}",
                "set_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"name_value_list\":[{\"name\":\"name\",\"value\":\"New\"},{\"name\":\"annual_revenue\",\"value\":5}]}",
                "get_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"id\":\"a2\",\"select_fields\":[],\"link_name_to_fields_array\":[],\"track_view\":true}",
                "set_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"name_value_list\":[{\"name\":\"id\",\"value\":\"a2\"},{\"name\":\"deleted\",\"value\":1}]}"
            }, calls.Skip(3));
        }

        [Fact]
        public void AnEntryTheServiceSaysIsDeletedOrMissingGivesNoRowAndIsNotWritten()
        {
            methods["get_entry"] = data => "{\"entry_list\":[{\"id\":\"" + (string)data["id"] + "\",\"module_name\":\"Accounts\",\"name_value_list\":[{\"name\":\"warning\","
                + "\"value\":\"Access to this object is denied since it has been deleted or does not exist\"},{\"name\":\"deleted\",\"value\":\"1\"}]}],\"relationship_list\":[]}";
            methods["set_entry"] = data => "{\"id\":\"zz\"}";
            using (SuiteCrmConnection connection = Open())
            {
                Assert.Empty(Query(connection, "SELECT ID, Name FROM Accounts WHERE ID = 'zz'"));
                Assert.Equal(0, Execute(connection, "UPDATE Accounts SET Name = 'X' WHERE ID = 'zz'"));
                Assert.Equal(0, Execute(connection, "DELETE FROM Accounts WHERE ID = 'zz'"));
            }

            Assert.DoesNotContain(calls, c => c.StartsWith("set_entry"));
        }

        [Fact]
        public void AnOrWithACustomFieldSideIsLeftOutOfTheQueryAndAppliedToTheRows()
        {
            Func<string, string, string, string> rated = (id, name, rating) => Entry(id, name, "1").Replace("\"}}}", "\"},\"rating_c\":{\"name\":\"rating_c\",\"value\":\"" + rating + "\"}}}");
            methods["get_entry_list"] = data => (int)data["offset"] == 0
                ? "{\"result_count\":2,\"total_count\":\"4\",\"next_offset\":2,\"entry_list\":[" + rated("a1", "Acme", "hot") + "," + rated("a2", "Apex", "cold") + "]}"
                : "{\"result_count\":2,\"total_count\":\"4\",\"next_offset\":4,\"entry_list\":[" + rated("a3", "Atlas", "hot") + "," + rated("b4", "Bolt", "cold") + "]}";
            using (SuiteCrmConnection connection = Open())
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = "SELECT ID, Name FROM Accounts WHERE Name = @name OR Rating = 'hot' ORDER BY Name DESC LIMIT 2";
                DbParameter name = command.CreateParameter();
                name.ParameterName = "@name";
                name.Value = "Bolt";
                command.Parameters.Add(name);
                Assert.Equal(new[] { "b4|Bolt", "a3|Atlas" }, Query(command));
                Assert.Equal(new[] { "a1|Acme|hot" }, Query(connection, "SELECT ID, Name, Rating FROM Accounts WHERE Name LIKE 'A%' AND (Name = 'Apex' AND ID = 'x' OR Rating = 'hot') LIMIT 1"));
            }

            Func<string, string, int, string> list = (query, order, offset) => "get_entry_list {\"session\":\"s1\",\"module_name\":\"Accounts\",\"query\":\"" + query + "\",\"order_by\":\"" + order
                + "\",\"offset\":" + offset + ",\"select_fields\":[],\"link_name_to_fields_array\":[],\"max_results\":100,\"deleted\":0,\"favorites\":false}";
            Assert.Equal(new[] { list("", "name DESC", 0), list("", "name DESC", 2), list("(accounts.name LIKE 'A%')", "", 0), list("(accounts.name LIKE 'A%')", "", 2) }, calls.Skip(3));
        }

        [Fact]
        public void AnUnknownTableAndAFailedSignInAreRefused()
        {
            using (SuiteCrmConnection connection = Open())
            {
                Assert.Equal("The table [Nope] does not exist.", Assert.Throws<ConnectorException>(() => Query(connection, "SELECT * FROM Nope")).Message);
            }
            Assert.DoesNotContain(calls, c => c.StartsWith("get_entry_list"));

            methods["login"] = data => "{\"name\":\"Invalid Login\",\"number\":10,\"description\":\"Login attempt failed please check the username and password\"}";
            Assert.Equal("[Invalid Login] [10] Login attempt failed please check the username and password", Assert.Throws<ConnectorException>(() => Open()).Message);
        }

        [Fact]
        public void TheV8ApiListsModulesAndFieldsReadsRecordsPageByPageAndGivesItsToken()
        {
            paths["POST /Api/access_token"] = "{\"token_type\":\"Bearer\",\"expires_in\":3600,\"access_token\":\"t1\"}";
            paths["GET /Api/V8/meta/modules"] = "{\"data\":{\"type\":\"modules\",\"attributes\":{\"Accounts\":{\"label\":\"Accounts\"},\"Bugs\":{\"label\":\"Bugs\"}}}}";
            paths["GET /Api/V8/meta/fields/Accounts"] = "{\"data\":{\"type\":\"Accounts\",\"attributes\":{\"id\":{\"type\":\"id\",\"dbType\":\"id\"},"
                + "\"name\":{\"type\":\"name\",\"dbType\":\"varchar\",\"required\":true},\"date_modified\":{\"type\":\"datetime\",\"dbType\":\"datetime\"}}}}";
            const string Records = "GET /Api/V8/module/Accounts?&filter[operator]=and&filter[name][EQ]=Acme";
            paths[Records + "&page[number]=1&page[size]=2"] = "{\"meta\":{\"total-pages\":2},\"data\":[{\"type\":\"Accounts\",\"id\":\"a1\",\"attributes\":{\"name\":\"Acme\"}},"
                + "{\"type\":\"Accounts\",\"id\":\"a2\",\"attributes\":{\"name\":\"Acme\"}}]}";
            paths[Records + "&page[number]=2&page[size]=2"] = "{\"meta\":{\"total-pages\":2},\"data\":[{\"type\":\"Accounts\",\"id\":\"a3\",\"attributes\":{\"name\":\"Acme\"}}]}";

            List<string> rows;
            using (SuiteCrmConnection connection = Open(";schema=suitecrmv8;oauthclientid=c1;oauthclientsecret=s1;PageSize=2"))
            {
                rows = Query(connection, "SELECT id, name FROM Accounts WHERE name = 'Acme' ORDER BY name");
                Assert.Equal(new[] { "t1|null|3600" }, Query(connection, "EXEC GetOAuthAccessToken"));
            }

            Assert.Equal(new[] { "a1|Acme", "a2|Acme", "a3|Acme" }, rows);
            Assert.Equal(new[]
            {
                "POST /Api/access_token grant_type=client_credentials&client_id=c1&client_secret=s1",
                "GET /Api/V8/meta/modules Bearer t1",
                "GET /Api/V8/meta/modules Bearer t1",
                "GET /Api/V8/meta/fields/Accounts Bearer t1",
                Records + "&page[number]=1&page[size]=2 Bearer t1",
                Records + "&page[number]=2&page[size]=2 Bearer t1",
                "POST /Api/access_token grant_type=client_credentials&client_id=c1&client_secret=s1"
            }, calls);
            Assert.Equal("The connection property [oauthclientid] is required.", Assert.Throws<ConnectorException>(() => Open(";schema=suitecrmv8")).Message);
        }

        [Fact]
        public void ReplicateCopiesATableIntoTheCacheDatabaseAndRecordsItsStatus()
        {
            using (SuiteCrmConnection connection = Open(";PageSize=2;CacheProvider=Mono.Data.Sqlite;CacheConnection=\"Data Source=" + cacheFile + "\""))
            {
                Assert.Equal(3, Execute(connection, "REPLICATE Accounts"));
            }

            using (DbConnection cache = Cache())
            {
                Assert.Equal(new[] { "a1|Acme|10.5", "a2|Apex|20", "a3|Atlas|null" }, Query(cache, "SELECT \"ID\", \"Name\", \"Annual Revenue\" FROM \"Accounts\" ORDER BY \"ID\""));
                Assert.Equal(new[] { "Accounts|S|Records affected: 3|3" }, Query(cache, "SELECT \"TableName\", \"Status\", \"Message\", \"TotalRows\" FROM \"evdefen_sync_status\""));
            }
        }

        [Fact]
        public void TheFirebirdSchemaReaderMapsTheCatalogsTypesAndFlagsTheKey()
        {
            using (DbConnection cache = Cache())
            {
                foreach (string sql in new[]
                {
                    "CREATE TABLE rdb$relation_fields (rdb$relation_name, rdb$field_name, rdb$field_source, rdb$field_position, rdb$default_source, rdb$null_flag, rdb$description, rdb$identity_type)",
                    "CREATE TABLE rdb$fields (rdb$field_name, rdb$field_type, rdb$field_sub_type, rdb$field_length, rdb$field_precision, rdb$field_scale, rdb$character_length, rdb$computed_source, rdb$dimensions, rdb$null_flag, rdb$character_set_id, rdb$collation_id)",
                    "CREATE TABLE rdb$character_sets (rdb$character_set_id, rdb$character_set_name)",
                    "CREATE TABLE rdb$collations (rdb$collation_id, rdb$character_set_id, rdb$collation_name)",
                    "CREATE TABLE rdb$types (rdb$type, rdb$field_name)",
                    "CREATE TABLE rdb$indices (rdb$index_name)",
                    "CREATE TABLE rdb$index_segments (rdb$index_name, rdb$field_name)",
                    "CREATE TABLE rdb$relation_constraints (rdb$index_name, rdb$constraint_type, rdb$relation_name)",
                    "INSERT INTO rdb$relation_fields VALUES ('T', 'ID', 'D1', 0, null, 1, null, 1), ('T', 'NAME', 'D2', 1, null, null, 'the name', null)",
                    "INSERT INTO rdb$fields VALUES ('D1', 8, 0, 4, 0, 0, null, null, null, 1, null, null), ('D2', 37, 0, 80, null, null, 80, null, null, null, null, null)",
                    "INSERT INTO rdb$types VALUES (8, 'RDB$FIELD_TYPE                 '), (37, 'RDB$FIELD_TYPE                 ')",
                    "INSERT INTO rdb$indices VALUES ('PK1')",
                    "INSERT INTO rdb$index_segments VALUES ('PK1', 'ID')",
                    "INSERT INTO rdb$relation_constraints VALUES ('PK1', 'PRIMARY KEY', 'T')"
                })
                {
                    DbCommand command = cache.CreateCommand();
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }

            EvdeFen.Sql.ColumnInfo[] columns = new FirebirdSchemaProvider(new SuiteCrmDataConnection("CacheProvider=Mono.Data.Sqlite;CacheConnection=\"Data Source=" + cacheFile + "\"")).GetColumns(null, null, "T");

            Assert.Equal(new[] { "ID|11|4|True|True|INTEGER", "NAME|16|80|False|False|VARCHAR" },
                columns.Select(c => c.GetColumnName() + "|" + c.GetDataType() + "|" + c.GetColumnSize() + "|" + c.GetIsKey() + "|" + c.GetIsAutoIncrement() + "|" + c.GetExtraInfo("SystemDataType")));
        }

        [Fact]
        public void TheFirebirdSchemaReaderReportsANotNullColumnAsNotNullable()
        {
            using (DbConnection cache = Cache())
            {
                foreach (string sql in new[]
                {
                    "CREATE TABLE rdb$relation_fields (rdb$relation_name, rdb$field_name, rdb$field_source, rdb$field_position, rdb$default_source, rdb$null_flag, rdb$description, rdb$identity_type)",
                    "CREATE TABLE rdb$fields (rdb$field_name, rdb$field_type, rdb$field_sub_type, rdb$field_length, rdb$field_precision, rdb$field_scale, rdb$character_length, rdb$computed_source, rdb$dimensions, rdb$null_flag, rdb$character_set_id, rdb$collation_id)",
                    "CREATE TABLE rdb$character_sets (rdb$character_set_id, rdb$character_set_name)",
                    "CREATE TABLE rdb$collations (rdb$collation_id, rdb$character_set_id, rdb$collation_name)",
                    "CREATE TABLE rdb$types (rdb$type, rdb$field_name)",
                    "CREATE TABLE rdb$indices (rdb$index_name)",
                    "CREATE TABLE rdb$index_segments (rdb$index_name, rdb$field_name)",
                    "CREATE TABLE rdb$relation_constraints (rdb$index_name, rdb$constraint_type, rdb$relation_name)",
                    "INSERT INTO rdb$relation_fields VALUES ('T', 'CODE', 'D1', 0, null, 1, null, null), ('T', 'NOTE', 'D1', 1, null, null, null, null)",
                    "INSERT INTO rdb$fields VALUES ('D1', 37, 0, 80, null, null, 80, null, null, null, null, null)",
                    "INSERT INTO rdb$types VALUES (37, 'RDB$FIELD_TYPE                 ')"
                })
                {
                    DbCommand command = cache.CreateCommand();
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }

            EvdeFen.Sql.ColumnInfo[] columns = new FirebirdSchemaProvider(new SuiteCrmDataConnection("CacheProvider=Mono.Data.Sqlite;CacheConnection=\"Data Source=" + cacheFile + "\"")).GetColumns(null, null, "T");

            Assert.Equal(new[] { "CODE|False", "NOTE|True" }, columns.Select(c => c.GetColumnName() + "|" + c.GetIsNullable()));
        }

        [Fact]
        public void TheManagedAesCipherEncryptsAsAesInCbcAndDecryptsItsText()
        {
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            byte[] iv = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();
            byte[] text = System.Text.Encoding.UTF8.GetBytes("the text of more than one block");
            ManagedAesCipher cipher = new ManagedAesCipher { Padding = PaddingMode.PKCS7 };
            byte[] encrypted = cipher.CreateEncryptor(key, iv).TransformFinalBlock(text, 0, text.Length);
            using (Aes aes = Aes.Create())
            {
                Assert.Equal(aes.CreateEncryptor(key, iv).TransformFinalBlock(text, 0, text.Length), encrypted);
            }
            Assert.Equal(text, cipher.CreateDecryptor(key, iv).TransformFinalBlock(encrypted, 0, encrypted.Length));
        }

        [Fact]
        public void CountDistinctNotAndAnOrderByAliasOrPositionAreAppliedToTheRowsOfEveryPage()
        {
            using (SuiteCrmConnection connection = Open(";PageSize=2"))
            {
                Assert.Equal(new[] { "3" }, Query(connection, "SELECT COUNT(*) FROM Accounts"));
                Assert.Equal(new[] { "2" }, Query(connection, "SELECT COUNT(*) AS c FROM Accounts WHERE Name <> 'Acme'"));
                Assert.Equal(new[] { "a3|Atlas", "a2|Apex" }, Query(connection, "SELECT ID, Name AS n FROM Accounts WHERE NOT Name = 'Acme' ORDER BY n DESC"));
                Assert.Equal(new[] { "Atlas", "Apex" }, Query(connection, "SELECT DISTINCT Name FROM Accounts ORDER BY 1 DESC LIMIT 2"));
                Assert.Equal(new[] { "Bugs" }, Query(connection, "SELECT TableName FROM sys_tables WHERE TableName = 'Bugs'"));
                Assert.Equal(new[] { "1" }, Query(connection, "SELECT COUNT(*) FROM sys_tablecolumns WHERE TableName = 'Accounts' AND ColumnName LIKE 'A%'"));
                Assert.Equal(new[] { "3" }, Query(connection, "SELECT COUNT(*) FROM sys_tablecolumns WHERE TableName = 'Accounts' AND IsKey = false"));
                Assert.Equal("The column [Nope] does not exist.", Assert.ThrowsAny<Exception>(() => Query(connection, "SELECT TableName FROM sys_tables WHERE Nope = 'x'")).Message);
            }

            Assert.Contains(calls, c => c.Contains("\"query\":\"(accounts.name <> 'Acme')\",\"order_by\":\"\",\"offset\":2,"));
            Assert.Equal(8, calls.Count(c => c.StartsWith("get_entry_list")));
        }

        [Fact]
        public void AWriteChangesItsEntryOnlyWhereTheWholeWhereHoldsAndAnOrOfKeysIsRefused()
        {
            methods["get_entry"] = data => "{\"entry_list\":[" + Entry((string)data["id"], "Apex", "20") + "],\"relationship_list\":[]}";
            methods["set_entry"] = data => "{\"id\":\"a2\"}";
            using (SuiteCrmConnection connection = Open())
            {
                Assert.Equal(0, Execute(connection, "UPDATE Accounts SET Name = 'X' WHERE ID = 'a2' AND Name = 'Acme'"));
                Assert.Equal(0, Execute(connection, "DELETE FROM Accounts WHERE ID = 'a2' AND NOT Name = 'Apex'"));
                Assert.Equal(1, Execute(connection, "DELETE FROM Accounts WHERE ID = 'a2' AND Name = 'Apex'"));
                Assert.Equal("ID is required to Update the Accounts table", Assert.Throws<ConnectorException>(() => Execute(connection, "DELETE FROM Accounts WHERE ID = 'a2' OR ID = 'a3'")).Message);
            }

            Assert.Single(calls, c => c.StartsWith("set_entry"));
        }

        [Fact]
        public void AWriteTakesItsEntryOnlyFromKeyEqualitiesThatAgree()
        {
            methods["get_entry"] = data => "{\"entry_list\":[" + Entry((string)data["id"], "Apex", "20") + "],\"relationship_list\":[]}";
            methods["set_entry"] = data => "{\"id\":\"a1\"}";
            using (SuiteCrmConnection connection = Open())
            {
                Assert.Equal("ID is required to Update the Accounts table", Assert.Throws<ConnectorException>(() => Execute(connection, "UPDATE Accounts SET Name = 'X' WHERE ID <> 'a1'")).Message);
                Assert.Equal(0, Execute(connection, "UPDATE Accounts SET Name = 'X' WHERE ID = 'a1' AND ID = 'a2'"));
                Assert.Equal(1, Execute(connection, "DELETE FROM Accounts WHERE Name LIKE 'Ap%' AND ID = 'a1' AND ID <> 'a2'"));
            }
            using (SuiteCrmConnection connection = OpenV8())
            {
                Assert.Equal(0, Execute(connection, "DELETE FROM Accounts WHERE id = 'a1' AND id = 'a2'"));
                Assert.Equal(1, Execute(connection, "UPDATE Accounts SET employees = 12 WHERE id = 'a1' AND id <> 'a2'"));
            }
            Assert.Equal(new[] { "set_entry {\"session\":\"s1\",\"module_name\":\"Accounts\",\"name_value_list\":[{\"name\":\"id\",\"value\":\"a1\"},{\"name\":\"deleted\",\"value\":1}]}" }, calls.Where(c => c.StartsWith("set_entry")));
            Assert.DoesNotContain(calls, c => c.StartsWith("get_entry_list") || c.StartsWith("DELETE"));
            Assert.Equal("{\"data\":{\"type\":\"Accounts\",\"id\":\"a1\",\"attributes\":{\"employees\":12}}}", server.Requests.Single(r => r.Method == "PATCH").Body);
        }

        [Fact]
        public void ALimitAfterAnOffsetIsReadAcrossPagesAndSysTableColumnsNeedsItsTableName()
        {
            string[] names = { "Acme", "Apex", "Atlas", "Bolt", "Crux" };
            methods["get_entry_list"] = data => "{\"result_count\":" + names.Skip((int)data["offset"]).Take((int)data["max_results"]).Count() + ",\"total_count\":\"5\",\"next_offset\":"
                + Math.Min(5, (int)data["offset"] + (int)data["max_results"]) + ",\"entry_list\":[" + string.Join(",", names.Select((n, i) => Entry("a" + i, n, "1")).Skip((int)data["offset"]).Take((int)data["max_results"])) + "]}";
            using (SuiteCrmConnection connection = Open(";PageSize=2"))
            {
                Assert.Equal(new[] { "Apex", "Atlas", "Bolt" }, Query(connection, "SELECT Name FROM Accounts ORDER BY Name LIMIT 3 OFFSET 1"));
                Assert.Equal("The input [TableName] of sys_tablecolumns is required.", Assert.Throws<ConnectorException>(() => Query(connection, "SELECT ColumnName FROM sys_tablecolumns")).Message);
            }
            Assert.Equal(new[] { "\"offset\":1,2", "\"offset\":3,1" }, calls.Where(c => c.StartsWith("get_entry_list")).Select(c => c.Substring(c.IndexOf("\"offset\"")).Split(',')[0] + "," + c.Split(new[] { "\"max_results\":" }, StringSplitOptions.None)[1].Split(',')[0]));
        }

        private SuiteCrmConnection OpenV8()
        {
            Func<string, string, int, string> record = (id, name, employees) => "{\"type\":\"Accounts\",\"id\":\"" + id + "\",\"attributes\":{\"id\":\"" + id + "\",\"name\":\"" + name + "\",\"employees\":\"" + employees + "\"}}";
            paths["POST /Api/access_token"] = "{\"token_type\":\"Bearer\",\"expires_in\":3600,\"access_token\":\"t1\"}";
            paths["GET /Api/V8/meta/modules"] = "{\"data\":{\"type\":\"modules\",\"attributes\":{\"Accounts\":{\"label\":\"Accounts\"}}}}";
            paths["GET /Api/V8/meta/fields/Accounts"] = "{\"data\":{\"type\":\"Accounts\",\"attributes\":{\"id\":{\"dbType\":\"id\"},\"name\":{\"dbType\":\"varchar\"},\"employees\":{\"dbType\":\"int\"}}}}";
            paths["GET /Api/V8/module/Accounts?&page[number]=1&page[size]=2"] = "{\"meta\":{\"total-pages\":2},\"data\":[" + record("a1", "Acme", 10) + "," + record("a2", "Apex", 9) + "]}";
            paths["GET /Api/V8/module/Accounts?&page[number]=2&page[size]=2"] = "{\"meta\":{\"total-pages\":2},\"data\":[" + record("a3", "Atlas", 100) + "]}";
            paths["GET /Api/V8/module/Accounts/a1"] = paths["PATCH /Api/V8/module"] = "{\"data\":" + record("a1", "Acme", 10) + "}";
            return Open(";schema=suitecrmv8;oauthclientid=c1;oauthclientsecret=s1;PageSize=2");
        }

        [Fact]
        public void AV8SelectPassesTheRowFilterForWhatTheFilterDoesNotTakeWithTypedValues()
        {
            using (SuiteCrmConnection connection = OpenV8())
            {
                Assert.Equal(new[] { "3" }, Query(connection, "SELECT COUNT(*) FROM Accounts"));
                Assert.Equal(new[] { "a3|100", "a1|10" }, Query(connection, "SELECT id, employees AS e FROM Accounts WHERE name LIKE '%me' OR id = 'a3' ORDER BY e DESC"));
                Assert.Equal(new[] { "Acme" }, Query(connection, "SELECT name FROM Accounts WHERE NOT name = 'x' ORDER BY employees LIMIT 1 OFFSET 1"));
                Assert.Empty(Query(connection, "SELECT id FROM Accounts WHERE id = 'a1' AND name = 'Apex'"));
                DbCommand command = connection.CreateCommand();
                command.CommandText = "SELECT employees FROM Accounts WHERE id = 'a1'";
                Assert.Equal(10, command.ExecuteScalar());
            }
            Assert.Equal(6, calls.Count(c => c.StartsWith("GET /Api/V8/module/Accounts?&page")));
        }

        [Fact]
        public void AV8WriteSendsOnlyItsSetValuesAndChangesItsEntryOnlyWhereTheWholeWhereHolds()
        {
            using (SuiteCrmConnection connection = OpenV8())
            {
                Assert.Equal(0, Execute(connection, "UPDATE Accounts SET name = 'X' WHERE id = 'a1' AND name = 'Apex'"));
                Assert.Equal(0, Execute(connection, "DELETE FROM Accounts WHERE id = 'a1' AND NOT name = 'Acme'"));
                Assert.Equal(1, Execute(connection, "UPDATE Accounts SET employees = 11 WHERE id = 'a1' AND name = 'Acme'"));
                Assert.Equal("ID is required", Assert.Throws<ConnectorException>(() => Execute(connection, "DELETE FROM Accounts WHERE id = 'a1' OR id = 'a2'")).Message);
            }
            Assert.Equal("{\"data\":{\"type\":\"Accounts\",\"id\":\"a1\",\"attributes\":{\"employees\":11}}}", server.Requests.Single(r => r.Method == "PATCH").Body);
            Assert.DoesNotContain(calls, c => c.StartsWith("DELETE"));
        }
    }
}
