// Stand-in for the certificate building, signing, PFX export and chain calls (crypt32) of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class Jam {
		public static void f(byte[] p0, ref CERT_INFO p1) {
			throw Refused();
		}

		public static void b(int p0, IntPtr p1, int p2, ref CERT_PUBLIC_KEY_INFO p3) {
			throw Refused();
		}

		public static void S(string p0, string p1, uint p2, int p3, IntPtr p4) {
			throw Refused();
		}

		public static void d(string p0, string p1, uint p2, int p3, uint p4, IntPtr p5) {
			throw Refused();
		}

		public static void n(IntPtr p0, int p1, CERT_INFO p2, CRYPT_ALGORITHM_IDENTIFIER p3, byte[] p4, ref int p5) {
			throw Refused();
		}

		public static CRYPT_ALGORITHM_IDENTIFIER V(IntPtr p0) {
			throw Refused();
		}

		public static CRYPT_BLOB P(IntPtr p0) {
			throw Refused();
		}

		public static void P(IntPtr p0, int p1, byte[] p2, CERT_REQUEST_INFO p3, byte[] p4, byte[] p5, byte[] p6, ref int p7) {
			throw Refused();
		}

		public static byte[] f(int p0, IntPtr p1, CRYPT_BLOB p2, string p3, uint p4) {
			throw Refused();
		}

		public static CERT_REQUEST_INFO n(byte[] p0) {
			throw Refused();
		}

		public static IntPtr b(IntPtr p0, int p1) {
			throw Refused();
		}

		public static IntPtr y(IntPtr p0) {
			throw Refused();
		}

		public static int e(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr T(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr a(IntPtr p0) {
			throw Refused();
		}

		public static int b(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr C(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr K(IntPtr p0) {
			throw Refused();
		}

		public static CERT_TRUST_STATUS S(IntPtr p0) {
			throw Refused();
		}

		public static IntPtr z(IntPtr p0) {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows certificate calls (crypt32) are not available here.");
		}
	}
}
