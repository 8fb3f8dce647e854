using System.Text;

namespace rxo240o
{
	/// <remarks>A Quic version1 header packet.</remarks>
    internal class LongHeaderPacket : QuicPacket
        {
        /// <summary>Quic source connection id.</summary>
        public byte[] w()
        {
            return x;
        }

        /// <summary>Quic destination connection id.</summary>
        public byte[] o()
        {
            return H;
        }

        /// <summary>Set quic version.</summary>
        public void k(long val)
        {
            v = val;
        }

        /// <summary>Set soucrce connection id.</summary>
        public void t(byte[] id)
        {
            x = id;
        }

        /// <summary>Set destination connection id.</summary>
        public void d(byte[] id)
        {
            H = id;
        }

        // ----- protected methods -----
        /// <summary>Read quic packet header from incoming datagram.</summary>
        protected internal void c(SWP p) // Packet
        {
            // Only the version is masked to 32 bits; the connection ID lengths are single bytes,
            // from 0 to 255.
            K = p.t() & 0xff;
            v = p.m() & 0xffffffff;
            int h = p.t() & 0xff;
            // A zero-length ID reuses the shared empty array and does not read any bytes.
            if (h == 0)
            {
                H = ComponentBase.egu;
            }
            else
            {
                H = p.Su(h);
            }
            h = p.t() & 0xff;
            if (h == 0)
            {
                x = ComponentBase.egu;
            }
            else
            {
                x = p.Su(h);
            }
        }

        /// <summary>Write packet header of this object to target buffer.</summary>
        protected internal void L(SWP p)
        {
            // Writes fields in the same order c reads them, so a packet encoded here decodes back
            // to the same header.
            p.H(K);
            p.Sq(v);
            // Each ID is prefixed by a one-byte length, so IDs longer than 255 bytes cannot be
            // written correctly.
            p.H(H.Length);
            p.E(H);
            p.H(x.Length);
            p.E(x);
        }
        protected internal void G(System.Text.StringBuilder sb)
        {
            System.Text.StringBuilder stringBuilder = sb;
            string[] obj = new string[7] { "Ver(0x", null, null, null, null, null, null };
            long l = v;
            obj[1] = hBA.ds(l, 4);
            obj[2] = "), Src(";
            obj[3] = SgQ.p(x);
            obj[4] = "), Dest(";
            obj[5] = SgQ.p(H);
            obj[6] = ")";
            stringBuilder.Append(string.Concat(obj));
        }

        // ----- protected fields -----
        /// <summary>version of quic packet.</summary>
        protected internal long v = 0;
        
        /// <summary>destination connection id of quic packet.</summary>
        protected internal byte[] H = ComponentBase.egu;
        
        /// <summary>source connection id of quic packet.</summary>
        protected internal byte[] x = ComponentBase.egu;
    }
}
