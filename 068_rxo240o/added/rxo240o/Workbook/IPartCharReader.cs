namespace rxo240o {
	/// <summary>
	/// The document reader that a stream leaf handler (StreamLeafHandler) feeds: NB(chars, offset, length) passes on
	/// the next decoded characters of the part.
	/// </summary>
	internal interface IPartCharReader {
		void NB(char[] buffer, int offset, int length);
	}
}
