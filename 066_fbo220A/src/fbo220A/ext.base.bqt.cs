/*
 * BQT implements BQD by forwarding RR to Muh.t and YY to Muh.CJ, passing every argument through
 * unchanged.
 */
namespace fbo220A {
    using fbo220A;

    internal sealed class BQT : BQD
    {
        public override void RR(long value, byte[] buffer, int offset, int count) {
            Muh.t(value, buffer, offset, count);
        }

        public override long YY(byte[] buffer, int offset, int count) {
            long result = Muh.CJ(buffer, offset, count);
            return result;
        }
    }
}
