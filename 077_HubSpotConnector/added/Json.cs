using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HubSpotConnector {
	/// <summary>The kinds of value a request body takes at a path: K text, r number, D true/false, o an object, u and I
	/// JSON text put in as it is.</summary>
	internal static class JsonFieldTypes<T> {
		public const int K = 0;
		public const int r = 1;
		public const int D = 2;
		public const int o = 3;
		public const int u = 4;
		public const int I = 5;
	}

	/// <summary>The HTTP methods' marker type that JsonFieldTypes is read through.</summary>
	internal sealed class RequestMethod {
	}

	/// <summary>
	/// A JSON request body built by paths: "/json/filterGroups[0]/filters[1]/value" sets that value, making the objects
	/// and arrays on the way; "/json/" is the body itself. ToString gives the JSON text, T starts an empty body.
	/// </summary>
	internal class RequestClient {
		private static readonly Regex Segment = new Regex(@"^(?<name>[^\[\]]*)(\[(?<index>\d+)\])?$");
		private JObject root = new JObject();
		private bool rawValues;

		public RequestClient() {
		}

		/// <summary>Whether values are taken as JSON text where their kind allows.</summary>
		public void o(bool value) {
			rawValues = value;
		}

		/// <summary>Starts an empty body.</summary>
		public void T() {
			root = new JObject();
		}

		/// <summary>Sets the value of the given kind at the path.</summary>
		public void C(string path, string value, int kind) {
			JToken token = ToToken(value, kind);
			string[] segments = Segments(path);
			if (segments.Length == 0) {
				if (token is JObject) {
					root.Merge(token);
				}
				return;
			}
			JContainer parent = root;
			for (int i = 0; i < segments.Length; i++) {
				Match match = Segment.Match(segments[i]);
				string name = match.Groups["name"].Value;
				bool last = i == segments.Length - 1;
				int index = match.Groups["index"].Success ? int.Parse(match.Groups["index"].Value, CultureInfo.InvariantCulture) : -1;
				JContainer holder = parent;
				if (name.Length > 0) {
					JObject obj = (JObject)parent;
					if (index < 0) {
						if (last) {
							obj[name] = token;
							return;
						}
						if (!(obj[name] is JContainer)) {
							obj[name] = new JObject();
						}
						parent = (JContainer)obj[name];
						continue;
					}
					if (!(obj[name] is JArray)) {
						obj[name] = new JArray();
					}
					holder = (JArray)obj[name];
				}
				JArray array = (JArray)holder;
				while (array.Count <= index) {
					array.Add(JValue.CreateNull());
				}
				if (last) {
					array[index] = token;
					return;
				}
				if (!(array[index] is JContainer)) {
					array[index] = new JObject();
				}
				parent = (JContainer)array[index];
			}
		}

		/// <summary>Puts a JSON object's members in at the path ("/json/" for the body itself).</summary>
		public void C(string path, string json) {
			C(path, json, JsonFieldTypes<RequestMethod>.u);
		}

		private JToken ToToken(string value, int kind) {
			switch (kind) {
				case JsonFieldTypes<RequestMethod>.o:
					return new JObject();
				case JsonFieldTypes<RequestMethod>.u:
				case JsonFieldTypes<RequestMethod>.I:
					return value == null ? JValue.CreateNull() : JToken.Parse(value);
				case JsonFieldTypes<RequestMethod>.D:
					return value == null ? JValue.CreateNull() : new JValue(StringHelper.ob(value, false));
				case JsonFieldTypes<RequestMethod>.r:
					long whole;
					decimal number;
					if (value == null) {
						return JValue.CreateNull();
					}
					if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole)) {
						return new JValue(whole);
					}
					if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
						return new JValue(number);
					}
					return new JValue(value);
				default:
					if (rawValues && value != null && (value.StartsWith("{") || value.StartsWith("["))) {
						return JToken.Parse(value);
					}
					return value == null ? JValue.CreateNull() : new JValue(value);
			}
		}

		private static string[] Segments(string path) {
			string rest = path.StartsWith("/json") ? path.Substring(5) : path;
			return rest.Trim('/').Length == 0 ? new string[0] : rest.Trim('/').Split('/');
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}
	}
}
