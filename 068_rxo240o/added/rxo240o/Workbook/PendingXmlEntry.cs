namespace rxo240o {
	/// <summary>
	/// An entry waiting in the XML tokenizer XmlTokenizer's pending list (XmlTokenizer declares the list but reads no member).
	/// </summary>
	internal class PendingXmlEntry {
	}
}
