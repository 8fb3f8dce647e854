namespace rxo240o
{
	/// <summary>QUIC initial packet.</summary>
    internal sealed class InitialPacket : LongHeaderPacket
    {
        /// <summary>Set token.</summary>
        public void L(byte[] token)
        {
            this.token = token;
        }

        private byte[] token = ComponentBase.egu;

        public InitialPacket()
        {
            K = 0xC0;
        }

        public override int ZM()
        {
            return 0;
        }

        public override void DW(SWP p, SKB keys)
        {
            int start = p.a();
            base.L(p);
            // The token goes out with its length prefix, which matches the varint length Dv reads.
            p.q(token);
            a(p, start, keys.G());
            r = p.a() - start;
        }

        public override void Dv(SWP p, SKB keys)
        {
            int start = p.a();
            c(p);
            long l = p.H();
            // The token length is checked against the bytes remaining before the token is read.
            if (l < 0 || l > p.n())
            {
                throw new ComponentException("Invalid token length: " + l);
            }
            token = p.Su((int)l);
            // Initial packets are read with keys.d() but written with keys.G(), so each direction
            // uses its own key.
            F(p, start, keys.d());
            r = p.a() - start;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[INITIAL    ] ");
            G(sb);
            sb.Append(", Token(" + SgQ.p(token) + ")");
            sb.Append(", PkNum(" + grj + ")");
            I(sb);
            string s = sb.ToString();
            return s;
        }
    }
}
