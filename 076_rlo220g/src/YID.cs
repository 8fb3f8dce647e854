/*
 * Abstract block-cipher transform behind ICryptoTransform that routes work by cipher mode.
 * TransformBlock checks bounds and trims block modes to whole blocks. It then hands off to W,
 * which picks one of the abstract per-mode routines a subclass supplies. The protected fields
 * carry state between calls: dcq is the chaining register, G and X hold back the CTS tail until
 * the final block, and dcu is the position inside the current CTR keystream block.
 */
using System;
using System.Security.Cryptography;

namespace rlo220g
{
	internal abstract class YID : ICryptoTransform, IDisposable
	{
		protected bool dck = false;

		protected bool dcl = false;

		protected int dcm = 0;

		protected int dcn = 0;

		protected int dco = 0;

		protected byte[] dcp = null;

		protected byte[] dcq = null;

		protected CipherMode dcr = CipherMode.ECB;

		protected PaddingMode dcs = PaddingMode.None;

		/// <summary>
		/// When set, both transform entry points skip mode handling and pass the whole span to Op.
		/// </summary>
		protected bool dct = false;

		/// <summary>
		/// Two-block CTS holdback; X counts its valid bytes, and N keeps X at most 2·dcm.
		/// </summary>
		protected byte[] G = null;

		protected int X = 0;

		/// <summary>
		/// Zero means the next CTR byte needs a fresh keystream block.
		/// </summary>
		protected int dcu = 0;

		private bool disposed = false;

		protected YID(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
		{
			dcm = blockSize;
			dcn = outputBlockSize;
			dco = feedbackSize;
			dcr = mode;
			dcs = padding;
			dcq = ((iv != null) ? ((byte[])iv.Clone()) : null);
			dcp = new byte[dcm];
			G = new byte[dcm * 2];
			X = 0;
			dcu = 0;
		}

		public virtual bool H()
		{
			return dck;
		}

		public virtual bool P()
		{
			return dcl;
		}

		public virtual int k()
		{
			return dcm;
		}

		public virtual int o()
		{
			return dcn;
		}

		public virtual bool CanReuseTransform => H();

		public virtual bool CanTransformMultipleBlocks => P();

		public virtual int InputBlockSize => k();

		public virtual int OutputBlockSize => o();

		protected virtual void W(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;
			}
		}

		~YID()
		{
			W(disposing: false);
		}

		public void Dispose()
		{
			W(disposing: true);
		}

		/// <summary>
		/// Both bounds checks use the untrimmed inputCount. Outside CFB, OFB and unpadded CTR the
		/// count is cut to whole blocks, e.g. 40 bytes with 16-byte blocks processes and returns
		/// 32, leaving the last 8 unconsumed.
		/// </summary>
		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputOffset + inputCount > inputBuffer.Length)
			{
				throw new Exception("Input offset and length combination goes beyond bounds of array.");
			}
			if (outputOffset + inputCount > outputBuffer.Length)
			{
				throw new Exception("Output offset and length combination goes beyond bounds of array.");
			}
			if (dct)
			{
				Op(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				return inputCount;
			}
			if (dcr != CipherMode.CFB && dcr != CipherMode.OFB && (dcr != YIu.CTR || dcs != PaddingMode.None))
			{
				inputCount = inputCount / dcm * dcm;
			}
			return W(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		public int W(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			if (dcr == CipherMode.ECB)
			{
				M(input, inputOffset, count, output, outputOffset);
			}
			else if (dcr == CipherMode.CBC)
			{
				J(input, inputOffset, count, output, outputOffset);
			}
			else if (dcr == CipherMode.OFB)
			{
				// A feedback size of 8 selects the byte-at-a-time variants; any other value uses
				// full-block feedback.
				if (dco == 8)
				{
					OX(input, inputOffset, count, output, outputOffset);
				}
				else
				{
					z(input, inputOffset, count, output, outputOffset);
				}
			}
			else if (dcr == CipherMode.CFB)
			{
				if (dco == 8)
				{
					Ow(input, inputOffset, count, output, outputOffset);
				}
				else
				{
					OO(input, inputOffset, count, output, outputOffset);
				}
			}
			else
			{
				// CTS returns the bytes actually written, fewer than count because the tail is
				// held back.
				if (dcr == CipherMode.CTS)
				{
					return N(input, inputOffset, count, output, outputOffset);
				}
				if (dcr == YIu.CTR)
				{
					Of(input, inputOffset, count, output, outputOffset);
				}
			}
			return count;
		}

		/// <summary>
		/// Blocks are written only while more than 2·dcm bytes would stay buffered. E.g. dcm 16, X
		/// 0, count 50 writes 32 and keeps 18 in G, while count 30 writes nothing and just appends
		/// to G.
		/// </summary>
		protected int N(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int processed = 0;
			while (X + count - processed > 2 * dcm)
			{
				processed += dcm;
			}
			if (processed > 0)
			{
				byte[] combined = new byte[X + count];
				Array.Copy(G, 0, combined, 0, X);
				Array.Copy(input, inputOffset, combined, X, count);
				J(combined, 0, processed, output, outputOffset);
				X = combined.Length - processed;
				Array.Copy(combined, processed, G, 0, X);
			}
			else
			{
				Array.Copy(input, inputOffset, G, X, count);
				X += count;
			}
			return processed;
		}

		/// <summary>
		/// Big-endian increment with carry: 00 FF becomes 01 00, and all 0xFF wraps to all zero.
		/// </summary>
		protected void N(byte[] counter)
		{
			for (int i = counter.Length - 1; i >= 0; i--)
			{
				counter[i] = (byte)((counter[i] + 1) & 0xFF);
				if (counter[i] != 0)
				{
					break;
				}
			}
		}

		protected abstract void M(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract void J(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract void z(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract void OX(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract void OO(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract void Ow(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract void Op(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		protected abstract byte[] fw(byte[] input, int inputOffset, int count);

		protected abstract void Of(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

		public abstract byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);
	}
}
