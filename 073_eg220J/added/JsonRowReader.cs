using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace eg220J {
	/// <summary>Takes each row the JSON reader makes, in the reader's context (the row is the context's Ko).</summary>
	internal interface Lf {
		void q(OperationContext context);
	}

	/// <summary>Marks a request operation (CalendarRequestRunner); nothing is called through it.</summary>
	internal interface yL {
	}

	/// <summary>
	/// Reads a JSON response into rows. The document's root is "/json", an object's member adds "/name", an array's
	/// elements keep the array's path. Each object at a repeated path (k) is a row; its values are named by their path
	/// below the row, the parts joined with '_' (H(adx)), all rows over one column map. A value at a page path (k) goes
	/// into every row under its name; below an aggregate path (I) the JSON text is one value; below a
	/// comma-separated path (N) every value is one more value of the name. The text comes in pieces (r) and is read
	/// at the end (P); rows go to the listener (Y), or are kept (x) when there is none.
	/// </summary>
	internal sealed class JsonRowReader {
		/// <summary>Name mode: a value is named by its path below the row, joined with '_' (else by its own name).</summary>
		public const int adx = 1;

		private readonly OperationContext context;
		private Lf listener;
		private bool arrayValues;
		private string pathSeparator;
		private int nameMode;
		private bool keepNulls;
		private bool ignoreCase;
		private LXp pagePaths = new LXp();
		private LXp commaPaths = new LXp();
		private LXp aggregatePaths = new LXp();
		private readonly List<string> repeatPaths = new List<string>();
		private string contentType;
		private readonly StringBuilder text = new StringBuilder();
		private LXp columns = new LXp();
		private readonly yfH<LWL> kept = new yfH<LWL>();
		private int count;

		public JsonRowReader(OperationContext context) {
			this.context = context;
		}

		public void Y(Lf listener) {
			this.listener = listener;
		}

		/// <summary>A JSON array of values gives one value per element (else its JSON text).</summary>
		public void f(bool arrayValues) {
			this.arrayValues = arrayValues;
		}

		/// <summary>The separator of alternative paths in one repeated path ("/json/items|/json").</summary>
		public void t(string separator) {
			pathSeparator = separator;
		}

		public void H(int nameMode) {
			this.nameMode = nameMode;
		}

		public void N(LXp commaPaths) {
			this.commaPaths = commaPaths;
		}

		public void I(LXp aggregatePaths) {
			this.aggregatePaths = aggregatePaths;
		}

		/// <summary>A JSON null gives a null value (else no value).</summary>
		public void P(bool keepNulls) {
			this.keepNulls = keepNulls;
		}

		/// <summary>Paths compare ignoring case.</summary>
		public void rq(bool ignoreCase) {
			this.ignoreCase = ignoreCase;
		}

		/// <summary>The page paths (path to name) and the repeated paths; newColumns starts a new column map.</summary>
		public void k(LXp pagePaths, yfH<string> repeatPaths, bool newColumns) {
			this.pagePaths = pagePaths;
			this.repeatPaths.Clear();
			foreach(string path in repeatPaths) {
				this.repeatPaths.AddRange(IC.Ui(pathSeparator) ? new string[] { path } : IC.dU(path, pathSeparator));
			}
			if(newColumns) {
				columns = new LXp();
			}
		}

		/// <summary>The response's content type; a body of another type than JSON is refused.</summary>
		public void e(string contentType) {
			this.contentType = contentType;
		}

		public void r(string piece) {
			text.Append(piece);
		}

		/// <summary>Reads the text that came.</summary>
		public void P() {
			string body = text.ToString();
			text.Length = 0;
			if(body.Trim().Length == 0) {
				count = 0;
				return;
			}
			if(contentType != null && !IC.U(contentType, "json", true)) {
				throw new ProviderException("500", "The service answered with " + contentType + ", not JSON.");
			}
			Read(body);
		}

		/// <summary>Reads a text with one repeated path (the rows are kept); an empty body (a 204 answer) gives none, as P does.</summary>
		public void Q(string body, string repeatPath) {
			repeatPaths.Clear();
			repeatPaths.Add(repeatPath);
			if(string.IsNullOrWhiteSpace(body)) {
				count = 0;
				kept.Clear();
				return;
			}
			Read(body);
		}

		/// <summary>The number of rows of the last read.</summary>
		public int A() {
			return count;
		}

		public yfH<LWL> x() {
			return kept;
		}

		private void Read(string body) {
			JToken root;
			try {
				using(JsonTextReader reader = new JsonTextReader(new StringReader(body))) {
					reader.DateParseHandling = DateParseHandling.None;
					root = JToken.ReadFrom(reader);
				}
			} catch(JsonException ex) {
				throw new ProviderException("500", "The response is not valid JSON: " + ex.Message);
			}
			List<JObject> rows = new List<JObject>();
			foreach(string repeatPath in repeatPaths) {
				Find(root, "/json", Normalize(repeatPath), rows);
			}
			count = rows.Count;
			kept.Clear();
			foreach(JObject element in rows) {
				LWL row = listener != null ? context.Ko() : new LWL();
				row.Kq(columns);
				row.KB(new LXR());
				foreach(KeyValuePair<object, object> page in pagePaths) {
					List<JToken> found = new List<JToken>();
					FindTokens(root, "/json", Normalize((string)page.Key), found);
					if(found.Count > 0) {
						AddValue(row, (string)page.Value, found[0]);
					}
				}
				Fill(row, element, PathOf(element), new List<string>());
				if(listener != null) {
					listener.q(context);
				} else {
					kept.Add(row);
				}
			}
		}

		private void Fill(LWL row, JToken token, string path, List<string> names) {
			string aggregate = Named(aggregatePaths, path);
			string comma = Named(commaPaths, path);
			if(aggregate != null && names.Count > 0) {
				row.gd(aggregate + "#", token.ToString(Formatting.None));
			} else if(comma != null) {
				foreach(JToken value in token is JContainer ? ((JContainer)token).DescendantsAndSelf() : new JToken[] { token }) {
					if(value is JValue && value.Type != JTokenType.Null) {
						row.gd(comma + "#", Text((JValue)value));
					}
				}
			} else if(token is JObject) {
				foreach(JProperty property in ((JObject)token).Properties()) {
					names.Add(property.Name);
					Fill(row, property.Value, path + "/" + property.Name, names);
					names.RemoveAt(names.Count - 1);
				}
			} else if(token is JArray) {
				if(!arrayValues) {
					AddValue(row, NameOf(names), token);
				} else {
					foreach(JToken element in (JArray)token) {
						Fill(row, element, path, names);
					}
				}
			} else if(names.Count > 0) {
				AddValue(row, NameOf(names), token);
			}
		}

		private void AddValue(LWL row, string name, JToken token) {
			JValue value = token as JValue;
			if(value == null) {
				row.gd(name + "#", token.ToString(Formatting.None));
			} else if(value.Type != JTokenType.Null || keepNulls) {
				row.gd(name + "#", Text(value));
			}
		}

		private string NameOf(List<string> names) {
			return nameMode == adx ? string.Join("_", names) : names[names.Count - 1];
		}

		private static string Text(JValue value) {
			if(value.Type == JTokenType.Null) {
				return null;
			}
			if(value.Type == JTokenType.Boolean) {
				return (bool)value.Value ? "true" : "false";
			}
			return global::System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
		}

		private void Find(JToken token, string path, string repeatPath, List<JObject> rows) {
			List<JToken> found = new List<JToken>();
			FindTokens(token, path, repeatPath, found);
			foreach(JToken item in found) {
				if(item is JObject) {
					rows.Add((JObject)item);
				}
			}
		}

		/// <summary>The tokens at a path (the elements of an array there).</summary>
		private void FindTokens(JToken token, string path, string wanted, List<JToken> found) {
			if(token is JArray) {
				foreach(JToken element in (JArray)token) {
					FindTokens(element, path, wanted, found);
				}
				return;
			}
			if(Same(path, wanted)) {
				found.Add(token);
				return;
			}
			if(token is JObject && wanted.StartsWith(path + "/", ignoreCase ? global::System.StringComparison.OrdinalIgnoreCase : global::System.StringComparison.Ordinal)) {
				foreach(JProperty property in ((JObject)token).Properties()) {
					FindTokens(property.Value, path + "/" + property.Name, wanted, found);
				}
			}
		}

		private string Named(LXp paths, string path) {
			foreach(KeyValuePair<object, object> entry in paths) {
				if(Same(Normalize((string)entry.Key), path)) {
					return (string)entry.Value;
				}
			}
			return null;
		}

		private bool Same(string first, string second) {
			return ignoreCase ? IC.dt(first, second) : first == second;
		}

		private static string PathOf(JToken token) {
			StringBuilder path = new StringBuilder();
			for(JToken current = token; current.Parent != null; current = current.Parent) {
				if(current.Parent is JProperty) {
					path.Insert(0, "/" + ((JProperty)current.Parent).Name);
				}
			}
			return "/json" + path;
		}

		/// <summary>"json/" and "/json/items/" read as "/json" and "/json/items".</summary>
		private static string Normalize(string path) {
			path = path.Trim().TrimEnd('/');
			return path.StartsWith("/") ? path : "/" + path;
		}
	}
}
