/*
 * Write-only body stream that gathers its bytes in a ByteBuffer. Nt calls the buffer's R, lP and
 * Uo pass bytes to its L and r, and ToString returns its x(). The read methods return -1, NC
 * reports -1, and the remaining members are empty or return fixed booleans.
 */
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace
bz220n
{
	internal class XTRepeatNodeInputBuilder : IBodyStream, eK
	{
		private ByteBuffer objWeb = new ByteBuffer();

		public void Nt()
		{
			this.objWeb.R();
		}

		public void Ns()
		{}

		public long NC()
		{
			return -1;
		}

		public void lP(byte[] buffer, int start, int length)
		{
			// Exceptions of type mo are discarded, so the caller sees no error when the buffer
			// rejects a write.
			try {
				this.objWeb.L(buffer, start, length);
			} catch (mo) {}
		}

		public override string ToString()
		{
			var result = this.objWeb.x();
			return result;
		}

        public bool Uz()

        {
			var result = false;
			return result;
        }


        public bool NE()

        {
			var result = true;
			return result;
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


        public int Uy(byte[] p0)

        {
			var result = -1;
			return result;
        }


        public int lk(byte[] p0, int p1, int p2)

        {
			var result = -1;
			return result;
        }


        public void Uo(byte[] p0)

        {
			try
			{
				this.objWeb.r(p0);
			}
			catch (mo)
			{}
        }


        public void Ao(long p0, CaN p1)

        {
        }


        public void Uw(long p0)

        {
        }


        public void tt()

        {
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
	}
}
