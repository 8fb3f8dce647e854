namespace rxo240o {
    /// <summary>
    /// Represents a QUIC NEW_CONNECTION_ID frame.
    /// </summary>
    sealed class NewConnectionIdFrame : QuicFrame {
        /// <summary>
        /// The frame.NewConnId.SeqNum in the frame.
        /// </summary>
        public long j;

        /// <summary>
        /// The frame.NewConnId.RetirePriorTo in the frame.
        /// </summary>
        public long p;

        /// <summary>
        /// The frame.NewConnId.ConnId in the frame.
        /// </summary>
        public byte[] y;

        /// <summary>
        /// The frame.NewConnId.StatelessResetToken in the frame.
        /// </summary>
        public byte[] V;

        public NewConnectionIdFrame() {
            K = 0x18;
        }

        public override void ZC(SWP buffer) {
            j = buffer.H();
            p = buffer.H();
            int length = (int) (buffer.t() & 0xFF);
            y = buffer.Su(length);
            V = buffer.Su(16);
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(j);
            buffer.E(p);
            buffer.H(y.Length);
            buffer.E(y);
            buffer.E(V);
        }

        public override string ToString() {
            string text = "NEW_CONN_ID: (SeqNum: " + j + ", RetirePriorTo: " + p + ", ConnId: " + SgQ.p(y) + ")";
            return text;
        }
    }
}
