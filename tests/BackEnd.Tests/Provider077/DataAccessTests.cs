/*
 * Exercises the connection's full data-access chain against a local HTTP server, checking both the
 * columns and rows it returns and the requests the server recorded. Each test starts the server
 * through HubSpotService.Start with an answer function that picks JSON by request path, where null
 * becomes a 404. It then builds a fresh connection through Access, so its requests go to that
 * server. Deals models 235 deals, paging the list endpoint ten at a time and honouring only two
 * filter kinds and one sort on the search endpoint, so the tests can tell which conditions the
 * chain sends and which it applies itself to every page of rows. The shared collection keeps these
 * tests from running in parallel with the others that use the same static server registration.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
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
		/// <summary>
		/// Two properties: email is text with a description, and hs_object_id is a number, which
		/// the column test expects to surface with the type name decimal.
		/// </summary>
		private const string ContactProperties = "{\"results\":[{\"name\":\"email\",\"label\":\"Email\",\"type\":\"string\",\"fieldType\":\"text\",\"description\":\"The contact's email.\"},{\"name\":\"hs_object_id\",\"label\":\"Record ID\",\"type\":\"number\",\"fieldType\":\"number\"}]}";

		/// <summary>
		/// Builds a new connection on each call with the schema, the access token and custom tables
		/// turned off. Every test calls it inside its server's using block, after Start has made
		/// that server the current target.
		/// </summary>
		private static IDataAccess Access() {
			HubSpotDataConnection connection = new HubSpotDataConnection();
			connection.SetConnectionProperty("Schema", "HubSpotV3");
			connection.SetConnectionProperty("OAuthAccessToken", "tok-1");
			connection.SetConnectionProperty("IncludeCustomTables", "false");
			return connection.DataAccess();
		}

		/// <summary>
		/// Matches by path prefix, so a query string after the path still matches. The properties
		/// lookup for object type 0-1 gets the contact properties, and the contacts search gets one
		/// contact with total 1 and no paging. Any other request gets null, which Start turns into
		/// a 404.
		/// </summary>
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
				// Only the table name is given; the asserted requests show that the column list is
				// read from the service's properties endpoint.
				ColumnInfo[] columns = Access().GetColumns(null, null, "Contacts", null);

				// Requests[0] must be the properties GET, so any request sent before it makes this
				// fail.
				Assert.Equal("GET /crm/v3/properties/0-1", service.Requests[0].Method + " " + service.Requests[0].PathAndQuery);
				ColumnInfo email = Array.Find(columns, c => c.GetColumnName() == "email");
				Assert.Equal("The contact's email.", email.GetDescription());
				Assert.Equal("email", email.GetExtraInfo("other:internalname"));
				// The number property type is expected to map to the decimal type name.
				Assert.Equal("decimal", Array.Find(columns, c => c.GetColumnName() == "hs_object_id").GetExtraInfo("DataTypeName"));
				// ItemURL is not among the service's properties, so this column comes from the
				// connection itself, not from the answer.
				Assert.Contains(columns, c => c.GetColumnName() == "ItemURL");
			}
		}

		[Fact]
		public void FilteredSelectRunsThroughTheDataAccessToRows() {
			using (LocalHttpServer service = HubSpotService.Start(Answer)) {
				IDataAccess access = Access();
				// The statement is created from a parsed SELECT and run with an empty parameter
				// collection; the WHERE equality is what the search should carry.
				IResultSet rows = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("SELECT hs_object_id, email FROM Contacts WHERE email = 'ann@example.org'"), 1)), new QueryParameterCollection(), 0);

				// FindLast on POST skips the GET for the properties that comes before the search.
				LocalHttpServer.Request search = service.Requests.FindLast(r => r.Method == "POST");
				Assert.Equal("/crm/v3/objects/contacts/search", search.PathAndQuery);
				// The SQL equality arrives as an EQ filter on the email property inside the JSON
				// body.
				Assert.Contains("\"propertyName\":\"email\",\"operator\":\"EQ\",\"value\":\"ann@example.org\"", search.Body);
				Assert.True(rows.Next());
				// The JSON holds "101" as text; the number property type turns it into decimal
				// 101.
				Assert.Equal(101m, rows.GetValue(0));
				Assert.Equal("ann@example.org", rows.GetValue(1));
				// With total 1 and no paging cursor in the answer, one row is the whole result.
				Assert.False(rows.Next());
			}
		}

		/// <summary>
		/// Four properties: hs_object_id and amount are numbers, and dealstage is an enumeration.
		/// </summary>
		private const string DealProperties = "{\"results\":[{\"name\":\"hs_object_id\",\"type\":\"number\",\"fieldType\":\"number\"},{\"name\":\"dealname\",\"type\":\"string\",\"fieldType\":\"text\"},{\"name\":\"dealstage\",\"type\":\"enumeration\",\"fieldType\":\"radio\"},{\"name\":\"amount\",\"type\":\"number\",\"fieldType\":\"number\"}]}";

		/// <summary>A deal with the properties a request names (hs_object_id always).</summary>
		private static string Deal(int id, List<string> asked) {
			// The name is Skylight where id % 50 == 7 (7, 57, 107, 157, 207) and Deal otherwise.
			// The stage is contractsent where id % 40 == 3 (3, 43, 83, 123, 163, 203). The amount
			// is id * 100. For example, Deal(43, [dealname, amount]) gives Deal 43 and 4300.
			string properties = "\"hs_object_id\":\"" + id + "\"";
			properties += asked.Contains("dealname") ? ",\"dealname\":\"" + (id % 50 == 7 ? "Skylight " : "Deal ") + id + "\"" : "";
			properties += asked.Contains("dealstage") ? ",\"dealstage\":\"" + (id % 40 == 3 ? "contractsent" : "appointmentscheduled") + "\"" : "";
			properties += asked.Contains("amount") ? ",\"amount\":\"" + (id * 100) + "\"" : "";
			return "{\"id\":\"" + id + "\",\"properties\":{" + properties + "}}";
		}

		/// <summary>
		/// 235 deals. The list answers 10 to a page (whatever limit is asked) with the cursor in paging.next.after; the
		/// search takes "amount GT" and "dealname EQ" filters and a descending sort by amount, and answers its limit of
		/// them from its "after"; each deal holds only the properties the request names.
		/// </summary>
		private static string Deals(LocalHttpServer.Request request) {
			// Any properties request, whatever the object type, gets the deal properties.
			if (request.PathAndQuery.StartsWith("/crm/v3/properties/")) {
				return DealProperties;
			}
			// The search is matched on the exact path; it reads the body's property list, filters,
			// sort, after and limit.
			if (request.PathAndQuery == "/crm/v3/objects/deals/search") {
				// Property names are taken from the body's properties array with quotes stripped.
				// Without that array the list holds one empty name, and deals carry only
				// hs_object_id.
				Match names = Regex.Match(request.Body, "\"properties\":\\[([^\\]]*)\\]");
				List<string> named = new List<string>(names.Groups[1].Value.Replace("\"", "").Split(','));
				List<int> found = new List<int>();
				// Each filter found anywhere in the body must hold, so filters are ANDed whatever
				// group they sit in. amount GT compares id * 100 to the value, and dealname EQ
				// compares the value to Deal <id>. Any other filter is false for every deal, so a
				// forwarded dealstage filter would empty the result.
				for (int id = 1; id <= 235; id++) {
					bool matches = true;
					foreach (Match filter in Regex.Matches(request.Body, "\"propertyName\":\"(\\w+)\",\"operator\":\"(\\w+)\",\"value\":\"([^\"]*)\"")) {
						string property = filter.Groups[1].Value + " " + filter.Groups[2].Value;
						matches &= property == "amount GT" ? id * 100 > decimal.Parse(filter.Groups[3].Value) : property == "dealname EQ" && filter.Groups[3].Value == "Deal " + id;
					}
					if (matches) {
						found.Add(id);
					}
				}
				// Amounts rise with id, so reversing the id order gives the descending amount
				// sort; only this exact sort text triggers it.
				if (request.Body.Contains("\"sorts\":[{\"propertyName\":\"amount\",\"direction\":\"DESCENDING\"}]")) {
					found.Reverse();
				}
				// Both after and limit are required, quoted or not; int.Parse throws on a body
				// that lacks either.
				int from = int.Parse(Regex.Match(request.Body, "\"after\":\"?(\\d+)").Groups[1].Value);
				int limit = int.Parse(Regex.Match(request.Body, "\"limit\":\"?(\\d+)").Groups[1].Value);
				// Takes at most limit deals from position after. For example, 225 matches, limit
				// 100 and after 200 give the last 25. An after past the match count would make
				// GetRange throw.
				List<string> page = found.GetRange(from, Math.Min(limit, found.Count - from)).ConvertAll(id => Deal(id, named));
				// paging.next.after is given only while more matches remain. For example, 225
				// matches at limit 100 take three searches, with after 0, 100 and 200.
				return "{\"total\":" + found.Count + ",\"results\":[" + string.Join(",", page) + "]" + (from + limit < found.Count ? ",\"paging\":{\"next\":{\"after\":\"" + (from + limit) + "\"}}" : "") + "}";
			}
			// Any path outside the deals objects gets null, hence a 404.
			if (!request.PathAndQuery.StartsWith("/crm/v3/objects/deals")) {
				return null;
			}
			Dictionary<string, string> query = new Dictionary<string, string>();
			// A dummy host makes the path parseable by Uri only to split its query. Each pair is
			// split on = and its value unescaped; a pair lacking = is stored with an empty value.
			foreach (string pair in new Uri("http://x" + request.PathAndQuery).Query.TrimStart('?').Split('&')) {
				string[] parts = pair.Split('=');
				query[parts[0]] = Uri.UnescapeDataString(parts.Length > 1 ? parts[1] : "");
			}
			List<string> asked = new List<string>(query.ContainsKey("properties") ? query["properties"].Split(',') : new string[0]);
			int after = query.ContainsKey("after") ? int.Parse(query["after"]) : 0;
			List<string> results = new List<string>();
			// Always ten deals per page, whatever limit is asked: ids after+1 to after+10, capped
			// at 235.
			for (int id = after + 1; id <= Math.Min(after + 10, 235); id++) {
				results.Add(Deal(id, asked));
			}
			// The cursor is given while after + 10 < 235. A full read therefore takes 24 list
			// requests with after 0, 10, ..., 230, the last holding ids 231 to 235.
			return "{\"results\":[" + string.Join(",", results) + "]" + (after + 10 < 235 ? ",\"paging\":{\"next\":{\"after\":\"" + (after + 10) + "\"}}" : "") + "}";
		}

		/// <summary>The rows of a result that holds the given number of columns.</summary>
		private static List<object[]> Rows(IResultSet result, int columns) {
			// The column count is checked against the metadata before reading, so a wrong column
			// list fails here rather than as an index error below.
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
				// Shorthand that parses, prepares and runs one SELECT on the same data access.
				Func<string, IResultSet> select = sql => access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql), 1)), new QueryParameterCollection(), 0);

				// The list endpoint takes no filter, so dealstage is asked for as a property and
				// tested on each row of every page.
				List<object[]> rows = Rows(select("SELECT hs_object_id, dealname FROM Deals WHERE dealstage = 'contractsent'"), 2);
				// The prefix also matches the search path, but this query makes only list
				// requests; property lookups sit under a different path.
				List<LocalHttpServer.Request> lists = service.Requests.FindAll(r => r.PathAndQuery.StartsWith("/crm/v3/objects/deals"));
				Assert.Equal(24, lists.Count);
				// The filtered column dealstage is requested, though not selected, after the
				// selected ones.
				Assert.Equal("/crm/v3/objects/deals?archived=false&properties=hs_object_id,dealname,dealstage", lists[0].PathAndQuery);
				Assert.Contains("after=230", lists[23].PathAndQuery);
				// The six contractsent deals are ids 3 + 40k up to 235. Ids come back as decimals,
				// hence Convert.ToString.
				Assert.Equal(new[] { "3", "43", "83", "123", "163", "203" }, rows.ConvertAll(r => Convert.ToString(r[0])).ToArray());
				Assert.Equal("Deal 43", rows[1][1]);

				// Only ids with id % 50 == 7 are named Skylight, so five rows out of 235 show the
				// LIKE was applied across every page. The first amount is 7 * 100.
				rows = Rows(select("SELECT dealname, amount FROM Deals WHERE dealname LIKE '%light%'"), 2);
				Assert.Equal(new[] { "Skylight 7", "Skylight 57", "Skylight 107", "Skylight 157", "Skylight 207" }, rows.ConvertAll(r => (string)r[0]).ToArray());
				Assert.Equal("700", Convert.ToString(rows[0][1]));

				// Without WHERE every page is read: 24 pages give all 235 rows.
				Assert.Equal(235, Rows(select("SELECT hs_object_id FROM Deals"), 1).Count);

				// The search takes the amount filter, not the dealstage one: that is applied to all its pages of rows.
				service.Requests.Clear();
				// The search keeps amount > 1000, which is ids 11 to 235, in descending amount.
				// The dealstage test on the rows then keeps 203, 163, 123, 83 and 43; id 3 fails
				// the amount test with 300.
				rows = Rows(select("SELECT dealname FROM Deals WHERE amount > 1000 AND dealstage = 'contractsent' ORDER BY amount DESC"), 1);
				List<LocalHttpServer.Request> searches = service.Requests.FindAll(r => r.PathAndQuery == "/crm/v3/objects/deals/search");
				// 225 matches over three searches means the cursor was followed to the last page.
				Assert.Equal(3, searches.Count);
				// Only the amount filter is sent, with its value as text.
				Assert.Contains("\"filters\":[{\"propertyName\":\"amount\",\"operator\":\"GT\",\"value\":\"1000\"}]", searches[0].Body);
				// The requested properties are the selected dealname, then amount for the sort and
				// dealstage for the filter on the rows, in that order.
				Assert.Contains("\"properties\":[\"dealname\",\"amount\",\"dealstage\"]", searches[0].Body);
				Assert.Equal(new[] { "Deal 203", "Deal 163", "Deal 123", "Deal 83", "Deal 43" }, rows.ConvertAll(r => (string)r[0]).ToArray());
				// LIMIT and OFFSET apply after the row filter: of 203, 163, 123, 83 and 43,
				// skipping one and taking two gives 163 and 123.
				rows = Rows(select("SELECT dealname FROM Deals WHERE amount > 1000 AND dealstage = 'contractsent' ORDER BY amount DESC LIMIT 2 OFFSET 1"), 1);
				Assert.Equal(new[] { "Deal 163", "Deal 123" }, rows.ConvertAll(r => (string)r[0]).ToArray());
				// The name equality goes to the search, which finds id 44. Since 44 % 40 is 4, the
				// stage test on the rows removes it.
				Assert.Empty(Rows(select("SELECT dealname, amount FROM Deals WHERE dealname = 'Deal 44' AND dealstage = 'contractsent'"), 2));
				// With SELECT * the amount column is found by name, not by a fixed position; Deal
				// 43 has amount 43 * 100 as a decimal.
				IResultSet all = select("SELECT * FROM Deals WHERE dealname = 'Deal 43' AND dealstage = 'contractsent'");
				int amount = Array.FindIndex(all.GetMetadata(), c => c.GetColumnName() == "amount");
				Assert.Equal(4300m, Assert.Single(Rows(all, all.GetMetadata().Length))[amount]);

				// An OR is tested on every deal. The 225 deals with amount > 1000, plus id 3
				// (amount 300 fails but the stage matches), give 226.
				Assert.Equal(226, Rows(select("SELECT dealname FROM Deals WHERE amount > 1000 OR dealstage = 'contractsent'"), 1).Count);
				// COUNT over the same AND gives the five deals above; the dealstage test alone,
				// below, gives six.
				Assert.Equal(5, Convert.ToInt32(Rows(select("SELECT COUNT(*) FROM Deals WHERE amount > 1000 AND dealstage = 'contractsent'"), 1)[0][0]));
				Assert.Equal(6, Convert.ToInt32(Rows(select("SELECT COUNT(*) AS n FROM Deals WHERE dealstage = 'contractsent'"), 1)[0][0]));
				// The count comes back as a long. The last request asks for one deal, so 225
				// matches the answer's total rather than a read of every page.
				Assert.Equal(225L, Rows(select("SELECT COUNT(*) AS n FROM Deals WHERE amount > 1000"), 1)[0][0]);
				Assert.StartsWith("{\"limit\":1,", service.Requests[service.Requests.Count - 1].Body);
			}
		}

		[Fact]
		public void SelectFromAnUnknownTableIsRefusedBeforeAnyRequest() {
			using (LocalHttpServer service = HubSpotService.Start(Answer)) {
				IDataAccess access = Access();
				// The unknown table name makes the statement fail with the exact message checked
				// below.
				Exception error = Assert.ThrowsAny<Exception>(() => access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("SELECT * FROM NoSuchObjects"), 1)), new QueryParameterCollection(), 0));

				Assert.Equal("Table [NoSuchObjects] not found.", error.Message);
				// No request reached the server, so the refusal comes before any service call.
				Assert.Empty(service.Requests);
			}
		}
	}
}
