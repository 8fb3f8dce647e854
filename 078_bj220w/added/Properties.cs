using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// A walk over the connection-property records of the property table (19 fields each: 0 name, 1 label,
    /// 2 type, 3 default, 4 allowed values, 5 description, 6 visible, ...); GetString reads a field of the
    /// current record.
    /// </summary>
    internal sealed class PropertyEnumerator {
        private readonly string[] records;
        private int position = -1;

        public PropertyEnumerator(string[] records) {
            this.records = records;
        }

        internal bool MoveNext() {
            position++;
            return (position + 1) * 19 <= records.Length;
        }

        internal string GetString(int field) {
            return records[position * 19 + field];
        }

        internal bool IsVisible() {
            return gp.vb(GetString(6), false);
        }
    }

    /// <summary>The connection properties of the part: their records, a property's description, the filter operators.</summary>
    internal static partial class JIRAConnectionProperties {
        private static string[] Records() {
            return new ConnectionProperties.ConnectionPropertyTable().GetPropertyMetadata();
        }

        internal static PropertyEnumerator GetProperties(string platform) {
            return new PropertyEnumerator(Records());
        }

        /// <summary>The description of a property (null for one the table does not hold).</summary>
        internal static string GetInfo(string name) {
            PropertyEnumerator properties = GetProperties(null);
            while (properties.MoveNext()) {
                if (string.Equals(properties.GetString(0), name, StringComparison.OrdinalIgnoreCase)) {
                    return properties.GetString(5);
                }
            }
            return null;
        }

        /// <summary>The operators the sys_connection_props filter takes.</summary>
        internal static string[] GetOperators() {
            return new string[] { "=", "LIKE" };
        }

        /// <summary>The SQL capabilities the provider reports (SELECT with WHERE, ORDER BY, LIMIT).</summary>
        internal static string GetSqlCap() {
            return "SELECT,WHERE,ORDERBY,LIMIT";
        }
    }

    /// <summary>
    /// The replication statuses kept for a connection (sys_syncstatus): none are kept by this part, so the walk
    /// is empty; SetQuery narrows it to a REPLICATE statement's tables.
    /// </summary>
    internal sealed class SyncStatusEnumerator {
        private readonly List<string[]> statuses = new List<string[]>();
        private int position = -1;
        private SqlReplicateStatement query;

        internal static SyncStatusEnumerator Create(Jira connection, string temporaryPath) {
            return new SyncStatusEnumerator();
        }

        internal void SetQuery(SqlReplicateStatement replicateStatement) {
            query = replicateStatement;
        }

        internal bool MoveNext() {
            return ++position < statuses.Count;
        }

        private string Field(int index) { return statuses[position][index]; }

        internal string GetReplicateId() { return Field(0); }
        internal string GetSource() { return Field(1); }
        internal string GetDestination() { return Field(2); }
        internal string GetQuery() { return Field(3); }
        internal DateTime GetLastModTime() { return DateTime.Parse(Field(4), System.Globalization.CultureInfo.InvariantCulture); }
        internal DateTime GetLastRunTime() { return DateTime.Parse(Field(5), System.Globalization.CultureInfo.InvariantCulture); }
        internal string GetStatus() { return Field(6); }
        internal string GetInfo() { return Field(7); }
        internal string GetRowsReplicated() { return Field(8); }
        internal string GetOther() { return Field(9); }
    }

    /// <summary>The queries that run on a connection (sys_sqlinfo): registered while they run.</summary>
    internal static class MultiManagedQuery {
        internal sealed class MultiQuery {
            public string id { get; internal set; }
            public string sql { get; internal set; }
            public DateTime created { get; internal set; }
            public bool executing { get; internal set; }
            public string connectionId { get; internal set; }
            public int count { get; internal set; }
        }

        private static readonly List<MultiQuery> queries = new List<MultiQuery>();

        internal static void Add(MultiQuery query) {
            lock (queries) {
                queries.Add(query);
            }
        }

        /// <summary>The queries of a connection (all when null), or the one of an id (all when null).</summary>
        internal static MultiQuery[] GetQueries(string connectionId, string id) {
            lock (queries) {
                return queries.FindAll(q => (connectionId == null || q.connectionId == connectionId) && (id == null || q.id == id)).ToArray();
            }
        }
    }
}
