using System;
using System.ComponentModel;
using System.Data.Common;

namespace rxo240o {
	/// <summary>The base of the provider's public factory (ExcelProviderFactory).</summary>
	public abstract class UA : DbProviderFactory {
	}

	/// <summary>
	/// The provider's licence check (ExcelConnection.Open): a runtime key (RTK) or, without one, an installed licence.
	/// No licence file, runtime key or OEM key of the maker comes with the project, so none passes: every key is
	/// refused and none is made.
	/// </summary>
	internal static class ExcelLicense {
		public const string Refused = "The provider's licence could not be validated: no installed licence or valid runtime key (RTK) was found.";

		public static void Verify(string runtimeKey) {
			throw new LicenseException(typeof(System.Data.CData.Excel.ExcelConnection), null, Refused);
		}
	}

	/// <summary>The product's information (ExcelProviderFactory.GetInformation): names with no value here give "".</summary>
	internal static class ChR {
		public static string E(string name) {
			switch(name) {
				case "Product": return "Excel Data Provider";
				case "Version": return "24.0.0.40";
				case "Datasource": return "Excel";
				case "NodeId": return Environment.MachineName;
				case "License": return ExcelLicense.Refused;
				default: return "";
			}
		}
	}
}
