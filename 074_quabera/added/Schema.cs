using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>The columns of a table: B finds one by name (ignoring case), j lists them.</summary>
	internal sealed class TableColumns {
		private readonly ColumnInfo[] columns;
		public TableColumns(ColumnInfo[] a) { columns = a; }

		public ColumnInfo B(string a) {
			foreach(ColumnInfo c in columns) {
				if(CT.Og(c.GetColumnName(), a)) {
					return c;
				}
			}
			throw GoogleContactsErrorMgr.j("500", "Unknown column: {0}.", a);
		}

		public ColumnInfo[] j() { return columns; }
	}

	/// <summary>
	/// A column read from a table script or built by an operation (ColumnBuilder): its table, catalog, schema, flags, type
	/// name, internal and filter names, texts, size, and its other:* settings (Ia).
	/// </summary>
	internal sealed class ColumnDefinition {
		internal string table, catalog, schema, name, type = "string", internalName, filterName, aggregate, description, values, defaultValue, references, precision, scale;
		internal bool key, readOnly, required, hidden, pseudo, filterable;
		internal int size = -1;
		internal readonly xZY<string, string> other = new xZY<string, string>();

		public string D() { return table; }
		public string B() { return catalog; }
		public string T() { return schema; }
		public bool X() { return key; }
		public bool I() { return readOnly; }
		public bool v() { return required; }
		public bool P() { return hidden; }
		public string G() { return name; }
		public string w() { return type; }
		public bool j() { return pseudo; }
		public string u() { return internalName; }
		public bool n() { return filterable; }
		public string IX() { return filterName; }
		public string II() { return aggregate; }
		public string Iv() { return description; }
		public string Ir() { return values; }
		public string Ij() { return defaultValue; }
		public string IM() { return references; }
		public string Ih() { return precision; }
		public string IP() { return scale; }
		public int IY() { return size; }
		public xZY<string, string> Ia() { return other; }

		/// <summary>Builds a column; D() gives it.</summary>
		internal sealed class ColumnBuilder {
			private readonly ColumnDefinition c = new ColumnDefinition();
			public ColumnBuilder D(string a) { c.catalog = a; return this; }
			public ColumnBuilder R(string a) { c.schema = a; return this; }
			public ColumnBuilder H(string a) { c.table = a; return this; }
			public ColumnBuilder j(string a) { c.name = a; return this; }
			public ColumnBuilder f(string a) { c.type = a; return this; }
			public ColumnBuilder I(string a) { c.internalName = a; return this; }
			public ColumnBuilder Q(string a) { c.description = a; return this; }
			public ColumnBuilder S(bool a) { c.readOnly = a; return this; }
			public ColumnBuilder v(bool a) { c.key = a; return this; }
			public ColumnBuilder u(bool a) { c.filterable = a; return this; }
			public ColumnBuilder T(string a) { c.filterName = a; return this; }
			public ColumnBuilder X(string a) { c.aggregate = a; return this; }
			public ColumnBuilder vy(int a) { c.size = a; return this; }
			public ColumnBuilder k(bool a) { c.required = a; return this; }
			public ColumnBuilder vp(string a) { c.references = a; return this; }
			public ColumnBuilder vW(string a) { c.values = a; return this; }
			public ColumnBuilder vv(string a) { c.defaultValue = a; return this; }
			public ColumnBuilder y(bool a) { c.pseudo = a; return this; }
			public ColumnBuilder vS(string a) { c.precision = a; return this; }
			public ColumnBuilder vk(string a) { c.scale = a; return this; }
			public ColumnBuilder w(string a, string b) { c.other.T(a, b); return this; }
			public ColumnDefinition D() { return c; }
		}
	}

	/// <summary>
	/// Reads a table script of the part (ScriptStore): C finds it by name, G lists its info (an entry of type "table" with the
	/// table's settings) and its attr and input entries (info:type "data"/"input"; info:name, info:datatype,
	/// info:description, info:iskey, info:isreadonly, info:required, info:columnsize, info:values and the other:*
	/// settings).
	/// </summary>
	internal sealed class TableScriptReader {
		public TableScriptReader(ContactsConnection a, object b) { }

		public string C(string a) {
			string script = ScriptStore.I().I(a);
			if(script == null) {
				throw GoogleContactsErrorMgr.j("404", "The table script {0} does not exist.", a);
			}
			return script;
		}

		public xdd<QFu> G(string script) {
			XmlNamespaceManager names = new XmlNamespaceManager(new NameTable());
			names.AddNamespace("other", "http://apiscript.com/ns?v1");
			names.AddNamespace("xs", "http://www.evdefen.com/ns/rsbscript/2");
			XmlReaderSettings settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment };
			XmlDocument doc = new XmlDocument();
			using(XmlReader reader = XmlReader.Create(new System.IO.StringReader(script), settings, new XmlParserContext(null, names, null, XmlSpace.None))) {
				doc.Load(reader);
			}
			xdd<QFu> r = new xdd<QFu>();
			foreach(XmlElement info in doc.GetElementsByTagName("*")) {
				if(info.LocalName != "info") {
					continue;
				}
				QFu table = Entry(info, "table");
				table.Vh("info:title", info.GetAttribute("title"));
				r.Add(table);
				foreach(XmlNode n in info.ChildNodes) {
					XmlElement e = n as XmlElement;
					if(e != null && (e.LocalName == "attr" || e.LocalName == "input")) {
						r.Add(Entry(e, e.LocalName == "attr" ? "data" : "input"));
					}
				}
			}
			return r;
		}

		private static QFu Entry(XmlElement e, string type) {
			QFu r = new QFu();
			r.Vh("info:type", type);
			foreach(XmlAttribute a in e.Attributes) {
				string name = a.Prefix == "other" ? "other:" + a.LocalName.ToLowerInvariant()
					: a.LocalName == "type" ? "info:datatype"
					: a.LocalName == "desc" || a.LocalName == "description" ? "info:description"
					: a.LocalName == "key" ? "info:iskey"
					: a.LocalName == "readonly" ? "info:isreadonly"
					: "info:" + a.LocalName.ToLowerInvariant();
				if(a.Prefix != "xmlns" && a.LocalName != "xmlns") {
					r.Vh(name, a.Value);
				}
			}
			return r;
		}
	}

	/// <summary>A column's value or a filter: name (iE/Q), value (ih/R), column (ia/B), comparison (w) and table (iM/T).</summary>
	internal sealed class ColumnFilter {
		private string name, value;
		private ColumnInfo column;
		private ComparisonType comparison;
		private SqlTable table;

		public ColumnFilter() { }
		public ColumnFilter(string a, string b, ComparisonType c, ColumnInfo d) { name = a; value = b; comparison = c; column = d; }

		public string iE() { return name; }
		public void Q(string a) { name = a; }
		public string ih() { return value; }
		public void R(string a) { value = a; }
		public ColumnInfo ia() { return column; }
		public void B(ColumnInfo a) { column = a; }
		public void w(ComparisonType a) { comparison = a; }
		public ComparisonType GetComparison() { return comparison; }
		public void T(SqlTable a) { table = a; }
		public SqlTable iM() { return table; }
	}

	/// <summary>One side of a condition: its column (m), value (T) and the values of an IN list (v).</summary>
	internal sealed class ConditionSide {
		public ColumnInfo m;
		public string T;
		public xdd<string> v = new xdd<string>();
	}

	/// <summary>An operation an evaluator could not take, with its rank (u) and element (C).</summary>
	internal sealed class UnsupportedOperation {
		public OperationRank u;
		public object C;
	}

	/// <summary>What a request builder can take on of a statement: a condition (iJ), an order (ir), a column (iV); ir() lists what it could not.</summary>
	internal interface IRequestCapabilities {
		bool iJ(SqlExpression a);
		bool ir(SqlOrderSpec a);
		bool iV(SqlColumn a);
		xdd<UnsupportedOperation> ir();
	}
}
