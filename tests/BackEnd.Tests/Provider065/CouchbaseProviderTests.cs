using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.CData.Couchbase;
using System.Data.Common;
using System.Linq;
using System.Text;
using Couchbase.Provider;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider065 {
	/// <summary>
	/// The Couchbase provider (065) against a cluster on localhost (CouchbaseServer). The licence check sits in the
	/// public CouchbaseConnection's Open and refuses every key, so the tests start behind it: on the internal data
	/// connection (SessionConnection) and its data-access chain (ProviderSetup.CreateDataAccess), whose bottom layer
	/// runs the part's registered operations (the statement executor, its N1QL writers, the query operation).
	/// </summary>
	public class CouchbaseProviderTests : IDisposable {
		private const string Documents = "[{\"Document.Id\":\"a1\",\"name\":\"Apple\",\"qty\":3,\"address\":{\"city\":\"Oslo\"}},"
			+ "{\"Document.Id\":\"p2\",\"name\":\"Pear\",\"qty\":5,\"address\":{\"city\":\"Rome\"}}]";
		private readonly CouchbaseServer server = new CouchbaseServer();
		private readonly SessionConnection connection = new SessionConnection(ProviderConstants.ProviderName);

		public CouchbaseProviderTests() {
			server.Results["FROM system:keyspaces"] = "[{\"name\":\"items\"}]";
			server.Results["SELECT META(`items`).id AS `Document.Id`, `items`.* FROM `items` LIMIT 100"] = Documents;
			foreach (KeyValuePair<string, string> property in new Dictionary<string, string> {
				{ "Server", "localhost" }, { "N1QLPort", server.Port.ToString() }, { "WebConsolePort", server.Port.ToString() },
				{ "User", "ann" }, { "Password", "secret" }, { "TypeDetectionScheme", "RowScan" }, { "TableSupport", "Basic" } }) {
				connection.SetConnectionProperty(property.Key, property.Value);
			}
		}

		public void Dispose() {
			server.Dispose();
		}

		private IResultSet Query(string sql) {
			IDataAccess access = connection.Access;
			return access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql), 1)), new QueryParameterCollection(), 0);
		}

		private static List<string> Read(IResultSet rows) {
			List<string> read = new List<string>();
			while (rows.Next()) {
				read.Add(string.Join(" ", Enumerable.Range(0, rows.GetColumnCount()).Select(i => Convert.ToString(rows.GetValue(i)))));
			}
			return read;
		}

		[Fact]
		public void ASelectIsSentAsN1qlToTheQueryServiceAndItsResultsComeBackAsRows() {
			server.Results["SELECT `items`.`name` AS `name`, `items`.`address`.`city`"] = "[{\"name\":\"Pear\",\"address.city\":\"Rome\"}]";
			IResultSet rows = Query("SELECT name, `address.city` FROM items WHERE qty > 4");
			Assert.Equal(new[] { "Pear Rome" }, Read(rows));
			Assert.Contains("SELECT `items`.`name` AS `name`, `items`.`address`.`city` AS `address.city` FROM `items` WHERE TONUMBER(`items`.`qty`) > 4", server.Statements);
			Assert.Contains(server.Requests, r => r.Headers["Authorization"] == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann:secret")));
		}

		[Fact]
		public void AnOrderByPositionIsSentAsTheSelectedColumnAtIt() {
			server.Results[" ORDER BY `q` DESC, `name`"] = "[{\"name\":\"Pear\",\"q\":7},{\"name\":\"Fig\",\"q\":2}]";
			Assert.Equal(new[] { "Pear 7", "Fig 2" }, Read(Query("SELECT name, qty AS q FROM items ORDER BY 2 DESC, 1")));
		}

		[Fact]
		public void TheSelectedColumnsComeBackAlsoWhereNoReturnedDocumentHoldsThem() {
			server.Results["WHERE TONUMBER(`items`.`qty`) > 100"] = "[]";
			server.Results["SELECT `items`.`name` AS `name`, `items`.`qty` AS `q` FROM `items`"] = "[{\"name\":\"Apple\"},{\"name\":\"Pear\"}]";
			IResultSet empty = Query("SELECT name, qty FROM items WHERE qty > 100");
			Assert.Equal(new[] { "name:String", "qty:Int32" }, empty.GetMetadata().Select(c => c.GetColumnName() + ":" + c.GetDataTypeName()));
			Assert.Empty(Read(empty));
			Assert.Equal(new[] { "COUNT:Int32" }, Query("SELECT COUNT(*) FROM items WHERE qty > 100 GROUP BY name").GetMetadata().Select(c => c.GetColumnName() + ":" + c.GetDataTypeName()));
			IResultSet rows = Query("SELECT name, qty AS q FROM items");
			Assert.Equal(new[] { "name", "q" }, rows.GetMetadata().Select(c => c.GetColumnName()));
			Assert.Equal(new[] { "Apple ", "Pear " }, Read(rows));
		}

		[Fact]
		public void TheSchemaReadersListTheKeyspacesAndTheFieldsOfTheirDocuments() {
			TableInfo table = Assert.Single(connection.Access.GetTables(null, null, null, null));
			Assert.Equal("items TABLE", table.GetTableName() + " " + table.GetTableType());
			List<string> columns = connection.GetColumns(null, null, "items")
				.Select(c => c.GetColumnName() + ":" + c.GetDataTypeName() + (c.GetIsKey() ? ":key" : "") + ":" + c.GetExtraInfo(CouchbaseContext.PathSpecKey)).ToList();
			Assert.Equal(new[] { "Document.Id:String:key:", "address.city:String:{", "name:String:", "qty:Int32:" }, columns);
		}

		[Fact]
		public void AnUnknownTableIsAnError() {
			Exception error = Assert.ThrowsAny<Exception>(() => Query("SELECT name FROM pears"));
			Assert.Contains("[pears] was not found", error.Message);
		}

		[Fact]
		public void AnInsertWritesTheKeyAndTheDocumentAndReportsTheNewId() {
			server.Results["INSERT INTO"] = "[{\"Document.Id\":\"k9\"}]";
			IResultSet result = Query("INSERT INTO items (`Document.Id`, name, qty, `address.city`) VALUES ('k9', 'Plum', 2, 'Bern')");
			Assert.Equal(1, result.GetRowsAffected());
			Assert.Equal(new[] { "k9" }, Read(result));
			Assert.Contains("INSERT INTO `items`(KEY, VALUE) VALUES (\"k9\", {\"name\":\"Plum\",\"qty\":2,\"address\":{\"city\":\"Bern\"}}) RETURNING META().id AS `Document.Id`", server.Statements);
		}

		[Fact]
		public void AnInsertOfSelectedValuesWithoutATableIsSent() {
			server.Results["INSERT INTO"] = "[{\"Document.Id\":\"k7\"}]";
			IResultSet result = Query("INSERT INTO items (`Document.Id`, name) SELECT 'k7', 'Fig'");
			Assert.Equal(1, result.GetRowsAffected());
			Assert.Contains("INSERT INTO `items`(KEY `$insertKey`, VALUE `$insertDocument`) SELECT \"k7\" AS `$insertKey`, {\"name\":\"Fig\"} AS `$insertDocument` RETURNING META().id AS `Document.Id`", server.Statements);
		}

		[Fact]
		public void AKeyFilterReadsTheDocumentsByTheirKeys() {
			server.Results["USE KEYS"] = "[{\"name\":\"Apple\"}]";
			Assert.Equal(new[] { "Apple" }, Read(Query("SELECT name FROM items WHERE `Document.Id` = 'a1'")));
			Assert.Contains("SELECT `items`.`name` AS `name` FROM `items` USE KEYS [\"a1\"]", server.Statements);
		}

		[Fact]
		public void AnErrorOfTheQueryServiceIsReported() {
			server.Results["SELECT `items`.`qty`"] = "{\"errors\":[{\"code\":3000,\"msg\":\"syntax error - at qty\"}],\"status\":\"fatal\"}";
			Exception error = Assert.ThrowsAny<Exception>(() => Query("SELECT qty FROM items"));
			Assert.Contains("Received error from server: syntax error - at qty", error.Message);
		}

		[Fact]
		public void AKeyValueResponseWhoseBodyArrivesWithMoreBytesInOneFeedIsComplete() {
			// A response header (magic, opcode, key length, extras length, data type, status, body length 2, opaque, CAS),
			// its body "OK" and the first bytes of the next packet.
			ByteBuffer bytes = new ByteBuffer();
			bytes.MC(0x81);
			bytes.MC(0);
			bytes.uK(0);
			bytes.MC(0);
			bytes.MC(0);
			bytes.uK(0);
			bytes.uR(2);
			bytes.uR(1);
			bytes.uP(0L);
			bytes.uj(new byte[] { 79, 75, 0x81, 0 });
			byte[] feed = bytes.uM();
			KvPacketReader packet = new KvPacketReader(new ByteBuffer());
			packet.Feed(feed, 0, feed.Length);
			Assert.True(packet.IsComplete());
			Assert.Equal("OK", Encoding.ASCII.GetString(packet.GetValue()));
		}

		[Fact]
		public void AQueryInATransactionSendsItsStatementNumberAndDurability() {
			connection.SetConnectionProperty("UseTransactions", "Explicit");
			connection.SetConnectionProperty("TransactionDurability", "MajorityAndPersistActive");
			server.Results["BEGIN TRANSACTION"] = "[{\"txid\":\"t1\"}]";
			server.Results["SELECT `items`.`name` AS `name` FROM `items`"] = "[{\"name\":\"Apple\"}]";
			connection.BeginTransaction();
			Read(Query("SELECT name FROM items"));
			Assert.Contains(server.Requests, r => r.Body.Contains("durability_level=majorityAndPersistActive&statement=BEGIN"));
			Assert.Contains(server.Requests, r => r.Body.Contains("&txid=t1&txstmtnum=0&statement=SELECT"));
		}

		[Fact]
		public void AChildTablePathWithAnArrayStepGivesItsSchemaName() {
			SchemaCache cache = new SchemaCache(false, null);
			cache.AddTable("a_b_c", "a", "", "", "", "", "a_b_c", "[{[", true);
			Assert.Equal("a", cache.GetSchemaName("a_b_c"));
		}

		[Fact]
		public void AJsonParameterIsValidatedByDefault() {
			QueryParameterCollection parameters = new QueryParameterCollection();
			parameters.Add(new QueryParameter("p", "{\"a\":1}"));
			Assert.Equal("SELECT {\"a\":1}", new ParameterBinder("SELECT @p", parameters).Rewrite());
		}

		[Fact]
		public void ThePublicConnectionIsRefusedByTheLicenceCheck() {
			CouchbaseConnection publicConnection = new CouchbaseConnection("Server=localhost;N1QL Port=" + server.Port + ";User=ann;Password=secret");
			DbException error = Assert.ThrowsAny<DbException>(() => publicConnection.Open());
			Assert.IsType<LicenseException>(error.InnerException);
			Assert.Empty(server.Statements);
		}
	}
}
