using System;

namespace bj220w {
    /// <summary>
    /// System table returning the connection hierarchy definition for each known context.
    /// </summary>
    internal sealed class ConnectionHierarchyTable : VNL {

        #region Constants & Read-only Variables
        public static readonly int K = 0;
        public static readonly int r = 1;
        /// <summary>
        /// Context names start with an underscore; the resource name is the same text without it.
        /// </summary>
        public static readonly String[] e = new String[] { "_ado", "_synch", "_datahubh" };
        #endregion

        public ConnectionHierarchyTable()
            : base("sys_connection_hierarchy") {
        }
        public override void un() {
            bhn = 2; // NOTE: Properties must be set: FieldCount, and Fields
            s = new SystemTableColumn[0];
            bhm = new EvdeFen.Sql.ColumnInfo[bhn + s.Length];
            bhm[ConnectionHierarchyTable.K] = K(ConnectionHierarchyTable.K, "Context", 255);
            bhm[ConnectionHierarchyTable.r] = K(ConnectionHierarchyTable.r, "Definition", 20000);
            base.un();
        }
        public override VBA<ValueRow> gx(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement query, EvdeFen.Sql.QueryParameterCollection parameters) {
            string context = h(query, "Context", parameters);
            VBA<ValueRow> rows = new VBA<ValueRow>();
            for (int i = 0; i < ConnectionHierarchyTable.e.Length; i++) {
                string name = ConnectionHierarchyTable.e[i];
                // With no Context criterion every context is returned; otherwise only the ones
                // matching it.
                if (context == null || gp.vS(context, name)) {
                    String resourceName = name.Substring(1);
                    String definition;
                    try {
                        definition = (String)gp.Et("HierarchyData", resourceName);
                    }
                    catch (Exception ex) {
                        // A missing or unreadable resource aborts the whole query, naming the
                        // resource that failed.
                        throw pj.T("Core", "Error reading the resource file : '{0}'", ex, resourceName);
                    }
                    NDI row = new NDI(bhm.Length);
                    row.r(bhm.Length);
                    row.i(ConnectionHierarchyTable.K, name);
                    row.i(ConnectionHierarchyTable.r, definition);
                    ValueRow record = new NLW(new NIF("", new NLR(false, T, row, null)), true);
                    rows.Add(record);
                }
            }
            return rows;
        }
    }
}
