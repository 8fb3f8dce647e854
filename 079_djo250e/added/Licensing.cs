using System;
using System.ComponentModel;

namespace djo250e {
	/// <summary>
	/// The provider's licence (ProductInfo reads it): no licence file, runtime key or OEM key of the maker comes with
	/// the project, so there is no licence: no text, no serial number, no licence information; no key is made.
	/// </summary>
	internal static class xyK {
		private const string Refused = "The provider's licence could not be validated: no valid licence, runtime key (RTK) or OEM key was found.";

		/// <summary>The licence text: none.</summary>
		public static string k() {
			return "";
		}

		/// <summary>The licence information: none.</summary>
		public static jjz i() {
			return null;
		}

		/// <summary>The serial number of a licence: there is none.</summary>
		public static string y(string product, string key, string node) {
			throw new LicenseException(typeof(xyK), null, Refused);
		}

		/// <summary>The check the connection runs when it opens: a runtime key given or not, none passes.</summary>
		internal static void Check(Type type, string runtimeKey) {
			throw new LicenseException(type, null, Refused);
		}
	}
}
