using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace fm220u
{
    /// <summary>
    /// Uses YNL.J and YNL.Vg as a write/read pair; buffers from the primary codec are not
    /// interchangeable.
    /// </summary>
    internal sealed class SecondaryLongCodec : LongCodec
    {
        public override void WriteValue(long value, byte[] buffer, int offset, int length)
        {
            YNL.J(value, buffer, offset, length);
        }

        public override long ReadValue(byte[] buffer, int offset, int length)
        {
            long result = YNL.Vg(buffer, offset, length);
            return result;
        }
    }
}
