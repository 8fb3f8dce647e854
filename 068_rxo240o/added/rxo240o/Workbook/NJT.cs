namespace rxo240o {
	/// <summary>
	/// The receiver of the XML tokenizer XmlTokenizer's events: the events of Sf, and Rl(name) for each
	/// attribute, whose value the tokenizer holds while Rl runs.
	/// </summary>
	internal interface NJT : Sf {
		void Rl(string name);
	}
}
