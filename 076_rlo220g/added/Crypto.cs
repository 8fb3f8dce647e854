using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace rlo220g {
	/// <summary>Random bytes (PP).</summary>
	internal static class YSm {
		public static byte[] PP(int count) {
			byte[] bytes = new byte[count];
			using(RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>Whether deprecated cipher settings (ISO10126 padding) are allowed: dlr, off.</summary>
	internal static class YOc {
		public static readonly bool dlr = false;
	}

	/// <summary>Writes and reads a number in count bytes: d and pH with the most significant byte first, R and pv with the least.</summary>
	internal static class TlY {
		public static void d(long value, byte[] buffer, int offset, int count) {
			for(int i = count - 1; i >= 0; i--) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long pH(byte[] buffer, int offset, int count) {
			long value = 0;
			for(int i = 0; i < count; i++) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}

		public static void R(long value, byte[] buffer, int offset, int count) {
			for(int i = 0; i < count; i++) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long pv(byte[] buffer, int offset, int count) {
			long value = 0;
			for(int i = count - 1; i >= 0; i--) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}
	}

	/// <summary>The AES block function of the part's AES transforms (one block in place).</summary>
	internal sealed class AesBlock {
		private readonly ICryptoTransform encryptor;
		private readonly ICryptoTransform decryptor;
		private readonly byte[] block = new byte[16];

		public AesBlock(byte[] key) {
			using(Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				aes.Key = key;
				encryptor = aes.CreateEncryptor();
				decryptor = aes.CreateDecryptor();
			}
		}

		public void Run(byte[] data, bool encrypt) {
			(encrypt ? encryptor : decryptor).TransformBlock(data, 0, 16, block, 0);
			Array.Copy(block, data, 16);
		}
	}

	/// <summary>AES encryption in a mode (YIh.CreateEncryptor).</summary>
	internal sealed class Ylm : YIZ {
		private readonly AesBlock aes;

		public Ylm(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(iv, 16, 16, mode, padding, feedbackSize) {
			aes = new AesBlock(key);
		}

		protected override void cL() {
			aes.Run(dcp, true);
		}
	}

	/// <summary>
	/// AES decryption in a mode (YIh.CreateDecryptor): ECB and CBC decrypt blocks (CBC and CFB take the ciphertext
	/// as their feedback), OFB, CFB and CTR encrypt the feedback; the final block's padding is taken off (CTS is
	/// not decrypted).
	/// </summary>
	internal sealed class Ylj : YIZ {
		private readonly AesBlock aes;

		public Ylj(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(iv, 16, 16, mode, padding, feedbackSize) {
			aes = new AesBlock(key);
		}

		protected override void cL() {
			aes.Run(dcp, dcr != CipherMode.ECB && dcr != CipherMode.CBC);
		}

		protected override void J(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			byte[] previous = (byte[])dcq.Clone();
			while(count > 0) {
				Array.Copy(input, inputOffset, dcp, 0, dcm);
				byte[] cipher = new byte[dcm];
				Array.Copy(dcp, cipher, dcm);
				cL();
				for(int i = 0; i < dcm; i++) {
					output[outputOffset + i] = (byte)(dcp[i] ^ previous[i]);
				}
				previous = cipher;
				inputOffset += dcm;
				outputOffset += dcm;
				count -= dcm;
			}
			Array.Copy(previous, dcq, dcm);
		}

		protected override void Ow(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			byte[] register = (byte[])dcq.Clone();
			while(count > 0) {
				Array.Copy(register, dcp, dcm);
				cL();
				byte cipher = input[inputOffset++];
				output[outputOffset++] = (byte)(dcp[0] ^ cipher);
				Array.Copy(register, 1, register, 0, dcm - 1);
				register[dcm - 1] = cipher;
				count--;
			}
			Array.Copy(register, dcq, dcm);
		}

		protected override void OO(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
			Array.Copy(dcq, 0, dcp, 0, dcm);
			while(count > 0) {
				cL();
				int chunk = Math.Min(count, dcm);
				for(int i = 0; i < chunk; i++) {
					byte cipher = input[inputOffset++];
					output[outputOffset++] = (byte)(dcp[i] ^ cipher);
					dcp[i] = cipher;
					count--;
				}
			}
			Array.Copy(dcp, 0, dcq, 0, dcm);
		}

		public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
			if(dcr == CipherMode.CTS) {
				throw new CryptographicException("CTS decryption is not supported.");
			}
			byte[] result = new byte[inputCount];
			W(inputBuffer, inputOffset, inputCount, result, 0);
			if((dcr == CipherMode.ECB || dcr == CipherMode.CBC) && result.Length > 0 && dcs != PaddingMode.None && dcs != PaddingMode.Zeros) {
				Array.Resize(ref result, result.Length - result[result.Length - 1]);
			}
			return result;
		}
	}

	/// <summary>AES in CCM mode (YIh with Mode CCM): refused, since CCM needs a nonce and a tag that this transform is not given.</summary>
	internal sealed class Ylg : ICryptoTransform {
		public Ylg(byte[] key, bool encrypt) {
		}

		public bool CanReuseTransform {
			get { return false; }
		}

		public bool CanTransformMultipleBlocks {
			get { return true; }
		}

		public int InputBlockSize {
			get { return 16; }
		}

		public int OutputBlockSize {
			get { return 16; }
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
			throw new CryptographicException("AES-CCM needs a nonce and a tag, which this transform is not given.");
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
			throw new CryptographicException("AES-CCM needs a nonce and a tag, which this transform is not given.");
		}

		public void Dispose() {
		}
	}

	/// <summary>
	/// A stream of the part (YPS, YPg, YPV): whether it seeks, reads or writes (cn, cq, ce, ...), eh seeks, cO and pM
	/// read, cw and pJ write, cp, cf and ch move, cD goes back to the start, fe closes, cy flushes, ct is what is left.
	/// </summary>
	internal interface Or {
		bool cn();
		bool cq();
		bool ce();
		bool ca();
		bool ci();
		void eh(long offset, YPc origin);
		int cO(byte[] buffer);
		int pM(byte[] buffer, int offset, int count);
		void cw(byte[] buffer);
		void pJ(byte[] buffer, int offset, int count);
		void cp(long count);
		void cf(long count);
		void ch(int position);
		void cD();
		void fe();
		void cy();
		long ct();
	}

	/// <summary>The base of the part's streams.</summary>
	internal abstract class YPl {
	}

	/// <summary>Where a seek counts from: H the current place, E the start, P the end.</summary>
	internal enum YPc {
		H,
		E,
		P
	}

	/// <summary>Bytes written to memory (YPV): I and B add, j empties it, Q is the text (UTF-8).</summary>
	internal sealed class Wb {
		private readonly MemoryStream bytes = new MemoryStream();

		public void I(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public void B(byte[] data, int offset, int count) {
			bytes.Write(data, offset, count);
		}

		public void j() {
			bytes.SetLength(0);
		}

		public string Q() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}

namespace EvdeFen.Sql.Expressions {
	/// <summary>A hash of bytes (I) by the name of its algorithm ("SHA-256").</summary>
	internal static class IT {
		public static byte[] I(string algorithm, byte[] data) {
			using(System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm.Replace("-", ""))) {
				return hash.ComputeHash(data);
			}
		}
	}
}

namespace EvdeFen.Sql.Schema {
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;

	/// <summary>What a signer (TSa) is made from; the part gives none.</summary>
	internal sealed class TSF {
	}

	/// <summary>
	/// Signs bytes with a certificate's RSA key: x sets the hash (2 SHA-256, else SHA-1), A takes the certificate (a
	/// PFX file at the path with its password, or the one of the subject in the store the path names), P the bytes,
	/// S signs, N gives the signature.
	/// </summary>
	internal sealed class TSa {
		private int hash;
		private X509Certificate2 certificate;
		private byte[] data;
		private byte[] signature;

		public TSa(TSF factory, object sync) {
		}

		public void x(int algorithm) {
			hash = algorithm;
		}

		public void A(int storeType, string path, string password, string subject) {
			if(System.IO.File.Exists(path)) {
				certificate = new X509Certificate2(path, password, X509KeyStorageFlags.Exportable);
				return;
			}
			X509Store store = new X509Store(path, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			try {
				X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindBySubjectName, subject, false);
				if(found.Count == 0) {
					throw new rlo220g.Tn("500", "No certificate of the subject [" + subject + "] is in the store [" + path + "].");
				}
				certificate = found[0];
			} finally {
				store.Close();
			}
		}

		public void P(byte[] value) {
			data = value;
		}

		public void S() {
			RSA key = certificate.GetRSAPrivateKey();
			signature = key.SignData(data, hash == 2 ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
		}

		public byte[] N() {
			return signature;
		}
	}
}
