namespace rxo240o {
    /// <summary>
    /// Class to represent MAX_DATA frames in a QUIC packet.
    /// </summary>
    sealed class MaxDataFrame : QuicFrame {
        public long T;

        public MaxDataFrame() {
            K = 0x10;
        }

        public MaxDataFrame(long maxData) {
            K = 0x10;
            T = maxData;
        }

        public override void ZC(SWP buffer) {
            T = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(T);
        }

        public override string ToString() {
            string text = "MAX_DATA: (MaxData: " + T + ")";
            return text;
        }
    }
}
