/*
 * Base listener that, on construction, tells the extractor to send data through progress events
 * rather than to a file. JB then splits each incoming chunk into lines for the receiver set by H.
 * AN registers the listener with f and records the file name that subclasses use.
 */
namespace rxo240o
{
	abstract class NhU : IArchiveListener
	{
		protected ArchiveExtractor f;
		protected string L;
		protected DownloadLineReceiver F;
		protected byte[] N;
		protected NhU(ArchiveExtractor ctx)
		{
			f = ctx;
			f.V("WriteToProgressEvent=true");
			f.V("WriteToFile=false");
		}
		public void YO(int depth, string[] path)
		{
		}
		public virtual void JB(byte[] data, string str, long position, int byteCount)
		{
			if (data != null && F != null)
			{
				byte[] buffer = null;
				// N holds the bytes left over from the previous chunk; putting them in front of
				// the new data rejoins a line split across two chunks.
				bool hasPending = N != null;
				if (hasPending)
				{
					buffer = new byte[data.Length + N.Length];
					ArrayHelpers.r(N, 0, buffer, 0, N.Length);
					ArrayHelpers.r(data, 0, buffer, N.Length, data.Length);
					N = null;
				}
				else
				{
					buffer = data;
				}
				ChunkLineReader reader = new ChunkLineReader(buffer);
				while (reader.E())
				{
					string text = reader.I();
					// A null or empty line stops delivery for this chunk.
					if (text == null || text.Length <= 0)
					{
						break;
					}
					F.RO(text);
				}
				// Whatever the reader did not consume is saved here for the next call.
				N = reader.k();
			}
		}
		public abstract void UA();
		public void H(DownloadLineReceiver fns)
		{
			F = fns;
		}
		public virtual void AN(string fileName)
		{
			f.m(this);
			L = fileName;
		}
		public void Rv(int maxEntries)
		{
		}
		public void YA(int totalEntries, bool[] abortFile)
		{
		}
		public void Yx(string[] entryNames, bool[] abortFile)
		{
		}
		public void Ml(string directoryName, int totalEntries, int status, string message, bool[] abortFile)
		{
		}
		public abstract bool Ux();
	}
}
