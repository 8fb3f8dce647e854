using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace App.Cryptography {
	/// <summary>
	/// The provider's licence checks. No licence file, runtime key or OEM key of the maker is known here, so no
	/// key is accepted and none is made: K refuses, E gives no key, m reports failure, J rejects every OEM key.
	/// </summary>
	internal static class LicenseValidator {
		/// <summary>
		/// Checks a runtime key for the product; refuses every key (and no key).
		/// </summary>
		internal static void K(int product, Type type, string runtimeKey, ref int daysLeft) {
			daysLeft = -1;
			throw new LicenseException(type, null, "No valid license was found for the provider: the runtime key is not valid.");
		}

		/// <summary>
		/// Derives a runtime key from the installed licence; there is none, so it refuses.
		/// </summary>
		internal static string E(int product, Type type, ref int daysLeft) {
			daysLeft = -1;
			throw new LicenseException(type, null, "No license is installed for the provider.");
		}

		/// <summary>
		/// The result of checking a runtime key: 0 passes; every key fails.
		/// </summary>
		internal static int m(int product, string runtimeKey) {
			return -1;
		}

		/// <summary>
		/// Whether an OEM key is valid: none is.
		/// </summary>
		internal static bool J(string oemKey) {
			return false;
		}

		/// <summary>
		/// Checks the installed licence; there is none (code 0), so it refuses.
		/// </summary>
		internal static void x(int product, Type type, ref int code, ref string serial, bool quiet) {
			code = 0;
			serial = "";
			throw new LicenseException(type, null, "No license is installed for the provider.");
		}
	}

	internal static class LicenseEncoder {
		/// <summary>
		/// The text of saved key bytes (up to the first NUL).
		/// </summary>
		internal static string H(byte[] bytes, int offset, int count) {
			string text = Encoding.Default.GetString(bytes, offset, count);
			int end = text.IndexOf('\0');
			return end < 0 ? text : text.Substring(0, end);
		}

		/// <summary>
		/// The machine's node id for the licence messages; none is computed here, so it is empty.
		/// </summary>
		internal static string jj() {
			return "";
		}
	}

	/// <summary>
	/// The licence context the connection validates in at run time: it keeps no saved keys, so the licence
	/// provider finds none.
	/// </summary>
	internal class LicenseContextImpl : LicenseContext {
		public override LicenseUsageMode UsageMode { get { return LicenseUsageMode.Runtime; } }

		public override string GetSavedLicenseKey(Type type, System.Reflection.Assembly resourceAssembly) {
			return null;
		}

		public override void SetSavedLicenseKey(Type type, string key) {
		}
	}

	/// <summary>
	/// Reads the name=value entries of a connection string one by one (u gives null after the last).
	/// </summary>
	internal class LicenseRequest {
		private readonly List<LicenseResult> entries = new List<LicenseResult>();
		private int position;

		public LicenseRequest(string connectionString) {
			foreach (string part in (connectionString ?? "").Split(';')) {
				int eq = part.IndexOf('=');
				if (eq > 0) {
					entries.Add(new LicenseResult(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
				}
			}
		}

		internal LicenseResult u() {
			return position < entries.Count ? entries[position++] : null;
		}
	}

	/// <summary>
	/// One entry of a connection string: its name (l) and value (i).
	/// </summary>
	internal class LicenseResult {
		internal readonly string l;
		internal readonly string i;

		public LicenseResult(string name, string value) {
			l = name;
			i = value;
		}
	}
}
