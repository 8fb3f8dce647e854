using System;
using System.Security.Cryptography;

namespace ew220P
{
	/// <summary>Random bytes from the system's generator.</summary>
	internal static class AAt
	{
		public static byte[] PP(int count) {
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>ANh's decryptor in the framework's modes (CBC, ECB, CFB, ...), by the framework's AES.</summary>
	internal sealed class ANd : AesTransform
	{
		public ANd(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(Aes(mode, padding, feedbackSize).CreateDecryptor(key, iv)) {
		}
	}

	/// <summary>ANh's encryptor in the framework's modes (CBC, ECB, CFB, ...), by the framework's AES.</summary>
	internal sealed class ANt : AesTransform
	{
		public ANt(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(Aes(mode, padding, feedbackSize).CreateEncryptor(key, iv)) {
		}
	}

	/// <summary>A transform of the framework's AES with the mode, padding and feedback size ANh holds.</summary>
	internal abstract class AesTransform : ICryptoTransform
	{
		private readonly ICryptoTransform inner;

		protected AesTransform(ICryptoTransform inner) {
			this.inner = inner;
		}

		protected static SymmetricAlgorithm Aes(CipherMode mode, PaddingMode padding, int feedbackSize) {
			SymmetricAlgorithm aes = new RijndaelManaged();
			aes.BlockSize = 128;
			aes.Mode = mode;
			aes.Padding = padding;
			aes.FeedbackSize = feedbackSize;
			return aes;
		}

		public int InputBlockSize { get { return inner.InputBlockSize; } }
		public int OutputBlockSize { get { return inner.OutputBlockSize; } }
		public bool CanTransformMultipleBlocks { get { return inner.CanTransformMultipleBlocks; } }
		public bool CanReuseTransform { get { return inner.CanReuseTransform; } }

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
			return inner.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
			return inner.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	/// <summary>
	/// AES in counter mode: each 16-byte block is XORed with the AES encryption of a counter that starts at zero and
	/// counts up (big-endian); encrypting and decrypting are the same.
	/// </summary>
	internal sealed class AAO : ICryptoTransform
	{
		private readonly ICryptoTransform block;
		private readonly byte[] counter = new byte[16];
		private readonly byte[] stream = new byte[16];
		private int used = 16;

		public AAO(byte[] key, bool encrypt) {
			SymmetricAlgorithm aes = new RijndaelManaged();
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			block = aes.CreateEncryptor(key, new byte[16]);
		}

		public int InputBlockSize { get { return 16; } }
		public int OutputBlockSize { get { return 16; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return false; } }

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
			for (int i = 0; i < inputCount; i++) {
				if (used == 16) {
					block.TransformBlock(counter, 0, 16, stream, 0);
					for (int c = 15; c >= 0 && ++counter[c] == 0; c--) {
					}
					used = 0;
				}
				outputBuffer[outputOffset + i] = (byte)(inputBuffer[inputOffset + i] ^ stream[used++]);
			}
			return inputCount;
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
			byte[] output = new byte[inputCount];
			TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
			return output;
		}

		public void Dispose() {
			block.Dispose();
		}
	}
}
