using System;
using System.Collections.Generic;
using System.IO;
using MelmeTro;

namespace dwo220E {
	/// <summary>
	/// The Schema.ini beside a local file (or at schemaIniLocation): its section for the file gives the format
	/// (k the delimiter, G fixed width), MaxScanRows (L, -1 when unset), ColNameHeader (X set, J its value),
	/// CharacterSet (h set, F its value) and the columns ColN=Name Type [Width n] (b, items with ColumnName,
	/// DataTypeName and columnsize). m reads it; E says whether the section names a format.
	/// </summary>
	internal sealed class SchemaIniFile {
		private readonly string location;
		private readonly string schemaIniLocation;
		private readonly string tableName;
		private readonly ConnectionStateStore source;
		private Dictionary<string, string> section;

		public SchemaIniFile(string location, string schemaIniLocation, string tableName, ConnectionStateStore source, rg connection, bool aggregate, string includeFiles) {
			this.location = location;
			this.schemaIniLocation = schemaIniLocation;
			this.tableName = tableName;
			this.source = source;
		}

		/// <summary>Reads the section of the file; false when there is no Schema.ini or no section for it.</summary>
		public bool m(MIRORELContext context, MIRORELItem item) {
			if(Vn.cm(location) || location.Contains("://") && !location.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			string path = Vn.y(location);
			string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
			string ini = !Vn.cm(schemaIniLocation) ? Vn.y(schemaIniLocation) : Path.Combine(folder ?? "", "schema.ini");
			if(!File.Exists(ini)) {
				return false;
			}
			string fileName = Directory.Exists(path) ? tableName : Path.GetFileName(path);
			Dictionary<string, Dictionary<string, string>> sections = Read(ini);
			if(fileName == null || !sections.TryGetValue(fileName, out section)) {
				if(tableName == null || !sections.TryGetValue(tableName, out section)) {
					section = null;
				}
			}
			return section != null;
		}

		private Dictionary<string, Dictionary<string, string>> Read(string ini) {
			string key = "schema.ini:" + ini;
			Dictionary<string, Dictionary<string, string>> sections = source == null ? null : source.Yd(key) as Dictionary<string, Dictionary<string, string>>;
			if(sections != null) {
				return sections;
			}
			sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, string> current = null;
			foreach(string raw in File.ReadAllLines(ini)) {
				string line = raw.Trim();
				if(line.Length == 0 || line.StartsWith(";")) continue;
				if(line.StartsWith("[") && line.EndsWith("]")) {
					current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					sections[line.Substring(1, line.Length - 2).Trim()] = current;
				} else if(current != null && line.IndexOf('=') > 0) {
					int eq = line.IndexOf('=');
					current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
			if(source != null) source.MV(key, sections);
			return sections;
		}

		private string Value(string name) {
			string value;
			return section != null && section.TryGetValue(name, out value) ? value : null;
		}

		public bool E() { return !Vn.cm(Value("Format")); }
		public string k() { return FileFormatSettings.E(Value("Format")); }
		public bool G() { return Vn.OQ(Value("Format"), "FixedLength"); }
		public int L() { return Vn.OJ(Value("MaxScanRows"), -1); }
		public bool X() { return !Vn.cm(Value("ColNameHeader")); }
		public bool J() { return Vn.Oc(Value("ColNameHeader"), false); }
		public bool h() { return !Vn.cm(Value("CharacterSet")); }
		public string F() { return Value("CharacterSet"); }

		/// <summary>The columns Col1, Col2... in order.</summary>
		public Ogr<MIRORELItem> b() {
			Ogr<MIRORELItem> columns = new Ogr<MIRORELItem>();
			for(int index = 1; ; index++) {
				string definition = Value("Col" + index);
				if(definition == null) break;
				string[] parts = definition.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				MIRORELItem column = new MIRORELItem();
				column.SetAttr("ColumnName", parts.Length > 0 ? parts[0].Trim('"') : "Col" + index);
				column.SetAttr("DataTypeName", parts.Length > 1 ? parts[1] : "Text");
				for(int i = 2; i < parts.Length - 1; i++) {
					if(Vn.OQ(parts[i], "Width")) column.SetAttr("columnsize", parts[i + 1]);
				}
				columns.Add(column);
			}
			return columns;
		}
	}
}
