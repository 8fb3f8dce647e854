namespace rxo240o
{
	/// <summary>
	/// Appends each chunk that passes through to the target packet, while one is set.
	/// </summary>
	internal sealed class PacketBodyCapture
		: hDD
	{
		internal TextBuffer pkt;

		/// <summary>Initialise a new capture without a target packet.</summary>
		public PacketBodyCapture(
			object			input,
			object			output)
			: base(input, output)
		{
			this.pkt = null;
		}

		/// <summary>Set the packet buffer that receives the captured bytes.</summary>
		public void Initialise(
			TextBuffer		pkt)
		{
			this.pkt = pkt;
			((hDC)this).F(this.pkt != null);
		}

		public void FlushOutput()
		{
			MNe();
			// Detaches the target after flushing, so later output is not captured.
			Initialise(null);
		}

		protected internal override void hl(byte[] buf, string str, long ofs, int len)
		{
			if (pkt != null)
			{
				byte[] slice = new byte[len];
				System.Array.Copy(buf, ofs, slice, 0L, len);
				pkt.q(slice);
			}
		}
	}
}
