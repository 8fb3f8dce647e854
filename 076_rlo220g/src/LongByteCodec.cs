/*
 * Writes a long into, and reads a long back from, a span of a byte array given by offset and
 * count. Each of the two sealed implementations forwards both calls to its own pair of static
 * members on TlY.
 */
namespace rlo220g
{
    internal abstract class LongByteCodec
    {
        /// <summary>
        /// The abstract base does no checks on offset or count, so each implementation handles any
        /// range rules.
        /// </summary>
        public abstract void WriteLong(long value, byte[] buffer, int offset, int count);
        public abstract long ReadLong(byte[] buffer, int offset, int count);
    }
    /// <summary>
    /// Writes go through TlY.d and reads through TlY.pH.
    /// </summary>
    internal sealed class PrimaryLongByteCodec : LongByteCodec
    {
        public override void WriteLong(long value, byte[] buffer, int offset, int count)
        {
            TlY.d(value, buffer, offset, count);
        }
        public override long ReadLong(byte[] buffer, int offset, int count)
        {
            return TlY.pH(buffer, offset, count);
        }
    }
    /// <summary>
    /// Uses a different pair of members from PrimaryLongByteCodec: TlY.R for writes and TlY.pv for
    /// reads.
    /// </summary>
    internal sealed class AlternateLongByteCodec : LongByteCodec
    {
        public override void WriteLong(long value, byte[] buffer, int offset, int count)
        {
            TlY.R(value, buffer, offset, count);
        }
        public override long ReadLong(byte[] buffer, int offset, int count)
        {
            return TlY.pv(buffer, offset, count);
        }
    }
}
