/*
 * Holds the targets of an IN expression. p turns them into expressions for a single table, or
 * gives up with null. ut defers to the root of the hbN parent chain, and uI is true as soon as any
 * child reports it. When there is more than one target, tj returns an hzw built from the weights
 * that A fills.
 */
namespace rro220s {
    using System;
    using EvdeFen.Sql;
    
    internal sealed class Dso : hbz {
        
        private int[] weights;
        
        public Dso(hbN parent) : 
                base("IN(targets)", parent, true) {
        }
        
        /// <summary>
        /// The array is sized from tk() and filled in enumeration order. Any target that is not an
        /// hzP, or whose ra() alias does not match the table's alias under Dmc.i, makes the whole
        /// call return null, even if earlier targets matched.
        /// </summary>
        public SqlExpression[] p(SqlTable table) {
            SqlExpression[] expressions = new SqlExpression[this.tk()];
            int index = 0;
            Doh<hbt> enumerator = U();
            try {
                while (enumerator.MoveNext()) {
                    hbt target = enumerator.Current;
                    bool matches = (target is hzP) && Dmc.i(((hzP)target).ra().GetAlias(), table.GetAlias());
                    if (!matches) {
                        return null;
                    }
                    expressions[index++] = ((hzP)target).rj();
                }
            }
            finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            return expressions;
        }
        
        public override bool uw() {
            bool result = true;
            return result;
        }
        
        public override bool ut() {
            hbN root = this;
            while (root.uY() != null) {
                root = root.uY();
            }
            // A node with no uY() parent is its own root and gets false, which avoids calling its
            // own ut again.
            bool result = (object.ReferenceEquals(root, this) != true) && root.ut();
            return result;
        }
        
        public override bool uI() {
            Doh<hbP> enumerator = this.us().U();
            try {
                while (enumerator.MoveNext()) {
                    hbP child = enumerator.Current;
                    if (child.uI()) {
                        return true;
                    }
                }
            }
            finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            return false;
        }
        
        public override hbb tj(bool flag) {
            // weights is set only in A, so tj relies on A having run whenever tk() is above 1.
            hbb result = ((this.tk() > 1) ? new hzw(this.weights) : base.tj(flag));
            return result;
        }
        
        /// <summary>
        /// Gives every target an equal weight of 1; with tk() at 3 this gives {1, 1, 1}.
        /// </summary>
        public void A() {
            this.weights = new int[this.tk()];
            for (int index = 0; index < this.tk(); index++) {
                this.weights[index] = 1;
            }
        }
    }
}
