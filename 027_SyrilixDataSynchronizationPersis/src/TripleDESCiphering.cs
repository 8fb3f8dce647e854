/*
 * TripleDES cipher in CBC mode with PKCS7 padding, using the key the base class derives with SHA1
 * and the 8-byte IV. It overrides neither character-substitution hook, so its output is plain
 * Base64. On decryption the base class's DecodeSpecialCharacters leaves the text unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Syrilix.Data.Synchronization.Persistence
{
    public class TripleDESCiphering : SymmetricEncryptorBase
    {
        private static readonly string HASH_ALGORITHM = "SHA1";

        public TripleDESCiphering()
            : base(HASH_ALGORITHM)
        {
        }

        public override string ToString()
        {
            return "TripleDESCiphering";
        }

        protected override string EncryptInternal(byte[] plainTextBytes)
        {
            string cipherText;
            byte[] cipherTextBytes;

            var tripleDESProvider = new TripleDESCryptoServiceProvider();

            try
            {
                ConfigureTripleDESProvider(tripleDESProvider);

                using (var encryptor = tripleDESProvider.CreateEncryptor())
                {
                    // TransformFinalBlock encrypts and pads the whole input in one call.
                    cipherTextBytes = encryptor.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length);
                    // Clear wipes the provider's key material. The finally block below still
                    // disposes the provider when encryption throws.
                    tripleDESProvider.Clear();
                }

                cipherText = Convert.ToBase64String(cipherTextBytes);
            }
            finally
            {
                if (tripleDESProvider != null)
                {
                    tripleDESProvider.Dispose();
                }
            }

            return cipherText;
        }

        protected override string DecryptInternal(byte[] cipherTextBytes)
        {
            byte[] plainTextBytes;

            using (var tripleDESProvider = new TripleDESCryptoServiceProvider())
            {
                ConfigureTripleDESProvider(tripleDESProvider);

                using (var decryptor = tripleDESProvider.CreateDecryptor())
                {
                    // A wrong key or IV usually shows up here as a CryptographicException from
                    // padding removal.
                    plainTextBytes = decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length);
                    tripleDESProvider.Clear();
                }
            }

            return Encoding.UTF8.GetString(plainTextBytes, 0, plainTextBytes.Length);
        }

        private void ConfigureTripleDESProvider(TripleDESCryptoServiceProvider tripleDESProvider)
        {
            // 128 bits matches the 16 bytes in _keyBytes, giving two-key TripleDES.
            tripleDESProvider.KeySize = 128; // Default 192
            tripleDESProvider.Key = _keyBytes;
            tripleDESProvider.Mode = CipherMode.CBC; // Default CBC
            tripleDESProvider.Padding = PaddingMode.PKCS7; // Default PKCS7
            tripleDESProvider.IV = _initVectorBytes8;
        }       
    }
}
