/*
 * Adapts a System.IO.Stream g for reading through the KRa and Ia interface, keeping its own
 * position E next to the stream's. Reads add the byte count to E. uZ moves forward and hm moves
 * back, each changing E and then setting the stream Position to it. hF(int) picks between them by
 * comparing the target with E. The write methods do nothing, and ur reports seeking only when the
 * stream can seek.
 */
namespace bs220P
{
	internal class ReadableStream : KRa, Ia
	{
		protected internal System.IO.Stream g;

		protected internal long E;

		public bool ur()
		{
			return this.g.CanSeek;
		}

		public bool uS()
		{
			return true;
		}

		public bool ud()
		{
			return false;
		}

		public bool uZ()
		{
			return true;
		}

		public bool hm()
		{
			return true;
		}

		/// <summary>
		/// KCR values 0, 1 and 2 map to Begin, Current and End. Any other value seeks nothing but
		/// still copies Position into E. A stream that cannot seek throws IOException.
		/// </summary>
		public void td(long offset, KCR origin)
		{
			if (this.ur())
			{
				switch (origin)
				{
				case (KCR)1:
					this.g.Seek(offset, System.IO.SeekOrigin.Current);
					break;
				case (KCR)0:
					this.g.Seek(offset, System.IO.SeekOrigin.Begin);
					break;
				case (KCR)2:
					this.g.Seek(offset, System.IO.SeekOrigin.End);
					break;
				}
				this.E = this.g.Position;
			}
			else
			{
				throw new System.IO.IOException("Seek/reset is not supported.");
			}
		}

		public int uS(byte[] buffer)
		{
			int read = this.g.Read(buffer, 0, buffer.Length);
			this.E += read == -1 ? 0 : read;
			return read;
		}

		public int eN(byte[] buffer, int offset, int count)
		{
			int read = this.g.Read(buffer, offset, count);
			this.E += read == -1 ? 0 : read;
			return read;
		}

		public void ud(byte[] buffer)
		{
		}

		public void ei(byte[] buffer, int offset, int count)
		{
		}

		public void uZ(long count)
		{
			this.E += count;
			this.g.Position = this.E;
		}

		public void hm(long count)
		{
			this.E -= count;
			this.g.Position = this.E;
		}

		/// <summary>
		/// The target is reached relative to E; with E at 10 and position 4, hm(6) runs and E
		/// becomes 4.
		/// </summary>
		public void hF(int position)
		{
			if (position <= this.E)
			{
				this.hm(this.E - position);
			}
			else
			{
				this.uZ(position - this.E);
			}
		}

		public void hF()
		{
			this.hF(0);
		}

		public void GG()
		{
			this.g.Close();
		}

		public void hy()
		{
		}

		/// <summary>
		/// Returns the bytes left as Length minus E, so it needs a stream that can report Length.
		/// </summary>
		public long he()
		{
			long remaining = this.g.Length - this.E;
			return remaining;
		}
	}
}
