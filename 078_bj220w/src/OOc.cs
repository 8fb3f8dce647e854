/*
 * Returns the fixed arrays j and t for every table and schema request, ignoring all filter
 * arguments.
 */
namespace bj220w {
    using EvdeFen.Sql;
    
    internal partial class OOc : ProxyIDataAccess {
        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
            return j;
        }
        
        static OOc() {
            h = false;
        }
        
        public override SchemaInfo[] GetSchemas(string catalog) {
            return t;
        }
    }
}
