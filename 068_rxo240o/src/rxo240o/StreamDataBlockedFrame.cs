namespace rxo240o {
    /// <summary>
    /// Class to represent STREAM_DATA_BLOCKED frames in a QUIC packet.
    /// </summary>
    sealed class StreamDataBlockedFrame : QuicFrame {
        public long O;
        public long w;

        public StreamDataBlockedFrame() {
            K = 0x15;
        }

        public StreamDataBlockedFrame(long streamId, long maxStreamData) {
            K = 0x15;
            O = streamId;
            w = maxStreamData;
        }

        public override void ZC(SWP buffer) {
            O = buffer.H();
            w = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(21);
            buffer.E(O);
            buffer.E(w);
        }

        public override string ToString() {
            string text = "STREAM_DATA_BLOCKED: (StreamID: " + O + ", MaxStreamData: " + w + ")";
            return text;
        }
    }
}
