using System.Text;

namespace bz220n
{
	/// <summary>Where a seek counts from: CURRENT the position, NEW the start, END the end.</summary>
	internal enum CaN
	{
		CURRENT,
		NEW,
		END
	}

	/// <summary>
	/// The body of a request or answer as a stream: Uy/lk read (-1 at none), Uo/lP write, Ns flushes, NC its length
	/// (-1 unknown), Ao/Uw/Uz/Nv move (Nt back to the start), the flags tell what it can (Uz seek, NE write, NX/Nl/Nv
	/// read and reset).
	/// </summary>
	internal interface IBodyStream
	{
		int Uy(byte[] buffer);
		int lk(byte[] buffer, int offset, int length);
		void Uo(byte[] buffer);
		void lP(byte[] buffer, int offset, int length);
		void Ns();
		long NC();
		void Ao(long position, CaN origin);
		void Uw(long count);
		void Uz(long count);
		void Nv(int position);
		void Nt();
		bool Uz();
		bool NE();
		bool NX();
		bool Nl();
		bool Nv();
	}

	/// <summary>A body that is closed when done (tt).</summary>
	internal interface eK
	{
		void tt();
	}

	/// <summary>A byte buffer: L and r add bytes, x gives them as UTF-8 text, R empties it.</summary>
	internal class ByteBuffer
	{
		private readonly System.IO.MemoryStream bytes = new System.IO.MemoryStream();

		public void L(byte[] buffer, int offset, int length) {
			bytes.Write(buffer, offset, length);
		}

		public void r(byte[] buffer) {
			bytes.Write(buffer, 0, buffer.Length);
		}

		public string x() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		public void R() {
			bytes.SetLength(0);
		}
	}
}
