using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>
	/// A table or procedure script of the part (ResourceRegistry; a table's is an .RSD): its name and description
	/// (info), its columns (attr) and inputs (input, pseudo columns), the values it sets (set) and the operation each
	/// method calls (script/call; a call outside a method's script is made for every method, "*").
	/// The scripts are read tag by tag, as leniently as they are written: an attribute may follow the one before it
	/// without a space, and the first of two attributes with one name counts.
	/// </summary>
	internal sealed class Script {
		private static readonly Regex Tags = new Regex("<!--.*?-->|<(/?)([\\w:]+)((?:\\s*[\\w:]+\\s*=\\s*\"[^\"]*\")*)\\s*(/?)>", RegexOptions.Singleline);
		private static readonly Regex Attributes = new Regex("([\\w:]+)\\s*=\\s*\"([^\"]*)\"");
		public readonly string Name;
		public readonly string Description;
		public readonly bool IsHidden;
		public readonly bool IsTable;
		public readonly List<ColumnInfo> Columns = new List<ColumnInfo>();
		public readonly AVV Sets = new AVV();
		public readonly AVV Operations = new AVV();

		public Script(string text, string table, bool isTable) {
			IsTable = isTable;
			string method = null;
			foreach(Match tag in Tags.Matches(text)) {
				string element = tag.Groups[2].Value;
				if(element.Length == 0 || tag.Groups[1].Value == "/") {
					method = element == "mirorel:script" ? null : method;
					continue;
				}
				AVV attributes = new AVV();
				foreach(Match attribute in Attributes.Matches(tag.Groups[3].Value)) {
					if(attributes.v(attribute.Groups[1].Value) == null) {
						attributes.u(attribute.Groups[1].Value, WebUtility.HtmlDecode(attribute.Groups[2].Value));
					}
				}
				if(element == "mirorel:info") {
					Name = (string)attributes.v("title") ?? table;
					Description = (string)attributes.v("description");
					IsHidden = TextHelpers.Ey((string)attributes.v("other:ishidden"), false) || TextHelpers.Ey((string)attributes.v("other:isinternal"), false);
				} else if(element == "attr" || element == "input") {
					Columns.Add(Column(element == "input", attributes, Name ?? table, Columns.Count));
				} else if(element == "mirorel:set") {
					Sets.u((string)attributes.v("attr"), attributes.v("value"));
				} else if(element == "mirorel:script" && attributes.v("method") != null) {
					method = (string)attributes.v("method");
				} else if(element == "mirorel:call") {
					Operations.u(method ?? "*", attributes.v("op"));
				}
			}
		}

		/// <summary>A column of an attr or input: type (xs:type), size (columnsize), key, description (desc), the other attributes as extra information.</summary>
		private static ColumnInfo Column(bool input, AVV attributes, string table, int ordinal) {
			Hashtable extra = new Hashtable();
			foreach(KeyValuePair<string, object> attribute in attributes) {
				extra[attribute.Key] = attribute.Value;
			}
			if(input) {
				extra["IsPseudoColumn"] = "true";
			}
			bool key = TextHelpers.Ey((string)attributes.v("key"), false);
			return new ColumnInfo(ordinal, null, null, table, table, (string)attributes.v("name"), (string)attributes.v("name"), ColumnDescriptions.a((string)attributes.v("xs:type")),
				TextHelpers.Es((string)attributes.v("columnsize"), 2000), 0, 0, false, true, false, !key, input, key, false, (string)(attributes.v("desc") ?? attributes.v("description")),
				(string)attributes.v("references"), extra);
		}
	}

	/// <summary>A list of descriptions: Y counts them, k keeps those whose field matches a LIKE pattern (operator 5, the only one the callers use).</summary>
	internal abstract class InfoList<T> : ASI<T> {
		protected InfoList() { }
		protected InfoList(IEnumerable<T> items) : base(items) { }

		public int Y() { return Count(); }

		protected abstract string Field(T item, string name);

		public void k(int op, string pattern, string field) {
			string regex = TextHelpers.tf(pattern);
			for(int i = Count() - 1; i >= 0; i--) {
				if(!RegexMatcher.n(Field(Get(i), field), regex)) {
					RemoveAt(i);
				}
			}
		}
	}

	/// <summary>Whether a column of a list is a key (bq).</summary>
	internal interface hh {
		bool bq(int index);
	}

	/// <summary>A table's columns: v gives them, b one, L its name (or adds one), Cp the place of a name (-1 when none), Find one by name.</summary>
	internal class TableColumns : InfoList<ColumnInfo>, hh {
		public TableColumns() { }
		public TableColumns(ColumnInfo[] columns) : base(columns ?? new ColumnInfo[0]) { }

		public ColumnInfo[] v() { return u(); }
		public ColumnInfo b(int index) { return Get(index); }
		public string L(int index) { return Get(index).GetColumnName(); }
		public void L(ColumnInfo column) { Add(column); }
		public bool bq(int index) { return Get(index).GetIsKey(); }

		public int Cp(string name, string table) {
			for(int i = 0; i < Count(); i++) {
				if(TextHelpers.ED(Get(i).GetColumnName(), name)) {
					return i;
				}
			}
			return -1;
		}

		public ColumnInfo Find(string name) {
			int i = Cp(name, null);
			return i < 0 ? null : Get(i);
		}

		protected override string Field(ColumnInfo item, string name) {
			return name == "SchemaName" ? item.GetSchemaName() : name == "TableName" ? item.GetTableName() : item.GetColumnName();
		}
	}

	/// <summary>Tables or views: j gives one, o orders them by name.</summary>
	internal class Vm : InfoList<TableInfo> {
		public Vm(IEnumerable<TableInfo> tables) : base(tables) { }

		public TableInfo j(int index) { return Get(index); }

		public void o() {
			List<TableInfo> sorted = new List<TableInfo>(this);
			sorted.Sort((a, b) => string.Compare(a.GetTableName(), b.GetTableName(), StringComparison.OrdinalIgnoreCase));
			Clear();
			n(sorted);
		}

		protected override string Field(TableInfo item, string name) {
			return name == "SchemaName" ? item.GetSchemaName() : item.GetTableName();
		}
	}

	/// <summary>Indexes: o gives one.</summary>
	internal class IndexInfoList : InfoList<IndexInfo> {
		public IndexInfoList(IEnumerable<IndexInfo> indexes) : base(indexes) { }

		public IndexInfo o(int index) { return Get(index); }

		protected override string Field(IndexInfo item, string name) {
			return name == "SchemaName" ? item.GetSchemaName() : item.GetTableName();
		}
	}

	/// <summary>Procedures: s gives one.</summary>
	internal class ProcedureInfoList : InfoList<SpInfo> {
		public ProcedureInfoList(IEnumerable<SpInfo> procedures) : base(procedures) { }

		public SpInfo s(int index) { return Get(index); }

		protected override string Field(SpInfo item, string name) {
			return name == "SchemaName" ? item.GetSchemaName() : name == "ProcedureType" ? item.GetProcedureType() : item.GetProcedureName();
		}
	}

	/// <summary>Procedure parameters: v gives one.</summary>
	internal class ProcedureParameterInfoList : InfoList<SpParameterInfo> {
		public ProcedureParameterInfoList(IEnumerable<SpParameterInfo> parameters) : base(parameters) { }

		public SpParameterInfo v(int index) { return Get(index); }

		protected override string Field(SpParameterInfo item, string name) {
			return name == "SchemaName" ? item.GetSchemaName() : name == "ProcedureName" ? item.GetProcedureName() : item.GetParameterName();
		}
	}

	/// <summary>
	/// The connection properties as rows (sys_connection_props): y names their columns, q gives a row, a adds one from
	/// its values, o orders them by name, P gives the rows.
	/// </summary>
	internal sealed class ConnectionPropertyRows {
		public static readonly string[] y = { "Name", "ShortDescription", "Type", "Values", "Default", "Category", "Required", "Value", "IsSessionProperty", "IsSensitive", "PropertyName" };
		private readonly ASI<NamedValueRow> rows = new ASI<NamedValueRow>();

		public int Y() { return rows.q(); }
		public NamedValueRow q(int index) { return rows.DJ(index); }

		public void a(string[] values, string[] columns) {
			NamedValueRow row = EmptyRowFactory.M();
			for(int i = 0; i < columns.Length; i++) {
				row.mK(columns[i], i < values.Length ? values[i] : null);
			}
			rows.Add(row);
		}

		public void o() {
			List<NamedValueRow> sorted = new List<NamedValueRow>(rows);
			sorted.Sort((a, b) => string.Compare(a.OT("Name"), b.OT("Name"), StringComparison.OrdinalIgnoreCase));
			rows.Clear();
			rows.n(sorted);
		}

		public ASI<NamedValueRow> P() { return rows; }
	}

	/// <summary>
	/// The provider's facts (b: Product, Version, Datasource, NodeId, License, Location, Environment, ...), its
	/// connection properties (f: the "ado" edition's table of ConnectionPropertyTable), the comparisons its requests take (M) and its SQL
	/// capabilities (o: none are set).
	/// </summary>
	internal static class JDh {
		public static string b(string name) {
			switch(name) {
				case "Product": return "CData ADO.NET Provider for YouTube";
				case "Version": return "2022.0.8886";
				case "Datasource": return "YouTube";
				case "NodeId": return FDw.H();
				case "License": return JDg.s();
				case "Location": return Path.GetDirectoryName(typeof(JDh).Assembly.Location);
				case "Environment": return ".NET Framework " + Environment.Version;
				default: return "";
			}
		}

		public static ConnectionPropertyRows f() {
			ConnectionPropertyRows properties = new ConnectionPropertyRows();
			ConnectionPropertyTable table = new ConnectionPropertyTable("ado", false);
			while(table.MoveNext()) {
				properties.a(new string[] { table.Name(), table.Description(), table.DataType(), table.AllowedValues(), table.DefaultValue(), table.Category(), table.a(), null, "false", table.i(), table.Name() }, ConnectionPropertyRows.y);
			}
			return properties;
		}

		public static string[] M() {
			return new string[] { "=", "IN", "<", "<=", ">", ">=" };
		}

		public static string o() {
			return string.Join(",", ProviderRegistry.f.GetConfigAsStringArray(DbOptions.CustomizedCapabilities));
		}
	}
}
