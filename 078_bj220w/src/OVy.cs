/*
 * Answers table requests by concatenating fixed arrays chosen by the requested type names: K for
 * "views" and T for "table", in request order. Any other names are ignored. For example, types
 * {"table","views"} gives T followed by K. types must not be null.
 */
namespace bj220w {
    using EvdeFen.Sql;
    
    internal partial class OVy : ProxyIDataAccess {
        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
            TableInfo[] tables = new TableInfo[0];
            for (int i = 0; (i < types.Length); i = (i + 1)) {
                if (gp.vS(types[i], "views")) {
                    tables = this.Append(tables, K);
                }
                else {
                    if (gp.vS(types[i], "table")) {
                        tables = this.Append(tables, T);
                    }
                }

            }

            return tables;
        }
        
        private TableInfo[] Append(TableInfo[] first, TableInfo[] second) {
            // The result is sized for both inputs, with first placed at offset 0 and second at
            // first.Length.
            TableInfo[] combined = new TableInfo[(first.Length + second.Length)];
            NDg.K(first, 0, combined, 0, first.Length);
            NDg.K(second, 0, combined, first.Length, second.Length);
            return combined;
        }
        
        static OVy() {
            // All arrays start empty, so results stay empty until they are assigned.
            T = new TableInfo[0];
            K = new TableInfo[0];
            w = new SchemaInfo[0];
        }
        
        public override SchemaInfo[] GetSchemas(string catalog) {
            return w;
        }
    }
}
