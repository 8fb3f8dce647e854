namespace rxo240o {
	/// <summary>
	/// The listener of the archive extractor ArchiveExtractor: JB(data, entry, position, count) gets each extracted
	/// block of an entry, Rv(index) is told when the entry at index is complete.
	/// </summary>
	internal interface IArchiveListener {
		void JB(byte[] buffer, string name, long position, int count);
		void Rv(int index);
	}
}
