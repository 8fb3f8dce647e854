using System.Collections.Generic;
using System.Data.Common;

using EvdeFen.Sql;

namespace bj220w {
	// sys_querystats: Shows all queries that are currently running, as well as the current progress on each query.
	// Columns:
	// Id (string) [KEY] Indexed The client-assigned unique ID for this query. Used to kill this query from another connection.
	// Sql (string) The SQL that is currently running.
	// StartTime (datetime) The start time of this query.
	// IsRunning (string) Whether or not this query is currently running. False if this query has finished but not yet been disposed.
	// AffectedRows (string) The number of rows this query has returned, or, if an UPDATE/DELETE/INSERT command, the number of rows this query affected.
	internal sealed class Jira_QueryStats : InternalTable {
		/// <summary>
		/// Exposed as sys_querystats: one row per query tracked by MultiManagedQuery.
		/// </summary>
		public Jira_QueryStats() : base("sys_querystats") {
		}

		public override void init()
		{
			ColumnCount = 5;

			this.con = new InternalTable.ConDef[0];

			this.columns = new ColumnInfo[ColumnCount + this.con.Length];

			this.columns[Id] = createColumnString(Id, "Id", 255);
			this.columns[Sql] = createColumnString(Sql, "Sql", 255);
			this.columns[StartTime] = createColumnDateTime(StartTime, "StartTime");
			this.columns[IsRunning] = createColumnString(IsRunning, "IsRunning");
			this.columns[AffectedRows] = createColumnBytes(AffectedRows, "AffectedRows");

			base.init();
		}

		public override List<IRow> select(IDataAccess da, SqlQueryStatement statement, QueryParameterCollection parms) {
			string connectionId = getValueFromCriteria(statement, "Id", parms);
			string connectionId2 = getValueFromCriteria(statement, "ConnectionId", parms);

			// Arguments are passed as (ConnectionId, Id), matching GetQueryStats' parameter order;
			// swapping them changes the filter.
			return GetQueryStats(connectionId2, connectionId);
		}

		private List<IRow> GetQueryStats(string ConnectionId, string Id) {
		    List<IRow> ll = new List<IRow>();
		    // Either filter may be null when absent from the criteria.
		    MultiManagedQuery.MultiQuery[] l = MultiManagedQuery.GetQueries(ConnectionId, Id);
		    foreach (MultiManagedQuery.MultiQuery l2 in l) {
		        ll.Add(getRow(l2));
		    }
		    return ll;
		}
		
		private IRow getRow(MultiManagedQuery.MultiQuery x) {
	        Table row = new Table(columns.Length);
	        row.Resize(columns.Length);
	        row[Id] = x.id;
	        row[Sql] = x.sql;
	        row[StartTime] = x.created == null ? null : x.created.ToString("yyyy-MM-dd HH:mm:ss");
	        row[IsRunning] = x.executing ? "true" : "false";
	        // Concatenation turns the count into its decimal text, e.g. 42 becomes "42".
	        row[AffectedRows] = string.Empty + x.count;
	        return new PropRow(new Prop("", new BaseRow(false, TableDef, row, null)), true);
		}

		public static readonly int Id = 0;
		public static readonly int Sql = 1;
		public static readonly int StartTime = 2;
		public static readonly int IsRunning = 3;
		public static readonly int AffectedRows = 4;
	}
};
