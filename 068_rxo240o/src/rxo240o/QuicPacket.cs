using System.Text;

namespace rxo240o
{
    /// <summary>Base of all QUIC packets: header protection, payload protection and frames.</summary>
    internal class QuicPacket
    {
        /// <returns>first byte of the header.</returns>
        public int F()
        {
            return K;
        }

        /// <returns>packet number.</returns>
        public long L()
        {
            return grj;
        }

        /// <summary>Set packet number.</summary>
        public void y(long pn)
        {
            grj = pn;
        }

        /// <returns>number of frames.</returns>
        public int a()
        {
            return grk == null ? 0 : grk.Count;
        }

        /// <returns>length of this packet.</returns>
        public int w()
        {
            return r;
        }

        /// <returns>frames of this packet.</returns>
        public SfU V()
        {
            return grk;
        }

        /// <summary>Whether this packet has a long header.</summary>
        public bool b()
        {
            return (K & 0x80) == 0x80;
        }

        /// <summary>Add a frame to this packet.</summary>
        public void E(QuicFrame frame)
        {
            if (grk == null)
            {
                grk = new SfU();
            }
            grk.Add(frame);
        }

        public virtual int ZM()
        {
            return -1;
        }

        public bool t()
        {
            for (int i = 0; grk != null && i < grk.Count; ++i)
            {
                if (((QuicFrame)grk[i]).ZQ())
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool s()
        {
            for (int i = 0; grk != null && i < grk.Count; ++i)
            {
                QuicFrame frame = (QuicFrame)grk[i];
                if (!(frame is AckFrame) && !(frame is ConnectionCloseFrame))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Peek the packet type of the packet at the current position.</summary>
        public static int G(SWP p)
        {
            // Peeks without consuming: the position stays at the packet start so the reader can be
            // chosen before anything is read.
            int start = p.a();
            int first = p.F(start) & 0xff;
            // Bit 0x80 set means a long header; a clear bit means a short (1-RTT) header, reported
            // as 0x40.
            if ((first & 0x80) != 0x80)
            {
                return 0x40; // short header
            }
            // A long header whose version field reads zero is version negotiation, whatever its
            // type bits say.
            if (p.k(start + 1) == 0)
            {
                return 0x80; // version negotiation
            }
            // The upper nibble picks the long header type; any value outside 0xC0 to 0xF0 yields
            // -1.
            int type = first & 0xF0;
            if (type == 0xC0 || type == 0xD0 || type == 0xE0 || type == 0xF0)
            {
                return type;
            }
            return -1;
        }

        /// <summary>Read the packet at the current position.</summary>
        public static QuicPacket y(SWP p, SKB keys)
        {
            // Dispatches on the same bits as G, then lets the chosen subclass parse the packet
            // from the start position.
            int start = p.a();
            int first = p.F(start) & 0xff;
            QuicPacket pkt;
            if ((first & 0x80) != 0x80)
            {
                pkt = new ShortHeaderPacket();
            }
            else if (p.k(start + 1) == 0)
            {
                pkt = new VersionNegotiationPacket();
            }
            else
            {
                switch (first & 0xF0)
                {
                    case 0xC0:
                        pkt = new InitialPacket();
                        break;
                    case 0xD0:
                        pkt = new ZeroRttPacket();
                        break;
                    case 0xE0:
                        pkt = new HandshakePacket();
                        break;
                    case 0xF0:
                        pkt = new RetryPacket();
                        break;
                    // An unknown long header type returns null without reading anything, so
                    // callers must handle null.
                    default:
                        return null;
                }
            }
            pkt.Dv(p, keys);
            return pkt;
        }

        public virtual void Dv(SWP p, SKB keys)
        {
        }

        public virtual void DW(SWP p, SKB keys)
        {
        }

        // ----- protected methods -----
        /// <summary>Read the length, then unprotect and decrypt the payload of a long header packet.</summary>
        protected internal void F(SWP p, int start, SKZ key)
        {
            // The length field covers packet number, ciphertext and 16-byte tag, so it can never
            // exceed the bytes left in the buffer.
            long len = p.H();
            // Twenty bytes is the floor: the 16-byte header protection sample is taken 4 bytes
            // past the packet number start.
            if (len < 20 || len > p.n())
            {
                throw new ComponentException("Invalid packet length: " + len);
            }
            int length = (int)len;
            try
            {
                DecryptPayload(p, start, length, key);
            }
            catch (System.Exception ex)
            {
                throw new ComponentException("Failed to parse payload: " + ComponentException.F(ex));
            }
        }

        /// <summary>Remove header protection and read the packet number.</summary>
        protected internal void L(SWP p, int start, SKZ key)
        {
            grj = RemoveHeaderProtection(p, start, key);
        }

        /// <summary>Decrypt the payload and parse its frames.</summary>
        protected internal void y(SWP p, int start, int length, SKZ key)
        {
            // The low two bits of the unprotected first byte give the packet number length, from 1
            // to 4 bytes.
            int pnLength = (K & 3) + 1;
            // The whole header, with the packet number already unmasked, is the associated data
            // for the AEAD check.
            byte[] header = p.b(start, p.a() - start);
            byte[] nonce = BuildNonce(key.M, grj);
            // For example, length 50 with a 2-byte packet number leaves 50 - 2 - 16 = 32
            // ciphertext bytes before the tag.
            byte[] cipher = p.Su(length - pnLength - 16);
            byte[] tag = p.Su(16);
            byte[] plain = key.w(cipher, header, nonce, tag);
            grk = QuicFrame.E(plain);
        }

        /// <summary>Write the length, packet number and encrypted payload of a long header packet.</summary>
        protected internal void a(SWP p, int start, SKZ key)
        {
            byte[] payload = EncodeFrames();
            // The length field is written before the payload, so it has to count the packet number
            // bytes and the 16-byte tag in advance.
            int length = payload.Length + EncodedPacketNumberLength(grj, key) + 16;
            p.E((long)length);
            try
            {
                EncryptPayload(p, start, payload, key);
            }
            catch (System.Exception ex)
            {
                throw new ComponentException(ex);
            }
        }

        /// <summary>Write packet number and encrypted payload of a short header packet.</summary>
        protected internal void w(SWP p, int start, SKZ key)
        {
            byte[] payload = EncodeFrames();
            try
            {
                EncryptPayload(p, start, payload, key);
            }
            catch (System.Exception ex)
            {
                throw new ComponentException(ex);
            }
        }

        /// <summary>Append all frames to the description.</summary>
        protected internal void I(StringBuilder sb)
        {
            if (grk == null || grk.Count == 0)
            {
                return;
            }
            for (int i = 0; i < grk.Count; ++i)
            {
                QuicFrame frame = (QuicFrame)grk[i];
                sb.Append(" " + frame.ToString());
            }
        }

        // ----- private methods -----
        private void DecryptPayload(SWP p, int start, int length, SKZ key)
        {
            grj = RemoveHeaderProtection(p, start, key);
            y(p, start, length, key);
        }

        private void EncryptPayload(SWP p, int start, byte[] payload, SKZ key)
        {
            // The packet number starts here; header protection needs this offset once the payload
            // has been written.
            int pnOffset = p.a();
            int pnLength = EncodedPacketNumberLength(grj, key);
            switch (pnLength)
            {
                case 1:
                    p.H((int)(grj & 0xFF));
                    break;
                case 2:
                    p.St((int)(grj & 0xFFFF));
                    break;
                case 3:
                    p.Sn((int)(grj & 0xFFFFFF));
                    break;
                case 4:
                    p.Sq(grj);
                    break;
            }
            // The packet number length is stored in the low two bits of the first byte before that
            // byte joins the associated data.
            int first = K | (byte)(pnLength - 1);
            p.L(start, (byte)(first & 0xff));
            // The header is taken before protection is applied, because the peer checks the AEAD
            // against the unprotected header.
            byte[] header = p.b(start, p.a() - start);
            byte[] nonce = BuildNonce(key.M, grj);
            byte[] encrypted = key.c(payload, header, nonce);
            p.E(encrypted);
            // Header protection runs last since its mask is sampled from the ciphertext.
            ApplyHeaderProtection(p, start, pnOffset, key);
        }

        private long RemoveHeaderProtection(SWP p, int start, SKZ key)
        {
            int pnOffset = p.a();
            // The sample is always 16 bytes starting 4 bytes past the packet number offset,
            // assuming the longest packet number, so it does not depend on the still-masked length
            // bits.
            byte[] sample = p.b(pnOffset + 4, 16);
            byte[] mask = key.j(sample);
            // Long headers mask only the low 4 bits of the first byte; short headers mask 5 bits,
            // which takes in the key phase bit.
            if (b())
            {
                K ^= mask[0] & 0x0F;
            }
            else
            {
                K ^= mask[0] & 0x1F;
            }
            p.L(start, (byte)(K & 0xff));
            // The length bits can only be read after the first byte has been unmasked.
            int pnBits = K & 3;
            pnOffset = p.a();
            for (int i = 0; i <= pnBits; ++i)
            {
                p.L(pnOffset + i, (byte)((p.F(pnOffset + i) ^ mask[1 + i]) & 0xff));
            }
            long truncated = 0;
            switch (pnBits)
            {
                case 0:
                    truncated = p.t() & 0xff;
                    break;
                case 1:
                    truncated = ((SYQ)p).E() & 0xFFFF;
                    break;
                case 2:
                    truncated = p.u();
                    break;
                case 3:
                    truncated = p.m();
                    break;
            }
            return DecodePacketNumber(truncated, pnBits + 1, key);
        }

        private void ApplyHeaderProtection(SWP p, int start, int pnOffset, SKZ key)
        {
            int first = p.F(start);
            int pnBits = first & 3;
            byte[] sample = p.b(pnOffset + 4, 16);
            byte[] mask = key.j(sample);
            if (b())
            {
                first ^= mask[0] & 0x0F;
            }
            else
            {
                first ^= mask[0] & 0x1F;
            }
            p.L(start, (byte)(first & 0xff));
            for (int i = 0; i <= pnBits; ++i)
            {
                p.L(pnOffset + i, (byte)((p.F(pnOffset + i) ^ mask[1 + i]) & 0xff));
            }
        }

        private int EncodedPacketNumberLength(long pn, SKZ key)
        {
            // The range runs from the largest acknowledged number. With nothing acknowledged yet
            // (negative), pn + 1 is used instead.
            long range = key.s >= 0 ? pn - key.s : pn + 1;
            // The loop counts bits up to floor(log2(range)) + 1. For example, range 300 gives 9
            // bits, so 2 bytes are written.
            int bits = 1;
            while (range > 1)
            {
                range >>= 1;
                bits++;
            }
            return (bits + 7) / 8;
        }

        private long DecodePacketNumber(long truncated, int pnLength, SKZ key)
        {
            int pnBits = pnLength * 8;
            // The expected number is one past the largest seen in this key's space.
            long expected = key.s + 1;
            long window = 1L << pnBits;
            long halfWindow = window / 2;
            long mask = window - 1;
            // Replace the low bits of the expected number with the truncated value, then move by
            // one window toward the expected number. For example, expected 0x1FF with truncated
            // 0x02 in 1 byte gives candidate 0x102, which lies below 0x1FF - 0x80, so the result
            // is 0x202.
            long candidate = (expected & ~mask) | truncated;
            // The upper bound keeps the result below 2^62, the largest packet number.
            if (candidate <= expected - halfWindow && candidate < (1L << 62) - window)
            {
                return candidate + window;
            }
            if (candidate > expected + halfWindow)
            {
                return candidate - window;
            }
            return candidate;
        }

        private byte[] BuildNonce(byte[] iv, long pn)
        {
            byte[] nonce = new byte[iv.Length];
            // The packet number goes big-endian into the last 8 bytes of a zeroed buffer and is
            // then XORed with the IV.
            hBA.lD(pn, nonce, nonce.Length - 8, 8);
            for (int i = 0; i < nonce.Length; ++i)
            {
                nonce[i] ^= iv[i];
            }
            return nonce;
        }

        private byte[] EncodeFrames()
        {
            SWP buf = new SWP();
            // grk is used without a null check, so every packet that gets encoded must hold at
            // least one frame.
            for (int i = 0; i < grk.Count; ++i)
            {
                QuicFrame frame = (QuicFrame)grk[i];
                frame.Zf(buf);
            }
            return buf.y();
        }

        // ----- protected fields -----
        /// <summary>first byte of the header.</summary>
        protected internal int K = 0x80;

        /// <summary>packet number.</summary>
        protected internal long grj = 0;

        /// <summary>frames of this packet.</summary>
        protected internal SfU grk = null;

        /// <summary>length of this packet.</summary>
        protected internal int r = -1;
    }
}
