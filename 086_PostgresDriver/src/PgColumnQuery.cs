/*
 * Builds a catalog query that returns every user column of one table, picked by its oid. For each
 * column it returns the type name, length, type modifier, nullability and whether the column is
 * part of the table's primary key. The constructor hands that SQL to the base query.
 * ContainsColumn then walks the rows, adds one MetaInfo per column to the caller's map and reports
 * whether a given column name appeared.
 */
using System;

namespace PostgresDriver {
    internal sealed class PgColumnQuery : MetaQueryBase {
        private string tableOid;
        protected internal PgColumnQuery(string tableOid, PostgresConnection connection)
            : base(BuildQuery(tableOid), connection) {
            this.tableOid = tableOid;
        }
        /// <summary>
        /// Select-list order sets the hf index used for each field in ContainsColumn, so reordering
        /// a line here needs the same change there.
        /// </summary>
        private static string BuildQuery(string tableOid) {
            SqlBuilder2 sql = new SqlBuilder2("SELECT ");
            sql.CM("current_database(),\n");
            sql.CM("n.nspname,\n");
            sql.CM("c.relname,\n");
            sql.CM("a.attname,\n");
            sql.CM("a.attnum,\n");
            sql.CM("t.typname,\n");
            // Enum types (typtype 'e') report a fixed length of 63 in place of t.typlen.
            sql.CM("CASE WHEN t.typtype IN('e') THEN 63 ELSE t.typlen END,\n");
            sql.CM("a.atttypmod,");
            // A column is NOT NULL when it is declared so or when its domain type is NOT NULL;
            // 'YES' here means the column is nullable.
            sql.CM("case a.attnotnull OR (t.typtype = 'd' AND t.typnotnull) WHEN 'false' THEN 'YES' ELSE 'NO' END,\n");
            sql.CM("CASE WHEN con.contype IS NULL THEN 'NO' ELSE 'YES' END, \n");
            sql.CM("CASE WHEN con.contype IS NULL THEN '' ELSE con.conname END\n");
            sql.CM("FROM pg_catalog.pg_namespace n\n");
            // The oid text is spliced straight into the join condition, so the query only ever
            // sees the one relation with that oid.
            sql.CM("JOIN pg_catalog.pg_class c ON c.relnamespace=n.oid AND c.oid=").CM(tableOid).CM("\n");
            sql.CM("JOIN pg_catalog.pg_attribute a ON (a.attrelid=c.oid)\n");
            sql.CM("JOIN pg_catalog.pg_type t ON a.atttypid=t.oid\n");
            sql.CM("LEFT JOIN pg_catalog.pg_constraint con ON a.attrelid=con.conrelid AND con.contype IN ('p')\n");
            sql.CM("AND a.attrelid=con.conrelid\n");
            // conkey is turned into space-separated text and padded with a space at each end, then
            // searched for the column number padded the same way: for conkey {1,12}, attnum 2
            // looks for " 2 " in " 1 12 " and finds nothing, while a bare search for "2" would
            // wrongly hit 12.
            sql.CM("AND strpos(rpad(lpad(array_to_String(con.conkey, ' '),length(array_to_String(con.conkey, ' '))+1),length(array_to_String(con.conkey, ' '))+2), rpad(lpad(a.attnum::text,length(a.attnum::text)+1),length(a.attnum::text)+2))>0\n");
            // attnum > 0 drops the system columns, which PostgreSQL numbers below zero.
            sql.CM("WHERE a.attnum>0\n");
            string query = sql.ToString();
            return query;
        }
        public bool ContainsColumn(string columnName, KeyValueMap<string, EvdeFen.Sql.MetaInfo> columns) {
            // Rewinds before the first row so that the Next() loop reads the whole result from the
            // start.
            Absolute(-1);
            bool found = false;
            while (Next()) {
                string catalog = Convert.ToString(hf(0));
                string schema = Convert.ToString(hf(1));
                string table = Convert.ToString(hf(2));
                string column = Convert.ToString(hf(3));
                string ordinal = Convert.ToString(hf(4));
                string typeName = Convert.ToString(hf(5));
                string length = Convert.ToString(hf(6));
                string typeModifier = Convert.ToString(hf(7));
                string nullable = Convert.ToString(hf(8));
                string isKey = Convert.ToString(hf(9));
                string keyName = Convert.ToString(hf(10));
                int modifier = MetaQueryBase.T(typeModifier, -1);
                int size = MetaQueryBase.T(length, -1);
                bool isGenerated = false;
                // This query selects no default or generated information, so these stay null and
                // false for every column.
                string defaultValue = null;
                EvdeFen.Sql.MetaInfo info = ColumnQuery.o(L(), catalog, schema, table, column, MetaQueryBase.T(ordinal, -1), defaultValue, typeName, size, modifier, tableOid, MetaQueryBase.d(isKey, false), keyName, MetaQueryBase.d(nullable, false), isGenerated);
                string keyFormat = "[{0}][{1}]";
                string[] keyParts = new string[2];
                keyParts[0] = tableOid;
                keyParts[1] = column;
                string key = StringChecks.YG(keyFormat, keyParts);
                columns.Ak(key, info);
                // After the first match the comparison stops, but the loop still runs to the end
                // so every column lands in the map; the match is an exact, case-sensitive string
                // comparison.
                if (!found) {
                    found = column.Equals(columnName);
                }
            }
            return found;
        }
    }

}
