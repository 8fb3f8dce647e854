using System;
using System.Collections.Generic;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using ehp220I;
using Xunit;

namespace BackEnd.Tests.Provider064
{
	/// <summary>
	/// The Cosmos DB provider (064) against a local server that answers as the Cosmos DB REST API would, from data the
	/// tests give it, with the connection's AccountEndpoint pointed at it. The provider's licence check sits in its
	/// public classes, which no part holds; the tests start behind it, on the internal data connection (ProviderDataConnection) and the
	/// data-access chain of the provider's definition (ProviderSetup.L).
	/// </summary>
	public class CosmosDbProviderTests : IDisposable
	{
		private const string Docs = "/dbs/db1/colls/coll1/docs";
		private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
		private readonly LocalHttpServer server;

		public CosmosDbProviderTests()
		{
			answers["GET /dbs"] = "{\"Databases\":[{\"id\":\"shop\",\"_rid\":\"db1\"}]}";
			answers["GET /dbs/db1/colls"] = "{\"DocumentCollections\":[{\"id\":\"Items\",\"_rid\":\"coll1\",\"partitionKey\":{\"paths\":[\"/category\"],\"kind\":\"Hash\"}}]}";
			answers["GET " + Docs] = "{\"Documents\":[{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Apple\",\"qty\":3}],\"_count\":1}";
			server = new LocalHttpServer(request =>
			{
				string key = request.Method + " " + request.PathAndQuery;
				string range = request.Headers["x-ms-documentdb-partitionkeyrangeid"];
				string next = request.Headers["x-ms-continuation"];
				string answer;
				lock (answers)
				{
					if (!(range != null && answers.TryGetValue(key + " range " + range, out answer)) && !(next != null && answers.TryGetValue(key + " next " + next, out answer)) && !answers.TryGetValue(key + " " + request.Body, out answer) && !answers.TryGetValue(key, out answer))
						return Json(404, "{\"code\":\"NotFound\",\"message\":\"Resource Not Found\"}");
				}
				LocalHttpServer.Reply reply = Json(answer.Length == 0 ? 204 : 200, answer.Split('|')[0]);
				if (answer.Contains("|"))
					reply.Headers["x-ms-continuation"] = answer.Split('|')[1];
				return reply;
			});
		}

		public void Dispose()
		{
			server.Dispose();
		}

		[Fact]
		public void ASelectIsSentAsAQueryAndItsDocumentsComeBackAsRows()
		{
			answers["POST " + Docs] = "{\"Documents\":[{\"name\":\"Apple\",\"qty\":3}],\"_count\":1}";
			Assert.Equal(new[] { "Apple 3" }, Read(Query("SELECT name, qty FROM Items WHERE qty > 2")));
			LocalHttpServer.Request query = server.Requests.FindLast(r => r.Method == "POST");
			Assert.Equal("{\"query\":\"SELECT C[\\\"name\\\"], C[\\\"qty\\\"] FROM C WHERE C[\\\"qty\\\"] > 2\",\"parameters\":[]}", query.Body);
			Assert.Equal("true", query.Headers["x-ms-documentdb-query-enablecrosspartition"]);
			Assert.Equal("type=aad&ver=1.0&sig=secret", Uri.UnescapeDataString(query.Headers["Authorization"]));
		}

		[Fact]
		public void TheSchemaReadersListTheCollectionsAndTheFieldsOfTheirDocuments()
		{
			IDataAccess access = Access();
			TableInfo table = Assert.Single(access.GetTables(null, null, null, new[] { "TABLE" }));
			Assert.Equal("shop.Items", table.GetSchemaName() + "." + table.GetTableName());
			List<string> columns = new List<string>();
			foreach (ColumnInfo column in access.GetColumns(null, null, "Items", null))
				columns.Add(column.GetColumnName() + ":" + column.GetDataTypeName() + (column.GetIsKey() ? ":key" : ""));
			Assert.Equal(new[] { "id:String", "category:String:key", "name:String", "qty:Int32", "_rid:String:key" }, columns);
		}

		[Fact]
		public void WithoutAnAccountEndpointNothingIsAsked()
		{
			Exception error = Assert.ThrowsAny<Exception>(() => new ProviderDataConnection("OAuthAccessToken=secret").GetSchemas(null));
			Assert.Equal("The AccountEndpoint connection property is required.", error.Message);
			Assert.Empty(server.Requests);
		}

		[Fact]
		public void AnEqualityOnThePartitionKeyGoesAsTheKeyHeaderNotAsAFilter()
		{
			answers["POST " + Docs] = "{\"Documents\":[{\"name\":\"Apple\"}]}";
			Assert.Equal(new[] { "Apple" }, Read(Query("SELECT name FROM Items WHERE category = 'fruit'")));
			LocalHttpServer.Request query = server.Requests.FindLast(r => r.Method == "POST");
			Assert.Equal("[\"fruit\"]", query.Headers["x-ms-documentdb-partitionkey"]);
			Assert.Null(query.Headers["x-ms-documentdb-query-enablecrosspartition"]);
			Assert.DoesNotContain("WHERE", query.Body);

			// Only an equality every row must meet (reached through ANDs alone) goes as the key; under an OR it stays a filter and the query crosses partitions.
			answers.Remove("POST " + Docs);
			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C WHERE C[\"category\"] = \"fruit\" OR C[\"qty\"] > 2")] = "{\"Documents\":[{\"name\":\"Apple\"},{\"name\":\"Leek\"}]}";
			Assert.Equal(new[] { "Apple", "Leek" }, Read(Query("SELECT name FROM Items WHERE category = 'fruit' OR qty > 2")));
			query = server.Requests.FindLast(r => r.Method == "POST");
			Assert.Null(query.Headers["x-ms-documentdb-partitionkey"]);
			Assert.Equal("true", query.Headers["x-ms-documentdb-query-enablecrosspartition"]);

			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C WHERE C[\"qty\"] > 2 AND (C[\"category\"] = \"veg\" OR C[\"name\"] = \"Apple\")")] = "{\"Documents\":[{\"name\":\"Apple\"}]}";
			Assert.Equal(new[] { "Apple" }, Read(Query("SELECT name FROM Items WHERE qty > 2 AND category = 'fruit' AND (category = 'veg' OR name = 'Apple')")));
			query = server.Requests.FindLast(r => r.Method == "POST");
			Assert.Equal("[\"fruit\"]", query.Headers["x-ms-documentdb-partitionkey"]);

			// A LIMIT holds within the key's partition too.
			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C")] = "{\"Documents\":[{\"name\":\"Apple\"},{\"name\":\"Fig\"}]}";
			Assert.Equal(new[] { "Apple" }, Read(Query("SELECT name FROM Items WHERE category = 'fruit' LIMIT 1")));
		}

		[Fact]
		public void TheNextPageIsAskedWithTheContinuationTheServiceGave()
		{
			answers["POST " + Docs] = "{\"Documents\":[{\"name\":\"Apple\"}]}|t1";
			answers["POST " + Docs + " next t1"] = "{\"Documents\":[{\"name\":\"Pear\"}]}";
			Assert.Equal(new[] { "Apple", "Pear" }, Read(Query("SELECT name FROM Items")));
		}

		[Fact]
		public void ACountAddsUpThePartitionRangesAnswers()
		{
			answers["GET /dbs/db1/colls/coll1/pkranges"] = "{\"PartitionKeyRanges\":[{\"id\":\"0\"},{\"id\":\"1\"}]}";
			answers["POST " + Docs + " range coll1,0"] = "{\"Documents\":[{\"n\":2,\"EVDEFEN_COUNT\":2}]}";
			answers["POST " + Docs + " range coll1,1"] = "{\"Documents\":[{\"n\":3,\"EVDEFEN_COUNT\":3}]}";
			Assert.Equal(new[] { "5" }, Read(Query("SELECT COUNT(*) AS n FROM Items")));

			// A MAX keeps its column's type.
			answers["POST " + Docs + " range coll1,0"] = "{\"Documents\":[{\"m\":3,\"EVDEFEN_COUNT\":2}]}";
			answers["POST " + Docs + " range coll1,1"] = "{\"Documents\":[{\"m\":7,\"EVDEFEN_COUNT\":3}]}";
			IResultSet max = Query("SELECT MAX(qty) AS m FROM Items");
			Assert.True(max.Next());
			Assert.Equal(7, max.GetValue(0));
		}

		[Fact]
		public void AnInsertPostsTheDocumentToItsPartitionAndGivesBackWhatTheServiceMade()
		{
			answers["POST " + Docs] = "{\"id\":\"b2\",\"_rid\":\"r2\",\"category\":\"fruit\",\"name\":\"Pear\",\"qty\":5}";
			IResultSet result = Query("INSERT INTO Items (id, category, name, qty) VALUES ('b2', 'fruit', 'Pear', 5)");
			Assert.Equal(1, result.GetRowsAffected());
			LocalHttpServer.Request insert = server.Requests.FindLast(r => r.Method == "POST");
			Assert.Equal("{\"id\":\"b2\",\"category\":\"fruit\",\"name\":\"Pear\",\"qty\":5}", insert.Body);
			Assert.Equal("[\"fruit\"]", insert.Headers["x-ms-documentdb-partitionkey"]);
			Assert.True(result.Next());
			Assert.Equal("r2", result.GetValue(Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "_rid")));

			// A field the sampled documents do not hold keeps its literal's kind.
			Query("INSERT INTO Items (id, category, ripe, weight) VALUES ('c3', 'fruit', true, 120)");
			Assert.Equal("{\"id\":\"c3\",\"category\":\"fruit\",\"ripe\":true,\"weight\":120}", server.Requests.FindLast(r => r.Method == "POST").Body);
		}

		[Fact]
		public void AnUpdateWithoutTheDocumentsRidIsRefused()
		{
			Exception error = Assert.ThrowsAny<Exception>(() => Query("UPDATE Items SET qty = 4 WHERE name = 'Apple'"));
			Assert.Equal("UPDATE/DELETE operations can be performed by specifying at least the document _rid.", error.Message);
			Assert.DoesNotContain(server.Requests, r => r.Method == "PUT");

			// A NOT is refused as in a SELECT, not sent without it.
			answers["POST " + Docs] = "{\"Documents\":[{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Apple\",\"qty\":3}],\"_count\":1}";
			answers["PUT " + Docs + "/r1"] = "{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Apple\",\"qty\":4}";
			error = Assert.ThrowsAny<Exception>(() => Query("UPDATE Items SET qty = 4 WHERE NOT (_rid = 'r1')"));
			Assert.Equal("Filter not supported. Please check the submitted fields.", error.Message);
			Assert.DoesNotContain(server.Requests, r => r.Method == "PUT");
		}

		[Fact]
		public void AFailedRequestReportsTheMessageTheServiceGives()
		{
			Exception error = Assert.ThrowsAny<Exception>(() => Query("SELECT name FROM Items"));
			Assert.Equal("Resource Not Found", error.Message);
		}

		[Fact]
		public void ConditionsJoinWithAndAndAnUpdateOrDeleteReadsItsDocumentThenWritesIt()
		{
			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C WHERE C[\"qty\"] > 2 AND LOWER(C.name) = \"apple\"")] = "{\"Documents\":[{\"name\":\"Apple\"}],\"_count\":1}";
			Assert.Equal(new[] { "Apple" }, Read(Query("SELECT name FROM Items WHERE qty > 2 AND LOWER(name) = 'apple'")));

			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C WHERE C[\"_rid\"] = \"r1\"")] = "{\"Documents\":[{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Apple\",\"qty\":3,\"_etag\":\"e1\"}],\"_count\":1}";
			answers["PUT " + Docs + "/r1"] = "{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Apple\",\"qty\":4,\"_etag\":\"e2\"}";
			Assert.Equal(1, Query("UPDATE Items SET qty = 4 WHERE _rid = 'r1'").GetRowsAffected());
			LocalHttpServer.Request update = server.Requests.FindLast(r => r.Method == "PUT");
			Assert.Equal("{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Apple\",\"_etag\":\"e1\",\"qty\":4}", update.Body);
			Assert.Equal("[\"fruit\"]", update.Headers["x-ms-documentdb-partitionkey"]);

			answers["POST " + Docs + " " + QueryBody("SELECT C[\"_rid\"], C[\"category\"] FROM C WHERE C[\"_rid\"] = \"r1\"")] = "{\"Documents\":[{\"_rid\":\"r1\",\"category\":\"fruit\"}],\"_count\":1}";
			answers["DELETE " + Docs + "/r1"] = "";
			Assert.Equal(1, Query("DELETE FROM Items WHERE _rid = 'r1'").GetRowsAffected());
			LocalHttpServer.Request delete = Assert.Single(server.Requests, r => r.Method == "DELETE");
			Assert.Equal("[\"fruit\"]", delete.Headers["x-ms-documentdb-partitionkey"]);
		}

		[Fact]
		public void OrAndAndConditionsKeepTheirGroupingInTheQuery()
		{
			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C WHERE C[\"qty\"] > 5 OR C[\"name\"] = \"Pear\" AND C[\"qty\"] < 3")] = "{\"Documents\":[{\"name\":\"Fig\"},{\"name\":\"Pear\"}]}";
			Assert.Equal(new[] { "Fig", "Pear" }, Read(Query("SELECT name FROM Items WHERE qty > 5 OR name = 'Pear' AND qty < 3")));

			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C WHERE (C[\"qty\"] > 5 OR C[\"name\"] = \"Pear\") AND C[\"qty\"] < 9")] = "{\"Documents\":[{\"name\":\"Fig\"}]}";
			Assert.Equal(new[] { "Fig" }, Read(Query("SELECT name FROM Items WHERE (qty > 5 OR name = 'Pear') AND qty < 9")));

			answers["POST " + Docs + " " + QueryBody("SELECT C[\"name\"] FROM C WHERE C[\"name\"] IN (\"Fig\", \"Pear\") OR C[\"qty\"] IN (1,2)")] = "{\"Documents\":[{\"name\":\"Fig\"},{\"name\":\"Pear\"}]}";
			Assert.Equal(new[] { "Fig", "Pear" }, Read(Query("SELECT name FROM Items WHERE name IN ('Fig', 'Pear') OR qty IN (1, 2)")));
		}

		[Fact]
		public void OrderByOffsetAndLimitAreAppliedToTheRowsThatComeBack()
		{
			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C")] = "{\"Documents\":[{\"name\":\"Apple\",\"qty\":3}]}|t1";
			answers["POST " + Docs + " next t1"] = "{\"Documents\":[{\"name\":\"Fig\",\"qty\":10},{\"name\":\"Pear\",\"qty\":5},{\"name\":\"Kiwi\",\"qty\":1}]}";
			Assert.Equal(new[] { "Pear 5", "Apple 3" }, Read(Query("SELECT name, qty FROM Items ORDER BY qty DESC LIMIT 2 OFFSET 1")));
		}

		[Fact]
		public void WhatTheServiceDoesNotTakeIsAppliedToAllTheRowsThatComeBack()
		{
			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C")] = "{\"Documents\":[{\"_rid\":\"r1\",\"category\":\"fruit\",\"name\":\"Fig\",\"qty\":10}]}|t1";
			answers["POST " + Docs + " next t1"] = "{\"Documents\":[{\"_rid\":\"r2\",\"category\":\"fruit\",\"name\":\"Pear\",\"qty\":5},{\"_rid\":\"r3\",\"category\":\"fruit\",\"name\":\"Apple\",\"qty\":3}]}";
			Assert.Equal(new[] { "Apple", "Pear", "Fig" }, Read(Query("SELECT name FROM Items ORDER BY qty")));
			Assert.Equal(new[] { "Pear" }, Read(Query("SELECT name FROM Items WHERE name LIKE 'P_a%' OR NOT (qty > 2)")));
			Assert.Equal(new[] { "fruit" }, Read(Query("SELECT DISTINCT category FROM Items")));
			IResultSet count = Query("SELECT COUNT(*) FROM Items WHERE name LIKE '%e%'");
			Assert.True(count.Next());
			Assert.Equal(2, count.GetValue(0));

			answers["GET /dbs/db1/colls/coll1/pkranges"] = "{\"PartitionKeyRanges\":[{\"id\":\"0\"}]}";
			answers["POST " + Docs + " range coll1,0"] = "{\"Documents\":[{\"n\":3,\"EVDEFEN_COUNT\":3}]}";
			count = Query("SELECT COUNT(*) AS n FROM Items");
			Assert.True(count.Next());
			Assert.Equal(3, count.GetValue(0));
		}

		[Fact]
		public void InRawJsonModeASelectAllGivesEachDocumentAsItsText()
		{
			string apple = "{\"id\":\"a1\",\"_rid\":\"r1\",\"name\":\"Apple\",\"qty\":3}", leek = "{\"id\":\"b2\",\"_rid\":\"r2\",\"name\":\"Leek\",\"qty\":1}";
			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C")] = "{\"Documents\":[" + apple + "," + leek + "]}";
			Assert.Equal(new[] { "r1 a1 " + apple, "r2 b2 " + leek }, Read(Query("SELECT * FROM Items", ";TypeDetectionScheme=RawValue")));
			Assert.Equal(new[] { "r2 b2 " + leek }, Read(Query("SELECT * FROM Items WHERE id = 'b2'", ";TypeDetectionScheme=RawValue")));
		}

		[Fact]
		public void AnUpdateOrDeleteTakesTheRidOnlyFromAnEqualityAndChecksItsOtherConditions()
		{
			Exception error = Assert.ThrowsAny<Exception>(() => Query("DELETE FROM Items WHERE _rid = 'r1' OR _rid = 'r2'"));
			Assert.Equal("UPDATE/DELETE operations can be performed by specifying at least the document _rid.", error.Message);
			Assert.ThrowsAny<Exception>(() => Query("UPDATE Items SET qty = 4 WHERE _rid > 'r1'"));

			// With the partition key given, another condition is still checked by reading the document first.
			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C WHERE C[\"_rid\"] = \"r1\" AND C[\"category\"] = \"fruit\" AND C[\"name\"] = \"Zed\"")] = "{\"Documents\":[]}";
			answers["PUT " + Docs + "/r1"] = "{\"id\":\"a1\",\"_rid\":\"r1\"}";
			Assert.ThrowsAny<Exception>(() => Query("UPDATE Items SET qty = 4 WHERE _rid = 'r1' AND category = 'fruit' AND name = 'Zed'"));
			Assert.DoesNotContain(server.Requests, r => r.Method == "PUT" || r.Method == "DELETE");
		}

		[Fact]
		public void AnUpdateOrDeleteChecksItsDatesAndBooleansInTheServicesForm()
		{
			answers["GET " + Docs] = "{\"Documents\":[{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"born\":\"2019-05-02\",\"tame\":true}]}";
			string born = QueryBody("SELECT C[\"_rid\"], C[\"category\"] FROM C WHERE C[\"_rid\"] = \"r1\" AND C[\"born\"] >= \"2019-06-01T00:00:00.000 +00:00\"");
			answers["POST " + Docs + " " + born] = "{\"Documents\":[]}";
			answers["DELETE " + Docs + "/r1"] = "";
			Assert.ThrowsAny<Exception>(() => Query("DELETE FROM Items WHERE _rid = 'r1' AND born >= '2019-06-01'"));
			Assert.Contains(server.Requests, r => r.Body == born);
			Assert.DoesNotContain(server.Requests, r => r.Method == "DELETE");

			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C WHERE C[\"_rid\"] = \"r1\" AND C[\"tame\"] = true")] = "{\"Documents\":[{\"id\":\"a1\",\"_rid\":\"r1\",\"category\":\"fruit\",\"tame\":true}]}";
			answers["PUT " + Docs + "/r1"] = "{\"id\":\"a1\",\"_rid\":\"r1\"}";
			Assert.Equal(1, Query("UPDATE Items SET qty = 4 WHERE _rid = 'r1' AND tame = true").GetRowsAffected());
		}

		[Fact]
		public void ADeleteAfterItsCheckReadSendsThePartitionAndReportsTheServicesRefusal()
		{
			answers["POST " + Docs + " " + QueryBody("SELECT C[\"_rid\"], C[\"category\"] FROM C WHERE C[\"_rid\"] = \"r1\" AND C[\"category\"] = \"fruit\" AND C[\"qty\"] = 3")] = "{\"Documents\":[{\"_rid\":\"r1\",\"category\":\"fruit\"}]}";
			Exception error = Assert.ThrowsAny<Exception>(() => Query("DELETE FROM Items WHERE _rid = 'r1' AND category = 'fruit' AND qty = 3"));
			Assert.Equal("Resource Not Found", error.Message);
			Assert.Equal("[\"fruit\"]", server.Requests.Find(r => r.Method == "POST").Headers["x-ms-documentdb-partitionkey"]);
			Assert.Single(server.Requests, r => r.Method == "DELETE");
		}

		[Fact]
		public void OnACollectionWithoutAPartitionKeyWritesGoWithoutTheKeyHeaderAndCheckTheirOtherConditions()
		{
			answers["GET /dbs/db1/colls"] = "{\"DocumentCollections\":[{\"id\":\"Items\",\"_rid\":\"coll1\"}]}";
			answers["POST " + Docs] = "{\"id\":\"b2\",\"_rid\":\"r2\",\"name\":\"Pear\"}";
			Assert.Equal(1, Query("INSERT INTO Items (id, name) VALUES ('b2', 'Pear')").GetRowsAffected());

			answers["POST " + Docs + " " + QueryBody("SELECT * FROM C WHERE C[\"_rid\"] = \"r1\" AND C[\"qty\"] = 3")] = "{\"Documents\":[{\"id\":\"a1\",\"_rid\":\"r1\",\"name\":\"Apple\",\"qty\":3}]}";
			answers["PUT " + Docs + "/r1"] = "{\"id\":\"a1\",\"_rid\":\"r1\",\"name\":\"Apple\",\"qty\":4}";
			Assert.Equal(1, Query("UPDATE Items SET qty = 4 WHERE _rid = 'r1' AND qty = 3").GetRowsAffected());

			answers["POST " + Docs + " " + QueryBody("SELECT C[\"_rid\"] FROM C WHERE C[\"_rid\"] = \"r1\" AND C[\"qty\"] = 9")] = "{\"Documents\":[]}";
			answers["DELETE " + Docs + "/r1"] = "";
			Assert.ThrowsAny<Exception>(() => Query("DELETE FROM Items WHERE _rid = 'r1' AND qty = 9"));
			Assert.Equal(1, Query("DELETE FROM Items WHERE _rid = 'r1'").GetRowsAffected());
			Assert.Single(server.Requests, r => r.Method == "DELETE");
			Assert.All(server.Requests, r => Assert.Null(r.Headers["x-ms-documentdb-partitionkey"]));
		}

		[Fact]
		public void UnderTheAccountKeySchemeRequestsAreSignedWithTheKey()
		{
			answers["POST " + Docs] = "{\"Documents\":[{\"name\":\"Apple\"}]}";
			Assert.Equal(new[] { "Apple" }, Read(Query("SELECT name FROM Items", ";AuthScheme=AccountKey;AccountKey=c2VjcmV0")));
			Assert.StartsWith("type=master&ver=1.0&sig=", Uri.UnescapeDataString(server.Requests.FindLast(r => r.Method == "POST").Headers["Authorization"]));
		}

		private static string QueryBody(string text)
		{
			return "{\"query\":\"" + text.Replace("\"", "\\\"") + "\",\"parameters\":[]}";
		}

		private static LocalHttpServer.Reply Json(int status, string body)
		{
			return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
		}

		private IDataAccess Access(string properties = "")
		{
			return ProviderSetup.L(new ProviderDataConnection("AccountEndpoint=" + server.BaseUrl + ";OAuthAccessToken=secret" + properties), DataAccessOptions.None);
		}

		private IResultSet Query(string sql, string properties = "")
		{
			IDataAccess access = Access(properties);
			return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql, new QueryDialect()), 0)), null, 0);
		}

		private static List<string> Read(IResultSet rows)
		{
			List<string> lines = new List<string>();
			while (rows.Next())
			{
				List<string> values = new List<string>();
				for (int i = 0; i < rows.GetColumnCount(); i++)
					values.Add(Convert.ToString(rows.GetValue(i)));
				lines.Add(string.Join(" ", values));
			}
			return lines;
		}
	}
}
