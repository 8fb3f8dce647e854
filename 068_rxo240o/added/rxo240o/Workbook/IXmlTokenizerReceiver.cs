namespace rxo240o {
	/// <summary>
	/// The receiver of the XML tokenizer XmlTokenizer's events: the events of IXmlEventReceiver, and Rl(name) for each
	/// attribute, whose value the tokenizer holds while Rl runs.
	/// </summary>
	internal interface IXmlTokenizerReceiver : IXmlEventReceiver {
		void Rl(string name);
	}
}
