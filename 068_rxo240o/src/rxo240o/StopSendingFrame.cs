namespace rxo240o {
    /// <summary>
    /// Class to represent STOP_SENDING frame in a QUIC packet.
    /// </summary>
    sealed class StopSendingFrame : QuicFrame {
        public long B;
        public long I;

        public StopSendingFrame() {
            K = 5;
        }

        public StopSendingFrame(long streamId, long errorCode) {
            K = 5;
            B = streamId;
            I = errorCode;
        }

        public override void ZC(SWP buffer) {
            B = buffer.H();
            I = buffer.H();
        }

        public override void Zf(SWP buffer) {
            buffer.H(5);
            buffer.E(B);
            buffer.E(I);
        }

        public override string ToString() {
            string text = "STOP_SENDING: (StreamId: " + B + ", AppErrorCode: " + I + ")";
            return text;
        }
    }
}
