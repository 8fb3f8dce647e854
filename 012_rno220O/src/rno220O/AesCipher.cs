/*
 * Implements a block cipher algorithm object and the shared base of its transforms.
 * ExtendedModeSymmetricAlgorithm widens the accepted cipher modes with two cast values, counter
 * and key wrap. AesCipher fixes the block size at 128 bits, allows 128, 192 and 256-bit keys, and
 * passes its key, IV, mode, padding and feedback size to a new transform when an encryptor or
 * decryptor is requested. BlockCipherTransform keeps those settings in protected fields and trims
 * block-mode input to whole blocks in TransformBlock. H then sends each call to one abstract
 * routine per mode, and in ciphertext stealing up to two blocks of input are held back in a buffer
 * between calls.
 */
namespace rno220O {
    /// <summary>
    /// Symmetric algorithm base that accepts the extended cipher modes.
    /// </summary>
    internal abstract class ExtendedModeSymmetricAlgorithm : System.Security.Cryptography.SymmetricAlgorithm {
        /// <summary>
        /// Values 6 and 7 lie outside the named members of CipherMode; they are cast in so that
        /// mode checks here and in the transforms can tell counter and key-wrap operation apart
        /// from the standard modes.
        /// </summary>
        internal const System.Security.Cryptography.CipherMode CounterMode = (System.Security.Cryptography.CipherMode)6;
        internal const System.Security.Cryptography.CipherMode KeyWrapMode = (System.Security.Cryptography.CipherMode)7;

        /// <summary>
        /// T/i, m/n and D/u read and write KeySize, BlockSize and FeedbackSize through the base
        /// properties, so the base class checks on legal sizes still run on each write.
        /// </summary>
        public virtual int T() {
            return KeySize;
        }

        public virtual void i(int size) {
            KeySize = size;
        }

        public virtual int m() {
            return BlockSize;
        }

        public virtual void n(int size) {
            BlockSize = size;
        }

        public virtual int D() {
            return FeedbackSize;
        }

        public virtual void u(int size) {
            FeedbackSize = size;
        }

        public virtual byte[] hN() {
            return IV;
        }

        /// <summary>
        /// The array is cloned before assignment, so later changes to the caller's array do not
        /// reach the stored IV; hb does the same for the key.
        /// </summary>
        public virtual void hM(byte[] iv) {
            IV = (byte[])iv.Clone();
        }

        public virtual byte[] R() {
            return Key;
        }

        public virtual void hb(byte[] key) {
            Key = (byte[])key.Clone();
        }

        public override System.Security.Cryptography.CipherMode Mode {
            get {
                return base.Mode;
            }
            set {
                // && binds tighter than ||, so the accepted set is CTS, the counter value, every
                // mode from CBC through CFB, and the key-wrap value. Any other value first goes to
                // the base setter so the base class can reject it, and it reaches ModeValue only
                // if that call returns.
                bool supported = value == System.Security.Cryptography.CipherMode.CTS || value == CounterMode || value >= System.Security.Cryptography.CipherMode.CBC && value <= System.Security.Cryptography.CipherMode.CFB || value == KeyWrapMode;
                if (!supported) {
                    base.Mode = value;
                }
                ModeValue = value;
            }
        }
    }

    /// <summary>
    /// Block cipher provider with 128-bit blocks and 128 to 256-bit keys.
    /// </summary>
    internal class AesCipher : ExtendedModeSymmetricAlgorithm {
        public AesCipher() {
            // KeySizes(128, 256, 64) admits 128, 192 and 256-bit keys, while the block size is
            // fixed at 128 bits.
            LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 256, 64) };
            LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 128, 0) };
            BlockSizeValue = 128;
            FeedbackSizeValue = 128;
            // Defaults are a 256-bit key, CBC mode, no padding, and a feedback size equal to the
            // block size.
            KeySizeValue = 256;
            ModeValue = System.Security.Cryptography.CipherMode.CBC;
            PaddingValue = System.Security.Cryptography.PaddingMode.None;
        }

        public override void GenerateKey() {
            // The byte count is the key size in bits divided by 8, so 32 bytes for the default
            // 256-bit key; hb stores a copy.
            hb(RandomBytes.m(KeySizeValue / 8));
        }

        public override void GenerateIV() {
            // The IV is one block long: 128 / 8 = 16 bytes.
            hM(RandomBytes.m(BlockSizeValue / 8));
        }

        public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) {
            // Key-wrap mode builds its transform from the key alone, so the iv, padding and
            // feedback size are not passed. The bool selects direction: false here, true in
            // CreateEncryptor.
            if (ModeValue == KeyWrapMode) {
                return new AesKeyWrapTransform(key, false);
            }
            return new AesDecryptTransform(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
        }

        public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) {
            if (ModeValue == KeyWrapMode) {
                return new AesKeyWrapTransform(key, true);
            }
            return new AesEncryptTransform(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
        }
    }

    /// <summary>
    /// Base transform that dispatches blocks to the selected cipher mode.
    /// </summary>
    internal abstract class BlockCipherTransform : System.Security.Cryptography.ICryptoTransform, System.IDisposable {
        public abstract byte[] TransformFinalBlock(byte[] p0, int p1, int p2);
        protected abstract void K(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract void X(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract void s(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract void t(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract void W(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract void e(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract void g(byte[] p0, int p1, int p2, byte[] p3, int p4);
        protected abstract byte[] Mt(byte[] p0, int p1, int p2);
        protected abstract void z(byte[] p0, int p1, int p2, byte[] p3, int p4);
        /// <summary>
        /// cuv and V back CanReuseTransform and CanTransformMultipleBlocks; both stay false unless
        /// a subclass sets them.
        /// </summary>
        protected bool cuv = false;
        protected bool V = false;
        /// <summary>
        /// cuw, cux and cuy hold the input block size, output block size and feedback size given to
        /// the constructor; cuw also sets the lengths of b and cvc.
        /// </summary>
        protected int cuw = 0;
        protected int cux = 0;
        protected int cuy = 0;
        protected byte[] b = null;
        protected byte[] w = null;
        protected System.Security.Cryptography.CipherMode cuz = System.Security.Cryptography.CipherMode.ECB;
        protected System.Security.Cryptography.PaddingMode cva = System.Security.Cryptography.PaddingMode.None;
        /// <summary>
        /// When cvb is set, TransformBlock sends all input to g with the full count and skips both
        /// block trimming and the mode dispatch in H.
        /// </summary>
        protected bool cvb = false;
        /// <summary>
        /// cvc holds input kept back by the ciphertext-stealing path x, and cvd counts how many of
        /// its bytes are in use.
        /// </summary>
        protected byte[] cvc = null;
        protected int cvd = 0;
        protected int N = 0;
        private bool disposed = false;

        protected BlockCipherTransform(byte[] key, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize) {
            cuw = inputBlockSize;
            cux = outputBlockSize;
            cuy = feedbackSize;
            cuz = mode;
            cva = padding;
            // The key is copied so that changes to the caller's array after construction do not
            // reach the transform; a null key stays null.
            w = key != null ? (byte[])key.Clone() : null;
            b = new byte[cuw];
            // Two blocks of room, matching the most that x ever leaves buffered.
            cvc = new byte[cuw * 2];
            cvd = 0;
            N = 0;
        }

        public virtual bool L() {
            return cuv;
        }

        public virtual bool f() {
            return this.V;
        }

        public virtual int k() {
            int result = cuw;
            return result;
        }

        public virtual int a() {
            int result = cux;
            return result;
        }

        public virtual bool CanReuseTransform {
            get {
                return L();
            }
        }

        public virtual bool CanTransformMultipleBlocks {
            get {
                return f();
            }
        }

        public virtual int InputBlockSize {
            get {
                int result = k();
                return result;
            }
        }

        public virtual int OutputBlockSize {
            get {
                int result = a();
                return result;
            }
        }

        /// <summary>
        /// Q only records that disposal happened: no buffers are cleared, and repeated calls return
        /// early.
        /// </summary>
        protected virtual void Q(bool disposing) {
            if (disposed) {
                return;
            }
            disposed = true;
        }

        ~BlockCipherTransform() {
            Q(false);
        }

        public void Dispose() {
            Q(true);
        }

        /// <summary>
        /// Transforms a block of bytes using the selected mode and size.
        /// </summary>
        /// <returns>System.Int32</returns>
        public int TransformBlock(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
            int written;
            // Both bounds checks use count as passed in, before the trimming below.
            if (inputOffset + count > input.Length) {
                throw new System.Exception("Input offset and length combination goes beyond bounds of array.");
            }
            if (outputOffset + count > output.Length) {
                throw new System.Exception("Output offset and length combination goes beyond bounds of array.");
            }
            if (cvb) {
                g(input, inputOffset, count, output, outputOffset);
                written = count;
            } else {
                // Because && binds tighter than ||, CFB and OFB count as stream-like whatever the
                // padding, while counter mode counts only when padding is None.
                bool streamLike = cuz == System.Security.Cryptography.CipherMode.CFB || cuz == System.Security.Cryptography.CipherMode.OFB || cuz == ExtendedModeSymmetricAlgorithm.CounterMode && cva == System.Security.Cryptography.PaddingMode.None;
                if (!streamLike) {
                    // Block modes process whole blocks only. With a 16-byte block and a count of
                    // 40, count becomes 32, the trailing 8 bytes are left untransformed, and 32 is
                    // returned.
                    count = count / cuw * cuw;
                }
                written = H(input, inputOffset, count, output, outputOffset);
            }
            return written;
        }

        /// <summary>
        /// Transforms the given bytes with the routine of the selected mode.
        /// </summary>
        /// <returns>System.Int32</returns>
        public int H(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
            // Each mode maps to one abstract routine supplied by a subclass. A mode with no
            // branch, such as the key-wrap value, writes nothing, yet count is still returned.
            if (cuz == System.Security.Cryptography.CipherMode.ECB) {
                this.K(input, inputOffset, count, output, outputOffset);
            } else if (cuz == System.Security.Cryptography.CipherMode.CBC) {
                X(input, inputOffset, count, output, outputOffset);
            } else if (cuz == System.Security.Cryptography.CipherMode.OFB) {
                // OFB and CFB with a feedback size of 8 use their own routines, t and e; any other
                // feedback size uses s or W.
                if (cuy == 8) {
                    t(input, inputOffset, count, output, outputOffset);
                } else {
                    s(input, inputOffset, count, output, outputOffset);
                }
            } else if (cuz == System.Security.Cryptography.CipherMode.CFB) {
                if (cuy == 8) {
                    e(input, inputOffset, count, output, outputOffset);
                } else {
                    this.W(input, inputOffset, count, output, outputOffset);
                }
            } else if (cuz == System.Security.Cryptography.CipherMode.CTS) {
                // CTS returns the number of bytes x actually wrote, which can be below count or
                // zero because x holds input back.
                return x(input, inputOffset, count, output, outputOffset);
            } else if (cuz == ExtendedModeSymmetricAlgorithm.CounterMode) {
                z(input, inputOffset, count, output, outputOffset);
            }
            return count;
        }

        /// <summary>
        /// Buffers input for ciphertext stealing and transforms all but the last two blocks.
        /// </summary>
        /// <returns>System.Int32</returns>
        protected int x(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
            int length = 0;
            // length grows by whole blocks while more than two blocks would remain, so at most two
            // blocks stay buffered. With 16-byte blocks, nothing buffered and 48 new bytes, 48 >
            // 32 gives length 16, then 32 > 32 fails, so 16 bytes are transformed and 32 are kept.
            while (cvd + count - length > 2 * cuw) {
                length += cuw;
            }
            if (length > 0) {
                byte[] combined = new byte[cvd + count];
                System.Array.Copy(cvc, 0, combined, 0, cvd);
                System.Array.Copy(input, inputOffset, combined, cvd, count);
                // The held-back bytes come first, so output continues in input order; X is the
                // same routine H uses for CBC.
                X(combined, 0, length, output, outputOffset);
                cvd = combined.Length - length;
                // The untransformed tail moves to the front of cvc, and cvd becomes its length,
                // which never exceeds 2 * cuw.
                System.Array.Copy(combined, length, cvc, 0, cvd);
            } else {
                // No block can be released yet, so the new bytes are appended after the buffered
                // ones and nothing is written.
                System.Array.Copy(input, inputOffset, cvc, cvd, count);
                cvd += count;
            }
            return length;
        }

        /// <summary>
        /// Increments the big-endian counter held in the array.
        /// </summary>
        protected void m(byte[] counter) {
            // Adds one starting from the last byte and carries while a byte wraps to 0. {0x00,
            // 0xFF} becomes {0x01, 0x00}, and an all-0xFF counter wraps to all zeros.
            for (int index = counter.Length - 1; index >= 0; index--) {
                counter[index] = (byte)((counter[index] + 1) & 255);
                if (counter[index] != 0) {
                    break;
                }
            }
        }
    }
}
