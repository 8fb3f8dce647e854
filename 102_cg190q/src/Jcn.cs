/*
 * Relays parser callbacks to a JK held in o. XN(context) creates a fresh JK on every call and then
 * runs the base n. XK() passes j to N, hands o the values v and x, and then gives o either the
 * single item of N or the whole of N. Text and chunks go to o and Fw items are added to it; XN()
 * finishes o when one exists, and CS increments a and commits the current output row.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class Jcn : Fzo, Fw {
        public JK o;
        public Jcn() {
        }
        public Jcn(OperationContext context) : base(context) {
        }
        public override void XK(string text) {
            this.o.Y(text);
        }
        public override void XN(OperationContext context) {
            this.o = new JK(context);
            n(context);
        }
        public override void XO(object item) {
            if (item is Fw) {
                this.o.a((Fw)item);
            }
        }
        public override void XK() {
            N.n(j);
            this.o.Cl(v);
            this.o.CF(this.x);
            // With exactly one item, o receives that item through v instead of the whole
            // collection through CX.
            if (N.q() == 1) {
                this.o.v(N.DJ(0));
            } else {
                this.o.CX(N);
            }
        }
        public override void UU(char[] buffer, int start, int length) {
            this.o.x(new string(buffer, start, length));
        }
        public override void XN() {
            if (this.o != null) {
                this.o.Cw();
            }
        }
        public void CS(OperationContext context) {
            a++;
            context.OD();
        }
    }
}
