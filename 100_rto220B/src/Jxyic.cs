/*
 * Declares JxZ, an abstract pair of byte-range operations: hh takes a position plus a buffer
 * slice, and tB turns a slice into an Int64. Jcl and Jcp hold no fields and only forward their
 * arguments to static Tlx methods, so choosing the subclass chooses the Tlx routines used.
 */
using System;

namespace rto220B
{
    internal abstract class JxZ
    {
        public abstract void hh(Int64 position, Byte[] buffer, Int32 offset, Int32 length);
        public abstract Int64 tB(Byte[] buffer, Int32 offset, Int32 length);
    }

    internal sealed class Jcl : JxZ
    {
        public override void hh(Int64 position, Byte[] buffer, Int32 offset, Int32 length)
        { Tlx.j(position, buffer, offset, length); }
        public override Int64 tB(Byte[] buffer, Int32 offset, Int32 length)
        { Int64 result = Tlx.Yh(buffer, offset, length); return result; }
    }

    /// <summary>
    /// JxY.xY creates this variant, which routes to Tlx.d and Tlx.YL rather than j and Yh.
    /// </summary>
    internal sealed class Jcp : JxZ
    {
        public override void hh(Int64 position, Byte[] buffer, Int32 offset, Int32 length)
        { Tlx.d(position, buffer, offset, length); }
        public override Int64 tB(Byte[] buffer, Int32 offset, Int32 length)
        { Int64 result = Tlx.YL(buffer, offset, length); return result; }
    }

}
