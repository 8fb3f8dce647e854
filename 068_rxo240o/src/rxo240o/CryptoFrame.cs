namespace rxo240o {
    /// <summary>
    /// Class to represent CRYPTO frame in a QUIC packet.
    /// </summary>
    sealed class CryptoFrame : QuicFrame {
        /// <summary>
        /// The byte offset in the stream of the sent data.
        /// </summary>
        public long T;

        /// <summary>
        /// The crypto message data. The exact encoding of the crypto
        /// messages is TLS version-specific.
        /// </summary>
        public byte[] gri;

        public CryptoFrame() {
            K = 6;
        }

        public CryptoFrame(long offset, byte[] data) {
            K = 6;
            T = offset;
            gri = data;
        }

        public override void ZC(SWP buffer) {
            T = buffer.H();
            long length = buffer.H();
            gri = buffer.Su((int) length);
        }

        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(T);
            buffer.q(gri);
        }

        public override string ToString() {
            string text = "CRYPTO: (Offset: " + T + ", Length: " + gri.Length + ")";
            return text;
        }
    }
}
