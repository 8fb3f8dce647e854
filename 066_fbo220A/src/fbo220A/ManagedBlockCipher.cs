/*
 * Symmetric algorithm with a fixed 128-bit block and 128-, 192- or 256-bit keys, which defaults to
 * a 256-bit key, CBC mode and no padding. Each encrypt or decrypt request goes to a transform
 * chosen by the current mode.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    #region pACK
    using System.Security.Cryptography;

    internal class ManagedBlockCipher: ManagedSymmetricAlgorithm {

        public ManagedBlockCipher() {
            this.LegalKeySizesValue = new KeySizes[] {
                new KeySizes(128, 256, 64)
            };
            this.LegalBlockSizesValue = new KeySizes[] {
                new KeySizes(128, 128, 0)
            };

            base.BlockSizeValue = 128;
            base.FeedbackSizeValue = 128;
            base.KeySizeValue = 256;
            base.ModeValue = CipherMode.CBC;
            base.PaddingValue = PaddingMode.None;
        }

        public override void GenerateKey() {
            // The key length in bytes is the key size in bits divided by 8, so 256 gives 32 random
            // bytes; the IV likewise takes 128 / 8 = 16 bytes.
            this.SetKey(SecureRandomBytes.Generate(this.KeySizeValue / 8));
        }

        public override void GenerateIV() {
            this.SetIV(SecureRandomBytes.Generate(this.BlockSizeValue / 8));
        }

        public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
            // In CbcCtsMode the StreamCipherTransform gets only the key and a direction flag, so
            // the iv argument is not passed on; every other mode goes to the block transform
            // together with mode, padding and feedback size.
            if (base.ModeValue == CbcCtsMode) {
                return new StreamCipherTransform(key, false);
            } else {
                return new CipherDecryptor(key, iv, base.ModeValue, base.PaddingValue, base.FeedbackSizeValue);
            }
        }

        public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
            if (base.ModeValue == CbcCtsMode) {
                return new StreamCipherTransform(key, true);
            } else {
                return new CipherEncryptor(key, iv, base.ModeValue, base.PaddingValue, base.FeedbackSizeValue);
            }
        }
    }
    #endregion
}
