/*
 * Keeps a set of hbt values as keys of an hzz map ordered by the nested ld comparer, with the
 * shared static Marker as every stored value. When dataType is 16, a value whose tz() is false is
 * first turned into an hbr built from context.rb(false).wb(value.tb()) before lookup or insert, so
 * both paths use the same key form. Dsx passes -99 and overrides lu, so it never converts.
 */
namespace rro220s {
    using System.Collections.Generic;
    using EvdeFen.Sql;
    
    internal class Dsg : hzz<hbt, object>, hbt {
        
        private int dataType;
        
        private DDu context;
        
        public Dsg(int dataType, DDu context) : 
                base(new Dsg.ld(context)) {
            this.dataType = dataType;
            this.context = context;
        }
        
        public virtual bool lu(hbt value) {
            bool contains;
            bool keepAsIs = ((this.dataType != 16) 
                        || value.tz());
            if ((keepAsIs == false)) {
                // The key is rebuilt here so a lookup matches entries that Q stored in converted
                // form.
                value = new hbr(this.context.rb(false).wb(value.tb()));
            }
            contains = this.ContainsKey(value);
            return contains;
        }
        
        public void Q(hbt value) {
            if (((this.dataType == 16) && (value.tz() == false))) {
                value = new hbr(this.context.rb(false).wb(value.tb()));
            }
            bool contains = this.ContainsKey(value);
            if ((contains == false)) {
                // Every key maps to the one static Marker, so only key membership carries
                // information; a value already present is not added again.
                this.sz(value, Marker);
            }
        }
        
        public object tb() {
            object result = null;
            return result;
        }
        
        public void th(object value) {
        }
        
        public void tD(object value) {
        }
        
        public bool tz() {
            // tz() reports true when B() returns 0.
            bool result = (this.B() == 0);
            return result;
        }
        
        public int ss(hbt other, DDu compareContext) {
            int result = 0;
            return result;
        }
        
        public int uq() {
            int result = hbu.dF.g.G();
            return result;
        }
        
        public int uh() {
            int result = -99;
            return result;
        }
        
        private static object Marker = new object();
        
        public sealed class ld : IComparer<hbt> {
            
            private DDu context;
            
            public ld(DDu context) {
                this.context = context;
            }
            
            public int Compare(hbt left, hbt right) {
                // Values whose tz() is true sort before all others: left tz and right not gives
                // -int.MaxValue, both tz gives 0, and otherwise left.ss decides using this
                // comparer's context.
                int result = (left.tz() ? (right.tz() ? 0 : -int.MaxValue) : (right.tz() ? int.MaxValue : left.ss(right, this.context)));
                return result;
            }
        }
    }
    
    internal sealed class Dsx : Dsg {
        
        public Dsx(DDu context) : 
                base(-99, context) {
        }
        
        /// <summary>
        /// Checks the value as given, skipping the type-16 conversion done by the base lu.
        /// </summary>
        public override bool lu(hbt value) {
            bool contains = this.ContainsKey(value);
            return contains;
        }
    }
}
