namespace bj220w {
    /// <summary>
    /// Extra column definition for a system table; K holds the column name and r its value.
    /// </summary>
    internal sealed class SystemTableColumn {
        public readonly string K;
        public readonly string r;

        VNX owner;
        public SystemTableColumn(string name, string value) {
            K = name;
            r = value;
        }
        public void y(VNX table) {
            owner = table;
        }
        /// <summary>
        /// Requires y to have been called first, because owner is dereferenced. When owner.N is
        /// set, every name is passed through gp.Vc before use.
        /// </summary>
        public EvdeFen.Sql.ColumnInfo a(int ordinal, string tableName) {
            return new EvdeFen.Sql.MetaInfo(ordinal, (owner.N ? gp.Vc("EvdeFen") : "EvdeFen"), (owner.N ? gp.Vc("JIRA") : "JIRA"), (owner.N ? gp.Vc(tableName) : tableName), (owner.N ? gp.Vc(tableName) : tableName), (owner.N ? gp.Vc(K) : K), (owner.N ? gp.Vc(K) : K), 16, 0, 255, 0, 0, false, false, false, true, false, false, false, null, null, null);
        }
    }
}
