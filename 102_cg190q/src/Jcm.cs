/*
 * Collects the text content of a response and writes it out as one row. Every character chunk is
 * appended to S and the other callbacks do nothing. XN() sets the decoded text from S.f() as the
 * "response" field of the output row and commits it.
 */
namespace cg190q {
    internal class Jcm : Fzo {
        protected internal TextDecoder S = new TextDecoder();
        private bool emitResponse = true;
        public Jcm(OperationContext context) : base(context) {
        }
        public override void XK(string text) {
        }
        public override void XN(OperationContext context) {
        }
        public override void XO(object item) {
        }
        public override void XK() {
        }
        public override void UU(char[] buffer, int start, int length) {
            S.i(new string(buffer, start, length));
        }
        public override void XN() {
            if (emitResponse) {
                base.t.OV().pC(true);
                // Here t is the static field holding "response", while base.t is the context held
                // by the base class.
                base.t.Sp(t, S.f());
                base.t.OD();
            }
        }
        public static string t = "response";
    }
}
