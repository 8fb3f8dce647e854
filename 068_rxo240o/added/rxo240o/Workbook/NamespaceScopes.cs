using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The namespace scopes of the XML tokenizer XmlTokenizer: prefix to URI per open element; UA() drops them all.
	/// </summary>
	internal class NamespaceScopes : List<Dictionary<string, string>> {
		public void UA() {
			Clear();
		}
	}
}
