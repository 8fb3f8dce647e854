/*
 * A read-only, forward-only Stream base for subclasses that supply the reading. It reports that it
 * cannot seek or write, throws NotSupportedException for length, position, seeking, resizing and
 * writing, and Flush does nothing. eT skips ahead by reading single bytes.
 */
using System;
using System.IO;

namespace App.Cryptography {
	/// <summary>
	/// A read-only stream read byte by byte; eT(count) skips count bytes and gives how many it skipped.
	/// </summary>
	internal abstract class SourceStream : Stream {
		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

		/// <summary>
		/// Stops at count or at the end of the stream, whichever comes first: asking for 10 with 4
		/// bytes left returns 4. A count of zero or less returns 0 without reading.
		/// </summary>
		internal long eT(long count) {
			long skipped = 0;
			while (skipped < count && ReadByte() != -1) {
				skipped++;
			}
			return skipped;
		}
	}
}
