/*
 * Forwards writes to a wrapped System.IO.Stream: ud(byte[]) writes the whole array through ei, hy
 * flushes and GG closes. Only ud() reports a capability as supported. The read methods and he
 * return -1, and the seek, skip and reset methods do nothing.
 */
namespace bs220P
{
	internal class WriteOnlyStream : KRa, Ia
	{
		private System.IO.Stream stream;

		internal static char[] Rx;

		public bool ur()
		{
			return false;
		}

		public bool uS()
		{
			return false;
		}

		public bool ud()
		{
			return true;
		}

		public bool uZ()
		{
			return false;
		}

		public bool hm()
		{
			return false;
		}

		public void td(long offset, KCR origin)
		{
		}

		public int uS(byte[] buffer)
		{
			int result = -1;
			return result;
		}

		public int eN(byte[] buffer, int offset, int count)
		{
			int result = -1;
			return result;
		}

		public void ud(byte[] buffer)
		{
			this.ei(buffer, 0, buffer.Length);
		}

		public void ei(byte[] buffer, int offset, int count)
		{
			this.stream.Write(buffer, offset, count);
		}

		public void uZ(long count)
		{
		}

		public void hm(long count)
		{
		}

		public void hF(int position)
		{
		}

		public void hF()
		{
		}

		public void GG()
		{
			this.stream.Close();
		}

		public void hy()
		{
			this.stream.Flush();
		}

		public long he()
		{
			long result = -1;
			return result;
		}
	}
}
