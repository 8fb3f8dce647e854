// The AES transforms KKQ makes (KKI encrypts, KKP decrypts), on the framework's AES in the mode, padding and feedback
// size given; KKz, the transform of cipher mode 7, which the framework does not have.
using System;
using System.Security.Cryptography;

namespace bs220P {
	/// <summary>An AES transform over the framework's AES (the base of KKI and KKP).</summary>
	internal abstract class KKh : ICryptoTransform {
		private readonly ICryptoTransform transform;

		protected KKh(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize, bool encrypt) {
			using (Aes aes = Aes.Create()) {
				aes.Mode = mode;
				aes.Padding = padding;
				aes.FeedbackSize = feedbackSize;
				transform = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv);
			}
		}

		public bool CanReuseTransform { get { return transform.CanReuseTransform; } }
		public bool CanTransformMultipleBlocks { get { return transform.CanTransformMultipleBlocks; } }
		public int InputBlockSize { get { return transform.InputBlockSize; } }
		public int OutputBlockSize { get { return transform.OutputBlockSize; } }

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
			return transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
			return transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
		}

		public void Dispose() { transform.Dispose(); }
	}

	internal partial class KKI : KKh {
		public KKI(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, true) { }
	}

	internal partial class KKP : KKh {
		public KKP(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, false) { }
	}

	/// <summary>The transform of cipher mode 7: the framework has no such mode, so it refuses.</summary>
	internal partial class KKz : ICryptoTransform {
		public KKz(byte[] key, bool encrypt) {
			throw new CryptographicException("The cipher mode 7 is not available.");
		}

		public bool CanReuseTransform { get { return false; } }
		public bool CanTransformMultipleBlocks { get { return false; } }
		public int InputBlockSize { get { return 16; } }
		public int OutputBlockSize { get { return 16; } }
		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) { throw new CryptographicException("The cipher mode 7 is not available."); }
		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) { throw new CryptographicException("The cipher mode 7 is not available."); }
		public void Dispose() { }
	}
}
