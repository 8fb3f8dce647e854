/*
 * Supplies the algorithm object whose encryptors and decryptors are chosen by mode. The
 * constructor fixes the legal sizes and starting values before any key exists. GenerateKey and
 * GenerateIV size their buffers from the current key and block sizes and store them through SetKey
 * and SetIV. CreateEncryptor and CreateDecryptor read ModeValue when they are called, so a mode
 * change made after construction still takes effect.
 */
using System.Security.Cryptography;

namespace App.Cryptography
{
    internal class AesCipher : SymmetricCipherBase
    {
        public AesCipher()
        {
            // KeySizes(128, 256, 64) allows keys of 128, 192 or 256 bits. The block size is fixed
            // at 128 bits.
            this.LegalKeySizesValue = new KeySizes[1];
            this.LegalKeySizesValue[0] = new KeySizes(128, 256, 64);

            this.LegalBlockSizesValue = new KeySizes[1];
            this.LegalBlockSizesValue[0] = new KeySizes(128, 128, 0);

            // Initial values
            this.BlockSizeValue = 128;
            this.FeedbackSizeValue = 128;
            this.KeySizeValue = 256;
            this.ModeValue = CipherMode.CBC;
            this.PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey()
        {
            // The byte count is the bit size divided by 8, so the default of 256 bits asks for 32
            // bytes.
            this.SetKey(RandomBytes.Z(KeySizeValue / 8));
        }

        public override void GenerateIV()
        {
            // The IV should always be 128 bits
            this.SetIV(RandomBytes.Z(BlockSizeValue / 8));
        }

        public override ICryptoTransform CreateDecryptor(byte[] Key, byte[] IV)
        {
            ICryptoTransform objReturn= null;
            // Mode value 7 selects KeyWrapTransform, which is given only the key and the direction
            // flag. The IV, padding and feedback size are not passed to it. Every other mode goes
            // to the decrypt transform; CreateEncryptor makes the same choice.
            if (ModeValue == (CipherMode)7)
            {
                objReturn = new KeyWrapTransform(Key, false);
            }
            else
            {
                objReturn = new AesDecryptTransform(Key, IV, ModeValue, PaddingValue, FeedbackSizeValue);
            }

            return objReturn;
        }

        public override ICryptoTransform CreateEncryptor(byte[] Key, byte[] IV)
        {
            ICryptoTransform objReturn = null;
            if (ModeValue == (CipherMode)7)
            {
                objReturn = new KeyWrapTransform(Key, true);
            }
            else
            {
                objReturn = new AesEncryptTransform(Key, IV, ModeValue, PaddingValue, FeedbackSizeValue);
            }

            return objReturn;
        }
    }
}
