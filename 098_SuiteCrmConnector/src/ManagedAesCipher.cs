/*
 * Configures an AES-style SymmetricAlgorithm and hands out transforms. The constructor fixes a
 * 128-bit block, allows keys from 128 to 256 bits in steps of 64 (128, 192, 256), and defaults to
 * a 256-bit key, CBC, no padding and 128-bit feedback. Key and IV generation size their random
 * arrays from the current sizes. Both factories choose by mode between a PassThroughTransform and
 * a full transform.
 */
using System.Security.Cryptography;
namespace SuiteCrmConnector {
internal class ManagedAesCipher : SymmetricCipherBase {
    
    public ManagedAesCipher() {
        ManagedAesCipher c = this;
        System.Security.Cryptography.KeySizes[] a = new System.Security.Cryptography.KeySizes[1];
        a[0] = new System.Security.Cryptography.KeySizes(128, 256, 64);
        c.LegalKeySizesValue = a;
        ManagedAesCipher d = this;
        a = new System.Security.Cryptography.KeySizes[1];
        a[0] = new System.Security.Cryptography.KeySizes(128, 128, 0);
        d.LegalBlockSizesValue = a;
        BlockSizeValue = 128;
        FeedbackSizeValue = 128;
        KeySizeValue = 256;
        ModeValue = System.Security.Cryptography.CipherMode.CBC;
        PaddingValue = System.Security.Cryptography.PaddingMode.None;
    }
    public override void GenerateKey() {
        // With the default 256-bit key this requests 32 bytes, which SetKey stores as a clone.
        SetKey(RandomBytes.Cv(KeySizeValue / 8));
    }
    public override void GenerateIV() {
        // BlockSizeValue is set to 128, so the IV here is 16 bytes.
        SetIV(RandomBytes.Cv(BlockSizeValue / 8));
    }
    public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] a, byte[] c) {
        System.Security.Cryptography.ICryptoTransform d;
        // Mode value 7 gets a PassThroughTransform built from the key alone, with false here and
        // true in CreateEncryptor. Every other mode passes key, IV, mode, padding and feedback
        // size to DecryptorTransform.
        bool e = !(ModeValue == (System.Security.Cryptography.CipherMode)7);
        if (!e) {
            d = new PassThroughTransform(a, false);
        }
        else {
            d = new DecryptorTransform(a, c, ModeValue, PaddingValue, FeedbackSizeValue);
        }
        return d;
    }
    public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] a, byte[] c) {
        System.Security.Cryptography.ICryptoTransform d;
        bool e = !(ModeValue == (System.Security.Cryptography.CipherMode)7);
        if (!e) {
            d = new PassThroughTransform(a, true);
        }
        else {
            d = new EncryptorTransform(a, c, ModeValue, PaddingValue, FeedbackSizeValue);
        }
        return d;
    }
    
}
}
