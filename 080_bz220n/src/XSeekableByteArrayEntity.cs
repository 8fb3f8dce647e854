using System.IO;

namespace bz220n
{
	/// <summary>
	/// Wraps a readable stream and tracks how many bytes were consumed so the position can be moved
	/// forward, back or reset.
	/// </summary>
	internal class XSeekableByteArrayEntity : IBodyStream, eK
	{
		protected internal Stream content;
		protected internal long consumedLength = 0;

		public bool Uz()
		{
			return content.CanSeek;
		}
		
		public bool Nv()
		{
			return true;
		}

		public bool NE()
		{
			return false;
		}

		public bool NX()
		{
			return true;
		}

		public bool Nl()
		{
			return true;
		}

		public void Ao(long pos, CaN origin)
		{
			if (Uz()){
				if (origin == CaN.CURRENT){
					content.Seek(pos, SeekOrigin.Current);
				}
                else if (origin == CaN.NEW)
                {
                    content.Seek(pos, SeekOrigin.Begin);
                }
				else if (origin == CaN.END) {
                    content.Seek(pos, SeekOrigin.End);
				};
				consumedLength = content.Position;
			}
			else{
				throw new IOException("Seek/reset is not supported.");
			}
		}

		public int Uy(byte[] buffer)
		{
			var nbytes = content.Read(buffer, 0, buffer.Length);
			// Stream.Read returns 0 at end, not -1, so the -1 guard never triggers here; the count
			// is added as read.
			consumedLength += nbytes == -1 ? 0 : nbytes;
			int value = nbytes;
			return value;
		}

		public int lk(byte[] buffer, int offset, int length)
		{
			var nbytes = content.Read(buffer, offset, length);
			consumedLength += nbytes == -1 ? 0 : nbytes;
			int value = nbytes;
			return value;
		}

		public void Uo(byte[] buffer){
		}

		public void lP(byte[] buffer, int offset, int length){

		}

		/// <summary>
		/// Position is set from consumedLength rather than moved relatively, so it must match the
		/// stream's real position before skipping.
		/// </summary>
		public void Uw(long count){
			consumedLength += count;
			content.Position = consumedLength;
		}

		public void Uz(long count){
			consumedLength -= count;
			content.Position = consumedLength;
		}

		/// <summary>
		/// Moves to an absolute position by skipping forward or back by the difference; for example
		/// at 10, going to 4 steps back 6.
		/// </summary>
		public void Nv(int pos){
			if(pos > this.consumedLength){
				Uw(pos - consumedLength);
			}
			else{
				Uz(consumedLength - pos);
			}
		}

		public void Nt(){
			Nv(0);
		}

		public void tt(){
			content.Close();
		}
		
		public void Ns()
        {}

		public long NC()
		{
			// Remaining length, so it requires a stream that reports Length.
			long value = content.Length - consumedLength;
			return value;
		}
	}
}
