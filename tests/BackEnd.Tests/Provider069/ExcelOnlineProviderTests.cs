using System;
using System.Collections.Generic;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using fx220L;
using Xunit;

namespace BackEnd.Tests.Provider069 {
	using ConnectionProperties = EvdeFen.Sql.ConnectionProperties;

	/// <summary>
	/// The Excel Online provider (069) against a local listener that answers as Microsoft Graph would, from the data
	/// below. The tests start behind the licence check (ExcelOnlineConnection.ValidateMode): on the internal driver
	/// session (MConnection) and its data-access chain; the Graph base address (XAZ.A) points at the listener.
	/// </summary>
	public class ExcelOnlineProviderTests : IDisposable {
		private const string Sheet = "/v1.0/me/drive/items/w1/workbook/worksheets/s1";
		private readonly Dictionary<string, string> answers = new Dictionary<string, string> {
			["GET /v1.0/me/drive"] = "{\"id\":\"d1\",\"name\":\"OneDrive\"}",
			["GET /v1.0/me/drive/root/search(q='.xls')"] = "{\"value\":[{\"id\":\"w1\",\"name\":\"Book.xlsx\",\"file\":{\"mimeType\":\"application/xlsx\"}}]}",
			["GET /v1.0/me/drive/items/w1/workbook/worksheets"] = "{\"value\":[{\"id\":\"s1\",\"name\":\"Sheet1\"}]}",
			["GET " + Sheet + "/usedRange/address"] = "{\"value\":\"Sheet1!A1:B3\"}",
			["GET " + Sheet + "/Range(address='A1:B100')"] = "{\"columnCount\":2,\"rowCount\":3,\"rowIndex\":0,"
				+ "\"text\":[[\"Name\",\"Qty\"],[\"Apple\",\"3\"],[\"Pear\",\"5\"]],"
				+ "\"numberFormat\":[[\"General\",\"General\"],[\"General\",\"General\"],[\"General\",\"General\"]],"
				+ "\"valueTypes\":[[\"String\",\"String\"],[\"String\",\"Double\"],[\"String\",\"Double\"]],"
				+ "\"formulas\":[[\"Name\",\"Qty\"],[\"Apple\",3],[\"Pear\",5]]}",
			["GET " + Sheet + "/Range(address='a2:b3')"] = "{\"values\":[[\"Apple\",3],[\"Pear\",5]]}",
		};
		private readonly LocalHttpServer server;

		public ExcelOnlineProviderTests() {
			server = new LocalHttpServer(r => answers.TryGetValue(r.Method + " " + r.PathAndQuery, out string body)
				? new LocalHttpServer.Reply { Body = body, ContentType = "application/json" }
				: new LocalHttpServer.Reply { Status = 404, Body = "{\"error\":{\"code\":\"itemNotFound\",\"message\":\"Not found: " + r.PathAndQuery + "\"}}" });
			XAZ.A = server.BaseUrl + "v1.0/";
		}

		public void Dispose() {
			server.Dispose();
		}

		private static MConnection Open(string token = "tok") {
			MConnection connection = new MConnection("ExcelOnline");
			ConnectionProperties properties = new ConnectionProperties();
			properties.Set("oauthaccesstoken", token);
			properties.Set("header", "True");
			properties.Set("typedetectionscheme", "ColumnFormat");
			properties.Set("valueinputoption", "UserEntered");
			connection.Configure(properties);
			connection.Open();
			return connection;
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

		[Fact]
		public void ASelectReadsTheSheetsCellsAsRowsWithTheirRowNumbersAsId() {
			IResultSet rows = Open().ExecuteQuery("SELECT Id, Name, Qty FROM Book_Sheet1 WHERE Qty > 4", null, 0);
			Assert.Equal(new[] { "3 Pear 5" }, Read(rows));
			Assert.Contains(server.Requests, r => r.Headers["Authorization"] == "Bearer tok");
		}

		[Fact]
		public void TheSchemaReadersListTheSheetsAsTablesAndTheHeaderCellsAsColumns() {
			MConnection connection = Open();
			Assert.Equal("Book_Sheet1", Assert.Single(connection.GetTables(null, null, null)).GetTableName());
			List<string> columns = new List<string>();
			foreach (ColumnInfo column in connection.GetColumns(null, null, "Book_Sheet1")) {
				columns.Add(column.GetColumnName() + ":" + column.GetDataTypeName());
			}
			Assert.Equal(new[] { "Id:Int32", "Name:String", "Qty:Decimal" }, columns);
		}

		[Fact]
		public void TwoDrivesOfOneNameAreListedAsTwoSchemas() {
			answers["GET /v1.0/sites/contoso.sharepoint.com/drives"] = "{\"value\":[{\"id\":\"d1\",\"name\":\"Documents\"},{\"id\":\"d2\",\"name\":\"Documents\"}]}";
			MConnection connection = Open();
			connection.SetConnectionProperty("SharepointURL", "https://contoso.sharepoint.com");
			List<string> names = new List<string>();
			foreach (SchemaInfo schema in connection.GetSchemas(null)) {
				names.Add(schema.GetSchemaName());
			}
			Assert.Equal(new[] { "Documents", "Documents_1", "ExcelOnline" }, names);
		}

		[Fact]
		public void AnUnknownTableIsAnError() {
			Exception error = Assert.ThrowsAny<Exception>(() => Open().ExecuteQuery("SELECT * FROM Book_Pears", null, 0));
			Assert.Contains("Book_Pears", error.Message);
		}

		[Fact]
		public void ADeleteWithoutAnIdIsRefusedBeforeItsRequest() {
			Exception error = Assert.ThrowsAny<Exception>(() => Open().ExecuteQuery("DELETE FROM Book_Sheet1 WHERE Name = 'Apple'", null, 0));
			Assert.Contains("[id] column is required", error.Message);
			Assert.DoesNotContain(server.Requests, r => r.Method == "POST");
		}

		[Fact]
		public void AnInsertAndADeleteSendTheRowsRangeOverTheSheetsColumns() {
			answers["GET " + Sheet + "/usedRange/address"] = "{\"value\":\"Sheet1!A1:C4\"}";
			answers["GET " + Sheet + "/Range(address='A1:C100')"] = "{\"columnCount\":3,\"rowCount\":4,\"rowIndex\":0,"
				+ "\"text\":[[\"Name\",\"Qty\",\"Note\"],[\"Apple\",\"3\",\"a\"],[\"Pear\",\"5\",\"b\"],[\"Fig\",\"7\",\"c\"]],"
				+ "\"numberFormat\":[[\"General\",\"General\",\"General\"],[\"General\",\"General\",\"General\"],[\"General\",\"General\",\"General\"],[\"General\",\"General\",\"General\"]],"
				+ "\"valueTypes\":[[\"String\",\"String\",\"String\"],[\"String\",\"Double\",\"String\"],[\"String\",\"Double\",\"String\"],[\"String\",\"Double\",\"String\"]],"
				+ "\"formulas\":[[\"Name\",\"Qty\",\"Note\"],[\"Apple\",3,\"a\"],[\"Pear\",5,\"b\"],[\"Fig\",7,\"c\"]]}";
			answers["PATCH " + Sheet + "/Range(address='A5:C5')"] = "{\"rowIndex\":4,\"values\":[[\"Plum\",9,\"d\"]]}";
			answers["GET " + Sheet + "/Range(address='a2:c4')"] = "{\"values\":[[\"Apple\",3,\"a\"],[\"Pear\",5,\"b\"],[\"Fig\",7,\"c\"]]}";
			answers["POST " + Sheet + "/Range(address='A3:C3')/delete?shift=up"] = "";
			MConnection connection = Open();
			IResultSet inserted = connection.ExecuteQuery("INSERT INTO Book_Sheet1 (Name, Qty, Note) VALUES ('Plum', 9, 'd')", null, 0);
			Exception unknown = Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("INSERT INTO Book_Sheet1 (Name, Colour) VALUES ('Kiwi', 'green')", null, 0));
			IResultSet deleted = connection.ExecuteQuery("DELETE FROM Book_Sheet1 WHERE Id = 3", null, 0);
			string sent = string.Join("\n", server.Requests.ConvertAll(r => r.Method + " " + r.PathAndQuery + " " + r.Body));
			Assert.True(server.Requests.Exists(r => r.Method == "PATCH" && r.PathAndQuery == Sheet + "/Range(address='A5:C5')" && r.Body == "{\"values\":[[\"Plum\",\"9\",\"d\"]]}"), sent);
			Assert.True(server.Requests.Exists(r => r.Method == "POST" && r.PathAndQuery == Sheet + "/Range(address='A3:C3')/delete?shift=up"), sent);
			Assert.Equal(1, inserted.GetRowsAffected());
			Assert.True(inserted.Next());
			Assert.Equal(5, inserted.GetValue(0));
			Assert.Contains("COLOUR", unknown.Message.ToUpperInvariant());
			Assert.Single(server.Requests, r => r.Method == "PATCH");
			Assert.Equal(1, deleted.GetRowsAffected());
		}

		[Fact]
		public void ADeleteWhoseWhereNamesNoRowOfTheSheetSendsNothing() {
			answers["GET " + Sheet + "/usedRange/address"] = "{\"value\":\"Sheet1!A1:B4\"}";
			answers["GET " + Sheet + "/Range(address='a2:b4')"] = "{\"values\":[[\"Apple\",3],[\"\",\"\"],[\"Pear\",5]]}";
			MConnection connection = Open();
			foreach (string where in new[] { "Id = 1", "Id = 3", "Id = 9", "Id = 2 AND Name = 'Pear'", "Id = 2 AND Id = 4" }) {
				Assert.Equal(0, connection.ExecuteQuery("DELETE FROM Book_Sheet1 WHERE " + where, null, 0).GetRowsAffected());
			}
			Assert.DoesNotContain(server.Requests, r => r.Method == "POST");
		}

		[Fact]
		public void ASelectReadsEveryPageOnceAndAppliesItsWhereOrderCountAndLimitToTypedRows() {
			answers["GET " + Sheet + "/usedRange/address"] = "{\"value\":\"Sheet1!A1:D6\"}";
			answers["GET " + Sheet + "/Range(address='A1:D4')"] = answers["GET " + Sheet + "/Range(address='A1:D100')"] = "{\"columnCount\":4,\"rowCount\":2,\"rowIndex\":0,"
				+ "\"text\":[[\"Name\",\"Age\",\"Born\",\"Active\"],[\"Ann\",\"30\",\"2023-03-15\",\"TRUE\"]],"
				+ "\"numberFormat\":[[\"General\",\"General\",\"General\",\"General\"],[\"General\",\"General\",\"yyyy-mm-dd\",\"General\"]],"
				+ "\"valueTypes\":[[\"String\",\"String\",\"String\",\"String\"],[\"String\",\"Double\",\"Double\",\"Boolean\"]],"
				+ "\"formulas\":[[\"Name\",\"Age\",\"Born\",\"Active\"],[\"Ann\",30,45000,true]]}";
			List<string> sheet = new List<string> { "[\"Ann\",30,45000,true]", "[\"Bob\",25,45001,false]", "[\"Cy\",41,45002,true]", "[\"Di\",25,45003,false]", "[\"Ed\",35,45004,true]" };
			for (int first = 2; first <= 6; first++) {
				for (int last = first; last <= 6; last++) {
					answers["GET " + Sheet + "/Range(address='a" + first + ":d" + last + "')"] = "{\"values\":[" + string.Join(",", sheet.GetRange(first - 2, last - first + 1)) + "]}";
				}
			}
			MConnection connection = Open();
			connection.SetConnectionProperty("PageSize", "2");
			Assert.Equal(new[] { "2 Ann", "3 Bob", "4 Cy", "5 Di", "6 Ed" }, Read(connection.ExecuteQuery("SELECT Id, Name FROM Book_Sheet1", null, 0)));
			Assert.Equal(new[] { "a2:d3", "a4:d5", "a6:d6" }, server.Requests.FindAll(r => r.PathAndQuery.Contains("='a")).ConvertAll(r => r.PathAndQuery.Split('\'')[1]));
			Assert.Equal(new[] { "Cy 41", "Ed 35", "Ann 30", "Bob 25", "Di 25" }, Read(connection.ExecuteQuery("SELECT Name, Age FROM Book_Sheet1 ORDER BY Age DESC, Name", null, 0)));
			Assert.Equal(new[] { "Bob", "Di" }, Read(connection.ExecuteQuery("SELECT Name AS n FROM Book_Sheet1 WHERE Active = false AND Born >= '2023-03-16' ORDER BY 1", null, 0)));
			Assert.Equal(new[] { "5", "3" }, new[] { Read(connection.ExecuteQuery("SELECT COUNT(*) FROM Book_Sheet1", null, 0))[0], Read(connection.ExecuteQuery("SELECT COUNT(*) FROM Book_Sheet1 WHERE Name LIKE '%n%' OR Age IN (41, 35)", null, 0))[0] });
			Assert.Equal(new[] { "Ann", "Bob" }, Read(connection.ExecuteQuery("SELECT Name FROM Book_Sheet1 LIMIT 2", null, 0)));
			Assert.Equal(new[] { "Cy", "Di" }, Read(connection.ExecuteQuery("SELECT Name FROM Book_Sheet1 LIMIT 2 OFFSET 2", null, 0)));
			IResultSet typed = connection.ExecuteQuery("SELECT * FROM Book_Sheet1 WHERE Id = 3", null, 0);
			Assert.True(typed.Next());
			Assert.Equal(new object[] { 3, "Bob", 25m, new DateTime(2023, 3, 16), false }, new[] { typed.GetValue(0), typed.GetValue(1), typed.GetValue(2), typed.GetValue(3), typed.GetValue(4) });
			Assert.Equal(new[] { "2 Ann", "3 Bob", "4 Cy" }, Read(connection.ExecuteQuery("SELECT Id, Name FROM [Book_Sheet1#A1:D4]", null, 0)));
			Exception error = Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("SELECT Name FROM Book_Sheet1 WHERE Nickname = 'x'", null, 0));
			Assert.Contains("Nickname", error.Message);
		}

		[Fact]
		public void ADateCellWithATimeOfDayIsADateAndTimesSortAsTimes() {
			answers["GET " + Sheet + "/Range(address='A1:B100')"] = "{\"columnCount\":2,\"rowCount\":3,\"rowIndex\":0,"
				+ "\"text\":[[\"Day\",\"At\"],[\"3/15/2023\",\"12:00\"],[\"3/16/2023\",\"09:30\"]],"
				+ "\"numberFormat\":[[\"General\",\"General\"],[\"m/d/yyyy\",\"hh:mm\"],[\"m/d/yyyy\",\"hh:mm\"]],"
				+ "\"valueTypes\":[[\"String\",\"String\"],[\"Double\",\"Double\"],[\"Double\",\"Double\"]],"
				+ "\"formulas\":[[\"Day\",\"At\"],[45000.75,0.5],[45001,0.3958333333333333]]}";
			answers["GET " + Sheet + "/Range(address='a2:b3')"] = "{\"values\":[[45000.75,0.5],[45001,0.3958333333333333]]}";
			IResultSet rows = Open().ExecuteQuery("SELECT Day, At FROM Book_Sheet1 WHERE Day = '2023-03-15' OR Day = '2023-03-16' ORDER BY At", null, 0);
			Assert.True(rows.Next());
			Assert.Equal(new object[] { new DateTime(2023, 3, 16), "09:30:00.000" }, new[] { rows.GetValue(0), rows.GetValue(1) });
			Assert.True(rows.Next());
			Assert.Equal(new object[] { new DateTime(2023, 3, 15), "12:00:00.000" }, new[] { rows.GetValue(0), rows.GetValue(1) });
		}

		[Fact]
		public void ARangeNotStartingAtColumnAIsReadFromItsFirstColumnAlsoAsADefinedTable() {
			answers["GET " + Sheet + "/usedRange/address"] = "{\"value\":\"Sheet1!A1:C4\"}";
			answers["GET " + Sheet + "/Range(address='B1:C4')"] = "{\"columnCount\":2,\"rowCount\":4,\"rowIndex\":0,"
				+ "\"text\":[[\"Name\",\"Qty\"],[\"Apple\",\"3\"],[\"Pear\",\"50\"],[\"Fig\",\"7\"]],"
				+ "\"numberFormat\":[[\"General\",\"General\"],[\"General\",\"General\"],[\"General\",\"General\"],[\"General\",\"General\"]],"
				+ "\"valueTypes\":[[\"String\",\"String\"],[\"String\",\"Double\"],[\"String\",\"Double\"],[\"String\",\"Double\"]],"
				+ "\"formulas\":[[\"Name\",\"Qty\"],[\"Apple\",3],[\"Pear\",50],[\"Fig\",7]]}";
			answers["GET " + Sheet + "/Range(address='b2:c4')"] = "{\"values\":[[\"Apple\",3],[\"Pear\",50],[\"Fig\",7]]}";
			MConnection connection = Open();
			Assert.Equal(new[] { "2 Apple 3", "4 Fig 7" }, Read(connection.ExecuteQuery("SELECT Id, Name, Qty FROM [Book_Sheet1#B1:C4] WHERE Qty < 50", null, 0)));
			connection.SetConnectionProperty("DefineTables", "Early=Book_Sheet1!B1:C4");
			Assert.Equal(new[] { "2 Apple 3", "4 Fig 7" }, Read(connection.ExecuteQuery("SELECT Id, Name, Qty FROM Early WHERE Qty < 50", null, 0)));
		}

		[Fact]
		public void ADefinedTableAndItsSourceMayBeBracketedWhereTheSheetNameHasASpace() {
			answers["GET /v1.0/me/drive/items/w1/workbook/worksheets"] = "{\"value\":[{\"id\":\"s1\",\"name\":\"Harbour Ledger\"}]}";
			answers["GET " + Sheet + "/usedRange/address"] = "{\"value\":\"'Harbour Ledger'!A1:C3\"}";
			answers["GET " + Sheet + "/Range(address='B1:C3')"] = "{\"columnCount\":2,\"rowCount\":3,\"rowIndex\":0,"
				+ "\"text\":[[\"Name\",\"Qty\"],[\"Apple\",\"3\"],[\"Pear\",\"50\"]],"
				+ "\"numberFormat\":[[\"General\",\"General\"],[\"General\",\"General\"],[\"General\",\"General\"]],"
				+ "\"valueTypes\":[[\"String\",\"String\"],[\"String\",\"Double\"],[\"String\",\"Double\"]],"
				+ "\"formulas\":[[\"Name\",\"Qty\"],[\"Apple\",3],[\"Pear\",50]]}";
			answers["GET " + Sheet + "/Range(address='b2:c3')"] = "{\"values\":[[\"Apple\",3],[\"Pear\",50]]}";
			MConnection connection = Open();
			connection.SetConnectionProperty("DefineTables", "[Early Ledger]=[Book_Harbour Ledger]!B1:C3");
			Assert.Equal(new[] { "3 Pear 50" }, Read(connection.ExecuteQuery("SELECT Id, Name, Qty FROM [Early Ledger] WHERE Qty > 5", null, 0)));
		}

		[Fact]
		public void WithoutAHeaderRowATextCellsColumnIsAStringColumn() {
			answers["GET " + Sheet + "/Range(address='A1:B1')"] = "{\"columnCount\":2,\"rowCount\":1,\"rowIndex\":0,\"text\":[[\"Apple\",\"3.50\"]],"
				+ "\"numberFormat\":[[\"@\",\"0.00\"]],\"valueTypes\":[[\"String\",\"Double\"]],\"formulas\":[[\"Apple\",3.5]]}";
			MConnection connection = Open();
			connection.SetConnectionProperty("Header", "False");
			List<string> columns = new List<string>();
			foreach (ColumnInfo column in connection.GetColumns(null, null, "Book_Sheet1")) {
				columns.Add(column.GetColumnName() + ":" + column.GetDataTypeName() + ":" + column.GetExtraInfo("other:CalculatedDataType"));
			}
			Assert.Equal(new[] { "Id:Int32:", "A:String:string", "B:Decimal:decimal" }, columns);
		}

		[Fact]
		public void ARowRangeSpansTheLastColumnOfItsWidestRow() {
			AZs<int, WorksheetOperationBase.SheetRow> rows = new AZs<int, WorksheetOperationBase.SheetRow>();
			foreach (int[] row in new[] { new[] { 2, 1 }, new[] { 3, 2 }, new[] { 4, 0 } }) {
				pET<WorksheetOperationBase.SheetCell> cells = new pET<WorksheetOperationBase.SheetCell>();
				for (int column = 0; column <= row[1]; column++) {
					cells.Add(new WorksheetOperationBase.SheetCell(column, "x", null));
				}
				rows.qI(row[0], new WorksheetOperationBase.SheetRow(row[0], cells));
			}
			Assert.Equal("A2:C4", new WorksheetOperationBase.RowRange(rows).p().K());
		}

		[Fact]
		public void WithoutAnAccessTokenNoRequestIsSent() {
			Exception error = Assert.ThrowsAny<Exception>(() => Open("").GetTables(null, null, null));
			Assert.Contains("OAuthAccessToken", error.Message);
			Assert.Empty(server.Requests);
		}
	}
}
