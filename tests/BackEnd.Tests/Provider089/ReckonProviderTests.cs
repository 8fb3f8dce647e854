using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BackEnd.Tests.Providers;
using bao220o;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider089 {
	/// <summary>
	/// The Reckon provider piece (089) through its data-access chain (DataAccessRegistry.U) and its registered Desktop operations,
	/// against a local listener that answers as a Remote Connector does (qbXML over HTTP) from the rows each test gives
	/// it; the connection's URL points the provider there.
	/// </summary>
	public class ReckonProviderTests : IDisposable {
		private const string Customers = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><CustomerQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
			"<CustomerRet><ListID>80000001</ListID><Name>Ann</Name><BillAddress><City>Perth</City></BillAddress></CustomerRet>" +
			"<CustomerRet><ListID>80000002</ListID><Name>O'Neil</Name></CustomerRet>" +
			"</CustomerQueryRs></QBXMLMsgsRs></QBXML>";

		private readonly LocalHttpServer server;
		private string answer = Customers;

		public ReckonProviderTests() {
			server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "text/xml", Body = answer });
		}

		public void Dispose() {
			server.Dispose();
		}

		private static ColumnInfo Column(string name, string element, System.Data.DbType type = System.Data.DbType.AnsiString) {
			return new ColumnInfo(new ColumnInfo(name, name, (int)type, 0), new Hashtable { { "other:selectcolumnname", element } });
		}

		private IDataAccess Access(params string[] more) {
			Dictionary<string, string> properties = new Dictionary<string, string> { { "URL", server.BaseUrl }, { "User", "bob" }, { "Password", "secret" } };
			for(int i = 0; i < more.Length; i += 2) {
				properties[more[i]] = more[i + 1];
			}
			ReckonTable customers = new ReckonTable("Customers",
				new Dictionary<string, string> { { "entityname", "Customer" }, { "objecttype", "KnownList" } },
				new[] { Column("ListId", "ListID"), Column("Name", "Name"), Column("BillAddress_City", "BillAddress"), Column("Phone", "Phone") });
			return DataAccessRegistry.U(new QbConnection(properties, new[] { customers }), DataAccessOptions.None);
		}

		/// <summary>
		/// The customers as a table of an Id, a boolean and a text column, answered from answer.
		/// </summary>
		private IDataAccess Listed() {
			ReckonTable customers = new ReckonTable("Customers",
				new Dictionary<string, string> { { "entityname", "Customer" }, { "objecttype", "KnownList" } },
				new[] { Column("Id", "ListID"), Column("Name", "Name"), Column("IsActive", "IsActive", System.Data.DbType.Boolean), Column("Phone", "Phone") });
			return DataAccessRegistry.U(new QbConnection(new Dictionary<string, string> { { "URL", server.BaseUrl }, { "User", "bob" }, { "Password", "secret" } }, new[] { customers }), DataAccessOptions.None);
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
		public void SelectSendsAnEntityQueryToTheRemoteConnectorAndReadsItsRetElementsAsRows() {
			IDataAccess access = Access();
			Assert.Equal(new[] { "Customers" }, Array.ConvertAll(access.GetTables(null, null, null, null), t => t.GetTableName()));
			Assert.Equal(new[] { "ListId", "Name", "BillAddress_City", "Phone" }, Array.ConvertAll(access.GetColumns(null, null, "Customers", null), c => c.GetColumnName()));

			List<string> rows = Rows(Run(access, "SELECT ListId, Name, BillAddress_City FROM Customers"));

			Assert.Equal(new[] { "ListId=80000001 Name=Ann BillAddress_City=Perth", "ListId=80000002 Name=O'Neil BillAddress_City=" }, rows);
			LocalHttpServer.Request request = server.Requests[0];
			Assert.Equal("POST", request.Method);
			Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("bob:secret")), request.Headers["Authorization"]);
			Assert.Contains("<?qbxml version=\"6.0\"?>", request.Body);
			Assert.Contains("<CustomerQueryRq><ActiveStatus>All</ActiveStatus><IncludeRetElement>ListID</IncludeRetElement><IncludeRetElement>Name</IncludeRetElement><IncludeRetElement>BillAddress</IncludeRetElement></CustomerQueryRq>", request.Body);

			// A count of all records (active or not) is the service's retCount, a number under its alias.
			answer = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><CustomerQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\" retCount=\"4\"/></QBXMLMsgsRs></QBXML>";
			IResultSet count = Run(access, "SELECT COUNT(*) AS n FROM Customers");
			Assert.True(count.Next());
			Assert.Equal(new object[] { "n", 4 }, new[] { count.GetMetadata()[0].GetColumnName(), count.GetValue(0) });
			Assert.Contains("<CustomerQueryRq metaData=\"MetaDataOnly\"><ActiveStatus>All</ActiveStatus></CustomerQueryRq>", server.Requests[1].Body);
		}

		[Fact]
		public void AConditionTheRequestDoesNotTakeIsAppliedToTheRowsAndAWriteReportsItsCount() {
			answer = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><CustomerQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
				"<CustomerRet><ListID>1</ListID><Name>Ann</Name><Phone>555-1</Phone></CustomerRet>" +
				"<CustomerRet><ListID>2</ListID><Name>Bob</Name><Phone>555-2</Phone></CustomerRet>" +
				"<CustomerRet><ListID>3</ListID><Name>Cid</Name><Phone>555-1</Phone></CustomerRet>" +
				"</CustomerQueryRs></QBXMLMsgsRs></QBXML>";
			IDataAccess access = Access();
			SQLQuery query = new SQLQuery(SqlParser.Parse("SELECT Name FROM Customers WHERE Phone = @phone ORDER BY Name DESC"), 1);
			QueryParameterCollection parameters = new QueryParameterCollection();
			parameters.Add(new QueryParameter("@phone", "555-1"));

			Assert.Equal(new[] { "Name=Cid", "Name=Ann" }, Rows(access.ExecuteQuery(access.CreateStatement(query), parameters, 0)));
			Assert.Equal(new[] { "COUNT=2" }, Rows(Run(access, "SELECT COUNT(*) FROM Customers WHERE Phone = '555-1' OR Name = 'Bob' AND ListId = '9'")));
			Assert.Equal(new[] { "ListId=2 Phone=555-2" }, Rows(Run(access, "SELECT ListId, Phone FROM Customers WHERE Phone <> '555-1'")));
			Assert.DoesNotContain("IncludeRetElement", server.Requests[0].Body);

			answer = answer.Replace("CustomerQueryRs", "CustomerModRs");
			Assert.Equal(1, Run(access, "UPDATE Customers SET Phone = '555-9' WHERE Id = '2'").GetRowsAffected());
			Assert.Contains("<Phone>555-9</Phone>", server.Requests[server.Requests.Count - 1].Body);
		}

		[Fact]
		public void AConditionTheRequestTakesOnlyLooselyOrDoesNotSendIsAppliedToTheRowsAndAPaidStatusIsSent() {
			answer = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><InvoiceQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
				"<InvoiceRet><TxnID>1</TxnID><TimeModified>2024-01-05T10:00:00+10:00</TimeModified><TxnType>Invoice</TxnType><EntityRef><FullName>Ann</FullName></EntityRef><TxnDate>2024-01-02</TxnDate><RefNumber>INV-1</RefNumber><Balance>5.00</Balance></InvoiceRet>" +
				"<InvoiceRet><TxnID>2</TxnID><TimeModified>2024-03-05T10:00:00+10:00</TimeModified><TxnType>Invoice</TxnType><EntityRef><FullName>Bob</FullName></EntityRef><TxnDate>2024-01-03</TxnDate><RefNumber>INV-2</RefNumber><Balance>7.50</Balance></InvoiceRet>" +
				"<InvoiceRet><TxnID>3</TxnID><TimeModified>2024-06-05T10:00:00+10:00</TimeModified><TxnType>CreditMemo</TxnType><EntityRef><FullName>Ann</FullName></EntityRef><TxnDate>2024-02-01</TxnDate><RefNumber>CM-3</RefNumber><Balance>10.00</Balance></InvoiceRet>" +
				"</InvoiceQueryRs></QBXMLMsgsRs></QBXML>";
			ReckonTable invoices = new ReckonTable("Invoices",
				new Dictionary<string, string> { { "entityname", "Invoice" }, { "objecttype", "KnownTransaction" }, { "renameoutputs", "entityref_fullname,Entity,txntype,Type" } },
				new[] { Column("TxnId", "TxnID"), Column("TxnDate", "TxnDate", System.Data.DbType.Date), Column("Balance", "Balance", System.Data.DbType.Decimal),
					Column("TimeModified", "TimeModified", System.Data.DbType.DateTime), Column("RefNumber", "RefNumber"), Column("Entity", "EntityRef"), Column("Type", "TxnType") });
			IDataAccess access = DataAccessRegistry.U(new QbConnection(new Dictionary<string, string> { { "URL", server.BaseUrl }, { "User", "bob" }, { "Password", "secret" } }, new[] { invoices }), DataAccessOptions.None);

			Assert.Equal(new[] { "TxnId=2" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE Balance > 5 AND Balance < 10")));
			Assert.Equal(new[] { "TxnId=2", "TxnId=3" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE TxnDate <> '2024-01-02'")));
			Assert.Equal(new[] { "TxnId=1", "TxnId=2" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE TxnDate LIKE '2024-01%'")));
			Assert.Equal(new[] { "TxnId=3" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE Balance >= 10 AND TxnDate = '2024-02-01'")));

			// Conditions on columns the rows hold that the request does not send: applied to the rows (TimeModified as a date).
			Assert.Equal(new[] { "TxnId=2" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE TimeModified > '2024-02-01' AND TimeModified <= '2024-05-01'")));
			Assert.Equal(new[] { "TxnId=1" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE RefNumber LIKE 'INV%' AND Entity = 'Ann'")));
			Assert.Equal(new[] { "TxnId=3" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE Type = 'CreditMemo'")));
			// A paid status, which the rows do not hold, is sent as its element.
			Assert.Equal(new[] { "TxnId=1", "TxnId=2", "TxnId=3" }, Rows(Run(access, "SELECT TxnId FROM Invoices WHERE PaidStatus = 0")));
			Assert.Contains("<PaidStatus>NotPaidOnly</PaidStatus><IncludeRetElement>", server.Requests[server.Requests.Count - 1].Body);
		}

		[Fact]
		public void ALineItemTableGivesARowPerLineAndATransactionQuerySendsItsDetailLevelPostingAndPaidStatus() {
			answer = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><InvoiceQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
				"<InvoiceRet><TxnID>1</TxnID><InvoiceLineRet><TxnLineID>L1</TxnLineID><Desc>Nuts</Desc><Amount>4.00</Amount></InvoiceLineRet><InvoiceLineRet><TxnLineID>L2</TxnLineID><Amount>6.50</Amount></InvoiceLineRet></InvoiceRet>" +
				"<InvoiceRet><TxnID>2</TxnID></InvoiceRet><InvoiceRet><TxnID>3</TxnID><InvoiceLineRet><TxnLineID>L3</TxnLineID><Desc>Bolts</Desc><Amount>9.00</Amount></InvoiceLineRet></InvoiceRet>" +
				"</InvoiceQueryRs></QBXMLMsgsRs></QBXML>";
			ReckonTable lines = new ReckonTable("InvoiceLineItems",
				new Dictionary<string, string> { { "entityname", "Invoice" }, { "objecttype", "LineItem" }, { "linekey", "InvoiceLineRet_TxnLineID" } },
				new[] { Column("Id", "TxnID"), Column("InvoiceLineRet_Desc", "InvoiceLineRet"), Column("InvoiceLineRet_Amount", "InvoiceLineRet", System.Data.DbType.Decimal) });
			ReckonTable transactions = new ReckonTable("Transactions",
				new Dictionary<string, string> { { "entityname", "Transaction" }, { "objecttype", "Transaction" }, { "querytype", "Transaction" } }, new[] { Column("Id", "TxnID") });
			IDataAccess access = DataAccessRegistry.U(new QbConnection(new Dictionary<string, string> { { "URL", server.BaseUrl } }, new[] { lines, transactions }), DataAccessOptions.None);

			Assert.Equal(new[] { "Id=1|L1 InvoiceLineRet_Desc=Nuts", "Id=1|L2 InvoiceLineRet_Desc=" }, Rows(Run(access, "SELECT Id, InvoiceLineRet_Desc FROM InvoiceLineItems LIMIT 2")));
			Assert.Contains("<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>", server.Requests[0].Body);
			Assert.Equal(new[] { "COUNT=2" }, Rows(Run(access, "SELECT COUNT(*) FROM InvoiceLineItems WHERE InvoiceLineRet_Amount > 5")));
			Assert.Equal(new[] { "Id=1|L2 InvoiceLineRet_Amount=6.50" }, Rows(Run(access, "SELECT Id, InvoiceLineRet_Amount FROM InvoiceLineItems WHERE Id = '1|L2'")));
			Assert.Contains("<InvoiceQueryRq><TxnID>1</TxnID><IncludeLineItems>true</IncludeLineItems>", server.Requests[2].Body);
			// A record's id alone names none of its lines.
			Assert.Empty(Rows(Run(access, "SELECT Id FROM InvoiceLineItems WHERE Id = '1'")));

			answer = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><TransactionQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\"/></QBXMLMsgsRs></QBXML>";
			Run(access, "SELECT Id FROM Transactions WHERE DetailLevel = 'SummaryOnly' AND PostingStatus = 'NonPosting' AND PaidStatus = 'Open'");
			Assert.Contains("<TransactionQueryRq><TransactionDetailLevelFilter>SummaryOnly</TransactionDetailLevelFilter><TransactionPostingStatusFilter>NonPosting</TransactionPostingStatusFilter><TransactionPaidStatusFilter>Open</TransactionPaidStatusFilter><IncludeRetElement>", server.Requests[server.Requests.Count - 1].Body);
		}

		[Fact]
		public void ALineWriteNamesEveryLineItsRecordKeepsAndADateGoesOutInQbXmlForm() {
			answer = "<?xml version=\"1.0\" ?><QBXML><QBXMLMsgsRs><InvoiceQueryRs requestID=\"1\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\">" +
				"<InvoiceRet><TxnID>1</TxnID><EditSequence>7</EditSequence><InvoiceLineRet><TxnLineID>L1</TxnLineID><Desc>Nuts</Desc></InvoiceLineRet><InvoiceLineRet><TxnLineID>L2</TxnLineID><Desc>Bolts</Desc></InvoiceLineRet></InvoiceRet>" +
				"</InvoiceQueryRs></QBXMLMsgsRs></QBXML>";
			ReckonTable lines = new ReckonTable("InvoiceLineItems",
				new Dictionary<string, string> { { "entityname", "Invoice" }, { "objecttype", "LineItem" }, { "linekey", "InvoiceLineRet_TxnLineID" } },
				new[] { Column("Id", "TxnID"), Column("TxnDate", "TxnDate", System.Data.DbType.Date), Column("InvoiceLineRet_Desc", "InvoiceLineRet") });
			IDataAccess access = DataAccessRegistry.U(new QbConnection(new Dictionary<string, string> { { "URL", server.BaseUrl } }, new[] { lines }), DataAccessOptions.None);
			QueryParameterCollection parameters = new QueryParameterCollection();
			parameters.Add(new QueryParameter("@d", new DateTime(2024, 5, 6)));

			access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE InvoiceLineItems SET InvoiceLineRet_Desc = 'Washers', TxnDate = @d WHERE Id = '1|L1'"), 1)), parameters, 0);
			Assert.Contains("<InvoiceMod><TxnID>1</TxnID><EditSequence>7</EditSequence><TxnDate>2024-05-06</TxnDate><InvoiceLineMod><TxnLineID>L1</TxnLineID><Desc>Washers</Desc></InvoiceLineMod><InvoiceLineMod><TxnLineID>L2</TxnLineID></InvoiceLineMod></InvoiceMod>", server.Requests[server.Requests.Count - 1].Body);
			// A deleted line is the one the Mod leaves out.
			Run(access, "DELETE FROM InvoiceLineItems WHERE Id = '1|L1'");
			Assert.Contains("<EditSequence>7</EditSequence><InvoiceLineMod><TxnLineID>L2</TxnLineID></InvoiceLineMod></InvoiceMod>", server.Requests[server.Requests.Count - 1].Body);
		}

		[Fact]
		public void AUrlAndACompanyFileTogetherAreRefusedBeforeAnyRequest() {
			QbException error = Assert.Throws<QbException>(() => Run(Access("CompanyFile", "company.qbw"), "SELECT Name FROM Customers"));

			Assert.StartsWith("You may specify only a URL or a company file.", error.Message);
			Assert.Empty(server.Requests);
		}

		[Fact]
		public void AnIdCriterionAsksForTheOneRecordByItsListId() {
			answer = Customers.Replace("<CustomerRet><ListID>80000002</ListID><Name>O'Neil</Name></CustomerRet>", "");

			List<string> rows = Rows(Run(Access(), "SELECT Name FROM Customers WHERE Id = '80000001'"));

			Assert.Equal(new[] { "Name=Ann" }, rows);
			Assert.Contains("<CustomerQueryRq><ListID>80000001</ListID><IncludeRetElement>Name</IncludeRetElement></CustomerQueryRq>", server.Requests[0].Body);
			Assert.Throws<QbException>(() => Run(Access(), "SELECT Name FROM Customers WHERE Id = '80000001' AND ActiveStatus = 'true'"));
			Assert.Single(server.Requests);
		}

		[Fact]
		public void ALikeOnTheNameBecomesANameFilterOfItsMatchTypeAndAnyOtherPatternIsAppliedToTheRows() {
			Run(Access(), "SELECT Name FROM Customers WHERE Name LIKE '%Neil'");

			Assert.Contains("<NameFilter><MatchCriterion>EndsWith</MatchCriterion><Name>Neil</Name></NameFilter>", server.Requests[0].Body);

			Assert.Equal(new[] { "Name=Ann" }, Rows(Run(Access(), "SELECT Name FROM Customers WHERE Name LIKE 'A_n'")));
			Assert.DoesNotContain("<FullName>", server.Requests[1].Body);
			Assert.Equal(new[] { "Name=O'Neil" }, Rows(Run(Access(), "SELECT Name FROM Customers WHERE Name LIKE 'O%l' AND ActiveStatus = 'false'")));
			Assert.Contains("<CustomerQueryRq><ActiveStatus>InactiveOnly</ActiveStatus></CustomerQueryRq>", server.Requests[2].Body);
			// An exact name with an active status, which a FullName query does not take, is a range of the one name.
			Run(Access(), "SELECT Name FROM Customers WHERE Name = 'Ann' AND ActiveStatus = 'true'");
			Assert.Contains("<ActiveStatus>ActiveOnly</ActiveStatus><NameRangeFilter><FromName>Ann</FromName><ToName>Ann</ToName></NameRangeFilter>", server.Requests[3].Body);
		}

		[Fact]
		public void ConnectDirectlyNeedsAnExplicitQbXmlVersion() {
			QbException error = Assert.Throws<QbException>(() => Run(Access("ConnectDirectly", "true", "QBXMLVersion", "QBDEFAULT"), "SELECT Name FROM Customers"));

			Assert.StartsWith("QBXMLVersion Property needs to be set to a value other than the default value (QBDEFAULT)", error.Message);
			Assert.Empty(server.Requests);
		}

		[Fact]
		public void AnUpdateNeedsTheIdOfItsRecord() {
			QbException error = Assert.Throws<QbException>(() => Run(Access(), "UPDATE Customers SET Name = 'Zed' WHERE Name = 'Ann'"));

			Assert.Equal("The Id must be specified to perform an update.", error.Message);
			Assert.Empty(server.Requests);
		}

		[Fact]
		public void AWriteChangesItsRecordOnlyWhereTheRecordMeetsItsWholeWhere() {
			answer = Customers.Replace("<CustomerRet><ListID>80000001</ListID><Name>Ann</Name><BillAddress><City>Perth</City></BillAddress></CustomerRet><CustomerRet><ListID>80000002</ListID><Name>O'Neil</Name></CustomerRet>",
				"<CustomerRet><ListID>1</ListID><EditSequence>5</EditSequence><Name>Ann</Name><IsActive>true</IsActive></CustomerRet>");
			IDataAccess access = Listed();

			Assert.Equal(0, Run(access, "UPDATE Customers SET Phone = '555-9' WHERE Id = '1' AND Name = 'Nobody'").GetRowsAffected());
			Assert.Equal(0, Run(access, "DELETE FROM Customers WHERE Id = '1' AND IsActive = false").GetRowsAffected());
			Assert.Equal("The Id must be specified to perform a delete.", Assert.Throws<QbException>(() => Run(access, "DELETE FROM Customers WHERE Id <> '1'")).Message);
			Assert.Equal(2, server.Requests.Count);
			Assert.All(server.Requests, r => Assert.Contains("<CustomerQueryRq><ListID>1</ListID></CustomerQueryRq>", r.Body));

			Assert.Equal(1, Run(access, "UPDATE Customers SET IsActive = 0 WHERE Id = '1' AND Name = 'Ann'").GetRowsAffected());
			Assert.Contains("<CustomerModRq><CustomerMod><ListID>1</ListID><EditSequence>5</EditSequence><IsActive>false</IsActive></CustomerMod></CustomerModRq>", server.Requests[server.Requests.Count - 1].Body);
		}

		[Fact]
		public void ADistinctListIsLimitedOnTheRowsAndIdsAndAbsentElementsAreReadAsValues() {
			answer = Customers.Replace("<Name>Ann</Name>", "<Name>Ann</Name><IsActive>true</IsActive><Phone>555-1</Phone>").Replace("<Name>O'Neil</Name>", "<Name>O'Neil</Name><IsActive>true</IsActive>")
				.Replace("</CustomerQueryRs>", "<CustomerRet><ListID>80000003</ListID><Name>Cid</Name><IsActive>false</IsActive></CustomerRet></CustomerQueryRs>");

			Assert.Equal(new[] { "IsActive=True", "IsActive=False" }, Rows(Run(Listed(), "SELECT DISTINCT IsActive FROM Customers LIMIT 2")));
			Assert.DoesNotContain("MaxReturned", server.Requests[0].Body);
			Assert.Equal(new[] { "Id=80000003" }, Rows(Run(Listed(), "SELECT Id FROM Customers WHERE Id IN ('80000001', '80000003') AND Phone IS NULL")));
			// A count of a column or of distinct values is counted on the rows, not the service's count of records.
			Assert.Equal(new[] { "n=1 COUNT=2" }, Rows(Run(Listed(), "SELECT COUNT(Phone) AS n, COUNT(DISTINCT IsActive) FROM Customers")));
		}

		[Fact]
		public void TheIndexFormatterReadsTheOneBasedEntryAndRefusesAnIndexOutsideTheItems() {
			Assert.Equal("Blue", new EvdeFen.Interop.Reckon._Index().GetValue(new[] { "1*Red+2*Blue" }, new[] { "2" }));

			Exception error = Assert.ThrowsAny<Exception>(() => new EvdeFen.Interop.Reckon._Index().GetValue(new[] { "1*Red+2*Blue" }, new[] { "3" }));
			Assert.Equal("Index was outside the bounds of the items attribute.", error.Message);
		}

		[Fact]
		public void SplitCountsANegativeIndexFromTheEnd() {
			Assert.Equal("c", new System.Data.CData.Reckon.FunctionSPLIT().Evaluate(null, new object[] { "a,b,c", ",", -1 }));
		}

		[Fact]
		public void StrRoundsItsLastDecimalAndCarriesAFractionRoundedUpToOneIntoTheWholePart() {
			Assert.Equal("2.15", new System.Data.CData.Reckon.FunctionSTR().Evaluate(null, new object[] { 2.15, 5, 2 }));
			Assert.Equal("1.00", new System.Data.CData.Reckon.FunctionSTR().Evaluate(null, new object[] { 0.999, 5, 2 }));
		}

		[Fact]
		public void UnicodeOfAnEmptyTextIsNull() {
			Assert.Null(new System.Data.CData.Reckon.FunctionUNICODE().Evaluate(null, new object[] { "" }));
		}
	}
}
