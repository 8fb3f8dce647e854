namespace quabera
{
    /// <summary>
    /// The base of the part's block-cipher transforms: the engine's, under the names the part's transform uses
    /// (k the block being transformed, s the chaining mode, dcy/dcz reuse and multi-block flags, ih the block step).
    /// </summary>
    internal abstract class wxd : EvdeFen.Security.BlockCipherBase
    {
        protected wxd(byte[] iv, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
            : base(iv, inputBlockSize, outputBlockSize, mode, padding, feedbackSize)
        {
        }

        protected byte[] k { get { return blockBuffer; } }
        protected System.Security.Cryptography.CipherMode s { get { return cipherMode; } }
        protected bool dcy { set { canReuseTransform = value; } }
        protected bool dcz { set { canTransformMultipleBlocks = value; } }

        protected abstract void ih();

        protected override void ProcessBlock()
        {
            ih();
        }
    }

    /// <summary>The Twofish block cipher: the engine's (f expands the key, k encrypts a block, R decrypts one).</summary>
    internal static class wSp
    {
        public static void f(byte[] key, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.ExpandKey(key, subKeys, sBoxes); }
        public static void k(byte[] block, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.EncryptBlock(block, subKeys, sBoxes); }
        public static void R(byte[] block, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.DecryptBlock(block, subKeys, sBoxes); }
    }
}
