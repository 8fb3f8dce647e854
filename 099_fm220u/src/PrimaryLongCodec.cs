using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace fm220u
{
    internal sealed class PrimaryLongCodec : LongCodec
    {
        /// <summary>
        /// Writes through YNL.t; data written here must be read with ReadValue of this class, not
        /// the secondary codec.
        /// </summary>
        public override void WriteValue(long value, byte[] buffer, int offset, int length)
        {
            YNL.t(value, buffer, offset, length);
        }

        public override long ReadValue(byte[] buffer, int offset, int length)
        {
            long result = YNL.Z(buffer, offset, length);
            return result;
        }
    }
}
