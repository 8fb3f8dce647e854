namespace rxo240o {
    /// <summary>
    /// Represents a Handshake Done frame.
    /// </summary>
    sealed class HandshakeDoneFrame : QuicFrame {
        public HandshakeDoneFrame() {
            K = 0x1E;
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
        }

        public override string ToString() {
            string text = "HANDSHAKE_DONE: ";
            return text;
        }
    }
}
