using EvdeFen.Sql;

namespace PostgresDriver {
    // Holds a query (statement)
    internal sealed class CopyFromMessage : CursorRequest {
        private CommandSource source;

        private byte[] buffer;

        private bool endReached;

        /// <summary>
        /// Allocates one reusable buffer of chunkSize bytes, so each message holds 65536 bytes for
        /// its whole life.
        /// </summary>
        public CopyFromMessage(bool aN, bool aO, string aP, CommandSource aQ, PostgresConnection aR, ResultSetBase aS) : base(StatementKind.COPY_FROM, aN, aO, aP, aR, aS, "") {
            this.source = aQ;
            this.buffer = new byte[chunkSize];
            this.endReached = false;
        }

        // check if the EOF is reached.
        public bool GetRowsetName() {
            var aN = endReached;
            return aN;
        }

        /// <summary>
        /// A full read returns the shared buffer itself, so the caller must consume it before the
        /// next call overwrites it.
        /// </summary>
        public byte[] ReadChunk() {
            int aN = source.S(this.buffer);
            if (aN > 0) {
                // A read smaller than the buffer is treated as the last chunk, e.g. 1000 of 65536
                // bytes gives a new 1000-byte array and sets endReached.
                if (aN == this.buffer.Length) {
                    return buffer;
                }
                else {
                    endReached = true;
                    var aO = new byte[aN];
                    ArrayHelper.U(buffer, 0, aO, 0, aN);
                    return aO;
                }
            }
            else {
                // Returns null when the source yields zero or negative bytes, and sets endReached,
                // e.g. for an empty source or one that ends on a chunk boundary.
                endReached = true;
                return null;
            }
        }

        public override string ToString() {
            var aN = "Copy From ";
            return aN;
        }

        private static int chunkSize = 65536;
    }
}
