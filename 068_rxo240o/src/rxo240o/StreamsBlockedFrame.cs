namespace rxo240o {
    /// <summary>
    /// Class to represent STREAMS_BLOCKED frames in a QUIC packet.
    /// </summary>
    sealed class StreamsBlockedFrame : QuicFrame {
        public long x;

        public StreamsBlockedFrame() {
            K = 0x16;
        }

        public override void ZC(SWP buffer) {
            x = buffer.H();
        }

        public override void Zf(SWP buffer) {
            if (K == 22) buffer.H(22); else buffer.H(23);
            buffer.E(x);
        }

        public override string ToString() {
            string text = "STREAMS_BLOCKED: (MaxStreams: " + x + ", Bidirectional: " + (K == 22) + ")";
            return text;
        }
    }
}
