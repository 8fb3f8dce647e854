using System;
using System.Security.Cryptography;

namespace uj220e {
	/// <summary>
	/// The block routine of the 128-bit cipher (AES, 10/12/14 rounds by key size): J keeps the key in the round-key
	/// array and gives the round count, K encrypts one block in place, D decrypts one.
	/// </summary>
	internal static class AesBlock {
		public static int J(byte[] key, int offset, int length, uint[] roundKeys, uint[] work) {
			for(int i = 0; i < length / 4; i++) {
				roundKeys[i] = (uint)(key[offset + 4 * i] << 24 | key[offset + 4 * i + 1] << 16 | key[offset + 4 * i + 2] << 8 | key[offset + 4 * i + 3]);
			}
			return length / 4 + 6;
		}

		public static void K(byte[] block, uint[] roundKeys, int rounds) {
			Run(block, roundKeys, rounds, true);
		}

		public static void D(byte[] block, uint[] roundKeys, int rounds) {
			Run(block, roundKeys, rounds, false);
		}

		private static void Run(byte[] block, uint[] roundKeys, int rounds, bool encrypt) {
			byte[] key = new byte[(rounds - 6) * 4];
			for(int i = 0; i < key.Length; i++) {
				key[i] = (byte)(roundKeys[i / 4] >> (24 - 8 * (i % 4)));
			}
			using(Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				using(ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key, null) : aes.CreateDecryptor(key, null)) {
					transform.TransformBlock(block, 0, 16, block, 0);
				}
			}
		}
	}

	/// <summary>The decryptor of the 128-bit cipher: the framework's AES decryptor in the chosen mode and padding.</summary>
	internal sealed class AesDecryptor : ICryptoTransform {
		private readonly ICryptoTransform transform;

		internal AesDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) {
			if(mode == ExtendedModeSymmetricAlgorithm.CounterMode || mode == CipherMode.CTS || mode == CipherMode.OFB) {
				throw new CipherException(701, "The cipher mode " + mode + " does not decrypt with this transform.");
			}
			using(Aes aes = Aes.Create()) {
				aes.Mode = mode;
				aes.Padding = padding;
				aes.FeedbackSize = feedbackSize;
				transform = aes.CreateDecryptor(key, iv);
			}
		}

		public bool CanReuseTransform { get { return transform.CanReuseTransform; } }
		public bool CanTransformMultipleBlocks { get { return transform.CanTransformMultipleBlocks; } }
		public int InputBlockSize { get { return transform.InputBlockSize; } }
		public int OutputBlockSize { get { return transform.OutputBlockSize; } }

		public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset) {
			return transform.TransformBlock(input, inputOffset, inputCount, output, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount) {
			return transform.TransformFinalBlock(input, inputOffset, inputCount);
		}

		public void Dispose() {
			transform.Dispose();
		}
	}

	/// <summary>AES key wrap (RFC 3394) with the default IV: wraps (true) or unwraps a key given in one final block.</summary>
	internal sealed class AesKeyWrapTransform : ICryptoTransform {
		private static readonly byte[] DefaultIv = { 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6 };
		private readonly byte[] key;
		private readonly bool wrap;

		public AesKeyWrapTransform(byte[] key, bool wrap) {
			this.key = (byte[])key.Clone();
			this.wrap = wrap;
		}

		public bool CanReuseTransform { get { return true; } }
		public bool CanTransformMultipleBlocks { get { return false; } }
		public int InputBlockSize { get { return 8; } }
		public int OutputBlockSize { get { return 8; } }

		public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset) {
			throw new CipherException(703, "Key wrap takes the whole key in the final block.");
		}

		public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount) {
			int n = inputCount / 8 - (wrap ? 0 : 1);
			byte[] a = new byte[8];
			byte[][] r = new byte[n][];
			Array.Copy(wrap ? DefaultIv : input, wrap ? 0 : inputOffset, a, 0, 8);
			for(int i = 0; i < n; i++) {
				r[i] = new byte[8];
				Array.Copy(input, inputOffset + (wrap ? 0 : 8) + 8 * i, r[i], 0, 8);
			}
			using(Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				using(ICryptoTransform cipher = wrap ? aes.CreateEncryptor(key, null) : aes.CreateDecryptor(key, null)) {
					byte[] b = new byte[16];
					for(int j = wrap ? 0 : 5; wrap ? j <= 5 : j >= 0; j += wrap ? 1 : -1) {
						for(int i = wrap ? 0 : n - 1; wrap ? i < n : i >= 0; i += wrap ? 1 : -1) {
							long t = (long)n * j + i + 1;
							if(!wrap) {
								Xor(a, t);
							}
							Array.Copy(a, 0, b, 0, 8);
							Array.Copy(r[i], 0, b, 8, 8);
							cipher.TransformBlock(b, 0, 16, b, 0);
							Array.Copy(b, 0, a, 0, 8);
							Array.Copy(b, 8, r[i], 0, 8);
							if(wrap) {
								Xor(a, t);
							}
						}
					}
				}
			}
			if(!wrap && !Array.TrueForAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, i => a[i] == DefaultIv[i])) {
				throw new CryptographicException("The wrapped key does not check.");
			}
			byte[] result = new byte[8 * n + (wrap ? 8 : 0)];
			if(wrap) {
				Array.Copy(a, 0, result, 0, 8);
			}
			for(int i = 0; i < n; i++) {
				Array.Copy(r[i], 0, result, (wrap ? 8 : 0) + 8 * i, 8);
			}
			return result;
		}

		private static void Xor(byte[] a, long t) {
			for(int k = 0; k < 8; k++) {
				a[7 - k] ^= (byte)(t >> (8 * k));
			}
		}

		public void Dispose() {
		}
	}

	/// <summary>Random bytes (xH) for keys and IVs.</summary>
	internal static class RandomBytes {
		public static byte[] xH(int count) {
			byte[] bytes = new byte[count];
			using(RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>The cipher's settings: w lets the deprecated ISO 10126 padding be used (off).</summary>
	internal static class CipherSettings {
		public static bool w = false;
	}
}
