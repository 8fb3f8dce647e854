namespace rxo240o
{
	/// <summary>QUIC handshake packet.</summary>
    internal sealed class HandshakePacket : LongHeaderPacket
		{
        public HandshakePacket()
        {
            K = 224;
        }

        public override int ZM()
        {
            return 1;
        }

        public override void DW(SWP p, SKB keys)
        {
            int start = p.a();
            L(p);
            a(p, start, keys.n());
            r = p.a() - start;
        }

        public override void Dv(SWP p, SKB keys)
        {
            int start = p.a();
            c(p);
            try
            {
                // Handshake keys are derived right before decryption; a failure shows up as a
                // parse error.
                keys.Kq();
            }
            catch (System.Exception ex)
            {
                throw new ComponentException("Failed to compute handshake keys: " + ComponentException.F(ex));
            }
            F(p, start, keys.E());
            r = p.a() - start;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[HANDSHAKE  ] ");
            G(sb);
            sb.Append(", PkNum(" + grj + ")");
            I(sb);
            string s = sb.ToString();
            return s;
        }
    }
}
