namespace reo220X {
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;

	/// <summary>
	/// The provider's licence checks. No licence file, runtime key (RTK) or OEM key of the maker comes with the
	/// project, so none passes: no key is accepted and none is made.
	/// </summary>
	internal static class tVy {
		private const string Refused = "The provider's licence could not be validated: no valid runtime key (RTK) or OEM key was given.";

		/// <summary>
		/// Whether an OEM key is valid: none is.
		/// </summary>
		public static bool l(string key) {
			return false;
		}

		/// <summary>
		/// Validates a runtime key for the product (daysLeft: the trial's days left, which stays as it is); every
		/// key is refused.
		/// </summary>
		public static void w(int product, Type type, string rtk, ref int daysLeft) {
			throw new LicenseException(type, null, Refused);
		}

		/// <summary>
		/// The runtime key derived from an installed development licence: there is none, so no key.
		/// </summary>
		public static string U(int product, Type type, ref int daysLeft) {
			return null;
		}

		/// <summary>
		/// Checks a runtime key: 0 when valid; every key gives 1.
		/// </summary>
		public static int B(int product, string rtk) {
			return 1;
		}
	}

	/// <summary>
	/// The licence context the connection validates in (a run-time context that holds no saved keys).
	/// </summary>
	internal class tVX : LicenseContext {
	}

	/// <summary>
	/// The licence the provider's licence provider gives: its key bytes (none when no key was saved).
	/// </summary>
	internal class tVI : License {
		private readonly byte[] key;

		public tVI(byte[] key) {
			this.key = key;
		}

		public override string LicenseKey {
			get { return key == null ? null : System.Text.Encoding.Default.GetString(key).TrimEnd('\0'); }
		}

		public override void Dispose() {
		}
	}

	/// <summary>
	/// The base of the About property's editor: the value stays as it is.
	/// </summary>
	public class tVV : UITypeEditor {
		protected object w(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}
}
