using System.Collections.Generic;

namespace rlo220g {
	/// <summary>
	/// An item: a property set (an operation's settings) or a row. Names ignore case and keep their order; a name
	/// ending in '#' is a repeated setting, added again on every set (elementpath#, elementname#). yG reads the first
	/// value, yM counts a name, yz removes one (or every name, for null) or lists the names, tw gives the entries, tX
	/// copies another item in, tO marks a row that is pushed as it is (rows are always pushed as they are here, so
	/// the mark changes nothing).
	/// </summary>
	internal class jcx {
		private readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

		public string yG(string name) {
			foreach(KeyValuePair<string, string> item in items) {
				if(Same(item.Key, name)) {
					return item.Value;
				}
			}
			return null;
		}

		/// <summary>Every value of a name, in order.</summary>
		public string[] yA(string name) {
			List<string> values = new List<string>();
			foreach(KeyValuePair<string, string> item in items) {
				if(Same(item.Key, name)) {
					values.Add(item.Value);
				}
			}
			return values.ToArray();
		}

		public void qK(string name, string value) {
			if(!name.EndsWith("#")) {
				for(int i = 0; i < items.Count; i++) {
					if(Same(items[i].Key, name)) {
						items[i] = new KeyValuePair<string, string>(items[i].Key, value);
						return;
					}
				}
			}
			items.Add(new KeyValuePair<string, string>(name, value));
		}

		public int yM(string name) {
			int count = 0;
			foreach(KeyValuePair<string, string> item in items) {
				if(Same(item.Key, name)) {
					count++;
				}
			}
			return count;
		}

		public void yz(string name) {
			items.RemoveAll(item => name == null || Same(item.Key, name));
		}

		public string[] yz() {
			List<string> names = new List<string>();
			foreach(KeyValuePair<string, string> item in items) {
				if(!names.Exists(known => Same(known, item.Key))) {
					names.Add(item.Key);
				}
			}
			return names.ToArray();
		}

		public List<KeyValuePair<string, string>> tw() {
			return items;
		}

		public void tX(jcx other) {
			foreach(KeyValuePair<string, string> item in other.items) {
				qK(item.Key, item.Value);
			}
		}

		public void tO(bool value) {
		}

		private static bool Same(string a, string b) {
			return string.Equals(a, b, global::System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
