/*
 * Write-only body stream over a wrapped Stream. lP and Uo write into it, Ns flushes it and tt
 * closes it. The read methods Uy and lk always return -1, as does the length from NC, and the
 * other members are empty or return fixed booleans.
 */
using System.IO;

namespace bz220n
{
	internal class XOutputStreamEntity : IBodyStream, eK
	{
		private Stream outstream;

		public void Nt()
		{

		}

		public void Ns()
		{
			outstream.Flush();
		}

		public long NC()
		{
			return -1;
		}

		public void lP(byte[] buffer, int start, int length)
		{
			outstream.Write(buffer, start, length);
		}

        public int Uy(byte[] p0)

        {
			var result = -1;
			return result;
        }

        public bool NE()

        {
			var result = true;
			return result;
        }

        public int lk(byte[] p0, int p1, int p2)

        {
			var result = -1;
			return result;
        }

        public void Uo(byte[] p0)

        {
			// Writes the whole array by delegating to lP, so a null array throws on p0.Length
			// before anything is written.
			this.lP(p0, 0, p0.Length);
        }

        public void Ao(long p0, CaN p1)

        {
        }

        public bool Uz()

        {
			var result = false;
			return result;
        }

        public void Uw(long p0)

        {
        }

        public void tt()

        {
			this.outstream.Close();
        }

        public void Nv(int p0)

        {
        }

        public bool Nv()

        {
			var result = false;
			return result;
        }

        public void Uz(long p0)

        {
        }

        public bool NX()

        {
			var result = false;
			return result;
        }

        public bool Nl()

        {
			var result = false;
			return result;
        }
	}
}
