namespace rxo240o {
    /// <summary>
    /// Base class of a QUIC frame.
    /// </summary>
    class QuicFrame {
        /// <summary>
        /// Returns the frame type for the current frame.
        /// </summary>
        public int F() {
            int type = K;
            return type;
        }

        /// <summary>
        /// Tells whether the frame is ACK-eliciting or not.
        /// </summary>
        public virtual bool ZQ() {
            bool eliciting = true;
            return eliciting;
        }

        /// <summary>
        /// Parses and reads the frame data from the packet buffer.
        /// </summary>
        public virtual void ZC(SWP buffer) {
        }

        /// <summary>
        /// Encodes and writes the frame data to the packet buffer.
        /// </summary>
        public virtual void Zf(SWP buffer) {
        }

        /// <summary>
        /// Returns the length of the encoded frame.
        /// </summary>
        public virtual int L() {
            var buffer = new SWP();
            Zf(buffer);
            int length = ((SYQ) buffer).H();
            return length;
        }

        /// <summary>
        /// Creates an empty frame for the given frame type.
        /// </summary>
        public static QuicFrame y(int type) {
            QuicFrame frame = null;
            switch (type) {
                case(0):
                    frame = new PaddingFrame();
                    break;
                case(1):
                    frame = new PingFrame();
                    break;
                case(2):
                case(3):
                    frame = new AckFrame();
                    break;
                case(4):
                    frame = new ResetStreamFrame();
                    break;
                case(5):
                    frame = new StopSendingFrame();
                    break;
                case(6):
                    frame = new CryptoFrame();
                    break;
                case(7):
                    frame = new NewTokenFrame();
                    break;
                // STREAM frames.
                case(8):
                case(9):
                case(10):
                case(11):
                case(12):
                case(13):
                case(14):
                case(15):
                    frame = new StreamFrame();
                    break;
                case(16):
                    frame = new MaxDataFrame();
                    break;
                case(17):
                    frame = new MaxStreamDataFrame();
                    break;
                case(18):
                case(19):
                    frame = new MaxStreamsFrame();
                    break;
                case(20):
                    frame = new DataBlockedFrame();
                    break;
                case(21):
                    frame = new StreamDataBlockedFrame();
                    break;
                case(22):
                case(23):
                    frame = new StreamsBlockedFrame();
                    break;
                case(24):
                    frame = new NewConnectionIdFrame();
                    break;
                case(25):
                    frame = new RetireConnectionIdFrame();
                    break;
                case(26):
                    frame = new PathChallengeFrame();
                    break;
                case(27):
                    frame = new PathResponseFrame();
                    break;
                case(29):
                    frame = new ConnectionCloseFrame(29);
                    break;
                case(28):
                    frame = new ConnectionCloseFrame(28);
                    break;
                case(30):
                    frame = new HandshakeDoneFrame();
                    break;
                default:
                    frame = new QuicFrame();
                    break;
            }
            frame.K = type;
            var result = frame;
            return result;
        }

        /// <summary>
        /// Decodes and returns a list of frames in a packet.
        /// </summary>
        public static SfU E(byte[] data) {
            var frames = new SfU();
            var buffer = new SWP(data);
            while (buffer.n() > 0) {
                // Reads the frame type.
                int type = buffer.t();
                // Creates the frame.
                QuicFrame frame = y(type);
                // Reads the frame data from the packet.
                frame.ZC(buffer);
                frames.Add(frame);
            }
            var result = frames;
            return result;
        }

        /// <summary>
        /// Field to store the frame type of the frame.
        /// </summary>
        protected internal int K = -1;

        public QuicFrame() {
        }
    }
}
