/*
 * Implements each cipher mode on top of one abstract block step, LT, which subclasses supply to
 * transform the working block cqe in place. The ECB, CBC, CFB, OFB, counter and whole-input hooks
 * load cqe, call LT and read the result back, carrying the chaining value in cqf between calls.
 * TransformFinalBlock pads the last data when the padding mode asks for it and sends everything
 * through y. Ciphertext stealing goes to Ye instead.
 */
namespace uj220e
{
	using System;
	using System.Security.Cryptography;

	internal abstract class BlockModeTransform : BlockCipherTransform
	{
		protected abstract void LT();

		protected BlockModeTransform(byte[] iv, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
		: base(iv, inputBlockSize, outputBlockSize, mode, padding, feedbackSize)
		{
		}

		/// <summary>
		/// Each pass moves a full cqc bytes, so inputCount must be a multiple of cqc, as
		/// TransformBlock and TransformFinalBlock arrange.
		/// </summary>
		protected override void S(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			while (inputCount > 0)
			{
				System.Array.Copy(input, inputOffset, cqe, 0, cqc);
				inputOffset += cqc;
				LT();
				System.Array.Copy(cqe, 0, output, outputOffset, cqc);
				outputOffset += cqc;
				inputCount -= cqc;
			}
		}

		/// <summary>
		/// Each input block is XORed into the previous result (starting from the IV) before LT. The
		/// last result is saved to cqf so the next call continues the chain.
		/// </summary>
		protected override void n(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			System.Array.Copy(cqf, 0, cqe, 0, cqc);
			while (inputCount > 0)
			{
				for (int i = 0; i < cqc; i++)
				{
					cqe[i] ^= input[inputOffset++];
				}
				LT();
				System.Array.Copy(cqe, 0, output, outputOffset, cqc);
				outputOffset += cqc;
				inputCount -= cqc;
			}
			System.Array.Copy(cqe, 0, cqf, 0, cqc);
		}

		/// <summary>
		/// cqe is never mixed with data, so each LT runs on the previous keystream block. A short
		/// last block uses only the first bytes of its keystream.
		/// </summary>
		protected override void i(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			System.Array.Copy(cqf, 0, cqe, 0, cqc);
			while (inputCount > 0)
			{
				LT();
				int num = System.Math.Min(inputCount, cqc);
				for (int i = 0; i < num; i++)
				{
					output[outputOffset++] = (byte)((int)cqe[i] ^ (int)input[inputOffset++]);
					inputCount--;
				}
			}
			System.Array.Copy(cqe, 0, cqf, 0, cqc);
		}

		/// <summary>
		/// Works as a one-byte-per-step shift register. After LT, byte 0 of the result becomes the
		/// new last byte, and the saved register shifts left by one. cqe[cqc - 1] is written before
		/// the copy, because the copy overwrites cqe[0].
		/// </summary>
		protected override void e(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			System.Array.Copy(cqf, 0, cqe, 0, cqc);
			byte[] val = new byte[cqc];
			while (inputCount > 0)
			{
				System.Array.Copy(cqe, 0, val, 0, cqc);
				LT();
				output[outputOffset++] = (byte)((int)cqe[0] ^ (int)input[inputOffset++]);
				inputCount--;
				cqe[cqc - 1] = cqe[0];
				System.Array.Copy(val, 1, cqe, 0, cqc - 1);
			}
			System.Array.Copy(cqe, 0, cqf, 0, cqc);
		}

		/// <summary>
		/// Same register as e, but the byte fed back is the XOR result written to output, not the
		/// raw LT byte.
		/// </summary>
		protected override void r(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			System.Array.Copy(cqf, 0, cqe, 0, cqc);
			byte[] val = new byte[cqc];
			while (inputCount > 0)
			{
				System.Array.Copy(cqe, 0, val, 0, cqc);
				LT();
				byte b = (byte)((int)cqe[0] ^ (int)input[inputOffset++]);
				cqe[cqc - 1] = b;
				output[outputOffset++] = b;
				inputCount--;
				System.Array.Copy(val, 1, cqe, 0, cqc - 1);
			}
			System.Array.Copy(cqe, 0, cqf, 0, cqc);
		}

		/// <summary>
		/// The result bytes replace cqe, so the next LT runs on the previous output block.
		/// </summary>
		protected override void f(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			System.Array.Copy(cqf, 0, cqe, 0, cqc);
			while (inputCount > 0)
			{
				LT();
				int num = System.Math.Min(inputCount, cqc);
				for (int i = 0; i < num; i++)
				{
					byte b = (byte)((int)cqe[i] ^ (int)input[inputOffset++]);
					cqe[i] = b;
					output[outputOffset++] = b;
					inputCount--;
				}
			}
			System.Array.Copy(cqe, 0, cqf, 0, cqc);
		}

		/// <summary>
		/// cqe is resized to match the input, so LT sees the whole input as one block.
		/// </summary>
		protected override void h(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			if (cqe == null || cqe.Length != inputCount)
			{
				cqe = new byte[inputCount];
			}
			System.Array.Copy(input, inputOffset, cqe, 0, inputCount);
			LT();
			System.Array.Copy(cqe, 0, output, outputOffset, inputCount);
		}

		/// <summary>
		/// Finishes ciphertext stealing. g flushes all but the held tail, which must be longer than
		/// one block. The first held block goes through n; the second is zero-filled to a full
		/// block and chained after it. The output is the second result followed by the first cqk -
		/// cqc bytes of the first. Example with 16-byte blocks and 24 held bytes: 8 zero bytes fill
		/// the second block, and 16 + 8 = 24 bytes are emitted, matching the input length.
		/// </summary>
		protected override byte[] Ye(byte[] input, int inputOffset, int inputCount)
		{
			byte[] array = new byte[inputCount + cqk];
			int num = g(input, inputOffset, inputCount, array, 0);
			if (cqk <= cqc)
			{
				throw new System.Exception("CTS require the plaintext to be longer than one block.");
			}
			byte[] array2 = new byte[cqc];
			this.n(cqj, 0, cqc, array2, 0);
			for (int i = cqk; i < cqj.Length; i++)
			{
				cqj[i] = 0;
			}
			byte[] array3 = new byte[cqc];
			this.n(cqj, cqc, cqc, array3, 0);
			byte[] array4 = new byte[num + cqk];
			System.Array.Copy(array, 0, array4, 0, num);
			System.Array.Copy(array3, 0, array4, num, array3.Length);
			System.Array.Copy(array2, 0, array4, num + array3.Length, cqk - cqc);
			return array4;
		}

		/// <summary>
		/// H lets a partial keystream block carry over between calls. Example with 16-byte blocks:
		/// a 20-byte call uses one full block, bumps the counter, then uses 4 bytes of the next
		/// block and leaves H at 4. A following 10-byte call reuses bytes 4 to 13 of that block
		/// without calling LT, leaving H at 14.
		/// </summary>
		protected override void z(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			while (inputCount > 0)
			{
				if (H == 0)
				{
					System.Array.Copy(cqf, 0, cqe, 0, cqc);
					LT();
				}
				int start = H;
				int num = cqc - start;
				if (num > inputCount)
				{
					num = inputCount;
					H += num;
				}
				else
				{
					// The counter advances as soon as a block's keystream is fully used.
					t(cqf);
					H = 0;
				}
				int num2 = start + num;
				for (int i = start; i < num2; i++)
				{
					output[outputOffset++] = (byte)((int)cqe[i] ^ (int)input[inputOffset++]);
				}
				inputCount -= num;
			}
		}

		public virtual void Yf(byte[] input, byte[] output, int count)
		{
		}

		public override byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
		{
			if (inputOffset + inputCount > input.Length)
			{
				throw new System.Exception("Offset and length combination goes beyond bounds of array.");
			}
			if (cqi)
			{
				byte[] array = new byte[inputCount];
				h(input, inputOffset, inputCount, array, 0);
				return array;
			}
			if (cqg == System.Security.Cryptography.CipherMode.CTS)
			{
				return Ye(input, inputOffset, inputCount);
			}
			int num = inputCount % cqc;
			// OFB takes the tail as it is. CFB and counter mode also accept a partial block with
			// padding None; any other mode throws in that case.
			if (cqg != System.Security.Cryptography.CipherMode.OFB)
			{
				if (0 < num && cqh == System.Security.Cryptography.PaddingMode.None && cqg != System.Security.Cryptography.CipherMode.CFB && cqg != ExtendedModeSymmetricAlgorithm.CounterMode)
				{
					throw new System.Exception("Length is not a multiple of InputBlockSize and Padding is set to None.");
				}
				if (cqh != System.Security.Cryptography.PaddingMode.None)
				{
					// num2 ranges from 1 to cqc, so aligned input still gains a full block: with
					// 16-byte blocks, 32 bytes become 48, and 20 bytes gain 12.
					int num2 = cqc - num;
					if (num2 > 0)
					{
						byte[] array2 = new byte[inputCount + num2];
						System.Array.Copy(input, inputOffset, array2, 0, inputCount);
						byte b = 0;
						switch (cqh)
						{
							case System.Security.Cryptography.PaddingMode.PKCS7:
							case System.Security.Cryptography.PaddingMode.ANSIX923:
							case System.Security.Cryptography.PaddingMode.ISO10126:
								b = (byte)num2;
								break;
							case System.Security.Cryptography.PaddingMode.Zeros:
								b = 0;
								break;
						}
						byte[] array3 = null;
						if (cqh == System.Security.Cryptography.PaddingMode.ISO10126)
						{
							if (!CipherSettings.w)
							{
								throw new CipherException(702, "ISO10126 is deprecated.");
							}
							array3 = RandomBytes.xH(cqc);
						}
						// PKCS7 repeats the pad length. ANSIX923 zero-fills and ISO10126 fills
						// with random bytes, both ending with the length byte. Zeros is all zero.
						for (int i = inputCount; i < inputCount + num2; i++)
						{
							byte b2 = b;
							if (cqh == System.Security.Cryptography.PaddingMode.ANSIX923 && i < inputCount + num2 - 1)
							{
								b2 = 0;
							}
							if (cqh == System.Security.Cryptography.PaddingMode.ISO10126 && i < inputCount + num2 - 1)
							{
								b2 = array3[i % cqc];
							}
							array2[i] = b2;
						}
						input = array2;
						inputOffset = 0;
						inputCount += num2;
					}
				}
			}
			byte[] array4 = new byte[inputCount];
			y(input, inputOffset, inputCount, array4, 0);
			return array4;
		}
	}
}
