using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ehp220I
{
	/// <summary>
	/// The records of a JSON response, read one at a time (X), each as values (C) under a header all records share
	/// (H). The records are the elements at the repeat path ("/json" is the document, each further name a member,
	/// through arrays). With named elements (path to name), a record's values are the texts at those paths (a path
	/// outside the repeat path is read from the record as if the record were /json; a path equal to the repeat path
	/// is the record's JSON text, also given as AzO.f); otherwise its members, objects flattened into names joined by
	/// the separator (unless FlattenObjects is false), the first FlattenArrays elements of an array into name.0,
	/// name.1, ..., an array of plain values as the values joined by commas and any other array as its JSON text.
	/// With PushRawJsonValues a value is its JSON text (a string keeps its quotes).
	/// </summary>
	internal sealed class JsonRecords
	{
		private readonly AQc header = new AQc();
		private readonly List<JToken> records = new List<JToken>();
		private string repeatPath = "/json";
		private AQc elements;
		private Dictionary<string, string> rawColumns;
		private char separator = '.';
		private bool flattenObjects = true;
		private int flattenArrays;
		private bool raw;
		private int position = -1;
		private AQD values;

		/// <summary>Takes the reading settings of a request.</summary>
		internal void Configure(NamedValues settings) {
			repeatPath = FS.Sa(settings.wD("repeatelementxpath"), repeatPath);
			separator = FS.Sa(settings.wD("separatorcharacter"), FS.Sa(settings.wD("SeparatorCharacter"), "."))[0];
			flattenObjects = FS.Su(settings.wD("FlattenObjects"), true);
			flattenArrays = FS.SS(settings.wD("FlattenArrays"), 0);
			raw = FS.Su(settings.wD("PushRawJsonValues"), false);
			if (settings.wX("elementname") > 0) {
				AQc named = new AQc();
				for (int i = 0; i < settings.wX("elementname"); i++) {
					named.N(settings.Ug("elementpath", i), settings.Ug("elementname", i));
				}
				elements = named;
			}
		}

		internal void RepeatPath(string path) {
			repeatPath = path;
		}

		internal void Elements(AQc pathsToNames) {
			elements = pathsToNames;
		}

		internal void RawColumns(Dictionary<string, string> columns) {
			rawColumns = columns;
		}

		internal void Load(string body) {
			records.Clear();
			position = -1;
			if (FS.iS(body)) {
				return;
			}
			foreach (JToken found in Select(Parse(body), repeatPath)) {
				if (found is JArray) {
					records.AddRange((JArray)found);
				} else {
					records.Add(found);
				}
			}
		}

		internal int Count {
			get { return records.Count; }
		}

		/// <summary>Moves to the next record.</summary>
		public bool X() {
			if (position + 1 >= records.Count) {
				return false;
			}
			position++;
			values = new AQD();
			Read(records[position]);
			return true;
		}

		public AQD C() {
			return values;
		}

		public AQc H() {
			return header;
		}

		private void Read(JToken record) {
			if (elements != null) {
				foreach (object path in elements.Keys()) {
					// A path outside the repeat path (a column's /json/name where the records are a query's
					// documents) is the record's member of that name.
					int start = Convert.ToString(path).StartsWith(repeatPath.TrimEnd('/'), StringComparison.OrdinalIgnoreCase) ? repeatPath.TrimEnd('/').Length : "/json".Length;
					string relative = Convert.ToString(path).Substring(Math.Min(Convert.ToString(path).Length, start));
					List<JToken> found = Select(record, "/json" + relative);
					Put(Convert.ToString(elements.N(path)), found.Count == 0 ? null : Text(found[0]));
				}
				Put(AzO.f, record.ToString(Formatting.None));
			} else if (record is JObject) {
				Flatten("", (JObject)record);
			} else {
				string[] segments = repeatPath.Trim('/').Split('/');
				Put(FS.Sa(segments[segments.Length - 1], "json"), Text(record));
			}
			if (rawColumns != null) {
				foreach (string column in rawColumns.Keys) {
					Put(column, record.ToString(Formatting.None));
				}
			}
		}

		private void Flatten(string prefix, JObject value) {
			foreach (JProperty member in value.Properties()) {
				Member(prefix + member.Name, member.Value);
			}
		}

		private void Member(string name, JToken value) {
			if (value is JObject && flattenObjects) {
				Flatten(name + separator, (JObject)value);
			} else if (value is JArray && flattenArrays > 0) {
				JArray items = (JArray)value;
				for (int index = 0; index < items.Count && index < flattenArrays; index++) {
					Member(name + separator + index.ToString(CultureInfo.InvariantCulture), items[index]);
				}
			} else if (value is JArray && !raw && ((JArray)value).All(i => !(i is JContainer))) {
				List<string> items = new List<string>();
				foreach (JToken item in (JArray)value) {
					items.Add(Text(item));
				}
				Put(name, string.Join(",", items));
			} else {
				Put(name, Text(value));
			}
		}

		private void Put(string name, object value) {
			object index = header.N(name);
			if (index == null) {
				index = header.G();
				header.N(name, index);
			}
			while (values.A() <= (int)index) {
				values.Add(null);
			}
			values.Set((int)index, value);
		}

		/// <summary>A value's text: a string as it is (with its quotes when raw), a number or boolean in JSON form, an object or array as JSON, null as null.</summary>
		private string Text(JToken value) {
			switch (value.Type) {
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.String:
				case JTokenType.Date:
				case JTokenType.Guid:
				case JTokenType.Uri:
				case JTokenType.TimeSpan:
					string text = Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
					return raw ? FS.fj(text) : text;
				default:
					return value.ToString(Formatting.None);
			}
		}

		/// <summary>Reads JSON text, leaving date-like texts as text.</summary>
		internal static JToken Parse(string text) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text))) {
				reader.DateParseHandling = DateParseHandling.None;
				return JToken.ReadFrom(reader);
			}
		}

		/// <summary>The tokens at the path ("/json" or "/" is the document); a member asked of an array is asked of each of its elements.</summary>
		internal static List<JToken> Select(JToken document, string path) {
			List<JToken> found = new List<JToken> { document };
			string[] segments = (path ?? "").Trim('/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int s = 1; s < segments.Length; s++) {
				List<JToken> next = new List<JToken>();
				foreach (JToken token in found) {
					foreach (JToken item in token is JArray ? (IEnumerable<JToken>)token : new JToken[] { token }) {
						JToken member = item is JObject ? item[segments[s]] : null;
						if (member != null) {
							next.Add(member);
						}
					}
				}
				found = next;
			}
			return found;
		}
	}

	/// <summary>Default settings of a JSON reader (JsonElementReader).</summary>
	internal sealed class JsonReaderDefaults
	{
		public NamedValues e() {
			return new NamedValues();
		}
	}

	/// <summary>Reads the named elements (T: path to name) of a JSON text's records at a repeat path into rows (i).</summary>
	internal sealed class JsonElementReader
	{
		private readonly NamedValues settings;
		private readonly yRe<NamedValues> rows = new yRe<NamedValues>();

		public JsonElementReader(NamedValues settings) {
			this.settings = settings;
		}

		public void T(string json, AQc paths, string repeatPath, bool raw) {
			JsonRecords records = new JsonRecords();
			records.Configure(settings);
			records.RepeatPath(repeatPath);
			records.Elements(paths);
			records.Load(json);
			while (records.X()) {
				NamedValues row = new NamedValues();
				row.ph(records.H());
				row.pn(records.C());
				rows.Add(row);
			}
		}

		public yRe<NamedValues> i() {
			return rows;
		}
	}

	/// <summary>
	/// The base of a reader that a request (RequestBuilder) hands a response to: D reads its records (b sets the repeat path,
	/// nn the named elements), I passes them on; z names the collector of the error a failed response gives.
	/// </summary>
	internal abstract class ResponseReaderBase
	{
		protected internal readonly JsonRecords D = new JsonRecords();
		protected internal readonly OperationContext aji;
		internal ResponseErrorCollector Errors;

		protected ResponseReaderBase(OperationContext context) {
			aji = context;
		}

		protected internal abstract void I();

		public void b(string repeatPath) {
			D.RepeatPath(repeatPath);
		}

		/// <summary>Whether names are made lower case; the reader keeps them as they are.</summary>
		public void i(bool lowerCase) {
		}

		public void nn(AQc elements) {
			D.Elements(elements);
		}

		public void z(ResponseErrorCollector errors) {
			Errors = errors;
		}
	}

	/// <summary>A reader a request (RequestBuilder) hands its response to: Read the body of a success, Fail that of a failure.</summary>
	internal interface IResponseReceiver
	{
		void Read(string body);

		void Fail(string code, string body);
	}

	/// <summary>Holds a reader (R, made by lm) and its listener (ly), and hands it a request's response.</summary>
	internal abstract class ResponseReaderHolder : IResponseReceiver
	{
		public ResponseReaderBase R;

		protected ResponseReaderHolder(OperationContext context) {
			lm(context);
		}

		public abstract void ly(object listener);

		public abstract void lm(OperationContext context);

		public void Read(string body) {
			R.D.Load(body);
			R.I();
		}

		public void Fail(string code, string body) {
			if (R.Errors != null) {
				R.Errors.Take(code, body);
			}
		}
	}

	/// <summary>Collects the error a failed response gives (V: null when none), read at the request's error paths.</summary>
	internal sealed class ResponseErrorCollector
	{
		private readonly NamedValues request;
		private Nc error;

		public ResponseErrorCollector(NamedValues request) {
			this.request = request;
		}

		internal void Take(string code, string body) {
			error = RequestBuilder.Failure(request, code, body);
		}

		public Nc V() {
			return error;
		}
	}
}
