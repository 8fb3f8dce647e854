/*
 * Buffers written bytes as a queue of copied chunks and returns them to readers one whole chunk
 * per Read call, in the order they were written. Write copies the caller's slice under the lock on
 * C, adds its length to x and calls ReplyStream.r(C). Read waits under that same lock until a
 * chunk past readIndex exists, then copies that chunk out and moves readIndex forward.
 */
using MongoSqlBridge;

namespace MongoSqlBridge
{
    internal sealed class ChunkBufferStream : ReplyStream
    {
        private ItemList<byte[]> chunks;
        private int chunkCount;
        private int readIndex;

        public ChunkBufferStream()
            : base(null)
        {
            chunks = new ItemList<byte[]>();

            // Starts at -1, so the first Read takes the chunk at index 0.
            readIndex = -1;
            chunkCount = 0;
        }

        public override int Write(byte[] buffer, int offset, int count)
        {
            byte[] chunk;

            lock (C)
            {
                // Copies the slice, so if the caller reuses its array after Write returns, the
                // queued bytes do not change.
                chunk = new byte[count];
                ArrayUtil.t(buffer, offset, chunk, 0, count);

                chunks.Add(chunk);

                x += chunk.Length;

                chunkCount++;

                ReplyStream.r(C);
            }

            var written = buffer.Length;
            return written;
        }

        public override int Read(byte[] buffer)
        {
            byte[] chunk;

            if (O + 1 < q || chunkCount <= 0)
            {
                lock (C)
                {
                    // Waits under the lock until a writer has added the next chunk; past the
                    // timeout (A, no limit when 0) it fails as the buffered stream does.
                    long deadline = ArrayUtil.r() + ReplyStream.A;
                    while (readIndex + 1 >= chunkCount)
                    {
                        if (0 != ReplyStream.A && ArrayUtil.r() > deadline)
                        {
                            throw new System.Exception(ExceptionFactory.y("Receiving response packet has timed out.", new object[] { }));
                        }
                        ReplyStream.U(C, 0x64);
                    }
                }

                chunk = chunks.EE(readIndex + 1);
                // The whole chunk is copied from position 0, so the caller's buffer must be at
                // least as long as the chunk.
                ArrayUtil.t(chunk, 0, buffer, 0, chunk.Length);

                O += chunk.Length;

                readIndex++;

                var length = chunk.Length;
                return length;
            }
            else
            {
                // -1 tells the caller that this call returned no chunk.
                return -1;
            }
        }

        public override void Flush(byte[] buffer)
        {
        }
    }
}
