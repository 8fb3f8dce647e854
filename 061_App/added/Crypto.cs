using System;
using System.Security.Cryptography;

namespace App.Cryptography {
	/// <summary>
	/// The base of a block transform: the IV, block size and mode it was made with; ProcessBlock transforms the
	/// current block (cyu) in place.
	/// </summary>
	internal abstract class SymmetricBlockBase {
		protected internal byte[] cyu;
		protected internal CipherMode cyw;
		protected internal bool cyq;
		protected internal bool f;

		protected SymmetricBlockBase(byte[] iv, int blockSize, int keySize, CipherMode mode, PaddingMode padding, int feedbackSize) {
			cyu = new byte[blockSize];
			cyw = mode;
		}

		protected abstract void ProcessBlock();
	}

	/// <summary>
	/// The HMAC-SHA256 of a message with a key (D): the Shared Key signature of the Table service's requests.
	/// </summary>
	internal static class SharedKeySigner {
		internal static byte[] D(byte[] message, byte[] key) {
			using (HMACSHA256 hmac = new HMACSHA256(key)) {
				return hmac.ComputeHash(message);
			}
		}
	}

	/// <summary>
	/// Random bytes for keys and IVs (Z: count bytes).
	/// </summary>
	internal static class RandomBytes {
		internal static byte[] Z(int count) {
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>
	/// The AES transforms of AesCipher: the framework's AES with the key, IV, mode, padding and feedback size given
	/// (AesEncryptTransform encrypts, AesDecryptTransform decrypts).
	/// </summary>
	internal sealed class AesEncryptTransform : AesTransform {
		public AesEncryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, true) {
		}
	}

	internal sealed class AesDecryptTransform : AesTransform {
		public AesDecryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, false) {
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
	/// The key-only transform of AesCipher's mode 7: that mode is not built here, so making one refuses.
	/// </summary>
	internal sealed class KeyWrapTransform : ICryptoTransform {
		public KeyWrapTransform(byte[] key, bool encrypt) {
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

	/// <summary>The Twofish block cipher: the engine's (n expands the key, g encrypts a block, C decrypts one).</summary>
	internal static class BlockCipherCore {
		internal static void n(byte[] key, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.ExpandKey(key, subKeys, sBoxes); }
		internal static void g(byte[] block, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.EncryptBlock(block, subKeys, sBoxes); }
		internal static void C(byte[] block, uint[] subKeys, uint[] sBoxes) { EvdeFen.Security.TwofishCipher.DecryptBlock(block, subKeys, sBoxes); }
	}
}
