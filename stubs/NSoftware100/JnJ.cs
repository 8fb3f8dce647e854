// Stand-in for the SSPI/NTLM calls (secur32) of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class JnJ {
		public static void n(ref SecHandle p0, ref SecHandle p1) {
			throw Refused();
		}

		public static byte[] V(string p0, string p1, string p2, string p3, string p4, byte[] p5, bool p6, ref SecHandle p7, ref SecHandle p8, ref SecHandle p9, bool p10, int p11) {
			throw Refused();
		}

		public static byte[] K(SecHandle p0, byte[] p1, int p2, ref bool p3) {
			throw Refused();
		}

		public static byte[] e(SecHandle p0, bool p1, byte[] p2, int p3) {
			throw Refused();
		}

		public static string y(SecHandle p0) {
			throw Refused();
		}

		public static string O(SecHandle p0) {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows security packages (SSPI, secur32) are not available here.");
		}
	}
}
