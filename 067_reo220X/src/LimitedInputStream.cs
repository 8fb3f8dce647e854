/*
 * Wraps a Bgd source and hands out at most a set number of values from it through Xb, with Gz
 * filling arrays one value at a time. A failure during construction is kept and thrown on the
 * first read.
 */
using System.IO;

namespace reo220X
{	internal sealed class LimitedInputStream : Bgd
	{
		private Bgd inner;
		private long remaining;
		/// <summary>
		/// Set when source.Xj does not return the requested count or throws; each later Xb or Gz
		/// call rethrows it.
		/// </summary>
		private IOException pendingError = null;

		private bool closeInner = true;

		internal LimitedInputStream(Bgd source, long skip, long limit, bool closeSource) {
			inner = source;
			try {
				bool skipped = source.Xj(skip) == skip;
				if (!skipped) {
					this.pendingError = new IOException();
				}
			} catch (IOException error) {
				this.pendingError = error;
			}
			remaining = limit;
			closeInner = closeSource;
		}

		public override int Gz(byte[] buffer, int offset, int count) {
			int read, value, result;
			// A count that runs past the array end is cut down, e.g. length 10, offset 8, count 5
			// gives 2.
			bool fits = offset + count <= buffer.Length;
			if (! fits) {
				count = buffer.Length - offset;
			}
			read = 0;
			while (read < count) {
				value = Xb();
				bool atEnd = (value == -1);
				if (atEnd) {
					break;
				}
				buffer[offset++] = (byte) value;
				read++;
			}
			result = read;
			return result;
		}

		public override int Xb() {
			int value;
			bool ok = this.pendingError == null;
			if (!ok) {
				throw this.pendingError;
			}
			// A limit of -1 means no cap, so remaining is never decremented.
			bool unlimited = (remaining == -1);
			if (unlimited) {
				value = inner.Xb();
			}else{
				bool available = remaining > 0;
				if (available) {
					remaining--;
					value = inner.Xb();
				}else{
					value = -1;
				}
			}
			return value;
		}


		public override void XS() {
			// The source is closed only when closeSource was true.
			bool keepOpen = ! closeInner;
			if (!keepOpen) {
				inner.XS();
			}
		}
	}
}
