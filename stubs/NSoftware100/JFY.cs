// Stand-in for the IP helper calls (iphlpapi, dhcpcsvc) of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class JFY {
		public static void m(string p0, bool p1) {
			throw Refused();
		}

		public static void S(System.Collections.IList p0, bool p1) {
			throw Refused();
		}

		public static string m() {
			throw Refused();
		}

		public static string n(string p0, string p1) {
			throw Refused();
		}

		public static NetworkParameters w() {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows IP helper (iphlpapi) is not available here.");
		}
	}
}
