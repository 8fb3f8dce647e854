namespace rxo240o {
    /// <summary>
    /// Class to represent PING frames in a QUIC packet.
    /// </summary>
    sealed class PingFrame : QuicFrame {
        public PingFrame() {
            K = 1;
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
        }

        public override string ToString() {
            string text = "PING:";
            return text;
        }
    }
}
