using System;
using System.Text;

namespace bj220w {
    /// <summary>
    /// System table listing every configured driver option as a name and text value.
    /// </summary>
    internal sealed class OptionsTable : VNL {

        #region Constants & Read-only Variables
        public static readonly int g = 0;
        public static readonly int Y = 1;
        #endregion

        public OptionsTable()
            : base("sys_options") {
        }
        public override void un() {
            bhn = 2; // NOTE: Properties must be set: FieldCount, and Fields
            s = new SystemTableColumn[0];
            bhm = new EvdeFen.Sql.ColumnInfo[bhn + s.Length];
            bhm[OptionsTable.g] = K(OptionsTable.g, "Name", 255);
            bhm[OptionsTable.Y] = K(OptionsTable.Y, "Value", 2000);
            base.un();
        }
        /// <summary>
        /// Only a single comparison on one column is filtered here; compound or other criteria
        /// return all options unfiltered.
        /// </summary>
        public override VBA<ValueRow> gx(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement query, EvdeFen.Sql.QueryParameterCollection parameters) {
            VBA<ValueRow> options = GetOptions();
            EvdeFen.Sql.SqlConditionNode node = query.GetCriteria();
            if (node is EvdeFen.Sql.SqlCriteria) {
                EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)node;
                if (criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && criteria.GetOperatorAsString() != null && criteria.GetRight() != null) {
                    try {
                        return Filter(criteria.GetResolvedLeftName(), criteria.GetOperatorAsString(), criteria.GetRight().Evaluate().GetValueAsString(null), options);
                    }
                    catch (Exception ex) {
                        throw new uT("", Nqj.b(ex), ex);
                    }
                }
            }
            return options;
        }
        /// <summary>
        /// Rows whose cell is null never match, and any operator other than LIKE or "=" matches
        /// nothing.
        /// </summary>
        private static VBA<ValueRow> Filter(string column, string op, string value, VBA<ValueRow> rows) {
            VBA<ValueRow> matches = new VBA<ValueRow>();
            using (SnapshotEnumerator<ValueRow> enumerator = rows.X()) {
                while (enumerator.MoveNext()) {
                    ValueRow row = enumerator.get_Current();
                    String cellValue = row.Hn(column);
                    if (cellValue != null) {
                        bool matched = false;
                        if (String.Intern("LIKE").Equals(op)) {
                            matched = (gE.a(cellValue, gp.Ve(value)));
                        }
                        else if (String.Intern("=").Equals(op)) {
                            // Exact, case-sensitive comparison.
                            matched = (String.Intern(cellValue).Equals(String.Intern(value)));
                        }

                        if (matched) {
                            matches.Add(row);
                        }
                    }
                }
            }
            return matches;
        }
        private ValueRow CreateRow(string name, string value) {
            NDI row = new NDI(bhm.Length);
            row.r(bhm.Length);
            row.i(OptionsTable.g, name);
            row.i(OptionsTable.Y, value);
            return new NLW(new NIF("", new NLR(false, T, row, null)), true);
        }
        /// <summary>
        /// Options that are unset, or whose value is not a string, bool, int or string array, are
        /// left out of the table.
        /// </summary>
        private VBA<ValueRow> GetOptions() {
            VBA<ValueRow> rows = new VBA<ValueRow>();

            Array values = Enum.GetValues(typeof(EvdeFen.Sql.DbOptions));
            if (values != null) {
                for (int i = 0; i < values.Length; i++) {
                    EvdeFen.Sql.DbOptions opt = (EvdeFen.Sql.DbOptions)(values.GetValue(i));
                    Object val = Oyc.cqk.GetConfigAsObject(opt);
                    if (val != null) {
                        if (val is string || val is bool || val is int) {
                            rows.Add(CreateRow(Enum.GetName(typeof(EvdeFen.Sql.DbOptions), opt), val.ToString()));
                        }
                        else if (val is string[]) {
                            // Array values are joined with commas and no spaces, for example
                            // {"a","b"} becomes "a,b".
                            StringBuilder sb = new StringBuilder();
                            for (int j = 0; j < ((string[])val).Length; j++) {
                                if (j != 0) sb.Append(",");
                                sb.Append(((string[])val)[j]);
                            }
                            rows.Add(CreateRow(Enum.GetName(typeof(EvdeFen.Sql.DbOptions), opt), sb.ToString()));
                        }
                    }
                }
            }

            return rows;
        }
    }
}
