/*
 * Builds a query that lists relations from pg_class in the shape of information_schema tables,
 * with catalog, schema, name, type, an updatable flag and the description, and reads the rows into
 * TableInfo objects. The kinds argument decides which relkinds are selected, and the schema, the
 * table, the connection's ignored and browsable schema lists and its privilege list narrow the
 * result. DataAccessFactory.isRegistered switches between two SQL forms. One left-joins
 * information_schema.views and takes materialized views from relkind 'm'. The other detects them
 * from the view definition and can add a UNION ALL branch for external tables.
 */
using System;

namespace PostgresDriver {
    internal sealed class PgTableQuery : MetaQueryBase {
        protected internal PgTableQuery(string schema, string table, PostgresConnection connection, ItemList<string> kinds)
            : base(BuildQuery(connection, schema, table, kinds), connection) {
        }

        private static string BuildQuery(PostgresConnection connection, string schema, string table, ItemList<string> kinds) {
            SqlBuilder2 sql = new SqlBuilder2("SELECT current_database() AS table_catalog, ");
            sql.CM("nc.nspname AS table_schema, ");
            sql.CM("c.relname AS table_name, ");
            // The first WHEN that matches wins, so every relation in a pg_temp_ schema, a plain
            // table included, is reported as LOCAL TEMPORARY.
            sql.CM("(CASE WHEN (nc.nspname ~~ like_escape('pg!_temp!_%'::text, '!'::text)) THEN 'LOCAL TEMPORARY' ");
            sql.CM("WHEN (c.relkind = 'r') THEN '").CM("TABLE").CM("' ");
            if (!DataAccessFactory.isRegistered) {
                // In this form materialized views are told apart from plain views by a pattern
                // match on pg_get_viewdef, because only relkind 'v' is tested.
                sql.CM("WHEN c.relkind = 'v' THEN CASE WHEN pg_get_viewdef(c.oid) ~* " +
                    "'\\\\s*CREATE\\\\s+MATERIALIZED\\\\s+VIEW.*' THEN '").CM("MATERIALIZED VIEW").CM("' ELSE '").CM("VIEW").CM("' END ");

            } else {
                sql.CM("WHEN (c.relkind = 'v') THEN '").CM("VIEW").CM("' ");
                sql.CM("WHEN (c.relkind = 'm') THEN '").CM("MATERIALIZED VIEW").CM("' ");
            }

            sql.CM("WHEN (c.relkind = 'f') THEN '").CM(MetaQueryBase.N).CM("' ");
            sql.CM("WHEN (c.relkind = 'p') THEN '").CM("PARTITION").CM("' ");
            sql.CM("ELSE NULL::text END) AS table_type, ");
            // Without the views join every non-view is YES and every view is NO; with the join, a
            // view is YES when information_schema.views reports it as updatable.
            if (!DataAccessFactory.isRegistered) {
                sql.CM("(CASE WHEN c.relkind NOT IN ('v') THEN 'YES' ");
            } else {
                sql.CM("(CASE WHEN v.is_updatable='YES' OR c.relkind NOT IN ('v') THEN 'YES' ");
            }

            sql.CM(" ELSE 'NO' END) AS is_updatable, ");
            sql.CM("obj_description(c.oid, 'pg_class')\n");
            sql.CM("FROM ((pg_namespace nc JOIN pg_class c ON nc.oid = c.relnamespace");
            // From server version 10, relispartition = false in the join condition leaves
            // partition child tables out unless partition browsing is enabled on the connection.
            if (connection.Xf() >= 10 && !connection.BrowsePartitionsEnabled()) {
                sql.CM(" AND c.relispartition = false");
            }

            sql.CM(") ");
            if (DataAccessFactory.isRegistered) {
                sql.CM("LEFT JOIN information_schema.views v ON (v.table_schema = nc.nspname " +
                    "AND v.table_name = c.relName AND c.relkind IN ('v'))");
            }

            sql.CM(")\nWHERE c.relkind IN ").CM("(");
            bool needComma = false;
            // Each kind is written verbatim, so the entries must already be quoted literals: 'r'
            // and 'v' give IN ('r','v'). needComma keeps the separator off the first entry.
            using (SequenceEnumerator<string> kindEnumerator = kinds.m()) {
                while (kindEnumerator.MoveNext()) {
                    string kind = kindEnumerator.Current;
                    if (needComma) {
                        sql.CM(",");
                    }

                    sql.CM(kind);
                    needComma = true;
                }
            }

            sql.CM(")");
            sql.CM(" AND ");
            sql = j(sql, "nc.nspname");
            if (!StringChecks.JY(schema)) {
                c(sql.CM(" AND "), "nc.nspname", schema, "");
            }

            string[] ignoredSchemas = connection.GetIgnoredSchemas();
            if (ignoredSchemas != null) {
                m(sql.CM(" AND "), "nc.", ignoredSchemas, true);
            }

            string[] browsableSchemas = connection.GetBrowsableSchemas();
            if (browsableSchemas != null) {
                m(sql.CM(" AND "), "nc.", browsableSchemas, false);
            }

            if (!StringChecks.JY(table)) {
                c(sql.CM(" AND "), "c.relname", table, "");
            } else {
                // The privilege list is applied only when no table name was given.
                string[] privileges = connection.GetPrivilegeList();
                if (privileges != null && privileges.Length > 0) {
                    m(sql, "c.oid", privileges);
                }
            }

            if (!DataAccessFactory.isRegistered) {
                bool hasForeign = false;
                using (SequenceEnumerator<string> kindEnumerator = kinds.m()) {
                    while (kindEnumerator.MoveNext()) {
                        string kind = kindEnumerator.Current;
                        if (kind.Equals("'f'")) {
                            hasForeign = true;
                            break;
                        }
                    }
                }

                // The branch is added only when kinds holds the quoted literal 'f'. Its six
                // columns mirror the first SELECT so the UNION ALL lines up, WHERE 1=1 lets each
                // optional filter start with AND, and only the schema and table filters apply
                // here.
                if (hasForeign) {
                    sql.CM("\nUNION ALL (\n");
                    sql.CM("SELECT current_database() AS table_catalog, ");
                    sql.CM("et.schemaname AS table_schema, et.tablename AS table_name, ");
                    sql.CM("'").CM(MetaQueryBase.N).CM("' AS table_type, 'YES' AS is_updatable, '' AS description\n");
                    sql.CM("FROM SVV_EXTERNAL_TABLES AS et WHERE 1=1\n");
                    if (!StringChecks.JY(schema)) {
                        c(sql.CM(" AND "), "schemaname", schema, "et.");
                    }

                    if (!StringChecks.JY(table)) {
                        c(sql.CM(" AND "), "tablename", table, "et.");
                    }

                    sql.CM(")");
                }
            }

            string query = sql.ToString();
            return query;
        }

        public EvdeFen.Sql.TableInfo[] ReadTables(bool keepNativeTypes) {
            Absolute(-1);
            ItemList<EvdeFen.Sql.TableInfo> tables = new ItemList<EvdeFen.Sql.TableInfo>();
            while (Next()) {
                string catalog = (string)hf(0);
                string schema = (string)hf(1);
                string tableName = (string)hf(2);
                string tableType = (string)hf(3);
                string updatable = (string)hf(4);
                string description = (string)hf(5);
                ItemList<string> extraInfo = new ItemList<string>();
                // extraInfo pairs the IsUpdateable name with the row's YES or NO value.
                extraInfo.Add("IsUpdateable");
                extraInfo.Add(updatable);
                // Unless keepNativeTypes is set, the extra types collapse to the two basic ones:
                // MATERIALIZED VIEW becomes VIEW, while PARTITION and MetaQueryBase.N become
                // TABLE. LOCAL TEMPORARY and any other type pass through unchanged, and a null
                // description becomes an empty string.
                string reportedType = tableType;
                if (!keepNativeTypes) {
                    if (StringChecks.iR(tableType, "MATERIALIZED VIEW")) {
                        reportedType = "VIEW";
                    } else {
                        if (StringChecks.iR(tableType, "PARTITION")) {
                            reportedType = "TABLE";
                        } else {
                            if (StringChecks.iR(tableType, MetaQueryBase.N)) {
                                reportedType = "TABLE";
                            }
                        }
                    }
                }

                EvdeFen.Sql.TableInfo info = new EvdeFen.Sql.TableInfo(catalog, schema, tableName, reportedType, "",
                    description == null ? "" : description, false, extraInfo);
                tables.Add(info);
            }

            EvdeFen.Sql.TableInfo[] result = tables.B();
            return result;
        }

    }

}
