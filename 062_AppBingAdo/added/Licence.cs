namespace App.BingAdo {
	using System;

	/// <summary>
	/// The product's licence checks. No licence file, runtime key (RTK), OEM key or activation of the maker comes with
	/// the project, so no check passes: Check refuses every connection, the licence text is empty, no serial is known
	/// and the licence details say none is valid. No key is made.
	/// </summary>
	internal static class LicenseManager {
		/// <summary>Checks the licence of a connection (its RTK or OEMKey when given): none is accepted.</summary>
		public static void Check(DataConnection connection) {
			string key = connection.GetConnectionProperty("RTK") ?? connection.GetConnectionProperty("OEMKey");
			throw new BingException(KeywordParser.IsEmpty(key)
				? "The licence could not be validated: no licence of " + ProviderMetadata.ProductName + " is installed on this machine (" + NodeIdentity.D() + ")."
				: "The licence could not be validated: the runtime key is not accepted.", "licence", null);
		}

		/// <summary>The installed licence's text: none is installed.</summary>
		public static string K() {
			return "";
		}

		/// <summary>The serial number of the licence: there is none.</summary>
		public static string V(string product, string key, string node) {
			throw new MirorelException("licence", "No licence is installed.");
		}

		public static LicenseInfo D() {
			return new LicenseInfo(NodeIdentity.D());
		}
	}

	/// <summary>The licence details of the product: this machine's node id.</summary>
	internal sealed class LicenseInfo {
		public readonly string NodeId;

		public LicenseInfo(string nodeId) {
			NodeId = nodeId;
		}
	}

	/// <summary>This machine's node id (licences are bound to it).</summary>
	internal static class NodeIdentity {
		public static string D() {
			return Environment.MachineName.ToUpperInvariant();
		}
	}
}
