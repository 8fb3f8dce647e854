/*
 * Adapts a Sink to stream writes: each Write, and WriteByte through a one-byte buffer, goes to the
 * sink's G with flag false, and Close makes one zero-length G call with flag true.
 */
namespace MongoSqlBridge
{
    using System;

    internal sealed class SinkStream : StreamBase
    {
        private Sink sink;
        private bool closeSink = false;

        public SinkStream(Sink sink, bool closeSink)
        {
            this.sink = sink;
            this.closeSink = closeSink;
        }
        public override void WriteByte(int value)
        {
            SinkStream _this = this;
            byte[] num = new byte[] { (byte) value };
            _this.Write(num, 0, 1);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.sink.G(buffer, offset, count, false);
        }
        public override void Close()
        {
            try
            {
                this.sink.G(Buffers.dwd, 0, 0, true);
            }
            catch (Exception exception)
            {
                // Any failure of that final call surfaces as a CoreException wrapping it.
                throw new CoreException(exception);
            }
            finally
            {
                // This runs even when the final call throws, so a sink owned by this stream still
                // reaches ll.
                if (this.closeSink)
                {
                    this.sink.ll();
                }
            }
        }
    }
}
