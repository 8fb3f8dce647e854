namespace fbo220A {
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Text;

	/// <summary>
	/// The provider's licence check (runtime key, trial, OEM key and installed licence). No licence file, runtime
	/// key or OEM key of the maker comes with the project, so none passes: every check throws and no key is made.
	/// </summary>
	internal static class MfT {
		public const string Refused = "A valid license must be installed before using this product: no licence, runtime key (RTK) or OEM key was accepted.";

		/// <summary>Validates the licence of the product (licenseCode and serialNumber stay as they are).</summary>
		public static void M(int product, object key, ref int licenseCode, ref string serialNumber, bool quiet) {
			throw new LicenseException(typeof(System.Data.CData.D365BusinessCentral.D365BusinessCentralConnection), null, Refused);
		}
	}

	/// <summary>Licence helpers: U reads a key's bytes as text, d names this machine (the node id).</summary>
	internal static class lTO {
		public static string U(byte[] key, int offset, int count) {
			return Encoding.UTF8.GetString(key, offset, count).TrimEnd('\0');
		}

		public static string d() {
			return Environment.MachineName;
		}
	}

	/// <summary>The product's information (GetInformation): names with no value here give "".</summary>
	internal static class Mfc {
		public static string W(string name) {
			switch (name) {
				case "Product": return "ADO.NET Provider for Microsoft Dynamics 365 Business Central";
				case "Version": return "22.0.0.40";
				case "Datasource": return "D365BusinessCentral";
				case "NodeId": return lTO.d();
				case "License": return MfT.Refused;
				default: return "";
			}
		}
	}

	/// <summary>The option set the product's information reads (the provider's options).</summary>
	internal static class BuE {
		public static EvdeFen.Sql.DbOptionBuilder G {
			get { return ProviderOptions.Options; }
		}
	}

	/// <summary>The base of the About property's editor: the value stays as it is.</summary>
	public class Mfk : UITypeEditor {
		protected object s(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}
}
