using App.Data;

namespace App.Data
{
    /// <summary>Passes the bytes written to it on to a wrapped <see cref="ChunkSink"/>.
    ///                 </summary>
    /// <seealso cref="ChunkSink">ChunkSink</seealso>
    internal sealed class ForwardingStream : StreamBase
    {
        /// <summary>The wrapped <see cref="ChunkSink">ChunkSink</see>.</summary>
        private ChunkSink sink;

        /// <summary>Whether to flush the wrapped sink when this stream is closed.</summary>
        private bool flushOnClose = false;

        /// <summary>
        /// Flushing happens only on Close, and only when flushOnClose was passed as true.
        /// </summary>
        public ForwardingStream(ChunkSink sink, bool flushOnClose)
        {
            this.sink = sink;
            this.flushOnClose = flushOnClose;
        }

        public override void WriteByte(int value)
        {
            // Only the low 8 bits of value are kept by the cast.
            this.Write(new byte[] { (byte)value }, 0, 1);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.sink.U(buffer, offset, count, false);
        }

        public override void Close()
        {
            try
            {
                try
                {
                    // An empty chunk with the last flag set marks the end; ordinary writes always
                    // pass false.
                    this.sink.U(Buffers.L, 0, 0, true);
                }
                catch (System.Exception ex)
                {
                    // Any failure while sending the end marker is rethrown wrapped in a
                    // StreamException.
                    throw new StreamException(ex);
                }
            }
            finally
            {
                // Runs in finally, so the flush is attempted even when sending the end marker
                // threw.
                if (this.flushOnClose)
                {
                    this.sink.gr();
                }
            }
        }
    }
}
