using System.Collections.Generic;
using System.Data.Common;

using EvdeFen.Sql;

namespace bj220w {
	// sys_syncstatus: Shows the status of any replication that has been run in this session.
	// Columns:
	// ReplicateId (string) [KEY] The unique ID (GUID) of this replicate.
	// Source (string) The source line of this replicate.
	// Destination (string) The destination line of this replicate.
	// Query (string) The query portion of this replicate.
	// LastModTime (datetime) The latest last modified time of a row inserted/updated in this replicate.
	// LastRunTime (datetime) The latest time this replicate was run.
	// Status (string) The status of this replicate after all replication is complete.
	// Info (string) Extra status information.
	// AffectedRows (string) The total number of rows inserted/updated/deleted by this replicate.
	// Other (string) Other miscellaneous information about the replication.
	internal sealed class Jira_SyncStatus : InternalTable {
		/// <summary>
		/// Exposed as sys_syncstatus: status of replications kept under the connection's temporary
		/// path.
		/// </summary>
		public Jira_SyncStatus() : base("sys_syncstatus") {
		}

		public override void init()
		{
			ColumnCount = 10;

			this.con = new InternalTable.ConDef[0];

			this.columns = new ColumnInfo[ColumnCount + this.con.Length];

			this.columns[ReplicateId] = createColumnString(ReplicateId, "ReplicateId", 255);
			this.columns[Source] = createColumnString(Source, "Source", 4000);
			this.columns[Destination] = createColumnString(Destination, "Destination", 4000);
			this.columns[Query] = createColumnString(Query, "Query", 4000);
			this.columns[LastModTime] = createColumnDateTime(LastModTime, "LastModTime");
			this.columns[LastRunTime] = createColumnDateTime(LastRunTime, "LastRunTime");
			this.columns[Status] = createColumnString(Status, "Status", 255);
			this.columns[Info] = createColumnString(Info, "Info", 255);
			this.columns[RowsReplicated] = createColumnBytes(RowsReplicated, "AffectedRows");
			this.columns[Other] = createColumnString(Other, "Other", 4000);

			base.init();
		}

		public override List<IRow> select(IDataAccess da, SqlQueryStatement statement, QueryParameterCollection parms) {
			JIRADataSource connection = (JIRADataSource)da;
			// The Query criterion, if given, is parsed as SQL to narrow the statuses to that
			// replicate.
			string query = getValueFromCriteria(statement, "Query", parms);

			return GetSyncStatus(query, (Jira)connection.GetConnection());
		}

		private List<IRow> GetSyncStatus(string queryString, Jira connection)
		{
			List<IRow> rs = new List<IRow>();

			EvdeFen.Sql.SqlReplicateStatement replicateStatement = null;
			// Parse the query string, if any.
			if (!Global.IsNullOrEmpty(queryString)) {
				// A malformed query string fails in the parser here before any status is read.
				EvdeFen.Sql.SqlStatement stmt = EvdeFen.Sql.SqlParser.Parse(queryString).GetStatement();
				replicateStatement = stmt.GetReplicate();
			}
			
			SyncStatusEnumerator eStatuses = SyncStatusEnumerator.Create(connection, connection.GetTemporaryPath());

			// Passing null when no query was given leaves the enumeration unfiltered.
			eStatuses.SetQuery(replicateStatement);
			while (eStatuses.MoveNext()) {
				// Rows here are filled by column name, unlike the indexed rows in the other
				// tables.
				IRow row = VectorUtils.CreateRow();
				row.AddColumnValue("ReplicateId", eStatuses.GetReplicateId());
				row.AddColumnValue("Source", eStatuses.GetSource());
				row.AddColumnValue("Destination", eStatuses.GetDestination());
				row.AddColumnValue("Query", eStatuses.GetQuery());

				if  (eStatuses.GetLastModTime() != null) {
					// Times are written as ISO-style text, e.g. "2020-01-02T03:04:05" followed by
					// the offset; a null time leaves the column null.
					row.AddColumnValue("LastModTime", eStatuses.GetLastModTime().ToString("yyyy-MM-dd'T'HH:mm:ssZ"));
				}else{
					row.AddColumnValue("LastModTime", null);
				}

				if  (eStatuses.GetLastRunTime() != null)	{
					row.AddColumnValue("LastRunTime", eStatuses.GetLastRunTime().ToString("yyyy-MM-dd'T'HH:mm:ssZ"));
				}else{
					row.AddColumnValue("LastRunTime", null);
				}

				row.AddColumnValue("Status", eStatuses.GetStatus());
				row.AddColumnValue("Info", eStatuses.GetInfo());
				// The replicated-row count goes into the column named AffectedRows, as text.
				row.AddColumnValue("AffectedRows", string.Empty + eStatuses.GetRowsReplicated());
				row.AddColumnValue("Other", eStatuses.GetOther());
				rs.Add(row);
			}
			
			return rs;
		}

		public static readonly int ReplicateId = 0;
		public static readonly int Source = 1;
		public static readonly int Destination = 2;
		public static readonly int Query = 3;
		public static readonly int LastModTime = 4;
		public static readonly int LastRunTime = 5;
		public static readonly int Status = 6;
		public static readonly int Info = 7;
		public static readonly int RowsReplicated = 8;
		public static readonly int Other = 9;
	}
};
