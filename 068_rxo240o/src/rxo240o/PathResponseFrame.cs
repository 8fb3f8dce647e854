namespace rxo240o {
    /// <summary>
    /// Represents a QUIC Path Response.
    /// </summary>
    sealed class PathResponseFrame : QuicFrame {
        /// <summary>
        /// The frame.Data for this frame.
        /// </summary>
        public byte[] O;

        public PathResponseFrame() {
            K = 0x1b;
        }

        public override void ZC(SWP buffer) {
            O = buffer.Su(8);
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(O);
        }

        public override string ToString() {
            string text = "PATH_RESPONSE: (Data: " + SgQ.p(O) + ")";
            return text;
        }
    }
}
