// Stand-in for the time, version and last-error calls (kernel32) of the nsoftware runtime library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>Each call is refused: the Windows library it calls is not here.</summary>
	public static class Jnn {
		public static string K() {
			throw Refused();
		}

		public static int m() {
			throw Refused();
		}

		public static bool Q(ref SYSTEMTIME p0) {
			throw Refused();
		}

		public static bool z(ref SYSTEMTIME p0, ref MYFILETIME p1) {
			throw Refused();
		}

		public static int e() {
			throw Refused();
		}

		public static bool S() {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows system time and version calls (kernel32) are not available here.");
		}
	}
}
