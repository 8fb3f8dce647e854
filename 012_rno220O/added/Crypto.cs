using System;
using System.Security.Cryptography;

namespace rno220O {
	/// <summary>
	/// Random bytes from the system's cryptographic generator.
	/// </summary>
	internal class RandomBytes {
		public static byte[] m(int count) {
			byte[] bytes = new byte[count];
			using(RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>
	/// The mode routines of BlockCipherTransform over the AES block function: ECB, CBC, OFB and CFB (full block or 8-bit), counter
	/// mode, and ciphertext stealing of whole blocks; the final block is padded (encrypting) or unpadded.
	/// </summary>
	internal abstract class AesModeTransform : BlockCipherTransform {
		private readonly bool encrypting;
		private readonly ICryptoTransform blockEncryptor;
		private readonly ICryptoTransform blockDecryptor;

		protected AesModeTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize, bool encrypting)
			: base(key, 16, 16, mode, padding, feedbackSize) {
			this.encrypting = encrypting;
			if(iv != null) {
				Array.Copy(iv, b, Math.Min(iv.Length, b.Length));
			}
			using(Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				blockEncryptor = aes.CreateEncryptor(key, null);
				blockDecryptor = aes.CreateDecryptor(key, null);
			}
			V = true;
		}

		private byte[] Encrypt(byte[] block) {
			byte[] output = new byte[16];
			blockEncryptor.TransformBlock(block, 0, 16, output, 0);
			return output;
		}

		protected override void K(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			ICryptoTransform transform = encrypting ? blockEncryptor : blockDecryptor;
			for(int i = 0; i < count; i += 16) {
				transform.TransformBlock(input, offset + i, 16, output, outputOffset + i);
			}
		}

		protected override void X(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			byte[] block = new byte[16];
			for(int i = 0; i < count; i += 16) {
				if(encrypting) {
					for(int j = 0; j < 16; j++) {
						block[j] = (byte)(input[offset + i + j] ^ b[j]);
					}
					blockEncryptor.TransformBlock(block, 0, 16, output, outputOffset + i);
					Array.Copy(output, outputOffset + i, b, 0, 16);
				} else {
					Array.Copy(input, offset + i, block, 0, 16);
					blockDecryptor.TransformBlock(block, 0, 16, output, outputOffset + i);
					for(int j = 0; j < 16; j++) {
						output[outputOffset + i + j] ^= b[j];
					}
					Array.Copy(block, b, 16);
				}
			}
		}

		protected override void s(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for(int i = 0; i < count; i++) {
				if(N == 0) {
					Array.Copy(Encrypt(b), b, 16);
				}
				output[outputOffset + i] = (byte)(input[offset + i] ^ b[N]);
				N = (N + 1) % 16;
			}
		}

		protected override void t(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for(int i = 0; i < count; i++) {
				byte key = Encrypt(b)[0];
				Array.Copy(b, 1, b, 0, 15);
				b[15] = key;
				output[outputOffset + i] = (byte)(input[offset + i] ^ key);
			}
		}

		protected override void W(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			byte[] stream = null;
			for(int i = 0; i < count; i++) {
				if(N == 0 || stream == null) {
					stream = Encrypt(b);
				}
				byte cipher = encrypting ? (byte)(input[offset + i] ^ stream[N]) : input[offset + i];
				output[outputOffset + i] = (byte)(input[offset + i] ^ stream[N]);
				b[N] = cipher;
				N = (N + 1) % 16;
			}
		}

		protected override void e(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for(int i = 0; i < count; i++) {
				byte key = Encrypt(b)[0];
				byte cipher = encrypting ? (byte)(input[offset + i] ^ key) : input[offset + i];
				output[outputOffset + i] = (byte)(input[offset + i] ^ key);
				Array.Copy(b, 1, b, 0, 15);
				b[15] = cipher;
			}
		}

		protected override void g(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			H(input, offset, count, output, outputOffset);
		}

		protected override void z(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for(int i = 0; i < count; i++) {
				if(N == 0) {
					cvc = Encrypt(b);
					m(b);
				}
				output[outputOffset + i] = (byte)(input[offset + i] ^ cvc[N]);
				N = (N + 1) % 16;
			}
		}

		/// <summary>
		/// The last bytes of ciphertext stealing: the held-back blocks go through CBC (whole blocks only).
		/// </summary>
		protected override byte[] Mt(byte[] input, int offset, int count) {
			byte[] all = new byte[cvd + count];
			Array.Copy(cvc, 0, all, 0, cvd);
			Array.Copy(input, offset, all, cvd, count);
			if(all.Length % 16 != 0) {
				throw new CryptographicException("Ciphertext stealing of a partial block is not supported.");
			}
			byte[] output = new byte[all.Length];
			X(all, 0, all.Length, output, 0);
			cvd = 0;
			return output;
		}

		public override byte[] TransformFinalBlock(byte[] input, int offset, int count) {
			if(cuz == CipherMode.CTS) {
				return Mt(input, offset, count);
			}
			// The padding unit is the block (as the framework's ciphers pad); unpadded CFB, OFB and counter mode take
			// any length.
			bool stream = cuz == CipherMode.CFB || cuz == CipherMode.OFB || cuz == ExtendedModeSymmetricAlgorithm.CounterMode;
			int unit = stream && cva == PaddingMode.None ? 1 : 16;
			if(encrypting) {
				int pad = cva == PaddingMode.None || cva == PaddingMode.Zeros && count % unit == 0 ? 0 : unit - count % unit;
				byte[] padded = new byte[count + pad];
				Array.Copy(input, offset, padded, 0, count);
				for(int i = count; i < padded.Length; i++) {
					padded[i] = cva == PaddingMode.PKCS7 ? (byte)pad : cva == PaddingMode.ANSIX923 && i == padded.Length - 1 ? (byte)pad : (byte)0;
				}
				if(padded.Length % unit != 0) {
					throw new CryptographicException("The data is not a whole number of blocks.");
				}
				byte[] output = new byte[padded.Length];
				H(padded, 0, padded.Length, output, 0);
				return output;
			}
			if(count % unit != 0) {
				throw new CryptographicException("The data is not a whole number of blocks.");
			}
			byte[] plain = new byte[count];
			H(input, offset, count, plain, 0);
			int strip = 0;
			if(count > 0 && (cva == PaddingMode.PKCS7 || cva == PaddingMode.ANSIX923 || cva == PaddingMode.ISO10126)) {
				strip = plain[count - 1];
				if(strip < 1 || strip > unit) {
					throw new CryptographicException("Padding is invalid.");
				}
			}
			byte[] result = new byte[count - strip];
			Array.Copy(plain, result, result.Length);
			return result;
		}
	}

	internal class AesEncryptTransform : AesModeTransform {
		public AesEncryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, true) {
		}
	}

	internal class AesDecryptTransform : AesModeTransform {
		public AesDecryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, false) {
		}
	}

	/// <summary>
	/// AES key wrap (RFC 3394, default IV A6A6A6A6A6A6A6A6): wraps or unwraps the whole input in the final block.
	/// </summary>
	internal class AesKeyWrapTransform : ICryptoTransform {
		private readonly byte[] key;
		private readonly bool wrapping;

		public AesKeyWrapTransform(byte[] key, bool wrapping) {
			this.key = (byte[])key.Clone();
			this.wrapping = wrapping;
		}

		public bool CanReuseTransform { get { return true; } }
		public bool CanTransformMultipleBlocks { get { return false; } }
		public int InputBlockSize { get { return 8; } }
		public int OutputBlockSize { get { return 8; } }

		public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			throw new CryptographicException("Key wrap transforms the whole key in TransformFinalBlock.");
		}

		public byte[] TransformFinalBlock(byte[] input, int offset, int count) {
			if(count % 8 != 0 || count < (wrapping ? 16 : 24)) {
				throw new CryptographicException("The key to wrap or unwrap has an invalid length.");
			}
			using(Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				using(ICryptoTransform transform = wrapping ? aes.CreateEncryptor(key, null) : aes.CreateDecryptor(key, null)) {
					int n = wrapping ? count / 8 : count / 8 - 1;
					byte[] a = new byte[8];
					byte[] r = new byte[n * 8];
					if(wrapping) {
						for(int i = 0; i < 8; i++) { a[i] = 0xA6; }
						Array.Copy(input, offset, r, 0, count);
					} else {
						Array.Copy(input, offset, a, 0, 8);
						Array.Copy(input, offset + 8, r, 0, n * 8);
					}
					byte[] block = new byte[16];
					byte[] result = new byte[16];
					for(int j = 0; j < 6; j++) {
						for(int k = 0; k < n; k++) {
							int i = wrapping ? k : n - 1 - k;
							long t = (long)n * (wrapping ? j : 5 - j) + i + 1;
							if(!wrapping) {
								Xor(a, t);
							}
							Array.Copy(a, block, 8);
							Array.Copy(r, i * 8, block, 8, 8);
							transform.TransformBlock(block, 0, 16, result, 0);
							Array.Copy(result, a, 8);
							Array.Copy(result, 8, r, i * 8, 8);
							if(wrapping) {
								Xor(a, t);
							}
						}
					}
					if(wrapping) {
						byte[] wrapped = new byte[8 + r.Length];
						Array.Copy(a, wrapped, 8);
						Array.Copy(r, 0, wrapped, 8, r.Length);
						return wrapped;
					}
					for(int i = 0; i < 8; i++) {
						if(a[i] != 0xA6) {
							throw new CryptographicException("The wrapped key failed its integrity check.");
						}
					}
					return r;
				}
			}
		}

		private static void Xor(byte[] a, long t) {
			for(int i = 7; i >= 0 && t != 0; i--, t >>= 8) {
				a[i] ^= (byte)t;
			}
		}

		public void Dispose() {
		}
	}
}
