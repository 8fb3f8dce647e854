using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using rqo220f;
using Xunit;

namespace BackEnd.Tests.Provider088 {
	using CacheOption = rqo220f.SqlCacheOption;
	using ReplicateStatement = rqo220f.SqlReplicateStatement;

	/// <summary>
	/// The REPLICATE status store of the QuickBooks provider piece (088) over its cache provider's data-access layer
	/// (CacheProviderAccess), whose next layer here is a status table kept in memory.
	/// </summary>
	public class SyncStatusStoreTests {
		private static readonly string[] Names = { "_id", "ReplicateId", "Source", "Destination", "Query", "LastModTime", "LastRunTime", "Status", "Info", "AffectedRows", "Other" };

		/// <summary>The bottom layer: the status table's columns, the statements run on it, its one row.</summary>
		private sealed class StatusTable : ProxyIDataAccess {
			public readonly List<SqlStatement> Statements = new List<SqlStatement>();
			public readonly List<QueryParameterCollection> Parameters = new List<QueryParameterCollection>();
			public Dictionary<string, object> Row;
			private SQLQuery query;

			public StatusTable() : base(null, null) {
			}

			public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
				return Array.ConvertAll(Names, name => new ColumnInfo(name, 16, 4000));
			}

			public override IDataStatement CreateStatement(SQLQuery query) {
				this.query = query;
				return null;
			}

			public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
				SqlStatement run = query.GetQuery().GetStatement();
				Statements.Add(run);
				Parameters.Add(parameters);
				if (run is SqlInsertStatement) {
					Row = new Dictionary<string, object>();
					for (int i = 0; i < run.GetColumns().Size(); i++) Row[run.GetColumns().Get(i).GetColumnName()] = parameters.Get(i).GetOriginalValue();
				}
				return new Rows(Row);
			}
		}

		private sealed class Rows : IResultSet {
			private readonly Dictionary<string, object> row;
			private bool read;

			public Rows(Dictionary<string, object> row) { this.row = row; }
			public bool Next() { bool next = row != null && !read; read = true; return next; }
			public bool Previous() { return false; }
			public bool Absolute(int index) { return false; }
			public void Close() { }
			public ColumnInfo[] GetMetadata() { return Array.ConvertAll(Names, name => new ColumnInfo(name, 16, 4000)); }
			public object GetValue(int index) { object value; return row.TryGetValue(Names[index], out value) ? value : null; }
			public object GetValue(int index, int dataType) { return GetValue(index); }
			public int GetColumnCount() { return Names.Length; }
			public int GetRowsAffected() { return row == null ? 0 : 1; }
			public void AddNextPageWatcher(INextPageWatcher watcher) { }
		}

		[Fact]
		public void UpsertWritesTheStatusWithParametersAndLoadReadsItBack() {
			StatusTable table = new StatusTable();
			CacheProviderAccess cache = new CacheProviderAccess(null, table, new li(), new NameMap());
			SyncStatusStore store = SyncStatusStore.Create(new StatusStoreConnection(new Dictionary<string, string>(), cache, null, null, "c1", null), new ReplicateStatusOptions());
			ReplicateStatement replicate = new ReplicateStatement(null);
			replicate.SetTable(new SqlTable("Invoices"));
			replicate.GetOptions().Add(new CacheOption("ReplicateId", new SqlValueExpression(SqlValueType.STRING, "r1")));
			nt runTime = new nt(new DateTime(2024, 5, 1, 10, 0, 0));

			store.Upsert(replicate, null, runTime, "S", "3 rows", 3, null);
			store.Load(replicate);

			SqlStatement insert = table.Statements.Find(statement => statement is SqlInsertStatement);
			Assert.Equal("EVDEFEN_SYNC_STATUS", insert.GetTableName());
			Assert.DoesNotContain("3 rows", insert.ToString());
			Assert.Equal(SyncStatusStore.ComputeId(replicate, "r1", null, null), table.Row["_id"]);
			Assert.True(store.MoveNext());
			Assert.Equal("S", store.GetStatus());
			Assert.Equal("3 rows", store.GetInfo());
			Assert.Equal(3, store.GetAffectedRows());
			Assert.Same(runTime, store.GetLastRunTime());
			Assert.Equal("r1", store.GetReplicateId());
		}
	}
}
