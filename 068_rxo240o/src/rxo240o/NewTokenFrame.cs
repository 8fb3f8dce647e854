namespace rxo240o {
    /// <summary>
    /// Class to represent NEW_TOKEN frame in a QUIC packet.
    /// </summary>
    sealed class NewTokenFrame : QuicFrame {
        /// <summary>
        /// An opaque token that the server can use to validate the client's address.
        /// </summary>
        public byte[] T;

        public NewTokenFrame() {
            K = 7;
        }

        public override void ZC(SWP buffer) {
            int length = (int) buffer.H();
            T = buffer.Su(length);
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.q(T);
        }

        public override string ToString() {
            string text = "NEW_TOKEN: (TokenLen: " + T.Length + ", Token: " + SgQ.p(T) + ")";
            return text;
        }
    }
}
