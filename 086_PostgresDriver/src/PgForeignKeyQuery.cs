/*
 * Builds and runs a PostgreSQL catalog query that returns one row per column pair of each matching
 * foreign key, then turns those rows into ForeignKeyInfo objects. The constructor builds the SQL
 * in the static BuildQuery before the base constructor runs, so the filters come only from the
 * arguments and from the connection's schema and privilege lists. byForeignSide decides whether
 * the schema and table arguments match the referencing table (fkns, fkc) or the referenced one
 * (pkns, pkc). ReadForeignKeys reads each row by index in the outer SELECT order, so the two lists
 * must stay aligned.
 */
using System;

namespace PostgresDriver {
    internal sealed class PgForeignKeyQuery : MetaQueryBase {
        private static string BuildQuery(PostgresConnection connection, string schema, string table, bool byForeignSide) {
            SqlBuilder2 sql = new SqlBuilder2("SELECT current_database(), ");
            sql.CM("pkschema, pktable, pkcolumn, fkschema, fktable, fkcolumn, fkname, ");
            sql.CM("pkname, deff, ");
            // key_pos is the column's 1-based position in the key.
            sql.CM("key_pos ");
            sql.CM("FROM (SELECT ");
            sql.CM("pkns.nspname pkschema, pkc.relname pktable, pkcol.attname pkcolumn, ");
            sql.CM("fkns.nspname fkschema, fkc.relname fktable, fkcol.attname fkcolumn, ");
            sql.CM("fkcnstr.conname fkname, pkcnstr.conname pkname, ");
            // The CASE gives 5 when the constraint is both deferrable and deferred, 6 when it is
            // only deferrable and 7 otherwise; ReadForeignKeys reads this value as column 9.
            sql.CM("CASE WHEN fkcnstr.condeferrable AND fkcnstr.condeferred THEN 5 WHEN fkcnstr.condeferrable THEN 6 ELSE 7 END deff, ");
            sql.CM("key_pos, ");
            sql.CM("rpad(lpad(array_to_String(fkcnstr.conkey, ' '),length(array_to_String(fkcnstr.conkey, ' '))+1),length(array_to_String(fkcnstr.conkey, ' '))+2) fconkey ");
            sql.CM("FROM pg_constraint fkcnstr ");
            sql.CM("JOIN pg_class pkc ON fkcnstr.confrelid = pkc.oid ");
            sql.CM("JOIN pg_namespace pkns ON pkns.oid = pkc.relnamespace ");
            sql.CM("JOIN pg_attribute  pkcol ON pkcol.attrelid = pkc.oid ");
            sql.CM("JOIN pg_class fkc  ON (fkcnstr.conrelid = fkc.oid AND fkcnstr.contype='f') ");
            sql.CM("JOIN pg_namespace  fkns ON fkns.oid = fkc.relnamespace ");
            sql.CM("JOIN pg_attribute  fkcol ON fkcol.attrelid = fkc.oid ");

            // Both keys are read at the same array position, which pairs each foreign-key column
            // with the referenced column at the same place in confkey. generate_series covers the
            // 32 columns a key can have at most.
            sql.CM("JOIN pg_catalog.generate_series(1, 32) key_pos ON ");
            sql.CM("     fkcnstr.conkey[key_pos] = fkcol.attnum ");
            sql.CM(" AND fkcnstr.confkey[key_pos] = pkcol.attnum ");

            // pkname comes from the referenced table's primary-key constraint (contype 'p'), and
            // because the join is inner, a referenced table without such a constraint contributes
            // no rows.
            sql.CM(" JOIN pg_constraint pkcnstr ON pkcnstr.conrelid = pkc.oid AND pkcnstr.contype IN ('p') ");
            // relkind 'r' and 'f' limit both sides to ordinary and foreign tables. Everything from
            // here to the closing ') T' sits inside the derived table, so every filter applies
            // before the outer SELECT.
            sql.CM("WHERE pkc.relkind IN ('r', 'f') AND fkc.relkind IN ('r', 'f') ");
            sql.CM(" AND (");
            sql = j(sql, "pkns.nspname");
            sql.CM(") AND (");
            sql = j(sql, "fkns.nspname");
            sql.CM(") ");
            // The schema argument filters the referencing side when byForeignSide is true and the
            // referenced side otherwise, while the connection's ignored and browsable lists below
            // are applied to both sides.
            if (!StringChecks.JY(schema)) {
                c(sql.CM(" AND "), byForeignSide ? "fkns.nspname" : "pkns.nspname", schema, "");
            }

            string[] ignoredSchemas = connection.GetIgnoredSchemas();
            if (ignoredSchemas != null) {
                m(sql.CM(" AND "), "pkns.", ignoredSchemas, true);
                m(sql.CM(" AND "), "fkns.", ignoredSchemas, true);
            }

            string[] browsableSchemas = connection.GetBrowsableSchemas();
            if (browsableSchemas != null) {
                m(sql.CM(" AND "), "pkns.", browsableSchemas, false);
                m(sql.CM(" AND "), "fkns.", browsableSchemas, false);
            }

            // The privilege list is consulted only when no table name is given, and then it is
            // applied to both the referenced and the referencing table OIDs.
            if (!StringChecks.JY(table)) {
                c(sql.CM(" AND "), byForeignSide ? "fkc.relname" : "pkc.relname", table, "");
            } else {
                string[] privileges = connection.GetPrivilegeList();
                if (privileges != null && privileges.Length > 0) {
                    m(sql, "pkc.oid", privileges);
                    m(sql, "fkc.oid", privileges);
                }
            }

            sql.CM(") T");
            string query = sql.ToString();
            return query;
        }

        public EvdeFen.Sql.ForeignKeyInfo[] ReadForeignKeys() {
            Absolute(-1);
            ForeignKeyCollector collector = new ForeignKeyCollector();
            while (Next()) {
                // Indexes follow the outer SELECT: 0 is the database, 1 to 3 are the referenced
                // schema, table and column, 4 to 6 the referencing ones, then 7 fkname, 8 pkname,
                // 9 deff and 10 key_pos. One catalog value serves both sides because the query
                // reads only current_database().
                string catalog = (string)hf(0);
                string pkschema = (string)hf(1);
                string pktable = (string)hf(2);
                string pkcolumn = (string)hf(3);
                string fkschema = (string)hf(4);
                string fktable = (string)hf(5);
                string fkcolumn = (string)hf(6);
                string fkname = (string)hf(7);
                string pkname = (string)hf(8);
                int deferrability = MetaQueryBase.T(
                    Convert.ToString(hf(9)), 0
                );
                int keySeq = MetaQueryBase.T(
                    Convert.ToString(hf(10)), 1
                );
                collector.r(
                    new EvdeFen.Sql.ForeignKeyInfo((short)keySeq, catalog, pkschema, pktable, pkcolumn,
                        catalog, fkschema, fktable, fkcolumn, pkname, fkname, deferrability,
                        null
                    )
                );
            }

            EvdeFen.Sql.ForeignKeyInfo[] result = collector.S();
            return result;
        }

        public PgForeignKeyQuery(string schema, string table,
            bool byForeignSide, PostgresConnection connection
        ) : base(
            BuildQuery(connection, schema, table, byForeignSide), connection
        ) {
        }
    }
}
