using System;
using System.Collections.Generic;
using System.Linq;
using App.Caching;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider101
{
	public class XeroRequestExecutorTests
	{
		private const string Tenant = "2b1c9e4a-5d7f-4c3b-9a8e-0f1d2c3b4a5e";

		private const string Contacts = "<Response><Contacts>"
			+ "<Contact><ContactID>c-1</ContactID><Name>Bob</Name><EmailAddress>bob@example.com</EmailAddress></Contact>"
			+ "<Contact><ContactID>c-2</ContactID><Name>Bob</Name></Contact></Contacts></Response>";

		private static ColumnInfo Column(string name, bool key, params string[] extra)
		{
			return new ColumnInfo(0, null, null, null, name, 16, 255, 0, 0, false, false, false, true, false, key, false, null, null, extra.ToList());
		}

		private static XeroConnection Connect(LocalXeroService service)
		{
			KeyValueMap<string, string> contacts = new KeyValueMap<string, string>();
			contacts.Put("Resource", "Contacts");
			contacts.Put("RepeatElement", "/Response/Contacts/Contact");
			contacts.Put("SupportsWhere", "true");
			KeyValueMap<string, string> invoices = new KeyValueMap<string, string>();
			invoices.Put("Resource", "Invoices");
			invoices.Put("RepeatElement", "/Response/Invoices/Invoice");
			invoices.Put("SubRepeatElement", "/Response/Invoices/Invoice/LineItems/LineItem");
			XeroConnection connection = new XeroConnection(new[] {
				new XeroView("Contacts", RequestBase.Oy.Accounting, contacts, new[] {
					Column("ContactID", true, "other:xeroId", "true"), Column("Name", false, "Required", "true"), Column("EmailAddress", false) }),
				new XeroView("Invoices", RequestBase.Oy.Accounting, invoices, new[] {
					Column("Id", true), Column("InvoiceID", false, "other:xeroId", "true"), Column("LineItem_Description", false, "other:xPath", "/Response/Invoices/Invoice/LineItems/LineItem/Description") })
			});
			connection.SetConnectionProperty("URL", service.Url);
			return connection;
		}

		private static List<string[]> Run(XeroConnection connection, string sql, out int affected)
		{
			IResultSet rs = connection.IZ().LX(connection, 1, sql).PX(connection.Timeout);
			List<string[]> rows = new List<string[]>();
			while (rs.Next())
			{
				rows.Add(Enumerable.Range(0, rs.GetColumnCount()).Select(i => (string) rs.GetValue(i)).ToArray());
			}
			affected = rs.GetRowsAffected();
			return rows;
		}

		[Fact]
		public void SelectSendsTheFilterAndTenantAndReadsTheRows()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, Contacts)))
			{
				XeroConnection connection = Connect(service);
				Assert.Equal(new[] { "Contacts", "Invoices" }, connection.GetTables(null, null, null).Select(t => t.GetTableName()));
				Assert.Equal("EmailAddress", connection.GetColumns(null, null, "contacts")[2].GetColumnName());

				int affected;
				List<string[]> rows = Run(connection, "SELECT * FROM Contacts WHERE Name = 'Bob' AND TenantId = '" + Tenant + "'", out affected);

				Assert.Equal(new[] { "GET", "/api.xro/2.0/Contacts?where=Name==\"Bob\"", Tenant, "" }, service.Requests.Single());
				Assert.Equal(new[] { "c-1", "Bob", "bob@example.com" }, rows[0]);
				Assert.Equal(new[] { "c-2", "Bob", null }, rows[1]);
			}
		}

		[Fact]
		public void ConditionsAndColumnsTheServiceDoesNotTakeApplyToEveryPage()
		{
			// 102 items: the service answers 100 on the first page and the last 2 on page 2.
			Func<int, int, string> items = (from, to) => "<Response><Items>" + string.Concat(Enumerable.Range(from, to - from + 1).Select(i =>
				"<Item><ItemID>i-" + i + "</ItemID><Code>C" + i.ToString("000") + "</Code><Name>" + (i % 3 == 0 ? "Hex bolt " : "Nut ") + i + "</Name></Item>")) + "</Items></Response>";
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, target.EndsWith("page=2") ? items(101, 102) : items(1, 100))))
			{
				KeyValueMap<string, string> properties = new KeyValueMap<string, string>();
				properties.Put("Resource", "Items");
				properties.Put("RepeatElement", "/Response/Items/Item");
				properties.Put("SupportsWhere", "true");
				XeroConnection connection = new XeroConnection(new[] { new XeroView("Items", RequestBase.Oy.Accounting, properties, new[] {
					Column("ItemID", true, "other:xeroId", "true"), Column("Code", false), Column("Name", false) }) });
				connection.SetConnectionProperty("URL", service.Url);

				int affected;
				List<string[]> rows = Run(connection, "SELECT Code, Name FROM Items WHERE Name LIKE 'Hex%'", out affected);
				Assert.Equal(Enumerable.Range(1, 34).Select(i => new[] { "C" + (3 * i).ToString("000"), "Hex bolt " + 3 * i }), rows);
				Assert.Equal(new[] { "/api.xro/2.0/Items", "/api.xro/2.0/Items?page=2" }, service.Requests.Select(r => r[1]));

				rows = Run(connection, "SELECT Code, Name FROM Items", out affected);
				Assert.Equal(102, rows.Count);
				Assert.Equal(new[] { "C102", "Hex bolt 102" }, rows[101]);
				// A LIMIT does not cut the rows before they are counted.
				IResultSet count = connection.IZ().LX(connection, 1, "SELECT COUNT(*) FROM Items LIMIT 5").PX(connection.Timeout);
				Assert.True(count.Next());
				Assert.Equal(102, count.GetValue(0));
			}
		}

		[Fact]
		public void ConditionsApplyOnEveryReadAndValuesKeepTheirColumnsType()
		{
			string[] files = {
				"{\"Id\":\"f-1\",\"Name\":\"a.txt\",\"Size\":1000,\"CreatedDateUtc\":\"2024-03-05T10:00:00\"}",
				"{\"Id\":\"f-2\",\"Name\":\"b.txt\",\"Size\":99,\"CreatedDateUtc\":\"2024-03-06T10:00:00\"}",
				"{\"Id\":\"f-3\",\"Name\":\"c.txt\",\"Size\":250,\"CreatedDateUtc\":\"2024-03-07T10:00:00\"}",
				"{\"Id\":\"f-4\",\"Name\":\"d.txt\",\"Size\":20000,\"CreatedDateUtc\":\"2024-03-08T10:00:00\"}" };
			// The file list, or, at Files/f-1, that file alone.
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200,
				"{\"Items\":[" + (target.EndsWith("/Files/f-1") ? files[0] : string.Join(",", files)) + "]}")))
			{
				KeyValueMap<string, string> properties = new KeyValueMap<string, string>();
				properties.Put("Resource", "Files");
				properties.Put("RepeatElement", "/json/Items");
				XeroConnection connection = new XeroConnection(new[] { new XeroView("Files", RequestBase.Oy.Files, properties, new[] {
					Column("Id", true, "other:xeroId", "true", "other:xPath", "Id"), Column("Name", false),
					new ColumnInfo(0, null, null, null, "Size", (int) System.Data.DbType.Int32, 10, 0, 0, false, false, false, true, false, false, false, null, null, new List<string>()),
					new ColumnInfo(0, null, null, null, "CreatedDateUtc", (int) System.Data.DbType.DateTime, 0, 0, 0, false, false, false, true, false, false, false, null, null, new List<string>()) }) });
				connection.SetConnectionProperty("URL", service.Url);
				Func<string, List<object[]>> read = sql =>
				{
					IResultSet rs = connection.IZ().LX(connection, 1, sql).PX(connection.Timeout);
					List<object[]> rows = new List<object[]>();
					while (rs.Next())
					{
						rows.Add(Enumerable.Range(0, rs.GetColumnCount()).Select(i => rs.GetValue(i)).ToArray());
					}
					return rows;
				};

				// Sizes compare and sort as numbers, dates come back as dates.
				Assert.Equal(new[] { new object[] { "c.txt", 250, new DateTime(2024, 3, 7, 10, 0, 0) }, new object[] { "a.txt", 1000, new DateTime(2024, 3, 5, 10, 0, 0) },
					new object[] { "d.txt", 20000, new DateTime(2024, 3, 8, 10, 0, 0) } }, read("SELECT Name, Size, CreatedDateUtc FROM Files WHERE Size > 100 ORDER BY Size"));
				// A key read applies the other conditions to the file it gives.
				Assert.Empty(read("SELECT Name FROM Files WHERE Id = 'f-1' AND Size > 5000"));
				Assert.Equal("/files.xro/1.0/Files/f-1", service.Requests.Last()[1]);
				// An id inside an OR reads the list.
				Assert.Equal(new[] { new object[] { "a.txt" }, new object[] { "c.txt" } }, read("SELECT Name FROM Files WHERE Id = 'f-1' OR Name = 'c.txt'"));
				Assert.Equal("/files.xro/1.0/Files", service.Requests.Last()[1]);
			}
		}

		[Fact]
		public void TheWhereTakesTheModelsFieldPathsAndValuesInTheServicesForm()
		{
			string items = "<Response><Items><Item><ItemID>i-1</ItemID><SalesDetails><UnitPrice>0.1</UnitPrice></SalesDetails></Item></Items></Response>";
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(target.Contains("_") ? 400 : 200, items)))
			{
				KeyValueMap<string, string> properties = new KeyValueMap<string, string>();
				properties.Put("Resource", "Items");
				properties.Put("RepeatElement", "/Response/Items/Item");
				properties.Put("SupportsWhere", "true");
				XeroConnection connection = new XeroConnection(new[] { new XeroView("Items", RequestBase.Oy.Accounting, properties, new[] { Column("ItemID", true, "other:xeroId", "true"),
					new ColumnInfo(0, null, null, null, "SalesDetails_UnitPrice", (int) System.Data.DbType.Double, 0, 0, 0, false, false, false, true, false, false, false, null, null, new List<string> { "other:xPath", "SalesDetails/UnitPrice" }),
					new ColumnInfo(0, null, null, null, "Date", (int) System.Data.DbType.DateTime, 0, 0, 0, false, false, false, true, false, false, false, null, null, new List<string>()) }) });
				connection.SetConnectionProperty("URL", service.Url);
				int affected;

				Assert.Equal("i-1", Run(connection, "SELECT ItemID FROM Items WHERE SalesDetails_UnitPrice BETWEEN 0.1 AND 0.2 AND date < '2024-04-01'", out affected).Single()[0]);
				Assert.Equal("/api.xro/2.0/Items?where=((SalesDetails.UnitPrice>=0.1 AND SalesDetails.UnitPrice<=0.2) AND Date<DateTime(2024, 04, 01, 00, 00, 00))", service.Requests.Last()[1]);
				// A second, other id names no row.
				Assert.Empty(Run(connection, "SELECT ItemID FROM Items WHERE ItemID = 'i-1' AND ItemID = 'i-2'", out affected));
			}
		}

		[Fact]
		public void DateConditionsApplyToTheRowsAndProjectsReadByIdAndEveryPage()
		{
			Func<string, string, string> contact = (id, date) => "<Contact><ContactID>" + id + "</ContactID><Name>N" + id + "</Name><UpdatedDateUTC>" + date
				+ "</UpdatedDateUTC><CreatedDateUTC>" + date + "</CreatedDateUTC></Contact>";
			string contacts = "<Response><Contacts>" + contact("c-1", "2024-03-20T10:00:00") + contact("c-2", "2024-04-05T10:00:00") + contact("c-3", "2024-04-12T10:00:00") + "</Contacts></Response>";
			Func<int, string> project = i => "{\"projectId\":\"pr-" + i + "\",\"name\":\"P" + i + "\"}";
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, target.StartsWith("/api.xro") ? contacts
				: target.EndsWith("/projects/pr-2") ? project(2) : "{\"pagination\":{\"page\":" + (target.EndsWith("page=2") ? "2" : "1") + ",\"pageSize\":50,\"pageCount\":2,\"itemCount\":60},\"items\":["
				+ string.Join(",", Enumerable.Range(target.EndsWith("page=2") ? 51 : 1, target.EndsWith("page=2") ? 10 : 50).Select(project)) + "]}")))
			{
				Func<bool, KeyValueMap<string, string>> contactView = where =>
				{
					KeyValueMap<string, string> p = new KeyValueMap<string, string>();
					p.Put("Resource", "Contacts");
					p.Put("RepeatElement", "/Response/Contacts/Contact");
					p.Put("SupportsWhere", where ? "true" : "false");
					return p;
				};
				KeyValueMap<string, string> projects = new KeyValueMap<string, string>();
				projects.Put("Resource", "projects");
				projects.Put("RepeatElement", "/json/items");
				projects.Put("SingularRepeatElement", "/json");
				ColumnInfo[] contactColumns = { Column("ContactID", true, "other:xeroId", "true"), Column("UpdatedDateUTC", false), Column("CreatedDateUTC", false) };
				XeroConnection connection = new XeroConnection(new[] {
					new XeroView("Contacts", RequestBase.Oy.Accounting, contactView(true), contactColumns),
					new XeroView("People", RequestBase.Oy.Accounting, contactView(false), contactColumns),
					new XeroView("Projects", RequestBase.Oy.Projects, projects, new[] { Column("ProjectId", true, "other:xeroId", "true", "other:xPath", "projectId"), Column("Name", false, "other:xPath", "name") }) });
				connection.SetConnectionProperty("URL", service.Url);
				int affected;
				Func<string, string[]> ids = sql => Run(connection, sql, out affected).Select(r => r[0]).ToArray();

				Assert.Equal(new[] { "c-3" }, ids("SELECT ContactID FROM Contacts WHERE UpdatedDateUTC >= '2024-04-10'"));
				Assert.Equal(new[] { "c-1" }, ids("SELECT ContactID FROM Contacts WHERE UpdatedDateUTC < '2024-04-01'"));
				Assert.Equal(new[] { "c-3" }, ids("SELECT ContactID FROM People WHERE CreatedDateUTC >= '2024-04-10'"));
				Assert.Equal(new[] { "pr-2" }, ids("SELECT ProjectId FROM Projects WHERE ProjectId = 'pr-2'"));
				Assert.Equal("/projects.xro/2.0/projects/pr-2", service.Requests.Last()[1]);
				Assert.Equal(Enumerable.Range(1, 60).Select(i => "pr-" + i), ids("SELECT ProjectId FROM Projects"));
			}
		}

		[Fact]
		public void UpdatesAndDeletesWriteOnlyARowTheirWholeWhereNames()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, target.StartsWith("/api.xro") ? Contacts
				: "{\"projectId\":\"pr-1\",\"taskId\":\"t-2\",\"name\":\"Paint\"}")))
			{
				KeyValueMap<string, string> tasks = new KeyValueMap<string, string>();
				tasks.Put("Resource", "tasks");
				tasks.Put("RepeatElement", "/json/items");
				tasks.Put("SingularRepeatElement", "/json");
				KeyValueMap<string, string> contacts = new KeyValueMap<string, string>();
				contacts.Put("Resource", "Contacts");
				contacts.Put("RepeatElement", "/Response/Contacts/Contact");
				XeroConnection connection = new XeroConnection(new[] {
					new XeroView("Contacts", RequestBase.Oy.Accounting, contacts, new[] { Column("ContactID", true, "other:xeroId", "true"), Column("Name", false) }),
					new XeroView("People", RequestBase.Oy.Accounting, contacts, new[] { Column("ContactID", true, "other:xeroId", "true"), Column("Nick", false, "other:xPath", "Name") }),
					new XeroView("tasks", RequestBase.Oy.Projects, tasks, new[] { Column("TaskId", true, "other:xeroId", "true", "other:xPath", "taskId"),
						Column("ProjectId", false, "other:xPath", "projectId"), Column("Name", false, "other:xPath", "name") }) });
				connection.SetConnectionProperty("URL", service.Url);
				int affected;

				Run(connection, "UPDATE Contacts SET Name = 'Ann' WHERE ContactID = 'c-1' AND Name = 'Eve'", out affected);
				Assert.Equal(0, affected);
				Assert.Equal("GET", service.Requests.Single()[0]);
				Assert.Contains("ContactID only from '='", Assert.Throws<XeroException>(() => Run(connection, "UPDATE Contacts SET Name = 'Ann' WHERE ContactID = 'c-1' OR ContactID = 'c-2'", out affected)).Message);
				// A view on another view's resource checks the row by its own columns.
				Run(connection, "UPDATE People SET Nick = 'Ann' WHERE ContactID = 'c-1' AND Nick = 'Bob'", out affected);
				Assert.Equal(1, affected);
				Assert.Equal(new[] { "POST", "/api.xro/2.0/Contacts/c-1" }, service.Requests.Last().Take(2));
				Assert.EndsWith("<Contact><ContactID>c-1</ContactID><Name>Ann</Name></Contact></Contacts>", service.Requests.Last()[3]);
				Assert.Contains("ProjectId", Assert.Throws<XeroException>(() => Run(connection, "SELECT * FROM tasks WHERE ProjectId IN ('pr-1', 'pr-2')", out affected)).Message);

				Run(connection, "DELETE FROM tasks WHERE ProjectId = 'pr-1' AND TaskId = 't-2' AND Name = 'Paint'", out affected);
				Assert.Equal(1, affected);
				Assert.Equal(new[] { "DELETE", "/projects.xro/2.0/projects/pr-1/tasks/t-2" }, service.Requests.Last().Take(2));
			}
		}

		[Fact]
		public void AHistoryViewReadsAndAddsToTheHistoryOfTheRecordItNames()
		{
			string history = "<Response><HistoryRecords><HistoryRecord><Changes>Created</Changes><User>Ann</User></HistoryRecord>"
				+ "<HistoryRecord><Changes>Edited</Changes><User>Bob</User></HistoryRecord></HistoryRecords></Response>";
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, history)))
			{
				KeyValueMap<string, string> properties = new KeyValueMap<string, string>();
				properties.Put("Resource", "History");
				properties.Put("History", "Contacts");
				properties.Put("RepeatElement", "/Response/HistoryRecords/HistoryRecord");
				XeroConnection connection = new XeroConnection(new[] { new XeroView("ContactHistory", RequestBase.Oy.Accounting, properties, new[] {
					Column("ContactID", true, "other:xeroId", "true"), Column("Changes", false), Column("User", false), Column("Details", false) }) });
				connection.SetConnectionProperty("URL", service.Url);
				int affected;

				Assert.Equal(new[] { new[] { "c-1", "Bob" } }, Run(connection, "SELECT ContactID, User FROM ContactHistory WHERE ContactID = 'c-1' AND Changes = 'Edited'", out affected));
				Assert.Equal("/api.xro/2.0/Contacts/c-1/History", service.Requests.Last()[1]);

				Run(connection, "INSERT INTO ContactHistory (ContactID, Details) VALUES ('c-1', 'Called')", out affected);
				Assert.Equal(new[] { "PUT", "/api.xro/2.0/Contacts/c-1/History" }, service.Requests.Last().Take(2));
				Assert.EndsWith("<HistoryRecords><HistoryRecord><ContactID>c-1</ContactID><Details>Called</Details></HistoryRecord></HistoryRecords>", service.Requests.Last()[3]);
				Assert.Equal(1, affected);
				Assert.Contains("ContactID is required", Assert.Throws<XeroException>(() => Run(connection, "INSERT INTO ContactHistory (Details) VALUES ('Called')", out affected)).Message);
				Assert.Equal(2, service.Requests.Count);
			}
		}

		[Fact]
		public void ANewTaskIsPostedUnderItsProjectAsOneObjectWithTypedValues()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, "{\"taskId\":\"t-9\",\"projectId\":\"pr-1\",\"name\":\"Paint\",\"estimateMinutes\":90}")))
			{
				KeyValueMap<string, string> tasks = new KeyValueMap<string, string>();
				tasks.Put("Resource", "tasks");
				tasks.Put("RepeatElement", "/json/items");
				tasks.Put("SingularRepeatElement", "/json");
				XeroConnection connection = new XeroConnection(new[] { new XeroView("tasks", RequestBase.Oy.Projects, tasks, new[] {
					Column("TaskId", true, "other:xeroId", "true", "other:xPath", "taskId"), Column("ProjectId", false, "other:xPath", "projectId"), Column("Name", false, "other:xPath", "name"),
					new ColumnInfo(0, null, null, null, "EstimateMinutes", (int) System.Data.DbType.Int32, 10, 0, 0, false, false, false, true, false, false, false, null, null, new List<string> { "other:xPath", "estimateMinutes" }) }) });
				connection.SetConnectionProperty("URL", service.Url);
				int affected;

				Assert.Contains("ProjectId", Assert.Throws<XeroException>(() => Run(connection, "INSERT INTO tasks (Name) VALUES ('Paint')", out affected)).Message);
				Assert.Empty(service.Requests);
				IResultSet rs = connection.IZ().LX(connection, 1, "INSERT INTO tasks (ProjectId, Name, EstimateMinutes) VALUES ('pr-1', 'Paint', 90)").PX(connection.Timeout);
				Assert.Equal(new[] { "POST", "/projects.xro/2.0/projects/pr-1/tasks", null, "{\"projectId\":\"pr-1\",\"name\":\"Paint\",\"estimateMinutes\":90}" }, service.Requests.Single());
				Assert.Equal(1, rs.GetRowsAffected());
				Assert.True(rs.Next());
				Assert.Equal("t-9", rs.GetValue(0));
			}
		}

		[Fact]
		public void AnUnknownTenantIsRefusedBeforeAnyCall()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, Contacts)))
			{
				int affected;
				XeroException ex = Assert.Throws<XeroException>(() => Run(Connect(service), "SELECT * FROM Contacts WHERE TenantId = 'my-company'", out affected));
				Assert.Contains("'my-company' is not valid", ex.Message);
				Assert.Empty(service.Requests);
			}
		}

		[Fact]
		public void AnInsertWithoutARequiredColumnIsRefused()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, Contacts)))
			{
				int affected;
				XeroException ex = Assert.Throws<XeroException>(() => Run(Connect(service), "INSERT INTO Contacts (EmailAddress) VALUES ('ann@example.com')", out affected));
				Assert.Equal("Missing required column: Name", ex.Message);
				Assert.Empty(service.Requests);
			}
		}

		[Fact]
		public void AnInsertPutsTheBodyAndReadsTheAnswerBack()
		{
			string created = "<Response><Contacts><Contact><ContactID>c-9</ContactID><Name>Ann &amp; Co</Name></Contact></Contacts></Response>";
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, created)))
			{
				int affected;
				List<string[]> rows = Run(Connect(service), "INSERT INTO Contacts (Name) VALUES ('Ann & Co')", out affected);

				string[] request = service.Requests.Single();
				Assert.Equal("PUT", request[0]);
				Assert.Equal("/api.xro/2.0/Contacts", request[1]);
				Assert.EndsWith("<Contacts><Contact><Name>Ann &amp; Co</Name></Contact></Contacts>", request[3]);
				Assert.Equal(1, affected);
				Assert.Equal(new[] { "c-9", "Ann & Co", null }, rows.Single());
			}
		}

		[Fact]
		public void LineItemsAreNumberedWithinTheirInvoice()
		{
			string invoices = "<Response><Invoices><Invoice><InvoiceID>i-1</InvoiceID><LineItems>"
				+ "<LineItem><Description>Apples</Description></LineItem><LineItem><Description>Pears</Description></LineItem>"
				+ "</LineItems></Invoice></Invoices></Response>";
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, invoices)))
			{
				int affected;
				List<string[]> rows = Run(Connect(service), "SELECT * FROM Invoices", out affected);

				Assert.Equal(new[] { "1|i-1", "i-1", "Apples" }, rows[0]);
				Assert.Equal(new[] { "2|i-1", "i-1", "Pears" }, rows[1]);
			}
		}

		[Fact]
		public void ContactsAreAddedToTheirGroupUnderTheGroupsResource()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(200, "<Response><Contacts><Contact><ContactID>c-1</ContactID></Contact></Contacts></Response>")))
			{
				KeyValueMap<string, string> groups = new KeyValueMap<string, string>();
				groups.Put("Resource", "ContactGroups");
				groups.Put("RepeatElement", "/Response/ContactGroups/ContactGroup");
				XeroConnection connection = new XeroConnection(new[] { new XeroView("ContactGroups", RequestBase.Oy.Accounting, groups, new[] {
					Column("ContactGroupID", true, "other:xeroId", "true"), Column("Name", false), Column("Contact_ContactId", false, "other:xPath", "Contacts/Contact/ContactID") }) });
				connection.SetConnectionProperty("URL", service.Url);
				int affected;

				Run(connection, "INSERT INTO ContactGroups (ContactGroupID, Contact_ContactId) VALUES ('g-1', 'c-1')", out affected);

				Assert.Equal(new[] { "PUT", "/api.xro/2.0/ContactGroups/g-1/Contacts" }, service.Requests.Single().Take(2));
				Assert.EndsWith("<Contacts><Contact><ContactID>c-1</ContactID></Contact></Contacts>", service.Requests.Single()[3]);
			}
		}

		[Fact]
		public void AnErrorAnswerOfTheServiceIsReported()
		{
			using (LocalXeroService service = new LocalXeroService((method, target) => Tuple.Create(401, "<ApiException><Message>token expired</Message></ApiException>")))
			{
				int affected;
				XeroException ex = Assert.Throws<XeroException>(() => Run(Connect(service), "SELECT * FROM Contacts", out affected));
				Assert.Contains("401", ex.Message);
				Assert.Contains("token expired", ex.Message);
			}
		}
	}
}
