/*
 * Collects the bytes a compressor writes and hands them to the owning packet's WritePacketData in
 * blocks of up to MAXIMUMINPUTBUFFERS. Every BQ overload ends in BQ(int), which stores the low
 * eight bits and flushes through DoubleOut when the block is full; TO and Tx flush whatever is
 * pending.
 */
using System;

namespace rxo240o
{
	internal sealed class CompressedDataOutput : SfZ
	{
		protected internal int curInputPosition;

		private CompressedDataPacket  _pkt = null;
		protected internal byte[] data = new byte[PgpStreamPacket.MAXIMUMINPUTBUFFERS];

		internal CompressedDataOutput(CompressedDataPacket packet)
		{
			_pkt = packet;
		}

		public override void BQ(int value)
		{
			if (curInputPosition >= PgpStreamPacket.MAXIMUMINPUTBUFFERS)
			{
				DoubleOut();
			}
			data[curInputPosition++] = (byte) (value & 0xff);
		}

		public override void BQ(byte[] values)
		{
			SU(values, 0, values.Length);
		}

        public override void SU(byte[] values, int start, int len)
        {
            if (values == null)
            {
                throw new NullReferenceException();
            }
            else if (start < 0 || start > values.Length || len < 0 || (start + len) > values.Length || (start + len) < 0)
            {
                throw new Exception();
            }
            else if (len == 0)
            {
                return;
            }

            for (int i = 0; i < len; i++)
            {
                BQ((int)values[start + i]);
            }
        }

        public override void BQ(string value)
        {
            BQ(hBA.dI(value));
        }

        /// <summary>
        /// Only the low byte of the long or char survives, since BQ(int) masks with 0xff.
        /// </summary>
        public override void BQ(long value)
        {
            BQ((int)value);
        }

        public override void BQ(char value)
        {
            BQ((int)value);
        }

		public override void TO()
		{
			DoubleOut();
		}

		public override void Tx()
		{
			DoubleOut();
		}

		protected internal void DoubleOut()
		{
			if (_pkt == null)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			// This runs even with no pending bytes, so a first flush still lets WritePacketData
			// emit the packet header.
			_pkt.WritePacketData(data, curInputPosition);
			curInputPosition = 0;
		}
	}
}
