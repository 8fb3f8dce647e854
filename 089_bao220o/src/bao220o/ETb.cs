/*
 * Implements both ETl overrides by handing each call's value, buffer, offset and count, unchanged,
 * to static methods on EKp, adding no checks.
 */
namespace bao220o {
    internal sealed class ETb : ETl {
        #region ETl Members
        public override void kB(long value, byte[] buffer, int offset , int count) {
            EKp.K(value,buffer,offset,count);
        }

        public override long pr(byte[] buffer, int offset , int count) {
            long result = EKp.rA(buffer,offset,count);
            return result;
        }
        #endregion
    }
}
