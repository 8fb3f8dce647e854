namespace ixmerio {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Text;

	using EvdeFen.Sql;

	/// <summary>
	/// The product's licence checks (the installed licence, its key, serial number and text). No licence file or
	/// key of the maker comes with the project, so none is found: no key is made and the check refuses.
	/// </summary>
	internal static class wIr {
		/// <summary>Checks the installed licence (its error code and serial number): there is none.</summary>
		public static void T(int product, Type type, ref int errorCode, ref string serialNumber, bool quiet) {
			throw new LicenseException(type, null, ProviderEngine.LicenseChecker.Refused);
		}

		/// <summary>The licence key of the installed licence for a type: there is none, so no key.</summary>
		public static string c(int product, Type type, ref int status) {
			int daysLeft = 0;
			return ProviderEngine.LicenseChecker.GetRuntimeLicense(product, type, ref daysLeft);
		}

		/// <summary>The installed licence as text.</summary>
		public static string I() {
			return "No licence is installed.";
		}

		/// <summary>The installed licence's serial number: there is none.</summary>
		public static string q(bool[] trial, bool[] expired, int[] daysLeft) {
			return null;
		}

		public static nBE G() {
			return new nBE(I());
		}
	}

	/// <summary>
	/// The licence information of the product (its text).
	/// </summary>
	internal sealed class nBE {
		public readonly string License;

		public nBE(string license) {
			License = license;
		}
	}

	/// <summary>
	/// The licence key's text (w: the key bytes as text) and the machine's node id (T) that the licence site asks for.
	/// </summary>
	internal static class rqm {
		public static string w(byte[] data, int offset, int length) {
			return Encoding.Default.GetString(data, offset, length).TrimEnd('\0');
		}

		public static string T() {
			return Environment.MachineName;
		}
	}

	/// <summary>
	/// The provider's options (O; the engine's option builder): the provider sets none, so each reads its default.
	/// </summary>
	internal static class YmJ {
		public static readonly DbOptionBuilder O = new DbOptionBuilder();
	}

	/// <summary>
	/// The process-wide settings the provider is given as name=value (X), such as UseFIPSCompliantAPI.
	/// </summary>
	internal sealed class E {
		private static readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void X(string setting) {
			int equals = setting.IndexOf('=');
			lock (settings) {
				settings[equals < 0 ? setting : setting.Substring(0, equals)] = equals < 0 ? "" : setting.Substring(equals + 1);
			}
		}
	}

	/// <summary>
	/// A catalog of connection properties: records of 19 texts one after the other (HQ).
	/// </summary>
	internal interface tE {
		string[] HQ();
	}

	/// <summary>
	/// A host product's profile: its catalog of connection properties.
	/// </summary>
	internal sealed class tP {
		internal readonly tE Catalog;

		public tP(tE catalog) {
			Catalog = catalog;
		}
	}

	/// <summary>
	/// The profiles whose catalogs the part does not hold (ado, cloudhub, apiserver, xls, rssis, bt) give the
	/// provider's own catalog (ConnectorPropertyCatalog); the part holds only that one and the sync profile's (SyncPropertyCatalog).
	/// </summary>
	internal sealed class wff : tE {
		public string[] HQ() { return new ConnectorPropertyCatalog().HQ(); }
	}

	internal sealed class wfI : tE {
		public string[] HQ() { return new ConnectorPropertyCatalog().HQ(); }
	}

	internal sealed class wfX : tE {
		public string[] HQ() { return new ConnectorPropertyCatalog().HQ(); }
	}

	internal sealed class wfZ : tE {
		public string[] HQ() { return new ConnectorPropertyCatalog().HQ(); }
	}

	internal sealed class wIO : tE {
		public string[] HQ() { return new ConnectorPropertyCatalog().HQ(); }
	}

	internal sealed class wIn : tE {
		public string[] HQ() { return new ConnectorPropertyCatalog().HQ(); }
	}
}
