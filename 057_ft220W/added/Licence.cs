using System;

namespace ft220W {
	/// <summary>Where a downloaded licence file is written (oad.P with oao.a).</summary>
	internal static class oao {
		/// <summary>Write the text as it is (no encoding of its own).</summary>
		public const int a = 0;
	}

	/// <summary>Writes a licence file that the licence service sent (TEQ); it checks nothing.</summary>
	internal static class oad {
		public static void P(int kind, string data, string path, int attempts, bool append) {
			if (append) {
				System.IO.File.AppendAllText(path, data);
			} else {
				System.IO.File.WriteAllText(path, data);
			}
		}
	}
}

namespace ft220W {
	/// <summary>
	/// The provider's licence checks: an OEM key (i), a runtime key (L, A) and the installed licence (n). No licence
	/// file or key store is part of this build, so no key and no installed licence passes: i is false, L gives a
	/// failure code, A refuses and n finds no key.
	/// </summary>
	internal static class Tzg {
		/// <summary>Whether an OEM key is valid.</summary>
		public static bool i(string oemKey) {
			return false;
		}

		/// <summary>Checks a runtime key: 0 when valid, another code when not.</summary>
		public static int L(int product, string runtimeKey) {
			return 1;
		}

		/// <summary>Checks the licence for the product and type, with the runtime key (if any); throws when there is none.</summary>
		public static void A(int product, Type type, string runtimeKey, ref int daysLeft) {
			daysLeft = -1;
			throw new Exception("No valid license was found for the product (product " + product + ", " + type.Name + ").");
		}

		/// <summary>The installed licence's description: there is none.</summary>
		public static string W() {
			return null;
		}

		/// <summary>The installed licence's serial number: there is none.</summary>
		public static string C(string product, string key, string node) {
			return null;
		}

		/// <summary>The installed licence: there is none.</summary>
		public static Thh A() {
			return null;
		}

		/// <summary>The installed runtime key of the product: there is none.</summary>
		public static string n(int product, Type type, ref int licenseType) {
			return null;
		}
	}
}
