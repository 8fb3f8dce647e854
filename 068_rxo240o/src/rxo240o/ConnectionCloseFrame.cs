namespace rxo240o {
    /// <summary>
    /// Represents a CONNECTION_CLOSE frame with QUIC or application errors.
    /// </summary>
    sealed class ConnectionCloseFrame : QuicFrame {
        /// <summary>
        /// The frame.ConnClose.ErrorCode in the frame.
        /// </summary>
        public long j;

        /// <summary>
        /// The frame.ConnClose.FrameType in the frame.
        /// </summary>
        public int g;

        /// <summary>
        /// The frame.ConnClose.ReasonPhrase in the frame.
        /// </summary>
        public byte[] v;

        public ConnectionCloseFrame(int type) {
            K = type;
        }

        public ConnectionCloseFrame(int type, long errorCode, string reason, int frameType) {
            K = type;
            j = errorCode;
            g = frameType;
            v = hBA.da(reason);
        }

        public override void ZC(SWP buffer) {
            j = buffer.H();
            bool isQuic = (K == 0x1c);
            if (isQuic) {
                g = (int) buffer.H();
            }
            long length = buffer.H();
            v = buffer.Su((int) length);
        }

        public override void Zf(SWP buffer) {
            bool noFrameType = (K != 0x1c);
            if (noFrameType) {
                buffer.H(29);
                buffer.E(j);
                buffer.q(v);
            } else {
                buffer.H(0x1c);
                buffer.E(j);
                buffer.E(g);
                buffer.q(v);
            }
        }

        public override bool ZQ() {
            bool eliciting = false;
            return eliciting;
        }

        public string m() {
            string description;
            bool check = (v != null && v.Length > 0);
            if (check) {
                description = hBA.dU(v);
            } else {
                check = (K == 0x1c);
                if (!check) {
                    description = "No error description";
                } else {
                    check = (j >= 0x100 && j <= 0x1ff);
                    if (check) {
                        description = SUN.y((int) (j - 0x100), true);
                    } else {
                        check = (j == 0);
                        if (check) {
                            description = "No error";
                        } else {
                            check = (j == 1);
                            if (check) {
                                description = "Implementation error";
                            } else {
                                check = (j == 2);
                                if (check) {
                                    description = "Server refuses a connection";
                                } else {
                                    check = (j == 3);
                                    if (check) {
                                        description = "Flow control error";
                                    } else {
                                        check = (j == 4);
                                        if (check) {
                                            description = "Too many streams opened";
                                        } else {
                                            check = (j == 5);
                                            if (check) {
                                                description = "Frame received in invalid stream state";
                                            } else {
                                                check = (j == 6);
                                                if (check) {
                                                    description = "Change to final size";
                                                } else {
                                                    check = (j == 7);
                                                    if (check) {
                                                        description = "Frame encoding error";
                                                    } else {
                                                        check = (j == 8);
                                                        if (check) {
                                                            description = "Error in transport parameters";
                                                        } else {
                                                            check = (j == 9);
                                                            if (check) {
                                                                description = "Too many connection IDs received";
                                                            } else {
                                                                check = (j == 10);
                                                                if (check) {
                                                                    description = "Generic protocol violation";
                                                                } else {
                                                                    check = (j == 11);
                                                                    if (check) {
                                                                        description = "Invalid Token received";
                                                                    } else {
                                                                        check = (j == 12);
                                                                        if (check) {
                                                                            description = "Application error";
                                                                        } else {
                                                                            check = (j == 13);
                                                                            if (check) {
                                                                                description = "CRYPTO data buffer overflowed";
                                                                            } else {
                                                                                check = (j == 14);
                                                                                if (check) {
                                                                                    description = "Invalid packet protection update";
                                                                                } else {
                                                                                    check = (j == 15);
                                                                                    if (check) {
                                                                                        description = "Excessive use of packet protection keys";
                                                                                    } else {
                                                                                        check = (j == 16);
                                                                                        if (check) {
                                                                                            description = "No viable network path exists";
                                                                                        } else {
                                                                                            description = "Unknown QUIC error";
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return description;
        }

        public override string ToString() {
            string text = "CONN_CLOSE(" + (K == 0x1c ? "QUIC" : "Application") + "): (ErrCode: " + j;
            bool check = (g > 0);
            if (check) {
                text += ", FrameType: " + g;
            }
            check = (v != null && v.Length > 0);
            if (check) {
                text += ", Reason: " + hBA.dU(v);
            } else {
                text += " Description: " + m();
            }
            text += ")";
            string result = text;
            return result;
        }
    }
}
