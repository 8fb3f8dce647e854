/*
 * Sits in front of another SfZ, gathering written bytes in fromBytes and running them through an
 * ICryptoTransform before handing the result to pass. A full buffer is transformed only when the
 * next write arrives. Because of that, whatever is still buffered when TO or Tx runs always goes
 * through TransformFinalBlock.
 */
using System;
using System.Security.Cryptography;

namespace rxo240o
{
    internal sealed class SgW : SfZ
    {
        private SfZ pass = null;
        private ICryptoTransform fromCryptoTransform = null;
        private byte[] fromBytes = null;
        private int fromIdx = 0;
        public SgW(SfZ toStream, ICryptoTransform fromCT)
        {
            pass = toStream;
            fromCryptoTransform = fromCT;
            fromBytes = new byte[NTW.V(fromCT) * 10000];
        }
        public override void TO()
        {
            writeFinalBlock(true);
            pass.TO();
        }
        public override void BQ(int fromValue)
        {
            if (fromIdx == fromBytes.Length)
                writeFinalBlock(false);
            fromBytes[fromIdx++] = (byte)fromValue;
        }
        public override void BQ(byte[] fromValue)
        {
            SU(fromValue, 0, fromValue.Length);
        }
        public override void SU(byte[] fromValue, int fromPos, int fromCount)
        {
            for (int i = 0; i < fromCount;)
            {
                if (fromIdx == fromBytes.Length)
                    writeFinalBlock(false);
                // toTransfer is the smaller of the input left and the buffer space left. For
                // example, with 12 bytes left and 5 slots free, 5 bytes go in. On the next pass
                // the buffer is full, so it is flushed, and the remaining 7 bytes are taken.
                int toTransfer = Math.Min(fromCount - i, fromBytes.Length - fromIdx);
                hZC.I(fromValue, fromPos + i, fromBytes, fromIdx, toTransfer);
                i += toTransfer;
                fromIdx += toTransfer;
            }
        }
        public void writeFinalBlock(bool finalBlock)
        {
            // With nothing buffered, the transform is not called at all, even on close.
            if (fromIdx == 0) return;
            try
            {
                // TransformBlock is used only for a full buffer on a non-final call. Any other
                // call ends the transform with TransformFinalBlock, even one where the buffer is
                // partly filled and finalBlock is false.
                if (fromIdx == fromBytes.Length && !finalBlock)
                {
                    // write an intermediate block
                    byte[] toBytes = new byte[NTW.w(fromCryptoTransform) * 10000];
                    int cnt = fromCryptoTransform.TransformBlock(fromBytes, 0, fromIdx, toBytes, 0);
                    pass.SU(toBytes, 0, cnt);
                }
                else pass.BQ(fromCryptoTransform.TransformFinalBlock(fromBytes, 0, fromIdx));
            }
            catch (Exception ex)
            {
                // Any failure from the transform or from pass becomes ComponentException 2801. In
                // that case the reset of fromIdx below is skipped, so the buffered count stays as
                // it was.
                throw new ComponentException(2801, "Error Encrypting data: " + ComponentException.F(ex));
            }
            fromIdx = 0;
        }
        public override void Tx()
        {
            // TO runs first, so the final block reaches pass before pass.Tx is called.
            TO();
            pass.Tx();
        }
    }
}
