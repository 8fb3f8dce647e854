namespace rxo240o {
    /// <summary>
    /// Represents a QUIC RETIRE_CONNECTION_ID.
    /// </summary>
    sealed class RetireConnectionIdFrame : QuicFrame {
        /// <summary>
        /// The sequence number of the connection ID to retire.
        /// </summary>
        public long H;

        public RetireConnectionIdFrame() {
            K = 0x19;
        }

        public override void ZC(SWP buffer) {
            H = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(H);
        }

        public override string ToString() {
            string text = "RETIRE_CONN_ID: (PkNum: " + H + ")";
            return text;
        }
    }
}
