/*
 * Plugs BlockIo's Raw routines into the BlockAccessor contract; Read and Write differ from the Alt
 * accessor only in which BlockIo pair they call.
 */
namespace ShopifyConnector {
    internal sealed class RawBlockAccessor: BlockAccessor {
        public override void Write(long value, byte[] buffer, int offset, int count)
        {
            BlockIo.WriteRaw(value, buffer, offset, count);
        }
        public override long Read(byte[] buffer, int offset, int count) {
            long value = BlockIo.ReadRaw(buffer, offset, count);
            return (value);
        }
    }
}
