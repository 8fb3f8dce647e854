/*
 * Encrypts and decrypts with AES by running the framework's AES as a bare 16-byte block function
 * and doing ECB, CBC, OFB, CFB and counter chaining in this code. EncryptorTransform and
 * DecryptorTransform only fix the direction flag passed to AesTransform. The chaining register
 * starts as a copy of the IV and carries over from call to call. TransformFinalBlock joins the
 * base class's pending bytes with the last input, pads or checks block alignment, transforms, then
 * strips padding when decrypting. PassThroughTransform copies bytes unchanged, and RandomBytes
 * supplies the random filler for ISO10126 padding.
 */
using System;
using System.Security.Cryptography;

namespace SuiteCrmConnector {
	/// <summary>Random bytes (Cv: a count of them) from the system's cryptographic generator.</summary>
	internal static class RandomBytes {
		/// <summary>
		/// A count of zero gives an empty array; a negative count throws when the array is
		/// allocated.
		/// </summary>
		public static byte[] Cv(int count) {
			byte[] bytes = new byte[count];
			using(RandomNumberGenerator generator = RandomNumberGenerator.Create()) {
				generator.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>The transform of ManagedAesCipher's mode 7: the bytes stay as they are.</summary>
	internal sealed class PassThroughTransform : ICryptoTransform {
		/// <summary>
		/// The key and direction are ignored, and no state is kept, so the transform can be reused
		/// freely.
		/// </summary>
		public PassThroughTransform(byte[] key, bool encrypting) {
		}

		public bool CanReuseTransform { get { return true; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public int InputBlockSize { get { return 16; } }
		public int OutputBlockSize { get { return 16; } }

		/// <summary>
		/// Any count is copied as it is, even though the block size reports 16.
		/// </summary>
		public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Array.Copy(input, offset, output, outputOffset, count);
			return count;
		}

		public byte[] TransformFinalBlock(byte[] input, int offset, int count) {
			byte[] output = new byte[count];
			Array.Copy(input, offset, output, 0, count);
			return output;
		}

		public void Dispose() {
		}
	}

	/// <summary>ManagedAesCipher's encryptor.</summary>
	internal sealed class EncryptorTransform : AesTransform {
		public EncryptorTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackBits) : base(key, iv, mode, padding, feedbackBits, true) {
		}
	}

	/// <summary>ManagedAesCipher's decryptor.</summary>
	internal sealed class DecryptorTransform : AesTransform {
		public DecryptorTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackBits) : base(key, iv, mode, padding, feedbackBits, false) {
		}
	}

	/// <summary>
	/// AES (the framework's block function) in the modes CipherTransformBase hands on: ECB, CBC, OFB and CFB (with the
	/// feedback size's segments), CTS (blocks chained as CBC) and mode 6, a counter from the IV. The final block is
	/// padded as the padding mode says (encrypting) or its padding removed (decrypting); the stream modes take no
	/// padding.
	/// </summary>
	internal abstract class AesTransform : CipherTransformBase {
		private readonly ICryptoTransform encryptBlock;
		private readonly ICryptoTransform decryptBlock;
		private readonly bool encrypting;
		private readonly byte[] register;

		/// <summary>
		/// A null IV becomes 16 zero bytes, so the register still has a starting value.
		/// </summary>
		protected AesTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackBits, bool encrypting)
			: base(iv ?? new byte[16], 16, 16, mode, padding, feedbackBits) {
			// ECB with no padding makes each TransformBlock call map exactly one block, so the
			// chaining and padding done here are not applied twice.
			using(Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				aes.Key = key;
				encryptBlock = aes.CreateEncryptor();
				decryptBlock = aes.CreateDecryptor();
			}
			this.encrypting = encrypting;
			// The register is cloned so chaining never changes the base's iv, and successive
			// TransformBlock calls continue one chain.
			register = (byte[])this.iv.Clone();
			canReuseTransform = true;
			canTransformMultipleBlocks = true;
		}

		/// <summary>
		/// The feedback and counter modes call this in both directions, since their keystream only
		/// ever comes from forward encryption.
		/// </summary>
		private byte[] Encrypt(byte[] block) {
			byte[] output = new byte[16];
			encryptBlock.TransformBlock(block, 0, 16, output, 0);
			return output;
		}

		protected override void EcbTransform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			// Only whole 16-byte blocks are processed, and a trailing partial block is left
			// unwritten.
			for(int i = 0; i + 16 <= count; i += 16) {
				(encrypting ? encryptBlock : decryptBlock).TransformBlock(input, offset + i, 16, output, outputOffset + i);
			}
		}

		protected override void CbcTransform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			byte[] block = new byte[16];
			for(int i = 0; i + 16 <= count; i += 16) {
				Array.Copy(input, offset + i, block, 0, 16);
				// When decrypting, block holds a copy of the ciphertext, so the register gets the
				// ciphertext even if input and output are the same array.
				if(encrypting) {
					for(int k = 0; k < 16; k++) {
						block[k] ^= register[k];
					}
					encryptBlock.TransformBlock(block, 0, 16, output, outputOffset + i);
					Array.Copy(output, outputOffset + i, register, 0, 16);
				} else {
					decryptBlock.TransformBlock(block, 0, 16, output, outputOffset + i);
					for(int k = 0; k < 16; k++) {
						output[outputOffset + i + k] ^= register[k];
					}
					Array.Copy(block, register, 16);
				}
			}
		}

		protected override void Ofb8Transform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Feedback(input, offset, count, output, outputOffset, false);
		}

		protected override void OfbBlockTransform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Feedback(input, offset, count, output, outputOffset, false);
		}

		protected override void Cfb8Transform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Feedback(input, offset, count, output, outputOffset, true);
		}

		protected override void CfbBlockTransform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Feedback(input, offset, count, output, outputOffset, true);
		}

		/// <summary>OFB or CFB in segments of the feedback size: the register's cipher masks each segment, then takes the segment it feeds back.</summary>
		private void Feedback(byte[] input, int offset, int count, byte[] output, int outputOffset, bool cipherFeedback) {
			// Segment size in bytes: 8 bits gives 1, 64 gives 8, and 128 or more gives 16; values
			// below 8 bits still give 1.
			int segment = Math.Max(1, Math.Min(16, feedbackBits / 8));
			for(int i = 0; i < count; i += segment) {
				// The last segment may be short: count 20 with 16-byte segments runs 16 bytes,
				// then 4.
				int length = Math.Min(segment, count - i);
				byte[] mask = Encrypt(register);
				byte[] source = new byte[length];
				Array.Copy(input, offset + i, source, 0, length);
				for(int k = 0; k < length; k++) {
					output[outputOffset + i + k] = (byte)(source[k] ^ mask[k]);
				}
				// OFB feeds the mask back, and CFB feeds the ciphertext back: the output when
				// encrypting, the copied input when decrypting.
				byte[] fed = !cipherFeedback ? mask : encrypting ? CopyOf(output, outputOffset + i, length) : source;
				// Shifts the register left by length and appends the fed bytes, so a 16-byte
				// segment replaces the whole register.
				Array.Copy(register, length, register, 0, 16 - length);
				Array.Copy(fed, 0, register, 16 - length, length);
			}
		}

		private static byte[] CopyOf(byte[] bytes, int offset, int length) {
			byte[] copy = new byte[length];
			Array.Copy(bytes, offset, copy, 0, length);
			return copy;
		}

		protected override void ChainedTransform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			// A short final block uses only the first bytes of its mask; the register is advanced
			// after each block.
			for(int i = 0; i < count; i += 16) {
				byte[] mask = Encrypt(register);
				for(int k = 0; k < 16 && i + k < count; k++) {
					output[outputOffset + i + k] = (byte)(input[offset + i + k] ^ mask[k]);
				}
				IncrementCounter(register);
			}
		}

		protected override void DirectTransform(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			Array.Copy(input, offset, output, outputOffset, count);
		}

		public override byte[] TransformFinalBlock(byte[] input, int offset, int count) {
			return FinalBlockTransform(input, offset, count);
		}

		protected override byte[] FinalBlockTransform(byte[] input, int offset, int count) {
			bool stream = cipherMode == CipherMode.CFB || cipherMode == CipherMode.OFB || cipherMode == (CipherMode)6;
			// Pending bytes come first, and pendingCount is reset so the next message starts
			// empty.
			byte[] data = new byte[pendingCount + count];
			Array.Copy(pendingBuffer, 0, data, 0, pendingCount);
			Array.Copy(input, offset, data, pendingCount, count);
			pendingCount = 0;
			// Block modes pad when encrypting and require whole blocks when decrypting; stream
			// modes accept any length.
			if(encrypting && !stream) {
				data = Pad(data);
			} else if(!stream && data.Length % 16 != 0) {
				throw new CryptographicException("The data to decrypt is not a whole number of blocks.");
			}
			byte[] output = new byte[data.Length];
			// CTS data goes through plain CBC chaining over the padded data.
			if(cipherMode == CipherMode.CTS) {
				CbcTransform(data, 0, data.Length, output, 0);
			} else {
				TransformCore(data, 0, data.Length, output, 0);
			}
			return encrypting || stream ? output : Unpad(output);
		}

		private byte[] Pad(byte[] data) {
			// missing is from 1 to 16: a length of 20 needs 12, and a length of 32 needs a full
			// extra block of 16.
			int missing = 16 - data.Length % 16;
			// Zeros padding on whole blocks adds nothing, while None on a partial block throws.
			if(paddingMode == PaddingMode.None || paddingMode == PaddingMode.Zeros && missing == 16) {
				if(data.Length % 16 != 0) {
					throw new CryptographicException("The data to encrypt is not a whole number of blocks.");
				}
				return data;
			}
			byte[] padded = new byte[data.Length + missing];
			Array.Copy(data, padded, data.Length);
			if(paddingMode == PaddingMode.ISO10126) {
				Array.Copy(RandomBytes.Cv(missing - 1), 0, padded, data.Length, missing - 1);
			}
			for(int i = data.Length; i < padded.Length; i++) {
				// PKCS7 sets every pad byte to missing, for example twelve bytes of 12. Other
				// modes except Zeros set only the last byte; the rest stay zero or random.
				if(paddingMode == PaddingMode.PKCS7 || i == padded.Length - 1 && paddingMode != PaddingMode.Zeros) {
					padded[i] = (byte)missing;
				}
			}
			return padded;
		}

		private byte[] Unpad(byte[] data) {
			// With Zeros, trailing zero bytes are kept, because Unpad cannot tell them from data.
			if(paddingMode == PaddingMode.None || paddingMode == PaddingMode.Zeros || data.Length == 0) {
				return data;
			}
			int padding = data[data.Length - 1];
			// Only the last byte is read: it must be from 1 to 16 and no larger than the data.
			if(padding < 1 || padding > 16 || padding > data.Length) {
				throw new CryptographicException("The padding is not valid.");
			}
			byte[] unpadded = new byte[data.Length - padding];
			Array.Copy(data, unpadded, unpadded.Length);
			return unpadded;
		}
	}
}
