using System;
using System.Collections.Generic;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider077 {
	using HubSpotDataConnection = HubSpotConnector.DataConnection;

	/// <summary>
	/// The connection's data access (its table layer, batch, cache and script layers over the bottom layer) listing a
	/// table's columns through the registered column operation and running a SELECT through the registered SELECT
	/// operation, against the (local) service.
	/// </summary>
	[Collection("HubSpotService")]
	public class DataAccessTests {
		private const string ContactProperties = "{\"results\":[{\"name\":\"email\",\"label\":\"Email\",\"type\":\"string\",\"fieldType\":\"text\",\"description\":\"The contact's email.\"},{\"name\":\"hs_object_id\",\"label\":\"Record ID\",\"type\":\"number\",\"fieldType\":\"number\"}]}";

		private static IDataAccess Access() {
			HubSpotDataConnection connection = new HubSpotDataConnection();
			connection.SetConnectionProperty("Schema", "HubSpotV3");
			connection.SetConnectionProperty("OAuthAccessToken", "tok-1");
			connection.SetConnectionProperty("IncludeCustomTables", "false");
			return connection.DataAccess();
		}

		private static string Answer(LocalHttpServer.Request request) {
			if (request.PathAndQuery.StartsWith("/crm/v3/properties/0-1")) {
				return ContactProperties;
			}
			if (request.PathAndQuery.StartsWith("/crm/v3/objects/contacts/search")) {
				return "{\"total\":1,\"results\":[{\"id\":\"101\",\"properties\":{\"email\":\"ann@example.org\",\"hs_object_id\":\"101\"}}]}";
			}
			return null;
		}

		[Fact]
		public void ContactColumnsAreListedFromTheServicesProperties() {
			using (LocalHttpServer service = HubSpotService.Start(Answer)) {
				ColumnInfo[] columns = Access().GetColumns(null, null, "Contacts", null);

				Assert.Equal("GET /crm/v3/properties/0-1", service.Requests[0].Method + " " + service.Requests[0].PathAndQuery);
				ColumnInfo email = Array.Find(columns, c => c.GetColumnName() == "email");
				Assert.Equal("The contact's email.", email.GetDescription());
				Assert.Equal("email", email.GetExtraInfo("other:internalname"));
				Assert.Equal("decimal", Array.Find(columns, c => c.GetColumnName() == "hs_object_id").GetExtraInfo("DataTypeName"));
				Assert.Contains(columns, c => c.GetColumnName() == "ItemURL");
			}
		}

		[Fact]
		public void FilteredSelectRunsThroughTheDataAccessToRows() {
			using (LocalHttpServer service = HubSpotService.Start(Answer)) {
				IDataAccess access = Access();
				IResultSet rows = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("SELECT hs_object_id, email FROM Contacts WHERE email = 'ann@example.org'"), 1)), new QueryParameterCollection(), 0);

				LocalHttpServer.Request search = service.Requests.FindLast(r => r.Method == "POST");
				Assert.Equal("/crm/v3/objects/contacts/search", search.PathAndQuery);
				Assert.Contains("\"propertyName\":\"email\",\"operator\":\"EQ\",\"value\":\"ann@example.org\"", search.Body);
				Assert.True(rows.Next());
				Assert.Equal("101", rows.GetValue(0));
				Assert.Equal("ann@example.org", rows.GetValue(1));
				Assert.False(rows.Next());
			}
		}

		private const string DealProperties = "{\"results\":[{\"name\":\"hs_object_id\",\"type\":\"number\",\"fieldType\":\"number\"},{\"name\":\"dealname\",\"type\":\"string\",\"fieldType\":\"text\"},{\"name\":\"dealstage\",\"type\":\"enumeration\",\"fieldType\":\"radio\"},{\"name\":\"amount\",\"type\":\"number\",\"fieldType\":\"number\"}]}";

		/// <summary>
		/// 235 deals, answered 10 to a page (whatever limit is asked) with the cursor in paging.next.after; each deal holds
		/// only the properties the request names (hs_object_id always).
		/// </summary>
		private static string Deals(LocalHttpServer.Request request) {
			if (request.PathAndQuery.StartsWith("/crm/v3/properties/")) {
				return DealProperties;
			}
			if (!request.PathAndQuery.StartsWith("/crm/v3/objects/deals")) {
				return null;
			}
			Dictionary<string, string> query = new Dictionary<string, string>();
			foreach (string pair in new Uri("http://x" + request.PathAndQuery).Query.TrimStart('?').Split('&')) {
				string[] parts = pair.Split('=');
				query[parts[0]] = Uri.UnescapeDataString(parts.Length > 1 ? parts[1] : "");
			}
			List<string> asked = new List<string>(query.ContainsKey("properties") ? query["properties"].Split(',') : new string[0]);
			int after = query.ContainsKey("after") ? int.Parse(query["after"]) : 0;
			List<string> results = new List<string>();
			for (int id = after + 1; id <= Math.Min(after + 10, 235); id++) {
				string properties = "\"hs_object_id\":\"" + id + "\"";
				properties += asked.Contains("dealname") ? ",\"dealname\":\"" + (id % 50 == 7 ? "Skylight " : "Deal ") + id + "\"" : "";
				properties += asked.Contains("dealstage") ? ",\"dealstage\":\"" + (id % 40 == 3 ? "contractsent" : "appointmentscheduled") + "\"" : "";
				properties += asked.Contains("amount") ? ",\"amount\":\"" + (id * 100) + "\"" : "";
				results.Add("{\"id\":\"" + id + "\",\"properties\":{" + properties + "}}");
			}
			return "{\"results\":[" + string.Join(",", results) + "]" + (after + 10 < 235 ? ",\"paging\":{\"next\":{\"after\":\"" + (after + 10) + "\"}}" : "") + "}";
		}

		/// <summary>The rows of a result that holds the given number of columns.</summary>
		private static List<object[]> Rows(IResultSet result, int columns) {
			Assert.Equal(columns, result.GetMetadata().Length);
			List<object[]> rows = new List<object[]>();
			while (result.Next()) {
				object[] row = new object[columns];
				for (int i = 0; i < columns; i++) {
					row[i] = result.GetValue(i);
				}
				rows.Add(row);
			}
			return rows;
		}

		[Fact]
		public void ConditionsTheServiceDoesNotTakeAreAppliedToAllPagesOfRows() {
			using (LocalHttpServer service = HubSpotService.Start(Deals)) {
				IDataAccess access = Access();
				Func<string, IResultSet> select = sql => access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql), 1)), new QueryParameterCollection(), 0);

				List<object[]> rows = Rows(select("SELECT hs_object_id, dealname FROM Deals WHERE dealstage = 'contractsent'"), 2);
				List<LocalHttpServer.Request> lists = service.Requests.FindAll(r => r.PathAndQuery.StartsWith("/crm/v3/objects/deals"));
				Assert.Equal(24, lists.Count);
				Assert.Equal("/crm/v3/objects/deals?archived=false&properties=hs_object_id,dealname,dealstage", lists[0].PathAndQuery);
				Assert.Contains("after=230", lists[23].PathAndQuery);
				Assert.Equal(new[] { "3", "43", "83", "123", "163", "203" }, rows.ConvertAll(r => Convert.ToString(r[0])).ToArray());
				Assert.Equal("Deal 43", rows[1][1]);

				rows = Rows(select("SELECT dealname, amount FROM Deals WHERE dealname LIKE '%light%'"), 2);
				Assert.Equal(new[] { "Skylight 7", "Skylight 57", "Skylight 107", "Skylight 157", "Skylight 207" }, rows.ConvertAll(r => (string)r[0]).ToArray());
				Assert.Equal("700", Convert.ToString(rows[0][1]));

				Assert.Equal(235, Rows(select("SELECT hs_object_id FROM Deals"), 1).Count);
			}
		}

		[Fact]
		public void SelectFromAnUnknownTableIsRefusedBeforeAnyRequest() {
			using (LocalHttpServer service = HubSpotService.Start(Answer)) {
				IDataAccess access = Access();
				Exception error = Assert.ThrowsAny<Exception>(() => access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("SELECT * FROM NoSuchObjects"), 1)), new QueryParameterCollection(), 0));

				Assert.Equal("Table [NoSuchObjects] not found.", error.Message);
				Assert.Empty(service.Requests);
			}
		}
	}
}
