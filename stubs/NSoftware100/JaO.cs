// Stand-in for the certificate store and certificate calls (crypt32, CNG key storage) of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class JaO {
		public static SecHandle M(int p0, bool p1, bool p2, bool p3, int p4, string p5, string p6, IntPtr p7, SecHandle p8) {
			throw Refused();
		}

		public static void R(IntPtr p0, IntPtr p1, int p2) {
			throw Refused();
		}

		public static void m(IntPtr p0, byte[] p1, int p2, ref IntPtr p3) {
			throw Refused();
		}

		public static void BI(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr g(IntPtr p0, string p1, byte[] p2, bool p3) {
			throw Refused();
		}

		public static IntPtr a(IntPtr p0, byte[] p1) {
			throw Refused();
		}

		public static IntPtr b(IntPtr p0, string p1, string p2) {
			throw Refused();
		}

		public static System.Collections.ArrayList IK(IntPtr p0) {
			throw Refused();
		}

		public static byte[] Ie(IntPtr p0) {
			throw Refused();
		}

		public static string a(IntPtr p0) {
			throw Refused();
		}

		public static string z(IntPtr p0) {
			throw Refused();
		}

		public static int IR(IntPtr p0) {
			throw Refused();
		}

		public static string IV(IntPtr p0) {
			throw Refused();
		}

		public static byte[] Ia(IntPtr p0) {
			throw Refused();
		}

		public static bool Iz(IntPtr p0) {
			throw Refused();
		}

		public static string R(IntPtr p0) {
			throw Refused();
		}

		public static byte[] V(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr d(IntPtr p0, IntPtr p1) {
			throw Refused();
		}

		public static byte[] Ij(CERT_PUBLIC_KEY_INFO p0) {
			throw Refused();
		}

		public static string Be(IntPtr p0) {
			throw Refused();
		}

		public static int C(IntPtr p0) {
			throw Refused();
		}

		public static string Q(IntPtr p0) {
			throw Refused();
		}

		public static byte[] Id(CERT_PUBLIC_KEY_INFO p0) {
			throw Refused();
		}

		public static string e(IntPtr p0) {
			throw Refused();
		}

		public static string K(IntPtr p0) {
			throw Refused();
		}

		public static string d(IntPtr p0) {
			throw Refused();
		}

		public static byte[] j(IntPtr p0) {
			throw Refused();
		}

		public static CERT_PUBLIC_KEY_INFO IQ(IntPtr p0) {
			throw Refused();
		}

		public static string S(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr f(byte[] p0, string p1, bool p2) {
			throw Refused();
		}

		public static IntPtr C(byte[] p0, string p1, uint p2) {
			throw Refused();
		}

		public static IntPtr j(CRYPT_BLOB p0, string p1) {
			throw Refused();
		}

		public static IntPtr Bp(byte[] p0) {
			throw Refused();
		}

		public static string BK(string p0) {
			throw Refused();
		}

		public static string BB(IntPtr p0) {
			throw Refused();
		}

		public static bool S(string p0, ref uint p1) {
			throw Refused();
		}

		public static void y(string p0, byte[] p1, int p2, uint p3, int p4) {
			throw Refused();
		}

		public static byte[] BS(string p0) {
			throw Refused();
		}

		public static void i(string p0, uint p1) {
			throw Refused();
		}

		public static IntPtr g() {
			throw Refused();
		}

		public static bool v(IntPtr p0, ref IntPtr p1, uint p2, ref string p3, ref string p4, ref int p5, ref int p6) {
			throw Refused();
		}

		public static void BM(IntPtr p0) {
			throw Refused();
		}

		public static bool BF(string p0) {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows certificate store and key storage (crypt32, ncrypt) are not available here.");
		}
	}
}
