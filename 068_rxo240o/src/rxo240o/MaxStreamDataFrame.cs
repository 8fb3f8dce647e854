namespace rxo240o {
    /// <summary>
    /// Class to represent MAX_STREAM_DATA frames in a QUIC packet.
    /// </summary>
    sealed class MaxStreamDataFrame : QuicFrame {
        public long c;
        public long t;

        public MaxStreamDataFrame() {
            K = 0x11;
        }

        public MaxStreamDataFrame(long streamId, long maxStreamData) {
            K = 0x11;
            c = streamId;
            t = maxStreamData;
        }

        public override void ZC(SWP buffer) {
            c = buffer.H();
            t = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(c);
            buffer.E(t);
        }

        public override string ToString() {
            string text = "MAX_STREAM_DATA: (StreamID: " + c + ", MaxStreamData: " + t + ")";
            return text;
        }
    }
}
