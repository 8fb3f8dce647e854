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
