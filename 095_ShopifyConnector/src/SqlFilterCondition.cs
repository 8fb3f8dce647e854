/*
 * Carries one filter condition: column name, value text, table and comparison type. The comparison
 * starts as ComparisonType.NONE until SetComparison is called. Only the column name and table can
 * be read back, and extraOperators stays null because nothing in the class assigns it.
 */
namespace ShopifyConnector {
    internal class SqlFilterCondition {
        private string columnName;
        private string valueText;
        private EvdeFen.Sql.SqlTable table;
        private EvdeFen.Sql.ComparisonType comparison = EvdeFen.Sql.ComparisonType.NONE;
        // any non standard comparision operator for Liklihood, IsNotNull, In etc..
        private ItemList<string> extraOperators = null;
        public string GetColumnName() {
            return columnName;
        }
        public void SetColumnName(string value) {
            columnName = value;
        }
        public void SetComparison(EvdeFen.Sql.ComparisonType value) {
            comparison = value;
        }
        public void SetValueText(string value) {
            valueText = value;
        }
        public EvdeFen.Sql.SqlTable GetTable() {
            return table;
        }
        public void SetTable(EvdeFen.Sql.SqlTable value) {
            table = value;
        }
    }
}
