namespace rxo240o {
    sealed class SWP : SYQ {
        public SWP() {
        }

        public SWP(byte[] data)
            : base(data) {
        }

        /// <summary>
        /// Gets the length in bytes required to encode this value.
        /// </summary>
        public static int t(long value) {
            int size;
            bool check = value >= 0;
            if (!check) {
                throw new ComponentException(-1, "Failed to write variable length integer: " + value);
            }
            check = value > 63;
            if (!check) {
                size = 1;
            } else {
                check = value > 16383;
                if (!check) {
                    size = 2;
                } else {
                    check = value > 1073741823;
                    if (!check) {
                        size = 4;
                    } else {
                        check = value > 4611686018427387903;
                        if (!check) {
                            size = 8;
                        } else {
                            size = -1;
                        }
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// Encodes and writes a QuicVariableLengthInteger to the end of the buffer.
        /// </summary>
        public void E(long value) {
            bool outOfRange = (value < 0 || value > 63);
            if (!outOfRange) {
                z((byte) value);
            } else {
                outOfRange = (value < 0 || value > 16383);
                if (!outOfRange) {
                    H((int) value >> 8 | 0x40);
                    H((int) value & 0xFF);
                } else {
                    outOfRange = (value < 0 || value > 1073741823);
                    if (!outOfRange) {
                        H((int) (value >> 24 & 0xFF) | 0x80);
                        H((int) (value >> 16 & 0xFF));
                        H((int) (value >> 8 & 0xFF));
                        H((int) (value & 0xFF));
                    } else {
                        outOfRange = (value < 0 || value > 4611686018427387903);
                        if (!outOfRange) {
                            H((int) (value >> 56 & 0xFF) | 0xC0);
                            H((int) (value >> 48 & 0xFF));
                            H((int) (value >> 40 & 0xFF));
                            H((int) (value >> 32 & 0xFF));
                            H((int) (value >> 24 & 0xFF));
                            H((int) (value >> 16 & 0xFF));
                            H((int) (value >> 8 & 0xFF));
                            H((int) (value & 0xFF));
                        } else {
                            throw new ComponentException(-1, "Failed to write variable length integer.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the encoded size of the value followed by the value
        /// to the end of the buffer.
        /// </summary>
        public void o(long value) {
            int size = 8;
            bool outOfRange = (value < 0 || value > 63);
            if (!outOfRange) {
                size = 1;
            } else {
                outOfRange = (value < 0 || value > 16383);
                if (!outOfRange) {
                    size = 2;
                } else {
                    outOfRange = (value < 0 || value > 1073741823);
                    if (!outOfRange) {
                        size = 4;
                    } else {
                        outOfRange = (value < 0 || value > 4611686018427387903);
                        if (!outOfRange) {
                            size = 8;
                        } else {
                            throw new ComponentException(-1, "Invalid variable length integer.");
                        }
                    }
                }
            }
            E(size);
            E(value);
        }

        /// <summary>
        /// Returns the next QuicVariableLengthInteger rounded up to long from the buffer.
        /// </summary>
        public long m(int[] sizeOut) {
            long value = (t() & 0xFF);
            int size = 1 << ((int) (value & 0xC0) >> 6); // Size.
            value = (value & 0x3F); // Leftmost two bits are used to encode the integer length for the remaining bits.
            long result;
            bool check = (sizeOut != null && sizeOut.Length > 0);
            if (check) {
                sizeOut[0] = size;
            }
            check = (size == 1);
            if (check) {
                result = value;
            } else {
                check = (size == 2);
                if (check) {
                    result = value << 8 | (t() & 0xFF);
                } else {
                    check = (size == 4);
                    if (check) {
                        result = value << 24 | u();
                    } else {
                        check = (size == 8);
                        if (check) {
                            result = value << 56 | Sd(7); // 7 bytes since the first byte is read in value.
                        } else {
                            throw new ComponentException(-1, "Failed to decode variable length integer.");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the next QuicVariableLengthInteger rounded up to long in the buffer and increments the offset to point to the byte after it ends.
        /// </summary>
        public long H() {
            long value = m(null);
            return value;
        }

        /// <summary>
        /// Reads a size prefix followed by a value and checks that the encoded size of the value matches the prefix.
        /// </summary>
        public long E() {
            int length = (int) H();
            int[] sizeOut;
            long value;
            long result;
            int[] buffer = new int[1];
            sizeOut = buffer;
            value = m(sizeOut);
            bool matches = (length == sizeOut[0]);
            if (!matches) {
                throw new ComponentException(-1, "Failed to decode length and variable length integer.");
            }
            result = value;
            return result;
        }

        /// <summary>
        /// Writes the first value followed by the second value prefixed with its encoded size.
        /// </summary>
        public void H(long first, long second) {
            E(first);
            o(second);
        }

        /// <summary>
        /// Writes the length of the byte array followed by its contents to the end of the buffer.
        /// </summary>
        public void q(byte[] data) {
            E(data.Length);
            bool empty = (data.Length <= 0);
            if (!empty) {
                E(data);
            }
        }

        public override void TZ() {
            fuf = 0;
            fud = 0;
        }
    }
}
