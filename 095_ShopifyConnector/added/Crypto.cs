using System;
using System.Security.Cryptography;

namespace ShopifyConnector {
	/// <summary>Random bytes for keys and IVs (lI: count bytes).</summary>
	internal static class xWo {
		public static byte[] lI(int count) {
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>
	/// The AES transforms of AesCipher: the framework's AES with the key, IV, mode, padding and feedback size given
	/// (xho encrypts, xhv decrypts).
	/// </summary>
	internal sealed class xho : AesTransform {
		public xho(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, true) {
		}
	}

	internal sealed class xhv : AesTransform {
		public xhv(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, false) {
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

	/// <summary>The key-only transform of AesCipher's mode 7: that mode is not built here, so making one refuses.</summary>
	internal sealed class xhJ : ICryptoTransform {
		public xhJ(byte[] key, bool encrypt) {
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

	/// <summary>Writes a number into a block of bytes and reads it back (Write, Read).</summary>
	internal abstract class BlockAccessor {
		public abstract void Write(long value, byte[] buffer, int offset, int count);
		public abstract long Read(byte[] buffer, int offset, int count);
	}

	/// <summary>A number as count bytes: Raw with the most significant byte first, Alt with the least significant first.</summary>
	internal static class BlockIo {
		public static void WriteRaw(long value, byte[] buffer, int offset, int count) {
			for (int i = count - 1; i >= 0; i--) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long ReadRaw(byte[] buffer, int offset, int count) {
			long value = 0;
			for (int i = 0; i < count; i++) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}

		public static void WriteAlt(long value, byte[] buffer, int offset, int count) {
			for (int i = 0; i < count; i++) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long ReadAlt(byte[] buffer, int offset, int count) {
			long value = 0;
			for (int i = count - 1; i >= 0; i--) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}
	}
}
