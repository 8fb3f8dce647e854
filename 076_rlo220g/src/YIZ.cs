/*
 * Implements the mode routines around cL, a single-block step that works on dcp: each routine
 * loads dcp, calls cL and reads dcp back. Chaining routines start from dcq and store their final
 * register back to it, so successive TransformBlock calls continue one stream. TransformFinalBlock
 * pads or finishes CTS before using the same dispatch.
 */
using System;
using System.Security.Cryptography;

namespace rlo220g
{
	internal abstract class YIZ : YID
	{
		protected abstract void cL();

		protected YIZ(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(iv, blockSize, outputBlockSize, mode, padding, feedbackSize)
		{
		}

		/// <summary>
		/// Assumes count is a whole number of blocks, which both transform entry points arrange.
		/// </summary>
		protected override void M(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			while (count > 0)
			{
				Array.Copy(input, inputOffset, dcp, 0, dcm);
				inputOffset += dcm;
				cL();
				Array.Copy(dcp, 0, output, outputOffset, dcm);
				outputOffset += dcm;
				count -= dcm;
			}
		}

		/// <summary>
		/// Each input block is XORed into dcp, which still holds the previous output or the IV,
		/// before cL runs.
		/// </summary>
		protected override void J(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			Array.Copy(dcq, 0, dcp, 0, dcm);
			while (count > 0)
			{
				for (int i = 0; i < dcm; i++)
				{
					dcp[i] ^= input[inputOffset++];
				}
				cL();
				Array.Copy(dcp, 0, output, outputOffset, dcm);
				outputOffset += dcm;
				count -= dcm;
			}
			Array.Copy(dcp, 0, dcq, 0, dcm);
		}

		/// <summary>
		/// cL runs on dcp itself, so each keystream block feeds the next; a short last chunk uses
		/// only part of it.
		/// </summary>
		protected override void z(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			Array.Copy(dcq, 0, dcp, 0, dcm);
			while (count > 0)
			{
				cL();
				int chunk = Math.Min(count, dcm);
				for (int i = 0; i < chunk; i++)
				{
					output[outputOffset++] = (byte)(dcp[i] ^ input[inputOffset++]);
					count--;
				}
			}
			Array.Copy(dcp, 0, dcq, 0, dcm);
		}

		/// <summary>
		/// One cL per byte: the first result byte is the keystream byte, then the register shifts
		/// left one byte and that keystream byte fills the end. With 16-byte blocks the new dcp is
		/// old bytes 1 to 15 followed by the keystream byte.
		/// </summary>
		protected override void OX(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			Array.Copy(dcq, 0, dcp, 0, dcm);
			byte[] register = new byte[dcm];
			while (count > 0)
			{
				Array.Copy(dcp, 0, register, 0, dcm);
				cL();
				output[outputOffset++] = (byte)(dcp[0] ^ input[inputOffset++]);
				count--;
				dcp[dcm - 1] = dcp[0];
				Array.Copy(register, 1, dcp, 0, dcm - 1);
			}
			Array.Copy(dcp, 0, dcq, 0, dcm);
		}

		/// <summary>
		/// Same shift as the OFB byte variant, but the output byte, not the keystream byte, enters
		/// the register.
		/// </summary>
		protected override void Ow(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			Array.Copy(dcq, 0, dcp, 0, dcm);
			byte[] register = new byte[dcm];
			while (count > 0)
			{
				Array.Copy(dcp, 0, register, 0, dcm);
				cL();
				byte b = (byte)(dcp[0] ^ input[inputOffset++]);
				dcp[dcm - 1] = b;
				output[outputOffset++] = b;
				count--;
				Array.Copy(register, 1, dcp, 0, dcm - 1);
			}
			Array.Copy(dcp, 0, dcq, 0, dcm);
		}

		/// <summary>
		/// Output bytes overwrite dcp, so the next cL runs on the previous output block.
		/// </summary>
		protected override void OO(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			Array.Copy(dcq, 0, dcp, 0, dcm);
			while (count > 0)
			{
				cL();
				int chunk = Math.Min(count, dcm);
				for (int i = 0; i < chunk; i++)
				{
					byte b = (byte)(dcp[i] ^ input[inputOffset++]);
					dcp[i] = b;
					output[outputOffset++] = b;
					count--;
				}
			}
			Array.Copy(dcp, 0, dcq, 0, dcm);
		}

		/// <summary>
		/// Resizes dcp to count and runs cL once over the whole span.
		/// </summary>
		protected override void Op(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			if (dcp == null || dcp.Length != count)
			{
				dcp = new byte[count];
			}
			Array.Copy(input, inputOffset, dcp, 0, count);
			cL();
			Array.Copy(dcp, 0, output, outputOffset, count);
		}

		/// <summary>
		/// After N, G holds X bytes, and more than one block is required. The first held block and
		/// the zero-filled second run through J. The result ends with the second output followed by
		/// the first X−dcm bytes of the first, e.g. dcm 16 and X 20 give 16 plus 4 bytes.
		/// </summary>
		protected override byte[] fw(byte[] input, int inputOffset, int count)
		{
			byte[] head = new byte[count + X];
			int headLength = N(input, inputOffset, count, head, 0);
			if (X <= dcm)
			{
				throw new Exception("CTS require the plaintext to be longer than one block.");
			}
			byte[] lastFull = new byte[dcm];
			J(G, 0, dcm, lastFull, 0);
			for (int i = X; i < G.Length; i++)
			{
				G[i] = 0;
			}
			byte[] lastPartial = new byte[dcm];
			J(G, dcm, dcm, lastPartial, 0);
			byte[] result = new byte[headLength + X];
			Array.Copy(head, 0, result, 0, headLength);
			Array.Copy(lastPartial, 0, result, headLength, lastPartial.Length);
			Array.Copy(lastFull, 0, result, headLength + lastPartial.Length, X - dcm);
			return result;
		}

		/// <summary>
		/// A used-up keystream block advances the counter in dcq and resets dcu; otherwise dcu
		/// records where the call stopped. E.g. dcm 16, dcu 0, count 20 uses one full block,
		/// advances the counter, then 4 bytes of the next, leaving dcu at 4.
		/// </summary>
		protected override void Of(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			while (count > 0)
			{
				if (dcu == 0)
				{
					Array.Copy(dcq, 0, dcp, 0, dcm);
					cL();
				}
				int start = dcu;
				int take = dcm - start;
				if (take > count)
				{
					take = count;
					dcu += take;
				}
				else
				{
					N(dcq);
					dcu = 0;
				}
				int end = start + take;
				for (int i = start; i < end; i++)
				{
					output[outputOffset++] = (byte)(dcp[i] ^ input[inputOffset++]);
				}
				count -= take;
			}
		}

		public virtual void fp(byte[] p0, byte[] p1, int p2)
		{
		}

		public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			byte[] result;
			if (inputOffset + inputCount > inputBuffer.Length)
			{
				throw new Exception("Offset and length combination goes beyond bounds of array.");
			}
			if (dct)
			{
				byte[] transformed = new byte[inputCount];
				Op(inputBuffer, inputOffset, inputCount, transformed, 0);
				return transformed;
			}
			if (dcr == CipherMode.CTS)
			{
				return fw(inputBuffer, inputOffset, inputCount);
			}
			int remainder = inputCount % dcm;
			// OFB never pads. Other modes reject a partial block under PaddingMode.None, except
			// CFB and CTR.
			if (dcr != CipherMode.OFB)
			{
				if (remainder > 0 && dcs == PaddingMode.None && dcr != CipherMode.CFB && dcr != YIu.CTR)
				{
					throw new Exception("Length is not a multiple of InputBlockSize and Padding is set to None.");
				}
				if (dcs != PaddingMode.None)
				{
					// Zeros adds nothing to a full block, while the other paddings always add dcm
					// − remainder, so a full block gains a whole extra block. E.g. 20 bytes with
					// dcm 16 get 12 pad bytes: PKCS7 twelve 12s, ANSIX923 eleven zeros then 12,
					// ISO10126 eleven randomBytes entries then 12.
					int padLength = (dcs == PaddingMode.Zeros && remainder == 0) ? 0 : dcm - remainder;
					if (padLength > 0)
					{
						byte[] padded = new byte[inputCount + padLength];
						Array.Copy(inputBuffer, inputOffset, padded, 0, inputCount);
						byte padByte = 0;
						switch (dcs)
						{
						case PaddingMode.PKCS7:
						case PaddingMode.ANSIX923:
						case PaddingMode.ISO10126:
							padByte = (byte)padLength;
							break;
						case PaddingMode.Zeros:
							padByte = 0;
							break;
						}
						byte[] randomBytes = null;
						if (dcs == PaddingMode.ISO10126)
						{
							// ISO10126 is refused unless YOc.dlr is set.
							if (!YOc.dlr)
							{
								throw new Tjn(702, "ISO10126 is deprecated.");
							}
							randomBytes = YSm.PP(dcm);
						}
						for (int i = inputCount; i < inputCount + padLength; i++)
						{
							byte current = padByte;
							if (i < inputCount + padLength - 1)
							{
								if (dcs == PaddingMode.ANSIX923)
								{
									current = 0;
								}
								if (dcs == PaddingMode.ISO10126)
								{
									current = randomBytes[i % dcm];
								}
							}
							padded[i] = current;
						}
						inputBuffer = padded;
						inputOffset = 0;
						inputCount += padLength;
					}
				}
			}
			result = new byte[inputCount];
			W(inputBuffer, inputOffset, inputCount, result, 0);
			return result;
		}
	}
}
