namespace rxo240o {
	/// <summary>
	/// An entry waiting in the XML tokenizer NNY's pending list (NNY declares the list but reads no member).
	/// </summary>
	internal class NNe {
	}
}
