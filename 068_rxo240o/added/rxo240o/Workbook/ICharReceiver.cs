namespace rxo240o {
	/// <summary>
	/// The receiver of the characters that the byte decoder XmlByteDecoder produces: MQ(chars, offset, length).
	/// </summary>
	internal interface ICharReceiver {
		void MQ(char[] array, int offset, int length);
	}
}
