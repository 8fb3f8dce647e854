/*
 * Plugs BlockIo's Alt routines into the BlockAccessor contract; both overrides pass buffer, offset
 * and count on unchanged, so BlockIo alone decides the byte layout.
 */
namespace ShopifyConnector {
    internal sealed class AltBlockAccessor: BlockAccessor {
        public override void Write(long value, byte[] buffer, int offset, int count)
        {
            BlockIo.WriteAlt(value, buffer, offset, count);
        }
        public override long Read(byte[] buffer, int offset, int count) {
            long value = BlockIo.ReadAlt(buffer, offset, count);
            return (value);
        }
    }
}
