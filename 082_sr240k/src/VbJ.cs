/*
 * Builds and reads nested tag-length-value byte messages for the exchange that its errors label
 * SPNEGO. The base VbJ supplies the shared length writer H, the length reader S and the wrapper G.
 * Vbc builds an outgoing message from mechanism entries and an optional token but refuses to read
 * one. VbM both builds and reads a reply carrying a result value and a token. Each layer is built
 * into its own buffer first, because the length prefix of the outer layer needs its finished size.
 */
namespace sr240k
{
    internal abstract class VbJ
    {
        /// <summary>
        /// l is written verbatim right after the 96 tag in Vbc.sU.
        /// </summary>
        protected internal static byte[] l =
        {
            6, 6,
            0x2B, 6, 1, 5, 5, 2
        };
        public static byte[] q =
        {
            6, 10,
            0x2B, 6, 1, 4, 1, 0x82, 0x37, 2, 2, 10
        };
        public static byte[] A =
        {
            6, 9, 42, 134, 72, 130, 247, 18, 1, 2, 2
        };
        public static byte[] x =
        {
            6, 9,
            0x2A, 0x86, 0x48, 0x86, 0xF7, 0x12,
            1, 2,
            2
        };

        /// <summary>
        /// sU returns the encoded message, and Iq fills the object from encoded bytes.
        /// </summary>
        public abstract byte[] sU();

        public abstract void Iq(byte[] data);

        /// <summary>
        /// Lengths up to 127 are passed as one value. Up to 255 they go as 129 followed by the
        /// length, and up to 65535 as 130 followed by IE of the length; anything larger throws YS.
        /// For example, 200 goes as 129 and then 200.
        /// </summary>
        protected internal void H(VSH buf, int i)
        {
            if (i <= 0x7F)
                buf.IT(i);
            else if (i <= 0xFF)
            {
                buf.IT(129);
                buf.IT(i);
            }
            else if (i <= 0xFFFF)
            {
                buf.IT(130);
                buf.IE(i);
            }
            else
            {
                throw new YS("SPNEGO", "Data length to large.");
            }
        }

        /// <summary>
        /// Reverses H. A first value up to 127 is the length itself; otherwise its low seven bits
        /// tell whether one value (Ik) or two (IW) follow. For example, 130 gives 130 &amp; 0x7F =
        /// 2, so the length comes from IW. Any other count throws YS.
        /// </summary>
        protected internal int S(VSU buf)
        {
            int length = buf.Ik();
            int result;

            if (length <= 127)
            {
                result = length;
                return result;
            }
            var lengthBytes = length & 0x7F;
            if (lengthBytes == 1)
            {
                result = buf.Ik();
                return result;
            }
            if (lengthBytes == 2)
            {
                result = buf.IW();
                return result;
            }

            throw new YS("SPNEGO", "Data length to large.");
        }

        /// <summary>
        /// Prefixes the bytes with tag 4 and their length from H. A null buffer throws on
        /// buffer.Length.
        /// </summary>
        protected internal byte[] G(byte[] buffer)
        {
            VSt buf = new VSK();

            buf.IT(4);
            H(buf, buffer.Length);
            buf.Ik(buffer);

            byte[] b = buf.sj();

            return b;
        }
    }

    internal class Vbc : VbJ
    {
        /// <summary>
        /// Each entry is written verbatim, so it must already be encoded. The array must be
        /// non-null for sU, and only the two-argument constructor sets it.
        /// </summary>
        private byte[][] mechTypes;

        private byte[] mechToken;

        public Vbc()
        {
        }

        public Vbc(byte[][] mechTypes, byte[] mechToken)
        {
            this.mechTypes = mechTypes;

            this.mechToken = mechToken;
        }

        /// <summary>
        /// Layers from the inside out: tag 48 around the mech list and the optional token, then tag
        /// 160 around that, then tag 96 around l and the result.
        /// </summary>
        public override byte[] sU()
        {
            VSt buf = new VSK();

            byte[] b1 = BuildMechTypeList();
            byte[] b2 = BuildMechToken();

            buf.IT(48);
            // When there is no token, the length covers only the mech list.
            if (b2 != null)
                H(buf, (b1.Length + b2.Length));
            else
                H(buf, b1.Length);
            buf.Ik(b1);
            if (b2 != null)
                buf.Ik(b2);

            var b = buf.sj();

            // context param
            var buf3 = new VSK();
            buf3.IT(160);
            H(buf3, b.Length);
            buf3.Ik(b);

            b = buf3.sj();

            var buf2 = new VSK();
            buf2.IT(96);

            H(buf2, (l.Length + b.Length));
            buf2.Ik(l);
            buf2.Ik(b);

            byte[] field = buf2.sj();

            return field;
        }

        /// <summary>
        /// This type only produces messages, so reading always throws.
        /// </summary>
        public override void Iq(byte[] data)
        {
            throw new YS("SPNEGO", "unMarshal init message is not supported.");
        }

        /// <summary>
        /// Wraps the concatenated entries in tag 48 and then in tag 160, each with its own H
        /// length.
        /// </summary>
        private byte[] BuildMechTypeList()
        {
            var buf = new VSK();
            foreach (var b in mechTypes)
            {
                buf.Ik(b);
            }
            byte[] encodedOids = buf.sj();

            var buf1 = new VSK();
            buf1.IT(48);
            H(buf1, encodedOids.Length);
            buf1.Ik(encodedOids);
            byte[] oidSequence = buf1.sj();

            var buf2 = new VSK();
            buf2.IT(160);
            H(buf2, oidSequence.Length);
            buf2.Ik(oidSequence);

            byte[] mechList = buf2.sj();

            return mechList;
        }

        /// <summary>
        /// Returns null when mechToken is unset, which makes sU leave the token out. Otherwise it
        /// wraps G's output in tag 162.
        /// </summary>
        private byte[] BuildMechToken()
        {
            if (mechToken != null)
            {
                var buf = new VSK();
                buf.IT(162);
                byte[] b = G(mechToken);

                H(buf, b.Length);
                buf.Ik(b);

                byte[] encoded = buf.sj();

                return encoded;
            }

            return null;
        }
    }

    internal class VbM : VbJ
    {
        private int negResult;
        private byte[] responseToken;

        public VbM()
        {
        }

        public VbM(int negResult, byte[] responseToken)
        {
            this.negResult = negResult;

            this.responseToken = responseToken;
        }

        /// <summary>
        /// Wraps negState and the token in tag 48 and then tag 161. responseToken must be non-null,
        /// since BuildResponseToken passes it to G.
        /// </summary>
        public override byte[] sU()
        {
            byte[] negState = BuildNegState();

            byte[] token = BuildResponseToken();

            VSt buf = new VSK();
            buf.IT(48);
            H(buf, negState.Length + token.Length);
            buf.Ik(negState);
            buf.Ik(token);
            VSt wrapper = new VSK();
            byte[] sequence = buf.sj();

            wrapper.IT(161);
            H(wrapper, sequence.Length);
            wrapper.Ik(sequence);

            byte[] b = wrapper.sj();

            return b;
        }

        /// <summary>
        /// Skips the outer tag and length pairs, two of each, then walks the inner fields while Ih
        /// returns true, reading a tag and an S length for each.
        /// </summary>
        public override void Iq(byte[] data)
        {
            ByteInput reader = new VSP(data);

            reader.Ik();
            S(reader);
            reader.Ik();
            S(reader);
            while (reader.Ih())
            {
                int tag = reader.Ik();
                int length = S(reader);
                switch (tag)
                {
                    // Is(2) followed by Ik lines up with BuildNegState, whose layout after the 160
                    // tag and length is two fixed values and then negResult.
                    case 160:
                        reader.Is(2);
                        negResult = reader.Ik();
                        break;
                    // Mirrors BuildResponseToken: an inner tag and length from G, followed by that
                    // many token bytes.
                    case 162:
                        reader.Ik();
                        int tokenLength = S(reader);
                        responseToken = reader.IX(tokenLength);
                        break;
                    // Unknown tags are passed over by their S length.
                    default:
                        reader.Is(length);
                        break;
                }
            }
        }

        public int w()
        {
            return negResult;
        }

        public byte[] O()
        {
            byte[] b = responseToken;
            return b;
        }

        /// <summary>
        /// A fixed five-value array whose last entry is overwritten with negResult. The cast to
        /// byte keeps only the low eight bits, so 256 becomes 0.
        /// </summary>
        private byte[] BuildNegState()
        {
            byte[] b = { 0xA0, 3, 10, 1, 0 };

            b[4] = (byte)negResult;
            byte[] n = b;

            return n;
        }

        /// <summary>
        /// G adds the inner tag and length, and tag 162 with H's length wraps the result.
        /// </summary>
        private byte[] BuildResponseToken()
        {
            byte[] c = G(responseToken);

            VSt buf = new VSK();
            buf.IT(162);
            H(buf, c.Length);
            buf.Ik(c);

            byte[] b = buf.sj();

            return b;
        }
    }
}
