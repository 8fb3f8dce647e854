using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dwo220E {
	/// <summary>The kinds of value a JSON path is given: F a JSON fragment, o text, P a number, k a boolean, E null.</summary>
	internal static class JsonValueKinds {
		public const int F = 0;
		public const int o = 1;
		public const int P = 2;
		public const int k = 3;
		public const int E = 4;
	}

	/// <summary>
	/// A JSON document walked by paths: "/json" is the root, "/json/a/b" a property, "/json/a/[2]" the second
	/// item of an array. n(text) takes the text and n() parses it; U says whether a path is there, B moves to a
	/// path; R gives the node's type (0 object, 1 array, 2 text, 3 number, 4 boolean, 5 null), j its children,
	/// q the name of a child, O its JSON text and Y its value. O(setting) takes a setting (none change the walk).
	/// </summary>
	internal sealed class T {
		private string text;
		private JToken root;
		private JToken current;

		public void O(string setting) { }
		public void n(string value) { text = value; }
		public void n() { root = JToken.Parse(text); current = root; }

		public bool U(string path) { return Find(path) != null; }

		public void B(string path) {
			JToken node = Find(path);
			if(node == null) throw new MIRORELNotFound(path);
			current = node;
		}

		private JToken Find(string path) {
			if(root == null) return null;
			string rest = path.StartsWith("/json") ? path.Substring(5) : path;
			JToken node = root;
			foreach(string step in rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if(step.StartsWith("[") && step.EndsWith("]")) {
					int index = int.Parse(step.Substring(1, step.Length - 2), CultureInfo.InvariantCulture) - 1;
					JArray array = node as JArray;
					if(array == null || index < 0 || index >= array.Count) return null;
					node = array[index];
				} else {
					JObject obj = node as JObject;
					if(obj == null || obj[step] == null) return null;
					node = obj[step];
				}
			}
			return node;
		}

		public int R() {
			switch(current.Type) {
				case JTokenType.Object: return 0;
				case JTokenType.Array: return 1;
				case JTokenType.Integer:
				case JTokenType.Float: return 3;
				case JTokenType.Boolean: return 4;
				case JTokenType.Null: return 5;
				default: return 2;
			}
		}

		public int j() { return current is JContainer ? ((JContainer)current).Count : 0; }

		public string q(int index) {
			int i = 0;
			foreach(JProperty property in ((JObject)current).Properties()) {
				if(i++ == index) return property.Name;
			}
			return null;
		}

		public new string O() { return current.ToString(Formatting.None); }

		public string Y() { return current.Type == JTokenType.Null ? null : current.Type == JTokenType.String ? (string)current : current.ToString(Formatting.None); }
	}

	/// <summary>The error of a path a JSON document does not have.</summary>
	internal sealed class MIRORELNotFound : MelmeTro.MIRORELException {
		public MIRORELNotFound(string path) : base("", "The path " + path + " was not found.") { }
	}

	/// <summary>
	/// Builds a JSON document from paths and values ("/json/a/b", "/json/items[0]/name"; indexes from 0), each
	/// value of a kind of JsonValueKinds; ToString gives its text.
	/// </summary>
	internal sealed class JsonBuilder {
		private readonly JToken root = new JObject();

		public JsonBuilder(string xpath, string value, int type, bool indent) {
			Set(xpath, value, type);
		}

		public JsonBuilder(EcB<string> xpaths, EcB<string> values, EcB<int> types, bool indent) {
			for(int i = 0; i < xpaths.D(); i++) Set(xpaths.E(i), values.E(i), types.Get(i));
		}

		private static readonly Regex Step = new Regex("^([^\\[]*)((?:\\[[0-9]+\\])*)$");

		private void Set(string xpath, string value, int type) {
			string rest = xpath.StartsWith("/json") ? xpath.Substring(5) : xpath;
			string[] steps = rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			JContainer node = (JContainer)root;
			for(int s = 0; s < steps.Length; s++) {
				Match match = Step.Match(steps[s]);
				string name = match.Groups[1].Value;
				List<int> indexes = new List<int>();
				foreach(Match index in Regex.Matches(match.Groups[2].Value, "[0-9]+")) indexes.Add(int.Parse(index.Value, CultureInfo.InvariantCulture));
				bool last = s == steps.Length - 1;
				JToken child = name.Length > 0 ? ((JObject)node)[name] : node;
				if(indexes.Count == 0) {
					if(last) { ((JObject)node)[name] = Value(value, type); return; }
					if(!(child is JObject)) { child = new JObject(); ((JObject)node)[name] = child; }
					node = (JContainer)child;
					continue;
				}
				if(!(child is JArray)) { child = new JArray(); ((JObject)node)[name] = child; }
				for(int k = 0; k < indexes.Count; k++) {
					JArray array = (JArray)child;
					while(array.Count <= indexes[k]) array.Add(k < indexes.Count - 1 ? (JToken)new JArray() : new JObject());
					if(last && k == indexes.Count - 1) { array[indexes[k]] = Value(value, type); return; }
					child = array[indexes[k]];
				}
				node = (JContainer)child;
			}
		}

		private static JToken Value(string value, int type) {
			switch(type) {
				case JsonValueKinds.o: return new JValue(value);
				case JsonValueKinds.P: return value == null ? JValue.CreateNull() : JToken.Parse(value);
				case JsonValueKinds.k: return new JValue(Vn.Oc(value, false));
				case JsonValueKinds.E: return JValue.CreateNull();
				default: return value == null ? JValue.CreateNull() : JToken.Parse(value);
			}
		}

		public override string ToString() { return root.ToString(Formatting.None); }
	}
}
