/*
 * Implements Blowfish as a pair of encrypt and decrypt transforms that share one setup. Each
 * constructor allocates one 18-entry table and four 256-entry tables and passes them with the key
 * to gB.i. Its block override then hands those same arrays, with anf, to a gB method on every
 * call.
 */
using System.Security.Cryptography;

namespace ft220W
{
    internal sealed class BlowfishEncryptTransform : gg
    {
        /// <summary>
        /// These sizes are those of the Blowfish P-array and its four S-boxes; the arrays are held
        /// per instance.
        /// </summary>
        private uint[] pArray;
        private uint[] sBox0;
        private uint[] sBox1;
        private uint[] sBox2;
        private uint[] sBox3;

        internal BlowfishEncryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(iv, 8, 8, mode, padding, feedbackSize)
        {
            this.pArray = new uint[18];
            this.sBox0 = new uint[256];
            this.sBox1 = new uint[256];
            this.sBox2 = new uint[256];
            this.sBox3 = new uint[256];
            // The tables are created first because this call receives them as arguments rather
            // than returning new ones.
            gB.i(key, this.pArray, this.sBox0, this.sBox1, this.sBox2, this.sBox3);
            this.amz = true;
            this.ana = true;
        }

        protected override void XV()
        {
            gB.p(this.anf, this.pArray, this.sBox0, this.sBox1, this.sBox2, this.sBox3);
        }
    }

    internal sealed class BlowfishDecryptTransform : gm
    {
        private uint[] pArray;
        private uint[] sBox0;
        private uint[] sBox1;
        private uint[] sBox2;
        private uint[] sBox3;

        internal BlowfishDecryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(iv, 8, 8, mode, padding, feedbackSize)
        {
            this.pArray = new uint[18];
            this.sBox0 = new uint[256];
            this.sBox1 = new uint[256];
            this.sBox2 = new uint[256];
            this.sBox3 = new uint[256];
            gB.i(key, this.pArray, this.sBox0, this.sBox1, this.sBox2, this.sBox3);
            this.amz = true;
            this.ana = true;
        }

        protected override void XK()
        {
            // CFB and OFB decrypt by running the block cipher in the same direction as encryption,
            // so this branch makes the same gB.p call as the encrypt transform.
            if (this.anh == CipherMode.CFB || this.anh == CipherMode.OFB)
            {
                gB.p(this.anf, this.pArray, this.sBox0, this.sBox1, this.sBox2, this.sBox3);
                return;
            }
            // Every other mode, such as ECB or CBC, uses gB.h instead.
            gB.h(this.anf, this.pArray, this.sBox0, this.sBox1, this.sBox2, this.sBox3);
        }
    }
}
