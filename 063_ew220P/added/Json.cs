using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ew220P
{
	/// <summary>The kinds of JSON value a path is written as (JsonValueKindCodes&lt;JsonValueKinds&gt;).</summary>
	internal sealed class JsonValueKinds
	{
	}

	/// <summary>The codes of the JSON value kinds: a text, b number, c JSON (an object or array as it is), d boolean.</summary>
	internal static class JsonValueKindCodes<T>
	{
		public static readonly int a = 0;
		public static readonly int b = 1;
		public static readonly int c = 2;
		public static readonly int d = 3;
	}

	/// <summary>
	/// Builds a JSON document from paths: "/json/selector/$and[0]/_id/$gte" sets that member, an index makes an array.
	/// </summary>
	internal sealed class JsonPathBuilder
	{
		private static readonly Regex Segment = new Regex(@"^(.*?)(?:\[(\d+)\])?$");
		private readonly JObject root = new JObject();

		/// <summary>Adds the path with no value.</summary>
		public void C(string path) {
			Put(path, JValue.CreateNull());
		}

		/// <summary>Adds the path with the value, written as the kind (JsonValueKindCodes&lt;JsonValueKinds&gt;).</summary>
		public void t(string path, string value, int kind) {
			Put(path, Value(value, kind));
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}

		private static JToken Value(string value, int kind) {
			if (value == null) {
				return JValue.CreateNull();
			}
			if (kind == JsonValueKindCodes<JsonValueKinds>.c) {
				return JToken.Parse(value);
			}
			if (kind == JsonValueKindCodes<JsonValueKinds>.b) {
				long n;
				double d;
				if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
					return new JValue(n);
				}
				if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
					return new JValue(d);
				}
			}
			if (kind == JsonValueKindCodes<JsonValueKinds>.d && (vm.RP(value, "true") || vm.RP(value, "false"))) {
				return new JValue(vm.RP(value, "true"));
			}
			return new JValue(value);
		}

		private void Put(string path, JToken value) {
			string[] segments = path.Trim('/').Split('/');
			JToken node = root;
			// The first segment ("json") names the document itself.
			for (int i = 1; i < segments.Length; i++) {
				Match match = Segment.Match(segments[i]);
				string name = match.Groups[1].Value;
				bool last = i == segments.Length - 1;
				JObject parent = (JObject)node;
				if (!match.Groups[2].Success) {
					if (last) {
						parent[name] = value;
					} else {
						node = parent[name] as JObject ?? (JObject)(parent[name] = new JObject());
					}
					continue;
				}
				int index = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
				JArray array = parent[name] as JArray ?? (JArray)(parent[name] = new JArray());
				while (array.Count <= index) {
					array.Add(JValue.CreateNull());
				}
				if (last) {
					array[index] = value;
				} else {
					if (!(array[index] is JObject)) {
						array[index] = new JObject();
					}
					node = array[index];
				}
			}
		}
	}

	/// <summary>Checks that a text is JSON: G starts over (GReset.G), V reads the text (an error when it is not JSON).</summary>
	internal sealed class G
	{
		internal JToken Last;

		public void V(string text) {
			Last = JToken.Parse(text);
		}
	}

	/// <summary>G's start-over, which C# lets no member of G be named after its class.</summary>
	internal static class GReset
	{
		public static void G(this G check) {
			check.Last = null;
		}
	}
}
