namespace rxo240o {
    /// <summary>
    /// Represents a QUIC Path Challenge.
    /// </summary>
    sealed class PathChallengeFrame : QuicFrame {
        /// <summary>
        /// The frame.Data for this frame.
        /// </summary>
        public byte[] y;

        public PathChallengeFrame() {
            K = 0x1a;
        }

        public override void ZC(SWP buffer) {
            y = buffer.Su(8);
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(y);
        }

        public override string ToString() {
            string text = "PATH_CHALLENGE: (Data: " + SgQ.p(y) + ")";
            return text;
        }
    }
}
