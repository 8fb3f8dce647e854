using System;

namespace quabera {
	/// <summary>
	/// The licence store (RQu): no licence is installed and none is made, so the licence text is empty, the serial
	/// number is refused and the licence read back holds no valid key.
	/// </summary>
	internal static class RwR {
		public static string o() { return ""; }

		public static string I(string a, string b, string c) {
			throw new Tw("LicenseError", "No license is installed for this provider.");
		}

		public static xdJ T() { return new xdJ(); }
	}

	/// <summary>A licence as read: none is valid.</summary>
	internal sealed class xdJ {
	}

	/// <summary>A packaging's licence settings (RQN.T): the packaging kind (GG) it was made for.</summary>
	internal sealed class GJ {
		public readonly GG Kind;
		public GJ(GG a) { Kind = a; }
	}

	/// <summary>A packaging kind of the provider; none of them accepts a key.</summary>
	internal abstract class GG {
	}

	internal sealed class RQY : GG { }
	internal sealed class RQm : GG { }
	internal sealed class RQe : GG { }
	internal sealed class RQZ : GG { }
	internal sealed class RwB : GG { }
	internal sealed class Rwx : GG { }
	internal sealed class RwQ : GG { }
	internal sealed class Rww : GG { }

	/// <summary>The machine's node id (RQu's "NodeId").</summary>
	internal static class QeV {
		public static string k() { return Environment.MachineName; }
	}

	/// <summary>Process-wide settings given as "Name=Value" (RQu.e: UseFIPSCompliantAPI).</summary>
	internal sealed class xB {
		public static readonly System.Collections.Generic.Dictionary<string, string> Settings = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void T(string a) {
			int i = a.IndexOf('=');
			Settings[a.Substring(0, i)] = a.Substring(i + 1);
		}
	}

	/// <summary>
	/// The decoder of the provider's hidden OAuth client strings (wBO.O). The hidden strings are not decoded here: it
	/// gives no bytes.
	/// </summary>
	internal static class Cl {
		public static byte[] H(string key, string value) { return new byte[0]; }
	}
}
