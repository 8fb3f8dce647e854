using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;

namespace dlo220J
{
	/// <summary>Encapsulation for a single TLS cipher suite.</summary>
	internal sealed class TlsCipherSuite
	{
		private static Hashtable suitesByCode;
		/// <summary>
		/// Prototypes in preference order, without anonymous suites and without codes that have any
		/// of bits 16 to 23 set. x starts from this list, and C(string,bool) and HU search only it,
		/// so an anonymous suite cannot be reached by name.
		/// </summary>
		private static THB supportedSuites;
		/// <summary>
		/// Display names by code from e(). The table covers many codes that have no instance here;
		/// only m reads it.
		/// </summary>
		private static Hashtable suiteNames;
		/// <summary>
		/// Upper-case suite names from C(). C(string,bool) tests membership with the upper-cased
		/// argument, while x tests the name exactly as constructed.
		/// </summary>
		private static THB whitelist;

		private string name;
		private int code;
		/// <summary>
		/// Key exchange kind: 0 for the three TLS 1.3 suites and 1 to 15 for the rest. UC turns it
		/// into text, and CN, Cp, CB, CK, CJ and CW group the numbers.
		/// </summary>
		private int keyExchange;
		/// <summary>
		/// MAC hash kind, 1 to 4 for the suites built here. HH maps it to HMACMD5, HMACSHA1,
		/// HMACSHA256 or HMACSHA384, and CR and CU use it to pick the pad arrays.
		/// </summary>
		private int hashAlgorithm;
		/// <summary>
		/// 1 for the SHA-1 and SHA-256 suites and 2 for the SHA-384 ones, as built here. Z hands it
		/// out only for the versions it accepts.
		/// </summary>
		private int prfAlgorithm;
		/// <summary>
		/// 12 for every suite built before TLS 1.3 and 0 for the three TLS 1.3 suites. CO returns
		/// it unchanged.
		/// </summary>
		private int verifyDataLength;
		private string algorithmName;
		/// <summary>
		/// Bytes, not bits: the constructor divides by 8 and Hm multiplies by 8 again.
		/// </summary>
		private int keyLength;
		/// <summary>
		/// Null until H runs. x() and k(byte[]) dereference it, so both need H first.
		/// </summary>
		private KeyedHashAlgorithm hmac;
		/// <summary>
		/// The array last passed to J(byte[]), kept by reference so that UJ can return it.
		/// </summary>
		private byte[] macKey;
		/// <summary>
		/// Created by H. The key, IV, block size and transform methods all need H to have run on
		/// this instance.
		/// </summary>
		private SymmetricAlgorithm cipher;
		/// <summary>
		/// Built on the first UT call from the cipher's key and IV at that moment, then reused. A
		/// later f call does not reach an encryptor that already exists.
		/// </summary>
		private ICryptoTransform encryptor;
		/// <summary>
		/// Same lazy creation as the encryptor, through UH. It keeps its own chain state, apart
		/// from the encryptor's.
		/// </summary>
		private ICryptoTransform decryptor;
		/// <summary>
		/// Opaque bytes stored by w and returned by UN. No other member of this class reads them.
		/// </summary>
		private byte[] auxData;
		/// <summary>
		/// Lowest version number a suite may be used under. It is 768 by default, 769 for the ECC
		/// suites with a SHA-1 MAC, 771 for the SHA-256, SHA-384 and GCM suites, and 772 (0x0304,
		/// which TlsVersions.G accepts) for the TLS 1.3 suites. x and y drop a suite whose value is
		/// above maxVersion.
		/// </summary>
		private int protocolVersion;

		/// <summary>
		/// CR returns Q (48 bytes) for hash kind 1 and dtp (40 bytes) for every other kind. CU does
		/// the same with dtq (48) and dtr (40).
		/// </summary>
		public static byte[] Q;
		public static byte[] dtp;
		public static byte[] dtq;
		public static byte[] dtr;

		internal static TlsCipherSuite dts;
		internal static TlsCipherSuite dtt;
		internal static TlsCipherSuite M;
		internal static TlsCipherSuite dtu;
		internal static TlsCipherSuite dtv;
		internal static TlsCipherSuite B;
		internal static TlsCipherSuite dtw;
		internal static TlsCipherSuite dtx;
		internal static TlsCipherSuite c;
		internal static TlsCipherSuite h;
		internal static TlsCipherSuite E;
		internal static TlsCipherSuite dty;
		internal static TlsCipherSuite u;
		internal static TlsCipherSuite g;
		internal static TlsCipherSuite n;
		internal static TlsCipherSuite O;
		internal static TlsCipherSuite dtz;
		internal static TlsCipherSuite j;
		internal static TlsCipherSuite A;
		internal static TlsCipherSuite dua;
		internal static TlsCipherSuite L;
		internal static TlsCipherSuite v;
		internal static TlsCipherSuite p;
		internal static TlsCipherSuite F;
		internal static TlsCipherSuite dub;
		internal static TlsCipherSuite duc;
		internal static TlsCipherSuite ry;
		internal static TlsCipherSuite rr;
		internal static TlsCipherSuite rM;
		internal static TlsCipherSuite rT;
		internal static TlsCipherSuite rD;
		internal static TlsCipherSuite rB;
		internal static TlsCipherSuite rI;
		internal static TlsCipherSuite rx;
		internal static TlsCipherSuite rc;
		internal static TlsCipherSuite rh;
		internal static TlsCipherSuite rE;
		internal static TlsCipherSuite rk;
		internal static TlsCipherSuite ru;
		internal static TlsCipherSuite rg;
		internal static TlsCipherSuite rn;
		internal static TlsCipherSuite rO;
		internal static TlsCipherSuite rs;
		internal static TlsCipherSuite rj;
		internal static TlsCipherSuite rA;
		internal static TlsCipherSuite rq;
		internal static TlsCipherSuite rL;
		internal static TlsCipherSuite rv;
		internal static TlsCipherSuite rp;
		internal static TlsCipherSuite rF;
		internal static TlsCipherSuite rw;
		internal static TlsCipherSuite rZ;
		internal static TlsCipherSuite My;
		internal static TlsCipherSuite Mr;
		internal static TlsCipherSuite MM;
		internal static TlsCipherSuite MT;
		internal static TlsCipherSuite MD;
		internal static TlsCipherSuite MB;
		internal static TlsCipherSuite MI;
		internal static TlsCipherSuite Mx;
		internal static TlsCipherSuite Mc;
		internal static TlsCipherSuite Mh;
		internal static TlsCipherSuite ME;
		internal static TlsCipherSuite Mk;
		internal static TlsCipherSuite Mu;
		internal static TlsCipherSuite Mg;
		internal static TlsCipherSuite Mn;
		internal static TlsCipherSuite MO;
		internal static TlsCipherSuite Ms;
		internal static TlsCipherSuite Mj;
		internal static TlsCipherSuite MA;
		internal static TlsCipherSuite Mq;
		internal static TlsCipherSuite ML;
		internal static TlsCipherSuite Mv;
		internal static TlsCipherSuite Mp;
		internal static TlsCipherSuite MF;
		internal static TlsCipherSuite Mw;

		/// <summary>Get the display name for a cipher suite hex code.</summary>
		internal static string m(int suiteCode) {
			string displayName = (string)HashtableHelpers.e(suiteNames, suiteCode);
			// When the looked-up name fails the ju check, the fallback shows the code in decimal,
			// e.g. "Unknown (4660)" for 0x1234. A known code returns its table text, e.g.
			// "TLS_RSA_WITH_AES_128_CBC_SHA (0x002f)".
			if (TlsTextHelpers.ju(displayName))
				displayName = "Unknown (" + suiteCode + ")";
			return displayName;
		}

		/// <summary>
		/// Returns a new list on each call. All entries are upper case and equal to constructed
		/// names, so they pass both the upper-casing test in C(string,bool) and the exact-name test
		/// in x.
		/// </summary>
		internal static THB C() {
			THB list = new THB();
			list.Add("TLS_ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA");
			list.Add("TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA");
			list.Add("TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA256");
			list.Add("TLS_ECDHE_ECDSA_WITH_AES_128_GCM_SHA256");
			list.Add("TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA");
			list.Add("TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA384");
			list.Add("TLS_ECDHE_ECDSA_WITH_AES_256_GCM_SHA384");
			list.Add("TLS_ECDHE_RSA_WITH_3DES_EDE_CBC_SHA");
			list.Add("TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA");
			list.Add("TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA256");
			list.Add("TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256");
			list.Add("TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA");
			list.Add("TLS_RSA_WITH_3DES_EDE_CBC_SHA");
			list.Add("TLS_RSA_WITH_AES_128_CBC_SHA256");
			list.Add("TLS_RSA_WITH_AES_128_GCM_SHA256");
			list.Add("TLS_RSA_WITH_AES_256_CBC_SHA");
			list.Add("TLS_RSA_WITH_AES_256_CBC_SHA256");
			list.Add("TLS_RSA_WITH_AES_256_GCM_SHA384");
			return list;
		}

		/// <summary>
		/// Builds the code-to-text table that only m reads. Codes such as 0x010080 use bits 16 to
		/// 23, which the static constructor uses to keep any such suite out of supportedSuites.
		/// </summary>
		internal static Hashtable e() {
			Hashtable table = new Hashtable();
			HashtableHelpers.b(table, 0x0001, "TLS_RSA_WITH_NULL_MD5 (0x0001)");
			HashtableHelpers.b(table, 0x0002, "TLS_RSA_WITH_NULL_SHA (0x0002)");
			HashtableHelpers.b(table, 0x0003, "TLS_RSA_EXPORT_WITH_RC4_40_MD5 (0x0003)");
			HashtableHelpers.b(table, 0x0004, "TLS_RSA_WITH_RC4_128_MD5 (0x0004)");
			HashtableHelpers.b(table, 0x0005, "TLS_RSA_WITH_RC4_128_SHA (0x0005)");
			HashtableHelpers.b(table, 0x0006, "TLS_RSA_EXPORT_WITH_RC2_CBC_40_MD5 (0x0006)");
			HashtableHelpers.b(table, 0x0007, "TLS_RSA_WITH_IDEA_CBC_SHA (0x0007)");
			HashtableHelpers.b(table, 0x0008, "TLS_RSA_EXPORT_WITH_DES40_CBC_SHA (0x0008)");
			HashtableHelpers.b(table, 0x0009, "TLS_RSA_WITH_DES_CBC_SHA (0x0009)");
			HashtableHelpers.b(table, 0x000a, "TLS_RSA_WITH_3DES_EDE_CBC_SHA (0x000a)");
			HashtableHelpers.b(table, 0x000b, "TLS_DH_DSS_EXPORT_WITH_DES40_CBC_SHA (0x000b)");
			HashtableHelpers.b(table, 0x000c, "TLS_DH_DSS_WITH_DES_CBC_SHA (0x000c)");
			HashtableHelpers.b(table, 0x000d, "TLS_DH_DSS_WITH_3DES_EDE_CBC_SHA (0x000d)");
			HashtableHelpers.b(table, 0x000e, "TLS_DH_RSA_EXPORT_WITH_DES40_CBC_SHA (0x000e)");
			HashtableHelpers.b(table, 0x000f, "TLS_DH_RSA_WITH_DES_CBC_SHA (0x000f)");
			HashtableHelpers.b(table, 0x0010, "TLS_DH_RSA_WITH_3DES_EDE_CBC_SHA (0x0010)");
			HashtableHelpers.b(table, 0x0011, "TLS_DHE_DSS_EXPORT_WITH_DES40_CBC_SHA (0x0011)");
			HashtableHelpers.b(table, 0x0012, "TLS_DHE_DSS_WITH_DES_CBC_SHA (0x0012)");
			HashtableHelpers.b(table, 0x0013, "TLS_DHE_DSS_WITH_3DES_EDE_CBC_SHA (0x0013)");
			HashtableHelpers.b(table, 0x0014, "TLS_DHE_RSA_EXPORT_WITH_DES40_CBC_SHA (0x0014)");
			HashtableHelpers.b(table, 0x0015, "TLS_DHE_RSA_WITH_DES_CBC_SHA (0x0015)");
			HashtableHelpers.b(table, 0x0016, "TLS_DHE_RSA_WITH_3DES_EDE_CBC_SHA (0x0016)");
			HashtableHelpers.b(table, 0x0017, "TLS_DH_anon_EXPORT_WITH_RC4_40_MD5 (0x0017)");
			HashtableHelpers.b(table, 0x0018, "TLS_DH_anon_WITH_RC4_128_MD5 (0x0018)");
			HashtableHelpers.b(table, 0x0019, "TLS_DH_anon_EXPORT_WITH_DES40_CBC_SHA (0x0019)");
			HashtableHelpers.b(table, 0x001a, "TLS_DH_anon_WITH_DES_CBC_SHA (0x001a)");
			HashtableHelpers.b(table, 0x001b, "TLS_DH_anon_WITH_3DES_EDE_CBC_SHA (0x001b)");
			HashtableHelpers.b(table, 0x001c, "SSL_FORTEZZA_KEA_WITH_NULL_SHA (0x001c)");
			HashtableHelpers.b(table, 0x001d, "SSL_FORTEZZA_KEA_WITH_FORTEZZA_CBC_SHA (0x001d)");
			HashtableHelpers.b(table, 0x001e, "TLS_KRB5_WITH_DES_CBC_SHA (0x001e)");
			HashtableHelpers.b(table, 0x001f, "TLS_KRB5_WITH_3DES_EDE_CBC_SHA (0x001f)");
			HashtableHelpers.b(table, 0x0020, "TLS_KRB5_WITH_RC4_128_SHA (0x0020)");
			HashtableHelpers.b(table, 0x0021, "TLS_KRB5_WITH_IDEA_CBC_SHA (0x0021)");
			HashtableHelpers.b(table, 0x0022, "TLS_KRB5_WITH_DES_CBC_MD5 (0x0022)");
			HashtableHelpers.b(table, 0x0023, "TLS_KRB5_WITH_3DES_EDE_CBC_MD5 (0x0023)");
			HashtableHelpers.b(table, 0x0024, "TLS_KRB5_WITH_RC4_128_MD5 (0x0024)");
			HashtableHelpers.b(table, 0x0025, "TLS_KRB5_WITH_IDEA_CBC_MD5 (0x0025)");
			HashtableHelpers.b(table, 0x0026, "TLS_KRB5_EXPORT_WITH_DES_CBC_40_SHA (0x0026)");
			HashtableHelpers.b(table, 0x0027, "TLS_KRB5_EXPORT_WITH_RC2_CBC_40_SHA (0x0027)");
			HashtableHelpers.b(table, 0x0028, "TLS_KRB5_EXPORT_WITH_RC4_40_SHA (0x0028)");
			HashtableHelpers.b(table, 0x0029, "TLS_KRB5_EXPORT_WITH_DES_CBC_40_MD5 (0x0029)");
			HashtableHelpers.b(table, 0x002a, "TLS_KRB5_EXPORT_WITH_RC2_CBC_40_MD5 (0x002a)");
			HashtableHelpers.b(table, 0x002b, "TLS_KRB5_EXPORT_WITH_RC4_40_MD5 (0x002b)");
			HashtableHelpers.b(table, 0x002c, "TLS_PSK_WITH_NULL_SHA (0x002c)");
			HashtableHelpers.b(table, 0x002d, "TLS_DHE_PSK_WITH_NULL_SHA (0x002d)");
			HashtableHelpers.b(table, 0x002e, "TLS_RSA_PSK_WITH_NULL_SHA (0x002e)");
			HashtableHelpers.b(table, 0x002f, "TLS_RSA_WITH_AES_128_CBC_SHA (0x002f)");
			HashtableHelpers.b(table, 0x0030, "TLS_DH_DSS_WITH_AES_128_CBC_SHA (0x0030)");
			HashtableHelpers.b(table, 0x0031, "TLS_DH_RSA_WITH_AES_128_CBC_SHA (0x0031)");
			HashtableHelpers.b(table, 0x0032, "TLS_DHE_DSS_WITH_AES_128_CBC_SHA (0x0032)");
			HashtableHelpers.b(table, 0x0033, "TLS_DHE_RSA_WITH_AES_128_CBC_SHA (0x0033)");
			HashtableHelpers.b(table, 0x0034, "TLS_DH_anon_WITH_AES_128_CBC_SHA (0x0034)");
			HashtableHelpers.b(table, 0x0035, "TLS_RSA_WITH_AES_256_CBC_SHA (0x0035)");
			HashtableHelpers.b(table, 0x0036, "TLS_DH_DSS_WITH_AES_256_CBC_SHA (0x0036)");
			HashtableHelpers.b(table, 0x0037, "TLS_DH_RSA_WITH_AES_256_CBC_SHA (0x0037)");
			HashtableHelpers.b(table, 0x0038, "TLS_DHE_DSS_WITH_AES_256_CBC_SHA (0x0038)");
			HashtableHelpers.b(table, 0x0039, "TLS_DHE_RSA_WITH_AES_256_CBC_SHA (0x0039)");
			HashtableHelpers.b(table, 0x003a, "TLS_DH_anon_WITH_AES_256_CBC_SHA (0x003a)");
			HashtableHelpers.b(table, 0x003b, "TLS_RSA_WITH_NULL_SHA256 (0x003b)");
			HashtableHelpers.b(table, 0x003c, "TLS_RSA_WITH_AES_128_CBC_SHA256 (0x003c)");
			HashtableHelpers.b(table, 0x003d, "TLS_RSA_WITH_AES_256_CBC_SHA256 (0x003d)");
			HashtableHelpers.b(table, 0x003e, "TLS_DH_DSS_WITH_AES_128_CBC_SHA256 (0x003e)");
			HashtableHelpers.b(table, 0x003f, "TLS_DH_RSA_WITH_AES_128_CBC_SHA256 (0x003f)");
			HashtableHelpers.b(table, 0x0040, "TLS_DHE_DSS_WITH_AES_128_CBC_SHA256 (0x0040)");
			HashtableHelpers.b(table, 0x0041, "TLS_RSA_WITH_CAMELLIA_128_CBC_SHA (0x0041)");
			HashtableHelpers.b(table, 0x0042, "TLS_DH_DSS_WITH_CAMELLIA_128_CBC_SHA (0x0042)");
			HashtableHelpers.b(table, 0x0043, "TLS_DH_RSA_WITH_CAMELLIA_128_CBC_SHA (0x0043)");
			HashtableHelpers.b(table, 0x0044, "TLS_DHE_DSS_WITH_CAMELLIA_128_CBC_SHA (0x0044)");
			HashtableHelpers.b(table, 0x0045, "TLS_DHE_RSA_WITH_CAMELLIA_128_CBC_SHA (0x0045)");
			HashtableHelpers.b(table, 0x0046, "TLS_DH_anon_WITH_CAMELLIA_128_CBC_SHA (0x0046)");
			HashtableHelpers.b(table, 0x0060, "TLS_RSA_EXPORT1024_WITH_RC4_56_MD5 (0x0060)");
			HashtableHelpers.b(table, 0x0061, "TLS_RSA_EXPORT1024_WITH_RC2_CBC_56_MD5 (0x0061)");
			HashtableHelpers.b(table, 0x0062, "TLS_RSA_EXPORT1024_WITH_DES_CBC_SHA (0x0062)");
			HashtableHelpers.b(table, 0x0063, "TLS_DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA (0x0063)");
			HashtableHelpers.b(table, 0x0064, "TLS_RSA_EXPORT1024_WITH_RC4_56_SHA (0x0064)");
			HashtableHelpers.b(table, 0x0065, "TLS_DHE_DSS_EXPORT1024_WITH_RC4_56_SHA (0x0065)");
			HashtableHelpers.b(table, 0x0066, "TLS_DHE_DSS_WITH_RC4_128_SHA (0x0066)");
			HashtableHelpers.b(table, 0x0067, "TLS_DHE_RSA_WITH_AES_128_CBC_SHA256 (0x0067)");
			HashtableHelpers.b(table, 0x0068, "TLS_DH_DSS_WITH_AES_256_CBC_SHA256 (0x0068)");
			HashtableHelpers.b(table, 0x0069, "TLS_DH_RSA_WITH_AES_256_CBC_SHA256 (0x0069)");
			HashtableHelpers.b(table, 0x006a, "TLS_DHE_DSS_WITH_AES_256_CBC_SHA256 (0x006a)");
			HashtableHelpers.b(table, 0x006b, "TLS_DHE_RSA_WITH_AES_256_CBC_SHA256 (0x006b)");
			HashtableHelpers.b(table, 0x006c, "TLS_DH_anon_WITH_AES_128_CBC_SHA256 (0x006c)");
			HashtableHelpers.b(table, 0x006d, "TLS_DH_anon_WITH_AES_256_CBC_SHA256 (0x006d)");
			HashtableHelpers.b(table, 0x0080, "TLS_GOSTR341094_WITH_28147_CNT_IMIT (0x0080)");
			HashtableHelpers.b(table, 0x0081, "TLS_GOSTR341001_WITH_28147_CNT_IMIT (0x0081)");
			HashtableHelpers.b(table, 0x0082, "TLS_GOSTR341094_WITH_NULL_GOSTR3411 (0x0082)");
			HashtableHelpers.b(table, 0x0083, "TLS_GOSTR341001_WITH_NULL_GOSTR3411 (0x0083)");
			HashtableHelpers.b(table, 0x0084, "TLS_RSA_WITH_CAMELLIA_256_CBC_SHA (0x0084)");
			HashtableHelpers.b(table, 0x0085, "TLS_DH_DSS_WITH_CAMELLIA_256_CBC_SHA (0x0085)");
			HashtableHelpers.b(table, 0x0086, "TLS_DH_RSA_WITH_CAMELLIA_256_CBC_SHA (0x0086)");
			HashtableHelpers.b(table, 0x0087, "TLS_DHE_DSS_WITH_CAMELLIA_256_CBC_SHA (0x0087)");
			HashtableHelpers.b(table, 0x0088, "TLS_DHE_RSA_WITH_CAMELLIA_256_CBC_SHA (0x0088)");
			HashtableHelpers.b(table, 0x0089, "TLS_DH_anon_WITH_CAMELLIA_256_CBC_SHA (0x0089)");
			HashtableHelpers.b(table, 0x008a, "TLS_PSK_WITH_RC4_128_SHA (0x008a)");
			HashtableHelpers.b(table, 0x008b, "TLS_PSK_WITH_3DES_EDE_CBC_SHA (0x008b)");
			HashtableHelpers.b(table, 0x008c, "TLS_PSK_WITH_AES_128_CBC_SHA (0x008c)");
			HashtableHelpers.b(table, 0x008d, "TLS_PSK_WITH_AES_256_CBC_SHA (0x008d)");
			HashtableHelpers.b(table, 0x008e, "TLS_DHE_PSK_WITH_RC4_128_SHA (0x008e)");
			HashtableHelpers.b(table, 0x008f, "TLS_DHE_PSK_WITH_3DES_EDE_CBC_SHA (0x008f)");
			HashtableHelpers.b(table, 0x0090, "TLS_DHE_PSK_WITH_AES_128_CBC_SHA (0x0090)");
			HashtableHelpers.b(table, 0x0091, "TLS_DHE_PSK_WITH_AES_256_CBC_SHA (0x0091)");
			HashtableHelpers.b(table, 0x0092, "TLS_RSA_PSK_WITH_RC4_128_SHA (0x0092)");
			HashtableHelpers.b(table, 0x0093, "TLS_RSA_PSK_WITH_3DES_EDE_CBC_SHA (0x0093)");
			HashtableHelpers.b(table, 0x0094, "TLS_RSA_PSK_WITH_AES_128_CBC_SHA (0x0094)");
			HashtableHelpers.b(table, 0x0095, "TLS_RSA_PSK_WITH_AES_256_CBC_SHA (0x0095)");
			HashtableHelpers.b(table, 0x0096, "TLS_RSA_WITH_SEED_CBC_SHA (0x0096)");
			HashtableHelpers.b(table, 0x0097, "TLS_DH_DSS_WITH_SEED_CBC_SHA (0x0097)");
			HashtableHelpers.b(table, 0x0098, "TLS_DH_RSA_WITH_SEED_CBC_SHA (0x0098)");
			HashtableHelpers.b(table, 0x0099, "TLS_DHE_DSS_WITH_SEED_CBC_SHA (0x0099)");
			HashtableHelpers.b(table, 0x009a, "TLS_DHE_RSA_WITH_SEED_CBC_SHA (0x009a)");
			HashtableHelpers.b(table, 0x009b, "TLS_DH_anon_WITH_SEED_CBC_SHA (0x009b)");
			HashtableHelpers.b(table, 0x009c, "TLS_RSA_WITH_AES_128_GCM_SHA256 (0x009c)");
			HashtableHelpers.b(table, 0x009d, "TLS_RSA_WITH_AES_256_GCM_SHA384 (0x009d)");
			HashtableHelpers.b(table, 0x009e, "TLS_DHE_RSA_WITH_AES_128_GCM_SHA256 (0x009e)");
			HashtableHelpers.b(table, 0x009f, "TLS_DHE_RSA_WITH_AES_256_GCM_SHA384 (0x009f)");
			HashtableHelpers.b(table, 0x00a0, "TLS_DH_RSA_WITH_AES_128_GCM_SHA256 (0x00a0)");
			HashtableHelpers.b(table, 0x00a1, "TLS_DH_RSA_WITH_AES_256_GCM_SHA384 (0x00a1)");
			HashtableHelpers.b(table, 0x00a2, "TLS_DHE_DSS_WITH_AES_128_GCM_SHA256 (0x00a2)");
			HashtableHelpers.b(table, 0x00a3, "TLS_DHE_DSS_WITH_AES_256_GCM_SHA384 (0x00a3)");
			HashtableHelpers.b(table, 0x00a4, "TLS_DH_DSS_WITH_AES_128_GCM_SHA256 (0x00a4)");
			HashtableHelpers.b(table, 0x00a5, "TLS_DH_DSS_WITH_AES_256_GCM_SHA384 (0x00a5)");
			HashtableHelpers.b(table, 0x00a6, "TLS_DH_anon_WITH_AES_128_GCM_SHA256 (0x00a6)");
			HashtableHelpers.b(table, 0x00a7, "TLS_DH_anon_WITH_AES_256_GCM_SHA384 (0x00a7)");
			HashtableHelpers.b(table, 0x00a8, "TLS_PSK_WITH_AES_128_GCM_SHA256 (0x00a8)");
			HashtableHelpers.b(table, 0x00a9, "TLS_PSK_WITH_AES_256_GCM_SHA384 (0x00a9)");
			HashtableHelpers.b(table, 0x00aa, "TLS_DHE_PSK_WITH_AES_128_GCM_SHA256 (0x00aa)");
			HashtableHelpers.b(table, 0x00ab, "TLS_DHE_PSK_WITH_AES_256_GCM_SHA384 (0x00ab)");
			HashtableHelpers.b(table, 0x00ac, "TLS_RSA_PSK_WITH_AES_128_GCM_SHA256 (0x00ac)");
			HashtableHelpers.b(table, 0x00ad, "TLS_RSA_PSK_WITH_AES_256_GCM_SHA384 (0x00ad)");
			HashtableHelpers.b(table, 0x00ae, "TLS_PSK_WITH_AES_128_CBC_SHA256 (0x00ae)");
			HashtableHelpers.b(table, 0x00af, "TLS_PSK_WITH_AES_256_CBC_SHA384 (0x00af)");
			HashtableHelpers.b(table, 0x00b0, "TLS_PSK_WITH_NULL_SHA256 (0x00b0)");
			HashtableHelpers.b(table, 0x00b1, "TLS_PSK_WITH_NULL_SHA384 (0x00b1)");
			HashtableHelpers.b(table, 0x00b2, "TLS_DHE_PSK_WITH_AES_128_CBC_SHA256 (0x00b2)");
			HashtableHelpers.b(table, 0x00b3, "TLS_DHE_PSK_WITH_AES_256_CBC_SHA384 (0x00b3)");
			HashtableHelpers.b(table, 0x00b4, "TLS_DHE_PSK_WITH_NULL_SHA256 (0x00b4)");
			HashtableHelpers.b(table, 0x00b5, "TLS_DHE_PSK_WITH_NULL_SHA384 (0x00b5)");
			HashtableHelpers.b(table, 0x00b6, "TLS_RSA_PSK_WITH_AES_128_CBC_SHA256 (0x00b6)");
			HashtableHelpers.b(table, 0x00b7, "TLS_RSA_PSK_WITH_AES_256_CBC_SHA384 (0x00b7)");
			HashtableHelpers.b(table, 0x00b8, "TLS_RSA_PSK_WITH_NULL_SHA256 (0x00b8)");
			HashtableHelpers.b(table, 0x00b9, "TLS_RSA_PSK_WITH_NULL_SHA384 (0x00b9)");
			HashtableHelpers.b(table, 0x00ba, "TLS_RSA_WITH_CAMELLIA_128_CBC_SHA256 (0x00ba)");
			HashtableHelpers.b(table, 0x00bb, "TLS_DH_DSS_WITH_CAMELLIA_128_CBC_SHA256 (0x00bb)");
			HashtableHelpers.b(table, 0x00bc, "TLS_DH_RSA_WITH_CAMELLIA_128_CBC_SHA256 (0x00bc)");
			HashtableHelpers.b(table, 0x00bd, "TLS_DHE_DSS_WITH_CAMELLIA_128_CBC_SHA256 (0x00bd)");
			HashtableHelpers.b(table, 0x00be, "TLS_DHE_RSA_WITH_CAMELLIA_128_CBC_SHA256 (0x00be)");
			HashtableHelpers.b(table, 0x00bf, "TLS_DH_anon_WITH_CAMELLIA_128_CBC_SHA256 (0x00bf)");
			HashtableHelpers.b(table, 0x00c0, "TLS_RSA_WITH_CAMELLIA_256_CBC_SHA256 (0x00c0)");
			HashtableHelpers.b(table, 0x00c1, "TLS_DH_DSS_WITH_CAMELLIA_256_CBC_SHA256 (0x00c1)");
			HashtableHelpers.b(table, 0x00c2, "TLS_DH_RSA_WITH_CAMELLIA_256_CBC_SHA256 (0x00c2)");
			HashtableHelpers.b(table, 0x00c3, "TLS_DHE_DSS_WITH_CAMELLIA_256_CBC_SHA256 (0x00c3)");
			HashtableHelpers.b(table, 0x00c4, "TLS_DHE_RSA_WITH_CAMELLIA_256_CBC_SHA256 (0x00c4)");
			HashtableHelpers.b(table, 0x00c5, "TLS_DH_anon_WITH_CAMELLIA_256_CBC_SHA256 (0x00c5)");
			HashtableHelpers.b(table, 0xc001, "TLS_ECDH_ECDSA_WITH_NULL_SHA (0xc001)");
			HashtableHelpers.b(table, 0xc002, "TLS_ECDH_ECDSA_WITH_RC4_128_SHA (0xc002)");
			HashtableHelpers.b(table, 0xc003, "TLS_ECDH_ECDSA_WITH_3DES_EDE_CBC_SHA (0xc003)");
			HashtableHelpers.b(table, 0xc004, "TLS_ECDH_ECDSA_WITH_AES_128_CBC_SHA (0xc004)");
			HashtableHelpers.b(table, 0xc005, "TLS_ECDH_ECDSA_WITH_AES_256_CBC_SHA (0xc005)");
			HashtableHelpers.b(table, 0xc006, "TLS_ECDHE_ECDSA_WITH_NULL_SHA (0xc006)");
			HashtableHelpers.b(table, 0xc007, "TLS_ECDHE_ECDSA_WITH_RC4_128_SHA (0xc007)");
			HashtableHelpers.b(table, 0xc008, "TLS_ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA (0xc008)");
			HashtableHelpers.b(table, 0xc009, "TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA (0xc009)");
			HashtableHelpers.b(table, 0xc00a, "TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA (0xc00a)");
			HashtableHelpers.b(table, 0xc00b, "TLS_ECDH_RSA_WITH_NULL_SHA (0xc00b)");
			HashtableHelpers.b(table, 0xc00c, "TLS_ECDH_RSA_WITH_RC4_128_SHA (0xc00c)");
			HashtableHelpers.b(table, 0xc00d, "TLS_ECDH_RSA_WITH_3DES_EDE_CBC_SHA (0xc00d)");
			HashtableHelpers.b(table, 0xc00e, "TLS_ECDH_RSA_WITH_AES_128_CBC_SHA (0xc00e)");
			HashtableHelpers.b(table, 0xc00f, "TLS_ECDH_RSA_WITH_AES_256_CBC_SHA (0xc00f)");
			HashtableHelpers.b(table, 0xc010, "TLS_ECDHE_RSA_WITH_NULL_SHA (0xc010)");
			HashtableHelpers.b(table, 0xc011, "TLS_ECDHE_RSA_WITH_RC4_128_SHA (0xc011)");
			HashtableHelpers.b(table, 0xc012, "TLS_ECDHE_RSA_WITH_3DES_EDE_CBC_SHA (0xc012)");
			HashtableHelpers.b(table, 0xc013, "TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA (0xc013)");
			HashtableHelpers.b(table, 0xc014, "TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA (0xc014)");
			HashtableHelpers.b(table, 0xc015, "TLS_ECDH_anon_WITH_NULL_SHA (0xc015)");
			HashtableHelpers.b(table, 0xc016, "TLS_ECDH_anon_WITH_RC4_128_SHA (0xc016)");
			HashtableHelpers.b(table, 0xc017, "TLS_ECDH_anon_WITH_3DES_EDE_CBC_SHA (0xc017)");
			HashtableHelpers.b(table, 0xc018, "TLS_ECDH_anon_WITH_AES_128_CBC_SHA (0xc018)");
			HashtableHelpers.b(table, 0xc019, "TLS_ECDH_anon_WITH_AES_256_CBC_SHA (0xc019)");
			HashtableHelpers.b(table, 0xc01a, "TLS_SRP_SHA_WITH_3DES_EDE_CBC_SHA (0xc01a)");
			HashtableHelpers.b(table, 0xc01b, "TLS_SRP_SHA_RSA_WITH_3DES_EDE_CBC_SHA (0xc01b)");
			HashtableHelpers.b(table, 0xc01c, "TLS_SRP_SHA_DSS_WITH_3DES_EDE_CBC_SHA (0xc01c)");
			HashtableHelpers.b(table, 0xc01d, "TLS_SRP_SHA_WITH_AES_128_CBC_SHA (0xc01d)");
			HashtableHelpers.b(table, 0xc01e, "TLS_SRP_SHA_RSA_WITH_AES_128_CBC_SHA (0xc01e)");
			HashtableHelpers.b(table, 0xc01f, "TLS_SRP_SHA_DSS_WITH_AES_128_CBC_SHA (0xc01f)");
			HashtableHelpers.b(table, 0xc020, "TLS_SRP_SHA_WITH_AES_256_CBC_SHA (0xc020)");
			HashtableHelpers.b(table, 0xc021, "TLS_SRP_SHA_RSA_WITH_AES_256_CBC_SHA (0xc021)");
			HashtableHelpers.b(table, 0xc022, "TLS_SRP_SHA_DSS_WITH_AES_256_CBC_SHA (0xc022)");
			HashtableHelpers.b(table, 0xc023, "TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 (0xc023)");
			HashtableHelpers.b(table, 0xc024, "TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 (0xc024)");
			HashtableHelpers.b(table, 0xc025, "TLS_ECDH_ECDSA_WITH_AES_128_CBC_SHA256 (0xc025)");
			HashtableHelpers.b(table, 0xc026, "TLS_ECDH_ECDSA_WITH_AES_256_CBC_SHA384 (0xc026)");
			HashtableHelpers.b(table, 0xc027, "TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA256 (0xc027)");
			HashtableHelpers.b(table, 0xc028, "TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA384 (0xc028)");
			HashtableHelpers.b(table, 0xc029, "TLS_ECDH_RSA_WITH_AES_128_CBC_SHA256 (0xc029)");
			HashtableHelpers.b(table, 0xc02a, "TLS_ECDH_RSA_WITH_AES_256_CBC_SHA384 (0xc02a)");
			HashtableHelpers.b(table, 0xc02b, "TLS_ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 (0xc02b)");
			HashtableHelpers.b(table, 0xc02c, "TLS_ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 (0xc02c)");
			HashtableHelpers.b(table, 0xc02d, "TLS_ECDH_ECDSA_WITH_AES_128_GCM_SHA256 (0xc02d)");
			HashtableHelpers.b(table, 0xc02e, "TLS_ECDH_ECDSA_WITH_AES_256_GCM_SHA384 (0xc02e)");
			HashtableHelpers.b(table, 0xc02f, "TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256 (0xc02f)");
			HashtableHelpers.b(table, 0xc030, "TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384 (0xc030)");
			HashtableHelpers.b(table, 0xc031, "TLS_ECDH_RSA_WITH_AES_128_GCM_SHA256 (0xc031)");
			HashtableHelpers.b(table, 0xc032, "TLS_ECDH_RSA_WITH_AES_256_GCM_SHA384 (0xc032)");
			HashtableHelpers.b(table, 0xc033, "TLS_ECDHE_PSK_WITH_RC4_128_SHA (0xc033)");
			HashtableHelpers.b(table, 0xc034, "TLS_ECDHE_PSK_WITH_3DES_EDE_CBC_SHA (0xc034)");
			HashtableHelpers.b(table, 0xc035, "TLS_ECDHE_PSK_WITH_AES_128_CBC_SHA (0xc035)");
			HashtableHelpers.b(table, 0xc036, "TLS_ECDHE_PSK_WITH_AES_256_CBC_SHA (0xc036)");
			HashtableHelpers.b(table, 0xc037, "TLS_ECDHE_PSK_WITH_AES_128_CBC_SHA256 (0xc037)");
			HashtableHelpers.b(table, 0xc038, "TLS_ECDHE_PSK_WITH_AES_256_CBC_SHA384 (0xc038)");
			HashtableHelpers.b(table, 0xc039, "TLS_ECDHE_PSK_WITH_NULL_SHA (0xc039)");
			HashtableHelpers.b(table, 0xc03a, "TLS_ECDHE_PSK_WITH_NULL_SHA256 (0xc03a)");
			HashtableHelpers.b(table, 0xc03b, "TLS_ECDHE_PSK_WITH_NULL_SHA384 (0xc03b)");
			HashtableHelpers.b(table, 0xc03c, "TLS_RSA_WITH_ARIA_128_CBC_SHA256 (0xc03c)");
			HashtableHelpers.b(table, 0xc03d, "TLS_RSA_WITH_ARIA_256_CBC_SHA384 (0xc03d)");
			HashtableHelpers.b(table, 0xc03e, "TLS_DH_DSS_WITH_ARIA_128_CBC_SHA256 (0xc03e)");
			HashtableHelpers.b(table, 0xc03f, "TLS_DH_DSS_WITH_ARIA_256_CBC_SHA384 (0xc03f)");
			HashtableHelpers.b(table, 0xc040, "TLS_DH_RSA_WITH_ARIA_128_CBC_SHA256 (0xc040)");
			HashtableHelpers.b(table, 0xc041, "TLS_DH_RSA_WITH_ARIA_256_CBC_SHA384 (0xc041)");
			HashtableHelpers.b(table, 0xc042, "TLS_DHE_DSS_WITH_ARIA_128_CBC_SHA256 (0xc042)");
			HashtableHelpers.b(table, 0xc043, "TLS_DHE_DSS_WITH_ARIA_256_CBC_SHA384 (0xc043)");
			HashtableHelpers.b(table, 0xc044, "TLS_DHE_RSA_WITH_ARIA_128_CBC_SHA256 (0xc044)");
			HashtableHelpers.b(table, 0xc045, "TLS_DHE_RSA_WITH_ARIA_256_CBC_SHA384 (0xc045)");
			HashtableHelpers.b(table, 0xc046, "TLS_DH_anon_WITH_ARIA_128_CBC_SHA256 (0xc046)");
			HashtableHelpers.b(table, 0xc047, "TLS_DH_anon_WITH_ARIA_256_CBC_SHA384 (0xc047)");
			HashtableHelpers.b(table, 0xc048, "TLS_ECDHE_ECDSA_WITH_ARIA_128_CBC_SHA256 (0xc048)");
			HashtableHelpers.b(table, 0xc049, "TLS_ECDHE_ECDSA_WITH_ARIA_256_CBC_SHA384 (0xc049)");
			HashtableHelpers.b(table, 0xc04a, "TLS_ECDH_ECDSA_WITH_ARIA_128_CBC_SHA256 (0xc04a)");
			HashtableHelpers.b(table, 0xc04b, "TLS_ECDH_ECDSA_WITH_ARIA_256_CBC_SHA384 (0xc04b)");
			HashtableHelpers.b(table, 0xc04c, "TLS_ECDHE_RSA_WITH_ARIA_128_CBC_SHA256 (0xc04c)");
			HashtableHelpers.b(table, 0xc04d, "TLS_ECDHE_RSA_WITH_ARIA_256_CBC_SHA384 (0xc04d)");
			HashtableHelpers.b(table, 0xc04e, "TLS_ECDH_RSA_WITH_ARIA_128_CBC_SHA256 (0xc04e)");
			HashtableHelpers.b(table, 0xc04f, "TLS_ECDH_RSA_WITH_ARIA_256_CBC_SHA384 (0xc04f)");
			HashtableHelpers.b(table, 0xc050, "TLS_RSA_WITH_ARIA_128_GCM_SHA256 (0xc050)");
			HashtableHelpers.b(table, 0xc051, "TLS_RSA_WITH_ARIA_256_GCM_SHA384 (0xc051)");
			HashtableHelpers.b(table, 0xc052, "TLS_DHE_RSA_WITH_ARIA_128_GCM_SHA256 (0xc052)");
			HashtableHelpers.b(table, 0xc053, "TLS_DHE_RSA_WITH_ARIA_256_GCM_SHA384 (0xc053)");
			HashtableHelpers.b(table, 0xc054, "TLS_DH_RSA_WITH_ARIA_128_GCM_SHA256 (0xc054)");
			HashtableHelpers.b(table, 0xc055, "TLS_DH_RSA_WITH_ARIA_256_GCM_SHA384 (0xc055)");
			HashtableHelpers.b(table, 0xc056, "TLS_DHE_DSS_WITH_ARIA_128_GCM_SHA256 (0xc056)");
			HashtableHelpers.b(table, 0xc057, "TLS_DHE_DSS_WITH_ARIA_256_GCM_SHA384 (0xc057)");
			HashtableHelpers.b(table, 0xc058, "TLS_DH_DSS_WITH_ARIA_128_GCM_SHA256 (0xc058)");
			HashtableHelpers.b(table, 0xc059, "TLS_DH_DSS_WITH_ARIA_256_GCM_SHA384 (0xc059)");
			HashtableHelpers.b(table, 0xc05a, "TLS_DH_anon_WITH_ARIA_128_GCM_SHA256 (0xc05a)");
			HashtableHelpers.b(table, 0xc05b, "TLS_DH_anon_WITH_ARIA_256_GCM_SHA384 (0xc05b)");
			HashtableHelpers.b(table, 0xc05c, "TLS_ECDHE_ECDSA_WITH_ARIA_128_GCM_SHA256 (0xc05c)");
			HashtableHelpers.b(table, 0xc05d, "TLS_ECDHE_ECDSA_WITH_ARIA_256_GCM_SHA384 (0xc05d)");
			HashtableHelpers.b(table, 0xc05e, "TLS_ECDH_ECDSA_WITH_ARIA_128_GCM_SHA256 (0xc05e)");
			HashtableHelpers.b(table, 0xc05f, "TLS_ECDH_ECDSA_WITH_ARIA_256_GCM_SHA384 (0xc05f)");
			HashtableHelpers.b(table, 0xc060, "TLS_ECDHE_RSA_WITH_ARIA_128_GCM_SHA256 (0xc060)");
			HashtableHelpers.b(table, 0xc061, "TLS_ECDHE_RSA_WITH_ARIA_256_GCM_SHA384 (0xc061)");
			HashtableHelpers.b(table, 0xc062, "TLS_ECDH_RSA_WITH_ARIA_128_GCM_SHA256 (0xc062)");
			HashtableHelpers.b(table, 0xc063, "TLS_ECDH_RSA_WITH_ARIA_256_GCM_SHA384 (0xc063)");
			HashtableHelpers.b(table, 0xc064, "TLS_PSK_WITH_ARIA_128_CBC_SHA256 (0xc064)");
			HashtableHelpers.b(table, 0xc065, "TLS_PSK_WITH_ARIA_256_CBC_SHA384 (0xc065)");
			HashtableHelpers.b(table, 0xc066, "TLS_DHE_PSK_WITH_ARIA_128_CBC_SHA256 (0xc066)");
			HashtableHelpers.b(table, 0xc067, "TLS_DHE_PSK_WITH_ARIA_256_CBC_SHA384 (0xc067)");
			HashtableHelpers.b(table, 0xc068, "TLS_RSA_PSK_WITH_ARIA_128_CBC_SHA256 (0xc068)");
			HashtableHelpers.b(table, 0xc069, "TLS_RSA_PSK_WITH_ARIA_256_CBC_SHA384 (0xc069)");
			HashtableHelpers.b(table, 0xc06a, "TLS_PSK_WITH_ARIA_128_GCM_SHA256 (0xc06a)");
			HashtableHelpers.b(table, 0xc06b, "TLS_PSK_WITH_ARIA_256_GCM_SHA384 (0xc06b)");
			HashtableHelpers.b(table, 0xc06c, "TLS_DHE_PSK_WITH_ARIA_128_GCM_SHA256 (0xc06c)");
			HashtableHelpers.b(table, 0xc06d, "TLS_DHE_PSK_WITH_ARIA_256_GCM_SHA384 (0xc06d)");
			HashtableHelpers.b(table, 0xc06e, "TLS_RSA_PSK_WITH_ARIA_128_GCM_SHA256 (0xc06e)");
			HashtableHelpers.b(table, 0xc06f, "TLS_RSA_PSK_WITH_ARIA_256_GCM_SHA384 (0xc06f)");
			HashtableHelpers.b(table, 0xc070, "TLS_ECDHE_PSK_WITH_ARIA_128_CBC_SHA256 (0xc070)");
			HashtableHelpers.b(table, 0xc071, "TLS_ECDHE_PSK_WITH_ARIA_256_CBC_SHA384 (0xc071)");
			HashtableHelpers.b(table, 0xc072, "TLS_ECDHE_ECDSA_WITH_CAMELLIA_128_CBC_SHA256 (0xc072)");
			HashtableHelpers.b(table, 0xc073, "TLS_ECDHE_ECDSA_WITH_CAMELLIA_256_CBC_SHA384 (0xc073)");
			HashtableHelpers.b(table, 0xc074, "TLS_ECDH_ECDSA_WITH_CAMELLIA_128_CBC_SHA256 (0xc074)");
			HashtableHelpers.b(table, 0xc075, "TLS_ECDH_ECDSA_WITH_CAMELLIA_256_CBC_SHA384 (0xc075)");
			HashtableHelpers.b(table, 0xc076, "TLS_ECDHE_RSA_WITH_CAMELLIA_128_CBC_SHA256 (0xc076)");
			HashtableHelpers.b(table, 0xc077, "TLS_ECDHE_RSA_WITH_CAMELLIA_256_CBC_SHA384 (0xc077)");
			HashtableHelpers.b(table, 0xc078, "TLS_ECDH_RSA_WITH_CAMELLIA_128_CBC_SHA256 (0xc078)");
			HashtableHelpers.b(table, 0xc079, "TLS_ECDH_RSA_WITH_CAMELLIA_256_CBC_SHA384 (0xc079)");
			HashtableHelpers.b(table, 0xc07a, "TLS_RSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc07a)");
			HashtableHelpers.b(table, 0xc07b, "TLS_RSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc07b)");
			HashtableHelpers.b(table, 0xc07c, "TLS_DHE_RSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc07c)");
			HashtableHelpers.b(table, 0xc07d, "TLS_DHE_RSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc07d)");
			HashtableHelpers.b(table, 0xc07e, "TLS_DH_RSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc07e)");
			HashtableHelpers.b(table, 0xc07f, "TLS_DH_RSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc07f)");
			HashtableHelpers.b(table, 0xc080, "TLS_DHE_DSS_WITH_CAMELLIA_128_GCM_SHA256 (0xc080)");
			HashtableHelpers.b(table, 0xc081, "TLS_DHE_DSS_WITH_CAMELLIA_256_GCM_SHA384 (0xc081)");
			HashtableHelpers.b(table, 0xc082, "TLS_DH_DSS_WITH_CAMELLIA_128_GCM_SHA256 (0xc082)");
			HashtableHelpers.b(table, 0xc083, "TLS_DH_DSS_WITH_CAMELLIA_256_GCM_SHA384 (0xc083)");
			HashtableHelpers.b(table, 0xc084, "TLS_DH_anon_WITH_CAMELLIA_128_GCM_SHA256 (0xc084)");
			HashtableHelpers.b(table, 0xc085, "TLS_DH_anon_WITH_CAMELLIA_256_GCM_SHA384 (0xc085)");
			HashtableHelpers.b(table, 0xc086, "TLS_ECDHE_ECDSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc086)");
			HashtableHelpers.b(table, 0xc087, "TLS_ECDHE_ECDSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc087)");
			HashtableHelpers.b(table, 0xc088, "TLS_ECDH_ECDSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc088)");
			HashtableHelpers.b(table, 0xc089, "TLS_ECDH_ECDSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc089)");
			HashtableHelpers.b(table, 0xc08a, "TLS_ECDHE_RSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc08a)");
			HashtableHelpers.b(table, 0xc08b, "TLS_ECDHE_RSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc08b)");
			HashtableHelpers.b(table, 0xc08c, "TLS_ECDH_RSA_WITH_CAMELLIA_128_GCM_SHA256 (0xc08c)");
			HashtableHelpers.b(table, 0xc08d, "TLS_ECDH_RSA_WITH_CAMELLIA_256_GCM_SHA384 (0xc08d)");
			HashtableHelpers.b(table, 0xc08e, "TLS_PSK_WITH_CAMELLIA_128_GCM_SHA256 (0xc08e)");
			HashtableHelpers.b(table, 0xc08f, "TLS_PSK_WITH_CAMELLIA_256_GCM_SHA384 (0xc08f)");
			HashtableHelpers.b(table, 0xc090, "TLS_DHE_PSK_WITH_CAMELLIA_128_GCM_SHA256 (0xc090)");
			HashtableHelpers.b(table, 0xc091, "TLS_DHE_PSK_WITH_CAMELLIA_256_GCM_SHA384 (0xc091)");
			HashtableHelpers.b(table, 0xc092, "TLS_RSA_PSK_WITH_CAMELLIA_128_GCM_SHA256 (0xc092)");
			HashtableHelpers.b(table, 0xc093, "TLS_RSA_PSK_WITH_CAMELLIA_256_GCM_SHA384 (0xc093)");
			HashtableHelpers.b(table, 0xc094, "TLS_PSK_WITH_CAMELLIA_128_CBC_SHA256 (0xc094)");
			HashtableHelpers.b(table, 0xc095, "TLS_PSK_WITH_CAMELLIA_256_CBC_SHA384 (0xc095)");
			HashtableHelpers.b(table, 0xc096, "TLS_DHE_PSK_WITH_CAMELLIA_128_CBC_SHA256 (0xc096)");
			HashtableHelpers.b(table, 0xc097, "TLS_DHE_PSK_WITH_CAMELLIA_256_CBC_SHA384 (0xc097)");
			HashtableHelpers.b(table, 0xc098, "TLS_RSA_PSK_WITH_CAMELLIA_128_CBC_SHA256 (0xc098)");
			HashtableHelpers.b(table, 0xc099, "TLS_RSA_PSK_WITH_CAMELLIA_256_CBC_SHA384 (0xc099)");
			HashtableHelpers.b(table, 0xc09a, "TLS_ECDHE_PSK_WITH_CAMELLIA_128_CBC_SHA256 (0xc09a)");
			HashtableHelpers.b(table, 0xc09b, "TLS_ECDHE_PSK_WITH_CAMELLIA_256_CBC_SHA384 (0xc09b)");
			HashtableHelpers.b(table, 0xc09c, "TLS_RSA_WITH_AES_128_CCM (0xc09c)");
			HashtableHelpers.b(table, 0xc09d, "TLS_RSA_WITH_AES_256_CCM (0xc09d)");
			HashtableHelpers.b(table, 0xc09e, "TLS_DHE_RSA_WITH_AES_128_CCM (0xc09e)");
			HashtableHelpers.b(table, 0xc09f, "TLS_DHE_RSA_WITH_AES_256_CCM (0xc09f)");
			HashtableHelpers.b(table, 0xc0a0, "TLS_RSA_WITH_AES_128_CCM_8 (0xc0a0)");
			HashtableHelpers.b(table, 0xc0a1, "TLS_RSA_WITH_AES_256_CCM_8 (0xc0a1)");
			HashtableHelpers.b(table, 0xc0a2, "TLS_DHE_RSA_WITH_AES_128_CCM_8 (0xc0a2)");
			HashtableHelpers.b(table, 0xc0a3, "TLS_DHE_RSA_WITH_AES_256_CCM_8 (0xc0a3)");
			HashtableHelpers.b(table, 0xc0a4, "TLS_PSK_WITH_AES_128_CCM (0xc0a4)");
			HashtableHelpers.b(table, 0xc0a5, "TLS_PSK_WITH_AES_256_CCM (0xc0a5)");
			HashtableHelpers.b(table, 0xc0a6, "TLS_DHE_PSK_WITH_AES_128_CCM (0xc0a6)");
			HashtableHelpers.b(table, 0xc0a7, "TLS_DHE_PSK_WITH_AES_256_CCM (0xc0a7)");
			HashtableHelpers.b(table, 0xc0a8, "TLS_PSK_WITH_AES_128_CCM_8 (0xc0a8)");
			HashtableHelpers.b(table, 0xc0a9, "TLS_PSK_WITH_AES_256_CCM_8 (0xc0a9)");
			HashtableHelpers.b(table, 0xc0aa, "TLS_PSK_DHE_WITH_AES_128_CCM_8 (0xc0aa)");
			HashtableHelpers.b(table, 0xc0ab, "TLS_PSK_DHE_WITH_AES_256_CCM_8 (0xc0ab)");
			HashtableHelpers.b(table, 0xc0ac, "TLS_ECDHE_ECDSA_WITH_AES_128_CCM (0xc0ac)");
			HashtableHelpers.b(table, 0xc0ad, "TLS_ECDHE_ECDSA_WITH_AES_256_CCM (0xc0ad)");
			HashtableHelpers.b(table, 0xc0ae, "TLS_ECDHE_ECDSA_WITH_AES_128_CCM_8 (0xc0ae)");
			HashtableHelpers.b(table, 0xc0af, "TLS_ECDHE_ECDSA_WITH_AES_256_CCM_8 (0xc0af)");
			HashtableHelpers.b(table, 0xcc13, "TLS_ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 (0xcc13)");
			HashtableHelpers.b(table, 0xcc14, "TLS_ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 (0xcc14)");
			HashtableHelpers.b(table, 0xcc15, "TLS_DHE_RSA_WITH_CHACHA20_POLY1305_SHA256 (0xcc15)");
			HashtableHelpers.b(table, 0xfefe, "SSL_RSA_FIPS_WITH_DES_CBC_SHA (0xfefe)");
			HashtableHelpers.b(table, 0xfeff, "SSL_RSA_FIPS_WITH_3DES_EDE_CBC_SHA (0xfeff)");
			HashtableHelpers.b(table, 0xffe0, "SSL_RSA_FIPS_WITH_3DES_EDE_CBC_SHA (0xffe0)");
			HashtableHelpers.b(table, 0xffe1, "SSL_RSA_FIPS_WITH_DES_CBC_SHA (0xffe1)");
			HashtableHelpers.b(table, 0x010080, "SSL2_RC4_128_WITH_MD5 (0x010080)");
			HashtableHelpers.b(table, 0x020080, "SSL2_RC4_128_EXPORT40_WITH_MD5 (0x020080)");
			HashtableHelpers.b(table, 0x030080, "SSL2_RC2_128_CBC_WITH_MD5 (0x030080)");
			HashtableHelpers.b(table, 0x040080, "SSL2_RC2_128_CBC_EXPORT40_WITH_MD5 (0x040080)");
			HashtableHelpers.b(table, 0x050080, "SSL2_IDEA_128_CBC_WITH_MD5 (0x050080)");
			HashtableHelpers.b(table, 0x060040, "SSL2_DES_64_CBC_WITH_MD5 (0x060040)");
			HashtableHelpers.b(table, 0x0700c0, "SSL2_DES_192_EDE3_CBC_WITH_MD5 (0x0700c0)");
			HashtableHelpers.b(table, 0x1301, "TLS_AES_128_GCM_SHA256 (0x1301)");
			HashtableHelpers.b(table, 0x1302, "TLS_AES_256_GCM_SHA384 (0x1302)");
			HashtableHelpers.b(table, 0x1303, "TLS_CHACHA20_POLY1305_SHA256 (0x1303)");
			HashtableHelpers.b(table, 0x1304, "TLS_AES_256_GCM_SHA384 (0x1304)");
			HashtableHelpers.b(table, 0x1305, "TLS_AES_128_GCM_SHA256 (0x1305)");
			return table;
		}

		/// <summary>
		/// Runs once, before the class is first used. The four tables are created first because the
		/// loop at the end fills them. Every prototype is assigned before the preference array
		/// refers to it, since an unassigned field would put a null entry there and Ce() would then
		/// throw.
		/// </summary>
		static TlsCipherSuite() {
			suitesByCode = new Hashtable();
			supportedSuites = new THB();
			// e() and C() each return new collections, and these two assignments are their only
			// callers in the class.
			suiteNames = e();
			whitelist = C();

			// SSL 3.0 MAC padding (pad1 and pad2) for MD5 and SHA-1
			Q = new byte[] { 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36
			};

			dtp = new byte[] { 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 
				0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36
			};

			dtq = new byte[] { 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C
			};

			dtr = new byte[] { 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 
				0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C
			};

			// TLS 1.3 suites carry no key exchange of their own
			dts = new TlsCipherSuite("TLS_AES_128_GCM_SHA256", 0x1301, 0, 3, "AES-GCM", 128, 1, 0, 772);
			// Arguments: name, code, key exchange kind, hash kind, cipher name, key bits, PRF,
			// verify-data length and, when present, lowest version. This suite gets keyLength 256
			// / 8 = 32 and PRF 2 for its SHA-384 hash. TlsCryptoFactory has no "AES-GCM" cipher,
			// so H refuses every AES-GCM suite.
			dtt = new TlsCipherSuite("TLS_AES_256_GCM_SHA384", 0x1302, 0, 4, "AES-GCM", 256, 2, 0, 772);
			// TlsCryptoFactory returns null for "CHACHA20-POLY1305" from both factories, so H on a
			// copy of this suite throws CryptographicException.
			M = new TlsCipherSuite("TLS_CHACHA20_POLY1305_SHA256", 0x1303, 0, 3, "CHACHA20-POLY1305", 256, 1, 0, 772);

			// Suites built without a ninth argument take 768 through the eight-argument
			// constructor. Here 771 keeps this SHA-256 suite out of any offer or choice whose
			// maxVersion is lower.
			dtu = new TlsCipherSuite("TLS_DHE_RSA_WITH_AES_256_CBC_SHA256", 0x006B, 7, 3, "AES", 256, 1, 12, 771);
			dtv = new TlsCipherSuite("TLS_DHE_DSS_WITH_AES_256_CBC_SHA256", 0x006A, 5, 3, "AES", 256, 1, 12, 771);
			B = new TlsCipherSuite("TLS_DHE_RSA_WITH_AES_256_CBC_SHA", 0x0039, 7, 2, "AES", 256, 1, 12);
			dtw = new TlsCipherSuite("TLS_DHE_DSS_WITH_AES_256_CBC_SHA", 0x0038, 5, 2, "AES", 256, 1, 12);
			dtx = new TlsCipherSuite("TLS_DHE_RSA_WITH_AES_128_CBC_SHA256", 0x0067, 7, 3, "AES", 128, 1, 12, 771);
			c = new TlsCipherSuite("TLS_DHE_DSS_WITH_AES_128_CBC_SHA256", 0x0040, 5, 3, "AES", 128, 1, 12, 771);
			h = new TlsCipherSuite("TLS_DHE_RSA_WITH_AES_128_CBC_SHA", 0x0033, 7, 2, "AES", 128, 1, 12);
			E = new TlsCipherSuite("TLS_DHE_DSS_WITH_AES_128_CBC_SHA", 0x0032, 5, 2, "AES", 128, 1, 12);
			// 3DES keys are given as 192 bits, so keyLength is 24 bytes. The cipher's block size
			// of 64 bits makes T() return 8.
			dty = new TlsCipherSuite("TLS_DHE_RSA_WITH_3DES_EDE_CBC_SHA", 0x0016, 7, 2, "3DES", 192, 1, 12);
			u = new TlsCipherSuite("TLS_DHE_DSS_WITH_3DES_EDE_CBC_SHA", 0x0013, 5, 2, "3DES", 192, 1, 12);
			g = new TlsCipherSuite("TLS_DHE_RSA_WITH_DES_CBC_SHA", 0x0015, 7, 2, "DES", 64, 1, 12);
			n = new TlsCipherSuite("TLS_DHE_DSS_WITH_DES_CBC_SHA", 0x0012, 5, 2, "DES", 64, 1, 12);
			// Kinds 6 and 8, like 2 and 10, mark export suites: CK is true for them and x and y
			// drop them unless export is allowed. l() sizes their key as 8 bytes for DES instead
			// of 40 / 8 = 5.
			O = new TlsCipherSuite("TLS_DHE_DSS_EXPORT_WITH_DES40_CBC_SHA", 0x0011, 6, 2, "DES", 40, 1, 12);
			dtz = new TlsCipherSuite("TLS_DHE_RSA_EXPORT_WITH_DES40_CBC_SHA", 0x0014, 8, 2, "DES", 40, 1, 12);
			j = new TlsCipherSuite("TLS_RSA_WITH_AES_256_CBC_SHA256", 0x003D, 1, 3, "AES", 256, 1, 12, 771);
			A = new TlsCipherSuite("TLS_DH_ANON_WITH_AES_256_CBC_SHA256", 0x006D, 9, 3, "AES", 256, 1, 12, 771);
			dua = new TlsCipherSuite("TLS_RSA_WITH_AES_256_CBC_SHA", 0x0035, 1, 2, "AES", 256, 1, 12);
			L = new TlsCipherSuite("TLS_DH_ANON_WITH_AES_256_CBC_SHA", 0x003A, 9, 2, "AES", 256, 1, 12);
			v = new TlsCipherSuite("TLS_RSA_WITH_AES_128_CBC_SHA256", 0x003C, 1, 3, "AES", 128, 1, 12, 771);
			p = new TlsCipherSuite("TLS_DH_ANON_WITH_AES_128_CBC_SHA256", 0x006C, 9, 3, "AES", 128, 1, 12, 771);
			F = new TlsCipherSuite("TLS_RSA_WITH_AES_128_CBC_SHA", 0x002F, 1, 2, "AES", 128, 1, 12);
			dub = new TlsCipherSuite("TLS_DH_ANON_WITH_AES_128_CBC_SHA", 0x0034, 9, 2, "AES", 128, 1, 12);
			duc = new TlsCipherSuite("TLS_RSA_WITH_3DES_EDE_CBC_SHA", 0x000A, 1, 2, "3DES", 192, 1, 12);
			ry = new TlsCipherSuite("TLS_DH_ANON_WITH_3DES_EDE_CBC_SHA", 0x001B, 9, 2, "3DES", 192, 1, 12);
			rr = new TlsCipherSuite("TLS_RSA_WITH_DES_CBC_SHA", 0x0009, 1, 2, "DES", 64, 1, 12);
			rM = new TlsCipherSuite("TLS_DH_ANON_WITH_DES_CBC_SHA", 0x001A, 9, 2, "DES", 64, 1, 12);
			rT = new TlsCipherSuite("TLS_RSA_EXPORT_WITH_DES40_CBC_SHA", 0x0008, 2, 2, "DES", 40, 1, 12);
			rD = new TlsCipherSuite("TLS_DH_anon_EXPORT_WITH_DES40_CBC_SHA", 0x0019, 10, 2, "DES", 40, 1, 12);
			// TlsCryptoFactory has no "RC4" cipher, so H throws for all three RC4 suites. Hash
			// kind 1 here selects HMACMD5 and the 48-byte pad arrays.
			rB = new TlsCipherSuite("TLS_RSA_WITH_RC4_128_MD5", 0x0004, 1, 1, "RC4", 128, 1, 12);
			rI = new TlsCipherSuite("TLS_RSA_WITH_RC4_128_SHA", 0x0005, 1, 2, "RC4", 128, 1, 12);
			rx = new TlsCipherSuite("TLS_DH_anon_WITH_RC4_128_MD5", 0x0018, 9, 1, "RC4", 128, 1, 12);
			rc = new TlsCipherSuite("TLS_RSA_WITH_AES_128_GCM_SHA256", 0x009C, 1, 3, "AES-GCM", 128, 1, 12, 771);
			rh = new TlsCipherSuite("TLS_RSA_WITH_AES_256_GCM_SHA384", 0x009D, 1, 4, "AES-GCM", 256, 2, 12, 771);
			rE = new TlsCipherSuite("TLS_DHE_RSA_WITH_AES_128_GCM_SHA256", 0x009E, 7, 3, "AES-GCM", 128, 1, 12, 771);
			rk = new TlsCipherSuite("TLS_DHE_RSA_WITH_AES_256_GCM_SHA384", 0x009F, 7, 4, "AES-GCM", 256, 2, 12, 771);
			ru = new TlsCipherSuite("TLS_DH_RSA_WITH_AES_128_GCM_SHA256", 0x00A0, 4, 3, "AES-GCM", 128, 1, 12, 771);
			rg = new TlsCipherSuite("TLS_DH_RSA_WITH_AES_256_GCM_SHA384", 0x00A1, 4, 4, "AES-GCM", 256, 2, 12, 771);
			rn = new TlsCipherSuite("TLS_DHE_DSS_WITH_AES_128_GCM_SHA256", 0x00A2, 5, 3, "AES-GCM", 128, 1, 12, 771);
			rO = new TlsCipherSuite("TLS_DHE_DSS_WITH_AES_256_GCM_SHA384", 0x00A3, 5, 4, "AES-GCM", 256, 2, 12, 771);
			rs = new TlsCipherSuite("TLS_DH_DSS_WITH_AES_128_GCM_SHA256", 0x00A4, 3, 3, "AES-GCM", 128, 1, 12, 771);
			rj = new TlsCipherSuite("TLS_DH_DSS_WITH_AES_256_GCM_SHA384", 0x00A5, 3, 4, "AES-GCM", 256, 2, 12, 771);
			rA = new TlsCipherSuite("TLS_DH_anon_WITH_AES_128_GCM_SHA256", 0x00A6, 9, 3, "AES-GCM", 128, 1, 12, 771);
			rq = new TlsCipherSuite("TLS_DH_anon_WITH_AES_256_GCM_SHA384", 0x00A7, 9, 4, "AES-GCM", 256, 2, 12, 771);
			// 769 is the lowest version given to the ECC CBC suites that use a SHA-1 MAC. Their
			// SHA-256 and SHA-384 versions further down use 771.
			rL = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_3DES_EDE_CBC_SHA", 0xC003, 13, 2, "3DES", 192, 1, 12, 769);
			rv = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_AES_128_CBC_SHA", 0xC004, 13, 2, "AES", 128, 1, 12, 769);
			rp = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_AES_256_CBC_SHA", 0xC005, 13, 2, "AES", 256, 1, 12, 769);
			rF = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA", 0xC008, 11, 2, "3DES", 192, 1, 12, 769);
			rw = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA", 0xC009, 11, 2, "AES", 128, 1, 12, 769);
			rZ = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA", 0xC00A, 11, 2, "AES", 256, 1, 12, 769);
			My = new TlsCipherSuite("TLS_ECDH_RSA_WITH_3DES_EDE_CBC_SHA", 0xC00D, 14, 2, "3DES", 192, 1, 12, 769);
			Mr = new TlsCipherSuite("TLS_ECDH_RSA_WITH_AES_128_CBC_SHA", 0xC00E, 14, 2, "AES", 128, 1, 12, 769);
			MM = new TlsCipherSuite("TLS_ECDH_RSA_WITH_AES_256_CBC_SHA", 0xC00F, 14, 2, "AES", 256, 1, 12, 769);
			MT = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_3DES_EDE_CBC_SHA", 0xC012, 12, 2, "3DES", 192, 1, 12, 769);
			MD = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA", 0xC013, 12, 2, "AES", 128, 1, 12, 769);
			MB = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA", 0xC014, 12, 2, "AES", 256, 1, 12, 769);
			MI = new TlsCipherSuite("TLS_ECDH_ANON_WITH_3DES_EDE_CBC_SHA", 0xC017, 15, 2, "3DES", 192, 1, 12, 769);
			Mx = new TlsCipherSuite("TLS_ECDH_ANON_WITH_AES_128_CBC_SHA", 0xC018, 15, 2, "AES", 128, 1, 12, 769);
			Mc = new TlsCipherSuite("TLS_ECDH_ANON_WITH_AES_256_CBC_SHA", 0xC019, 15, 2, "AES", 256, 1, 12, 769);
			Mh = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA256", 0xC023, 11, 3, "AES", 128, 1, 12, 771);
			ME = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA384", 0xC024, 11, 4, "AES", 256, 2, 12, 771);
			Mk = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_AES_128_CBC_SHA256", 0xC025, 13, 3, "AES", 128, 1, 12, 771);
			Mu = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_AES_256_CBC_SHA384", 0xC026, 13, 4, "AES", 256, 2, 12, 771);
			Mg = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA256", 0xC027, 12, 3, "AES", 128, 1, 12, 771);
			Mn = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA384", 0xC028, 12, 4, "AES", 256, 2, 12, 771);
			MO = new TlsCipherSuite("TLS_ECDH_RSA_WITH_AES_128_CBC_SHA256", 0xC029, 14, 3, "AES", 128, 1, 12, 771);
			Ms = new TlsCipherSuite("TLS_ECDH_RSA_WITH_AES_256_CBC_SHA384", 0xC02A, 14, 4, "AES", 256, 2, 12, 771);
			Mj = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_AES_128_GCM_SHA256", 0xC02B, 11, 3, "AES-GCM", 128, 1, 12, 771);
			MA = new TlsCipherSuite("TLS_ECDHE_ECDSA_WITH_AES_256_GCM_SHA384", 0xC02C, 11, 4, "AES-GCM", 256, 2, 12, 771);
			Mq = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_AES_128_GCM_SHA256", 0xC02D, 13, 3, "AES-GCM", 128, 1, 12, 771);
			ML = new TlsCipherSuite("TLS_ECDH_ECDSA_WITH_AES_256_GCM_SHA384", 0xC02E, 13, 4, "AES-GCM", 256, 2, 12, 771);
			Mv = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256", 0xC02F, 12, 3, "AES-GCM", 128, 1, 12, 771);
			Mp = new TlsCipherSuite("TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384", 0xC030, 12, 4, "AES-GCM", 256, 2, 12, 771);
			MF = new TlsCipherSuite("TLS_ECDH_RSA_WITH_AES_128_GCM_SHA256", 0xC031, 14, 3, "AES-GCM", 128, 1, 12, 771);
			Mw = new TlsCipherSuite("TLS_ECDH_RSA_WITH_AES_256_GCM_SHA384", 0xC032, 14, 4, "AES-GCM", 256, 2, 12, 771);

			// preference order
			TlsCipherSuite[] suites = new TlsCipherSuite[] { 
				dtt, M, dts, MA, Mj, Mv, Mp, ML, rh, rc, 
				Mq, rO, rk, Mw, MF, rE, rn, ru, rg, rs, 
				rj, ME, Mh, Mu, dtv, j, Mn, Ms, dtu, dtx, 
				Mg, v, Mk, MO, c, dua, rZ, MB, rp, B, 
				MM, dtw, F, MD, rw, rv, Mr, h, E, rF, 
				MT, rL, My, dty, u, duc, rr, g, n, rB, 
				rI, O, dtz, rT, rq, rA, A, Mc, L, p, 
				Mx, dub, MI, ry, rM, rD, rx
			};

			// Both tables start empty, so each code in the array is entered exactly as listed.
			supportedSuites.Clear();
			suitesByCode.Clear();
			// Every prototype goes into suitesByCode. Only suites whose code has bits 16 to 23
			// clear and whose key exchange is not anonymous (CN) also join supportedSuites, in the
			// array's order, and that order is the order x offers them.
			for (int index = 0; index < suites.Length; index++) {
				HashtableHelpers.b(suitesByCode, suites[index].Ce(), suites[index]);
				// Example: 0x003A, TLS_DH_ANON_WITH_AES_256_CBC_SHA (kind 9), is indexed by code
				// but never offered by x. y can still choose it when a client offers it and no
				// certificate is required.
				if ((suites[index].Ce() & 0xFF0000) == 0 && !suites[index].CN())
					supportedSuites.Add(suites[index]);
			}
		}

		/// <summary>
		/// Sets the lowest version to 768. Hm also goes through this constructor.
		/// </summary>
		public TlsCipherSuite(string suiteName, int suiteCode, int keyExchangeType, int hashType, string cipherName, int keyBits, int prf, int verifyLength): this(suiteName, suiteCode, keyExchangeType, hashType, cipherName, keyBits, prf, verifyLength, 768)
		{
		}

		/// <summary>
		/// Only stores the values: nothing is validated, and the cipher and HMAC are created later
		/// by H.
		/// </summary>
		public TlsCipherSuite(string suiteName, int suiteCode, int keyExchangeType, int hashType, string cipherName, int keyBits, int prf, int verifyLength, int version)
		{
			name = suiteName;
			this.code = suiteCode;
			keyExchange = keyExchangeType;
			hashAlgorithm = hashType;
			prfAlgorithm = prf;
			verifyDataLength = verifyLength;
			algorithmName = cipherName;
			// Integer division: 40 gives 5, 64 gives 8, 192 gives 24 and 256 gives 32 bytes.
			keyLength = keyBits / 8;
			this.protocolVersion = version;
		}

		/// <summary>
		/// Creates this instance's cipher and HMAC. It must run once before any key, IV, size,
		/// transform or MAC call. preferPlatform makes k try the platform factory before the
		/// managed one.
		/// </summary>
		public void H(bool preferPlatform)
		{
			cipher = k(algorithmName, preferPlatform);
			// With TlsCryptoFactory as it stands, "AES-GCM", "CHACHA20-POLY1305" and "RC4" come
			// back null from both factories, so this throw is what refuses those suites.
			if (cipher == null) {
				throw new CryptographicException("Cipher Algorithm '" + algorithmName + "' not supported");
			}

			// Non-AEAD ciphers run in CBC mode with no padding. Every buffer passed to b or s must
			// therefore be a whole number of blocks: 16 bytes for AES, 8 for DES and 3DES.
			if (!Ul()) {
				// all suites except for AEAD suites use CBC without padding
				TlsCryptoFactory.f(cipher, CipherMode.CBC);
				TlsCryptoFactory.w(cipher, PaddingMode.None);
			}
			else if (cipher is ConfigurableCipher) {
				((ConfigurableCipher)cipher).D(true);
			}
			// The HMAC follows the hash kind through Cd and HH. If neither factory knows the name,
			// it can be null.
			hmac = Cd();
		}

		/// <summary><b>ReadOnly</b> Gets the cryptographic algorithm name</summary>
		public string N()
		{
			return algorithmName;
		}

		/// <summary><b>ReadOnly</b> Gets the Hash algorithm output byte size</summary>
		public int x()
		{
			// Hash size in bits divided by 8: HMACMD5 gives 16, HMACSHA1 gives 160 / 8 = 20,
			// HMACSHA256 gives 32 and HMACSHA384 gives 48. If H has not run, hmac is null and
			// reading the size throws.
			return TlsCryptoFactory.T((HashAlgorithm)hmac) / 8;
		}

		/// <summary><b>ReadOnly</b> Gets the block size of the cipher</summary>
		public int J()
		{
			// Bits, not bytes: 128 for AES and 64 for DES and 3DES. T() divides by 8.
			return cipher.BlockSize;
		}

		/// <summary><b>ReadOnly</b> Gets the key length, in bytes, for the cipher suite</summary>
		public int q()
		{
			return keyLength;
		}

		/// <summary>
		/// Key material size in bytes. Export suites (CK) use a fixed 8 for DES and 16 for any
		/// other cipher; all other suites use keyLength. For example,
		/// TLS_RSA_EXPORT_WITH_DES40_CBC_SHA gives 8 although its keyLength is 5, and
		/// TLS_RSA_WITH_AES_256_CBC_SHA gives 32.
		/// </summary>
		public int l()
		{
			int l;
			if (CK()) {
				l = algorithmName.Equals("DES") ? 8 : 16;
			}
			else {
				l = q();
			}

			return l;
		}

		/// <summary>
		/// <b>ReadOnly</b> Gets the IV length in bytes: 12 for the TLS 1.3 suites, otherwise the cipher block size in bytes.
		/// </summary>
		public int T()
		{
			int T;
			// Only the codes 0x1301 to 0x1303 get the fixed 12. Every other suite, AEAD or not,
			// uses the block size, e.g. 128 / 8 = 16 for AES and 64 / 8 = 8 for 3DES.
			if (code == 0x1301 || code == 0x1302 || code == 0x1303) {
				T = 12;
			}
			else {
				T = J() / 8;
			}

			return T;
		}

		/// <summary><b>ReadOnly</b> Gets the key-exchange algorithm for this cipher suite</summary>
		public int H()
		{
			return keyExchange;
		}

		/// <summary>
		/// <b>ReadOnly</b> Gets the key exchange algorithm for the cipher suite in human readable text.
		/// If the key exchange method is unknown, then null is returned.
		/// </summary>
		public string UC()
		{
			string UC;
			// Kind 0, used by the TLS 1.3 suites, and any value above 15 fall to the default and
			// give null.
			switch (H()) {
				case 1:
				case 2:
					UC = "RSA";
					break;

				case 3:
				case 4:
					UC = "DH";
					break;

				case 13:
				case 14:
					UC = "ECDH";
					break;

				case 5:
				case 6:
				case 7:
				case 8:
					UC = "DH Ephemeral";
					break;

				case 11:
					UC = "ECDH Ephemeral ECDSA";
					break;

				case 12:
					UC = "ECDH Ephemeral RSA";
					break;

				case 9:
				case 10:
					UC = "DH Anonymous";
					break;

				case 15:
					UC = "ECDH Anonymous";
					break;

				default:
					UC = null;
					break;
			}

			return UC;
		}

		/// <summary>
		/// Call this before the first UT or UH, because the transforms are created once with the
		/// key and IV present at that moment.
		/// </summary>
		public void f(byte[] key, byte[] iv)
		{
			// A null or empty iv leaves the cipher's current IV in place. A non-empty one is set
			// before the key.
			if (iv != null && iv.Length > 0)
				TlsCryptoFactory.q(cipher, iv);
			TlsCryptoFactory.N(cipher, key);
		}

		/// <summary>
		/// Returns the cipher's key through the factory. Needs H first.
		/// </summary>
		public byte[] Ue()
		{
			return TlsCryptoFactory.b(cipher);
		}

		/// <summary>Initializes the HMAC function to use the specified key (hashing secret)</summary>
		public void J(byte[] key)
		{
			// Keys the live HMAC and keeps the caller's array itself in macKey. A later change to
			// that array is visible through UJ.
			TlsCryptoFactory.P(hmac, key);
			macKey = key;
		}

		/// <summary>
		/// Stores the reference as given; UN returns the same array.
		/// </summary>
		public void w(byte[] data)
		{
			auxData = data;
		}

		public byte[] UN()
		{
			return auxData;
		}

		/// <summary>
		/// Returns the AEAD tag length in bytes if the cipher is an AEAD cipher, otherwise zero.
		/// </summary>
		public int Ux()
		{
			// 16 bytes matches the 128 tag bits that G passes to both AEAD transforms. Non-AEAD
			// suites report 0.
			return Ul() ? 16 : 0;
		}

		public byte[] UJ()
		{
			return macKey;
		}


		/// <summary>
		/// A type test against the StreamCipher base. It is false while cipher is still null.
		/// </summary>
		public bool Uq()
		{
			return cipher is StreamCipher;
		}

		/// <summary>
		/// A type test against the AeadCipher base. b, s, G, Ux and H all branch on it, and it is
		/// false before H runs.
		/// </summary>
		public bool Ul()
		{
			return cipher is AeadCipher;
		}

		/// <summary>
		/// Created on first use and then reused, so successive calls continue one CBC chain across
		/// records instead of restarting from the IV. f must set the key and IV before the first
		/// call.
		/// </summary>
		public ICryptoTransform UT()
		{
			if (encryptor == null)
				encryptor = cipher.CreateEncryptor();
			return encryptor;
		}

		/// <summary>
		/// Cached like UT, but with separate state. Decrypting does not disturb the encrypting
		/// chain.
		/// </summary>
		public ICryptoTransform UH()
		{
			if (decryptor == null)
				decryptor = cipher.CreateDecryptor();
			return decryptor;
		}

		public byte[] CR()
		{
			byte[] CR;
			// Only kind 1 (MD5) gets the 48-byte arrays; SHA-1 and every other kind get the
			// 40-byte ones.
			if (hashAlgorithm == 1) {
				CR = Q;
			}
			else {
				CR = dtp;
			}

			return CR;
		}

		public byte[] CU()
		{
			byte[] CU;
			if (hashAlgorithm == 1) {
				// Same kind test as CR: kind 1 gets the 48-byte 0x5C array, and any other kind
				// gets the 40-byte one.
				CU = dtq;
			}
			else {
				CU = dtr;
			}

			return CU;
		}

		/// <summary>
		/// Maps the suite's hash algorithm to a digest name
		/// </summary>
		public string CC()
		{
			string CC;
			// Kinds 1 to 5 have names. HH has HMAC cases only for 1 to 4, so a kind-5 name here
			// has no HMAC counterpart.
			switch (hashAlgorithm) {
				case 1:
					CC = "MD5";
					break;

				case 2:
					CC = "SHA1";
					break;

				case 3:
					CC = "SHA256";
					break;

				case 4:
					CC = "SHA384";
					break;

				case 5:
					CC = "SHA512";
					break;

				default:
					CC = null;
					break;
			}

			return CC;
		}

		/// <summary>Gets the Hash Algorithm set for this cipher suite</summary>
		public int Cy()
		{
			return hashAlgorithm;
		}

		/// <summary>
		/// Computes the HMAC over data with the key last set by J(byte[]). It needs H to have
		/// created hmac first.
		/// </summary>
		public byte[] k(byte[] data)
		{
			return hmac.ComputeHash(data);
		}

		/// <summary>
		/// For AEAD suites this must run before each b or s, since it sets the nonce and associated
		/// data. A non-empty tag sets up the decryptor with the expected tag; otherwise the
		/// encryptor is set up. Non-AEAD suites return at once.
		/// </summary>
		public void G(byte[] nonce, byte[] associatedData, byte[] tag)
		{
			if (!Ul()) {
				return;
			}

			// An empty tag counts as no tag, so it selects the encrypting side.
			if (tag != null && tag.Length > 0) {
				AeadDecryptor decryptTransform = (AeadDecryptor)UH();
				// Passes 128 tag bits, matching the 16 bytes reported by Ux.
				decryptTransform.Wc(nonce, associatedData, tag, 128);
			}
			else{
				AeadEncryptor encryptTransform = (AeadEncryptor)UT();
				encryptTransform.SL(nonce, associatedData, 128);
			}
		}


		/// <summary>
		/// Encrypts one buffer. For non-AEAD suites the ciphertext is written back into plain, and
		/// that same array is returned. Its length must be a multiple of the block size because
		/// padding is off. For AEAD suites a new array is returned, holding the ciphertext followed
		/// by the tag from ME.
		/// </summary>
		public byte[] b(byte[] plain)
		{
			ICryptoTransform transform = UT();
			byte[] l = plain;
			if (Ul()) {
				byte[] encrypted = transform.TransformFinalBlock(plain, 0, plain.Length);
				l = ByteArrayJoiner.o(encrypted, ((AeadTransform)transform).ME());
			}
			else {
				// Input and output are the same array at offset 0, so the caller's plaintext is
				// overwritten.
				int written = transform.TransformBlock(plain, 0, plain.Length, l, 0);
			}

			return l;
		}

		/// <summary>
		/// The counterpart of b. Non-AEAD suites decrypt in place into the given array and return
		/// it. AEAD suites return the new array from TransformFinalBlock, after G has passed the
		/// expected tag to the decryptor.
		/// </summary>
		public byte[] s(byte[] encrypted)
		{
			ICryptoTransform transform = UH();
			byte[] l = encrypted;
			if (Ul()) {
				l = transform.TransformFinalBlock(encrypted, 0, encrypted.Length);
			}
			else {
				// As in b, input and output are the same array, so the ciphertext buffer ends up
				// holding the plaintext.
				int written = transform.TransformBlock(encrypted, 0, encrypted.Length, l, 0);
			}

			return l;
		}

		/// <summary>Gets the name of this cipher suite, e.g. TLS_RSA_WITH_AES_128_CBC_SHA</summary>
		/// <returns>Name of current cipher suite</returns>
		public string Cv()
		{
			return name;
		}

		/// <summary><b>ReadOnly</b> Gets the numeric TLS code for this cipher suite</summary>
		/// <returns>Current cipher suite's TLS code</returns>
		public int Ce()
		{
			return this.code;
		}

		/// <summary>
		/// Anonymous key exchange: kinds 9 and 10 (DH) and 15 (ECDH). These suites stay out of
		/// supportedSuites, and y lets them through without a certificate.
		/// </summary>
		public bool CN()
		{
			return keyExchange == 9 || keyExchange == 10 || keyExchange == 15;
		}

		/// <summary>
		/// The kinds an RSA certificate can serve in y: 1, 2, 4, 7, 8 and 12.
		/// </summary>
		public bool Cp()
		{
			return keyExchange == 1 || keyExchange == 2 || keyExchange == 4 || keyExchange == 7 || keyExchange == 8 || keyExchange == 12;
		}

		/// <summary>
		/// The kinds a DSA certificate can serve in y: 3, 5 and 6.
		/// </summary>
		public bool CB()
		{
			return keyExchange == 3 || keyExchange == 5 || keyExchange == 6;
		}

		/// <summary>
		/// Export kinds 2, 6, 8 and 10. x and y drop them unless export is allowed, and l() gives
		/// them fixed key sizes.
		/// </summary>
		public bool CK()
		{
			return keyExchange == 2 || keyExchange == 8 || keyExchange == 6 || keyExchange == 10;
		}

		/// <summary>
		/// Every ECC kind that y accepts for an EC or EdDSA certificate, ephemeral or fixed.
		/// </summary>
		public bool Cx()
		{
			return CW() || CJ();
		}

		/// <summary>
		/// Fixed ECDH kinds 13 and 14, plus anonymous ECDH 15. In y these also need the client to
		/// list the certificate's own group.
		/// </summary>
		public bool CJ()
		{
			return keyExchange == 13 || keyExchange == 14 || keyExchange == 15;
		}

		/// <summary>
		/// Ephemeral ECDH signed with the certificate: 11 (ECDSA) and 12 (RSA).
		/// </summary>
		public bool CW()
		{
			return keyExchange == 11 || keyExchange == 12;
		}

		/// <summary>Checks whether the given cipher list names this cipher suite</summary>
		/// <param name="cipherList">Cipher list to search</param>
		public bool V(string cipherList)
		{
			// The name is upper-cased but the list is not, so the list must hold upper-case names.
			// The test is an ordinal substring match, so TLS_RSA_WITH_AES_128_CBC_SHA is also
			// found in a list that holds only TLS_RSA_WITH_AES_128_CBC_SHA256.
			return cipherList.IndexOf(name.ToUpper(CultureInfo.InvariantCulture), StringComparison.Ordinal) >= 0;
		}

		/// <summary>
		/// Returns the suite's PRF value for the given protocol version, or zero when it does not apply
		/// </summary>
		/// <param name="version"></param>
		public int Z(int version)
		{
			// Returns the PRF only for 771 or for a version TlsVersions.G accepts (0x0304 or
			// 0x7Fxx). For example, Z(769) is 0 while Z(0x7F1C) returns prfAlgorithm. The cast
			// keeps only the low 16 bits.
			return (version == 771 || TlsVersions.G((short)(version & 0xFFFF))) ? prfAlgorithm : 0;
		}

		/// <summary>
		/// 12, or 0 for the TLS 1.3 suites, as built in the static constructor.
		/// </summary>
		public int CO()
		{
			return verifyDataLength;
		}

		/// <summary>
		/// Returns the code of the supported cipher suite with the given name, or -1
		/// </summary>
		/// <param name="cipher"></param>
		/// <param name="useWhitelist"></param>
		internal static int C(string cipher, bool useWhitelist)
		{
			// The whitelist test runs first, on the upper-cased argument, so a name outside C()
			// gives -1 even when the suite is supported.
			if (useWhitelist && !whitelist.Contains(cipher.ToUpper(CultureInfo.InvariantCulture))) {
				return -1;
			}

			for (int index = 0; index < supportedSuites.l(); index++) {
				// Only supportedSuites is searched, so anonymous suites give -1 here.
				if (TlsTextHelpers.Xf(((TlsCipherSuite)supportedSuites.P(index)).name, cipher)) {
					return ((TlsCipherSuite)supportedSuites.P(index)).code;
				}
			}

			return -1;
		}


		/// <summary>Gets the codes of the cipher suites to offer</summary>
		public static int[] x(string cipherList, int maxVersion, bool allowExport, int protocols, bool whitelistOnly)
		{
			// Starts from a copy of supportedSuites in preference order, so the removals below
			// leave the shared list alone.
			THB candidates = new THB();
			for (int index = 0; index < supportedSuites.l(); index++) {
				candidates.Add(supportedSuites.P(index));
			}

			// an explicit cipher list replaces the defaults
			if (cipherList.IndexOf("*", StringComparison.Ordinal) == -1) {
				// A list without '*' is passed to TlsTextHelpers.b with ';'. Each resulting name
				// is then looked up by HU with an exact, case-sensitive match. The offer follows
				// the list's order, and unknown or anonymous names drop out without error.
				string[] names = TlsTextHelpers.b(cipherList, ";", true);
				candidates = new THB();
				for (int index = 0; index < names.Length; index++) {
					TlsCipherSuite suite = HU(names[index]);
					if (suite != null) {
						candidates.Add(suite);
					}
				}
			}

			// drop export suites
			if (!allowExport) {
				// Rebuilds the list without export suites (CK) and keeps the remaining order.
				THB previous = candidates;
				candidates = new THB();
				for (int index = 0; index < previous.l(); index++) {
					TlsCipherSuite suite = (TlsCipherSuite)previous.P(index);
					if (!suite.CK()) {
						candidates.Add(suite);
					}
				}
			}

			// Walks backwards so that removing the entry at index never skips the next one. With
			// maxVersion 769, every 771 and 772 suite goes. With protocols 0x3000 only suites at
			// 772 or above remain, so with both settings nothing is left.
			for (int index = candidates.l() - 1; index >= 0; index--) {
				TlsCipherSuite suite = (TlsCipherSuite)candidates.P(index);

				// always remove suites above the allowed version
				if (suite.protocolVersion > maxVersion) {
					candidates.x(index);
				}
				// remove suites below TLS 1.3 if necessary
				else if (protocols == 0x3000) {
					// Reached only when the version test above passed, so this test can only
					// narrow the list further.
					if (suite.protocolVersion < 772) {
						candidates.x(index);
					}
				}
			}

			// keep only whitelisted suites
			if (whitelistOnly) {
				// Unlike C(string,bool), this tests suite.name exactly as constructed, without
				// upper-casing.
				for (int index = candidates.l() - 1; index >= 0; index--) {
					TlsCipherSuite suite = (TlsCipherSuite)candidates.P(index);
					if (!whitelist.Contains(suite.name)) {
						candidates.x(index);
					}
				}
			}

			// An empty array results when every candidate was filtered out.
			int[] codes = new int[candidates.l()];
			for (int index = 0; index < codes.Length; index++) {
				codes[index] = ((TlsCipherSuite)candidates.P(index)).code;
			}

			return codes;
		}

		/// <summary>
		/// Looks the code up among all prototypes, anonymous ones included, and returns a prepared
		/// copy from Hm, or null for an unknown code. The copy's H throws for ciphers the factory
		/// lacks.
		/// </summary>
		public static TlsCipherSuite I(int suiteCode, bool preferPlatform)
		{
			TlsCipherSuite suite = (TlsCipherSuite)HashtableHelpers.e(suitesByCode, suiteCode);
			return suite == null ? null : suite.Hm(preferPlatform);
		}

		public static TlsCipherSuite y(int[] offered, TlsCertificate certificate, THB supportedGroups, string cipherList, bool certificateRequired, bool allowExport, bool allowTls13, int maxVersion)
		{
			// A '*' anywhere in the list lets every suite pass the V name test.
			bool anyCipher = cipherList.IndexOf("*", StringComparison.Ordinal) >= 0;
			THB candidates = new THB();

			// Stays -1 without an EC or EdDSA certificate, or when CurveNamedGroups has no group
			// for the curve. An EC key on curve 1.2.840.10045.3.1.7 gives 23.
			int certificateGroup = -1;
			// For an EC key the curve OID is decoded from the key's encoded parameters. DecodeOid
			// gives null when these do not start with an OID tag, and P then gives -1.
			if (certificate != null && certificate.QB() == 3) {
				certificateGroup = CurveNamedGroups.P(((EcKey)CertificateKeys.I(certificate)).cor);
			}
			else if (certificate != null && certificate.QB() == 4) {
				certificateGroup = CurveNamedGroups.P(((EcKey)CertificateKeys.G(certificate)).cor);
			}

			// eccSupported becomes true when the client lists any group from 1 to 30.
			// groupSupported becomes true when it lists the certificate's own group.
			bool eccSupported = false;
			bool groupSupported = false;

			// detect client support for local cert requirements
			for (int index = 0; supportedGroups != null && index < supportedGroups.l(); index++) {
				// Entries are unboxed as int, so supportedGroups must hold ints. A null list
				// leaves both flags false, which excludes all ECC suites below.
				int group = (int)supportedGroups.P(index);
				if (TlsNamedGroups.ly(group)) {
					eccSupported = true;
				}

				if (group == certificateGroup) {
					groupSupported = true;
				}
			}

			for (int index = 0; index < offered.Length; index++) {
				// Offered codes without a prototype, such as 0x1304 or unknown values, are
				// skipped.
				TlsCipherSuite suite = (TlsCipherSuite)HashtableHelpers.e(suitesByCode, offered[index]);
				if (suite == null) {
					continue;
				}

				// The export test comes before the anonymous shortcut, so an anonymous export
				// suite is still dropped when export is off.
				if (!allowExport && suite.CK()) {
					continue;
				}

				// V needs the list's names in upper case and matches substrings, as described
				// there.
				if (!anyCipher && !suite.V(cipherList)) {
					continue;
				}

				// anonymous suites need no certificate
				if (suite.CN() && !certificateRequired) {
					// When no certificate is required, anonymous suites are taken even if a
					// certificate is present.
					candidates.Add(suite);
					continue;
				}

				// Past this point every suite needs a certificate.
				if (certificate == null) {
					continue;
				}

				// When allowed, a TLS 1.3 suite (772) is taken for any certificate kind. Otherwise
				// the key kind from QB picks the test: RSA with Cp, DSA with CB, and EC or EdDSA
				// with Cx, but only when the client named some EC group.
				if (allowTls13 && suite.protocolVersion == 772)
					candidates.Add(suite);

				else if (certificate.QB() == 1 && suite.Cp())
					candidates.Add(suite);

				else if (certificate.QB() == 2 && suite.CB())
					candidates.Add(suite);

				else if ((certificate.QB() == 3 || certificate.QB() == 4) && suite.Cx() && eccSupported) {
					// Fixed ECDH suites also need the client to have listed the certificate's own
					// group; ephemeral ones (CW) do not.
					if (suite.CJ() && !groupSupported)
						continue;

					candidates.Add(suite);
				}
			}

			// pick the first suite within the negotiated protocol version
			for (int index = 0; index < candidates.l(); index++) {
				TlsCipherSuite suite = (TlsCipherSuite)candidates.P(index);

				// Skips a suite whose lowest version is above maxVersion, except TLS 1.3 suites
				// when allowTls13 is set. Example: a client offers 0xC02F then 0x002F, the
				// certificate is RSA and maxVersion is 769. 0xC02F (771) is skipped and 0x002F
				// (768) is returned.
				if (suite.protocolVersion > maxVersion && !(suite.protocolVersion == 772 && allowTls13)) {
					continue;
				}

				return suite;
			}

			// Null when nothing fits, including when offered is empty or every suite was filtered
			// out.
			return null;
		}

		public override string ToString()
		{
			// The name, followed by the code formatted by TlsTextHelpers.xP inside "(0x" and ")".
			return name + " (0x" + TlsTextHelpers.xP(this.code, 2, false) + ")";
		}

		/// <summary>Gets a supported TLS cipher suite by name</summary>
		/// <param name="suiteName">Name of supported cipher suite</param>
		/// <returns>TLS cipher suite, if supported otherwise null</returns>
		private static TlsCipherSuite HU(string suiteName)
		{
			// An exact, case-sensitive match over supportedSuites only, so anonymous suites and
			// case variants give null.
			for (int index = 0; index < supportedSuites.l(); index++) {
				TlsCipherSuite suite = (TlsCipherSuite)supportedSuites.P(index);
				if (suiteName.Equals(suite.name)) {
					return suite;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds a separate instance with the same parameters and calls H on it, so its cipher,
		/// HMAC, transforms and keys are not shared with the prototype or other copies. keyLength *
		/// 8 restores the bit count (5 gives 40, 32 gives 256). The eight-argument constructor is
		/// used, so the copy's version field is 768.
		/// </summary>
		public TlsCipherSuite Hm(bool preferPlatform)
		{
			TlsCipherSuite copy = new TlsCipherSuite(name, 
				this.code, 
				keyExchange, 
				hashAlgorithm, 
				algorithmName, 
				keyLength * 8, 
				prfAlgorithm, 
				verifyDataLength);
			copy.H(preferPlatform);
			return copy;
		}

		public KeyedHashAlgorithm Cd()
		{
			// Creates a new HMAC on each call. H stores the one it gets in hmac.
			return HH(hashAlgorithm);
		}

		private static KeyedHashAlgorithm HH(int hashType)
		{
			string hmacName = "";
			// Kinds 1 to 4 map to HMAC names. The platform factory Sw is tried first; it throws
			// CryptographicException when KeyedHashAlgorithm.Create finds nothing. Any exception
			// falls back to the managed bb, which returns null for a name it lacks.
			switch (hashType) {
				case 1: {
						hmacName = "HMACMD5";
						break;
					}
				case 2: {
						hmacName = "HMACSHA1";
						break;
					}
				case 3: {
						hmacName = "HMACSHA256";
						break;
					}
				case 4: {
						hmacName = "HMACSHA384";
						break;
					}
			}

			if (TlsTextHelpers.ju(hmacName))
				return null;

			try {
				return TlsCryptoFactory.Sw(hmacName, true);
			}
			catch (Exception) {
				return TlsCryptoFactory.bb(hmacName);
			}
		}

		/// <summary>
		/// Tries the platform factory first when preferred and swallows any exception from it. The
		/// managed factory then fills in whatever is still null. Both return null for names they
		/// lack, and the caller H turns that null into an exception.
		/// </summary>
		private static SymmetricAlgorithm k(string cipherName, bool preferPlatform)
		{
			SymmetricAlgorithm algorithm = null;

			if (preferPlatform) {
				try {
					algorithm = TlsCryptoFactory.Sb(cipherName, 2);
				}
				catch (Exception) {
				}
			}

			if (algorithm == null)
				algorithm = TlsCryptoFactory.s(cipherName);

			return algorithm;
		}

		/// <summary>
		/// A one-shot HMAC with a fresh instance, so it shares no state with any suite. For
		/// example, q(3, key, data) gives 32 bytes of HMAC-SHA256.
		/// </summary>
		public static byte[] q(int hashType, byte[] key, byte[] data)
		{
			KeyedHashAlgorithm keyedHash = HH(hashType);
			TlsCryptoFactory.P(keyedHash, key);

			byte[] result = keyedHash.ComputeHash(data);
			return (result);
		}

		/// <summary>
		/// Follows HKDF-Expand: block i is the HMAC, under key, of block i-1, info and the byte i.
		/// The blocks are joined and output.Li takes offset 0 and length. Any exception, including
		/// one from a null HMAC, is rethrown as KeyDerivationException.
		/// </summary>
		public static byte[] l(int hashType, byte[] key, byte[] info, int length)
		{
			try {
				KeyedHashAlgorithm keyedHash = HH(hashType);

				// HKDF-Expand (RFC 5869)
				int rounds = length;
				// rounds is the larger of length and the hash size in bytes. It only bounds the
				// loop, which ends as soon as enough bytes exist.
				if (TlsCryptoFactory.T((System.Security.Cryptography.HashAlgorithm)keyedHash) / 8 > rounds)
					rounds = TlsCryptoFactory.T((System.Security.Cryptography.HashAlgorithm)keyedHash) / 8;

				// A length of 0 or less gets one hash length, since rounds is then the hash size.
				// With SHA-256, length 0 gives 32 bytes.
				if (length <= 0)
					length = rounds;

				TlsByteBuffer output = new TlsByteBuffer();
				byte[] previous = new byte[0];
				// Trace for SHA-256 and length 42: round 1 adds 32 bytes, round 2 brings the total
				// to 64, which is at least 42 and ends the loop, and 42 bytes are returned.
				for (int counter = 1; counter <= rounds; counter++) {
					// A fresh keyed HMAC each round, so no hashing state carries over between
					// blocks.
					keyedHash = HH(hashType);
					TlsCryptoFactory.P(keyedHash, key);

					TlsByteBuffer block = new TlsByteBuffer(previous);
					block.T(info);
					// The counter is written as a single byte, starting at 1 as HKDF numbers its
					// blocks.
					block.I((byte)(counter & 0xff));

					byte[] digest = keyedHash.ComputeHash(block.x());

					output.T(digest);
					if (output.G() >= length)
						break;
					previous = digest;
				}

				return output.Li(0, length);
			}
			catch (Exception e) {
				throw new KeyDerivationException(e);
			}
		}

		/// <summary>
		/// Builds the TLS 1.3 HkdfLabel. The writer gets the output length, then the combined
		/// length prefix.Length + label.Length, then prefix and label, then the context's length
		/// and the context. A 6-byte prefix with a 3-byte label gives a label length of 9.
		/// </summary>
		public static byte[] T(byte[] label, int length, byte[] context, byte[] prefix)
		{
			TlsStructureWriter writer = new TlsStructureWriter();

			// TLS 1.3 HkdfLabel structure
			writer.r(length);
			writer.D(prefix.Length + label.Length);
			writer.C(prefix);
			writer.C(label);
			writer.D(context.Length);
			writer.C(context);

			return writer.N();
		}

		/// <summary>
		/// Expand-Label: builds the label with T, then expands secret to length bytes through l, so
		/// length is both encoded in the label and the size of the output.
		/// </summary>
		public static byte[] J(int hashType, byte[] secret, byte[] label, byte[] context, int length, byte[] prefix)
		{
			byte[] hkdfLabel = T(label, length, context, prefix);

			byte[] expanded = l(hashType, secret, hkdfLabel, length);
			return expanded;
		}

		/// <summary>
		/// Same as J, with the output length fixed to the hash size: 32 bytes for kind 3 and 48 for
		/// kind 4. It creates one extra HMAC only to read that size.
		/// </summary>
		public static byte[] s(int hashType, byte[] secret, byte[] label, byte[] context, byte[] prefix)
		{
			byte[] expanded = J(hashType, secret, label, context, TlsCryptoFactory.T((System.Security.Cryptography.HashAlgorithm)HH(hashType)) / 8, prefix);
			return expanded;
		}

		// ECC cipher suites
		public static bool HJ(int suiteCode)
		{
			// Two ranges: 0xC001 to 0xC019 and 0xC023 to 0xC032. For example, 0xC02F is true,
			// while 0xC01A to 0xC022 and 0x009C are false.
			if ((suiteCode >= 0xc001 && suiteCode <= 0xc019) || (suiteCode >= 0xc023 && suiteCode <= 0xc032))
				return true;

			return false;
		}

		// returns true if any ECC cipher suite is in the list
		public static bool HL(int[] suiteCodes)
		{
			// Stops at the first ECC code. An empty array gives false.
			for (int index = 0; index < suiteCodes.Length; index++) {
				if (HJ(suiteCodes[index])) {
					return true;
				}
			}

			return false;
		}
	}
}
