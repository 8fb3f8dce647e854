/*
 * Base for row preprocessors. The constructor fixes two flags, reported by Xy() and Xr(), which
 * default to false. Xg() returns true, and Xe, Xg(context) and Xy(row) do nothing until
 * overridden; only Xr(row) must be supplied by a subclass.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal abstract class RowPreprocessor : IRowPreprocessor {
        private bool inspectsRows;
        private bool transformsRows;
        public abstract void Xr(NamedValueRow row);
        /// <summary>
        /// The parameterless constructor leaves both flags false.
        /// </summary>
        public RowPreprocessor() : this(false, false) {
        }
        public RowPreprocessor(bool inspectsRows, bool transformsRows) {
            this.inspectsRows = inspectsRows;
            this.transformsRows = transformsRows;
        }
        public virtual void Xe(OperationContext context) {
        }
        public virtual void Xg(OperationContext context) {
        }
        public virtual void Xy(NamedValueRow row) {
        }
        public virtual bool Xg() {
            bool result = true;
            return result;
        }
        public virtual bool Xy() {
            bool result = inspectsRows;
            return result;
        }
        public virtual bool Xr() {
            bool result = this.transformsRows;
            return result;
        }
    }
}
