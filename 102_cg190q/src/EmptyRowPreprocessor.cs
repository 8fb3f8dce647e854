/*
 * Flags rows that have no named values. Xy(row) records whether the row is empty, and Xg() and
 * Xr() both return true only for such a row, and only when "showemptyrows" is not set to true.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class EmptyRowPreprocessor : RowPreprocessor {
        protected internal bool N;
        protected internal bool j;
        /// <summary>
        /// Passing true for both flags makes the inherited Xy() return true.
        /// </summary>
        public EmptyRowPreprocessor() : base(true, true) {
        }
        public override void Xg(OperationContext context) {
            j = TextHelpers.Ey(context.ON("showemptyrows"), false);
        }
        public override void Xy(NamedValueRow row) {
            N = row.Op().Length == 0;
        }
        public override void Xr(NamedValueRow row) {
        }
        public override bool Xg() {
            bool result = N && !j;
            return result;
        }
        public override bool Xr() {
            bool result = Xg();
            return result;
        }
    }
}
