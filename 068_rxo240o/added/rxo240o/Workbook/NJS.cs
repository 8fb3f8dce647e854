namespace rxo240o {
	/// <summary>
	/// A file manager of the workbook files under a URI (NJP local, NJl remote): K lists the files as
	/// handles (uri, storage, include subfolders, aggregate files, depth, path separator), Yg opens a
	/// handle's reader, Re its write cursor, RD releases both.
	/// </summary>
	internal interface NJS {
		MJO<NMv> K(string uri, ixB storage, bool includeSubdirectories, bool aggregateFiles, int depth, string separator);
		void Yg(NMv file, NMK options);
		void Re(NMv file);
		void RD(NMv file);
	}
}
