namespace bs220P
{
	internal class KCL : KRa, Ia
	{
		private BB buffer = new BB();

		public bool ur()
		{
			bool result = false;
			return result;
		}

		public bool uS()
		{
			bool result = false;
			return result;
		}

		public bool ud()
		{
			bool result = true;
			return result;
		}

		public bool uZ()
		{
			bool result = false;
			return result;
		}

		public bool hm()
		{
			bool result = false;
			return result;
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

		/// <summary>
		/// A VR thrown by the buffer is swallowed, so a failed write is dropped without notice.
		/// </summary>
		public void ud(byte[] data)
		{
			try
			{
				this.buffer.s(data);
			}
			catch (VR)
			{
			}
		}

		public void ei(byte[] data, int offset, int count)
		{
			try
			{
				this.buffer.C(data, offset, count);
			}
			catch (VR)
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
			string text = this.buffer.x();
			return text;
		}
	}
}
