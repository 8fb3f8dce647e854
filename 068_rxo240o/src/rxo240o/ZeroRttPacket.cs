using System.Text;

namespace rxo240o
{
	/// <summary>QUIC 0-RTT packet.</summary>
    internal sealed class ZeroRttPacket : LongHeaderPacket
    {
        public ZeroRttPacket()
        {
            K = 208;
        }

        public override int ZM()
        {
            return 2;
        }

        public override void DW(SWP p, SKB keys)
        {
            int start = p.a();
            L(p);
            a(p, start, keys.m());
            r = p.a() - start;
        }

        public override void Dv(SWP p, SKB keys)
        {
            int start = p.a();
            c(p);
            // Reading 0-RTT uses keys.u() and writing uses keys.m().
            F(p, start, keys.u());
            r = p.a() - start;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[0-RTT      ] ");
            G(sb);
            sb.Append(", PkNum(" + grj + ")");
            I(sb);
            string s = sb.ToString();
            return s;
        }
    }
}
