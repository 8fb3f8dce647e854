namespace rxo240o {
	/// <summary>
	/// The listener of the archive extractor iOD: JB(data, entry, position, count) gets each extracted
	/// block of an entry, Rv(index) is told when the entry at index is complete; the other events
	/// (YO begin, Yx overwrite, Ml error, YA end of archive) are not raised by the extractor here.
	/// </summary>
	internal interface NiN {
		void YO(int index, string[] names);
		void JB(byte[] buffer, string name, long position, int count);
		void Yx(string[] names, bool[] skip);
		void Ml(string name, int index, int code, string message, bool[] skip);
		void YA(int count, bool[] stop);
		void Rv(int index);
	}
}
