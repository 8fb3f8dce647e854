/*
 * Encrypts byte arrays with Rijndael in CBC mode, using key and IV bytes held by the base class,
 * and returns Base64 text whose '+', '/' and '=' characters are replaced by '.', '!' and '%'.
 * Decryption takes cipher bytes and returns UTF-8 text. DecodeSpecialCharacters reverses the
 * character swap.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Syrilix.Data.Synchronization.Persistence
{
    public class RijndaelCiphering : SymmetricEncryptorBase
    {
        private static readonly string HASH_ALGORITHM = "MD5";

        public RijndaelCiphering()
            : base(HASH_ALGORITHM)
        {
        }

        public override string ToString()
        {
            return "RijndaelCiphering";
        }

        /// <summary>
        /// Encrypt byte array using RijndaelManaged (AES).
        /// </summary>
        /// <param name="plainTextBytes"></param>
        /// <returns>Base64-encoded cipher text </returns>
        protected override string EncryptInternal(byte[] plainTextBytes)
        {
            var rijndaelProvider = new RijndaelManaged { Mode = CipherMode.CBC };
            
            ICryptoTransform transform = rijndaelProvider.CreateEncryptor(_keyBytes, _initVectorBytes16);

            MemoryStream memoryStream = new MemoryStream();

            CryptoStream cs = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);

            cs.Write(plainTextBytes, 0, plainTextBytes.Length);
            // Writes the last padded block into the stream. Without it, ToArray would miss the
            // final block and decryption would fail.
            cs.FlushFinalBlock();

            byte[] cipherTextBytes = memoryStream.ToArray();

            memoryStream.Close();
            cs.Close();

            string cipherText = Convert.ToBase64String(cipherTextBytes);

            cipherText = EncodeSpecialCharacters(cipherText);

            return cipherText;
        }

        /// <summary>
        /// Decrypt string using RijndaelManaged (AES).
        /// </summary>
        /// <param name="cipherTextBytes"></param>
        /// <returns>Plaintext string</returns>
        protected override string DecryptInternal(byte[] cipherTextBytes)
        {
            var rijndaelProvider = new RijndaelManaged { Mode = CipherMode.CBC };

            ICryptoTransform transform = rijndaelProvider.CreateDecryptor(_keyBytes, _initVectorBytes16);

            var memoryStream = new MemoryStream(cipherTextBytes);

            var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);

            // The padded plaintext is never longer than the cipher text, so a buffer of the cipher
            // length holds it. For example, 5 plaintext bytes encrypt to 16 cipher bytes, so the
            // buffer is 16 bytes and ends with byteCount 5.
            var plainTextBytes = new byte[cipherTextBytes.Length];

            int byteCount = 0;
            int bytesRead;
            // Read may return fewer bytes than asked for, so the loop continues until it returns
            // 0. byteCount ends at the length of the plaintext after padding is removed.
            while ((bytesRead = cryptoStream.Read(plainTextBytes, byteCount, plainTextBytes.Length - byteCount)) > 0)
            {
                byteCount += bytesRead;
            }

            memoryStream.Close();
            cryptoStream.Close();

            // Only the first byteCount bytes are decoded, so unused buffer bytes never reach the
            // string.
            return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
        }

        protected virtual string EncodeSpecialCharacters(string stringToReplace)
        {
            // For example, "ab+/==" becomes "ab.!%%".
            stringToReplace = stringToReplace.Replace("+", ".");
            stringToReplace = stringToReplace.Replace("/", "!");
            stringToReplace = stringToReplace.Replace("=", "%");
            return stringToReplace;
        }

        protected override string DecodeSpecialCharacters(string stringToReplace)
        {
            // The reverse mapping is exact because '.', '!' and '%' are not in the Base64
            // alphabet.
            stringToReplace = stringToReplace.Replace(".", "+");
            stringToReplace = stringToReplace.Replace("!", "/");
            stringToReplace = stringToReplace.Replace("%", "=");
            return stringToReplace;
        }
    }
}
