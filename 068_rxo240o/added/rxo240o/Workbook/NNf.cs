namespace rxo240o {
	/// <summary>
	/// The XML tokenizer NNY's current namespace context (NNY only clears it).
	/// </summary>
	internal class NNf {
	}
}
