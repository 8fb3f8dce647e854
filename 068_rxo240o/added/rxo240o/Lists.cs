using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The list of texts of the network and XML classes: p(text) adds one, w() counts them, w(index) reads one, I(text)
	/// finds one (-1 when absent), n(index) removes one, o() empties the list; its text form lists the items.
	/// </summary>
	internal partial class TextList : List<string> {
		public void p(string text) {
			Add(text);
		}

		public int w() {
			return Count;
		}

		public string w(int index) {
			return this[index];
		}

		public int I(string text) {
			return IndexOf(text);
		}

		public void n(int index) {
			RemoveAt(index);
		}

		public void o() {
			Clear();
		}

		public override string ToString() {
			return "[" + string.Join(", ", ToArray()) + "]";
		}
	}
}
