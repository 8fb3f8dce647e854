 /*
  * Base for block cipher transforms behind ICryptoTransform. It stores the key, mode, padding and
  * sizes, checks buffer bounds, and routes TransformBlock to the per-mode abstract methods that
  * derived classes implement. CTS mode is handled here by holding the last bytes back in ctsBuffer
  * across calls and passing only earlier whole blocks to TransformCbc. The pos field carries that
  * held count between calls, so one instance must see a message's data in order.
  */
 using EvdeFen.Sql;
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    #region pACK
    using System;
    using System.Security.Cryptography;

    abstract internal class ManagedCipherTransform: ICryptoTransform, IDisposable {
        /// <summary>
        /// The capability flags default to false here; the public properties read them through
        /// virtual getters that a subclass can override.
        /// </summary>
        protected bool canReuseTransform = false;

        protected bool canTransformMultipleBlocks = false;

        /// <summary>
        /// Input block size in bytes; it also sizes workBuffer at one block and ctsBuffer at two
        /// blocks.
        /// </summary>
        protected int blockSize = 0;

        protected int outputBlockSize = 0;

        /// <summary>
        /// Feedback size for OFB and CFB; a value of 8 sends TransformBlocks down the Ofb8 and Cfb8
        /// paths.
        /// </summary>
        protected int feedbackSize = 0;

        protected byte[] workBuffer = null;

        protected byte[] key = null;

        protected CipherMode mode = CipherMode.ECB;

        protected PaddingMode padding = PaddingMode.None;

        /// <summary>
        /// When true, TransformBlock skips mode dispatch and block truncation and passes the whole
        /// input to TransformRaw.
        /// </summary>
        protected bool useRawTransform = false;

        /// <summary>
        /// Holds CTS input not yet passed to TransformCbc; pos counts its valid bytes, which never
        /// exceed two blocks.
        /// </summary>
        protected byte[] ctsBuffer = null;

        protected int pos = 0;

        protected int index = 0;

        #region fACK_A
        abstract public byte[] TransformFinalBlock(byte[] inputBuffer,
            int inputOffset, int inputCount);

        abstract protected void TransformEcb(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected void TransformCbc(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected void TransformOfb(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected void TransformOfb8(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected void TransformCfb(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected void TransformCfb8(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected void TransformRaw(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset);

        abstract protected byte[] TransformData(byte[] inputBuffer, int inputOffset, int inputCount);

        abstract protected void TransformPcbc(byte[] inputBuffer, int inputOffset, int inputCount, 
            byte[] outputBuffer, int outputOffset);


        #endregion
        #region fACK_B
        protected ManagedCipherTransform(byte[] rgbKey, int block, int outputBlock,
            CipherMode mode, PaddingMode padding, int feedback) {

            this.blockSize = block;
            this.outputBlockSize = outputBlock;
            this.padding = padding;
            this.mode = mode;
            // The key is cloned so that later changes to the caller's array do not alter this
            // transform; a null key stays null.
            this.key = rgbKey != null ? (byte[]) rgbKey.Clone() : null;
            this.workBuffer = new byte[this.blockSize];
            this.ctsBuffer = new byte[this.blockSize * 2];
            this.pos = 0;
            this.index = 0;

            this.feedbackSize = feedback;
        }

        public virtual bool GetCanReuseTransform() {
            return this.canReuseTransform;
        }

        public virtual bool GetCanTransformMultipleBlocks() {
            return this.canTransformMultipleBlocks;
        }

        public virtual int GetInputBlockSize() {
            return this.blockSize;
        }

        public virtual int GetOutputBlockSize() {
            return this.outputBlockSize;
        }

        public virtual bool CanReuseTransform {
            get {
                return this.GetCanReuseTransform();
            }
        }

        public virtual bool CanTransformMultipleBlocks {
            get {
                return this.GetCanTransformMultipleBlocks();
            }
        }

        public virtual int InputBlockSize {
            get {
                return this.GetInputBlockSize();
            }
        }

        public virtual int OutputBlockSize {
            get {
                return this.GetOutputBlockSize();
            }
        }

        /// <summary>
        /// Sets the disposed flag on the first call; repeated calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (this.disposed) {
                return;
            }
            this.disposed = true;
        }

        ~ManagedCipherTransform() {
            this.Dispose(false);
        }

        public void Dispose() {
            this.Dispose(true);
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset) {

            // Both checks use the caller's inputCount, so the output buffer needs room for the
            // full input even when fewer bytes end up transformed; a failing check throws a plain
            // Exception.
            if (inputOffset + inputCount > inputBuffer.Length) {
                throw new Exception("Input offset and length combination goes beyond bounds of array.");
            }
            if (outputOffset + inputCount > outputBuffer.Length) {
                throw new Exception("Output offset and length combination goes beyond bounds of array.");
            }

            if (this.useRawTransform) {
                this.TransformRaw(inputBuffer, inputOffset, inputCount,
                    outputBuffer, outputOffset);
                return inputCount;
            }

            // Outside CFB, OFB and PCBC without padding, the count is cut to whole blocks and the
            // remainder is ignored. For CBC with 16-byte blocks, 40 bytes become 32 and 32 is
            // returned; CTS also receives the cut count.
            if (!(this.mode == CipherMode.CFB || this.mode == CipherMode.OFB ||
                (this.mode == ManagedSymmetricAlgorithm.PcbcMode && this.padding == PaddingMode.None))) {
                inputCount = inputCount / this.blockSize * this.blockSize;
            }

            return this.TransformBlocks(inputBuffer, inputOffset, inputCount,
                outputBuffer, outputOffset);
        }

        /// <summary>
        /// Picks the transform by mode; every mode except CTS returns the count it was given, while
        /// CTS returns the number of bytes it actually wrote.
        /// </summary>
        public int TransformBlocks(byte[] inputBuffer, int inputOffset,
            int inputCount, byte[] outputBuffer, int outputOffset) {

            if (this.mode == CipherMode.ECB) {
                this.TransformEcb(inputBuffer, inputOffset, inputCount,
                    outputBuffer, outputOffset);
            } else if (this.mode == CipherMode.CBC) {
                this.TransformCbc(inputBuffer, inputOffset, inputCount,
                    outputBuffer, outputOffset);
            } else if (this.mode == CipherMode.OFB) {
                if (this.feedbackSize == 8) {
                    this.TransformOfb8(inputBuffer, inputOffset, inputCount,
                        outputBuffer, outputOffset);
                } else {
                    this.TransformOfb(inputBuffer, inputOffset, inputCount,
                        outputBuffer, outputOffset);
                }
            } else if (this.mode == CipherMode.CFB) {
                if (this.feedbackSize == 8) {
                    this.TransformCfb8(inputBuffer, inputOffset, inputCount,
                        outputBuffer, outputOffset);
                } else {
                    this.TransformCfb(inputBuffer, inputOffset, inputCount,
                        outputBuffer, outputOffset);
                }
            } else if (this.mode == CipherMode.CTS) {
                return this.TransformCts(inputBuffer, inputOffset, inputCount,
                    outputBuffer, outputOffset);
            } else if (this.mode == ManagedSymmetricAlgorithm.PcbcMode) {
                this.TransformPcbc(inputBuffer, inputOffset, inputCount,
                        outputBuffer, outputOffset);
            }

            return inputCount;
        }

        protected int TransformCts(byte[] inputBuffer, int inputOffset, int inputCount,

            byte[] outputBuffer, int outputOffset) {

            int length = 0;

            // The loop keeps more than one block and at most two held back. With 16-byte blocks,
            // pos 0 and 40 new bytes: 40 > 32 gives length 16, then 24 > 32 fails, so 16 bytes go
            // through CBC, 24 stay held and 16 is returned. With 20 new bytes, length stays 0, all
            // 20 are held and 0 is returned.
            while (this.pos + inputCount - length >
                2 * this.blockSize) {

                length += this.blockSize;
            }

            if (length > 0) {
                // Held and new bytes are joined so that the CBC pass starts with the oldest held
                // bytes; the tail after length is then copied to the front of ctsBuffer.
                byte[] data = new byte[this.pos + inputCount];

                Array.Copy(this.ctsBuffer, 0, data, 0, this.pos);
                Array.Copy(inputBuffer, inputOffset, data, this.pos, inputCount);

                this.TransformCbc(data, 0, length, outputBuffer, outputOffset);

                this.pos = data.Length - length;
                Array.Copy(data, length, this.ctsBuffer, 0, this.pos);

            } else {
                // Because the loop never ran, pos + inputCount is at most two blocks and fits in
                // ctsBuffer.
                Array.Copy(inputBuffer, inputOffset, this.ctsBuffer,
                    this.pos, inputCount);
                this.pos += inputCount;
            }

            return length;
        }

        /// <summary>
        /// Adds one to the counter as a big-endian number: bytes are incremented from the end, and
        /// the loop stops at the first one that does not wrap to zero, so {0x00, 0xFF} becomes
        /// {0x01, 0x00} and all-0xFF wraps to all zero.
        /// </summary>
        protected void IncrementCounter(byte[] counter) {
            for (int j = counter.Length - 1; j >= 0; j--) {

                counter[j] = (byte)((counter[j] + 1) & 0xFF);
                if (counter[j] != 0) {
                    break;
                }
            }
        }
        #endregion

        #region mACK
        private bool disposed = false;
        #endregion
    }
    #endregion
}
