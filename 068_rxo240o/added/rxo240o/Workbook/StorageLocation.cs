namespace rxo240o {
	/// <summary>
	/// Where a workbook file lies: None (not found or not reachable), Local (a local file or folder
	/// URI), txt (a file found on the local disk), and the cloud storages that the remote file
	/// manager names.
	/// </summary>
	internal enum StorageLocation {
		None = 0,
		Local = 1,
		txt = 2,
		AzureBlobStorage = 3,
		AzureDataLakeStorage = 4,
		AzureFileStorage = 5,
		ADLGen2 = 6,
		ADLGen2List = 7
	}
}
