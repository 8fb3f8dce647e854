using System.Text;

namespace rxo240o
{
	/// <summary>Quic version negotiation packet.</summary>
    internal sealed class VersionNegotiationPacket : LongHeaderPacket
        {
        private long[] supportedVersions = null;

        public VersionNegotiationPacket()
        {
        }

        public override void DW(SWP p, SKB keys)
        {
            L(p); // write common header parts to the buffer
            // supportedVersions starts out null and is set only by Dv, so writing or printing
            // before a read throws.
            for (int i1 = 0; i1 < supportedVersions.Length; ++i1)
            {
                p.Sq(supportedVersions[i1]);
            }
            r = p.a(); // length of this packet
        }

        public override void Dv(SWP p, SKB keys)
        {
            c(p); // read common header parts of the socket
            // Every 4-byte word that remains is a version; trailing bytes short of a full word are
            // left unread.
            supportedVersions = new long[p.n() / 4];
            for (int i1 = 0; i1 < supportedVersions.Length; ++i1)
            {
                supportedVersions[i1] = p.m() & 0xFFFFFFFF;
            }
            // Here r is the absolute buffer position, not measured from the packet start as in the
            // other packet types.
            r = p.a(); // length of this packet
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[VERSION_NEG] ");
            G(sb);
            sb.Append(", SupportedVers(");
            for (int i1 = 0; i1 < supportedVersions.Length; ++i1)
            {
                sb.Append((i1 > 0 ? ", " : "") + hBA.ds(supportedVersions[i1], 4));
            }
            sb.Append(")");
            string s = sb.ToString();
            return s;
        }
    }
}
