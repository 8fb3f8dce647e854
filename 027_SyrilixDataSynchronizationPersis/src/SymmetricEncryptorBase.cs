/*
 * Base for the string ciphers. Encrypt turns the text into UTF-8 bytes for the subclass's
 * EncryptInternal, which returns the ciphertext as text. Decrypt first lets the subclass undo any
 * character substitution, then Base64-decodes the text and hands the bytes to DecryptInternal. The
 * constructor derives the key once, from the pass-phrase and salt constants and the hash algorithm
 * the subclass names.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Persistence.Interfaces;

namespace Syrilix.Data.Synchronization.Persistence
{
    public abstract class SymmetricEncryptorBase : IEncryptor
    {
        #region Constants

        private static readonly string PASS_PHRASE = "<PASS_PHRASE>";
        private static readonly string SALT_VALUE = "<SALT_VALUE>";
        private static readonly int PASSWORD_ITERATIONS = 3;
        private static readonly string INIT_VECTOR8 = "@c6dd6e2"; // For TripleDES
        private static readonly string INIT_VECTOR16 = "@3c369dadd62e227"; // For Rijndael
        private static readonly int KEY_SIZE = 128;

        #endregion

        private readonly byte[] _saltValueBytes;
        private readonly PasswordDeriveBytes _password;
        
        /// <summary>
        /// Both IVs are built for every instance; Rijndael uses the 16-byte one and TripleDES the
        /// 8-byte one, matching their block sizes.
        /// </summary>
        protected readonly byte[] _initVectorBytes16;
        protected readonly byte[] _initVectorBytes8;
        protected readonly byte[] _keyBytes;

        protected abstract string EncryptInternal(byte[] plainTextBytes);

        protected abstract string DecryptInternal(byte[] cipherTextBytes);
        
        protected SymmetricEncryptorBase(string HashAlgorithm)
        {
            _initVectorBytes16 = Encoding.ASCII.GetBytes(INIT_VECTOR16);
            _initVectorBytes8 = Encoding.ASCII.GetBytes(INIT_VECTOR8);
            _saltValueBytes = Encoding.ASCII.GetBytes(SALT_VALUE);

            // Three iterations of the hash the subclass names ("MD5" or "SHA1"), so each cipher
            // class gets its own key.
            _password = new PasswordDeriveBytes(PASS_PHRASE, _saltValueBytes, HashAlgorithm, PASSWORD_ITERATIONS);

            // KEY_SIZE is in bits: 128 / 8 gives 16 key bytes.
            _keyBytes = _password.GetBytes(KEY_SIZE / 8);
        }

        public string Encrypt(string plainText)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            return EncryptInternal(plainTextBytes);
        }
 
        public string Decrypt(string cipherText)
        {
            cipherText = DecodeSpecialCharacters(cipherText);

            // Text that is not valid Base64 throws FormatException here, which
            // ConnectionFileEncryptor.Decrypt treats as a reason to try the fallback cipher.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            return DecryptInternal(cipherTextBytes);
        }
        
        protected virtual string DecodeSpecialCharacters(string stringToReplace)
        {
            return stringToReplace;
        }
    }
}
