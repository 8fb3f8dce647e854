/*
 * Adapts an engine object to ICryptoTransform, with block sizes fixed at 128, and sends each call
 * to one of two engine operations picked by the direction set at construction. The engine is
 * configured once in the constructor. Intermediate blocks pass false as the last engine argument
 * and final blocks pass true. Dispose forwards to engine.B().
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace HubSpotConnector
{
	sealed class AesBlockTransform : ICryptoTransform
	{
		public int InputBlockSize { get { return 128; } }
		public int OutputBlockSize { get { return 128; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return true; } }

		AesCoreEngine engine = new AesCoreEngine();
		/// <summary>
		/// Set once in the constructor and never changed, so an instance always runs in one
		/// direction.
		/// </summary>
		bool encrypting;

		public AesBlockTransform(byte[] rgbKey, byte[] rgbIV, bool encrypt, CipherMode mode, PaddingMode padding, int fsize)
		{
			this.encrypting = encrypt;
			this.engine.T(rgbKey, rgbIV, encrypt, mode, padding, fsize);
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			int retValue;

			if (encrypting)
			{
				retValue = this.engine.s(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
			}
			else
			{
				retValue = this.engine.l(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
			}

			return retValue;
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			int written = 0;
			byte[] temp2;
			byte[] temp1;
			int i;
			byte[] temp;
			byte[] result;

			// In CFB without padding the last piece may not fill a whole unit. This branch
			// zero-fills the input up to the next multiple of engine.u(), runs it, and keeps only
			// inputCount bytes. If the unit is 16 and 20 bytes arrive, temp is 32 bytes and the
			// first 20 output bytes are returned.
			if (this.engine.L() == CipherMode.CFB && this.engine.o() == PaddingMode.None)
			{
				i = this.engine.u();

				if (inputCount % i != 0)
				{
					temp = new byte[((inputCount / i) + 1) * i];
					Array.Copy(inputBuffer, inputOffset, temp, 0, inputCount);
			
					temp2 = new byte[temp.Length];

					if (encrypting)
						written = engine.s(temp, 0, temp.Length, temp2, 0, true);
					else
						written = engine.l(temp, 0, temp.Length, temp2, 0, true);

					temp1 = new byte[inputCount];
					Array.Copy(temp2, 0, temp1, 0, inputCount);
					result = temp1;
					return result;
				}
			}

			if (encrypting) {
				// Encrypt output gets 16 spare bytes so a padded final block fits; the result is
				// trimmed to the count the engine reports as written.
				temp2 = new byte[inputCount + 16];
				written = engine.s(inputBuffer, inputOffset, inputCount, temp2, 0, true);
			} else {
				temp2 = new byte[inputCount];
				written = engine.l(inputBuffer, inputOffset, inputCount, temp2, 0, true);
			}

			temp1 = new byte[written];
			Array.Copy(temp2, 0, temp1, 0, written);

			result = temp1;

			return result;
		}

		public void SetFeedbackBits(int bits)
		{
			this.engine.m(bits);
		}

		public void SetCounter(long counter)
		{
			this.engine.k(counter);
		}

		public void Dispose()
		{
			this.engine.B();
			GC.SuppressFinalize(this);
		}
	}
}
