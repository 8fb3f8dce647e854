/*
 * BQY mirrors BQT but forwards RR to Muh.v and YY to Muh.CT, so the two differ only in which Muh
 * pair they call.
 */
namespace fbo220A {
    using fbo220A;

    internal sealed class BQY : BQD
    {
        public override void RR(long value, byte[] buffer, int offset, int count) {
            Muh.v(value, buffer, offset, count);
        }

        public override long YY(byte[] buffer, int offset, int count) {
            long result = Muh.CT(buffer, offset, count);
            return result;
        }
    }
}
