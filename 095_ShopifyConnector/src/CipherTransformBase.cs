/*
 * Holds the block-cipher state that every transform shares: a key copy, a chaining block, a
 * two-block pending buffer, and the mode, padding and feedback size. TransformBlock sends
 * decryption straight to TransformUnbuffered. For encryption it first trims the count to whole
 * blocks where the mode needs it, then TransformByMode hands the work to the mode hooks that
 * subclasses implement. CTS keeps its trailing bytes in pendingBuffer from one call to the next.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace ShopifyConnector {
	internal abstract class CipherTransformBase : ICryptoTransform, IDisposable
	{
		public abstract Byte[] TransformFinalBlock(Byte[] inputBuffer, int inputOffset, int inputCount);
		protected abstract void EncryptEcb(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract void EncryptCbc(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract void EncryptOfb8(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract void EncryptOfb(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract void EncryptCfb8(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract void EncryptCfb(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract void TransformUnbuffered(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);
		protected abstract Byte[] EncryptFinal(Byte[] inputBuffer, int inputOffset, int inputCount);
		protected abstract void EncryptCounter(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset);

		/// <summary>
		/// Both flags start false and nothing here sets them, so CanReuseTransform and
		/// CanTransformMultipleBlocks report false unless a subclass assigns them.
		/// </summary>
		protected bool isReusable = false;
		protected bool canTransformMultiple = false;
		protected int inputBlockBytes = 0;
		protected int outputBlockBytes = 0;
		protected int feedbackBits = 0;
		protected Byte[] chainBlock = null;
		protected Byte[] key = null;
		protected CipherMode cipherMode = CipherMode.ECB;
		protected PaddingMode paddingMode = PaddingMode.None;
		protected bool isDecrypting = false;
		/// <summary>
		/// Holds CTS bytes that are not yet encrypted; TransformCts keeps pendingLength at or below
		/// two input blocks, the size allocated here.
		/// </summary>
		protected Byte[] pendingBuffer = null;
		protected int pendingLength = 0;
		protected int outputLength = 0;
		
		private bool disposed=false;

		/// <summary>
		/// The key is cloned, so later writes to the caller's array do not reach this transform,
		/// and a null key stays null. With 16-byte blocks the chaining block is 16 bytes and the
		/// pending buffer is 32.
		/// </summary>
		protected CipherTransformBase(Byte[] rgbKey, int aInputBlockSize, int aOutputBlockSize, CipherMode aCipherMode, PaddingMode aPaddingMode, int aFeedbackSize)
		{
			this.inputBlockBytes = aInputBlockSize;
			this.outputBlockBytes = aOutputBlockSize;
			this.feedbackBits = aFeedbackSize;
			this.cipherMode = aCipherMode;
			this.paddingMode = aPaddingMode;
			this.key = ((rgbKey!= null) ? (Byte[]) rgbKey.Clone() : null);
			this.chainBlock = new Byte[this.inputBlockBytes];
			this.pendingBuffer = new Byte[this.inputBlockBytes * 2];
			this.pendingLength = 0;
			this.outputLength = 0;
		}

		public virtual bool GetIsReusable()
		{
			bool returnValue = this.isReusable;
		
			return returnValue;
		}

		public virtual bool GetCanTransformMultiple()
		{
			bool returnValue = this.canTransformMultiple;
		
			return returnValue;
		}

		public virtual int GetInputBlockSize()
		{
			int returnValue = this.inputBlockBytes;
		
			return returnValue;
		}

		public virtual int GetOutputBlockSize()
		{
			int returnValue = this.outputBlockBytes;
		
			return returnValue;
		}

		public virtual bool CanReuseTransform
		{
			get
			{
				bool returnValue = this.GetIsReusable();

				return returnValue;
			}
		}

		public virtual bool CanTransformMultipleBlocks
		{
			get
			{
				bool returnValue = this.GetCanTransformMultiple();

				return returnValue;
			}
		}

		public virtual int InputBlockSize
		{
			get
			{
				int returnValue = this.GetInputBlockSize();

				return returnValue;
			}
		}

		public virtual int OutputBlockSize
		{
			get
			{
				int returnValue = this.GetOutputBlockSize();

				return returnValue;
			}
		}

		/// <summary>
		/// Only sets the flag: the first call wins and every later call, including the finalizer
		/// after Dispose, returns at once.
		/// </summary>
		protected virtual void Dispose2(bool aDisposingBool)
		{
			if (this.disposed) return;
			this.disposed=true;
		}
		~CipherTransformBase() {
        	Dispose2(false);
		}

		public void Dispose() {
        	Dispose2(true);
		}

		public int TransformBlock(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset)
		{
			// Both checks use the caller's count before any trimming, and an overrun throws a
			// plain Exception.
			if ((inputOffset + inputCount) > inputBuffer.Length) throw new Exception("Input offset and length combination goes beyond bounds of array.");
			if ((outputOffset + inputCount) > outputBuffer.Length) throw new Exception("Output offset and length combination goes beyond bounds of array.");
			
			int value;
			if (this.isDecrypting) {
			    this.TransformUnbuffered(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				value = inputCount;
			} else {
				// CFB, OFB and mode 6 without padding accept partial blocks; every other mode is
				// cut to whole blocks. For example, 40 bytes with 16-byte blocks becomes 32, and
				// the returned 32 tells the caller that 8 bytes were not consumed.
				if (!(this.cipherMode == CipherMode.CFB || this.cipherMode == CipherMode.OFB || (this.cipherMode == (CipherMode)6 && this.paddingMode == PaddingMode.None))) {
					inputCount = inputCount / this.inputBlockBytes * this.inputBlockBytes;
				}
				value = this.TransformByMode(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			}
			return value;
		}

		public int TransformByMode(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset)
		{
			int value;
			// Returns inputCount for every mode except CTS, whose count comes from TransformCts.
			if (this.cipherMode == CipherMode.ECB) {
				this.EncryptEcb(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			} else if (this.cipherMode == CipherMode.CBC) {
				this.EncryptCbc(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			} else if (this.cipherMode == CipherMode.OFB) {
				if (this.feedbackBits == 8) {
					this.EncryptOfb(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				} else {
			    this.EncryptOfb8(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				}
			} else if (this.cipherMode == CipherMode.CFB) {
				if (this.feedbackBits == 8) {
					this.EncryptCfb(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				} else {
			    this.EncryptCfb8(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				}
			} else if (this.cipherMode == CipherMode.CTS) {
				return this.TransformCts(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			} else if (this.cipherMode == (CipherMode)6) {
			    this.EncryptCounter(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			}
			value = inputCount;
			return value;
		}

		/// <summary>
		/// Encrypts everything except the last two blocks' worth of pending plus new bytes. Example
		/// with 16-byte blocks, 10 bytes pending and 40 new: num stops at 32 because 50 - 32 = 18
		/// is not above 32. Those 32 bytes go through EncryptCbc, 18 stay in pendingBuffer, and 32
		/// is returned. When the total fits in two blocks, num is 0 and the input is only appended
		/// to the buffer.
		/// </summary>
		protected int TransformCts(Byte[] inputBuffer, int inputOffset, int inputCount, Byte[] outputBuffer, int outputOffset)
		{
			int num = 0;
			while ((this.pendingLength + inputCount - num) > ((2 * this.inputBlockBytes))) {	
					num += this.inputBlockBytes;
			}
			int value;
			if (num > 0) {
				Byte[] array = new Byte[this.pendingLength + inputCount];
				Array.Copy(this.pendingBuffer, 0, array, 0, this.pendingLength);
				Array.Copy(inputBuffer, inputOffset, array, this.pendingLength, inputCount);
				this.EncryptCbc(array, 0, num, outputBuffer, outputOffset);
				this.pendingLength = array.Length - num;
				Array.Copy(array, num, this.pendingBuffer, 0, this.pendingLength);
			} else {
				Array.Copy(inputBuffer, inputOffset, this.pendingBuffer, this.pendingLength, inputCount);
				this.pendingLength += inputCount;
			}
			value = num;
			return value;
		}

		/// <summary>
		/// Adds one to the array as a big-endian number. The last byte is incremented and a wrap to
		/// zero carries left, so {0x01, 0xFF} becomes {0x02, 0x00}, and an array that is all 0xFF
		/// wraps to all zeros.
		/// </summary>
		protected void IncrementCounter(Byte[] theArray)
		{
			int num = theArray.Length - 1;
			while (num >= 0) {
				theArray[num] = (Byte)((theArray[num] + 1) & 255);
				if (theArray[num] != 0) {
					break;
				}
				num--;
			}
		}
	}
}
