using System;
using System.IO;

namespace rxo240o {
	/// <summary>
	/// Tells where the workbook file or folder a URI names lies (NMW): F(uri, connection) gives Local for a file or
	/// folder on this machine that exists ("file://" prefix allowed), the cloud storage its scheme names, else None.
	/// </summary>
	internal static class iOS {
		public static ixB F(string uri, EvdeFen.Sql.IDataConnection connection) {
			if(string.IsNullOrEmpty(uri)) {
				return ixB.None;
			}
			string lower = uri.ToLowerInvariant();
			if(lower.StartsWith("azureblob://")) {
				return ixB.AzureBlobStorage;
			}
			if(lower.StartsWith("azurefile://")) {
				return ixB.AzureFileStorage;
			}
			if(lower.StartsWith("adl://")) {
				return ixB.AzureDataLakeStorage;
			}
			if(lower.StartsWith("abfs://") || lower.StartsWith("abfss://")) {
				return ixB.ADLGen2;
			}
			string path = lower.StartsWith("file://") ? uri.Substring(7) : uri;
			if(path.Contains("://")) {
				return ixB.None;
			}
			return File.Exists(path) || Directory.Exists(path) ? ixB.Local : ixB.None;
		}
	}
}
