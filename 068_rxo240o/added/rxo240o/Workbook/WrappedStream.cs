using System.IO;

namespace rxo240o {
	/// <summary>
	/// A stream of part 068 over another stream (the workbook or upload content); every call goes to
	/// the stream it was made over.
	/// </summary>
	internal class WrappedStream : Stream {
		private readonly Stream inner;

		public WrappedStream(Stream stream) {
			inner = stream;
		}

		public override bool CanRead { get { return inner.CanRead; } }

		public override bool CanSeek { get { return inner.CanSeek; } }

		public override bool CanWrite { get { return inner.CanWrite; } }

		public override long Length { get { return inner.Length; } }

		public override long Position {
			get { return inner.Position; }
			set { inner.Position = value; }
		}

		public override void Flush() {
			inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count) {
			return inner.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin) {
			return inner.Seek(offset, origin);
		}

		public override void SetLength(long value) {
			inner.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count) {
			inner.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
