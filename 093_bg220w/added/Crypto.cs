namespace bg220w {
	using System.Security.Cryptography;

	/// <summary>
	/// Random bytes for keys and IVs (gI: count bytes).
	/// </summary>
	internal static class qqB {
		internal static byte[] gI(int count) {
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>
	/// The transforms of the AES cipher qWs: the framework's AES with the key, IV, mode, padding and feedback size
	/// given (qWB encrypts, qWY decrypts).
	/// </summary>
	internal sealed class qWB : AesTransform {
		public qWB(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, true) {
		}
	}

	internal sealed class qWY : AesTransform {
		public qWY(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, false) {
		}
	}

	internal abstract class AesTransform : ICryptoTransform {
		private readonly ICryptoTransform inner;

		protected AesTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize, bool encrypt) {
			using (AesManaged aes = new AesManaged()) {
				aes.Mode = mode;
				aes.Padding = padding;
				aes.FeedbackSize = feedbackSize;
				inner = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv);
			}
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
	/// The key-only transform of qWs's cipher mode 7: that mode is not built here, so making one refuses.
	/// </summary>
	internal sealed class qqq : ICryptoTransform {
		public qqq(byte[] key, bool encrypt) {
			throw new CryptographicException("The AES cipher mode 7 is not supported.");
		}

		public int InputBlockSize { get { return 16; } }
		public int OutputBlockSize { get { return 16; } }
		public bool CanTransformMultipleBlocks { get { return false; } }
		public bool CanReuseTransform { get { return false; } }
		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) { return 0; }
		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) { return new byte[0]; }
		public void Dispose() { }
	}
}
