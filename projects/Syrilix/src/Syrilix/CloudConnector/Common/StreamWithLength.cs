/*
 * Wraps a readable stream so callers see a length fixed at construction. Reads pass through
 * unchanged, the position counts the bytes returned, and seeking or writing throw.
 */
using System;
using System.IO;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// A read-only stream that reports a length known beforehand (e.g. a download's size), for
    /// inner streams that cannot tell it themselves. The position counts the bytes read.
    /// </summary>
    public class StreamWithLength : Stream
    {
        private readonly Stream _inner;
        private readonly long _length;
        /// <summary>
        /// Bytes handed out so far. It starts at 0, whatever the inner stream's own position is.
        /// </summary>
        private long _position;

        public StreamWithLength(Stream inner, long length)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _length = length;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = _inner.Read(buffer, offset, count);
            // Adds the count actually returned, which may be less than requested. For example,
            // reads of 4096 and then 1200 bytes leave Position at 5296.
            _position += read;
            return read;
        }

        public override bool CanRead => _inner.CanRead;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        /// <summary>
        /// Returns the constructor value as given; it is never compared with the bytes the inner
        /// stream yields.
        /// </summary>
        public override long Length => _length;

        public override long Position
        {
            get => _position;
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing this wrapper also disposes the inner stream.
                _inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
