namespace rxo240o {
    /// <summary>
    /// Base class of a QUIC frame.
    /// </summary>
    class SWe {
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
        public static SWe y(int type) {
            SWe frame = null;
            switch (type) {
                case(0):
                    frame = new SWD();
                    break;
                case(1):
                    frame = new SWl();
                    break;
                case(2):
                case(3):
                    frame = new SWv();
                    break;
                case(4):
                    frame = new SWW();
                    break;
                case(5):
                    frame = new SWK();
                    break;
                case(6):
                    frame = new SWg();
                    break;
                case(7):
                    frame = new SWU();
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
                    frame = new SWR();
                    break;
                case(16):
                    frame = new SWA();
                    break;
                case(17):
                    frame = new SWx();
                    break;
                case(18):
                case(19):
                    frame = new SWO();
                    break;
                case(20):
                    frame = new SWT();
                    break;
                case(21):
                    frame = new SWB();
                    break;
                case(22):
                case(23):
                    frame = new SWZ();
                    break;
                case(24):
                    frame = new SKQ();
                    break;
                case(25):
                    frame = new SKM();
                    break;
                case(26):
                    frame = new SKJ();
                    break;
                case(27):
                    frame = new SKi();
                    break;
                case(29):
                    frame = new SKN(29);
                    break;
                case(28):
                    frame = new SKN(28);
                    break;
                case(30):
                    frame = new SKS();
                    break;
                default:
                    frame = new SWe();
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
                SWe frame = y(type);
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

        public SWe() {
        }
    }
}
