/*
 * Binds this namespace's block-cipher names to the EvdeFen.Security engine: the base transform
 * passes its constructor arguments straight through, and CipherCore forwards Twofish key expansion
 * and single-block encryption and decryption.
 */
namespace App.Security.BlockCipher
{
    /// <summary>The base of the part's block-cipher transforms: the engine's.</summary>
    internal abstract class BlockCipherBase : EvdeFen.Security.BlockCipherBase
    {
        protected BlockCipherBase(byte[] iv, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
            : base(iv, inputBlockSize, outputBlockSize, mode, padding, feedbackSize)
        {
        }
    }

    /// <summary>The Twofish block cipher: the engine's.</summary>
    internal static class CipherCore
    {
        /// <summary>
        /// All three calls pass the caller's subKeys and sBoxes arrays to the engine unchanged,
        /// with no checks of their own.
        /// </summary>
        public static void ExpandKey(byte[] key, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.ExpandKey(key, subKeys, sBoxes); }
        public static void EncryptBlock(byte[] block, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.EncryptBlock(block, subKeys, sBoxes); }
        public static void DecryptBlock(byte[] block, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.DecryptBlock(block, subKeys, sBoxes); }
    }
}
