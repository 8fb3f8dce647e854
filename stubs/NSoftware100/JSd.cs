// Stand-in for the CryptoAPI blob of the nsoftware system library embedded in part 100.
using System;
using nsoftware.Sys.Internal.Public;

namespace rto220B {
	/// <summary>A CryptoAPI blob (allocated, read, an encoded name): each call is refused, the Windows library it calls is not here.</summary>
	public sealed class JSd {
		public void m(int size) {
			throw Refused();
		}

		public CRYPT_BLOB P() {
			throw Refused();
		}

		public void X(string name) {
			throw Refused();
		}

		private static PlatformNotSupportedException Refused() {
			return new PlatformNotSupportedException("The Windows CryptoAPI (crypt32) is not available here.");
		}
	}
}
