// The part's table definitions (.rsd scripts, held by ScriptCatalog): TableDefinitionReader reads a definition's attributes and inputs into items,
// TableDefinitionField is one field of it as ListColumnsOperation lists it.
using System;
using System.Text.RegularExpressions;

namespace bs220P {
	/// <summary>
	/// Reads a table definition: x gives the script of a name (ScriptCatalog), O its fields as items: "info:type" ("data" for an
	/// attr, "input" for an input), "info:name", the field's settings as "info:..." (key as iskey, xs:type as datatype,
	/// desc as description, readonly as isreadonly) and its "other:..." settings as they stand.
	/// </summary>
	internal partial class TableDefinitionReader {
		private static readonly Regex Field = new Regex(@"<(attr|input)\s((?:[^>""]|""[^""]*"")*?)/?>", RegexOptions.Singleline);
		private static readonly Regex Setting = new Regex(@"([\w:.-]+)\s*=\s*""([^""]*)""");

		public TableDefinitionReader(SmartsheetDataConnection connection, object options) { }

		public string x(string name) { return ScriptCatalog.O().C(name); }

		public RtV<Record> O(string script) {
			RtV<Record> items = new RtV<Record>();
			if (script == null) {
				return items;
			}
			foreach (Match field in Field.Matches(script)) {
				Record item = new Record();
				item.tP("info:type", field.Groups[1].Value == "attr" ? "data" : "input");
				foreach (Match setting in Setting.Matches(field.Groups[2].Value)) {
					item.tP(Name(setting.Groups[1].Value), setting.Groups[2].Value);
				}
				items.Add(item);
			}
			return items;
		}

		private static string Name(string setting) {
			switch (setting.ToLowerInvariant()) {
				case "key": return "info:iskey";
				case "xs:type": return "info:datatype";
				case "desc": return "info:description";
				case "readonly": return "info:isreadonly";
				default: return setting.IndexOf(':') < 0 ? "info:" + setting : setting;
			}
		}
	}

	/// <summary>A field of a table definition: its table, schema, catalog and name, its settings, its other:* settings (Cr).</summary>
	internal partial class TableDefinitionField {
		private string name;
		private string table;
		private string schema;
		private string catalog;
		private readonly CxL others = new CxL();
		public bool p;
		public string L;
		public string t;
		public bool J;
		public string V;
		public string cyy;
		public string cyz;
		public int G;
		public bool U;
		public bool cyu;
		public string czb;
		public string cza;
		public bool b;
		public string czc;
		public string Q;

		public TableDefinitionField(string name, string table, string schema, string catalog) {
			this.name = name;
			this.table = table;
			this.schema = schema;
			this.catalog = catalog;
		}

		public void g(string setting, string value) { others.B(setting, value); }

		public string B() { return table; }
		public void Y(string table) { this.table = table; }
		public string k() { return schema; }
		public void W(string schema) { this.schema = schema; }
		public string T() { return catalog; }
		public void R(string catalog) { this.catalog = catalog; }
		public string W() { return name; }

		public bool I() { return p; }
		public bool Y() { return U; }
		public bool s() { return cyu; }
		public bool CY() { return WK.hB((string)others.B("other:ishidden"), false); }
		public string q() { return L; }
		public bool f() { return b; }
		public string E() { return V; }
		public bool z() { return J; }
		public string CA() { return cyy; }
		public string CC() { return cyz; }
		public string CP() { return t; }
		public string C() { return cza; }
		public string O() { return czb; }
		public string Cs() { return czc; }
		public string CO() { return Q; }
		public int CI() { return G; }
		public CxL Cr() { return others; }
	}
}
