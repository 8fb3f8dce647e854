namespace rxo240o
{
	/// <summary>QUIC 1-RTT packet.</summary>
    internal sealed class ShortHeaderPacket : QuicPacket
    {
        // ----- protected fields -----
        /// <summary>destination connection id.</summary>
        protected internal byte[] W = ComponentBase.egu;

        public ShortHeaderPacket()
        {
            // fixed bit 01000000
            K = 0x40;
        }

        public override int ZM()
        {
            return 2;
        }

        public void m(byte[] d)
        {
            W = d;
        }

        public override void DW(SWP p /*write*/, SKB keys)
        {
            int start = p.a();
            // Puts the current key phase into bit 0x04 of the first byte. K is ORed into, not
            // reset, so the bit is never cleared here.
            K |= (keys.y() << 2);
            p.H(K);
            p.E(W);
            try
            {
                // A failure to derive keys on send is swallowed, and the packet is encrypted with
                // whatever key H() returns.
                keys.Ky();
            }
            catch (System.Exception)
            {
            }
            w(p, start, keys.H());
            r = p.a() - start;
        }

        public override void Dv(SWP p, SKB keys)
        {
			int start = p.a();
            K = p.t() & 0xff;
            // The destination ID is always read as 8 bytes; short headers carry no length field.
            W = p.Su(8);
            try
            {
                keys.Ky();
            }
            catch (System.Exception e)
            {
                throw new ComponentException("Failed to compute app keys: " + ComponentException.F(e));
            }
            SKZ key = keys.q();
            // Taken before the packet number is read, so it covers packet number, ciphertext and
            // tag, as y expects.
            int remaining = p.n();
            try
            {
                L(p, start, key);
                // While a key update is under way, packets numbered below keys.Km() still use the
                // key from keys.Ku(), until the time in keys.KG() is reached.
                if (keys.a()) // key update has been done. use new read key.
                {
                    if (hZC.V() >= keys.KG()) // key update finished.
                    {
                        keys.xm();
                    }
                    else
                    {
                        key = (grj < keys.Km()) ? keys.Ku() : key;
                    }
                } else {
                    // A key phase bit that differs from the current phase starts a key update at
                    // this packet number.
                    if (((K & 0x4) >> 2) != keys.y())
                    {
                        keys.Ka();
                        keys.t(grj, (K & 0x4) >> 2);
                        key = keys.q();
                    }
                }
                y(p, start, remaining, key);
            }
            catch (System.Exception e)
            {
                throw new ComponentException(e);
            }
            r = p.a() - start;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[APP        ] ");
            sb.Append("PkNum(" + grj + ") ");
            sb.Append("KeyPhaseBit(" + ((K & 0x4) >> 2) + ")");
            I(sb);
            string s = sb.ToString();
            return s;
        }
    }
}
