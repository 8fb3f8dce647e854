using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace rlo220g {
	/// <summary>The kinds a value of a JSON request body is written as (JsonBody.F).</summary>
	internal enum JsonValueKind {
		String = 1,
		Number = 2,
		Boolean = 3
	}

	/// <summary>The value kinds by the names the part writes: ajv a string, T a number.</summary>
	internal static class jQ<TKind> {
		public const JsonValueKind ajv = JsonValueKind.String;
		public const JsonValueKind T = JsonValueKind.Number;
	}

	/// <summary>
	/// A JSON request body built value by value (F), each at its path: "/json/requests[0]/deleteDimension/range/sheetId"
	/// (the leading "json" is the document, "name[n]" an array item, "values[0][3]" an item of an item).
	/// ToString() is the document.
	/// </summary>
	internal class JsonBody {
		private static readonly Regex Segment = new Regex(@"^([^\[]*)((?:\[\d+\])*)$");
		private readonly JObject root = new JObject();

		public void F(string path, string value, JsonValueKind kind) {
			List<string> segments = new List<string>(path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
			if(segments.Count > 0 && segments[0] == "json") {
				segments.RemoveAt(0);
			}
			JToken node = root;
			for(int i = 0; i < segments.Count; i++) {
				bool last = i == segments.Count - 1;
				Match match = Segment.Match(segments[i]);
				string name = match.Groups[1].Value;
				MatchCollection indexes = Regex.Matches(match.Groups[2].Value, @"\d+");
				JObject parent = (JObject)node;
				if(indexes.Count == 0) {
					if(last) {
						parent[name] = Value(value, kind);
					} else {
						node = parent[name] as JObject ?? (JObject)(parent[name] = new JObject());
					}
					continue;
				}
				JArray array = parent[name] as JArray ?? (JArray)(parent[name] = new JArray());
				for(int n = 0; n < indexes.Count; n++) {
					int index = int.Parse(indexes[n].Value);
					bool deepest = n == indexes.Count - 1;
					while(array.Count <= index) {
						array.Add(deepest ? (last ? (JToken)JValue.CreateNull() : new JObject()) : new JArray());
					}
					if(!deepest) {
						array = (JArray)array[index];
					} else if(last) {
						array[index] = Value(value, kind);
					} else {
						node = array[index];
					}
				}
			}
		}

		private static JToken Value(string value, JsonValueKind kind) {
			double number;
			if(value == null) {
				return JValue.CreateNull();
			}
			if(kind == JsonValueKind.Boolean) {
				return new JValue(xa.wF(value, false));
			}
			if(kind == JsonValueKind.Number && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
				return JToken.Parse(value.Trim());
			}
			return new JValue(value);
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}
	}

	/// <summary>
	/// A step of a reader's rows (JsonRequestOperation.C): Vb starts it for a request, VM sees (and may change) each row, cp tells
	/// whether the row just seen is held back, End may push rows of its own when the rows are done.
	/// </summary>
	internal class RowStep {
		public virtual void Vb(jlb context) {
		}

		public virtual void VM(jcx response) {
		}

		public virtual bool cp() {
			return false;
		}

		public virtual void End(jlb context) {
		}
	}

	/// <summary>A step that marks rows (F, set by VG): a marked row is an empty one, held back unless ShowEmptyRows is true.</summary>
	internal class EmptyRowStep : RowStep {
		protected internal bool F;
		private bool showEmptyRows;

		public override void Vb(jlb context) {
			showEmptyRows = xa.wF(context.ya("ShowEmptyRows"), false);
		}

		public override void VM(jcx response) {
			F = false;
			VG(response);
		}

		public virtual void VG(jcx row) {
		}

		public override bool cp() {
			return F && !showEmptyRows;
		}
	}

	/// <summary>
	/// The operation that sends a JSON request and reads its answer into rows. Its settings: url, requesttype (GET),
	/// postdata and contenttype (application/json), the token (OAuthAccessToken or authtoken, else the connection's
	/// OAuthAccessToken; sent as a bearer token), Timeout (seconds, 0 for none); repeatElementXpath, the path of the repeated elements that become rows (the document is one
	/// row without it); elementpath#/elementname#, a value each row takes (a path under the repeated element is read
	/// in each element, another in the document); errorpath#, errorcodepath# and throttlecode#, where an error's
	/// message and code are read and which codes mean the request was throttled (429 without them). An object becomes
	/// a row of its values (a nested object's as "name.inner"; an array of values as one value, the values joined
	/// with commas; another array as its JSON text). Each row goes through the steps (C) before it is pushed.
	/// </summary>
	internal class JsonRequestOperation : IOperation {
		private readonly List<RowStep> steps = new List<RowStep>();

		public void C(RowStep step) {
			steps.Add(step);
		}

		public string fz() {
			return null;
		}

		public virtual void fp(jlb context) {
			JToken document = Send(context);
			foreach(RowStep step in steps) {
				step.Vb(context);
			}
			string rowPath = Path(context.ya("repeatElementXpath"));
			List<JToken> elements = new List<JToken>();
			Select(document, Segments(rowPath), 0, elements);
			string[] paths = context.yL().yA("elementpath#");
			string[] names = context.yL().yA("elementname#");
			for(int index = 0; index < elements.Count; index++) {
				jcx row = Row(elements[index], index);
				for(int i = 0; i < paths.Length && i < names.Length; i++) {
					string path = Path(paths[i]);
					JToken value = rowPath.Length > 0 && path.StartsWith(rowPath + "/") ? First(elements[index], path.Substring(rowPath.Length + 1)) : First(document, path);
					row.qK(names[i], Text(value));
				}
				bool held = false;
				foreach(RowStep step in steps) {
					step.VM(row);
					held = held || step.cp();
					if(held) {
						break;
					}
				}
				if(!held) {
					context.Push(row);
				}
			}
			foreach(RowStep step in steps) {
				step.End(context);
			}
		}

		/// <summary>A row of an element: an object's values (with its index as __index); another element as its text.</summary>
		protected virtual jcx Row(JToken element, int index) {
			jcx row = new jcx();
			row.qK("__index", index.ToString(CultureInfo.InvariantCulture));
			if(element is JObject) {
				Flatten((JObject)element, "", row);
			} else {
				row.qK("value", Text(element));
			}
			return row;
		}

		private static void Flatten(JObject element, string prefix, jcx row) {
			foreach(JProperty property in element.Properties()) {
				if(property.Value is JObject) {
					Flatten((JObject)property.Value, prefix + property.Name + ".", row);
				} else {
					row.qK(prefix + property.Name, Text(property.Value));
				}
			}
		}

		/// <summary>A value as text: null for JSON null, "true"/"false", numbers invariant, an array of values joined with commas, other JSON as its text.</summary>
		public static string Text(JToken value) {
			if(value == null || value.Type == JTokenType.Null) {
				return null;
			}
			if(value.Type == JTokenType.Boolean) {
				return (bool)value ? "true" : "false";
			}
			JArray array = value as JArray;
			if(array != null && array.Count > 0 && !(array[0] is JContainer)) {
				List<string> items = new List<string>();
				foreach(JToken item in array) {
					items.Add(Text(item));
				}
				return string.Join(",", items);
			}
			JValue scalar = value as JValue;
			if(scalar != null && scalar.Value is DateTime) {
				return ((DateTime)scalar.Value).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
			}
			return scalar != null ? Convert.ToString(scalar.Value, CultureInfo.InvariantCulture) : value.ToString(Formatting.None);
		}

		private static string Path(string path) {
			return (path ?? "").Trim('/');
		}

		private static List<string> Segments(string path) {
			List<string> segments = new List<string>(path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
			if(segments.Count > 0 && segments[0] == "json") {
				segments.RemoveAt(0);
			}
			return segments;
		}

		/// <summary>The elements at a path; an array on the way (or at its end) gives each of its items.</summary>
		private static void Select(JToken node, List<string> segments, int from, List<JToken> found) {
			if(node == null || node.Type == JTokenType.Null) {
				return;
			}
			if(from == segments.Count) {
				if(node is JArray && segments.Count > 0) {
					found.AddRange((JArray)node);
				} else {
					found.Add(node);
				}
				return;
			}
			if(node is JArray) {
				foreach(JToken item in (JArray)node) {
					Select(item, segments, from, found);
				}
				return;
			}
			JObject obj = node as JObject;
			if(obj != null) {
				Select(obj.GetValue(segments[from], StringComparison.OrdinalIgnoreCase), segments, from + 1, found);
			}
		}

		private static JToken First(JToken node, string path) {
			List<JToken> found = new List<JToken>();
			Select(node, Segments(path), 0, found);
			return found.Count == 0 ? null : found[0];
		}

		/// <summary>Sends the request and reads the answer; an error status (or an error in the answer) is an error.</summary>
		private static JToken Send(jlb context) {
			jcx settings = context.yL();
			string url = settings.yG("url");
			if(xa.hw(url)) {
				throw new Tn("500", "No URL was given for the request.");
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = xa.wO(settings.yG("requesttype"), "GET").ToUpperInvariant();
			int timeout = xa.wS(settings.yG("Timeout"), 300);
			request.Timeout = timeout > 0 ? timeout * 1000 : Timeout.Infinite;
			GoogleSheetsConnection connection = context.yc("connection") as GoogleSheetsConnection;
			string token = xa.wO(settings.yG("OAuthAccessToken"), xa.wO(settings.yG("authtoken"), connection == null ? null : connection.GetConnectionProperty("OAuthAccessToken")));
			if(!xa.hw(token)) {
				request.Headers["Authorization"] = "Bearer " + token;
			}
			string body = settings.yG("postdata");
			if(body != null) {
				byte[] data = Encoding.UTF8.GetBytes(body);
				request.ContentType = xa.wO(settings.yG("contenttype"), "application/json");
				request.ContentLength = data.Length;
				using(Stream stream = request.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			int status;
			string text;
			try {
				using(HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					status = (int)response.StatusCode;
					text = Read(response);
				}
			} catch(WebException ex) {
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if(response == null) {
					throw new Tn("500", ex.Message, ex);
				}
				using(response) {
					status = (int)response.StatusCode;
					text = Read(response);
				}
			}
			JToken document = null;
			try {
				document = text.Trim().Length == 0 ? new JObject() : JToken.Parse(text);
			} catch(JsonException) {
				if(status < 400) {
					throw new Tn("500", "The answer is not JSON: " + text);
				}
			}
			Check(settings, status, text, document);
			return document;
		}

		private static string Read(HttpWebResponse response) {
			using(StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}

		private static void Check(jcx settings, int status, string text, JToken document) {
			List<string> messages = new List<string>();
			foreach(string path in settings.yA("errorpath#")) {
				string message = Text(document == null ? null : First(document, Path(path)));
				if(!xa.hw(message)) {
					messages.Add(message);
				}
			}
			if(status < 400 && messages.Count == 0) {
				return;
			}
			string code = status.ToString(CultureInfo.InvariantCulture);
			foreach(string path in settings.yA("errorcodepath#")) {
				string value = Text(document == null ? null : First(document, Path(path)));
				if(!xa.hw(value)) {
					code = value;
					break;
				}
			}
			string text2 = "[" + code + "] " + (messages.Count > 0 ? string.Join(" ", messages) : text);
			string[] throttle = settings.yA("throttlecode#");
			if(Array.IndexOf(throttle.Length > 0 ? throttle : new string[] { "429" }, code) >= 0) {
				throw new xT(code, text2);
			}
			throw new Tn(code, text2);
		}
	}

	/// <summary>
	/// The reader of the Sheets answers: a row of the sheet's values (an array) becomes __index (its place in the
	/// answer), __count (its number of cells) and its cells (__cell0, __cell1, ...), which the steps name (CellNamingSteps).
	/// </summary>
	internal class SheetValuesReader : JsonRequestOperation {
		protected override jcx Row(JToken element, int index) {
			JArray cells = element as JArray;
			if(cells == null) {
				return base.Row(element, index);
			}
			jcx row = new jcx();
			row.qK("__index", index.ToString(CultureInfo.InvariantCulture));
			row.qK("__count", cells.Count.ToString(CultureInfo.InvariantCulture));
			for(int i = 0; i < cells.Count; i++) {
				row.qK("__cell" + i, Text(cells[i]));
			}
			return row;
		}
	}
}
