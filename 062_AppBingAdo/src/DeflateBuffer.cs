using System.IO;
using System.IO.Compression;


namespace App.BingAdo {
	internal sealed class DeflateBuffer {
		private MemoryStream stream = new MemoryStream();
		private DeflateStream inflater = null;
		private int lastCount = 0;
		
		public DeflateBuffer() {
			inflater = new DeflateStream(stream, CompressionMode.Decompress);
		}
		
		public void Push(byte[] buffer, int offset, int count) {
			long readPosition = stream.Position;
			stream.Seek(0, SeekOrigin.End);
			stream.Write(buffer, offset, count);
			// Restore the read position so the inflater's next Read starts at the first unread bytes
			// rather than at the end of the stream.
			stream.Position = readPosition;
			lastCount = count;
		}
		
		public int Pull(byte[] buffer, int offset, int count) {
			lastCount = inflater.Read(buffer, offset, count);
			int result = lastCount;
			return result;
		}
		
		public int GetAvailableCount() {
			int result;
			// Zero once a Pull inflated nothing; otherwise the whole buffered length, read or not.
			if (lastCount == 0) {
				result = 0;
			}
			else {
				result = (int)stream.Length;
			}
			return result;
		}
	}
}
