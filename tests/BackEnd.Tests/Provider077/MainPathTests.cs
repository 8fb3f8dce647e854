/*
 * Runs the lower layers by hand instead of through the data-access chain. Select configures
 * HubSpotQueryBuilder with a hand-made contacts table and two mapped columns, then builds the
 * search body from it. It puts these with the URL and the JSON paths to read into a request row
 * and runs that through PagedQueryExecutor in an ActionContext on the connection. The other tests
 * hand-build request rows to check the service's error message, an empty page with more to come,
 * and the parameter-count check. One more checks the evaluator type that the Schema property
 * picks. Servers here answer every request with one fixed status and JSON.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using HubSpotConnector;
using BackEnd.Tests.Providers;
using Xunit;

namespace BackEnd.Tests.Provider077 {
	using HubSpotDataConnection = HubSpotConnector.DataConnection;

	/// <summary>
	/// A SELECT through the part's request builder, its HTTP runner (in an operation context on the connection) to the
	/// (local) service, and the JSON answer read back into rows.
	/// </summary>
	[Collection("HubSpotService")]
	public class MainPathTests {
		/// <summary>
		/// Every column belongs to Contacts in HubSpotV3; only the name, the key flag and the extra
		/// info vary. The extra info is key/value pairs laid out one after another, as the calls in
		/// Select show.
		/// </summary>
		private static ColumnInfo Column(string name, bool key, params string[] extraInfo) {
			return new ColumnInfo(0, null, "HubSpotV3", "Contacts", null, name, null, 12, 255, 0, 0, false, false, false, true, false, key, false, null, null, new List<string>(extraInfo));
		}

		/// <summary>
		/// Unlike the data-access tests, custom tables are left at their default here.
		/// </summary>
		private static HubSpotDataConnection Connection() {
			HubSpotDataConnection connection = new HubSpotDataConnection();
			connection.SetConnectionProperty("Schema", "HubSpotV3");
			connection.SetConnectionProperty("OAuthAccessToken", "tok-1");
			return connection;
		}

		/// <summary>Builds the request of the SELECT as the part's builder does and runs it through the HTTP runner.</summary>
		private static ResultRow[] Select(HubSpotDataConnection connection, string sql) {
			ItemList<string> tableInfo = new ItemList<string>();
			// The object type pair is what the test expects to target
			// /crm/v3/objects/contacts/search.
			tableInfo.Add("other:objectType");
			tableInfo.Add("contacts");
			PropertyGroup columns = new PropertyGroup();
			// Id maps to hs_object_id as the key. Email maps to email and is marked filterable for
			// = and IN, which the test expects to send its equality to the service as an EQ
			// filter.
			columns.Add(Column("Id", true, "other:internalname", "hs_object_id"));
			columns.Add(Column("Email", false, "other:internalname", "email", "other:filterable", "true", "other:supportedoperators", "=,IN"));
			SqlParser parser = new SqlParser(sql);
			HubSpotQueryBuilder builder = new HubSpotQueryBuilder();
			builder.SetTable(new TableInfo(null, "HubSpotV3", "Contacts", null, null, null, false, tableInfo));
			builder.SetMapper(columns);
			builder.SetAlias("Contacts");
			builder.SetStatement(parser.GetStatement());
			builder.SetStatementKind(StatementType.SELECT);
			builder.SetPriority(100);
			builder.BuildSelect(parser.GetStatement());

			ResultRow request = new ResultRow();
			request.KK("url", HubSpotQueries.j(builder, false, false));
			request.KK("requesttype", "POST");
			// ResolvePropertiesOnly is passed as the count mode; the body built here is what the
			// test inspects for filterGroups and properties.
			request.KK("postdata", builder.BuildPayload(parser, CountMode.ResolvePropertiesOnly));
			// Results repeat under /json/results, and the email property is read out under the
			// name Email, which the test expects on each row.
			request.KK("repeatelement", "/json/results");
			request.KK("staticxpaths", "/json/results/properties/email");
			request.KK("staticnames", "Email");
			ResultRow settings = new ResultRow();
			// The token from the connection is what the test expects in the Bearer header.
			settings.KK("token", connection.GetConnectionProperty("OAuthAccessToken"));
			// The settings go both to the context and to the run.
			return new ActionContext(connection, new ResultRow(), settings).ExecuteAll(new PagedQueryExecutor(), request, settings);
		}

		[Fact]
		public void FilteredSelectIsSearchedAndTheContactsComeBackAsRows() {
			// Every request gets this same page, which holds a next cursor of 102. Two rows back
			// mean only one page was read, and the cursor is expected on the last row instead of
			// being followed.
			using (LocalHttpServer service = HubSpotService.Start(200, "{\"total\":2,\"results\":[{\"id\":\"101\",\"properties\":{\"email\":\"ann@example.org\",\"hs_object_id\":\"101\"},\"createdAt\":\"2024-01-02T03:04:05Z\"},{\"id\":\"102\",\"properties\":{\"email\":\"ann@example.org\",\"hs_object_id\":\"102\"}}],\"paging\":{\"next\":{\"after\":\"102\"}}}")) {
				ResultRow[] rows = Select(Connection(), "SELECT Id, Email FROM Contacts WHERE Email = 'ann@example.org'");

				LocalHttpServer.Request sent = service.Requests[0];
				Assert.Equal("POST /crm/v3/objects/contacts/search", sent.Method + " " + sent.PathAndQuery);
				Assert.Equal("Bearer tok-1", sent.Headers["Authorization"]);
				// The filter uses the internal name email, not the column name Email.
				Assert.Contains("\"filterGroups\":[{\"filters\":[{\"propertyName\":\"email\",\"operator\":\"EQ\",\"value\":\"ann@example.org\"}]}]", sent.Body);
				// Properties are asked for by internal name, in column order.
				Assert.Contains("\"properties\":[\"hs_object_id\",\"email\"]", sent.Body);
				Assert.Equal(2, rows.Length);
				Assert.Equal("101", rows[0].Oc("id"));
				Assert.Equal("ann@example.org", rows[0].Oc("Email"));
				// createdAt sits outside properties and only on the first contact.
				Assert.Equal("2024-01-02T03:04:05Z", rows[0].Oc("createdAt"));
				// The last row also holds the flattened property name, the next cursor as offset,
				// and the page total.
				Assert.Equal("102", rows[1].Oc("properties_hs_object_id"));
				Assert.Equal("102", rows[1].Oc("offset"));
				Assert.Equal("2", rows[1].Oc("total"));
			}
		}

		[Fact]
		public void UnknownObjectTypeReportsTheServiceMessage() {
			// A 404 whose JSON carries a message; the raised error must contain it.
			using (HubSpotService.Start(404, "{\"status\":\"error\",\"message\":\"Unable to infer object type from: nosuchobject\"}")) {
				ResultRow request = new ResultRow();
				request.KK("url", "https://api.hubapi.com/crm/v3/objects/nosuchobject");
				request.KK("repeatelement", "/json/results");
				// The settings are null here, and the request row sets neither a method nor a
				// body.
				Exception error = Assert.ThrowsAny<Exception>(() => new ActionContext(Connection(), new ResultRow(), new ResultRow()).ExecuteAll(new PagedQueryExecutor(), request, null));
				Assert.Contains("Unable to infer object type from: nosuchobject", error.Message);
			}
		}

		[Fact]
		public void AnEmptyPageThatHasMoreGivesOnlyTheNextPageRow() {
			// A page with an empty contacts array and has-more true is expected to give a single
			// row carrying only the vid-offset 50.
			using (HubSpotService.Start(200, "{\"contacts\":[],\"has-more\":true,\"vid-offset\":50}")) {
				ResultRow request = new ResultRow();
				request.KK("url", "https://api.hubapi.com/contacts/v1/lists/all/contacts/all");
				request.KK("repeatelement", "/json/contacts");
				ResultRow[] rows = new ActionContext(Connection(), new ResultRow(), new ResultRow()).ExecuteAll(new PagedQueryExecutor(), request, null);
				Assert.Single(rows);
				Assert.Equal("50", rows[0].Oc("childpagingrow"));
			}
		}

		[Fact]
		public void ParameterNamesWithoutValuesAreRefusedBeforeAnyRequest() {
			ResultRow request = new ResultRow();
			request.KK("url", "https://api.hubapi.com/crm/v3/objects/contacts");
			request.KK("paramnames", "limit");
			// No server is started and the connection is null, so the mismatch between one name
			// and no values must be caught before anything is sent.
			Exception error = Assert.ThrowsAny<Exception>(() => new ActionContext(null, new ResultRow(), new ResultRow()).ExecuteAll(new PagedQueryExecutor(), request, null));
			Assert.Contains("number of input parameter names must match", error.Message);
		}

		[Fact]
		public void TheSchemaChoosesTheQueryEvaluatorFromTheOptionSets() {
			HubSpotDataConnection connection = Connection();
			// HubSpotV3 gives HubSpotQueryRewriter; changing Schema on the same connection changes
			// what the next lookup returns.
			Assert.Equal(typeof(HubSpotQueryRewriter), connection.GetDbOption(DbOptions.QueryEvaluation));
			connection.SetConnectionProperty("Schema", "HubSpotV4");
			Assert.Equal(typeof(ObjectAssociationQuery), connection.GetDbOption(DbOptions.QueryEvaluation));
		}
	}
}
