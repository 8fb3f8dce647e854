/*
 * Relays parser callbacks to a JR held in o. XN(context) builds and configures the JR, runs the
 * base n, then passes j, v and Q. XK() later passes x together with N, choosing the single-item
 * call when N holds exactly one item. FQ items, text and character chunks go to o, and XN() copies
 * o.i() into a before calling o.o().
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class Jcx : Fzo {
        public JR o;
        public Jcx() {
        }
        public Jcx(OperationContext context) : base(context) {
        }
        public override void XN(OperationContext context) {
            this.o = new JR(context);
            // o.M(true) and o.k(false) are set before n(context) runs and before j is handed over.
            this.o.M(true);
            this.o.k(false);
            n(context);
            // A single item in j is passed alone through v; otherwise the whole of j goes through
            // q.
            if (j.q() == 1) {
                this.o.v(j.DJ(0));
            } else {
                this.o.q(j);
            }
            this.o.x(v);
            this.o.t(Q);
        }
        public override void XO(object item) {
            if (item is FQ) {
                this.o.j((FQ)item);
            }
        }
        public override void XK(string text) {
            this.o.i(text);
        }
        public override void XK() {
            if (N.q() == 1) {
                this.o.o(this.x, N.DJ(0), true);
            } else {
                this.o.T(this.x, N, true);
            }
        }
        public override void UU(char[] buffer, int start, int length) {
            this.o.L(new string(buffer, start, length));
        }
        public override void XN() {
            a = this.o.i();
            if (this.o != null) {
                this.o.o();
            }
        }
    }
}
