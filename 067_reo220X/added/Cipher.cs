namespace reo220X {
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// The password cipher (PasswordCipher): AES with a 16-byte key; mode w (1: CBC with a zero IV, else ECB),
	/// padding g (0: PKCS7, else none). Input H, then K encrypts or x decrypts; E gives the output.
	/// </summary>
	internal class tHW {
		private byte[] key;
		private byte[] input = new byte[0];
		private byte[] output = new byte[0];
		private CipherMode mode = CipherMode.ECB;
		private PaddingMode padding = PaddingMode.PKCS7;

		public void U(byte[] buffer, int offset, int count) {
			key = new byte[count];
			Array.Copy(buffer, offset, key, 0, count);
		}

		public void J(string password) {
			key = Encoding.UTF8.GetBytes(password);
		}

		public void w(int cipherMode) {
			mode = cipherMode == 1 ? CipherMode.CBC : CipherMode.ECB;
		}

		public void g(int paddingMode) {
			padding = paddingMode == 0 ? PaddingMode.PKCS7 : PaddingMode.None;
		}

		public void H(byte[] data) {
			input = data;
		}

		public void K() {
			using (Aes aes = Create()) {
				output = aes.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
			}
		}

		public void x() {
			using (Aes aes = Create()) {
				output = aes.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
			}
		}

		public byte[] E() {
			return output;
		}

		private Aes Create() {
			Aes aes = Aes.Create();
			aes.Key = key;
			aes.IV = new byte[16];
			aes.Mode = mode;
			aes.Padding = padding;
			return aes;
		}
	}

	/// <summary>
	/// The cipher's shared instance (PasswordCipher holds one).
	/// </summary>
	internal class tHa : tHW {
	}

	/// <summary>
	/// The provider's input stream: Xb reads a byte (-1 at the end), Gz reads into a buffer, Xj skips, XS closes.
	/// </summary>
	internal abstract class Bgd {
		public abstract int Xb();

		public virtual int Gz(byte[] buffer, int offset, int count) {
			int read = 0;
			int value;
			while (read < count && (value = Xb()) != -1) {
				buffer[offset + read++] = (byte)value;
			}
			return read;
		}

		public virtual long Xj(long count) {
			long skipped = 0;
			while (skipped < count && Xb() != -1) {
				skipped++;
			}
			return skipped;
		}

		public virtual void XS() {
		}
	}
}
