/*
 * Abstract contract: Ae takes a long with a buffer range, and cK returns a long from one.
 */
namespace dwo220E
{
    internal abstract class PSx
    {
        public abstract void Ae(long value, byte[] buffer, int offset, int count);

        public abstract long cK(byte[] buffer, int offset, int count);
    }
}
