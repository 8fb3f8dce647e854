namespace rxo240o {
	/// <summary>
	/// The XML tokenizer XmlTokenizer's current namespace context (XmlTokenizer only clears it).
	/// </summary>
	internal class NamespaceContext {
	}
}
