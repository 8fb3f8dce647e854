using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BackEnd.Tests.Providers;
using rqo220f;
using Xunit;

namespace BackEnd.Tests.Provider088 {
	/// <summary>
	/// The QuickBooks provider piece (088): its script operations (ObjectDeleteOperation deletes an object after reading it by id, ObjectModOperation
	/// changes one with the fields the item gives, the Search* operations search) send qbXML to a local listener that answers as the Remote Connector
	/// does (the connection string's URL points there) and write the answer back as rows of their item.
	/// </summary>
	public class QuickBooksTests : IDisposable {
		private const string CustomerRs = "<?xml version=\"1.0\"?><QBXML><QBXMLMsgsRs><CustomerQueryRs statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
			"<CustomerRet><ListID>80000001-1</ListID><EditSequence>17</EditSequence><Name>Ann &amp; Co</Name>" +
			"<ParentRef><ListID>80000009-1</ListID><FullName>Wholesale</FullName></ParentRef></CustomerRet></CustomerQueryRs></QBXMLMsgsRs></QBXML>";
		private const string DelRs = "<?xml version=\"1.0\"?><QBXML><QBXMLMsgsRs><ListDelRs statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
			"<ListDelType>Customer</ListDelType><ListID>80000001-1</ListID><TimeDeleted>2024-05-01T10:00:00</TimeDeleted><FullName>Ann &amp; Co</FullName>" +
			"</ListDelRs></QBXMLMsgsRs></QBXML>";

		private readonly LocalHttpServer server;
		private Func<string, string> answer;

		public QuickBooksTests() {
			server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "application/xml", Body = answer(request.Body) });
		}

		public void Dispose() {
			server.Dispose();
		}

		private OperationItem Item(string id) {
			OperationItem item = new OperationItem();
			if (id != null) item.Set("id", id);
			item.Set("objectname", "Customer");
			item.Set("objecttype", "List");
			item.Set("conn", "URL=" + server.BaseUrl + ";User=admin;Password=secret");
			return item;
		}

		[Fact]
		public void DeleteReadsTheObjectWritesItsRowAndDeletesIt() {
			answer = body => body.Contains("<CustomerQueryRq>") ? CustomerRs : DelRs;
			OperationItem item = Item("80000001-1");

			new ObjectDeleteOperation().pz(item);

			Assert.Equal(2, server.Requests.Count);
			Assert.Contains("<QBXMLMsgsRq onError=\"stopOnError\"><CustomerQueryRq><ListID>80000001-1</ListID></CustomerQueryRq>", server.Requests[0].Body);
			Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("admin:secret")), server.Requests[0].Headers["Authorization"]);
			Assert.Contains("<ListDelRq><ListDelType>Customer</ListDelType><ListID>80000001-1</ListID></ListDelRq>", server.Requests[1].Body);
			Assert.Equal(2, item.Rows.Count);
			Assert.Equal("Ann & Co", item.Rows[0]["Name"]);
			Assert.Equal("Wholesale", item.Rows[0]["ParentRef_FullName"]);
			Assert.Equal("2024-05-01T10:00:00", item.Rows[1]["TimeDeleted"]);
		}

		[Fact]
		public void DeleteWithoutIdIsRefusedBeforeAnyRequest() {
			answer = body => CustomerRs;

			Exception error = Assert.ThrowsAny<Exception>(() => new ObjectDeleteOperation().pz(Item(null)));

			Assert.Equal("The id must be specified.", error.Message);
			Assert.Empty(server.Requests);
		}

		[Fact]
		public void AnErrorStatusOfQuickBooksStopsTheDelete() {
			answer = body => "<?xml version=\"1.0\"?><QBXML><QBXMLMsgsRs><CustomerQueryRs statusCode=\"500\" statusSeverity=\"Error\" " +
				"statusMessage=\"The query request has not been fully completed. There was a required element (&quot;80000099-1&quot;) that could not be found in QuickBooks.\"/></QBXMLMsgsRs></QBXML>";

			Exception error = Assert.ThrowsAny<Exception>(() => new ObjectDeleteOperation().pz(Item("80000099-1")));

			Assert.Contains("could not be found in QuickBooks", error.Message);
			Assert.Single(server.Requests);
		}

		[Fact]
		public void ModifySendsTheGivenFieldsWithTheEditSequenceThatTheServiceGaveForTheObject() {
			answer = body => body.Contains("<CustomerQueryRq>") ? CustomerRs : CustomerRs.Replace("CustomerQueryRs", "CustomerModRs")
				.Replace("<EditSequence>17</EditSequence><Name>Ann &amp; Co</Name>", "<EditSequence>18</EditSequence><Name>Ann Ltd</Name>");
			OperationItem item = Item("80000001-1");
			item.Set("includeretelements", "ListID,EditSequence");
			item.Set("Name", "Ann Ltd");
			item.Set("Phone", "555-0100");

			new ObjectModOperation().pz(item);

			Assert.Equal(2, server.Requests.Count);
			Assert.Contains("<ListID>80000001-1</ListID><IncludeRetElement>ListID</IncludeRetElement><IncludeRetElement>EditSequence</IncludeRetElement>", server.Requests[0].Body);
			Assert.Contains("<CustomerModRq><CustomerMod><ListID>80000001-1</ListID><EditSequence>17</EditSequence><Name>Ann Ltd</Name><Phone>555-0100</Phone>" +
				"</CustomerMod></CustomerModRq>", server.Requests[1].Body);
			Assert.Single(item.Rows);
			Assert.Equal("Ann Ltd", item.Rows[0]["Name"]);
			Assert.Equal("18", item.Rows[0]["EditSequence"]);
		}

		[Fact]
		public void ATypedChangeOrDeleteThatCannotRunIsRefusedClearly() {
			answer = body => CustomerRs;

			foreach (IQbOperation operation in new IQbOperation[] { new CustomerModOperation(), new CustomerDeleteOperation() }) {
				Exception error = Assert.ThrowsAny<Exception>(() => operation.pz(Item("80000001-1")));
				Assert.EndsWith("component library that this operation needs is not part of this build.", error.Message);
			}
			Assert.Empty(server.Requests);
		}

		private static string PurchaseOrders(string remaining, params string[] refNumbers) {
			string rets = "";
			foreach (string refNumber in refNumbers) {
				rets += "<PurchaseOrderRet><TxnID>T-" + refNumber + "</TxnID><RefNumber>" + refNumber + "</RefNumber><VendorRef><FullName>Acme</FullName></VendorRef>" +
					"<PurchaseOrderLineRet><TxnLineID>L1</TxnLineID></PurchaseOrderLineRet></PurchaseOrderRet>";
			}
			return "<?xml version=\"1.0\"?><QBXML><QBXMLMsgsRs><PurchaseOrderQueryRs statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\" " +
				"iteratorRemainingCount=\"" + remaining + "\" iteratorID=\"{it-1}\">" + rets + "</PurchaseOrderQueryRs></QBXMLMsgsRs></QBXML>";
		}

		private OperationItem Search(string nextRows) {
			OperationItem input = new OperationItem();
			input.Set("entityname", "PurchaseOrder");
			input.Set("connectionguid", "c-" + server.BaseUrl);
			input.Set("vendorname", "Acme");
			input.Set("startdate", "2024-01-31");
			if (nextRows != null) input.Set("rows@next", nextRows);
			input.Set("conn", "URL=" + server.BaseUrl);
			return input;
		}

		[Fact]
		public void SearchSendsItsFiltersAndWritesARowPerTransaction() {
			answer = body => PurchaseOrders("0", "100", "101");
			OperationItem input = Search(null);

			new SearchPurchaseOrders().pz(input);

			Assert.Contains("<PurchaseOrderQueryRq><TxnDateRangeFilter><FromTxnDate>2024-01-31</FromTxnDate></TxnDateRangeFilter>" +
				"<EntityFilter><FullName>Acme</FullName></EntityFilter><IncludeLineItems>true</IncludeLineItems>", server.Requests[0].Body);
			Assert.Equal(new[] { "100", "101" }, input.Rows.ConvertAll(row => row["RefNumber"]));
			Assert.Equal("Acme", input.Rows[0]["VendorRef_FullName"]);
			Assert.False(input.Rows[1].ContainsKey("rows@next"));
		}

		[Fact]
		public void TheOtherSearchesWriteARowPerResult() {
			answer = body => {
				string entity = Regex.Match(body, "<(\\w+)QueryRq>").Groups[1].Value;
				string key = entity == "PriceLevel" ? "Name" : "RefNumber";
				return "<?xml version=\"1.0\"?><QBXML><QBXMLMsgsRs><" + entity + "QueryRs statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
					"<" + entity + "Ret><" + key + ">" + entity + "-1</" + key + "></" + entity + "Ret><" + entity + "Ret><" + key + ">" + entity + "-2</" + key + "></" + entity + "Ret>" +
					"</" + entity + "QueryRs></QBXMLMsgsRs></QBXML>";
			};
			Dictionary<string, IQbOperation> searches = new Dictionary<string, IQbOperation> {
				{ "ReceivePayment", new SearchReceivePayments() }, { "ItemReceipt", new SearchItemReceipt() }, { "JournalEntry", new SearchJournalEntries() }, { "PriceLevel", new SearchPriceLevels() }
			};

			foreach (KeyValuePair<string, IQbOperation> search in searches) {
				OperationItem input = new OperationItem();
				input.Set("entityname", search.Key);
				input.Set("connectionguid", "c-" + search.Key);
				input.Set("conn", "URL=" + server.BaseUrl);

				search.Value.pz(input);

				Assert.Contains("<" + search.Key + "QueryRq>", server.Requests[server.Requests.Count - 1].Body);
				Assert.Equal(new[] { search.Key + "-1", search.Key + "-2" }, input.Rows.ConvertAll(row => row[search.Key == "PriceLevel" ? "Name" : "RefNumber"]));
			}
			Assert.Equal(4, server.Requests.Count);
		}

		[Fact]
		public void NextPageOfASearchThatIsNotOpenIsRefused() {
			answer = body => PurchaseOrders("0");

			Exception error = Assert.ThrowsAny<Exception>(() => new SearchPurchaseOrders().pz(Search("2")));

			Assert.Equal("Unable to retrieve next page of results from a closed connection.", error.Message);
			Assert.Empty(server.Requests);
		}

		public class Output {
			public readonly System.Text.StringBuilder Text = new System.Text.StringBuilder();
			public Output Iu(string value) { Text.Append(value); return this; }
		}

		[Fact]
		public void AServiceDocumentAtTheLowestVersionIsValidJson() {
			Output output = new Output();
			JsonServiceDocumentFormatter formatter = new JsonServiceDocumentFormatter { bug = output, K = 1 };
			dynamic oldBub = XPS.bub, oldBuc = XPS.buc;
			XPS.bub = 2;
			XPS.buc = 4;
			try {
				formatter.ER("");
				formatter.ht();
			} finally {
				XPS.bub = oldBub;
				XPS.buc = oldBuc;
			}

			Assert.Empty(Newtonsoft.Json.Linq.JObject.Parse(output.Text.ToString())["d"]["EntitySets"]);
		}
	}
}
