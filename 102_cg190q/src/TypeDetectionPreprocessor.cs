/*
 * Infers a schema from sample rows. Setup configures a ColumnTypeDetector from
 * "PercentageToDecimal" and "culture", and reads the scan depth, table name, key and naming
 * options. Xy(row) counts rows, and Xg() stays true while that count is within the depth. Xr(row)
 * feeds each named value to the detector and records its ordinal. Xe then writes one column
 * description row per detected column, with the primary key first.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class TypeDetectionPreprocessor : RowPreprocessor {
        private bool useOrdinalOrder;
        private ColumnTypeDetector typeDetector;
        private ApJ<int, string> namesByOrdinal;
        private int rowScanDepth;
        private int rowsScanned;
        private string tableName;
        private string primaryKey;
        private bool useSimpleNames;
        private string typeDetectionScheme;
        private ApJ<string, int> ordinalsByName;
        public TypeDetectionPreprocessor() : base(false, true) {
        }
        public override void Xg(OperationContext context) {
            this.typeDetector = new ColumnTypeDetector();
            this.typeDetector.a(TextHelpers.Ey(context.ON("PercentageToDecimal"), false));
            // The depth defaults to 100 rows when "RowScanDepth" is absent.
            rowScanDepth = TextHelpers.Es(context.ON("RowScanDepth"), 100);
            rowsScanned = 0;
            tableName = context.ON("TableName");
            useSimpleNames = TextHelpers.Ey(context.ON("UseSimpleNames"), false);
            primaryKey = TextHelpers.Et(context.ON("PrimaryKey"), "");
            this.typeDetectionScheme = context.ON("TypeDetectionScheme");
            namesByOrdinal = new ApJ<int, string>();
            ordinalsByName = new ApJ<string, int>();
            string culture = context.ON("culture");
            if (!TextHelpers.tk(culture)) {
                this.typeDetector.n(culture);
            }
        }
        public override void Xy(NamedValueRow row) {
            rowsScanned++;
        }
        public override void Xr(NamedValueRow row) {
            string[] names = row.Op();
            for (int index = 0; index < names.Length; index++) {
                string name = names[index];
                // Names that are empty or missing from the row's name map are neither sampled nor
                // given an ordinal.
                if (row.Oy().ContainsKey(name) && !TextHelpers.tk(name)) {
                    int ordinal = (int)row.Oy()[name];
                    ordinalsByName.k(name, ordinal);
                    namesByOrdinal.k(ordinal, name);
                    this.typeDetector.AO(name, row.OT(name));
                }
            }
        }
        public override bool Xg() {
            // With a depth of 100, this is true up to 100 counted rows and false from the 101st.
            bool result = rowsScanned <= rowScanDepth;
            return result;
        }
        public override void Xe(OperationContext context) {
            // A non-empty current output row is sampled as one more row before any column is
            // written.
            if (context.OV().Or().Count > 0) {
                Xr(context.OV());
            }
            if (!TextHelpers.tk(primaryKey)) {
                // The key column is always described as a string at ordinal 1, and both loops
                // below skip its name along with "rows@next".
                DetectedColumn keyColumn = new DetectedColumn(primaryKey);
                keyColumn.L("string");
                WriteColumn(context, keyColumn, 1);
            }
            if (useOrdinalOrder) {
                // This branch walks ordinals from 0 up to the size of the map; the other branch
                // walks the detector's column names and takes each ordinal from ordinalsByName.
                for (int ordinal = 0; ordinal < namesByOrdinal.x(); ordinal++) {
                    string name = namesByOrdinal.k(ordinal);
                    if (!TextHelpers.ED(name, "rows@next") && !TextHelpers.ED(name, primaryKey) && name != null) {
                        WriteColumn(context, this.typeDetector.u().k(name), ordinal);
                    }
                }
            } else {
                string[] names = TextHelpers.gw(this.typeDetector.H().u());
                for (int index = 0; index < names.Length; index++) {
                    string name = names[index];
                    if (!TextHelpers.ED(name, "rows@next") && !TextHelpers.ED(name, primaryKey)) {
                        WriteColumn(context, this.typeDetector.u().k(name), ordinalsByName.k(name));
                    }
                }
            }
        }
        private void WriteColumn(OperationContext context, DetectedColumn column, int ordinal) {
            context.OV().pw(null);
            // A "TypeDetectionScheme" of "none" forces every column to string.
            string dataType = TextHelpers.ED(this.typeDetectionScheme, "none") ? "string" : column.t();
            string name = useSimpleNames ? TextHelpers.JJ(column.v()) : column.v();
            // A name equal to the key is marked as the key and forced to ordinal 1.
            if (TextHelpers.ED(name, primaryKey)) {
                context.Sp("ColumnName", name);
                ordinal = 1;
                context.Sp("IsKey", "true");
            } else {
                context.Sp("IsKey", "false");
            }
            context.Sp("Ordinal", string.Concat(ordinal));
            context.Sp("other:Ordinal", string.Concat(ordinal));
            context.Sp("ColumnName", name);
            context.Sp("TableName", tableName);
            // other:internalname keeps the detector's name even when UseSimpleNames shortens
            // ColumnName.
            context.Sp("other:internalname", column.v());
            // A detected type of "unknown" becomes string, and "currency" becomes decimal with
            // other:iscurrency set to true.
            if (ADw.i(dataType, "unknown")) {
                dataType = "string";
            } else if (ADw.i(dataType, "currency")) {
                dataType = "decimal";
                context.Sp("other:iscurrency", "true");
            }
            context.Sp("DataTypeName", dataType);
            context.Sp("IsReadOnly", "false");
            context.Sp("Description", "autogenerated.");
            // Each call commits one output row that describes one column.
            context.OD();
        }
    }
}
