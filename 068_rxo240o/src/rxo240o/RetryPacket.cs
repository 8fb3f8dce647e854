using System.Text;

namespace rxo240o
{
	/// <summary>QUIC retry packet.</summary>
    internal sealed class RetryPacket : LongHeaderPacket
    {
        private byte[] packetBytes = ComponentBase.egu;
        private byte[] token = ComponentBase.egu;
        private byte[] integrityTag = ComponentBase.egu;

        public RetryPacket()
        {
            K = 240;
        }

        /// <returns>packet bytes before the integrity tag.</returns>
        public byte[] F()
        {
            return packetBytes;
        }
        /// <returns>retry token.</returns>
        public byte[] L()
        {
            return token;
        }
        /// <returns>integrity tag bytes.</returns>
        public byte[] a()
        {
            return integrityTag;
        }

        public override void DW(SWP p, SKB keys)
        {
            base.L(p);
            p.E(token);
            p.E(integrityTag);
            r = p.a();
        }

        public override void Dv(SWP p, SKB keys)
        {
            int start = p.a();
            c(p);
            // A retry has no length field; everything after the IDs is the token, apart from the
            // trailing 16-byte integrity tag.
            if (p.n() < 16)
            {
                throw new ComponentException("Invalid retry packet length: " + p.n());
            }
            token = p.Su(p.n() - 16);
            // The bytes before the tag are kept so that the integrity tag can be checked against
            // them.
            packetBytes = p.b(start, p.a() - start);
            integrityTag = p.k();
            r = p.a() - start;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[RETRY      ] ");
            G(sb);
            sb.Append(", Token(" + SgQ.p(token) + ")");
            string s = sb.ToString();
            return s;
        }
    }
}
