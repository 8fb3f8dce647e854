/*
 * Specializes JxR so its xY factory returns a Jcp; constructors pass a byte range on to P.
 */
using System;

namespace rto220B
{
    internal sealed class JxY : JxR
    {
        internal JxY() : base() { }
        internal JxY(Byte[] buffer, int offset, int length)
            : this() { P(buffer, offset, length); }
        /// <summary>
        /// A null buffer throws on buffer.Length before P runs.
        /// </summary>
        internal JxY(Byte[] buffer)
            : this(buffer, 0, buffer.Length) { }

        protected internal override JxZ xY() { JxZ result = new Jcp(); return result; }

    }
}
