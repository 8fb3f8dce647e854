using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace fm220u
{
    /// <summary>
    /// Writes a long into a buffer range and reads it back; paired implementations must be used
    /// together, since their byte layouts differ.
    /// </summary>
    internal abstract class LongCodec
    {
        public abstract void WriteValue(long value, byte[] buffer, int offset, int length);

        public abstract long ReadValue(byte[] buffer, int offset, int length);
    }
}
