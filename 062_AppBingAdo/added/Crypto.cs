namespace App.BingAdo {
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// The AES transforms of AesCipher, on the AES block function of System.Security.Cryptography: ECB, CBC, OFB and CFB
	/// (whole blocks, or 8-bit feedback), counter mode, CBC with ciphertext stealing (CTS: the last two blocks swapped)
	/// and, in direct mode, each block on its own; the final block is padded (PKCS7, zeros, ANSI X9.23, ISO 10126) when
	/// encrypting and the padding taken off when decrypting.
	/// </summary>
	internal abstract class AesTransform : CipherTransformBase {
		private readonly bool encrypting;
		private readonly ICryptoTransform block;

		protected AesTransform(byte[] keyBytes, byte[] ivBytes, CipherMode cipherMode, PaddingMode paddingMode, int feedback, bool encrypt)
			: base(keyBytes, 16, 16, cipherMode, paddingMode, feedback) {
			encrypting = encrypt;
			if (ivBytes != null) {
				Array.Copy(ivBytes, iv, Math.Min(ivBytes.Length, iv.Length));
			}
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			encryptBlock = aes.CreateEncryptor(keyBytes, null);
			block = encrypt ? encryptBlock : aes.CreateDecryptor(keyBytes, null);
		}

		/// <summary>The forward block function (the feedback and counter modes encrypt in both directions).</summary>
		private readonly ICryptoTransform encryptBlock;

		/// <summary>The key stream of the current block (OFB, CFB, counter mode).</summary>
		private byte[] keyStream = new byte[16];

		private byte[] Encrypt(byte[] data, int offset) {
			byte[] output = new byte[16];
			encryptBlock.TransformBlock(data, offset, 16, output, 0);
			return output;
		}

		private void Block(byte[] input, int inputOffset, byte[] output, int outputOffset) {
			block.TransformBlock(input, inputOffset, 16, output, outputOffset);
		}

		protected override void ProcessEcb(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i += 16) {
				Block(input, inputOffset + i, output, outputOffset + i);
			}
		}

		protected override void ProcessSingle(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			ProcessEcb(input, inputOffset, count / 16 * 16, output, outputOffset);
		}

		protected override void ProcessCbc(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			byte[] chunk = new byte[16];
			for (int i = 0; i < count; i += 16) {
				if (encrypting) {
					for (int j = 0; j < 16; j++) {
						chunk[j] = (byte)(input[inputOffset + i + j] ^ iv[j]);
					}
					Block(chunk, 0, output, outputOffset + i);
					Array.Copy(output, outputOffset + i, iv, 0, 16);
				} else {
					byte[] cipher = new byte[16];
					Array.Copy(input, inputOffset + i, cipher, 0, 16);
					Block(cipher, 0, chunk, 0);
					for (int j = 0; j < 16; j++) {
						output[outputOffset + i + j] = (byte)(chunk[j] ^ iv[j]);
					}
					Array.Copy(cipher, iv, 16);
				}
			}
		}

		protected override void ProcessOfb(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				if (pendingCount == 0) {
					iv = Encrypt(iv, 0);
				}
				output[outputOffset + i] = (byte)(input[inputOffset + i] ^ iv[pendingCount]);
				pendingCount = (pendingCount + 1) % 16;
			}
		}

		protected override void ProcessOfb8(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				byte stream = Encrypt(iv, 0)[0];
				output[outputOffset + i] = (byte)(input[inputOffset + i] ^ stream);
				Array.Copy(iv, 1, iv, 0, 15);
				iv[15] = stream;
			}
		}

		protected override void ProcessCfb(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				if (pendingCount == 0) {
					keyStream = Encrypt(iv, 0);
				}
				byte cipher = encrypting ? (byte)(input[inputOffset + i] ^ keyStream[pendingCount]) : input[inputOffset + i];
				output[outputOffset + i] = (byte)(input[inputOffset + i] ^ keyStream[pendingCount]);
				iv[pendingCount] = cipher;
				pendingCount = (pendingCount + 1) % 16;
			}
		}

		protected override void ProcessCfb8(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				byte stream = Encrypt(iv, 0)[0];
				byte cipher = encrypting ? (byte)(input[inputOffset + i] ^ stream) : input[inputOffset + i];
				output[outputOffset + i] = (byte)(input[inputOffset + i] ^ stream);
				Array.Copy(iv, 1, iv, 0, 15);
				iv[15] = cipher;
			}
		}

		protected override void ProcessStream(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			for (int i = 0; i < count; i++) {
				if (pendingCount == 0) {
					keyStream = Encrypt(iv, 0);
					IncrementCounter(iv);
				}
				output[outputOffset + i] = (byte)(input[inputOffset + i] ^ keyStream[pendingCount]);
				pendingCount = (pendingCount + 1) % 16;
			}
		}

		public override byte[] TransformFinalBlock(byte[] input, int inputOffset, int count) {
			return FinishTransform(input, inputOffset, count);
		}

		protected override byte[] FinishTransform(byte[] input, int inputOffset, int count) {
			if (directMode) {
				byte[] direct = new byte[count / 16 * 16];
				ProcessSingle(input, inputOffset, direct.Length, direct, 0);
				return direct;
			}
			if (mode == CipherMode.CTS) {
				return FinishStealing(input, inputOffset, count);
			}
			if (mode == CipherMode.OFB || mode == CipherMode.CFB || (mode == CipherModes.Counter && padding == PaddingMode.None)) {
				byte[] streamed = new byte[count];
				ProcessBlocks(input, inputOffset, count, streamed, 0);
				return streamed;
			}
			if (encrypting) {
				byte[] padded = Pad(input, inputOffset, count);
				byte[] cipher = new byte[padded.Length];
				ProcessBlocks(padded, 0, padded.Length, cipher, 0);
				return cipher;
			}
			if (count % 16 != 0) {
				throw new CryptographicException("The data to decrypt is not a whole number of blocks.");
			}
			byte[] plain = new byte[count];
			ProcessBlocks(input, inputOffset, count, plain, 0);
			return Unpad(plain);
		}

		private byte[] Pad(byte[] input, int offset, int count) {
			int fill = 16 - count % 16;
			if (padding == PaddingMode.None || (padding == PaddingMode.Zeros && count % 16 == 0)) {
				if (padding == PaddingMode.None && count % 16 != 0) {
					throw new CryptographicException("The data to encrypt is not a whole number of blocks and no padding is set.");
				}
				fill = 0;
			}
			byte[] padded = new byte[count + fill];
			Array.Copy(input, offset, padded, 0, count);
			if (fill > 0 && padding != PaddingMode.Zeros) {
				if (padding == PaddingMode.ISO10126) {
					Array.Copy(RandomUtil.NextBytes(fill), 0, padded, count, fill);
				}
				for (int i = count; i < padded.Length; i++) {
					if (padding == PaddingMode.PKCS7 || i == padded.Length - 1) {
						padded[i] = (byte)fill;
					}
				}
			}
			return padded;
		}

		private byte[] Unpad(byte[] plain) {
			int fill = padding == PaddingMode.None || padding == PaddingMode.Zeros || plain.Length == 0 ? 0 : plain[plain.Length - 1];
			if (fill > 16 || fill > plain.Length) {
				throw new CryptographicException("The padding of the decrypted data is not valid.");
			}
			byte[] result = new byte[plain.Length - fill];
			Array.Copy(plain, result, result.Length);
			return result;
		}

		/// <summary>CBC with ciphertext stealing: the blocks before the last two as CBC, then the last full block and the stolen part, swapped.</summary>
		private byte[] FinishStealing(byte[] input, int inputOffset, int count) {
			byte[] data = new byte[bufferedCount + count];
			Array.Copy(buffer, 0, data, 0, bufferedCount);
			Array.Copy(input, inputOffset, data, bufferedCount, count);
			bufferedCount = 0;
			if (data.Length < 16) {
				throw new CryptographicException("Ciphertext stealing needs at least one block.");
			}
			byte[] output = new byte[data.Length];
			if (data.Length % 16 == 0) {
				ProcessCbc(data, 0, data.Length, output, 0);
				return output;
			}
			int last = data.Length % 16;
			int head = data.Length - 16 - last;
			ProcessCbc(data, 0, head, output, 0);
			if (encrypting) {
				byte[] previous = new byte[16];
				ProcessCbc(data, head, 16, previous, 0);
				byte[] tail = new byte[16];
				Array.Copy(data, head + 16, tail, 0, last);
				ProcessCbc(tail, 0, 16, output, head);
				Array.Copy(previous, 0, output, head + 16, last);
			} else {
				byte[] mixed = new byte[16];
				Block(data, head, mixed, 0);
				byte[] previous = new byte[16];
				Array.Copy(data, head + 16, previous, 0, last);
				Array.Copy(mixed, last, previous, last, 16 - last);
				for (int i = 0; i < last; i++) {
					output[head + 16 + i] = (byte)(mixed[i] ^ data[head + 16 + i]);
				}
				ProcessCbc(previous, 0, 16, output, head);
			}
			return output;
		}
	}

	/// <summary>AES encryption in a mode (AesCipher.CreateEncryptor).</summary>
	internal sealed class AesEncryptTransform : AesTransform {
		public AesEncryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedback) : base(key, iv, mode, padding, feedback, true) {
		}
	}

	/// <summary>AES decryption in a mode (AesCipher.CreateDecryptor).</summary>
	internal sealed class AesDecryptTransform : AesTransform {
		public AesDecryptTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedback) : base(key, iv, mode, padding, feedback, false) {
		}
	}

	/// <summary>AES of the custom mode: each whole block on its own, without an IV (direct mode).</summary>
	internal sealed class AesCustomTransform : AesTransform {
		public AesCustomTransform(byte[] key, bool encrypt) : base(key, null, CipherMode.ECB, PaddingMode.None, 128, encrypt) {
			directMode = true;
		}
	}

	/// <summary>A table the password cipher keeps (it holds nothing: the AES block function schedules the keys).</summary>
	internal sealed class KeyScheduleTable {
	}

	/// <summary>
	/// One run of the password cipher (EncryptionHelper) on AesCipher: the key (c: bytes, y: text in UTF-8), the mode (P:
	/// the CipherMode number, 1 CBC), the padding (r: 0 PKCS7, 1 none, 2 zeros), the input (b); M encrypts and y()
	/// decrypts it (with a zero IV), t gives the output.
	/// </summary>
	internal sealed class SymmetricCipher {
		private static readonly PaddingMode[] Paddings = { PaddingMode.PKCS7, PaddingMode.None, PaddingMode.Zeros };
		private readonly AesCipher cipher = new AesCipher();
		private byte[] key;
		private byte[] input;
		private byte[] output;

		public void c(byte[] keyBytes, int offset, int count) {
			key = new byte[count];
			Array.Copy(keyBytes, offset, key, 0, count);
		}

		public void y(string keyText) {
			key = System.Text.Encoding.UTF8.GetBytes(keyText);
		}

		public void P(int mode) {
			cipher.Mode = (CipherMode)mode;
		}

		public void r(int padding) {
			cipher.Padding = Paddings[padding];
		}

		public void b(byte[] data) {
			input = data;
		}

		public void M() {
			output = cipher.CreateEncryptor(key, new byte[16]).TransformFinalBlock(input, 0, input.Length);
		}

		public void y() {
			output = cipher.CreateDecryptor(key, new byte[16]).TransformFinalBlock(input, 0, input.Length);
		}

		public byte[] t() {
			return output;
		}
	}
}
