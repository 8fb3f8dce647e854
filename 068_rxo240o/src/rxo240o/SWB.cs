/*
 * Models STREAM_DATA_BLOCKED (type 0x15): a stream ID O and a data limit w, each a varint, decoded
 * and encoded in that order.
 */
namespace rxo240o {
    /// <summary>
    /// Class to represent STREAM_DATA_BLOCKED frames in a QUIC packet.
    /// </summary>
    sealed class SWB : SWe {
        public long O;
        public long w;

        public SWB() {
            K = 0x15;
        }

        public SWB(long streamId, long maxStreamData) {
            K = 0x15;
            O = streamId;
            w = maxStreamData;
        }

        public override void ZC(SWP buffer) {
            O = buffer.H();
            w = buffer.H();
        }

        public override void Zf(SWP buffer) {
            // Writes 21, the decimal form of 0x15, as the type byte; this is the same value both
            // constructors put in K.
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
