// Stand-in for the service database calls (ws2_32) of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class JST {
		public static string cU(servent p0) {
			throw Refused();
		}

		public static servent P(string p0, string p1) {
			throw Refused();
		}

		public static servent T(int p0, string p1) {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows sockets service database (ws2_32) is not available here.");
		}
	}
}
