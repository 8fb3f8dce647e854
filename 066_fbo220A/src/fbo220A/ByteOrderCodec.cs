namespace fbo220A {
    using fbo220A;

    internal abstract class ByteOrderCodec {
        /// <summary>
        /// Each variant must read back exactly what its own Write wrote at the same offset.
        /// </summary>
        public abstract void Write(long value, byte[] buffer, int offset, int count);

        public abstract long Read(byte[] buffer, int offset, int count);

        protected ByteOrderCodec() {
        }
    }
}
