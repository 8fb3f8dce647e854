using System.Collections.Generic;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// The name table of the XML tokenizer XmlTokenizer: H(buffer, start, end) gives the text between start and end
	/// as one shared string instance per distinct name.
	/// </summary>
	internal class TokenNameTable {
		private readonly Dictionary<string, string> names = new Dictionary<string, string>();

		public string H(StringBuilder buffer, int start, int end) {
			string text = (end <= start) ? "" : buffer.ToString(start, end - start);
			string shared;
			if (names.TryGetValue(text, out shared)) {
				return shared;
			}
			names[text] = text;
			return text;
		}
	}
}
