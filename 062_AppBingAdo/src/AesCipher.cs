/*
 * Sets up a block cipher with a 128-bit block and 128-, 192- or 256-bit keys. By default it uses a
 * 256-bit key, CBC mode and no padding. Each encrypt or decrypt request is handed to a transform
 * object chosen by the current mode, and keys and IVs are filled from RandomUtil at the sizes set
 * here.
 */
namespace App.BingAdo
{
internal class AesCipher : SymmetricCipherBase {
    public AesCipher() {
        LegalKeySizesValue = new System.Security.Cryptography.KeySizes[1];
        // KeySizes(128, 256, 64) admits 128, 192 and 256 bits.
        LegalKeySizesValue[0] = new System.Security.Cryptography.KeySizes(128, 256, 64);
        LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[1];
        LegalBlockSizesValue[0] = new System.Security.Cryptography.KeySizes(128, 128, 0);
        BlockSizeValue = 128;
        FeedbackSizeValue = 128;
        KeySizeValue = 256;
        ModeValue = System.Security.Cryptography.CipherMode.CBC;
        PaddingValue = System.Security.Cryptography.PaddingMode.None;
    }

    public override void GenerateKey() {
        // KeySizeValue counts bits, so the default 256 gives a 32-byte key, and SetKey stores a
        // copy of it.
        SetKey(RandomUtil.NextBytes(KeySizeValue / 8));
    }

    public override void GenerateIV() {
        this.SetIV(RandomUtil.NextBytes(BlockSizeValue / 8));
    }

    public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
        // The Custom-mode transform gets only the key and a direction flag (false here, true in
        // CreateEncryptor), so the iv argument is not passed to it.
        if (ModeValue == CipherModes.Custom) {
            return new AesCustomTransform(key, false);
        }
        else {
            return new AesDecryptTransform(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
        }
    }

    public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
        if (ModeValue == CipherModes.Custom) {
            return new AesCustomTransform(key, true);
        }
        else {
            return new AesEncryptTransform(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
        }
    }
}
}
