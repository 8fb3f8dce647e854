/*
 * Configures a symmetric cipher with 128-bit blocks, key sizes of 128, 192 or 256 bits, CBC mode
 * and no padding. It hands out ImT for encryption and ImF for decryption, or IIm for the extra
 * mode 7, which takes only the key.
 */
namespace bp220M
{
    internal class Imp : Ims
    {
        public Imp()
        {
            this.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[]
            {
                new System.Security.Cryptography.KeySizes(128, 256, 64)
            };
            this.LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[]
            {
                new System.Security.Cryptography.KeySizes(128, 128, 0)
            };
            this.BlockSizeValue = 128;
            this.FeedbackSizeValue = 128;
            this.KeySizeValue = 256;
            this.ModeValue = System.Security.Cryptography.CipherMode.CBC;
            this.PaddingValue = System.Security.Cryptography.PaddingMode.None;
        }

        public override void GenerateKey()
        {
            // Key length in bytes comes from the bit size: 256 / 8 gives 32 bytes, and a 128-bit
            // key gives 16.
            this.nE(IIT.A(this.KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            // 128 / 8 gives a 16-byte IV.
            this.nl(IIT.A(this.BlockSizeValue / 8));
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            // Mode 7 ignores the IV argument.
            if (this.ModeValue == (System.Security.Cryptography.CipherMode)7)
            {
                System.Security.Cryptography.ICryptoTransform keyedTransform = new IIm(key, false);
                return keyedTransform;
            }

            // Mode, padding and feedback size are passed by value, so later changes to this object
            // do not affect a transform already made.
            System.Security.Cryptography.ICryptoTransform transform = new ImF(key, iv, this.ModeValue, this.PaddingValue, this.FeedbackSizeValue);
            return transform;
        }

        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            if (this.ModeValue == (System.Security.Cryptography.CipherMode)7)
            {
                System.Security.Cryptography.ICryptoTransform keyedTransform = new IIm(key, true);
                return keyedTransform;
            }

            System.Security.Cryptography.ICryptoTransform transform = new ImT(key, iv, this.ModeValue, this.PaddingValue, this.FeedbackSizeValue);
            return transform;
        }
    }
}
