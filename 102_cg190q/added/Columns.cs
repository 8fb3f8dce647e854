using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>
	/// Column descriptions: y/k make a column of a system table (size and type given as text), a/n turn a type name into
	/// its code (the System.Data.DbType numbers) and back, v/a read the PseudoColumns setting ("Table=Column;...",
	/// '*' for any).
	/// </summary>
	internal static class ColumnDescriptions {
		public static ColumnInfo y(string catalog, string schema, string table, string name, string size, int ordinal, string type, bool isKey, bool isNullable, string description, string native, string defaultValue, string format, bool isReadOnly, string reference, bool isHidden) {
			return k(catalog, schema, table, name, size, ordinal, type, isKey, isNullable, description, native, defaultValue, format, isReadOnly, reference, isHidden, false, null, null);
		}

		public static ColumnInfo k(string catalog, string schema, string table, string name, string size, int ordinal, string type, bool isKey, bool isNullable, string description, string native, string defaultValue, string format, bool isReadOnly, string reference, bool isHidden, bool isAutoIncrement, string remark, AVV extraInfo) {
			Hashtable extra = new Hashtable();
			if(extraInfo != null) {
				foreach(KeyValuePair<string, object> entry in extraInfo) {
					extra[entry.Key] = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				}
			}
			return new ColumnInfo(ordinal, catalog, schema, table, table, name, name, a(type), TextHelpers.Es(size, 0), 0, 0, false, true, isHidden, isNullable, isReadOnly, isKey, isAutoIncrement, description, reference, extra);
		}

		public static int a(string type) {
			switch(type == null ? "" : type.ToLowerInvariant()) {
				case "int": case "integer": return (int)System.Data.DbType.Int32;
				case "long": case "bigint": return (int)System.Data.DbType.Int64;
				case "bool": case "boolean": case "bit": return (int)System.Data.DbType.Boolean;
				case "datetime": case "timestamp": return (int)System.Data.DbType.DateTime;
				case "date": return (int)System.Data.DbType.Date;
				case "time": return (int)System.Data.DbType.Time;
				case "double": return (int)System.Data.DbType.Double;
				case "float": case "real": return (int)System.Data.DbType.Single;
				case "decimal": case "numeric": return (int)System.Data.DbType.Decimal;
				default: return (int)System.Data.DbType.String;
			}
		}

		public static string n(int type) {
			switch((System.Data.DbType)type) {
				case System.Data.DbType.Int32: return "int";
				case System.Data.DbType.Int64: return "long";
				case System.Data.DbType.Boolean: return "bool";
				case System.Data.DbType.DateTime: return "datetime";
				case System.Data.DbType.Date: return "date";
				case System.Data.DbType.Time: return "time";
				case System.Data.DbType.Double: return "double";
				case System.Data.DbType.Single: return "float";
				case System.Data.DbType.Decimal: return "decimal";
				default: return "string";
			}
		}

		public static ASI<PseudoColumn> v(string setting, string table) {
			ASI<PseudoColumn> columns = new ASI<PseudoColumn>();
			foreach(string entry in TextHelpers.P(setting ?? "", true, ";", true)) {
				string[] parts = TextHelpers.P(entry, true, "=", false);
				if(parts.Length == 2 && (parts[0] == "*" || TextHelpers.ED(parts[0], table))) {
					columns.Add(new PseudoColumn(parts[0], parts[1]));
				}
			}
			return columns;
		}

		public static bool a(ASI<PseudoColumn> columns, string column) {
			foreach(PseudoColumn entry in columns) {
				if(entry.Column == "*" || TextHelpers.ED(entry.Column, column)) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>A pseudo column the PseudoColumns setting names for a table.</summary>
	internal sealed class PseudoColumn {
		public readonly string Table;
		public readonly string Column;

		public PseudoColumn(string table, string column) {
			Table = table;
			Column = column;
		}
	}

	/// <summary>The type name of a column (R): the source's own, else its code's.</summary>
	internal static class ColumnTypeName {
		public static string R(ColumnInfo column, IDataTypeExtension extension) {
			string name = column.GetExtraInfo("native type");
			return name ?? ColumnDescriptions.n(column.GetDataType());
		}
	}

	/// <summary>A column found by detection: its name (v) and type name (t, set by L).</summary>
	internal sealed class DetectedColumn {
		private readonly string name;
		private string type = "unknown";
		internal int Size;

		public DetectedColumn(string name) {
			this.name = name;
		}

		public string v() { return name; }
		public string t() { return type; }
		public void L(string value) { type = value; }
	}

	/// <summary>
	/// Detects the columns of rows and their types from the values seen (AO): bool, int, long, double (or percentage,
	/// or currency), datetime, else string; "unknown" while a column has had no value. H lists the names in the order first seen, u gives each one's column, R
	/// its type name and f its size (the longest value).
	/// </summary>
	internal sealed class ColumnTypeDetector {
		private readonly ApJ<string, DetectedColumn> columns = new ApJ<string, DetectedColumn>();
		private readonly ASI<string> names = new ASI<string>();
		private bool percentageToDecimal;
		private CultureInfo culture = CultureInfo.InvariantCulture;

		public void a(bool value) { percentageToDecimal = value; }
		public void n(string name) { culture = CultureInfo.GetCultureInfo(name); }
		public ApJ<string, DetectedColumn> u() { return columns; }
		public ASI<string> H() { return names; }
		public string R(string name) { return columns.k(name).t(); }
		public int f(string name) { return columns.k(name).Size; }

		public void AO(string name, string value) {
			DetectedColumn column = columns.k(name);
			if(column == null) {
				column = new DetectedColumn(name);
				columns.k(name, column);
				names.Add(name);
			}
			if(TextHelpers.tk(value)) {
				return;
			}
			column.Size = Math.Max(column.Size, value.Length);
			string type = Detect(value);
			column.L(column.t() == "unknown" || column.t() == type ? type : Wider(column.t(), type));
		}

		private string Detect(string value) {
			bool b;
			long l;
			double d;
			decimal m;
			DateTime t;
			if(bool.TryParse(value, out b)) {
				return "bool";
			}
			if(long.TryParse(value, NumberStyles.Integer, culture, out l)) {
				return l >= int.MinValue && l <= int.MaxValue ? "int" : "long";
			}
			if(double.TryParse(value, NumberStyles.Float, culture, out d)) {
				return "double";
			}
			if(value.EndsWith("%") && double.TryParse(value.TrimEnd('%'), NumberStyles.Float, culture, out d)) {
				return percentageToDecimal ? "decimal" : "string";
			}
			if(decimal.TryParse(value, NumberStyles.Currency, culture, out m)) {
				return "currency";
			}
			if(DateTime.TryParse(value, culture, DateTimeStyles.None, out t)) {
				return "datetime";
			}
			return "string";
		}

		private static string Wider(string a, string b) {
			if((a == "int" && b == "long") || (a == "long" && b == "int")) {
				return "long";
			}
			if((a == "int" || a == "long" || a == "double") && (b == "int" || b == "long" || b == "double")) {
				return "double";
			}
			return "string";
		}
	}
}
