namespace fbo220A {
    using fbo220A;

    internal sealed class BigEndianCodec : ByteOrderCodec
    {
        /// <summary>
        /// BigEndianCodec writes through ByteOrder.WriteBigEndian, so values must be read back with its own Read (ByteOrder.ReadBigEndian).
        /// </summary>
        public override void Write(long value, byte[] buffer, int offset, int count) {
            ByteOrder.WriteBigEndian(value, buffer, offset, count);
        }

        public override long Read(byte[] buffer, int offset, int count) {
            long result = ByteOrder.ReadBigEndian(buffer, offset, count);
            return result;
        }
    }
}
