/*
 * Provides the ICryptoTransform front end shared by block-cipher transforms. It holds the mode,
 * padding, block sizes, a private copy of the IV used as the running chaining value, and buffers
 * that persist across calls. TransformBlock checks bounds, trims the count to whole blocks where
 * the mode needs it, and passes the data to y, which picks one abstract per-mode hook by mode and
 * feedback size. Because cqf, cqj, cqk and H carry state from one call to the next, calls on one
 * instance must arrive in stream order.
 */
namespace uj220e
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using System.Diagnostics.CodeAnalysis;


	internal abstract class BlockCipherTransform : ICryptoTransform, IDisposable
	{
		protected BlockCipherTransform(byte[] iv, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
		{
			cqc = inputBlockSize;
			cqd = outputBlockSize;
			m = feedbackSize;
			cqg = mode;
			cqh = padding;
			// The copy means later changes to the caller's iv array never reach the chaining
			// value, which the mode hooks overwrite as they run.
			cqf = ((iv != null) ? ((byte[])iv.Clone()) : null);
			cqe = new byte[cqc];
			// The ciphertext-stealing holdback has room for two blocks, the most g ever keeps.
			cqj = new byte[cqc * 2];
			cqk = 0;
			H = 0;
		}

		public virtual bool F()
		{
			return cqa;
		}

		public virtual bool t()
		{
			return cqb;
		}

		public virtual int l()
		{
			return cqc;
		}

		public virtual int E()
		{
			return cqd;
		}

		public virtual bool CanReuseTransform
		{
			get
			{
				return F();
			}
		}

		public virtual bool CanTransformMultipleBlocks
		{
			get
			{
				return t();
			}
		}

		public virtual int InputBlockSize
		{
			get
			{
				return l();
			}
		}

		public virtual int OutputBlockSize
		{
			get
			{
				return E();
			}
		}

		protected virtual void l(bool disposing)
		{
			if (disposed)
			{
			}
			else
			{
				disposed = true;
			}
		}

		~BlockCipherTransform()
		{
			l(false);
		}

		public void Dispose()
		{
			l(true);
		}

		public abstract byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount);

		public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			if (inputOffset + inputCount > input.Length)
			{
				throw new System.Exception("Input offset and length combination goes beyond bounds of array.");
			}
			if (outputOffset + inputCount > output.Length)
			{
				throw new System.Exception("Output offset and length combination goes beyond bounds of array.");
			}
			if (cqi)
			{
				h(input, inputOffset, inputCount, output, outputOffset);
				return inputCount;
			}
			// CFB, OFB and counter mode without padding may take a partial block here. Every other
			// mode is cut to whole blocks: with 16-byte blocks, 40 bytes becomes 32, and the last
			// 8 bytes are not consumed or counted in the return value.
			if (cqg != System.Security.Cryptography.CipherMode.CFB && cqg != System.Security.Cryptography.CipherMode.OFB && (cqg != ExtendedModeSymmetricAlgorithm.CounterMode || cqh != System.Security.Cryptography.PaddingMode.None))
			{
				inputCount = inputCount / cqc * cqc;
			}
			return y(input, inputOffset, inputCount, output, outputOffset);
		}

		public int y(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			if (cqg == System.Security.Cryptography.CipherMode.ECB)
			{
				S(input, inputOffset, inputCount, output, outputOffset);
			}
			else if (cqg == System.Security.Cryptography.CipherMode.CBC)
			{
				this.n(input, inputOffset, inputCount, output, outputOffset);
			}
			else if (cqg == System.Security.Cryptography.CipherMode.OFB)
			{
				// m is the feedback size. A value of 8 selects the byte-at-a-time variants; any
				// other value selects the whole-block ones.
				if (m == 8)
				{
					e(input, inputOffset, inputCount, output, outputOffset);
				}
				else
				{
					i(input, inputOffset, inputCount, output, outputOffset);
				}
			}
			else if (cqg == System.Security.Cryptography.CipherMode.CFB)
			{
				if (m == 8)
				{
					r(input, inputOffset, inputCount, output, outputOffset);
				}
				else
				{
					this.f(input, inputOffset, inputCount, output, outputOffset);
				}
			}
			else if (cqg != System.Security.Cryptography.CipherMode.CTS)
			{
				if (cqg == ExtendedModeSymmetricAlgorithm.CounterMode)
				{
					z(input, inputOffset, inputCount, output, outputOffset);
				}
			}
			else
			{
				// CTS can hold bytes back, so it returns how many bytes it actually wrote instead
				// of inputCount.
				return g(input, inputOffset, inputCount, output, outputOffset);
			}
			return inputCount;
		}

		/// <summary>
		/// Chains leading whole blocks out through n while keeping at most two blocks in cqj for
		/// Ye. Example with 16-byte blocks, an empty holdback and 40 input bytes: the loop stops at
		/// processed 16, so 16 bytes are written and 24 are held, leaving cqk at 24.
		/// </summary>
		protected int g(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			int processed;
			for (processed = 0; cqk + inputCount - processed > 2 * cqc; processed += cqc)
			{
			}
			if (processed > 0)
			{
				byte[] array = new byte[cqk + inputCount];
				System.Array.Copy(cqj, 0, array, 0, cqk);
				System.Array.Copy(input, inputOffset, array, cqk, inputCount);
				this.n(array, 0, processed, output, outputOffset);
				cqk = array.Length - processed;
				System.Array.Copy(array, processed, cqj, 0, cqk);
			}
			else
			{
				// This branch only runs when the held bytes plus the input fit in two blocks, so
				// the copy stays within cqj.
				System.Array.Copy(input, inputOffset, cqj, cqk, inputCount);
				cqk += inputCount;
			}
			return processed;
		}

		/// <summary>
		/// Increments the counter as a big-endian number with carry: ..00 FF becomes ..01 00, and
		/// all FF wraps to all zero.
		/// </summary>
		protected void t(byte[] counter)
		{
			for (int i = counter.Length - 1; i >= 0; i--)
			{
				counter[i] = (byte)((int)counter[i] + 1 & 255);
				if (counter[i] != 0)
				{
					break;
				}
			}
		}

		protected bool cqa = false;

		protected bool cqb = false;

		protected int cqc = 0;

		protected int cqd = 0;

		protected int m = 0;

		protected byte[] cqe = null;

		/// <summary>
		/// Holds the running chaining value: the IV at first, then overwritten by the chaining
		/// hooks and incremented by counter mode.
		/// </summary>
		protected byte[] cqf = null;

		protected System.Security.Cryptography.CipherMode cqg = System.Security.Cryptography.CipherMode.ECB;

		protected System.Security.Cryptography.PaddingMode cqh = System.Security.Cryptography.PaddingMode.None;

		/// <summary>
		/// When set, every call hands the whole input to h as a single block and skips the mode and
		/// padding logic.
		/// </summary>
		protected bool cqi = false;

		protected byte[] cqj = null;

		protected int cqk = 0;

		/// <summary>
		/// Offset into the current counter-mode keystream block; 0 means the next byte needs a
		/// fresh block.
		/// </summary>
		protected int H = 0;

		private bool disposed = false;

		protected abstract void S(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract void n(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract void i(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract void e(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract void f(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract void r(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract void h(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

		protected abstract byte[] Ye(byte[] input, int inputOffset, int inputCount);

		protected abstract void z(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);
	}
}
