/*
 * Presents a compressed data packet's body as an SfZ byte stream that a decompressor can read.
 * Blocks of up to MAXIMUMINPUTBUFFERS bytes are pulled through the packet's ReadPacketData into
 * data, and cur and max mark the unread part of the block. TA serves one byte at a time and
 * refills when the block is used up; Sg is built on TA.
 */
using System;
using System.IO;

namespace rxo240o
{
	internal sealed class CompressedDataInput : SfZ
	{
		protected internal int cur;
		protected internal int max;

		private	CompressedDataPacket	_pkt = null;
		protected internal byte[] data = new byte[PgpStreamPacket.MAXIMUMINPUTBUFFERS];

		internal CompressedDataInput(CompressedDataPacket packet)
		{
			this._pkt = packet;
		}

		public override int TA()
		{
			int result = -1;
			// A refill that yields no bytes leaves max at 0, which TA reports as end of stream
			// with -1.
			if (cur >= max)
			{
				Fill();
				if (0 == max)
				{
					return result;
				}
			}
			result = data[cur++] & 0xff;
			return result;
		}

		public override int TZ(byte[] buf)
		{
			int result = Sg(buf, 0, buf.Length);
			return result;
		}

		public override int Sg(byte[] buf, int ofs, int len)
		{
            if (buf == null)
            {
                throw new NullReferenceException();
            }
            else if (ofs < 0 || len < 0 || len > (buf.Length - ofs))
            {
                throw new Exception();
            }
            else if (len == 0)
            {
                return 0;
            }

            // Only a missing first byte gives -1. After that, an exhausted stream or an
            // IOException ends the loop and the count so far is returned: len 5 with 3 bytes left
            // fills buf[ofs..ofs+2] and returns 3.
            int c = this.TA();
            if (c == -1)
            {
                return -1;
            }

            buf[ofs] = (byte)c;
            int i = 1;
            try
            {
                for (; i < len; i++)
                {
                    c = this.TA();
                    if (c == -1)
                    {
                        break;
                    }
                    buf[ofs + i] = (byte)c;
                }
            }
            catch (IOException)
            {
            }

            return i;
        }

		protected internal void Fill()
		{
			if (_pkt == null)
			{
				throw new ComponentException(105, hvx.jS(105));
			}

			// These are reset before the read, so a negative result from ReadPacketData leaves an
			// empty block that TA treats as end of stream.
			cur = 0;
			max = 0;

			int read = _pkt.ReadPacketData(data, PgpStreamPacket.MAXIMUMINPUTBUFFERS);
			if (0 < read)
			{
				max = read;
			}
		}
	}
}
