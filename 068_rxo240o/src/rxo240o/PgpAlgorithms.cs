namespace rxo240o {
	/// <summary>Algorithm preference lists and curve identifiers.</summary>
	internal sealed class PgpAlgorithms
	{
		public PgpAlgorithms ()
		{
		}

		/// <summary>Hash algorithms</summary>
		public static byte[] HashAlgorithms = new byte[]{ 0x02, 0x08, 0x09, 0x0A, 0x0B, 0x01, 0x03 };

		/// <summary>Default hash algorithm preferences</summary>
		public static byte[] DefaultHashAlgorithms = new byte[]{ 0x08, 0x09, 0x0A, 0x02 };

		/// <summary>Public key algorithms</summary>
		public static byte[] PublicKeyAlgorithms = new byte[]{ 0x01, 0x10, 0x11, 0x13, 0x16 };

		/// <summary>Signing algorithms</summary>
		public static byte[] SigningAlgorithms = new byte[]{ 0x01, 0x11, 0x13 };

		/// <summary>Symmetric algorithms</summary>
		public static byte[] SymmetricAlgorithms = new byte[]{ 0x03, 0x02, 0x09, 0x08, 0x07, 0x04, 0x0A, 0x01 };

		/// <summary>AES algorithms</summary>
		public static byte[] AesAlgorithms = new byte[]{ 0x09, 0x08, 0x07 };

		/// <summary>Default symmetric algorithm preferences</summary>
		public static byte[] DefaultSymmetricAlgorithms = new byte[]{ 0x02, 0x09, 0x08, 0x07 };

		/// <summary>Compression algorithms</summary>
		public static byte[] CompressionAlgorithms = new byte[]{ 0x01, 0x02, 0x03, 0x00 };

		/// <summary>Curve OID for NIST P-256</summary>
		public static byte[] NistP256Oid = new byte[]{ 0x2A, 0x86, 0x48, 0xCE, 0x3D, 0x03, 0x01, 0x07 };

		/// <summary>Curve OID for NIST P-384</summary>
		public static byte[] NistP384Oid = new byte[]{ 0x2B, 0x81, 0x04, 0x00, 0x22 };

		/// <summary>Curve OID for NIST P-521</summary>
		public static byte[] NistP521Oid = new byte[]{ 0x2B, 0x81, 0x04, 0x00, 0x23 };

		/// <summary>Curve OID for secp256k1</summary>
		public static byte[] Secp256k1Oid = new byte[]{ 0x2B, 0x81, 0x04, 0x00, 0x0A };

		/// <summary>Curve OID for Ed25519</summary>
		public static byte[] Ed25519Oid = new byte[]{ 0x2B, 0x06, 0x01, 0x04, 0x01, 0xDA, 0x47, 0x0F, 0x01 };

		/// <summary>Curve OID for Curve25519</summary>
		public static byte[] Curve25519Oid = new byte[]{ 0x2B, 0x06, 0x01, 0x04, 0x01, 0x97, 0x55, 0x01, 0x05, 0x01 };

		/// <summary>Curve OID for brainpoolP256r1</summary>
		public static byte[] BrainpoolP256r1Oid = new byte[]{ 0x2B, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x07 };

		/// <summary>Curve OID for brainpoolP384r1</summary>
		public static byte[] BrainpoolP384r1Oid = new byte[]{ 0x2B, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0B };

		/// <summary>Curve OID for brainpoolP512r1</summary>
		public static byte[] BrainpoolP512r1Oid = new byte[]{ 0x2B, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0D };
	}
}
