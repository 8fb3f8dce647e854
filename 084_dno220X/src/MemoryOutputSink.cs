/*
 * Write-only sink that collects bytes in an nl buffer. Reads return -1, and seek and the value
 * writers do nothing. Writes go to the buffer, and ToString returns output.S().
 */
using System.Runtime.CompilerServices;

namespace dno220X
{
	internal class MemoryOutputSink : Bfd, uJ
	{
		public bool GJ()
		{
			return false;
		}

		public bool Gt()
		{
			return false;
		}

		public bool Gc()
		{
			return true;
		}

		public bool GY()
		{
			return false;
		}

		public bool Gf()
		{
			return false;
		}

		public void Vf(long offset, BfC origin)
		{
		}

		public int GL(byte[] buffer)
		{
			return -1;
		}

		public int Ym(byte[] buffer, int offset, int count)
		{
			return -1;
		}

		public void GX(byte[] buffer)
		{
			// An Ew thrown by the buffer is swallowed, so a failed write is dropped without
			// notice.
			try
			{
				this.output.A(buffer);
			}
			catch (Ew)
			{
			}
		}

		public void Ya(byte[] buffer, int offset, int count)
		{
			try
			{
				this.output.l(buffer, offset, count);
			}
			catch (Ew)
			{
			}
		}

		public void GH(long value)
		{
		}

		public void GV(long value)
		{
		}

		public void GE(int value)
		{
		}

		/// <summary>
		/// The parameterless GL is the only member besides the writes and ToString that touches the
		/// buffer, calling output.M().
		/// </summary>
		public void GL()
		{
			this.output.M();
		}

		public void ff()
		{
		}

		public void GX()
		{
		}

		public long GH()
		{
			return -1L;
		}

		public override string ToString()
		{
			return this.output.S();
		}

		private nl output = new nl();
	}
}
