/*
 * Adapts an XKJ writer to the ASZ stream interface: writes go to the writer's a method flagged
 * false, and rD sends a zero-length call flagged true.
 */
namespace sr240k {
    internal sealed class Xqt : ASZ {

        private XKJ writer;

        private bool closeWriter = false;

        public Xqt(XKJ target, bool closeTarget) {
            writer = target;
            closeWriter = closeTarget;
        }

        public override void WU(int value) {
            Xqt stream = this;
            byte[] single = new byte[1];
            // The int is truncated to its low eight bits by the byte cast, so 300 becomes 44.
            single[0] = (byte) value;
            stream.Fg(single, 0, 1);
        }

        public override void Fg(byte[] buffer, int offset, int count) {
            writer.a(buffer, offset, count, false);
        }

        public override void rD() {
            try {
                try {
                    writer.a(VMV.dox, 0, 0, true);
                } catch (System.Exception ex) {
                    throw new AnX(ex);
                }
            } finally {
                // Runs even when the final call throws, so the writer is closed whenever
                // closeTarget was true.
                bool keepOpen = !closeWriter;
                if (!keepOpen) {
                    writer.Ve();
                }
            }
        }
    }
}
