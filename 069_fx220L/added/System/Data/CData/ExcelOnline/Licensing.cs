namespace System.Data.CData.ExcelOnline {
	using System.ComponentModel;

	/// <summary>The licence products' ids: RTKID, the runtime key's.</summary>
	internal enum LICFileID {
		RTKID
	}

	/// <summary>
	/// The provider's licence checks. No licence file, runtime key (RTK) or OEM key of the maker comes with the
	/// project, so none passes: no key is accepted and none is made.
	/// </summary>
	internal static class LicenseReader {
		private const string Refused = "The provider's licence could not be validated: no valid runtime key (RTK) or OEM key was given.";

		/// <summary>Whether an OEM key is valid: none is.</summary>
		public static bool VerifyOEMKey(string key) {
			return false;
		}

		/// <summary>Validates a runtime key (daysLeft: the trial's days left, which stays as it is); every key is refused.</summary>
		public static void Verify(LICFileID product, Type type, string rtk, out int daysLeft) {
			daysLeft = -1;
			throw new LicenseException(type, null, Refused);
		}

		/// <summary>The runtime key derived from an installed development licence: there is none, so no key.</summary>
		public static string Retrieve(LICFileID product, Type type, out int status) {
			status = 1;
			return null;
		}

		/// <summary>Checks a runtime key: 0 when valid; every key gives 1.</summary>
		public static int CheckAndGetLicenseStatus(LICFileID product, string rtk) {
			return 1;
		}
	}

	/// <summary>The licence context the connection validates in (a run-time context that holds no saved keys).</summary>
	internal sealed class RuntimeLicenseContext : LicenseContext {
	}

	/// <summary>The connection's licence provider: no licence file comes with the project, so it grants none.</summary>
	internal sealed class ExcelOnlineConnectionExtraValues : LicenseProvider {
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			if (allowExceptions) {
				throw new LicenseException(type, instance, "The provider's licence could not be validated: no licence was found.");
			}
			return null;
		}
	}
}
