namespace fbo220A {
    using fbo220A;

    internal sealed class LittleEndianCodec : ByteOrderCodec
    {
        /// <summary>
        /// This is the LittleEndianCodec variant, which writes through ByteOrder.WriteLittleEndian and should not be mixed with
        /// BigEndianCodec-encoded buffers.
        /// </summary>
        public override void Write(long value, byte[] buffer, int offset, int count) {
            ByteOrder.WriteLittleEndian(value, buffer, offset, count);
        }

        public override long Read(byte[] buffer, int offset, int count) {
            long result = ByteOrder.ReadLittleEndian(buffer, offset, count);
            return result;
        }
    }
}
