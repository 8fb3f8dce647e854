using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ehp220I
{
	/// <summary>
	/// Builds a JSON document from paths: L sets "/json/name/inner" (a segment name[0] or ["a b"] addresses an array
	/// item or a member with spaces; "/json" the document itself) to a value of a kind: 0 an object and 1 an array
	/// (the value is JSON text), 2 a string, 3 a number, 4 a boolean.
	/// </summary>
	internal sealed class JsonPathBuilder
	{
		private static readonly Regex Step = new Regex(@"\[""([^""]*)""\]|\[(\d+)\]|([^\[\]]+)");
		private JToken root = new JObject();

		public void L(string path, string value, int kind) {
			JToken token = Value(value, kind);
			string[] segments = path.Trim('/').Split('/');
			if (segments.Length == 1) {
				root = token;
				return;
			}
			JToken node = root;
			for (int s = 1; s < segments.Length; s++) {
				MatchCollection steps = Step.Matches(segments[s]);
				for (int m = 0; m < steps.Count; m++) {
					bool last = s == segments.Length - 1 && m == steps.Count - 1;
					node = Enter(node, steps[m], last ? token : null);
				}
			}
		}

		private static JToken Enter(JToken node, Match step, JToken value) {
			if (step.Groups[2].Success) {
				JArray array = (JArray)node;
				int index = int.Parse(step.Groups[2].Value, CultureInfo.InvariantCulture);
				while (array.Count <= index) {
					array.Add(JValue.CreateNull());
				}
				if (value != null) {
					array[index] = value;
				} else if (!(array[index] is JContainer)) {
					array[index] = new JObject();
				}
				return array[index];
			}
			JObject parent = (JObject)node;
			string name = step.Groups[1].Success ? step.Groups[1].Value : step.Groups[3].Value;
			if (value != null) {
				parent[name] = value;
			} else if (!(parent[name] is JContainer)) {
				parent[name] = new JObject();
			}
			return parent[name];
		}

		internal static JToken Value(string value, int kind) {
			if (value == null) {
				return JValue.CreateNull();
			}
			double number;
			switch (kind) {
				case 0:
				case 1:
					try {
						return JsonRecords.Parse(value);
					} catch (JsonException) {
						return new JValue(value);
					}
				case 3:
					long whole;
					if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole)) {
						return new JValue(whole);
					}
					return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? new JValue(number) : new JValue(value);
				case 4:
					return new JValue(FS.Su(value, false));
				default:
					return new JValue(value);
			}
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}
	}

	/// <summary>One value of a JSON document: V its name, b its path (as JsonPathBuilder takes it), H its text, ctb its kind (as JsonPathBuilder's).</summary>
	internal sealed class JsonPathValue
	{
		public string V;
		public string b;
		public string H;
		public int ctb;
	}

	/// <summary>Reads a JSON document's members into values (JsonPathValue) under a root path.</summary>
	internal sealed class JsonValueReader
	{
		public AQU<JsonPathValue> N(string rootPath, string rootName, string json, bool nested) {
			AQU<JsonPathValue> items = new AQU<JsonPathValue>();
			JObject document = JsonRecords.Parse(json) as JObject;
			if (document == null) {
				return items;
			}
			foreach (JProperty member in document.Properties()) {
				JsonPathValue item = new JsonPathValue();
				item.V = member.Name;
				item.b = rootPath + "/" + member.Name;
				item.ctb = member.Value is JObject ? 0 : member.Value is JArray ? 1 : member.Value.Type == JTokenType.Boolean ? 4
					: member.Value.Type == JTokenType.Integer || member.Value.Type == JTokenType.Float ? 3 : 2;
				item.H = member.Value.Type == JTokenType.Null ? null : member.Value.Type == JTokenType.String ? (string)member.Value : member.Value.ToString(Formatting.None);
				items.Add(item);
			}
			return items;
		}
	}

	/// <summary>Lists of JSON values (JsonPathValue): c drops a path, A adds a value, M merges one list into another, e writes a list as a document.</summary>
	internal static class JsonValueLists
	{
		public static void c(AQU<JsonPathValue> items, string path) {
			for (int i = items.x() - 1; i >= 0; i--) {
				if (items.R(i).b == path) {
					items.x(i);
				}
			}
		}

		public static void A(AQU<JsonPathValue> items, JsonPathValue item, string[] roots) {
			items.Add(item);
		}

		/// <summary>Adds the values of source to target; with mode 1 a value of source replaces target's value of the same path.</summary>
		public static void M(AQU<JsonPathValue> target, AQU<JsonPathValue> source, int mode) {
			foreach (JsonPathValue item in source) {
				if (mode == 1) {
					c(target, item.b);
				}
				target.Add(item);
			}
		}

		public static string e(AQU<JsonPathValue> items, bool indent) {
			JsonPathBuilder document = new JsonPathBuilder();
			foreach (JsonPathValue item in items) {
				document.L(item.b, item.H, item.ctb);
			}
			return document.ToString();
		}
	}
}
