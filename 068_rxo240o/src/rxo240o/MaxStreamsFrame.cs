namespace rxo240o {
    /// <summary>
    /// Class to represent MAX_STREAMS frames in a QUIC packet.
    /// </summary>
    sealed class MaxStreamsFrame : QuicFrame {
        public long x;

        public MaxStreamsFrame() {
            K = 0x12;
        }

        public override void ZC(SWP buffer) {
            x = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(x);
        }

        public override string ToString() {
            string text = "MAX_STREAMS: (MaxStreams: " + x + ")";
            return text;
        }
    }
}
