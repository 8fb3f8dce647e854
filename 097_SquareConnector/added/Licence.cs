namespace SquareConnector {
	using System;
	using System.ComponentModel;
	using System.Text;

	/// <summary>
	/// The provider's licence checks. No licence file, runtime key (RTK) or OEM key of the maker comes with the project,
	/// so none passes: no key is accepted and none is made.
	/// </summary>
	internal static class LicenseKeyValidator {
		private const string Refused = "The provider's licence could not be validated: no valid runtime key (RTK) or OEM key was given.";

		/// <summary>Whether an OEM key is valid: none is.</summary>
		public static bool U(string key) {
			return false;
		}

		/// <summary>Validates a runtime key for the product (daysLeft stays as it is); every key is refused.</summary>
		public static void i(int product, Type type, string rtk, ref int daysLeft) {
			throw new LicenseException(type, null, Refused);
		}

		/// <summary>The runtime key derived from an installed development licence: there is none, so no key.</summary>
		public static string k(int product, Type type, ref int id) {
			return null;
		}

		/// <summary>Checks a runtime key: 0 when valid; every key gives 1.</summary>
		public static int E(int product, string rtk) {
			return 1;
		}

		/// <summary>Checks the installed licence (error code, serial number): there is none.</summary>
		public static void f(int product, Type type, ref int errorCode, ref string serialNumber, bool quiet) {
			errorCode = 0;
			throw new LicenseException(type, null, Refused);
		}
	}

	/// <summary>
	/// The licence key's text (j: the key bytes as text) and the machine's node id (M) that the licence site asks for.
	/// </summary>
	internal static class LicenseUtil {
		public static string j(byte[] data, int offset, int length) {
			return Encoding.Default.GetString(data, offset, length).TrimEnd('\0');
		}

		public static string M() {
			return Environment.MachineName;
		}
	}
}
