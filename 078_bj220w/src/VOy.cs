/*
 * Returns a single row of ten information values, with the columns defined in un. Each cell is
 * read from ygD.y under the same key as its column name. gx never reads the query or its
 * parameters, so criteria in the statement do not filter this row here.
 */
using System;

namespace bj220w {
    internal sealed class VOy : VNL {

        #region Constants & Read-only Variables
        /// <summary>
        /// These are ordinals 0 to 9 for the ten columns. un uses them to place column metadata and
        /// gx uses them to fill the matching cells. Adding a column therefore needs a new ordinal,
        /// a larger bhn and both uses.
        /// </summary>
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

        public VOy()
            : base("sys_information") {
        }
        public override void un() {
            bhn = 10; // NOTE: Properties must be set: FieldCount, and Fields
            s = new VOg[0];
            bhm = new EvdeFen.Sql.ColumnInfo[bhn + s.Length];
            bhm[VOy.g] = K(VOy.g, "Product", 255);
            bhm[VOy.Y] = K(VOy.Y, "Version", 2000);
            bhm[VOy.l] = K(VOy.l, "Datasource", 255);
            bhm[VOy.x] = K(VOy.x, "NodeId", 2000);
            bhm[VOy.J] = K(VOy.J, "HelpURL", 2000);
            bhm[VOy.A] = K(VOy.A, "License", 255);
            bhm[VOy.F] = K(VOy.F, "Location", 4096);
            bhm[VOy.W] = K(VOy.W, "Environment", 255);
            bhm[VOy.e] = K(VOy.e, "DataSyncVersion", 255);
            bhm[VOy.d] = K(VOy.d, "DataSyncCategory", 255);
            base.un();
        }
        /// <summary>
        /// Exactly one row is built per call, with its cells in the order fixed by the ordinals.
        /// </summary>
        public override VBA<NLB> gx(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement query, EvdeFen.Sql.QueryParameterCollection parameters) {
            VBA<NLB> rows = new VBA<NLB>();
            NDI row = new NDI(bhm.Length);
            row.r(bhm.Length);
            row.i(VOy.g, ygD.y("Product"));
            row.i(VOy.Y, ygD.y("Version"));
            row.i(VOy.l, ygD.y("Datasource"));
            row.i(VOy.x, ygD.y("NodeId"));
            row.i(VOy.J, ygD.y("HelpURL"));
            row.i(VOy.A, ygD.y("License"));
            row.i(VOy.F, ygD.y("Location"));
            row.i(VOy.W, ygD.y("Environment"));
            row.i(VOy.e, ygD.y("DataSyncVersion"));
            row.i(VOy.d, ygD.y("DataSyncCategory"));
            rows.Add(new NLW(new NIF("", new NLR(false, T, row, null)), true));
            return rows;
        }
    }
}
