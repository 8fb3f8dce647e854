using System;
using System.Collections.Generic;
using System.Data.CData.QuickBooksOnline;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EvdeFen.Sql;
using rno220O;
using Xunit;

namespace BackEnd.Tests.Provider012 {
	/// <summary>
	/// The QuickBooks Online provider piece (012) through its data-access chain (ProviderRegistry.V), against a local listener that
	/// answers as the REST API does, from the entities each test gives it (CustomBaseURL points the provider there).
	/// </summary>
	public class QuickBooksOnlineTests : IDisposable {
		private const string Customers = "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><QueryResponse startPosition=\"1\" maxResults=\"2\">" +
			"<Customer domain=\"QBO\"><Id>5</Id><SyncToken>2</SyncToken><DisplayName>Ann</DisplayName><PrimaryEmailAddr><Address>ann@example.com</Address></PrimaryEmailAddr></Customer>" +
			"<Customer domain=\"QBO\"><Id>7</Id><SyncToken>0</SyncToken><DisplayName>O'Neil</DisplayName></Customer>" +
			"</QueryResponse></IntuitResponse>";

		private readonly HttpListener listener = new HttpListener();
		private readonly List<string> requests = new List<string>();
		private Func<HttpListenerRequest, string> answer;

		public QuickBooksOnlineTests() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://localhost:" + port;
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private string BaseUrl { get; }

		public void Dispose() {
			listener.Close();
		}

		private void Serve() {
			while(listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch(Exception) {
					return;
				}
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				lock(requests) {
					requests.Add(context.Request.HttpMethod + " " + Uri.UnescapeDataString(context.Request.Url.PathAndQuery) + " " + context.Request.Headers["Authorization"] + " " + body);
				}
				string text = answer(context.Request);
				context.Response.StatusCode = text.Contains("<Fault") ? 400 : 200;
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				context.Response.ContentType = "application/xml";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		private IDataAccess Access(string companyId) {
			Dictionary<string, string> properties = new Dictionary<string, string> { { "OAuthAccessToken", "token1" }, { "CustomBaseURL", BaseUrl } };
			if(companyId != null) {
				properties["CompanyId"] = companyId;
			}
			return ProviderRegistry.V(new ProviderConnection(properties), DataAccessOptions.None);
		}

		private static List<string> Rows(IResultSet result) {
			List<string> rows = new List<string>();
			while(result.Next()) {
				List<string> values = new List<string>();
				for(int i = 0; i < result.GetColumnCount(); i++) {
					values.Add(result.GetMetadata()[i].GetColumnName() + "=" + result.GetValue(i));
				}
				rows.Add(string.Join(" ", values));
			}
			return rows;
		}

		private static IResultSet Run(IDataAccess access, string sql) {
			return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), null, 0);
		}

		[Fact]
		public void SelectListsTablesAndColumnsAndReadsRowsFromTheQueryEndpoint() {
			answer = request => Customers;
			IDataAccess access = Access("123");
			Assert.Contains(access.GetTables(null, null, null, null), t => t.GetTableName() == "Customers" && t.GetExtraInfo("other:entityname") == "Customer");
			Assert.Equal(new[] { "domain", "Id", "SyncToken", "DisplayName", "PrimaryEmailAddr_Address" }, Array.ConvertAll(access.GetColumns(null, null, "Customers", null), c => c.GetColumnName()));

			List<string> rows = Rows(Run(access, "SELECT Id, DisplayName, PrimaryEmailAddr_Address FROM Customers WHERE DisplayName = 'O''Neil' AND Id > '1'"));

			Assert.Equal(new[] { "Id=7 DisplayName=O'Neil PrimaryEmailAddr_Address=" }, rows);
			Assert.Equal("GET /v3/company/123/query?query=SELECT * FROM Customer WHERE DisplayName = 'O\\'Neil' AND Id > '1' AND Active IN (true, false) STARTPOSITION 1 MAXRESULTS 1000&minorversion=8 Bearer token1 ", requests[1]);
			Assert.Equal(new[] { "Id=5" }, Rows(Run(access, "SELECT Id FROM Customers WHERE DisplayName < 'Count(1)'")));
		}

		/// <summary>
		/// Answers a query as the service does from customers 1..total: from STARTPOSITION (1 when not given), at most
		/// MAXRESULTS of them (100 when not given, never more than 1000).
		/// </summary>
		private static string Page(HttpListenerRequest request, int total, string entity = "<Customer><Id>{0}</Id><DisplayName>C{0}</DisplayName></Customer>") {
			System.Text.RegularExpressions.Match start = System.Text.RegularExpressions.Regex.Match(request.QueryString["query"], "STARTPOSITION (\\d+)");
			System.Text.RegularExpressions.Match max = System.Text.RegularExpressions.Regex.Match(request.QueryString["query"], "MAXRESULTS (\\d+)");
			int first = start.Success ? int.Parse(start.Groups[1].Value) : 1;
			int last = Math.Min(total, first - 1 + Math.Min(1000, max.Success ? int.Parse(max.Groups[1].Value) : 100));
			StringBuilder text = new StringBuilder("<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><QueryResponse>");
			for(int id = first; id <= last; id++) {
				text.AppendFormat(entity, id);
			}
			return text.Append("</QueryResponse></IntuitResponse>").ToString();
		}

		[Fact]
		public void ASelectFollowsTheServicesPagesByStartPositionToTheEndOrItsLimit() {
			answer = request => Page(request, 1205);
			IDataAccess access = Access("123");

			List<string> all = Rows(Run(access, "SELECT Id, DisplayName FROM Customers WHERE DisplayName > 'A'"));
			Assert.Equal(1205, all.Count);
			Assert.Equal("Id=1 DisplayName=C1", all[0]);
			Assert.Equal("Id=1205 DisplayName=C1205", all[1204]);
			Assert.Equal(new[] { "GET /v3/company/123/query?query=SELECT * FROM Customer WHERE DisplayName > 'A' AND Active IN (true, false) STARTPOSITION 1 MAXRESULTS 1000&minorversion=8 Bearer token1 ",
				"GET /v3/company/123/query?query=SELECT * FROM Customer WHERE DisplayName > 'A' AND Active IN (true, false) STARTPOSITION 1001 MAXRESULTS 1000&minorversion=8 Bearer token1 " }, requests);

			List<string> some = Rows(Run(access, "SELECT Id FROM Customers LIMIT 1100 OFFSET 50"));
			Assert.Equal(1100, some.Count);
			Assert.Equal("Id=51", some[0]);
			Assert.Equal("Id=1150", some[1099]);
			Assert.Equal(new[] { "Id=1", "Id=2", "Id=3" }, Rows(Run(access, "SELECT Id FROM Customers LIMIT 3")));
		}

		[Fact]
		public void OrderByAliasesCountAndLimitAreAppliedToTheRowsOfAllPages() {
			answer = request => Page(request, 1205);
			IDataAccess access = Access("123");

			IResultSet sorted = Run(access, "SELECT Id AS CustomerId, DisplayName FROM Customers WHERE DisplayName > 'A' ORDER BY DisplayName DESC LIMIT 2 OFFSET 1");
			Assert.Equal(new[] { "CustomerId", "DisplayName" }, Array.ConvertAll(sorted.GetMetadata(), c => c.GetColumnAlias()));
			Assert.Equal(new[] { "Id=998 DisplayName=C998", "Id=997 DisplayName=C997" }, Rows(sorted));
			Assert.Equal(new[] { "GET /v3/company/123/query?query=SELECT * FROM Customer WHERE DisplayName > 'A' AND Active IN (true, false) STARTPOSITION 1 MAXRESULTS 1000&minorversion=8 Bearer token1 ",
				"GET /v3/company/123/query?query=SELECT * FROM Customer WHERE DisplayName > 'A' AND Active IN (true, false) STARTPOSITION 1001 MAXRESULTS 1000&minorversion=8 Bearer token1 " }, requests);

			IResultSet counted = Run(access, "SELECT COUNT(*) AS Customers FROM Customers WHERE DisplayName > 'A'");
			Assert.Equal(new[] { "Customers" }, Array.ConvertAll(counted.GetMetadata(), c => c.GetColumnAlias()));
			Assert.True(counted.Next());
			Assert.Equal(1205, Convert.ToInt32(counted.GetValue(0)));
			Assert.False(counted.Next());

			answer = request => Page(request, 3, "<Customer><Id>{0}</Id><Active>true</Active></Customer>").Replace("<Id>3</Id><Active>true", "<Id>3</Id><Active>false");
			Assert.Equal(new[] { "Active=True", "Active=False" }, Rows(Run(access, "SELECT DISTINCT Active FROM Customers LIMIT 2")));

			answer = request => Page(request, 0);
			Assert.Empty(Rows(Run(access, "SELECT Id, Balance FROM Customers WHERE DisplayName = 'nobody' ORDER BY Balance")));
		}

		private const string Balances = "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><QueryResponse startPosition=\"1\" maxResults=\"4\">" +
			"<Customer><Id>1</Id><DisplayName>Ann</DisplayName><Active>true</Active><Balance>998.87</Balance><MetaData><CreateTime>2024-01-05T10:00:00-08:00</CreateTime></MetaData><Level>2</Level></Customer>" +
			"<Customer><Id>2</Id><DisplayName>Bob_1</DisplayName><Active>false</Active><Balance>1250.75</Balance><MetaData><CreateTime>2024-03-01T10:00:00-08:00</CreateTime></MetaData><Level>10</Level></Customer>" +
			"<Customer><Id>3</Id><DisplayName>Cy</DisplayName><Active>true</Active><Balance>998.70</Balance><PrimaryEmailAddr><Address>cy@example.com</Address></PrimaryEmailAddr><Level>9</Level></Customer>" +
			"<Customer><Id>4</Id><DisplayName>Bob%1</DisplayName><Active>true</Active><Balance>5</Balance><Level>1</Level></Customer></QueryResponse></IntuitResponse>";

		[Fact]
		public void EverySelectPassesTheRowFilterTypedWithTheTablesColumnsOnly() {
			answer = request => Balances;
			IDataAccess access = Access("123");
			Func<string, string> rows = sql => string.Join(" | ", Rows(Run(access, sql)));

			Assert.Equal("Id=2 Balance=1250.75 | Id=1 Balance=998.87 | Id=3 Balance=998.70", rows("SELECT Id, Balance FROM Customers ORDER BY Balance DESC LIMIT 3"));
			IResultSet typed = Run(access, "SELECT * FROM Customers WHERE Id = '2'");
			Assert.DoesNotContain(typed.GetMetadata(), c => c.GetColumnName() == "maxResults" || c.GetColumnName() == "startPosition");
			Assert.True(typed.Next());
			Assert.Equal(new object[] { "2", 1250.75m, false }, new[] { typed.GetValue(0), typed.GetValue(3), typed.GetValue(2) });
			Assert.IsType<DateTime>(typed.GetValue(4));
			Assert.Equal("Id=2 | Id=3 | Id=1 | Id=4", rows("SELECT Id FROM Customers ORDER BY Level DESC"));
			Assert.ThrowsAny<Exception>(() => Run(access, "SELECT Id, Colour FROM Customers"));
			Assert.Equal("Id=3 | Id=4", rows("SELECT Id FROM Customers WHERE Id = '3' OR Balance < 10"));
			Assert.Equal("Id=1", rows("SELECT Id FROM Customers WHERE Active = true AND NOT Id IN ('3', '4') AND Balance > 900"));
			Assert.Equal("Id=2 | Id=4", rows("SELECT Id FROM Customers WHERE PrimaryEmailAddr_Address IS NULL AND DisplayName LIKE 'B%1' ORDER BY 1"));
			Assert.Equal("Id=2", rows("SELECT Id FROM Customers WHERE DisplayName LIKE 'Bob_1' AND MetaData_CreateTime > '2024-02-01' AND DisplayName <> 'x'"));
			Assert.Equal("COUNT=3", rows("SELECT COUNT(*) FROM Customers WHERE Active = true"));
			Assert.Contains("SELECT * FROM Customer WHERE DisplayName LIKE 'B%1' AND Active IN (true, false) STARTPOSITION 1", requests.Find(r => r.Contains("LIKE 'B%1'")));
			Assert.DoesNotContain(requests, r => r.Contains("Bob_1") || r.Contains(" OR ") || r.Contains("<>"));

			requests.Clear();
			Assert.Contains("@affectedrows=0", Rows(Run(access, "DELETE FROM Customers WHERE Id = '2' AND DisplayName = 'Ann'"))[0]);
			Assert.DoesNotContain(requests, r => r.StartsWith("POST"));
			Assert.ThrowsAny<Exception>(() => Run(access, "DELETE FROM Customers WHERE Id = '1' OR Id = '2'"));
			Assert.DoesNotContain(requests, r => r.StartsWith("POST"));
		}

		[Fact]
		public void AFieldThatNoRowReadHoldsIsNullInTheWhereAndOrderBy() {
			// As the service: a field left empty is left out of an entity; the query by name gives Ann alone, who has no e-mail.
			answer = request => request.QueryString["query"].Contains("DisplayName = 'Ann'") ? System.Text.RegularExpressions.Regex.Replace(Balances, "<Customer><Id>[234]<.*?</Customer>", "") : Balances;
			IDataAccess access = Access("123");

			Assert.Equal(new[] { "Id=1" }, Rows(Run(access, "SELECT Id FROM Customers WHERE DisplayName = 'Ann' AND PrimaryEmailAddr_Address IS NULL ORDER BY PrimaryEmailAddr_Address")));
		}

		[Fact]
		public void InactiveEntitiesAreAskedForUnlessActiveIsSentAsAnEquality() {
			string[] vendors = { "<Vendor><Id>1</Id><SyncToken>0</SyncToken><DisplayName>Kim</DisplayName><Active>true</Active><Balance>0</Balance></Vendor>",
				"<Vendor><Id>2</Id><SyncToken>0</SyncToken><DisplayName>Ann</DisplayName><Active>true</Active><Balance>60</Balance></Vendor>",
				"<Vendor><Id>63</Id><SyncToken>0</SyncToken><DisplayName>Kay</DisplayName><Active>false</Active><Balance>100</Balance></Vendor>" };
			// As the service: a query lists the active vendors only unless it names Active.
			answer = request => {
				string query = request.QueryString["query"];
				return "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\">" + (query == null ? vendors[2] : "<QueryResponse>" + string.Concat(Array.FindAll(vendors, v => (!query.Contains("Id = ") || query.Contains("Id = '63'") == v.Contains("<Id>63<"))
					&& (query.Contains("Active IN (true, false)") || v.Contains(query.Contains("Active = false") ? ">false<" : ">true<")))) + "</QueryResponse>") + "</IntuitResponse>";
			};
			IDataAccess access = Access("123");
			Func<string, string> rows = sql => string.Join(" | ", Rows(Run(access, sql)));

			Assert.Equal("COUNT=1", rows("SELECT COUNT(*) FROM Vendors WHERE NOT Active = true"));
			Assert.Equal("Id=63", rows("SELECT Id FROM Vendors WHERE Active = 'false'"));
			Assert.Contains(requests, r => r.Contains("SELECT * FROM Vendor WHERE Active IN (true, false) STARTPOSITION 1 "));
			Assert.Contains(requests, r => r.Contains("SELECT * FROM Vendor WHERE Active = false STARTPOSITION 1 "));

			requests.Clear();
			Assert.Contains("@affectedrows=0", rows("UPDATE Vendors SET DisplayName = 'Kay2' WHERE Id = '2' AND Id = '63'"));
			Assert.DoesNotContain(requests, r => r.StartsWith("POST"));
			rows("UPDATE Vendors SET DisplayName = 'Kay2', Active = TRUE WHERE Id = '63' AND Balance > 50");
			Assert.Contains("<Id>63</Id><SyncToken>0</SyncToken><DisplayName>Kay2</DisplayName><Active>true</Active>", requests.Find(r => r.StartsWith("POST /v3/company/123/vendor?")).Replace("\r\n", ""));
		}

		[Fact]
		public void InvoiceLineItemsGiveARowPerLineOfEachInvoiceOfAllPages() {
			answer = request => Page(request, 1001, "<Invoice><Id>{0}</Id><DocNumber>D{0}</DocNumber><Line><Id>1</Id><LineNum>1</LineNum><Amount>{0}.5</Amount><SalesItemLineDetail><Qty>2</Qty></SalesItemLineDetail></Line>" +
				"<Line><Id>2</Id><LineNum>2</LineNum><Amount>{0}0</Amount><SubTotalLineDetail><ItemRef>9</ItemRef></SubTotalLineDetail></Line></Invoice>");
			IDataAccess access = Access("123");
			Func<string, string> rows = sql => string.Join(" | ", Rows(Run(access, sql)));

			Assert.Equal("COUNT=2002", rows("SELECT COUNT(*) FROM InvoiceLineItems"));
			Assert.Equal("InvoiceId=1001 LineId=2 Line_Amount=10010 | InvoiceId=1000 LineId=2 Line_Amount=10000 | InvoiceId=999 LineId=2 Line_Amount=9990",
				rows("SELECT InvoiceId, LineId, Line_Amount FROM InvoiceLineItems ORDER BY Line_Amount DESC LIMIT 3"));
			Assert.Equal("InvoiceId=1 Line_Amount=10 Line_SalesItemLineDetail_Qty= | InvoiceId=2 Line_Amount=2.5 Line_SalesItemLineDetail_Qty=2", rows("SELECT InvoiceId AS Id, Line_Amount AS Amount, Line_SalesItemLineDetail_Qty AS Qty FROM InvoiceLineItems LIMIT 2 OFFSET 1"));
			Assert.Equal("DocNumber=D7 Line_LineNum=1 | DocNumber=D7 Line_LineNum=2", rows("SELECT DocNumber, Line_LineNum FROM InvoiceLineItems WHERE Id = '7' AND LineId IN ('1', '2') ORDER BY Line_LineNum"));
			Assert.Equal("LineId=1", rows("SELECT LineId FROM InvoiceLineItems WHERE InvoiceId = '7' AND Line_SubTotalLineDetail_ItemRef IS NULL"));
			Assert.Contains(requests, r => r.Contains("SELECT * FROM Invoice WHERE Id = '7' STARTPOSITION 1 MAXRESULTS 1000"));
			Assert.Contains(requests, r => r.Contains("SELECT * FROM Invoice STARTPOSITION 1001 MAXRESULTS 1000"));
			Assert.DoesNotContain(requests, r => r.Contains("LineId") || r.Contains("InvoiceId"));
		}

		[Fact]
		public void AnUpdateOfALineChangesOnlyThatLineOfItsInvoice() {
			answer = request => request.Url.AbsolutePath.EndsWith("query") ? Page(request, 3, "<Invoice><Id>{0}</Id><SyncToken>0</SyncToken><Line><Id>1</Id><Amount>{0}00</Amount></Line><Line><Id>2</Id><Amount>20</Amount></Line></Invoice>")
				: "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><Invoice><Id>1</Id><SyncToken>0</SyncToken><Line><Id>1</Id><Amount>100</Amount></Line><Line><Id>2</Id><Amount>20</Amount></Line></Invoice></IntuitResponse>";
			IDataAccess access = Access("123");

			Assert.Contains("@affectedrows=0", Rows(Run(access, "UPDATE InvoiceLineItems SET Line_Amount = 5 WHERE InvoiceId = '1' AND LineId = '2' AND Line_Amount > 50"))[0]);
			Assert.ThrowsAny<CodedException>(() => Run(access, "DELETE FROM InvoiceLineItems WHERE InvoiceId = '1' AND (LineId = '1' OR LineId = '2')"));
			Assert.Contains("@affectedrows=0", Rows(Run(access, "DELETE FROM InvoiceLineItems WHERE InvoiceId = '1' AND LineId = '9'"))[0]);
			Assert.Contains(requests, r => r.Contains("SELECT * FROM Invoice WHERE Id = '1' STARTPOSITION 1 MAXRESULTS 1000"));
			Assert.DoesNotContain(requests, r => r.StartsWith("POST"));
			Assert.Equal(new[] { "Id=2 Amount=20 Invoiceid=1 Line=2 Success=true" }, Rows(Run(access, "UPDATE InvoiceLineItems SET Line_Amount = 5 WHERE InvoiceId = '1' AND LineId = '2' AND Line_Amount < 50")));
			Assert.Contains(requests, r => r.StartsWith("GET /v3/company/123/invoice/1?"));
			Assert.Contains("<Id>1</Id><SyncToken>0</SyncToken><Line><Id>1</Id><Amount>100</Amount></Line><Line><Id>2</Id><Amount>5</Amount></Line>", requests.Find(r => r.StartsWith("POST")).Replace("\r\n", ""));
		}

		[Fact]
		public void DeleteReadsTheRecordAndPostsItsIdAndSyncTokenForDeletion() {
			answer = request => request.HttpMethod == "GET"
				? "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><Customer domain=\"QBO\"><Id>5</Id><SyncToken>2</SyncToken><DisplayName>Ann</DisplayName></Customer></IntuitResponse>"
				: "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><Customer status=\"Deleted\"><Id>5</Id></Customer></IntuitResponse>";

			List<string> rows = Rows(Run(Access("123"), "DELETE FROM Customers WHERE Id = '5'"));

			Assert.StartsWith("GET /v3/company/123/customer/5?minorversion=8 Bearer token1", requests[0]);
			Assert.StartsWith("POST /v3/company/123/customer?minorversion=8&operation=delete Bearer token1 <Customer xmlns=\"http://schema.intuit.com/finance/v3\">", requests[1]);
			Assert.Contains("<Id>5</Id><SyncToken>2</SyncToken><DisplayName>Ann</DisplayName>", requests[1]);
			Assert.Contains("@affectedrows=1", rows[0]);
		}

		[Fact]
		public void AnUpdateLeavesOutAFieldSetToNullAndRefusesOneTheRecordLacks() {
			answer = request => "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><Customer><Id>5</Id><SyncToken>2</SyncToken><DisplayName>Ann</DisplayName><PrimaryEmailAddr><Address>ann@example.com</Address></PrimaryEmailAddr></Customer></IntuitResponse>";
			IDataAccess access = Access("123");

			Assert.Contains("Notes", Assert.ThrowsAny<CodedException>(() => Run(access, "UPDATE Customers SET Notes = 'vip' WHERE Id = '5'")).Message);
			Assert.DoesNotContain(requests, r => r.StartsWith("POST"));
			Run(access, "UPDATE Customers SET PrimaryEmailAddr_Address = NULL, DisplayName = 'Ann B' WHERE Id = '5'");
			Assert.Contains("<Id>5</Id><SyncToken>2</SyncToken><DisplayName>Ann B</DisplayName><PrimaryEmailAddr></PrimaryEmailAddr></Customer>", requests.Find(r => r.StartsWith("POST")).Replace("\r\n", ""));
		}

		[Fact]
		public void DeleteWithoutCompanyIdIsRefusedBeforeAnyRequest() {
			answer = request => Customers;

			CodedException error = Assert.ThrowsAny<CodedException>(() => Run(Access(null), "DELETE FROM Customers WHERE Id = '5'"));

			Assert.Equal("The CompanyID must be specified in order to communicate with QuickBooks Online.", error.Message);
			Assert.Empty(requests);
		}

		private static OperationContext Inputs(params string[] namesAndValues) {
			NamedValueSet inputs = new NamedValueSet();
			for(int i = 0; i < namesAndValues.Length; i += 2) {
				inputs.Add(namesAndValues[i], namesAndValues[i + 1]);
			}
			return new OperationContext(inputs);
		}

		[Fact]
		public void DownloadPdfGetsThePdfOfTheGivenTransaction() {
			answer = request => "%PDF-1.4";
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try {
				new DownloadPdfHandler().br(Inputs("TxnId", "42", "TxnType", "Invoice", "DownloadFolder", folder, "CustomBaseURL", BaseUrl, "realmid", "123", "oauthaccesstoken", "token1"));

				Assert.StartsWith("GET /v3/company/123/invoice/42/pdf Bearer token1", requests[0]);
				Assert.Equal("%PDF-1.4", File.ReadAllText(Path.Combine(folder, "invoice42.pdf")));
			} finally {
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void DownloadAttachmentWritesTheFileIntoAFolderGivenWithoutATrailingSeparator() {
			answer = request => request.Url.AbsolutePath.EndsWith("query") ? "{\"QueryResponse\":{\"Attachable\":[{\"FileName\":\"note.txt\",\"TempDownloadUri\":\"" + BaseUrl + "/file\"}]}}" : "hello";
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string folder = Path.Combine(root, "files");
			Directory.CreateDirectory(folder);
			try {
				new DownloadAttachmentHandler().br(Inputs("AttachmentId", "7", "DownloadFolder", folder, "CustomBaseURL", BaseUrl, "realmid", "123", "oauthaccesstoken", "token1"));

				Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "note.txt")));
			} finally {
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void AFaultOfTheServiceIsRaisedWithItsMessage() {
			answer = request => "<IntuitResponse xmlns=\"http://schema.intuit.com/finance/v3\"><Fault type=\"ValidationFault\"><Error code=\"4000\"><Message>Error parsing query</Message><Detail>QueryParserError: Encountered \"Bogus\"</Detail></Error></Fault></IntuitResponse>";

			CodedException error = Assert.ThrowsAny<CodedException>(() => Run(Access("123"), "SELECT Id FROM Customers"));

			Assert.Equal("400", error.Code);
			Assert.Contains("Error parsing query", error.Message);
		}
	}
}
