/*
 * Drives the Azure Table Storage provider's internal connection against a local server whose
 * replies are looked up by "METHOD path?query" in a dictionary the tests fill. Unknown requests
 * get a 404 ResourceNotFound error, except a MERGE without If-Match, which gets 204. Each test
 * gets its own instance, and so its own server and dictionary; Answer may add entries after the
 * server starts, since the handler reads the dictionary on each request. Connect opens an
 * emulator-backend connection at the server's address, and Run and Read execute a statement and
 * flatten its rows. The tests check the requests the server recorded, including SharedKey
 * signatures recomputed with HMAC-SHA256.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Cryptography;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider061 {
	/// <summary>
	/// The Azure Table Storage provider of part 061, behind its licence check (through its internal data connection),
	/// against a local server that answers the Table service's REST requests from the tests' data. The connection is
	/// the storage emulator's (Backend=Emulator), whose account is the server's address.
	/// </summary>
	public class AzureTablesProviderTests : IDisposable {
		/// <summary>
		/// Base64 access key; the tests decode it to recompute each request's signature.
		/// </summary>
		private const string Key = "a2V5LW9mLXRoZS10ZXN0LWFjY291bnQ=";
		private const string Tables = "{\"value\":[{\"TableName\":\"people\"}]}";
		/// <summary>
		/// The sample row answered to the $top=50 scan from which the schema is read. Its
		/// odata.etag and Timestamp type annotation give the Etag and Timestamp columns.
		/// </summary>
		private const string Scan = "{\"value\":[{\"odata.etag\":\"W/\\\"1\\\"\",\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Timestamp\":\"2024-01-02T03:04:05Z\","
			+ "\"Timestamp@odata.type\":\"Edm.DateTime\",\"Name\":\"Ann\",\"Age\":30}]}";

		private readonly LocalHttpServer server;
		private readonly Dictionary<string, LocalHttpServer.Reply> answers = new Dictionary<string, LocalHttpServer.Reply>();

		public AzureTablesProviderTests() {
			Answer("GET /devstoreaccount1/Tables", 200, Tables);
			Answer("GET /devstoreaccount1/people?$top=50", 200, Scan);
			// An entry in the dictionary always wins. The 204 fallback stands for the service
			// inserting a missing entity when a MERGE carries no If-Match, and any other unknown
			// request gets the service's not-found error.
			server = new LocalHttpServer(request => {
				LocalHttpServer.Reply reply;
				return answers.TryGetValue(request.Method + " " + request.PathAndQuery, out reply) ? reply
					: request.Headers["X-HTTP-Method"] == "MERGE" && request.Headers["If-Match"] == null ? new LocalHttpServer.Reply { Status = 204 }
					: new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"odata.error\":{\"code\":\"ResourceNotFound\",\"message\":{\"value\":\"The specified resource does not exist.\"}}}" };
			});
		}

		public void Dispose() {
			server.Dispose();
		}

		/// <summary>
		/// A later call with the same request string replaces the earlier reply.
		/// </summary>
		private void Answer(string request, int status, string body, params KeyValuePair<string, string>[] headers) {
			LocalHttpServer.Reply reply = new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
			foreach (KeyValuePair<string, string> header in headers) {
				reply.Headers[header.Key] = header.Value;
			}
			answers[request] = reply;
		}

		/// <summary>
		/// Opens a fresh connection; an optional property name and value are set before Open so a
		/// test can change one setting.
		/// </summary>
		private ConnectionContext Connect(string name = null, string value = null) {
			ConnectionContext connection = new ConnectionContext(ProductInfo.d);
			connection.SetConnectionProperty("Backend", "Emulator");
			connection.SetConnectionProperty("UseSSL", "false");
			connection.SetConnectionProperty("Account", server.BaseUrl + "devstoreaccount1");
			connection.SetConnectionProperty("AccessKey", Key);
			if (name != null) {
				connection.SetConnectionProperty(name, value);
			}
			connection.Open();
			return connection;
		}

		private static IResultSet Run(ConnectionContext connection, string sql, params QueryParameter[] parameters) {
			QueryParameterCollection values = new QueryParameterCollection();
			foreach (QueryParameter parameter in parameters) {
				values.Add(parameter);
			}
			return connection.GetStatementFactory().GetAdoStatement(connection, 1, sql).executeQuery(values);
		}

		private static List<string> Read(IResultSet rows) {
			List<string> read = new List<string>();
			while (rows.Next()) {
				// Each row becomes "Column=value" pairs joined by commas, using the column's name,
				// not its alias.
				read.Add(string.Join(",", Enumerable.Range(0, rows.GetColumnCount()).Select(i => rows.GetMetadata()[i].GetColumnName() + "=" + rows.GetValue(i))));
			}
			return read;
		}

		[Fact]
		public void QueryGoesAsASignedFilteredRequestAndItsPagesComeBackAsOrderedRows() {
			string query = "GET /devstoreaccount1/people?$filter=(PartitionKey eq 'p1') and (Age gt 20)&$select=Name,Age,PartitionKey,RowKey";
			// The continuation headers make the provider ask for a second page with
			// NextPartitionKey and NextRowKey added to the same query.
			Answer(query, 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30}]}",
				new KeyValuePair<string, string>("x-ms-continuation-NextPartitionKey", "p1"), new KeyValuePair<string, string>("x-ms-continuation-NextRowKey", "r2"));
			Answer(query + "&NextPartitionKey=p1&NextRowKey=r2", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r2\",\"Name\":\"Bob\",\"Age\":41}]}");

			IResultSet rows = Run(Connect(), "SELECT Name, Age FROM people WHERE PartitionKey = @pk AND Age > 20 ORDER BY Age DESC", new QueryParameter("pk", "p1"));

			// Bob comes from the second page but sorts first, so ORDER BY is applied after all
			// pages are read.
			Assert.Equal(new[] { "Name=Bob,Age=41", "Name=Ann,Age=30" }, Read(rows));
			LocalHttpServer.Request first = server.Requests.First(r => r.PathAndQuery.StartsWith("/devstoreaccount1/people?$filter"));
			// The string signed holds the method, two empty headers, the date and the resource
			// path without its query. The account name appears twice because the emulator's
			// account is also the first segment of the path.
			string signed = "GET\n\n\n" + first.Headers["x-ms-date"] + "\n/devstoreaccount1/devstoreaccount1/people";
			using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(Key))) {
				Assert.Equal("SharedKey devstoreaccount1:" + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))), first.Headers["Authorization"]);
			}
			Assert.Equal("2014-02-14", first.Headers["x-ms-version"]);
			// LIKE, IS NULL and NOT are not sent: the service takes the key's equality, the row filter the rest (all columns read).
			Answer("GET /devstoreaccount1/people?$filter=PartitionKey eq 'p1'", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30},"
				+ "{\"PartitionKey\":\"p1\",\"RowKey\":\"r2\",\"Name\":\"Bob\"},{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Anna\",\"Age\":25},{\"PartitionKey\":\"p1\",\"RowKey\":\"r4\",\"Name\":\"Cy\",\"Age\":7}]}");
			// 'A_n' matches Ann but not Anna, and Bob has no Age, so IS NULL keeps him. LIMIT 2
			// stops at those two.
			Assert.Equal(new[] { "Name=Ann", "Name=Bob" }, Read(Run(Connect(), "SELECT Name FROM people WHERE PartitionKey = 'p1' AND (Name LIKE 'A_n' OR Age IS NULL) LIMIT 2")));
			// Ann is removed by the negated equality; Bob has no Age, so NOT of a comparison with
			// a missing value drops him as well.
			Assert.Equal(new[] { "Name=Anna", "Name=Cy" }, Read(Run(Connect(), "SELECT Name FROM people WHERE PartitionKey = 'p1' AND NOT (Age = 30)")));
		}

		[Fact]
		public void BothKeysWithAnotherConditionGoAsAFilterSignedForTheTable() {
			// With both keys plus another condition, the keys are grouped in their own parenthesis
			// inside the filter.
			string query = "GET /devstoreaccount1/people?$filter=((PartitionKey eq 'p1') and (RowKey eq 'r1')) and (Age gt 20)&$select=Name,PartitionKey,RowKey";
			Answer(query, 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30}]}");

			Assert.Equal(new[] { "Name=Ann" }, Read(Run(Connect(), "SELECT Name FROM people WHERE PartitionKey = 'p1' AND RowKey = 'r1' AND Age > 20")));
			// keys alone go as a filter where SupportsGetOnPKFilter is false, and as the entity's address (quotes doubled) otherwise
			string byFilter = "GET /devstoreaccount1/people?$filter=(PartitionKey eq 'p1') and (RowKey eq 'r1')&$select=Name,PartitionKey,RowKey", byKey = "GET /devstoreaccount1/people(PartitionKey='p1',RowKey='O''Neil')";
			Answer(byFilter, 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30}]}");
			Answer(byKey, 200, "{\"PartitionKey\":\"p1\",\"RowKey\":\"O'Neil\",\"Name\":\"Cy\"}");
			Assert.Equal(new[] { "Name=Ann" }, Read(Run(Connect("SupportsGetOnPKFilter", "false"), "SELECT Name FROM people WHERE PartitionKey = 'p1' AND RowKey = 'r1'")));
			Assert.Equal(new[] { "Name=Cy" }, Read(Run(Connect(), "SELECT Name FROM people WHERE PartitionKey = 'p1' AND RowKey = 'O''Neil'")));
			foreach (string request in new[] { query, byFilter, byKey }) {
				// Substring(4) drops the leading "GET " so the string can be compared with the
				// recorded path.
				LocalHttpServer.Request sent = server.Requests.Single(r => r.PathAndQuery == request.Substring(4));
				using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(Key))) {
					// The signed resource is the path before '?', so the filter itself is not part
					// of the signature.
					Assert.Equal("SharedKey devstoreaccount1:" + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes("GET\n\n\n" + sent.Headers["x-ms-date"] + "\n/devstoreaccount1" + sent.PathAndQuery.Split('?')[0]))), sent.Headers["Authorization"]);
				}
			}
		}

		[Fact]
		public void OrderByOffsetAndLimitAreAppliedToTheRowsThatComeBack() {
			Answer("GET /devstoreaccount1/people?$select=Name,Age,PartitionKey,RowKey", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30},"
				+ "{\"PartitionKey\":\"p1\",\"RowKey\":\"r2\",\"Name\":\"Bob\",\"Age\":41},{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Cy\",\"Age\":25}]}");

			// Sorted by Age, the rows run Cy 25, Ann 30, Bob 41; OFFSET 1 and LIMIT 1 leave Ann.
			IResultSet rows = Run(Connect(), "SELECT Name, Age FROM people ORDER BY Age LIMIT 1 OFFSET 1");

			Assert.Equal(new[] { "Name=Ann,Age=30" }, Read(rows));
			// ORDER BY may name the alias: Who descending gives Cy, Bob, Ann, and LIMIT 2 keeps
			// the first two.
			IResultSet named = Run(Connect(), "SELECT Name AS Who, Age FROM people ORDER BY Who DESC LIMIT 2");
			Assert.Equal(new[] { "Name=Cy,Age=25", "Name=Bob,Age=41" }, Read(named));
			Assert.Equal("Who", named.GetMetadata()[0].GetColumnAlias());
			// The service's answers to a $top of the LIMIT alone and to a $select without the ORDER BY's column.
			Answer("GET /devstoreaccount1/people?$select=Name,Age,PartitionKey,RowKey&$top=2", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30},"
				+ "{\"PartitionKey\":\"p1\",\"RowKey\":\"r2\",\"Name\":\"Bob\",\"Age\":41}]}");
			Answer("GET /devstoreaccount1/people?$select=Name,PartitionKey,RowKey", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\"},"
				+ "{\"PartitionKey\":\"p1\",\"RowKey\":\"r2\",\"Name\":\"Bob\"},{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Cy\"}]}");
			// The expected Bob and Cy are the second and third rows of the full answer. With an
			// OFFSET, no $top of the LIMIT alone is sent; the $top=2 answer would have given only
			// Bob.
			Assert.Equal(new[] { "Name=Bob,Age=41", "Name=Cy,Age=25" }, Read(Run(Connect(), "SELECT Name, Age FROM people LIMIT 2 OFFSET 1")));
			// Age is still fetched so the rows can be sorted by it, giving Bob 41, Ann 30, Cy 25;
			// the Name-only answer holds no ages.
			Assert.Equal(new[] { "Name=Bob", "Name=Ann", "Name=Cy" }, Read(Run(Connect(), "SELECT Name FROM people ORDER BY Age DESC")));
		}

		[Fact]
		public void FunctionsAndExpressionsReadTheColumnsTheyName() {
			// No $select where the select list or ORDER BY holds a function or expression: the row filter needs the columns they read.
			Answer("GET /devstoreaccount1/people", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30},"
				+ "{\"PartitionKey\":\"p1\",\"RowKey\":\"r2\",\"Name\":\"Bob\"},{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Cy\",\"Age\":41}]}");

			// Bob has no Age, so COUNT(Age) counts two of the three rows.
			Assert.Equal(new[] { "COUNT=2" }, Read(Run(Connect(), "SELECT COUNT(Age) FROM people")));
			Answer("GET /devstoreaccount1/people?$filter=Age gt 0", 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"r1\",\"Name\":\"Ann\",\"Age\":30},"
				+ "{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Cy\",\"Age\":41}]}");
			// The WHERE is still sent as a filter, while Age * -1 is computed per row: Cy gives
			// -41 and comes before Ann's -30.
			Assert.Equal(new[] { "Name=Cy", "Name=Ann" }, Read(Run(Connect(), "SELECT Name FROM people WHERE Age > 0 ORDER BY Age * -1")));
		}

		[Fact]
		public void SchemaReadersListTheTablesAndTheColumnsTheRowsGive() {
			ConnectionContext connection = Connect();

			Assert.Equal(new[] { "people" }, connection.GetTables(null, null, null).Select(t => t.GetTableName()));
			// Columns come from the sampled row: both keys are marked as keys, Timestamp is a
			// DateTime from its type annotation, and the number 30 gives Int32.
			Assert.Equal(new[] { "PartitionKey String key", "RowKey String key", "Etag String", "Timestamp DateTime", "Name String", "Age Int32" },
				connection.GetColumns(null, null, "people").Select(c => c.GetColumnName() + " " + (System.Data.DbType)c.GetDataType() + (c.GetIsKey() ? " key" : "")));
			Assert.Equal("application/json", server.Requests.Single(r => r.PathAndQuery == "/devstoreaccount1/people?$top=50").Headers["Accept"]);
		}

		[Fact]
		public void InsertPostsTheEntityWithItsTypes() {
			// A 201 answer counts as one row inserted.
			Answer("POST /devstoreaccount1/people", 201, "{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Cy\",\"Age\":7}");

			IResultSet result = Run(Connect(), "INSERT INTO people (PartitionKey, RowKey, Name, Age) VALUES ('p1', 'r3', 'Cy', 7)");

			Assert.Equal(1, result.GetRowsAffected());
			Assert.Equal("{\"PartitionKey\":\"p1\",\"RowKey\":\"r3\",\"Name\":\"Cy\",\"Age\":7}", server.Requests.Last().Body);
			// A date goes in the service's form: UTC ISO 8601, typed.
			Answer("GET /devstoreaccount1/people?$top=50", 200, Scan.Replace("\"Age\":30", "\"Age\":30,\"Seen\":\"2024-01-01T00:00:00Z\",\"Seen@odata.type\":\"Edm.DateTime\""));
			Run(Connect(), "INSERT INTO people (PartitionKey, RowKey, Seen) VALUES ('p1', 'r4', '2024-10-10 08:30:00')");
			// The time is kept as given and written with seven fractional digits and a Z,
			// alongside its type annotation.
			Assert.Equal("{\"PartitionKey\":\"p1\",\"RowKey\":\"r4\",\"Seen\":\"2024-10-10T08:30:00.0000000Z\",\"Seen@odata.type\":\"Edm.DateTime\"}", server.Requests.Last().Body);
		}

		[Fact]
		public void DeleteOfAnEntityTheServiceDoesNotHaveChangesNoRows() {
			ConnectionContext connection = Connect();

			// The fallback answers the delete with 404, and that is reported as zero rows rather
			// than an error.
			IResultSet result = Run(connection, "DELETE FROM people WHERE PartitionKey = 'p1' AND RowKey = 'r9'");

			Assert.Equal(0, result.GetRowsAffected());
			LocalHttpServer.Request delete = server.Requests.Last();
			Assert.Equal("DELETE /devstoreaccount1/people(PartitionKey='p1',RowKey='r9')", delete.Method + " " + delete.PathAndQuery);
			// If-Match * makes the delete apply to whatever version of the entity is stored.
			Assert.Equal("*", delete.Headers["If-Match"]);
		}

		[Fact]
		public void UpdateMergesOnlyAnEntityThatIsThere() {
			// The service merges into an entity that is there; a MERGE without If-Match inserts a missing one.
			string entity = "POST /devstoreaccount1/people(PartitionKey='p1',RowKey='r1')";
			// The merge is sent as a POST with X-HTTP-Method, so its reply is keyed under POST.
			Answer(entity, 204, "");
			// Clearing here leaves only the requests made by this connection and its two updates.
			server.Requests.Clear();
			ConnectionContext connection = Connect();

			IResultSet result = Run(connection, "UPDATE people SET Name = 'Al' WHERE PartitionKey = 'p1' AND RowKey = 'r1'");
			IResultSet missing = Run(connection, "UPDATE people SET Name = 'Al' WHERE PartitionKey = 'p1' AND RowKey = 'r9'");

			Assert.Equal(1, result.GetRowsAffected());
			LocalHttpServer.Request merge = server.Requests.First(r => r.Method + " " + r.PathAndQuery == entity);
			Assert.Equal("MERGE * {\"Name\":\"Al\"}", merge.Headers["X-HTTP-Method"] + " " + merge.Headers["If-Match"] + " " + merge.Body);
			Assert.Equal(0, missing.GetRowsAffected());
			// The update of the missing r9 also sends If-Match *, so the fallback's 404 applies
			// and no entity is inserted.
			Assert.Equal("*", server.Requests.Last().Headers["If-Match"]);
		}

		[Fact]
		public void WritesChangeTheEntityOnlyWhereTheRestOfTheirWhereHoldsOnIt() {
			// The entity is read first with the whole WHERE; only an entity that comes back is changed, at its address.
			string read = "GET /devstoreaccount1/people?$filter=((PartitionKey eq 'p1') and (RowKey eq 'o''hare')) and (Age gt 100)";
			Answer(read, 200, "{\"value\":[]}");
			Answer(read.Replace("gt 100", "lt 100"), 200, "{\"value\":[{\"PartitionKey\":\"p1\",\"RowKey\":\"o'hare\",\"Name\":\"Ann\",\"Age\":30}]}");
			string entity = "POST /devstoreaccount1/people(PartitionKey='p1',RowKey='o''hare')";
			Answer(entity, 204, "");
			ConnectionContext connection = Connect();

			// The read returns nothing, so only GETs were sent and zero rows are reported.
			Assert.Equal(0, Run(connection, "UPDATE people SET Name = 'Al' WHERE PartitionKey = 'p1' AND RowKey = 'o''hare' AND Age > 100").GetRowsAffected());
			Assert.DoesNotContain(server.Requests, r => r.Method != "GET");
			Assert.Equal(1, Run(connection, "UPDATE people SET Name = 'Al' WHERE PartitionKey = 'p1' AND RowKey = 'o''hare' AND Age < 100").GetRowsAffected());
			LocalHttpServer.Request merge = server.Requests.Single(r => r.Method + " " + r.PathAndQuery == entity);
			using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(Key))) {
				// A write signs its content type too, and the entity address keeps its doubled
				// quote in the signed path.
				string signed = "POST\n\napplication/json\n" + merge.Headers["x-ms-date"] + "\n/devstoreaccount1/devstoreaccount1/people(PartitionKey='p1',RowKey='o''hare')";
				Assert.Equal("SharedKey devstoreaccount1:" + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))), merge.Headers["Authorization"]);
			}
		}

		[Fact]
		public void UpdateWithoutARowKeyIsRefused() {
			// With only the PartitionKey, the update is refused as the message states.
			Exception error = Assert.ThrowsAny<Exception>(() => Run(Connect(), "UPDATE people SET Name = 'Al' WHERE PartitionKey = 'p1'"));

			Assert.Equal("Both a PartitionKey and RowKey must be set to update a new record into the table.", error.Message);
		}

		[Fact]
		public void UpdateToNullOrToAComputedValueIsRefused() {
			// A merge leaves out what its body does not name: such a change would report a row and change nothing.
			ConnectionContext connection = Connect();

			// Both refusals come before any write, so the server sees no request other than GETs.
			Exception toNull = Assert.ThrowsAny<Exception>(() => Run(connection, "UPDATE people SET Name = NULL WHERE PartitionKey = 'p1' AND RowKey = 'r1'"));
			Exception computed = Assert.ThrowsAny<Exception>(() => Run(connection, "UPDATE people SET Age = Age + 1 WHERE PartitionKey = 'p1' AND RowKey = 'r1'"));

			Assert.Equal("The column [Name] can only be set to a value: the service's merge can't set NULL or a value computed from the entity.", toNull.Message);
			Assert.Contains("[Age]", computed.Message);
			Assert.DoesNotContain(server.Requests, r => r.Method != "GET");
		}

		[Fact]
		public void RowScanDepthBelowOneIsRefused() {
			// The depth is checked when the columns are read, not when the connection opens.
			Exception error = Assert.ThrowsAny<Exception>(() => Connect("RowScanDepth", "0").GetColumns(null, null, "people"));

			Assert.Equal("RowScanDepth must be greater than 0", error.Message);
		}

		[Fact]
		public void UnknownTableIsRefused() {
			Exception error = Assert.ThrowsAny<Exception>(() => Run(Connect(), "SELECT * FROM nowhere"));

			Assert.Equal("Table [nowhere] not found.", error.Message);
		}

		[Fact]
		public void PublicConnectionOpensOnlyWithALicence() {
			// Built straight from a connection string, this public connection goes through the
			// licence check on Open.
			var connection = new System.Data.CData.AzureTables.AzureTablesConnection("Backend=Emulator;Account=" + server.BaseUrl + "devstoreaccount1;AccessKey=" + Key);

			Exception error = Assert.ThrowsAny<Exception>(() => connection.Open());

			Assert.IsType<System.ComponentModel.LicenseException>(error.InnerException);
			// The licence refusal comes before any request to the server.
			Assert.Empty(server.Requests);
		}
	}
}
