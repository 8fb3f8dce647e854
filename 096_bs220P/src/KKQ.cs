/*
 * Configures a SymmetricAlgorithm subclass with AES-sized parameters: 128-bit blocks, 128, 192 or
 * 256-bit keys (256 by default), CBC mode and no padding. It hands out KKP, KKI or KKz transforms.
 */
using System.Security.Cryptography;

namespace bs220P
{
    /// <summary>Managed implementation of the AES (Rijndael) symmetric encryption algorithm.</summary>
    internal class KKQ : KKU {
        public KKQ() {
            // The range 128 to 256 in steps of 64 allows exactly 128, 192 and 256-bit keys; the
            // block size is fixed at 128.
            LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 256, 64) };
            LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 128, 0) };
            BlockSizeValue = 128;
            FeedbackSizeValue = BlockSizeValue;
            KeySizeValue = 256;       // default for Rijndael is 256, but AES is restricted to 128, 192, and 256
            ModeValue = System.Security.Cryptography.CipherMode.CBC;
            PaddingValue = System.Security.Cryptography.PaddingMode.None;
        }

        /// <summary>
        /// With the default 256-bit key, KLI.gY is asked for 32 bytes; the IV request is 16 bytes,
        /// from the 128-bit block size.
        /// </summary>
        public override void GenerateKey() {
            he(KLI.gY(KeySizeValue / 8));
        }

        public override void GenerateIV() {
            hy(KLI.gY(BlockSizeValue / 8));
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) {
            // Mode value 7 selects KKz, built from the key alone, so rgbIV is not used on that
            // path; every other mode goes to KKP with the IV, mode, padding and feedback size.
            if (ModeValue == (System.Security.Cryptography.CipherMode)7) {
                return new KKz(rgbKey, false);
            }
            return new KKP(rgbKey, rgbIV, ModeValue, PaddingValue, FeedbackSizeValue);
        }

        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) {
            if (ModeValue == (System.Security.Cryptography.CipherMode)7) {
                return new KKz(rgbKey, true);
            }
            return new KKI(rgbKey, rgbIV, ModeValue, PaddingValue, FeedbackSizeValue);
        }
    }
}
