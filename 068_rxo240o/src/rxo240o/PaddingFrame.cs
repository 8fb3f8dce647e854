namespace rxo240o {
    /// <summary>
    /// Class to represent padding frames in a QUIC packet.
    /// </summary>
    sealed class PaddingFrame : QuicFrame {
        /// <summary>
        /// Length of the padding.
        /// </summary>
        public int Q;

        public PaddingFrame() {
            Q = 1;
            K = 0;
        }

        public PaddingFrame(int length) {
            Q = length;
            K = 0;
        }

        public override bool ZQ() {
            bool eliciting = false;
            return eliciting;
        }

        public override void ZC(SWP buffer) {
            int start = buffer.a();
            int position = start;
            while (position < ((SYQ) buffer).H() && buffer.F(position) == 0) {
                position++;
            }
            buffer.a(position);
            Q = position - start;
        }

        public override void Zf(SWP buffer) {
            var padding = new byte[Q];
            int i = 0;
            while (i < padding.Length) {
                padding[i] = 0;
                i++;
            }
            buffer.E(padding);
        }

        public override string ToString() {
            string text = "PADDING: (" + Q + ")";
            return text;
        }
    }
}
