namespace rxo240o {
    /// <summary>
    /// Class to represent DATA_BLOCKED frames in a QUIC packet.
    /// </summary>
    sealed class DataBlockedFrame : QuicFrame {
        public long c;

        public DataBlockedFrame() {
            K = 0x14;
        }

        public DataBlockedFrame(long maxData) {
            K = 0x14;
            c = maxData;
        }

        public override void ZC(SWP buffer) {
            c = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(c);
        }

        public override string ToString() {
            string text = "DATA_BLOCKED: (Maximum Data: " + c + ")";
            return text;
        }
    }
}
