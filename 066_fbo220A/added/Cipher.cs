/*
 * Encrypts and decrypts with AES in ECB, CBC, PCBC, OFB and CFB modes, byte-wise 8-bit feedback
 * variants included, using an AES ECB transform without padding as the raw block function.
 * workBuffer is the chaining or feedback register, and index is the position within the current
 * 16-byte keystream block; both carry over between calls, so data split across calls continues one
 * stream. TransformFinalBlock adds or strips padding around TransformData, and CTS mode runs CBC
 * over buffered plus final data.
 */
namespace fbo220A {
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// The block steps of ManagedCipherTransform over the AES block function (the 128-bit block cipher of
	/// ManagedBlockCipher): ECB, CBC, PCBC, OFB and CFB (full block or 8-bit), the raw block function, and the final
	/// block padded (encrypting) or unpadded; CTS takes whole blocks only.
	/// </summary>
	internal abstract class AesCipherTransform : ManagedCipherTransform {
		private readonly bool encrypting;
		private readonly ICryptoTransform blockEncryptor;
		private readonly ICryptoTransform blockDecryptor;
		/// <summary>
		/// Holds the last encrypted register in CFB, which is reused for 16 bytes before the next
		/// block function call.
		/// </summary>
		private byte[] keyStream = new byte[16];

		protected AesCipherTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize, bool encrypting)
			: base(key, 16, 16, mode, padding, feedbackSize) {
			this.encrypting = encrypting;
			// The IV seeds the feedback register; only as many bytes as both arrays hold are
			// copied, and a null IV leaves the register as it was.
			if (iv != null) {
				Array.Copy(iv, workBuffer, Math.Min(iv.Length, workBuffer.Length));
			}
			// A single-block ECB transform with no padding is the raw AES function that every mode
			// below builds on.
			using (Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				blockEncryptor = aes.CreateEncryptor(key, null);
				blockDecryptor = aes.CreateDecryptor(key, null);
			}
			canTransformMultipleBlocks = true;
		}

		/// <summary>
		/// Returns a fresh array, so callers can copy the result over workBuffer even when
		/// workBuffer was the input.
		/// </summary>
		private byte[] Encrypt(byte[] block) {
			byte[] output = new byte[16];
			blockEncryptor.TransformBlock(block, 0, 16, output, 0);
			return output;
		}

		protected override void TransformEcb(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			ICryptoTransform transform = encrypting ? blockEncryptor : blockDecryptor;
			for (int i = 0; i < count; i += 16) {
				transform.TransformBlock(input, offset + i, 16, output, outputOffset + i);
			}
		}

		protected override void TransformRaw(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			TransformEcb(input, offset, count, output, outputOffset);
		}

		protected override void TransformCbc(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Chain(input, offset, count, output, outputOffset, false);
		}

		protected override void TransformPcbc(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Chain(input, offset, count, output, outputOffset, true);
		}

		/// <summary>CBC (the register takes the ciphertext) or PCBC (plaintext xor ciphertext).</summary>
		private void Chain(byte[] input, int offset, int count, byte[] output, int outputOffset, bool propagating) {
			// Copying the input block first keeps the ciphertext for the register even if output
			// and input share an array.
			byte[] block = new byte[16];
			for (int i = 0; i < count; i += 16) {
				Array.Copy(input, offset + i, block, 0, 16);
				if (encrypting) {
					for (int j = 0; j < 16; j++) {
						block[j] ^= workBuffer[j];
					}
					blockEncryptor.TransformBlock(block, 0, 16, output, outputOffset + i);
					for (int j = 0; j < 16; j++) {
						// CBC keeps the ciphertext as the next register; PCBC keeps plaintext xor
						// ciphertext.
						workBuffer[j] = propagating ? (byte)(input[offset + i + j] ^ output[outputOffset + i + j]) : output[outputOffset + i + j];
					}
				} else {
					blockDecryptor.TransformBlock(block, 0, 16, output, outputOffset + i);
					for (int j = 0; j < 16; j++) {
						output[outputOffset + i + j] ^= workBuffer[j];
						// The register takes the saved ciphertext block, or for PCBC that block
						// xor the recovered plaintext.
						workBuffer[j] = propagating ? (byte)(block[j] ^ output[outputOffset + i + j]) : block[j];
					}
				}
			}
		}

		protected override void TransformOfb(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				// At each block boundary the register is replaced by its own encryption, which is
				// both the next 16 keystream bytes and the next register.
				if (index == 0) {
					Array.Copy(Encrypt(workBuffer), workBuffer, 16);
				}
				output[outputOffset + i] = (byte)(input[offset + i] ^ workBuffer[index]);
				index = (index + 1) % 16;
			}
		}

		protected override void TransformOfb8(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				// Each byte costs a full block encryption; only its first byte is used, and it is
				// shifted into the register's end.
				byte key = Encrypt(workBuffer)[0];
				Array.Copy(workBuffer, 1, workBuffer, 0, 15);
				workBuffer[15] = key;
				output[outputOffset + i] = (byte)(input[offset + i] ^ key);
			}
		}

		protected override void TransformCfb(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				if (index == 0) {
					keyStream = Encrypt(workBuffer);
				}
				// The feedback byte is always the ciphertext: the result when encrypting, the
				// input when decrypting.
				byte cipher = encrypting ? (byte)(input[offset + i] ^ keyStream[index]) : input[offset + i];
				output[outputOffset + i] = (byte)(input[offset + i] ^ keyStream[index]);
				// Ciphertext bytes fill the register in place, so after 16 bytes it holds the
				// whole ciphertext block for the next encryption.
				workBuffer[index] = cipher;
				index = (index + 1) % 16;
			}
		}

		protected override void TransformCfb8(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				byte key = Encrypt(workBuffer)[0];
				byte cipher = encrypting ? (byte)(input[offset + i] ^ key) : input[offset + i];
				output[outputOffset + i] = (byte)(input[offset + i] ^ key);
				Array.Copy(workBuffer, 1, workBuffer, 0, 15);
				workBuffer[15] = cipher;
			}
		}

		protected override byte[] TransformData(byte[] input, int offset, int count) {
			byte[] output = new byte[count];
			TransformBlocks(input, offset, count, output, 0);
			return output;
		}

		public override byte[] TransformFinalBlock(byte[] input, int offset, int count) {
			if (mode == CipherMode.CTS) {
				// Bytes already buffered are joined to the final input, and pos is reset so the
				// transform can start a new message.
				byte[] all = new byte[pos + count];
				Array.Copy(ctsBuffer, 0, all, 0, pos);
				Array.Copy(input, offset, all, pos, count);
				pos = 0;
				if (all.Length % 16 != 0) {
					throw new CryptographicException("Ciphertext stealing of a partial block is not supported.");
				}
				byte[] result = new byte[all.Length];
				TransformCbc(all, 0, all.Length, result, 0);
				return result;
			}
			bool stream = mode == CipherMode.CFB || mode == CipherMode.OFB;
			// CFB and OFB without padding work per byte, so any length passes; every other case
			// works in 16-byte units.
			int unit = stream && padding == PaddingMode.None ? 1 : 16;
			if (encrypting) {
				// With PKCS7, 5 bytes give pad 11, making 16 bytes that end in eleven 11s; 16
				// bytes give pad 16, a whole extra block. Zeros adds nothing when the length is
				// already a multiple.
				int pad = padding == PaddingMode.None || padding == PaddingMode.Zeros && count % unit == 0 ? 0 : unit - count % unit;
				byte[] padded = new byte[count + pad];
				Array.Copy(input, offset, padded, 0, count);
				for (int i = count; i < padded.Length; i++) {
					// ANSIX923 writes the pad count only in the last byte, with zeros before it.
					padded[i] = padding == PaddingMode.PKCS7 || padding == PaddingMode.ANSIX923 && i == padded.Length - 1 ? (byte)pad : (byte)0;
				}
				if (padded.Length % unit != 0) {
					throw new CryptographicException("The data is not a whole number of blocks.");
				}
				return TransformData(padded, 0, padded.Length);
			}
			if (count % unit != 0) {
				throw new CryptographicException("The data is not a whole number of blocks.");
			}
			byte[] plain = TransformData(input, offset, count);
			int strip = 0;
			if (count > 0 && (padding == PaddingMode.PKCS7 || padding == PaddingMode.ANSIX923 || padding == PaddingMode.ISO10126)) {
				// The last decrypted byte is the pad count; a count of 11 in a 16-byte block keeps
				// the first 5 bytes.
				strip = plain[count - 1];
				if (strip < 1 || strip > unit) {
					throw new CryptographicException("Padding is invalid.");
				}
			}
			byte[] unpadded = new byte[count - strip];
			Array.Copy(plain, unpadded, unpadded.Length);
			return unpadded;
		}
	}

	internal class CipherEncryptor : AesCipherTransform {
		public CipherEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, true) {
		}
	}

	internal class CipherDecryptor : AesCipherTransform {
		public CipherDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(key, iv, mode, padding, feedbackSize, false) {
		}
	}

	/// <summary>The transform of ManagedBlockCipher's CBC-CTS value: CBC with a zero IV over whole blocks.</summary>
	internal class StreamCipherTransform : AesCipherTransform {
		public StreamCipherTransform(byte[] key, bool encrypting) : base(key, null, CipherMode.CTS, PaddingMode.None, 128, encrypting) {
		}
	}
}
