/*
 * Runs a 16-byte block transform for the base class wxd. The constructor fills 40 subkeys and a
 * 1024-entry table from the key, and ih uses both on buffer k.
 */
using System.Security.Cryptography;

namespace quabera
{
    internal sealed class wSA : wxd
    {
        private uint[] subKeys = new uint[40];

        private uint[] sBoxes = new uint[1024];

        internal wSA(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode, PaddingMode padding, int feedbackSize) : base(iv, 16, 16, mode, padding, feedbackSize)
        {
            wSp.f(key, subKeys, sBoxes);
            this.dcy = true;
            this.dcz = true;
        }

        protected override void ih()
        {
            // CFB and OFB call wSp.k, and every other mode calls wSp.R.
            bool usesInverseCipher = !(base.s == System.Security.Cryptography.CipherMode.CFB) && !(base.s == System.Security.Cryptography.CipherMode.OFB);
            if (!usesInverseCipher)
            {
                wSp.k(k, subKeys, sBoxes);
            }
            else
            {
                wSp.R(k, subKeys, sBoxes);
            }
        }
    }
}
