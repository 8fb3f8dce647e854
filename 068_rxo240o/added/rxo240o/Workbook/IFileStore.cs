namespace rxo240o {
	/// <summary>
	/// A file manager of the workbook files under a URI (LocalFileStore local, RemoteFileStore remote): K lists the files as
	/// handles (uri, storage, include subfolders, aggregate files, depth, path separator), Yg opens a
	/// handle's reader, Re its write cursor, RD releases both.
	/// </summary>
	internal interface IFileStore {
		MJO<WorkbookFile> K(string uri, StorageLocation storage, bool includeSubdirectories, bool aggregateFiles, int depth, string separator);
		void Yg(WorkbookFile file, WorkbookOptions options);
		void Re(WorkbookFile file);
		void RD(WorkbookFile file);
	}
}
