/*
 * Carries one filter condition produced by query translation. It holds the target column and name,
 * a comparison, and either one value or a list of values. It also keeps optional logical
 * operators, a hint, a table, an expression and a negation flag. Every constructor funnels into
 * the thirteen-argument one, and the accessors read and write the fields directly.
 */
namespace HubSpotConnector {
    internal partial class FilterEntry {
        private EvdeFen.Sql.SqlLogicalOperator leftOperator;

        private EvdeFen.Sql.SqlLogicalOperator rightOperator;

        private EvdeFen.Sql.ColumnInfo column;

        private string name;

        private EvdeFen.Sql.ComparisonType comparison;

        private string customOperator;

        private string value;

        private ColumnLookup.LP valueType;

        private string hint;

        private EvdeFen.Sql.SqlTable table;

        private EvdeFen.Sql.SqlExpression expression;

        private bool isNegated;

        /// <summary>
        /// Set only by the list constructor or the full one; the single-value constructor leaves it
        /// null, just as the list constructor leaves value null.
        /// </summary>
        private ItemList<string> values;

        /// <summary>
        /// Yields an entry with every reference null, the comparison NONE, the value type Unknown
        /// and both logical operators Unknown; CollectColumnValues then fills such an entry through
        /// the setters.
        /// </summary>
        public FilterEntry() : this(null, false, null, null, null, null, EvdeFen.Sql.ComparisonType.NONE, null, ColumnLookup.LP.Unknown, null, EvdeFen.Sql.SqlLogicalOperator.Unknown, EvdeFen.Sql.SqlLogicalOperator.Unknown, null) {
        }

        /// <summary>
        /// TryAddFilter calls this with left.C as the name, right.C as the value and left.t as the
        /// column.
        /// </summary>
        public FilterEntry(string name, string value, EvdeFen.Sql.ComparisonType comparison, EvdeFen.Sql.ColumnInfo column) : this(null, false, column, null, name, null, comparison, value, ColumnLookup.LP.Unknown, null, EvdeFen.Sql.SqlLogicalOperator.Unknown, EvdeFen.Sql.SqlLogicalOperator.Unknown, null) {
        }

        public FilterEntry(string name, ItemList<string> values, EvdeFen.Sql.ComparisonType comparison, EvdeFen.Sql.ColumnInfo column) : this(null, false, column, null, name, null, comparison, null, ColumnLookup.LP.Unknown, values, EvdeFen.Sql.SqlLogicalOperator.Unknown, EvdeFen.Sql.SqlLogicalOperator.Unknown, null) {
        }

        /// <summary>
        /// Parameters come in a different order than the fields are declared; the ColumnLookup.LP
        /// argument sits between the single value and the value list, so positional calls must
        /// match this signature exactly.
        /// </summary>
        public FilterEntry(EvdeFen.Sql.SqlExpression expression, bool isNegated, EvdeFen.Sql.ColumnInfo column, EvdeFen.Sql.SqlTable table, string name, string hint, EvdeFen.Sql.ComparisonType comparison, string value, ColumnLookup.LP valueType, ItemList<string> values, EvdeFen.Sql.SqlLogicalOperator leftOperator, EvdeFen.Sql.SqlLogicalOperator rightOperator, string customOperator) {
            this.leftOperator = leftOperator;

            this.rightOperator = rightOperator;

            this.column = column;

            this.name = name;

            this.comparison = comparison;

            this.customOperator = customOperator;

            this.value = value;

            this.valueType = valueType;

            this.hint = hint;

            this.table = table;

            this.expression = expression;

            this.isNegated = isNegated;

            this.values = values;
        }

        /// <summary>
        /// Null when the entry was built without column info; QueryTranslator.AddParameter then
        /// uses the entry name for both of its parameter names.
        /// </summary>
        public EvdeFen.Sql.ColumnInfo GetColumn() {
            EvdeFen.Sql.ColumnInfo result = column;

            return result;
        }

        public void SetColumn(EvdeFen.Sql.ColumnInfo column) {
            this.column = column;
        }

        public string GetName() {
            string result = name;

            return result;
        }

        public void SetName(string name) {
            this.name = name;
        }

        public EvdeFen.Sql.ComparisonType GetOperator() {
            EvdeFen.Sql.ComparisonType result = comparison;

            return result;
        }

        public void SetOperator(EvdeFen.Sql.ComparisonType comparison) {
            this.comparison = comparison;
        }

        public string GetValue() {
            string result = value;

            return result;
        }

        public void SetValue(string value) {
            this.value = value;
        }

        public string GetHint() {
            string result = hint;

            return result;
        }

        public ItemList<string> GetValues() {
            ItemList<string> result = values;

            return result;
        }
    }
}
