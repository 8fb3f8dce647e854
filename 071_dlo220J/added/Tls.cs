using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace dlo220J {
	/// <summary>
	/// The cipher and hash objects of the TLS cipher suites (TlsCipherSuite): the framework's own ones by name; AES-GCM,
	/// ChaCha20-Poly1305 and RC4 have none here (s and Sb give null, and TlsCipherSuite.H refuses the suite).
	/// </summary>
	internal static class TlsCryptoFactory {
		public static void f(SymmetricAlgorithm cipher, CipherMode mode) {
			cipher.Mode = mode;
		}

		public static void w(SymmetricAlgorithm cipher, PaddingMode padding) {
			cipher.Padding = padding;
		}

		public static void q(SymmetricAlgorithm cipher, byte[] iv) {
			cipher.IV = iv;
		}

		public static void N(SymmetricAlgorithm cipher, byte[] key) {
			cipher.Key = key;
		}

		public static byte[] b(SymmetricAlgorithm cipher) {
			return cipher.Key;
		}

		public static void P(KeyedHashAlgorithm hmac, byte[] key) {
			hmac.Key = key;
		}

		/// <summary>The hash's size in bits.</summary>
		public static int T(HashAlgorithm hash) {
			return hash.HashSize;
		}

		/// <summary>The platform's HMAC of that name (HMACSHA256, ...).</summary>
		public static KeyedHashAlgorithm Sw(string name, bool platform) {
			KeyedHashAlgorithm hmac = KeyedHashAlgorithm.Create(name);
			if(hmac == null) {
				throw new CryptographicException("Hash algorithm '" + name + "' not supported");
			}
			return hmac;
		}

		/// <summary>The managed HMAC of that name.</summary>
		public static KeyedHashAlgorithm bb(string name) {
			switch(name) {
				case "HMACMD5": return new HMACMD5();
				case "HMACSHA1": return new HMACSHA1();
				case "HMACSHA256": return new HMACSHA256();
				case "HMACSHA384": return new HMACSHA384();
				default: return null;
			}
		}

		/// <summary>The platform's cipher of that name (null when it has none).</summary>
		public static SymmetricAlgorithm Sb(string name, int kind) {
			switch(name) {
				case "AES": return Aes.Create();
				case "3DES": return TripleDES.Create();
				case "DES": return DES.Create();
				default: return null;
			}
		}

		/// <summary>The managed cipher of that name (null when there is none).</summary>
		public static SymmetricAlgorithm s(string name) {
			switch(name) {
				case "AES": return new AesManaged();
				case "3DES": return new TripleDESCryptoServiceProvider();
				case "DES": return new DESCryptoServiceProvider();
				default: return null;
			}
		}
	}

	/// <summary>A cipher that takes a setting before use (D); none is made here.</summary>
	internal abstract class ConfigurableCipher : SymmetricAlgorithm {
		public abstract void D(bool value);
	}

	/// <summary>A stream cipher (RC4); none is made here.</summary>
	internal abstract class StreamCipher : SymmetricAlgorithm {
	}

	/// <summary>An AEAD cipher (AES-GCM, ChaCha20-Poly1305); none is made here.</summary>
	internal abstract class AeadCipher : SymmetricAlgorithm {
	}

	/// <summary>An AEAD cipher's decryptor: Wc sets the nonce, associated data and tag.</summary>
	internal abstract class AeadDecryptor {
		public abstract void Wc(byte[] nonce, byte[] associatedData, byte[] tag, int tagBits);
	}

	/// <summary>An AEAD cipher's encryptor: SL sets the nonce and associated data.</summary>
	internal abstract class AeadEncryptor {
		public abstract void SL(byte[] nonce, byte[] associatedData, int tagBits);
	}

	/// <summary>An AEAD cipher's transform: ME gives the tag of what it encrypted.</summary>
	internal abstract class AeadTransform {
		public abstract byte[] ME();
	}

	/// <summary>TLS protocol versions: G tells TLS 1.3 (0x0304, or a draft 0x7Fxx).</summary>
	internal static class TlsVersions {
		public static bool G(short version) {
			return version == 0x0304 || (version & 0xFF00) == 0x7F00;
		}
	}

	/// <summary>A certificate of the TLS code: QB is its key's kind (1 RSA, 2 DSA, 3 EC, 4 EdDSA, 0 other).</summary>
	internal sealed class TlsCertificate {
		public readonly X509Certificate2 Certificate;

		public TlsCertificate(X509Certificate2 certificate) {
			Certificate = certificate;
		}

		public int QB() {
			switch(Certificate.PublicKey.Oid.Value) {
				case "1.2.840.113549.1.1.1": return 1;
				case "1.2.840.10040.4.1": return 2;
				case "1.2.840.10045.2.1": return 3;
				case "1.3.101.112": return 4;
				default: return 0;
			}
		}
	}

	/// <summary>An elliptic-curve key: cor is its curve's object identifier.</summary>
	internal sealed class EcKey {
		public string cor;
	}

	/// <summary>The keys of a certificate: I its EC key, G its EdDSA key (their curve).</summary>
	internal static class CertificateKeys {
		public static EcKey I(TlsCertificate certificate) {
			return new EcKey { cor = DecodeOid(certificate.Certificate.PublicKey.EncodedParameters.RawData) };
		}

		public static EcKey G(TlsCertificate certificate) {
			return new EcKey { cor = certificate.Certificate.PublicKey.Oid.Value };
		}

		/// <summary>The text form of a DER object identifier.</summary>
		private static string DecodeOid(byte[] der) {
			if(der == null || der.Length < 3 || der[0] != 0x06) {
				return null;
			}
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			text.Append(der[2] / 40).Append('.').Append(der[2] % 40);
			long value = 0;
			for(int index = 3; index < 2 + der[1]; index++) {
				value = (value << 7) | (uint)(der[index] & 0x7F);
				if((der[index] & 0x80) == 0) {
					text.Append('.').Append(value);
					value = 0;
				}
			}
			return text.ToString();
		}
	}

	/// <summary>The TLS named group of a curve (P: -1 for none).</summary>
	internal static class CurveNamedGroups {
		public static int P(string curve) {
			switch(curve) {
				case "1.2.840.10045.3.1.7": return 23;
				case "1.3.132.0.34": return 24;
				case "1.3.132.0.35": return 25;
				case "1.3.101.110": return 29;
				case "1.3.101.111": return 30;
				default: return -1;
			}
		}
	}

	/// <summary>TLS named groups: ly tells an elliptic-curve group.</summary>
	internal static class TlsNamedGroups {
		public static bool ly(int group) {
			return group >= 1 && group <= 30;
		}
	}
}
