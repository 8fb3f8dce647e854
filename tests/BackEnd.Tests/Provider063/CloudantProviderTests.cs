using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EvdeFen.Sql;
using ew220P;
using Xunit;

namespace BackEnd.Tests.Provider063 {
	/// <summary>
	/// The Cloudant provider (063) against a listener on localhost that answers as Cloudant would, from data the tests
	/// give it. The job runs behind the licence check (which sits in the provider's public classes, in no part): through
	/// the internal data-access chain (ProviderSetup.f) on the internal data connection (ProviderDataConnection), the operations of the command map
	/// (ProviderSetup.Q), the request builder (RequestBuilder) and its JSON reader.
	/// </summary>
	public class CloudantProviderTests : IDisposable {
		private const string Doc = "{\"_id\":\"a1\",\"_rev\":\"1-x\",\"name\":\"Apple\",\"qty\":3}";
		private readonly Listener server = new Listener();

		public CloudantProviderTests() {
			server.Answers["GET /_all_dbs"] = "[\"items\"]";
			server.Answers["GET /items"] = "{\"db_name\":\"items\",\"props\":{}}";
			server.Answers["GET /items/_all_docs?include_docs=true&limit=50"] = "{\"rows\":[{\"id\":\"a1\",\"doc\":" + Doc + "}]}";
		}

		public void Dispose() {
			server.Dispose();
		}

		[Fact]
		public void ASelectWithCriteriaIsSentAsAFindQueryAndItsDocumentsComeBackAsRows() {
			server.Answers["POST /items/_find"] = "{\"docs\":[" + Doc + "],\"bookmark\":\"b1\"}";
			server.Answers["POST /items/_find bookmark"] = "{\"docs\":[],\"bookmark\":\"b1\"}";
			IResultSet rows = Query("SELECT name, qty FROM items WHERE qty > 2");
			Assert.Equal(new[] { "Apple 3" }, Read(rows));
			string find = server.Bodies.Find(b => b.Contains("selector"));
			Assert.Contains("\"selector\":{\"$and\":[{\"qty\":{\"$gt\":2}}]}", find);
			Assert.Contains("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann:secret")), server.Authorizations);
		}

		[Fact]
		public void ALiteralOnTheLeftSendsTheComparisonTurnedToItsColumn() {
			server.Answers["POST /items/_find"] = "{\"docs\":[" + Doc + "],\"bookmark\":\"b1\"}";
			server.Answers["POST /items/_find bookmark"] = "{\"docs\":[],\"bookmark\":\"b1\"}";
			Assert.Equal(new[] { "Apple 3" }, Read(Query("SELECT name, qty FROM items WHERE 2 < qty")));
			Assert.Contains(server.Bodies, b => b.Contains("\"selector\":{\"$and\":[{\"qty\":{\"$gt\":2}}]}"));
		}

		[Fact]
		public void TheSchemaReadersListTheDatabasesAndTheFieldsOfTheirDocuments() {
			server.Answers["GET /items/_all_docs?include_docs=true&limit=50"] = "{\"rows\":[{\"id\":\"_design/i\",\"doc\":{\"_id\":\"_design/i\",\"language\":\"query\"}},{\"id\":\"a1\",\"doc\":" + Doc + "}]}";
			IDataAccess access = Access();
			TableInfo[] tables = access.GetTables(null, null, null, new[] { "TABLE" });
			Assert.Equal("items", Assert.Single(tables).GetTableName());
			List<string> columns = new List<string>();
			foreach (ColumnInfo column in access.GetColumns(null, null, "items", null)) {
				columns.Add(column.GetColumnName() + ":" + column.GetDataTypeName());
			}
			Assert.Equal(new[] { "_id:String", "_rev:String", "name:String", "PartitionKey:String", "qty:Int32" }, columns);
		}

		[Fact]
		public void AnUnknownTableIsAnError() {
			Exception error = Assert.ThrowsAny<Exception>(() => Query("SELECT name FROM pears"));
			Assert.Contains("pears", error.Message);
		}

		[Fact]
		public void AnIdEqualityReadsTheDocumentByItsId() {
			server.Answers["GET /items/a1"] = Doc;
			Assert.Equal(new[] { "Apple 3" }, Read(Query("SELECT name, qty FROM items WHERE _id = 'a1'")));
		}

		[Fact]
		public void ASelectGivesTheRowsOfItsWholeWhereInItsOrderLimitAndCountTyped() {
			string docs = Doc + ",{\"_id\":\"b2\",\"name\":\"Green Apple\",\"qty\":7},{\"_id\":\"c3\",\"name\":\"Pear\",\"qty\":12}";
			server.Answers["POST /items/_find"] = "{\"docs\":[" + docs + "],\"bookmark\":\"b1\"}";
			server.Answers["POST /items/_find bookmark"] = "{\"docs\":[],\"bookmark\":\"b1\"}";
			server.Answers["GET /items/_all_docs?include_docs=true"] = "{\"rows\":[" + docs.Replace("{\"_id", "{\"doc\":{\"_id").Replace("},", "}},") + "}]}";
			Assert.Equal(new[] { "Apple", "Pear" }, Read(Query("SELECT name FROM items WHERE _id IN ('a1', 'c3')")));
			Assert.Contains(server.Bodies, b => b.Contains("{\"_id\":{\"$in\":[\"a1\",\"c3\"]}}"));
			Assert.Equal(new[] { "Apple", "Pear" }, Read(Query("SELECT name FROM items WHERE _id = 'a1' OR _id = 'c3'")));
			Assert.Equal(new[] { "b2", "c3" }, Read(Query("SELECT _id FROM items WHERE _id > 'a1'")));
			Assert.Equal(new[] { "a1" }, Read(Query("SELECT _id FROM items WHERE _id <> 'c3' AND NOT qty > 5")));
			Assert.Empty(Read(Query("SELECT _id FROM items WHERE _id = 'nope'")));
			Assert.Equal(new[] { "b2" }, Read(Query("SELECT _id FROM items WHERE name LIKE 'gre%'")));
			Assert.Contains(server.Bodies, b => b.Contains("{\"name\":{\"$regex\":\"(?is)^gre.*$\"}}"));
			Assert.Equal(new[] { "a1" }, Read(Query("SELECT _id FROM items WHERE name LIKE 'Apple'")));
			Assert.Equal(new[] { "Green Apple 7", "Apple 3" }, Read(Query("SELECT name AS s, qty FROM items ORDER BY s DESC LIMIT 2 OFFSET 1")));
			IResultSet typed = Query("SELECT _id, qty FROM items ORDER BY 2");
			Assert.Equal(new[] { "a1 3", "b2 7", "c3 12" }, Read(typed));
			Assert.True(typed.Absolute(2));
			Assert.Equal(12, typed.GetValue(1));
			Assert.DoesNotContain(server.Bodies, b => b.Contains("\"s\":\"desc\"") || b.Contains("\"2\":\"asc\""));
			Assert.ThrowsAny<Exception>(() => Query("SELECT nope FROM items"));
			StringBuilder many = new StringBuilder("{\"rows\":[{\"id\":\"_design/i\",\"doc\":{\"_id\":\"_design/i\",\"language\":\"query\"}}");
			for (int i = 0; i < 5301; i++) {
				many.Append(",{\"doc\":{\"_id\":\"d" + i + "\",\"qty\":1}}");
			}
			server.Answers["GET /items/_all_docs?include_docs=true"] = many.Append("]}").ToString();
			Assert.Equal(new[] { "5301" }, Read(Query("SELECT COUNT(*) FROM items")));
		}

		[Fact]
		public void AnInsertPostsTheValuesTypedByTheirColumnsAndReportsTheNewId() {
			server.Answers["POST /items"] = "{\"ok\":true,\"id\":\"n1\",\"rev\":\"1-y\"}";
			IResultSet result = Query("INSERT INTO items (name, qty) VALUES ('Pear', 5)");
			Assert.Equal(1, result.GetRowsAffected());
			Assert.Contains("{\"name\":\"Pear\",\"qty\":5}", server.Bodies);
			Assert.True(result.Next());
			Assert.Equal("n1", result.GetValue(Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "_id")));
		}

		[Fact]
		public void ADeleteWithoutAnIdIsRefusedBeforeAnyRequest() {
			Exception error = Assert.ThrowsAny<Exception>(() => Query("DELETE FROM items WHERE name = 'Apple'"));
			Assert.Contains("'_id' is required", error.Message);
			Assert.DoesNotContain(server.Requests, r => r.StartsWith("DELETE"));
		}

		[Fact]
		public void AnUpdateOrDeleteChangesOnlyTheDocumentItsWholeWhereNames() {
			server.Answers["GET /items/a1"] = Doc;
			server.Answers["PUT /items/a1"] = server.Answers["DELETE /items/a1?rev=1-x"] = "{\"ok\":true,\"id\":\"a1\",\"rev\":\"2-y\"}";
			Assert.Contains("'_id' is required", Assert.ThrowsAny<Exception>(() => Query("DELETE FROM items WHERE _id <> 'a1'")).Message);
			Assert.Contains("'_id' is required", Assert.ThrowsAny<Exception>(() => Query("UPDATE items SET qty = 4 WHERE _id = 'a1' OR _id = 'b2'")).Message);
			Assert.Equal(0, Query("DELETE FROM items WHERE _id = 'a1' AND name = 'Pear'").GetRowsAffected());
			Assert.Equal(0, Query("UPDATE items SET qty = 4 WHERE _id = 'a1' AND name = 'Pear'").GetRowsAffected());
			Assert.DoesNotContain(server.Requests, r => r.StartsWith("DELETE") || r.StartsWith("PUT"));
			Assert.Equal(1, Query("UPDATE items SET qty = 4 WHERE _id = 'a1' AND name = 'Apple'").GetRowsAffected());
			Assert.Contains(server.Bodies, b => b.Contains("\"qty\":4") && b.Contains("\"name\":\"Apple\""));
			Assert.Equal(1, Query("DELETE FROM items WHERE _id = 'a1' AND qty = 3").GetRowsAffected());
			Assert.Contains("DELETE /items/a1?rev=1-x", server.Requests);
		}

		[Fact]
		public void APartitionKeyEqualityAfterAnotherConditionStillQueriesItsPartition() {
			string doc = Doc.Replace("\"a1\"", "\"p1:a1\"");
			server.Answers["POST /items/_partition/p1/_find"] = "{\"docs\":[" + doc + "],\"bookmark\":\"b1\"}";
			server.Answers["POST /items/_partition/p1/_find bookmark"] = "{\"docs\":[],\"bookmark\":\"b1\"}";
			Read(Query("SELECT name FROM items WHERE qty > 2 AND PartitionKey = 'p1'"));
			Assert.Contains("POST /items/_partition/p1/_find", server.Requests);
			Assert.Contains(server.Bodies, b => b.Contains("\"selector\":{\"$and\":[{\"qty\":{\"$gt\":2}}]}"));
		}

		[Fact]
		public void AFailedRequestReportsTheReasonCloudantGives() {
			server.Status = 401;
			server.Answers["GET /_all_dbs?limit=1"] = "{\"error\":\"unauthorized\",\"reason\":\"Name or password is incorrect.\"}";
			Exception error = Assert.ThrowsAny<Exception>(() => Access().TestConnection());
			Assert.Equal("Name or password is incorrect.", error.Message);
		}

		private IDataAccess Access() {
			return ProviderSetup.f(new ProviderDataConnection("URL=" + server.Url + ";User=ann;Password=secret"), DataAccessOptions.None);
		}

		private IResultSet Query(string sql) {
			IDataAccess access = Access();
			return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
		}

		private static List<string> Read(IResultSet rows) {
			List<string> lines = new List<string>();
			while (rows.Next()) {
				List<string> values = new List<string>();
				for (int i = 0; i < rows.GetColumnCount(); i++) {
					values.Add(Convert.ToString(rows.GetValue(i)));
				}
				lines.Add(string.Join(" ", values));
			}
			return lines;
		}

		/// <summary>
		/// Answers "METHOD /path?query" from Answers (a POST whose body holds a bookmark from "METHOD /path bookmark"),
		/// with Status for every answer; 404 when there is none. Keeps the requests, bodies and Authorization headers.
		/// </summary>
		private sealed class Listener : IDisposable {
			private readonly HttpListener listener = new HttpListener();
			private readonly Thread thread;
			internal readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
			internal readonly List<string> Requests = new List<string>();
			internal readonly List<string> Bodies = new List<string>();
			internal readonly List<string> Authorizations = new List<string>();
			internal int Status = 200;
			internal readonly string Url;

			public Listener() {
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Url = "http://localhost:" + port;
				listener.Prefixes.Add(Url + "/");
				listener.Start();
				thread = new Thread(Serve) { IsBackground = true };
				thread.Start();
			}

			private void Serve() {
				while (listener.IsListening) {
					HttpListenerContext context;
					try {
						context = listener.GetContext();
					} catch (Exception) {
						return;
					}
					string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					string key = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery;
					string answer;
					lock (Answers) {
						Requests.Add(key);
						Bodies.Add(body);
						Authorizations.Add(context.Request.Headers["Authorization"]);
						if (!(body.Contains("\"bookmark\"") && Answers.TryGetValue(key + " bookmark", out answer)) && !Answers.TryGetValue(key, out answer)) {
							answer = null;
						}
					}
					byte[] data = Encoding.UTF8.GetBytes(answer ?? "{\"error\":\"not_found\",\"reason\":\"missing\"}");
					context.Response.StatusCode = answer == null ? 404 : Status;
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write(data, 0, data.Length);
					context.Response.Close();
				}
			}

			public void Dispose() {
				listener.Stop();
				listener.Close();
			}
		}
	}
}
