// Stand-in for the nsoftware symmetric cipher component (as the Couchbase provider names it: SymmetricCipher, with
// its settings CipherConfig); it encrypts with AES (CBC, a zero IV) through the framework.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Couchbase.Provider {
	/// <summary>
	/// A symmetric cipher: the key (L(bytes, offset, count) or J(text)), the algorithm (L(n)) and mode (h(n)), the input
	/// (t), encrypting (e) or decrypting (q) it, the output (F).
	/// </summary>
	public sealed class SymmetricCipher {
		private byte[] key;
		private byte[] input;
		private byte[] output;
		private int algorithm;
		private int mode;

		public void L(byte[] data, int offset, int count) {
			key = new byte[count];
			Array.Copy(data, offset, key, 0, count);
		}

		public void L(int algorithm) {
			this.algorithm = algorithm;
		}

		public void h(int mode) {
			this.mode = mode;
		}

		public void J(string key) {
			this.key = Encoding.UTF8.GetBytes(key);
		}

		public void t(byte[] data) {
			input = data;
		}

		public void e() {
			using (ICryptoTransform transform = Create().CreateEncryptor()) {
				output = transform.TransformFinalBlock(input, 0, input.Length);
			}
		}

		public void q() {
			using (ICryptoTransform transform = Create().CreateDecryptor()) {
				output = transform.TransformFinalBlock(input, 0, input.Length);
			}
		}

		public byte[] F() {
			return output;
		}

		private Aes Create() {
			Aes aes = Aes.Create();
			aes.Key = key;
			aes.IV = new byte[16];
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			return aes;
		}
	}

	/// <summary>The cipher's settings.</summary>
	public sealed class CipherConfig {
	}
}
