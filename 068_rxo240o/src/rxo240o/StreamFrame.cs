using System;

namespace rxo240o {
    /// <summary>
    /// Class to represent STREAM frames in a QUIC packet.
    /// </summary>
    sealed class StreamFrame : QuicFrame {
        /// <summary>
        /// A variable-length integer indicating the stream ID of the stream.
        /// </summary>
        public long D;

        /// <summary>
        /// For streams that are longer than a single packet, this field enables an
        /// endpoint to identify the byte offset in the stream for the data in this packet.
        /// This field is present if the OFF bit is set. Otherwise, the Offset is 0.
        /// </summary>
        public long l;

        /// <summary>
        /// A variable-length integer specifying the length of the stream data. The length of 
        /// stream data can be zero if it's the last packet in the stream with no data.
        /// </summary>
        public int H;

        /// <summary>
        /// Array to hold the payload for this stream.
        /// </summary>
        public byte[] x;

        public StreamFrame() {
            K = 8;
        }

        /// <summary>
        /// Constructor to build a STREAM frame with type
        /// and all fields populated.
        /// </summary>
        public StreamFrame(long streamId, long offset, int length, byte[] data, bool fin) {
            D = streamId;
            K = 8;
            bool skip = (offset < 0);
            if (!skip) {
                K |= 0x04;
            }
            skip = (length < 0);
            if (!skip) {
                K |= 0x02;
            }
            skip = !fin;
            if (!skip) {
                K |= 0x01;
            }
            l = offset;
            H = length;
            x = data;
        }

        /// <summary>
        /// Returns whether the Offset field in the frame is present.
        /// </summary>
        public bool F() {
            var present = (K & 0x04) > 0;
            return present;
        }

        /// <summary>
        /// Returns whether the Length field in the frame is present.
        /// </summary>
        public bool L() {
            var present = (K & 0x02) > 0;
            return present;
        }

        /// <summary>
        /// Returns whether the frame has the FIN bit set.
        /// </summary>
        public bool a() {
            var finished = (K & 0x01) > 0;
            return finished;
        }

        public void y(bool fin) {
            bool set = fin;
            if (set) {
                K = K | 0x01;
            } else {
                K = K & ~0x01;
            }
        }

        public override void ZC(SWP buffer) {
            D = buffer.H();
            l = F() ? buffer.H() : 0;
            H = L() ? (int) buffer.H() : -1;
            bool hasLength = (H >= 0);
            if (hasLength) {
                x = buffer.Su(H);
            } else {
                x = buffer.k();
            }
        }
        
        public override void Zf(SWP buffer) {
            buffer.H(K);
            buffer.E(D);
            bool present = (l >= 0);
            if (present) {
                buffer.E(l);
            }
            present = (H >= 0);
            if (present) {
                buffer.E(H);
            }
            buffer.E(x);
        }

        public override string ToString() {
            string text = "STREAM: (StreamID: " + D + ((D + l) >= 0 ? ", Offset: " + l : "") + ", Length: " + x.Length + (a() ? ", Finished" : "") + ")";
            return text;
        }
    }
}
