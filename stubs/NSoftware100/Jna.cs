// Stand-in for the Schannel TLS calls (secur32) of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class Jna {
		public static int d(ref SecBuffer p0, ref SecHandle p1) {
			throw Refused();
		}

		public static int j(ref SecBuffer p0, SecHandle p1, SecHandle p2, uint p3, bool p4, bool p5, uint p6) {
			throw Refused();
		}

		public static int d(byte[] p0, int p1, int p2, int p3, SecHandle p4) {
			throw Refused();
		}

		public static int u(SecHandle p0, string p1, uint p2, ref uint p3, ref ulong p4, ref SecHandle p5, byte[] p6, uint p7, ref SecBuffer p8) {
			throw Refused();
		}

		public static IntPtr u(SecBuffer p0) {
			throw Refused();
		}

		public static void O(SecBuffer p0) {
			throw Refused();
		}

		public static byte[] i(SecBuffer p0) {
			throw Refused();
		}

		public static int D(byte[] p0, SecBuffer[] p1, uint p2, SecHandle p3, bool p4, int p5, int p6, ref SecBuffer p7, ref SecHandle p8, ref uint p9, ref ulong p10) {
			throw Refused();
		}

		public static void j(byte[] p0, SecBuffer[] p1, ref int p2) {
			throw Refused();
		}

		public static int V(SecHandle p0, ref SecPkgContext_ConnectionInfo p1) {
			throw Refused();
		}

		public static int S(SecHandle p0, ref SecPkgContext_StreamSizes p1) {
			throw Refused();
		}

		public static int X(SecHandle p0, ref IntPtr p1) {
			throw Refused();
		}

		public static bool T(string p0, IntPtr p1, uint p2, int p3, ref CERT_CHAIN_POLICY_STATUS p4) {
			throw Refused();
		}

		public static int H(SecBuffer[] p0, SecHandle p1, byte[] p2, int p3, int p4) {
			throw Refused();
		}

		public static void j(byte[] p0, SecBuffer[] p1, ref int p2, ref int p3) {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows TLS provider (Schannel, secur32) is not available here.");
		}
	}
}
