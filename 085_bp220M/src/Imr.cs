/*
 * Base for block-cipher transforms. TransformBlock checks the buffers and trims input to whole
 * blocks for block modes, then Q sends the data to the abstract routine for the chosen mode;
 * subclasses implement those routines and TransformFinalBlock. For CTS, w holds back up to two
 * blocks of bytes in cqt and passes only earlier full blocks through the CBC routine V. The IV is
 * copied on construction, so later changes to the caller's array do not reach cqp.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace bp220M
{


    internal abstract class Imr : System.Security.Cryptography.ICryptoTransform, System.IDisposable
    {
        //  Information about Transform

        // Is reuseable
        protected bool cqk = false;
        // Can transform multiple blocks
        protected bool cql = false;
        // Size of input block
        protected int cqm = 0;
        // Size of output block
        protected int cqn = 0;

        // Feedback size
        protected int y = 0;

        // Buffer for current block
        protected byte[] cqo = null;
        // CBC Prev block
        protected byte[] cqp = null;
        // Mode of encryption
        protected System.Security.Cryptography.CipherMode cqq = System.Security.Cryptography.CipherMode.ECB;
        // Padding mode
        protected System.Security.Cryptography.PaddingMode cqr = System.Security.Cryptography.PaddingMode.None;

        /// <summary>
        /// When true, TransformBlock hands everything to W and skips the mode dispatch.
        /// </summary>
        protected bool cqs = false;
        // Internal buffer
        protected byte[] cqt = null;
        /// <summary>
        /// Number of bytes currently held in cqt by the CTS path.
        /// </summary>
        protected int cqu = 0;
        protected int cqv = 0;

        private bool disposed = false;

        protected Imr(byte[] iv, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
        {
            this.cqm = inputBlockSize;
            this.cqn = outputBlockSize;
            this.y = feedbackSize;
            this.cqq = mode;
            this.cqr = padding;
            this.cqp = iv != null ? (byte[])iv.Clone() : null;
            this.cqo = new byte[this.cqm];
            // Two blocks long, enough for the bytes the CTS path keeps back.
            this.cqt = new byte[this.cqm * 2];
            this.cqu = 0;
            this.cqv = 0;
        }

        #region ICryptoTransform Members

        /// <summary>
        /// Virtual getters behind the ICryptoTransform properties below, so subclasses can override
        /// either the method or the property.
        /// </summary>
        public virtual bool b()
        {
            bool result = this.cqk;
            return result;
        }

        public virtual bool R()
        {
            bool result = this.cql;
            return result;
        }

        public virtual int f()
        {
            int result = this.cqm;
            return result;
        }

        public virtual int t()
        {
            int result = this.cqn;
            return result;
        }
        #endregion

        #region ICryptoTransform Members

        public virtual bool CanReuseTransform
        {
            get
            {
                bool result = this.b();
                return result;
            }
        }

        public virtual bool CanTransformMultipleBlocks
        {
            get
            {
                bool result = this.R();
                return result;
            }
        }

        public virtual int InputBlockSize
        {
            get
            {
                int result = this.f();
                return result;
            }
        }

        public virtual int OutputBlockSize
        {
            get
            {
                int result = this.t();
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Releases nothing; it only marks the object disposed, and repeat calls do nothing.
        /// </summary>
        protected virtual void N(bool disposing)
        {
            bool wasDisposed = this.disposed;
            if (wasDisposed)
            {
            }
            else
            {
                this.disposed = true;
            }
        }

        ~Imr()
        {
            this.N(false);
        }


        public void Dispose()
        {
            this.N(true);
        }


        /// <summary>
        /// Returns the number of bytes written, which for block modes can be less than inputCount.
        /// </summary>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int result;
            bool check = inputOffset + inputCount <= inputBuffer.Length;
            if (!check)
            {
                throw new System.Exception("Input offset and length combination goes beyond bounds of array.");
            }

            // The output check uses inputCount, so the output needs room for as many bytes as the
            // input.
            check = outputOffset + inputCount <= outputBuffer.Length;
            if (!check)
            {
                throw new System.Exception("Output offset and length combination goes beyond bounds of array.");
            }

            check = this.cqs;
            if (check)
            {
                W(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                result = inputCount;
            }
            else
            {
                // Stream-like modes keep partial blocks: CFB, OFB, and mode 6 when padding is
                // None.
                check = this.cqq == System.Security.Cryptography.CipherMode.CFB || this.cqq == System.Security.Cryptography.CipherMode.OFB || (this.cqq == (System.Security.Cryptography.CipherMode)6 && this.cqr == System.Security.Cryptography.PaddingMode.None);

                if (!check)
                {
                    // Example: 37 bytes with a 16-byte block become 32; the trailing 5 are not
                    // processed by this call.
                    inputCount = inputCount / this.cqm * this.cqm;
                }

                result = this.Q(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }

            return result;
        }

        /// <summary>
        /// Returns inputCount for every mode except CTS, whose count comes from w.
        /// </summary>
        public int Q(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int result;
            bool check = this.cqq == System.Security.Cryptography.CipherMode.ECB;
            if (check)
            {
                a(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

            }
            else
            {
                check = this.cqq == System.Security.Cryptography.CipherMode.CBC;
                if (check)
                {
                    V(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                }
                else
                {
                    check = this.cqq == System.Security.Cryptography.CipherMode.OFB;
                    if (check)
                    {
                        // Feedback size 8 picks a dedicated routine; any other size goes to the
                        // general one.
                        check = this.y == 8;
                        if (check)
                        {
                            X(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                        }
                        else
                        {
                            this.F(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                        }
                    }
                    else
                    {
                        check = this.cqq == System.Security.Cryptography.CipherMode.CFB;
                        if (check)
                        {
                            check = this.y == 8;
                            if (check)
                            {
                                B(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                            }
                            else
                            {
                                C(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                            }
                        }
                        else
                        {
                            check = this.cqq == System.Security.Cryptography.CipherMode.CTS;
                            if (check)
                            {
                                result = this.w(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                                return result;
                            }

                            check = this.cqq == (System.Security.Cryptography.CipherMode)6;
                            if (check)
                            {
                                this.Z(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                            }
                        }
                    }
                }
            }

            result = inputCount;
            return result;
        }
        /// <summary>
        /// Sends full blocks through V while more than two blocks would stay buffered. Example with
        /// 16-byte blocks: with nothing buffered, 48 bytes in gives processed 16 and leaves 32 in
        /// cqt; 20 bytes and then 20 more buffer the first 20, then process 16 and keep 24.
        /// </summary>
        protected int w(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int processed = 0;
            // The loop stops once at most two blocks remain, so cqt (2 × cqm bytes) can always
            // hold the rest.
            while (this.cqu + inputCount - processed > 2 * this.cqm)
            {
                processed += this.cqm;
            }
            bool hasBlocks = processed > 0;
            if (hasBlocks)
            {
                byte[] combined = new byte[this.cqu + inputCount];
                System.Array.Copy(this.cqt, 0, combined, 0, this.cqu);
                System.Array.Copy(inputBuffer, inputOffset, combined, this.cqu, inputCount);
                this.V(combined, 0, processed, outputBuffer, outputOffset);
                // The unprocessed tail moves to the front of cqt.
                this.cqu = combined.Length - processed;
                System.Array.Copy(combined, processed, this.cqt, 0, this.cqu);
            }
            else
            {
                System.Array.Copy(inputBuffer, inputOffset, this.cqt, this.cqu, inputCount);
                this.cqu += inputCount;
            }

            // Reports only the bytes written now; the held bytes are written on a later call.
            int result = processed;
            return result;
        }

        /// <summary>
        /// Adds one to a big-endian counter with carry: {0x00, 0xFF} becomes {0x01, 0x00}, and an
        /// all-0xFF counter wraps to all zeros.
        /// </summary>
        protected void d(byte[] counter)
        {
            int index = counter.Length - 1;
            while (index >= 0)
            {
                counter[index] = (byte)(counter[index] + 1 & 255);

                bool wrapped = counter[index] == 0;
                if (!wrapped)
                {
                    break;
                }

                index--;
            }
        }

        #region ICryptoTransform Members

        public abstract byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);

        #endregion


        /// <summary>
        /// Mode routines picked by Q: a for ECB, V for CBC (also used by w), X and F for OFB, B and
        /// C for CFB, Z for mode 6; W is used when cqs is set.
        /// </summary>
        protected abstract void a(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract void V(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract void F(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract void X(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract void C(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract void B(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract void W(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);


        protected abstract byte[] EX(byte[] input, int inputOffset, int count);


        protected abstract void Z(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);
    }
}
