namespace rxo240o {
    /// <summary>
    /// Class to represent RESET_STREAM frames in a QUIC packet.
    /// </summary>
    sealed class ResetStreamFrame : QuicFrame {
        public long Q;
        public long M;
        public long J;

        public ResetStreamFrame() {
            K = 4;
        }

        public ResetStreamFrame(long streamId, long errorCode, long finalSize) {
            K = 4;
            Q = streamId;
            M = errorCode;
            J = finalSize;
        }

        public override void ZC(SWP buffer) {
            Q = buffer.H();
            M = buffer.H();
            J = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(4);
            buffer.E(Q);
            buffer.E(M);
            buffer.E(J);
        }

        public override string ToString() {
            string text = "RESET_STREAM: (StreamId: " + Q + ", AppErrorCode: " + M + ", FinalSize: " + J + ")";
            return text;
        }
    }
}
