using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvdeFen.Sql;
using MongoSqlBridge;
using Xunit;

namespace BackEnd.Tests.Provider083 {
	using Connection083 = TestConnection;

	/// <summary>A data connection over connection properties; its metadata calls go to the provider.</summary>
	internal sealed class TestConnection : IDataConnection {
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public MongoDataProvider Provider;

		public TestConnection(int port) {
			properties["Server"] = "localhost";
			properties["Port"] = port.ToString();
			properties["Database"] = "test";
			properties["UseSSL"] = "false";
			properties["_userconnection"] = Guid.NewGuid().ToString();
		}

		public string GetCatalogName() { return "CData"; }
		public string GetSchemaName() { return "test"; }
		public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) { properties[name] = value; }
		public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }
		public SchemaInfo[] GetSchemas(string catalog) { return Provider.GetSchemas(catalog); }
		public TableInfo[] GetTables(string catalog, string schema, string table) { return Provider.GetTables(catalog, schema, table, new[] { "TABLE" }); }
		public TableInfo[] GetViews(string catalog, string schema, string view) { return Provider.GetTables(catalog, schema, view, new[] { "VIEW" }); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Provider.GetColumns(catalog, schema, table, null); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
		public object GetDbOption(DbOptions option) { return null; }
		public void RegisterFunction(IFunction function) { }
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
		public ILogger GetLogger() { return null; }
	}

	public class MongoProviderTests {
		private static MongoWireServer Server() {
			return new MongoWireServer(new Dictionary<string, Doc[]> {
				["people"] = new[] {
					new Doc().Add("_id", "a1").Add("name", "Ann").Add("age", 31),
					new Doc().Add("_id", "b2").Add("name", "Bob").Add("age", 45),
				}
			});
		}

		private static MongoDataProvider Open(MongoWireServer server) {
			Connection083 connection = new Connection083(server.Port);
			connection.Provider = new MongoDataProvider(connection);
			connection.Provider.Connect();
			return connection.Provider;
		}

		[Fact]
		public void SelectSendsFindWithFilterAndReadsRows() {
			using (MongoWireServer server = Server()) {
				MongoDataProvider provider = Open(server);
				try {
					Assert.Contains(provider.GetTables(null, "test", null, new[] { "TABLE" }), t => t.GetTableName() == "people");
					ColumnInfo[] columns = provider.GetColumns(null, "test", "people", null);
					Assert.Equal(new[] { "_id", "name", "age" }, Array.ConvertAll(columns, c => c.GetColumnName()));
					Assert.Equal(11, columns[2].GetDataType());

					SQLQuery query = new SQLQuery(SqlParser.Parse("SELECT name, age FROM people WHERE age > 40"), 1);
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(query), new QueryParameterCollection(), 0);
					// the server answers with every document; the rows are its answer, typed by the columns
					Assert.True(rows.Next());
					Assert.Equal("Ann", rows.GetValue(0));
					Assert.Equal(31, rows.GetValue(1));
					Assert.True(rows.Next());
					Assert.Equal("Bob", rows.GetValue(0));
					Assert.False(rows.Next());

					byte[] find = server.Requests[server.Requests.Count - 1];
					string text = Encoding.UTF8.GetString(find);
					Assert.Contains("filter", text);
					Assert.Contains("$gt", text);
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void OrderByLimitAndStarGiveTheRightDocumentAndEveryColumn() {
			using (MongoWireServer server = new MongoWireServer(new Dictionary<string, Doc[]> {
				["readings"] = new[] {
					new Doc().Add("_id", "r1").Add("city", "Oslo").Add("temp", 4.5).Add("hits", 3),
					new Doc().Add("_id", "r2").Add("city", "Cairo").Add("temp", 31.25).Add("hits", 7),
					new Doc().Add("_id", "r3").Add("city", "Lima").Add("temp", 18.0).Add("hits", 5),
				}
			})) {
				MongoDataProvider provider = Open(server);
				try {
					SQLQuery query = new SQLQuery(SqlParser.Parse("SELECT city, temp FROM readings ORDER BY temp DESC LIMIT 1"), 1);
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(query), new QueryParameterCollection(), 0);
					Assert.True(rows.Next());
					Assert.Equal("Cairo", rows.GetValue(0));
					Assert.Equal(31.25, rows.GetValue(1));
					Assert.False(rows.Next());

					query = new SQLQuery(SqlParser.Parse("SELECT * FROM readings"), 1);
					rows = provider.ExecuteQuery(provider.CreateStatement(query), new QueryParameterCollection(), 0);
					List<object[]> all = new List<object[]>();
					while (rows.Next()) {
						all.Add(new[] { rows.GetValue(0), rows.GetValue(1), rows.GetValue(2), rows.GetValue(3) });
					}
					Assert.Equal(new[] { "_id", "city", "temp", "hits" }, Array.ConvertAll(rows.GetMetadata(), c => c.GetColumnName()));
					Assert.Equal(3, all.Count);
					Assert.Equal(new object[] { "r3", "Lima", 18.0, 5 }, all[2]);
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void OrderByAliasOrPositionAndCountsAndAggregatesGiveTheirRows() {
			using (MongoWireServer server = new MongoWireServer(new Dictionary<string, Doc[]> {
				["rooms"] = new[] {
					new Doc().Add("_id", "a1").Add("room", "Blue").Add("temp", 21.5).Add("seats", 4).Add("made", new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc)),
					new Doc().Add("_id", "b2").Add("room", "Red").Add("temp", 19.0).Add("seats", 12).Add("made", new DateTime(2023, 5, 9, 0, 0, 0, DateTimeKind.Utc)),
					new Doc().Add("_id", "c3").Add("room", "Green").Add("temp", 23.25).Add("seats", 8).Add("made", new DateTime(2024, 7, 2, 0, 0, 0, DateTimeKind.Utc)),
				}
			}) { PageSize = 2 }) {
				MongoDataProvider provider = Open(server);
				Func<string, List<object[]>> run = sql => {
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), new QueryParameterCollection(), 0);
					List<object[]> all = new List<object[]> { Array.ConvertAll(rows.GetMetadata(), c => (object)c.GetColumnName()) };
					while (rows.Next()) {
						all.Add(Array.ConvertAll(rows.GetMetadata(), c => rows.GetValue(Array.IndexOf(rows.GetMetadata(), c))));
					}
					return all;
				};
				try {
					// the sort goes out by the aliased or numbered column's field; the second page is read
					Assert.Equal(new[] { "Red", "Green", "Blue" }, run("SELECT room AS r FROM rooms ORDER BY r DESC").Skip(1).Select(r => r[0]));
					Assert.Equal(new object[] { 12, 8, 4 }, run("SELECT room, seats FROM rooms ORDER BY 2 DESC").Skip(1).Select(r => r[1]));
					// a text compared with a date column goes out as a date (BSON type 9)
					run("SELECT room FROM rooms WHERE made > '2024-01-01'");
					Assert.Contains("\t$gt\0", Encoding.UTF8.GetString(server.Requests.Last(r => Encoding.UTF8.GetString(r).Contains("find"))));

					server.Answers["aggregate"] = new Doc().Add("cursor", new Doc().Add("firstBatch", new object[0]).Add("id", 0L).Add("ns", "test.rooms")).Add("ok", 1.0);
					Assert.Equal(new object[] { 0 }, run("SELECT COUNT(*) AS c FROM rooms WHERE seats > 100")[1]);
					server.Answers["aggregate"] = new Doc().Add("cursor", new Doc().Add("firstBatch", new object[] { new Doc().Add("_id", null).Add("MAX", 23.25) }).Add("id", 0L).Add("ns", "test.rooms")).Add("ok", 1.0);
					Assert.Equal(23.25, run("SELECT MAX(temp) FROM rooms")[1][0]);
					Assert.Contains("$max", Encoding.UTF8.GetString(server.Requests.Last()));

					Exception error = Assert.ThrowsAny<Exception>(() => run("SELECT COUNT(*) FROM rooms"));
					Assert.Contains("no such command: 'count'", error.Message);
					server.Answers["count"] = new Doc().Add("n", 3).Add("ok", 1.0);
					List<object[]> counted = run("SELECT COUNT(*) AS c FROM rooms");
					Assert.Equal(new object[] { "c" }, counted[0]);
					Assert.Equal(new object[] { 3 }, counted[1]);
				} finally {
					provider.Disconnect();
				}
			}
			// the find path, and a 3.4 server without the find command (a legacy query: ORDER BY under "$orderby", the
			// LIMIT as one batch, the selected fields); a DISTINCT is applied to the rows before its LIMIT
			foreach (string version in new[] { "6.0.0", "3.4.0" }) {
				using (MongoWireServer server = new MongoWireServer(new Dictionary<string, Doc[]> {
					["rooms"] = new[] {
						new Doc().Add("_id", "a1").Add("room", "Blue").Add("seats", 4),
						new Doc().Add("_id", "b2").Add("room", "Red").Add("seats", 12),
						new Doc().Add("_id", "c3").Add("room", "Green").Add("seats", 8),
						new Doc().Add("_id", "d4").Add("room", "Blue").Add("seats", 6),
					}
				}) { Version = version }) {
					Connection083 connection = new Connection083(server.Port);
					connection.SetConnectionProperty("UseFindAPI", version == "6.0.0" ? "true" : "false");
					connection.Provider = new MongoDataProvider(connection);
					connection.Provider.Connect();
					Func<string, string> run = sql => {
						IResultSet rows = connection.Provider.ExecuteQuery(connection.Provider.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), new QueryParameterCollection(), 0);
						StringBuilder text = new StringBuilder();
						while (rows.Next()) {
							text.Append(string.Join(":", Enumerable.Range(0, rows.GetColumnCount()).Select(i => rows.GetValue(i))) + " ");
						}
						return text.ToString();
					};
					try {
						Assert.Equal("Blue:6 Green:8 ", run("SELECT room AS r, seats FROM rooms ORDER BY 2 LIMIT 2 OFFSET 1"));
						Assert.Equal("Blue Green ", run("SELECT DISTINCT room FROM rooms ORDER BY room LIMIT 2"));
					} finally {
						connection.Provider.Disconnect();
					}
				}
			}
		}

		[Fact]
		public void ArrayItemsAreRowsTheWhereKeepsAndNotOrCountOfAColumnLeaveNullsOut() {
			using (MongoWireServer server = new MongoWireServer(new Dictionary<string, Doc[]> {
				["orders"] = new[] {
					new Doc().Add("_id", "o1").Add("zone", "north").Add("items", new object[] { new Doc().Add("sku", "A-1").Add("qty", 2), new Doc().Add("sku", "B-2").Add("qty", 1) }),
					new Doc().Add("_id", "o2").Add("zone", null).Add("items", new object[0]),
					new Doc().Add("_id", "o3").Add("items", new object[] { new Doc().Add("sku", "A-1").Add("qty", 5) }),
				}
			}) { PageSize = 1 }) {
				MongoDataProvider provider = Open(server);
				Func<string, string> run = sql => {
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), new QueryParameterCollection(), 0);
					StringBuilder text = new StringBuilder();
					while (rows.Next()) {
						text.Append(string.Join(":", Enumerable.Range(0, rows.GetColumnCount()).Select(i => rows.GetValue(i))) + " ");
					}
					return text.ToString();
				};
				try {
					// a row for each item (a page whose document has none is passed over); the WHERE keeps the items it names
					Assert.Equal("o1:1:A-1:2 o1:2:B-2:1 o3:1:A-1:5 ", run("SELECT * FROM [orders.items]"));
					Assert.Equal("o1:A-1 o3:A-1 ", run("SELECT _id, sku FROM [orders.items] WHERE sku = 'A-1'"));
					// NOT negates on a field that is there and not null; COUNT(zone) counts only the documents that have a zone
					run("SELECT _id FROM orders WHERE NOT (zone = 'north')");
					Assert.Contains("\n$ne\0\u0003$not\0", Encoding.UTF8.GetString(server.Requests.Last(r => Encoding.UTF8.GetString(r).Contains("find"))));
					// a NOT LIKE under another NOT gets no IS NOT NULL that the outer NOT would turn into IS NULL
					run("SELECT _id FROM orders WHERE NOT (NOT zone LIKE 'n%')");
					Assert.DoesNotContain("$ne", Encoding.UTF8.GetString(server.Requests.Last(r => Encoding.UTF8.GetString(r).Contains("find"))));
					server.Answers["aggregate"] = new Doc().Add("cursor", new Doc().Add("firstBatch", new object[] { new Doc().Add("_id", null).Add("COUNT", 1) }).Add("id", 0L).Add("ns", "test.orders")).Add("ok", 1.0);
					Assert.Equal("1 ", run("SELECT COUNT(zone) FROM orders"));
					Assert.Contains("$cond\0", Encoding.UTF8.GetString(server.Requests.Last()));
					Assert.Equal("1 ", run("SELECT COUNT(1) FROM orders"));
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void ValuesGoOutOnlyAsLiteralsNullIsNotComparedAndLikeKeepsItsEscape() {
			using (MongoWireServer server = Server()) {
				MongoDataProvider provider = Open(server);
				Func<string, int> run = sql => {
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), new QueryParameterCollection(), 0);
					int count = 0;
					while (rows.Next()) {
						count++;
					}
					return count;
				};
				try {
					// a column or an expression has no value to send: refused, not sent as null
					Assert.Contains("Only a literal value", Assert.ThrowsAny<Exception>(() => run("UPDATE people SET age = age + 1 WHERE _id = 'a1'")).Message);
					// = NULL names no document, where MongoDB's null matches those without the field
					Assert.Contains("compares with NULL", Assert.ThrowsAny<Exception>(() => run("DELETE FROM people WHERE name = NULL")).Message);
					Assert.DoesNotContain("update", server.Commands);
					Assert.DoesNotContain("delete", server.Commands);
					// the escaped % is a % of the text
					run("SELECT name FROM people WHERE name LIKE 'A!%%' ESCAPE '!'");
					Assert.Contains("$regex\0\u0007\0\0\0^A%.*$\0", Encoding.UTF8.GetString(server.Requests.Last()));
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void ParametersGiveTheirValuesToSelectsAndWrites() {
			using (MongoWireServer server = Server()) {
				MongoDataProvider provider = Open(server);
				server.Answers["insert"] = new Doc().Add("n", 1).Add("ok", 1.0);
				server.Answers["update"] = new Doc().Add("n", 1).Add("nModified", 1).Add("ok", 1.0);
				server.Answers["delete"] = new Doc().Add("n", 1).Add("ok", 1.0);
				QueryParameterCollection parameters = new QueryParameterCollection { new QueryParameter("@id", "b2"), new QueryParameter("@name", "Bo"), new QueryParameter("@age", 46) };
				Func<string, string> run = sql => {
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), parameters, 0);
					while (rows.Next()) {
					}
					return Encoding.UTF8.GetString(server.Requests.Last());
				};
				try {
					Assert.Contains("name\0\u0011\0\0\0\u0002$eq\0\u0003\0\0\0Bo\0", run("SELECT name FROM people WHERE name = @name"));
					Assert.Contains("\u0002_id\0\u0003\0\0\0b2\0\u0002name\0\u0003\0\0\0Bo\0\u0010age\0.\0\0\0", run("INSERT INTO people (_id, name, age) VALUES (@id, @name, @age)"));
					string update = run("UPDATE people SET name = @name WHERE _id = @id");
					Assert.Contains("$eq\0\u0003\0\0\0b2\0", update);
					Assert.Contains("$set\0\u0012\0\0\0\u0002name\0\u0003\0\0\0Bo\0", update);
					Assert.Contains("\u0002$eq\0\u0003\0\0\0b2\0\0\0\u00031\0\u0018\0\0\0\u0003age\0\u000e\0\0\0\u0010$eq\0.\0\0\0", run("DELETE FROM people WHERE _id = @id AND age = @age"));
					// a parameter that is not given is still refused
					Assert.Contains("Only a literal value", Assert.ThrowsAny<Exception>(() => run("SELECT name FROM people WHERE name = @other")).Message);
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void NumbersOfTwoTypesAreNumbersAndTextIntoADateColumnIsADate() {
			using (MongoWireServer server = new MongoWireServer(new Dictionary<string, Doc[]> {
				["bills"] = new[] {
					new Doc().Add("_id", "b1").Add("pay", 10).Add("due", new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc)),
					new Doc().Add("_id", "b2").Add("pay", 10.5).Add("due", new DateTime(2024, 4, 1, 0, 0, 0, DateTimeKind.Utc)),
				}
			})) {
				MongoDataProvider provider = Open(server);
				server.Answers["insert"] = new Doc().Add("n", 1).Add("ok", 1.0);
				try {
					// an int and a double in one field give a double column, not text
					IResultSet rows = provider.ExecuteQuery(provider.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT pay FROM bills"), 1)), new QueryParameterCollection(), 0);
					Assert.Equal((int)System.Data.DbType.Double, rows.GetMetadata()[0].GetDataType());
					Assert.True(rows.Next());
					Assert.Equal(10.0, rows.GetValue(0));
					Assert.True(rows.Next());
					Assert.Equal(10.5, rows.GetValue(0));
					// text put into a date column goes out as a date (BSON type 9) where the statement has no WHERE too
					provider.ExecuteQuery(provider.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO bills (_id, due) VALUES ('b3', '2024-05-01')"), 1)), new QueryParameterCollection(), 0);
					Assert.Contains("\tdue\0", Encoding.UTF8.GetString(server.Requests.Last(r => Encoding.UTF8.GetString(r).Contains("insert"))));
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void ColumnsOfAnUnknownCollectionAreRefused() {
			using (MongoWireServer server = Server()) {
				MongoDataProvider provider = Open(server);
				try {
					Exception error = Assert.ThrowsAny<Exception>(() => provider.GetColumns(null, "test", "nope", null));
					Assert.Contains("The collection or view 'nope' doesn't exist.", error.Message);
				} finally {
					provider.Disconnect();
				}
			}
		}

		[Fact]
		public void AProjectionWithTrueAndFalseKeepsEveryField() {
			FindCommand find = new FindCommand(new ItemList<string>(), "{}", "{name: true, age: false, _id: 1}");

			ItemList<ProjectionField> fields = find.ParseProjection();

			Assert.Equal(3, fields.Size());
			Assert.Equal("name", fields.Get(0).FieldName);
			Assert.True(fields.Get(0).IsIncluded);
			Assert.Equal("age", fields.Get(1).FieldName);
			Assert.False(fields.Get(1).IsIncluded);
			Assert.Equal("_id", fields.Get(2).FieldName);
		}
	}
}
