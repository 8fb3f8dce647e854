using System;

namespace bj220w {
    /// <summary>
    /// System table returning a single row of product information, one column per property.
    /// </summary>
    internal sealed class InformationTable : VNL {

        #region Constants & Read-only Variables
        public static readonly int g = 0;
        public static readonly int Y = 1;
        public static readonly int l = 2;
        public static readonly int x = 3;
        public static readonly int J = 4;
        public static readonly int A = 5;
        public static readonly int F = 6;
        public static readonly int W = 7;
        public static readonly int e = 8;
        public static readonly int d = 9;
        #endregion

        public InformationTable()
            : base("sys_information") {
        }
        public override void un() {
            bhn = 10; // NOTE: Properties must be set: FieldCount, and Fields
            s = new SystemTableColumn[0];
            bhm = new EvdeFen.Sql.ColumnInfo[bhn + s.Length];
            bhm[InformationTable.g] = K(InformationTable.g, "Product", 255);
            bhm[InformationTable.Y] = K(InformationTable.Y, "Version", 2000);
            bhm[InformationTable.l] = K(InformationTable.l, "Datasource", 255);
            bhm[InformationTable.x] = K(InformationTable.x, "NodeId", 2000);
            bhm[InformationTable.J] = K(InformationTable.J, "HelpURL", 2000);
            bhm[InformationTable.A] = K(InformationTable.A, "License", 255);
            bhm[InformationTable.F] = K(InformationTable.F, "Location", 4096);
            bhm[InformationTable.W] = K(InformationTable.W, "Environment", 255);
            bhm[InformationTable.e] = K(InformationTable.e, "DataSyncVersion", 255);
            bhm[InformationTable.d] = K(InformationTable.d, "DataSyncCategory", 255);
            base.un();
        }
        /// <summary>
        /// Always exactly one row, whatever the query criteria.
        /// </summary>
        public override VBA<ValueRow> gx(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement query, EvdeFen.Sql.QueryParameterCollection parameters) {
            VBA<ValueRow> rows = new VBA<ValueRow>();
            NDI row = new NDI(bhm.Length);
            row.r(bhm.Length);
            row.i(InformationTable.g, ygD.y("Product"));
            row.i(InformationTable.Y, ygD.y("Version"));
            row.i(InformationTable.l, ygD.y("Datasource"));
            row.i(InformationTable.x, ygD.y("NodeId"));
            row.i(InformationTable.J, ygD.y("HelpURL"));
            row.i(InformationTable.A, ygD.y("License"));
            row.i(InformationTable.F, ygD.y("Location"));
            row.i(InformationTable.W, ygD.y("Environment"));
            row.i(InformationTable.e, ygD.y("DataSyncVersion"));
            row.i(InformationTable.d, ygD.y("DataSyncCategory"));
            rows.Add(new NLW(new NIF("", new NLR(false, T, row, null)), true));
            return rows;
        }
    }
}
