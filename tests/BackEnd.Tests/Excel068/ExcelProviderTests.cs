using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.CData.Excel;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using rxo240o;
using Xunit;

namespace BackEnd.Tests.Excel068 {
	/// <summary>
	/// The Excel provider (068) on workbooks the tests make. Its public factory (ExcelProviderFactory) hands out the
	/// connection whose Open runs the licence check, which refuses; behind it, SELECT, INSERT, UPDATE, DELETE, CREATE
	/// TABLE and DROP TABLE run through the provider's internal factory (InternalProviderFactory.y) and its public command and reader.
	/// Reading (StreamedWorkbookFile/SheetRowEnumerator on the first commit's StreamingWorkbookReader, WorksheetXmlReader and part readers, under SELECT): a cell comes back with the value
	/// kind its type and number format give, as Excel writes them. Writing (the first commit's ExcelWorkbook, ExcelWorksheet and WorkbookAdapter, called
	/// here directly) changes the cells, and a read sees changes held in memory before they are saved.
	/// </summary>
	public class ExcelProviderTests : IDisposable {
		private readonly string folder = Path.Combine(Path.GetTempPath(), "excel068-" + Guid.NewGuid().ToString("N"));

		public ExcelProviderTests() {
			Directory.CreateDirectory(folder);
		}

		public void Dispose() {
			Directory.Delete(folder, true);
		}

		[Fact]
		public void SelectInsertUpdateDeleteCreateAndDropRunThroughTheProvidersFactory() {
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"inlineStr\"><is><t>Age</t></is></c></row>" +
				"<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Cid</t></is></c><c r=\"B2\"><v>41</v></c></row>" +
				"<row r=\"3\"><c r=\"A3\" t=\"inlineStr\"><is><t>Ann</t></is></c><c r=\"B3\"><v>35</v></c></row>" +
				"<row r=\"4\"><c r=\"A4\" t=\"inlineStr\"><is><t>Bob</t></is></c><c r=\"B4\"><v>20</v></c></row>");
			DbProviderFactory factory = InternalProviderFactory.y;
			using (DbConnection connection = factory.CreateConnection()) {
				connection.ConnectionString = "Excel File=" + file;
				connection.Open();
				DbParameter age = factory.CreateParameter();
				age.ParameterName = "@age";
				age.Value = 30;
				Assert.Equal(new[] { "Ann 35", "Cid 41" }, Select(connection, "SELECT Name, Age FROM Data WHERE Age > @age ORDER BY Name", age));
				Assert.Equal(2, Execute(connection, "INSERT INTO Data (Name, Age) VALUES ('Dan', 52), ('Eve', 45)"));
				Assert.Equal(2, Execute(connection, "UPDATE Data SET Age = 30 WHERE Age < 40"));
				Assert.Equal(3, Execute(connection, "DELETE FROM Data WHERE Age > 40"));
				string bob = Select(connection, "SELECT RowId, Name FROM Data WHERE Name = 'Bob'")[0].Split(' ')[0];
				Assert.Equal(1, Execute(connection, "UPDATE Data SET Age = 31 WHERE RowId = " + bob));
				Assert.Equal(new[] { "Ann 30", "Bob 31" }, Select(connection, "SELECT Name, Age FROM Data ORDER BY Name"));
				Execute(connection, "CREATE TABLE Staff (Id INT, Name VARCHAR(20))");
				Assert.Empty(Select(connection, "SELECT Id, Name FROM Staff"));
				Execute(connection, "DROP TABLE Staff");
				Assert.ThrowsAny<Exception>(() => Select(connection, "SELECT Id FROM Staff"));
			}
			using (DbConnection connection = factory.CreateConnection()) {
				connection.ConnectionString = "Excel File=" + file;
				connection.Open();
				Assert.Equal(new[] { "Ann 30", "Bob 31" }, Select(connection, "SELECT Name, Age FROM Data ORDER BY Name"));
			}
		}

		[Fact]
		public void ThePublicFactorysConnectionIsRefusedByTheLicenceCheck() {
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c></row>");
			// As the back end loads a registered provider: DbProviderFactories reads the type's Instance field.
			DataRow registration = DbProviderFactories.GetFactoryClasses().NewRow();
			registration["AssemblyQualifiedName"] = typeof(ExcelProviderFactory).AssemblyQualifiedName;
			DbProviderFactory factory = DbProviderFactories.GetFactory(registration);
			using (DbConnection connection = factory.CreateConnection())
			using (DbCommand command = factory.CreateCommand()) {
				connection.ConnectionString = "Excel File=" + file + ";RTK=ABCDEF";
				command.Connection = connection;
				command.CommandText = "SELECT Name FROM Data";
				Exception error = Assert.Throws<LicenseException>(() => connection.Open());
				Assert.Contains("licence could not be validated", error.Message);
				Assert.Equal(ConnectionState.Closed, connection.State);
				Assert.Throws<InvalidOperationException>(() => command.ExecuteReader());
			}
		}

		[Fact]
		public void ThePublicCommandAndReaderRunOnTheInternalConnection() {
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"inlineStr\"><is><t>Age</t></is></c></row>" +
				"<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Ann</t></is></c><c r=\"B2\"><v>35</v></c></row>");
			using (DbConnection connection = InternalProviderFactory.y.CreateConnection()) {
				connection.ConnectionString = "Excel File=" + file;
				connection.Open();
				DbCommand insert = ExcelProviderFactory.Instance.CreateCommand();
				insert.Connection = connection;
				insert.CommandText = "INSERT INTO Data (Name, Age) VALUES (@name, 52)";
				DbParameter name = ExcelProviderFactory.Instance.CreateParameter();
				name.ParameterName = "@name";
				name.Value = "Dan";
				insert.Parameters.Add(name);
				Assert.Equal(1, insert.ExecuteNonQuery());
				DbCommand select = ExcelProviderFactory.Instance.CreateCommand();
				select.Connection = connection;
				select.CommandText = "SELECT Name, Age FROM Data ORDER BY Age DESC";
				using (DbDataReader reader = select.ExecuteReader()) {
					Assert.IsType<ExcelDataReader>(reader);
					Assert.True(reader.Read());
					Assert.Equal("Dan", reader.GetString(0));
					Assert.Equal(52.0, Convert.ToDouble(reader["Age"], CultureInfo.InvariantCulture));
					Assert.True(reader.Read());
					Assert.Equal("Ann", reader.GetString(reader.GetOrdinal("Name")));
					Assert.False(reader.Read());
				}
				select.CommandText = "SELECT Name FROM Staff";
				Assert.Equal("Sheet is invalid: Staff", Assert.ThrowsAny<Exception>(() => select.ExecuteReader()).Message);
			}
		}

		[Fact]
		public void StatementsTheCommandCannotRunAreRefusedWithAnError() {
			Workbook("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Name</t></is></c></row>");
			using (DbConnection connection = InternalProviderFactory.y.CreateConnection()) {
				connection.ConnectionString = "URI=" + folder;
				connection.Open();
				Assert.IsType<hU>(Record.Exception(() => Execute(connection, "UPDATE Data SET Name = 'x' WHERE")));
				Assert.Contains("not supported", Record.Exception(() => Execute(connection, "INSERT INTO Data VALUES ('Eve')")).Message);
			}
			using (DbConnection connection = InternalProviderFactory.y.CreateConnection()) {
				connection.ConnectionString = "URI=" + folder + ";AggregateFiles=true";
				connection.Open();
				Exception error = Assert.ThrowsAny<Exception>(() => Execute(connection, "INSERT INTO Data (Name) VALUES ('Eve')"));
				Assert.Contains("not permitted when AggregateFiles is set to true", error.Message);
			}
		}

		[Fact]
		public void WithoutATypeDetectionSchemeColumnsTakeTheirColumnFormatsAndAnInsertOfAnUnknownColumnIsRefused() {
			// The builder's default scheme (ColumnFormat): a column's type is the number format of its column style.
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Fruit</t></is></c><c r=\"B1\" t=\"inlineStr\"><is><t>Kilos</t></is></c>" +
				"<c r=\"C1\" t=\"inlineStr\"><is><t>Picked</t></is></c></row>" +
				"<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Apple</t></is></c><c r=\"B2\"><v>66.5</v></c><c r=\"C2\" s=\"1\"><v>43831</v></c></row>" +
				"<row r=\"3\"><c r=\"A3\" t=\"inlineStr\"><is><t>Pear</t></is></c><c r=\"B3\"><v>301</v></c><c r=\"C3\" s=\"1\"><v>43832</v></c></row>" +
				"<row r=\"4\"><c r=\"A4\" t=\"inlineStr\"><is><t>Plum</t></is></c><c r=\"B4\"><v>127.25</v></c><c r=\"C4\" s=\"1\"><v>43833</v></c></row>",
				"<cols><col min=\"2\" max=\"2\" style=\"3\"/><col min=\"3\" max=\"3\" style=\"1\"/></cols>");
			using (DbConnection connection = InternalProviderFactory.y.CreateConnection()) {
				connection.ConnectionString = "Excel File=" + file;
				connection.Open();
				Assert.Equal(new[] { "Plum 127.25", "Pear 301" }, Select(connection, "SELECT Fruit, Kilos FROM Data WHERE Kilos > 100 ORDER BY Kilos"));
				Assert.Equal(1, Execute(connection, "INSERT INTO Data (Fruit, Kilos, Picked) VALUES ('Fig', 12.5, '2021-03-04')"));
				string refused = Assert.ThrowsAny<Exception>(() => Execute(connection, "UPDATE Data SET Colour = 'red' WHERE Fruit = 'Fig'")).Message;
				Assert.Equal(refused, Assert.ThrowsAny<Exception>(() => Execute(connection, "INSERT INTO Data (Colour) VALUES ('red')")).Message);
			}
			SheetRowEnumerator rows = new StreamedWorkbookFile(file).YB("Data", new StreamingReaderOptions());
			try {
				rows.Ug();
				for (int i = 0; i < 5; i++) {
					Assert.True(rows.UU());
				}
				object[] fig = rows.UK();
				Assert.Equal("Fig", fig[1]);
				Assert.Equal(12.5, Assert.IsType<double>(fig[2]));
				Assert.Equal("2021-03-04", Convert.ToString(Assert.IsType<CellDate>(fig[3]), CultureInfo.InvariantCulture));
				Assert.False(rows.UU());
			}
			finally {
				rows.UR();
			}
		}

		private static int Execute(DbConnection connection, string sql) {
			using (DbCommand command = connection.CreateCommand()) {
				command.CommandText = sql;
				return command.ExecuteNonQuery();
			}
		}

		private static List<string> Select(DbConnection connection, string sql, params DbParameter[] parameters) {
			List<string> rows = new List<string>();
			using (DbCommand command = connection.CreateCommand()) {
				command.CommandText = sql;
				command.Parameters.AddRange(parameters);
				using (DbDataReader reader = command.ExecuteReader()) {
					while (reader.Read()) {
						rows.Add(reader[0] + " " + Convert.ToString(reader[1], CultureInfo.InvariantCulture));
					}
				}
			}
			return rows;
		}

		[Theory]
		[InlineData("t=\"s\"", "<v>1</v>", "Bob & Co", typeof(string))]
		[InlineData("t=\"inlineStr\"", "<is><t>Ann</t></is>", "Ann", typeof(string))]
		[InlineData("", "<v>42.5</v>", "42.5", typeof(double))]
		[InlineData("s=\"1\"", "<v>36526</v>", "2000-01-01", typeof(CellDate))]
		[InlineData("s=\"2\"", "<v>44000.5</v>", "2020-06-18 12:00:00", typeof(CellDateTime))]
		[InlineData("t=\"b\"", "<v>1</v>", "True", typeof(bool))]
		[InlineData("t=\"str\"", "<f>A1&amp;\"x\"</f><v>Annx</v>", "Annx", typeof(string))]
		public void ReadsACellWithTheKindOfItsTypeAndFormat(string attributes, string content, string expected, Type kind) {
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Ann</t></is></c></row>" +
				"<row r=\"3\"><c r=\"B3\" " + attributes + ">" + content + "</c></row>");
			SheetRowEnumerator rows = new StreamedWorkbookFile(file).YB("Data", new StreamingReaderOptions());
			try {
				rows.Ug();
				Assert.True(rows.UU());
				Assert.Equal(new object[] { 1, "Ann" }, rows.UK());
				// The missing row 2 comes as an empty row, so row numbers (the row ids) stay the sheet's.
				Assert.True(rows.UU());
				Assert.True(rows.UW());
				Assert.Equal(2, rows.UK()[0]);
				Assert.True(rows.UU());
				object[] values = rows.UK();
				Assert.Equal(3, values[0]);
				Assert.IsType(kind, values[2]);
				Assert.Equal(expected, Convert.ToString(values[2], CultureInfo.InvariantCulture));
				Assert.False(rows.UU());
			}
			finally {
				rows.UR();
			}
		}

		[Fact]
		public void WithOleDbCompatibilityACellEndingInACarriageReturnIsReadWhole() {
			// OLE DB compatibility (X) normalizes line ends; a carriage return not followed by a line feed stays in the text.
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Ann</t></is></c></row>" +
				"<row r=\"2\"><c r=\"A2\" t=\"inlineStr\"><is><t>Top floor\r</t></is></c><c r=\"B2\"><v>7</v></c></row>");
			StreamingReaderOptions options = new StreamingReaderOptions();
			options.X = true;
			SheetRowEnumerator rows = new StreamedWorkbookFile(file).YB("Data", options);
			try {
				rows.Ug();
				Assert.True(rows.UU());
				Assert.Equal(new object[] { 1, "Ann" }, rows.UK());
				Assert.True(rows.UU());
				object[] values = rows.UK();
				Assert.Equal("Top floor\r", values[1]);
				Assert.Equal(7.0, values[2]);
				Assert.False(rows.UU());
			}
			finally {
				rows.UR();
			}
		}

		[Fact]
		public void WritesAreReadBackBeforeAndAfterTheWorkbookIsSaved() {
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"inlineStr\"><is><t>Born</t></is></c></row>" +
				"<row r=\"2\"><c r=\"A2\" t=\"s\"><v>1</v></c><c r=\"B2\" s=\"1\"><v>36526</v></c></row>" +
				"<row r=\"3\"><c r=\"A3\" t=\"inlineStr\"><is><t>Cid</t></is></c><c r=\"B3\" s=\"1\"><v>36527</v></c></row>");
			WorkbookOptions options = new WorkbookOptions();
			options.S = file;
			options.o = "vertical";
			options.U = true;
			options.drw = new Jfg<string, bool>();
			options.N = new Jfg<string, string>();
			ExcelWorkbook workbook = new ExcelWorkbook(options, false);
			workbook.X();
			CellReaderBase cells = workbook.a("Data").a();
			// Row 2 (0-based 1) gets a new name and a date given as text; row 3 is deleted; a row is added.
			cells.Rh(1);
			cells.RS(0);
			cells.Rf("string");
			cells.RC("Bea");
			cells.RS(1);
			cells.Rf("datetime");
			cells.RC("2001-02-03");
			cells.YW(2, 1);
			cells.Rh(2);
			cells.RS(0);
			cells.Rf("string");
			cells.RC("Dan");
			// Changes held in memory until the workbook is closed are what a read of the same file sees; closing
			// saves them.
			workbook.F(true);
			Assert.Equal(new[] { "1 Name Born", "2 Bea 2001-02-03", "3 Dan " }, Rows(file));
			workbook.d();
			Assert.Equal(new[] { "1 Name Born", "2 Bea 2001-02-03", "3 Dan " }, Rows(file));
		}

		/// <summary>The rows of sheet "Data" as "row value value ...", read as SELECT reads them.</summary>
		private static List<string> Rows(string file) {
			List<string> rows = new List<string>();
			SheetRowEnumerator reader = new StreamedWorkbookFile(file).YB("Data", new StreamingReaderOptions());
			try {
				reader.Ug();
				while (reader.UU()) {
					rows.Add(string.Join(" ", Array.ConvertAll(reader.UK(), value => Convert.ToString(value, CultureInfo.InvariantCulture))));
				}
			}
			finally {
				reader.UR();
			}
			return rows;
		}

		[Fact]
		public void AFontOfTheDefaultCharsetTakesTheDocumentCodePageForItsName() {
			RtfBuilder rtf = new RtfBuilder(1252);
			rtf.d("Euro\u20ac", -1);
			Assert.Contains("Euro\\'80;", rtf.j());
		}

		[Fact]
		public void ADefinedNameGivesItsSheetsPartAndAConstantNameGivesNone() {
			string file = Workbook("<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c></row>", "",
				"<definedNames><definedName name=\"Rate\">0.05</definedName><definedName name=\"Area\">'Data'!$A$1:$B$3</definedName></definedNames>");
			StreamingWorkbookReader reader = new StreamingWorkbookReader(file, new StreamingReaderOptions());
			try {
				WorkbookPartReader workbook = reader.y().H;
				Assert.Null(workbook.w("Rate", true));
				Assert.Equal("rId1", workbook.w("Area", true));
			}
			finally {
				reader.c();
			}
		}

		[Fact]
		public void AnExclusiveCanonicalizationScopePairsEachPrefixWithItsOwnUri() {
			hPY element = new hPY();
			element.c("xmlns:a", "urn:same");
			element.c("xmlns:b", "urn:same");
			element.c("xmlns:c", "urn:other");
			hPe scope = new hPe();
			scope.m(element);
			TextBuffer uri = new TextBuffer();
			Assert.True(scope.r("xmlns:b", uri));
			Assert.Equal("urn:same", uri.m());
			Assert.True(scope.r("xmlns:c", uri));
			Assert.Equal("urn:other", uri.m());
		}

		/// <summary>A workbook whose sheet "Data" holds the rows given, with shared strings and date styles as Excel writes them.</summary>
		private string Workbook(string rows, string columns = "", string names = "") {
			string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".xlsx");
			const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
			const string Relations = "http://schemas.openxmlformats.org/package/2006/relationships";
			const string Type = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
			using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create)) {
				Entry(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/></Types>");
				Entry(zip, "_rels/.rels", "<Relationships xmlns=\"" + Relations + "\"><Relationship Id=\"rId1\" Type=\"" + Type + "officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
				Entry(zip, "xl/workbook.xml", "<workbook xmlns=\"" + Main + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Data\" sheetId=\"1\" r:id=\"rId1\"/></sheets>" + names + "</workbook>");
				Entry(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + Relations + "\"><Relationship Id=\"rId1\" Type=\"" + Type + "worksheet\" Target=\"worksheets/sheet1.xml\"/>" +
					"<Relationship Id=\"rId2\" Type=\"" + Type + "sharedStrings\" Target=\"sharedStrings.xml\"/><Relationship Id=\"rId3\" Type=\"" + Type + "styles\" Target=\"styles.xml\"/></Relationships>");
				Entry(zip, "xl/sharedStrings.xml", "<sst xmlns=\"" + Main + "\"><si><t>Name</t></si><si><r><t>Bob</t></r><r><rPr><b/></rPr><t xml:space=\"preserve\"> &amp; Co</t></r></si></sst>");
				Entry(zip, "xl/styles.xml", "<styleSheet xmlns=\"" + Main + "\"><numFmts count=\"1\"><numFmt numFmtId=\"164\" formatCode=\"yyyy\\-mm\\-dd\\ hh:mm\"/></numFmts>" +
					"<cellXfs count=\"4\"><xf numFmtId=\"0\"/><xf numFmtId=\"14\" applyNumberFormat=\"1\"/><xf numFmtId=\"164\" applyNumberFormat=\"1\"/><xf numFmtId=\"2\" applyNumberFormat=\"1\"/></cellXfs></styleSheet>");
				Entry(zip, "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + Main + "\">" + columns + "<sheetData>" + rows + "</sheetData></worksheet>");
			}
			return path;
		}

		private static void Entry(ZipArchive zip, string name, string text) {
			using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) {
				writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + text);
			}
		}
	}
}
