/*
 * Relays parser callbacks to a Jo held in M. Jco.XN runs the base n, passes j to N, and creates a
 * plain Jo only when M is still null. Jcl and JcK first set M to a Jh or a Jl and then call it, so
 * their object is kept. XK() passes N and then x to M, while the two subclasses pass only N. Text,
 * character chunks and JAl items go to M, and XN() finishes M when one exists.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class Jco : Fzo {
        public Jo M;
        public Jco() {
        }
        public override void XB() {
            base.XB();
        }
        public override void XK(string text) {
            M.Y(text);
        }
        public override void XN(OperationContext context) {
            n(context);
            N.n(j);
            if (M == null) {
                M = new Jo(context);
            }
        }
        public override void XO(object item) {
            // Only JAl items are added, each cast to Fw.
            if (item is JAl) {
                M.a((Fw)item);
            }
        }
        public override void XK() {
            M.CX(N);
            M.CF(this.x);
        }
        public override void UU(char[] buffer, int start, int length) {
            M.a(buffer, start, length);
        }
        public override void XN() {
            if (M != null) {
                M.Cw();
            }
        }
    }
    internal class Jcl : Jco {
        public Jcl() {
        }
        public override void XN(OperationContext context) {
            if (M == null) {
                // M is assigned before the base call, so the base's null check keeps this Jh.
                M = new Jh(context);
            }
            base.XN(context);
        }
        public override void XK() {
            M.CX(N);
        }
    }
    internal class JcK : Jco {
        public JcK() {
        }
        public override void XN(OperationContext context) {
            if (M == null) {
                M = new Jl(context);
            }
            base.XN(context);
        }
        public override void XK() {
            M.CX(N);
        }
    }
}
