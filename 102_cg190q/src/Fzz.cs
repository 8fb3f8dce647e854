/*
 * Relays parser callbacks to an FU held in S. XN(context) must run first: it sets up the base
 * through n, creates S unless one was assigned beforehand, and passes j to N. Text, character
 * chunks and Fm items go straight to S. XK() copies every entry of v into x, then hands S first N
 * and then x; XN() finishes S, and XO() returns S.Y().
 */
namespace cg190q {
    internal class Fzz : Fzo {
        public FU S;
        public Fzz() {
        }
        public Fzz(OperationContext context) : base(context) {
        }
        public override void XB() {
            base.XB();
            // S must already exist here, because S.M is called without a null check.
            S.M(this.o);
        }
        public override void XK(string text) {
            S.s(text);
        }
        public override void XN(OperationContext context) {
            n(context);
            if (S == null) {
                S = new FU(context);
            }
            N.n(j);
        }
        public override void XO(object item) {
            // Only Fm items reach S, and each is passed on cast to Fw.
            if (item is Fm) {
                S.H((Fw)item);
            }
        }
        public override void XK() {
            S.t(N);
            if (v.G() > 0) {
                AVb keys = v.P();
                // Each entry of v is copied into x under the same key before x goes to S.CK.
                while (keys.pA()) {
                    string key = (string)keys.pw();
                    string value = (string)v.v(key);
                    this.x.u(key, value);
                }
            }
            S.CK(this.x);
        }
        public override void UU(char[] buffer, int start, int length) {
            S.o(buffer, start, length);
        }
        public override void XN() {
            if (S != null) {
                S.a();
            }
        }
        public override string XO() {
            string result = S.Y();
            return result;
        }
    }
}
