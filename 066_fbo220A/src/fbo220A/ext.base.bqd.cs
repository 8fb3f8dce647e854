/*
 * Declares BQD, pairing RR, which takes a long with a byte range, and YY, which returns a long
 * from one.
 */
namespace fbo220A {
    using fbo220A;

    internal abstract class BQD {
        public abstract void RR(long value, byte[] buffer, int offset, int count);

        public abstract long YY(byte[] buffer, int offset, int count);

        protected BQD() {
        }
    }
}
