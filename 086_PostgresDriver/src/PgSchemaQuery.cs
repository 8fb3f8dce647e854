/*
 * Builds a query that lists the schemas of the current database, filtered by the connection's
 * privilege list and its ignored and browsable schema lists. ReadSchemas turns each row into a
 * SchemaInfo from the catalog and schema name, with null as the third argument.
 */
namespace PostgresDriver {
    internal sealed class PgSchemaQuery : MetaQueryBase {
        protected internal PgSchemaQuery(PostgresConnection connection)
            : base(BuildQuery(connection), connection) { }

        private static string BuildQuery(PostgresConnection connection) {
            SqlBuilder2 sql = new SqlBuilder2("SELECT ");
            sql.CM("current_database() AS catalog_name,\n");
            sql.CM("n.nspname AS schema_name\n");
            sql.CM("FROM pg_catalog.pg_namespace n\n");
            sql.CM("WHERE ");
            sql = j(sql, "n.nspname");
            string[] privileges = connection.GetPrivilegeList();
            // The namespace-oid privilege condition is added only when the connection has a
            // non-empty privilege list.
            if (privileges != null && privileges.Length > 0) {
                i(sql, "n.oid");
            }
            string[] ignoredSchemas = connection.GetIgnoredSchemas();
            if (ignoredSchemas != null) {
                m(sql.CM(" AND "), "n.", ignoredSchemas, true);
            }

            string[] browsableSchemas = connection.GetBrowsableSchemas();
            if (browsableSchemas != null) {
                m(sql.CM(" AND "), "n.", browsableSchemas, false);
            }

            string query = sql.ToString();
            return query;
        }

        public EvdeFen.Sql.SchemaInfo[] ReadSchemas() {
            // Rewinds before the first row so that every row is read.
            Absolute(-1);
            ItemList<EvdeFen.Sql.SchemaInfo> schemas = new ItemList<EvdeFen.Sql.SchemaInfo>();
            while (Next()) {
                string catalog = (string)hf(0);
                string schema = (string)hf(1);
                EvdeFen.Sql.SchemaInfo info = new EvdeFen.Sql.SchemaInfo(catalog, schema, null);
                schemas.Add(info);
            }

            EvdeFen.Sql.SchemaInfo[] result = schemas.B();
            return result;
        }
    }

}
