/*
 * Gathers written bytes in an in-memory ByteBuffer and returns them as text through ToString via
 * buffer.x(). Of the five capability checks only ud() returns true. The read methods return -1,
 * the seek and skip methods do nothing, and hF() with no arguments calls buffer.I().
 */
namespace bs220P
{
	internal class MemoryOutputSink : KRa, Ia
	{
		private ByteBuffer buffer = new ByteBuffer();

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

		public int uS(byte[] data)
		{
			int result = -1;
			return result;
		}

		public int eN(byte[] data, int offset, int count)
		{
			int result = -1;
			return result;
		}

		public void ud(byte[] data)
		{
			// A ProviderException thrown while appending is swallowed, so the failed data is dropped without any
			// error.
			try
			{
				this.buffer.s(data);
			}
			catch (ProviderException)
			{
			}
		}

		/// <summary>
		/// As in ud(byte[]), a ProviderException from the ranged append is swallowed and that range
		/// is lost without error.
		/// </summary>
		public void ei(byte[] data, int offset, int count)
		{
			try
			{
				this.buffer.C(data, offset, count);
			}
			catch (ProviderException)
			{
			}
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
			this.buffer.I();
		}

		public void GG()
		{
		}

		public void hy()
		{
		}

		public long he()
		{
			long result = -1;
			return result;
		}

		public override string ToString()
		{
			return this.buffer.x();
		}
	}
}
