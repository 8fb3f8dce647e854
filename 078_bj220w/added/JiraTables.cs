using System;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// The JIRA tables the part serves: each with the REST path that lists its rows, the JSON array that holds
    /// them (empty when the answer is the array itself) and its columns with the JSON path of each value (none for
    /// an input column, whose value is the one the WHERE gives).
    /// </summary>
    internal static class JiraTables {
        internal sealed class Def {
            public string Name;
            public string Path;
            public string Array;
            public string[][] Columns;
            /// <summary>
            /// The extra information of each column (name, value, ...) that the request builder reads; a column with
            /// an insert path (other:insertXPath) can be written.
            /// </summary>
            public string[][] Extra;
            /// <summary>Whether the part's builder (JqlBuilder) writes the request (the JQL search, a group's members), page by page.</summary>
            public bool Search;
        }

        private static readonly Def[] tables = {
            new Def { Name = "Projects", Path = "rest/api/2/project", Array = "", Columns = new[] {
                new[] { "Id", "id" }, new[] { "Key", "key" }, new[] { "Name", "name" }, new[] { "ProjectTypeKey", "projectTypeKey" } } },
            new Def { Name = "Issues", Path = "rest/api/2/", Array = "issues", Search = true, Columns = new[] {
                new[] { "Id", "id" }, new[] { "Key", "key" }, new[] { "Summary", "fields.summary" }, new[] { "StatusName", "fields.status.name" } },
                Extra = new[] {
                    new[] { "other:internalname", "id", "other:urlname", "id", "other:supportedoperators", "=,!=,IN,NOT_IN,>,<,>=,<=", "other:cudParameterName", "issueIdOrKey" },
                    new[] { "other:internalname", "key", "other:urlname", "key", "other:supportedoperators", "=,!=,IN,NOT_IN", "other:isCUDFilter", "true", "other:cudParameterName", "issueIdOrKey" },
                    new[] { "other:internalname", "summary", "other:fieldName", "summary", "other:urlname", "summary", "other:supportedoperators", "LIKE", "other:insertXPath", "fields/summary" },
                    new[] { "other:internalname", "status", "other:fieldName", "status", "other:urlname", "status", "other:supportedoperators", "=,!=,IN,NOT_IN" } } },
            new Def { Name = "Watchers", Path = "rest/api/2/issue/{IssueId}/watchers", Array = "watchers", Columns = new[] {
                new[] { "AccountId", "accountId" }, new[] { "DisplayName", "displayName" }, new[] { "IssueId", null } } },
            new Def { Name = "Users", Path = "rest/api/2/", Array = "values", Search = true, Columns = new[] {
                new[] { "AccountId", "accountId" }, new[] { "DisplayName", "displayName" }, new[] { "EmailAddress", "emailAddress" }, new[] { "GroupName", null }, new[] { "GroupId", null } },
                Extra = new[] { new string[0], new string[0], new string[0],
                    new[] { "other:urlname", "groupname", "other:supportedoperators", "=" }, new[] { "other:urlname", "groupId", "other:supportedoperators", "=" } } },
        };

        public static Def Find(string table) {
            foreach (Def def in tables) {
                if (string.Equals(def.Name, table, StringComparison.OrdinalIgnoreCase)) {
                    return def;
                }
            }
            return null;
        }

        public static TableInfo[] List(string catalog, string schema, string table) {
            List<TableInfo> result = new List<TableInfo>();
            foreach (Def def in tables) {
                if (table == null || string.Equals(def.Name, table, StringComparison.OrdinalIgnoreCase)) {
                    result.Add(new TableInfo(catalog, schema, def.Name, "TABLE", null, null, false, null));
                }
            }
            return result.ToArray();
        }

        public static ColumnInfo[] Columns(string catalog, string schema, string table) {
            Def def = Find(table);
            if (def == null) {
                return new ColumnInfo[0];
            }
            ColumnInfo[] columns = new ColumnInfo[def.Columns.Length];
            for (int i = 0; i < columns.Length; i++) {
                columns[i] = new MetaInfo(i, catalog, schema, def.Name, def.Name, def.Columns[i][0], def.Columns[i][0], (int)(def.Columns[i][0] == "Id" ? DbType.Int64 : DbType.String), 0, 2000, 0, 0, false, false, false, true, def.Extra == null || Array.IndexOf(def.Extra[i], "other:insertXPath") < 0, i == 0, false, null, def.Columns[i][1], def.Extra == null ? null : def.Extra[i]);
            }
            return columns;
        }

        public static bool IsOneOf(string name, params string[] names) {
            foreach (string candidate in names) {
                if (string.Equals(candidate, name, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }
    }
}
