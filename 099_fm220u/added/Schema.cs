using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace fm220u {
	/// <summary>
	/// Reads the table scripts the part embeds (ScriptCatalog): N gives a table's script by its name (null when there is none),
	/// A the script's columns as records: "info:type" (data for an attr, input for an input), "info:name",
	/// "info:datatype", "info:iskey", "info:description", "info:columnsize", "info:isreadonly", "info:required",
	/// "info:references", "info:values", "info:default" and the "other:" attributes as they are written.
	/// </summary>
	internal sealed class ScriptReader {
		/// <summary>The scripts are the part's own for every connection; the part passes no other source (null).</summary>
		public ScriptReader(SurveyMonkeyConnection connection, object source) {
		}

		public string N(string name) {
			return ScriptCatalog.V().B(name + ".rsd");
		}

		public ItemCollection<Record> A(string script) {
			ItemCollection<Record> entries = new ItemCollection<Record>();
			foreach(Match element in Regex.Matches(script, "<(attr|input)\\b[^>]*>")) {
				KeyValueMap<string, string> attributes = Attributes(element.Value);
				Record entry = new ContextRecord();
				entry.OR("info:type", element.Groups[1].Value == "attr" ? "data" : "input");
				entry.OR("info:name", attributes.Get("name"));
				entry.OR("info:datatype", attributes.Get("xs:type"));
				entry.OR("info:iskey", attributes.Get("key"));
				entry.OR("info:description", attributes.Get("desc") ?? attributes.Get("description"));
				entry.OR("info:columnsize", attributes.Get("columnsize"));
				entry.OR("info:isreadonly", attributes.Get("readonly"));
				entry.OR("info:required", attributes.Get("required"));
				entry.OR("info:references", attributes.Get("references"));
				entry.OR("info:values", attributes.Get("values"));
				entry.OR("info:default", attributes.Get("default"));
				foreach(KeyValuePair<string, string> attribute in attributes) {
					if(attribute.Key.StartsWith("other:")) {
						entry.OR(attribute.Key, attribute.Value);
					}
				}
				entries.Add(entry);
			}
			return entries;
		}

		/// <summary>The attributes of the script's info element (title, description, other:isinternal).</summary>
		internal static KeyValueMap<string, string> Info(string script) {
			return Attributes(Regex.Match(script, "<(mirorel|api):info\\b[^>]*>").Value);
		}

		/// <summary>The values the script sets for its run (its set elements: attr and value).</summary>
		internal static List<KeyValuePair<string, string>> Settings(string script) {
			List<KeyValuePair<string, string>> settings = new List<KeyValuePair<string, string>>();
			foreach(Match element in Regex.Matches(script, "<mirorel:set\\b[^>]*>")) {
				KeyValueMap<string, string> attributes = Attributes(element.Value);
				settings.Add(new KeyValuePair<string, string>(attributes.Get("attr"), attributes.Get("value")));
			}
			return settings;
		}

		/// <summary>An element's attributes (the first of a repeated name counts).</summary>
		private static KeyValueMap<string, string> Attributes(string element) {
			KeyValueMap<string, string> attributes = new KeyValueMap<string, string>(System.StringComparer.OrdinalIgnoreCase);
			foreach(Match match in Regex.Matches(element, "([\\w:#]+)\\s*=\\s*\"([^\"]*)\"")) {
				if(!attributes.ContainsKey(match.Groups[1].Value)) {
					attributes.Put(match.Groups[1].Value, WebUtility.HtmlDecode(match.Groups[2].Value));
				}
			}
			return attributes;
		}
	}

	/// <summary>
	/// A column's description as the schema operations write it (ColumnMetadataWriter.V): its table, catalog, schema, name, data type,
	/// key, read-only, required and hidden flags, internal, filter and aggregate names, description, values, default,
	/// references, precision, scale, size (-1 when none) and its other extra info (ac). LX builds one.
	/// </summary>
	internal sealed class NNX {
		private string table;
		private string catalog;
		private string schema;
		private string name;
		private string dataType;
		private bool isKey;
		private bool isReadOnly;
		private bool isRequired;
		private bool isHidden;
		private bool filterable;
		private string internalName;
		private string filterName;
		private string aggregate;
		private string description;
		private string values;
		private string defaultValue;
		private string references;
		private string precision;
		private string scale;
		private int columnSize = -1;
		private readonly NameMap extra = new NameMap();

		public string l() { return table; }
		public string c() { return catalog; }
		public string s() { return schema; }
		public bool N() { return isKey; }
		public bool E() { return isReadOnly; }
		public bool J() { return isRequired; }
		public bool u() { return isHidden; }
		public string W() { return name; }
		public string h() { return dataType; }
		public bool d() { return false; }
		public string t() { return internalName; }
		public bool m() { return filterable; }
		public string P() { return filterName; }
		public string Q() { return aggregate; }
		public string r() { return description; }
		public string aN() { return values; }
		public string aE() { return defaultValue; }
		public string aJ() { return references; }
		public string ad() { return precision; }
		public string au() { return scale; }
		public int @as() { return columnSize; }
		public NameMap ac() { return extra; }

		/// <summary>Builds a column description: each setter returns the builder, l() gives the description.</summary>
		internal sealed class LX {
			private readonly NNX column = new NNX();

			public LX KP(string name) { column.name = name; return this; }
			public LX B(string table) { column.table = table; return this; }
			public LX h(string schema) { column.schema = schema; return this; }
			public LX t(string catalog) { column.catalog = catalog; return this; }
			public LX P(bool isKey) { column.isKey = isKey; return this; }
			public LX KK(string dataType) { column.dataType = dataType; return this; }
			public LX Ki(string description) { column.description = description; return this; }
			public LX KM(bool filterable) { column.filterable = filterable; return this; }
			public LX KC(string internalName) { column.internalName = internalName; return this; }
			public LX Kv(string filterName) { column.filterName = filterName; return this; }
			public LX Ka(string aggregate) { column.aggregate = aggregate; return this; }
			public LX Ks(int columnSize) { column.columnSize = columnSize; return this; }
			public LX i(bool isReadOnly) { column.isReadOnly = isReadOnly; return this; }
			public LX s(bool isRequired) { column.isRequired = isRequired; return this; }
			public LX KO(string references) { column.references = references; return this; }
			public LX KD(string values) { column.values = values; return this; }
			public LX Kn(string defaultValue) { column.defaultValue = defaultValue; return this; }
			public LX u(bool isHidden) { column.isHidden = isHidden; return this; }
			public LX KR(string precision) { column.precision = precision; return this; }
			public LX Kw(string scale) { column.scale = scale; return this; }

			/// <summary>Sets an extra-info value ("other:..."), kept as named.</summary>
			public LX h(string name, string value) { column.extra.B(name, value); return this; }

			public NNX l() { return column; }
		}
	}
}
