using System;
using System.Security.Cryptography;

namespace bs220P
{    
    ////////////////////////////////////////////////
    // Base Transform - abstract
    ////////////////////////////////////////////////
    internal abstract class KKg : System.Security.Cryptography.ICryptoTransform, System.IDisposable {
        protected bool dee = false;         // true if the transform can be reused
        protected bool V = false;        // true if we can transform more than one block at a time      
        protected int def = 0;       // BlockSizeInBytes
        protected int deg = 0;      // FeedbackSizeInBytes

        protected int deh = 0;       // input units
        protected byte[] dei = null;        
        protected byte[] dej = null;       // IV 
        protected System.Security.Cryptography.CipherMode dek = System.Security.Cryptography.CipherMode.ECB; // Mode
        protected System.Security.Cryptography.PaddingMode del = System.Security.Cryptography.PaddingMode.None;    // Padding
        protected bool E = false;
        // CTS
        protected byte[] dem = null;           // ct buffer for CTS mode
        protected int den = 0;              // bytes in the ct buffer for CTS mode
        protected int deo = 0;              // used for CTS mode
        private bool disposed = false;
        protected KKg (
            byte[] rgbIV,
            int blockSizeInBytes,       
            int FeedbackSizeInBytes, 
            System.Security.Cryptography.CipherMode mode,
            System.Security.Cryptography.PaddingMode paddingMode,
            int inputUnits
        ) {
            def = blockSizeInBytes;
            deg = FeedbackSizeInBytes;
            deh = inputUnits;
            dek = mode;
            del = paddingMode;
            // The IV is cloned so the caller can reuse its array; null stays null.
            dej = (rgbIV != null ? (byte[])rgbIV.Clone() : null);
            dei = new byte[def];
            // CTS 
            dem = new byte[def * 2];
            den = 0;
            deo = 0;
        }

        // state related methods
        public virtual bool hc() { bool canReuseT = dee; return canReuseT; }
        public virtual bool ho() { bool canTransformMultipleBlocksT = V; return canTransformMultipleBlocksT; }
        public virtual int hb() { int inputBlockSizeT = def; return inputBlockSizeT; }
        public virtual int hL() { int outputBlockSizeT = def; return outputBlockSizeT; }


        public virtual bool CanReuseTransform { get { return hc(); } }
        public virtual bool CanTransformMultipleBlocks { get { return ho(); } }
        public virtual int InputBlockSize { get { return hb(); } }
        public virtual int OutputBlockSize { get { return this.hL(); } }

        // abstract methods that derived classes have to implement    
        /// <summary>
        /// When overridden in a derived class, transforms the final block of the 
        /// input data.
        /// </summary>
        /// <param name="inputBuffer">The input for which to compute the transform.</param>
        /// <param name="inputOffset">The offset into the input byte array from which to begin using data.</param>
        /// <param name="inputCount">The number of bytes in the input byte array to use as data.</param>
        /// <returns>The computed transform.</returns>
        public abstract byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);

        // ECB mode
        protected abstract void w(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        // CBC mode
        protected abstract void N(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        // OFB mode
        protected abstract void i(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        // OFB mode with 8-bit input units
        protected abstract void Q(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        // CFB mode
        protected abstract void r(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        // CFB mode with 8-bit input units
        protected abstract void S(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        protected abstract void d(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);
        protected abstract byte[] eQ(byte[] inputbuffer, int ibofs, int cb);
        protected abstract void Z(byte[] inputbuffer, int ibofs, int cb, byte[] outputbuffer, int obofs);


        protected virtual void Y(bool disposing) {
            if (disposed) {
                return;
            }
            // Free all dispose-able resources
            if (disposing) {
                // Free the managed objects
                // currently nothing
            }

            // Note disposing has been done.
            disposed = true;
        }

        // this destructor will run only if the Dispose method 
        // does not get called.  It gives your base class the opportunity to finalize.    
        ~KKg() {
            Y(false);
        }

        // need a Dispose because CryptoStreams assume you can do this
        // Do not change this code, put cleanup code in Dispose(bool disposing) above.
        public void Dispose() {
            Y(true);
        }
        /// <summary>
        /// Transforms the specified region of the input byte array and copies the resulting transform to the specified region of the output byte array. 
        /// </summary>
        /// <param name="inputBuffer">The input for which to compute the transform. </param>
        /// <param name="inputOffset">The offset into the input byte array from which to begin using data.</param>
        /// <param name="inputCount"> The number of bytes in the input byte array to use as data.</param>
        /// <param name="outputBuffer">The output to which to write the transform.</param>
        /// <param name="outputOffset"> The offset into the output byte array from which to begin writing data.</param>
        /// <returns> The number of bytes written.</returns>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
            int retval;
            // Bounds are checked before any work so no partial output is written.
            if (inputOffset + inputCount > inputBuffer.Length) throw new Exception("Input offset and length combination goes beyond bounds of array.");
            if (outputOffset + inputCount > outputBuffer.Length) throw new Exception("Output offset and length combination goes beyond bounds of array.");              
            if (E) {
                d(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                retval = inputCount;
            }
            else {
                // force the multiple block transform
                if (!(dek == System.Security.Cryptography.CipherMode.CFB || dek == System.Security.Cryptography.CipherMode.OFB ||
                    (dek == (System.Security.Cryptography.CipherMode)6 && del == System.Security.Cryptography.PaddingMode.None)))
                    inputCount = (inputCount / def) * def;
                retval = T(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }
            
            
            return retval;
        }
        public int T(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {

            if (dek == System.Security.Cryptography.CipherMode.ECB) {
                w(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }
            else {

                if (dek == System.Security.Cryptography.CipherMode.CBC) {
                    N(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                }
                else {
                    if (dek == System.Security.Cryptography.CipherMode.OFB) {
                        if (deh == 8) {
                            Q(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                        }
                        else {
                            i(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                        }
                        
                    }
                    else {
                        if (dek == System.Security.Cryptography.CipherMode.CFB) {
                            if (deh == 8) {
                                S(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                            }
                            else {
                                r(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                            }

                        }
                        else {
                            // CTS returns the bytes it actually produced, which may be fewer than
                            // the input.
                            if (dek == System.Security.Cryptography.CipherMode.CTS) {
                                return f(inputBuffer, inputOffset,
                                         inputCount, outputBuffer, outputOffset);
                            }
                            else if (dek == (System.Security.Cryptography.CipherMode)6)
                                Z(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                        }
                    }
                }
            }
            return inputCount;
        }

        // CTS mode: buffers the input and transforms all but the last two blocks
        protected int f(byte[] inputBuffer, int inputOffset,
                                int inputCount, byte[] outputBuffer, int outputOffset) {
            // check if there is enough data and we aren't going to encrypt/decrypt too early
            int retval = 0;
            // Two blocks are always kept back: with 16-byte blocks and 40 bytes in total, 16 are
            // processed and 24 held.
            while (den + inputCount - retval > 2 * def) {
                retval += def;
            }
            if (retval > 0) {
                // we got some data now, so combine dbuff with inputBuffer and encrypt/decrypt
                byte[] temp1 = new byte[den + inputCount];
                Array.Copy(dem, 0, temp1, 0, den);
                Array.Copy(inputBuffer, inputOffset, temp1, den, inputCount);
                N(temp1, 0, retval, outputBuffer, outputOffset);
                den = temp1.Length - retval;
                // The unprocessed tail moves to the front of the CTS buffer for the next call or
                // the final block.
                Array.Copy(temp1, retval, dem, 0, den);
            }
            else {
                // With too little data everything is buffered and nothing is output yet.
                Array.Copy(inputBuffer, inputOffset, dem, den, inputCount);
                den = den + inputCount;
            }
            return retval;
        }
        
        /// <summary>
        /// Big-endian increment of the counter: 00 FF becomes 01 00, and all FF wraps to all zero.
        /// </summary>
        protected void g(byte[] ivdata) {
            int cbEnd = ivdata.Length - 1;
            for (int ib = cbEnd; ib >= 0; ib--) {
                ivdata[ib] = (byte)((ivdata[ib] + 1) & 0xff);
                if (ivdata[ib] != 0) return;
            }
        }
    }
}
