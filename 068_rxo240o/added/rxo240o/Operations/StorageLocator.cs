using System;
using System.IO;

namespace rxo240o {
	/// <summary>
	/// Tells where the workbook file or folder a URI names lies (WorkbookFileManager): F(uri, connection) gives Local for a file or
	/// folder on this machine that exists ("file://" prefix allowed), the cloud storage its scheme names, else None.
	/// </summary>
	internal static class StorageLocator {
		public static StorageLocation F(string uri, EvdeFen.Sql.IDataConnection connection) {
			if(string.IsNullOrEmpty(uri)) {
				return StorageLocation.None;
			}
			string lower = uri.ToLowerInvariant();
			if(lower.StartsWith("azureblob://")) {
				return StorageLocation.AzureBlobStorage;
			}
			if(lower.StartsWith("azurefile://")) {
				return StorageLocation.AzureFileStorage;
			}
			if(lower.StartsWith("adl://")) {
				return StorageLocation.AzureDataLakeStorage;
			}
			if(lower.StartsWith("abfs://") || lower.StartsWith("abfss://")) {
				return StorageLocation.ADLGen2;
			}
			string path = lower.StartsWith("file://") ? uri.Substring(7) : uri;
			if(path.Contains("://")) {
				return StorageLocation.None;
			}
			return File.Exists(path) || Directory.Exists(path) ? StorageLocation.Local : StorageLocation.None;
		}
	}
}
