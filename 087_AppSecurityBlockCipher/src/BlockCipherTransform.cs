/*
 * Runs a keyed block cipher over the base class's blockBuffer. The constructor expands the key
 * once into sub-key and S-box tables, and ProcessBlock uses those tables to encrypt or decrypt
 * each block.
 */
namespace App.Security.BlockCipher
{
    internal sealed class BlockCipherTransform : BlockCipherBase
    {
        private uint[] subKeys = new uint[40];
        private uint[] sBoxes = new uint[1024];

        internal BlockCipherTransform(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize) :
            base(iv, 16, 16, mode, padding, feedbackSize)
        {
            // Fills subKeys and sBoxes from the key. ProcessBlock reads both tables, so they must
            // be filled before any block is transformed.
            CipherCore.ExpandKey(key, subKeys, sBoxes);
            this.canReuseTransform = true;
            this.canTransformMultipleBlocks = true;
        }

        protected override void ProcessBlock()
        {
            // Only CFB and OFB take the encrypt path; every other mode, such as ECB or CBC, goes
            // to DecryptBlock.
            bool isBlockMode = ((this.cipherMode != System.Security.Cryptography.CipherMode.CFB) && (this.cipherMode != System.Security.Cryptography.CipherMode.OFB));
            if (!isBlockMode)
            {
                CipherCore.EncryptBlock(this.blockBuffer, subKeys, sBoxes);
            }
            else
            {
                CipherCore.DecryptBlock(this.blockBuffer, subKeys, sBoxes);
            }
        }
    }
}
