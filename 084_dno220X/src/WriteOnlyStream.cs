/*
 * Forwards writes, flush (GX()) and close (ff) to a wrapped System.IO.Stream. Reads and position
 * queries return -1, and seek and the value writers do nothing.
 */
using System.IO;

namespace dno220X
{
	internal class WriteOnlyStream : Bfd, uJ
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
			// Writes the whole array through Ya, from offset 0 for buffer.Length bytes.
			Ya(buffer, 0, buffer.Length);
		}

		public void Ya(byte[] buffer, int offset, int count)
		{
			stream.Write(buffer, offset, count);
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

		public void GL()
		{
		}

		public void ff()
		{
			stream.Close();
		}

		public void GX()
		{
			stream.Flush();
		}

		public long GH()
		{
			return -1L;
		}

		private global::System.IO.Stream stream;
	}
}
