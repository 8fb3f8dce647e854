using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace ew220P
{
	/// <summary>The operations' look-ups of tables, columns and criteria values.</summary>
	internal static class MetadataLookups
	{
		/// <summary>How column types are found: by scanning the rows' values, or not at all (every column text).</summary>
		internal enum ColumnTypeDetection
		{
			RowScan,
			None
		}

		/// <summary>What a criteria side resolved to.</summary>
		internal enum SideKind
		{
			Unresolved,
			String,
			Array,
			ColumnName
		}

		public static ColumnTypeDetection Tq(string scheme) {
			return vm.RP(scheme, "None") ? ColumnTypeDetection.None : ColumnTypeDetection.RowScan;
		}

		/// <summary>The table (database or view) of that name; when required and there is none, an error.</summary>
		public static TableInfo U(OperationContext context, string table, bool required) {
			return Y((IDataConnection)context.RL("connection"), table, required);
		}

		public static TableInfo Y(IDataConnection connection, string table, bool required) {
			List<TableInfo> tables = new List<TableInfo>(connection.GetTables(null, null, table));
			tables.AddRange(connection.GetViews(null, null, table));
			if (tables.Count == 0) {
				if (required) {
					throw AfS.b("500", "The table '{0}' does not exist.", table);
				}
				return null;
			}
			return tables[0];
		}

		public static TableColumns g(OperationContext context, string table) {
			return l((IDataConnection)context.RL("connection"), table);
		}

		public static TableColumns l(IDataConnection connection, string table) {
			return new TableColumns(connection.GetColumns(null, null, table));
		}

		/// <summary>Whether tables are asked for (the listing's TableType is empty or TABLE).</summary>
		public static bool Ts(OperationContext context) {
			string type = context.RT("TableType");
			return vm.ec(type) || type.IndexOf("TABLE", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>Whether views are asked for (the listing's TableType is empty or VIEW).</summary>
		public static bool Tb(OperationContext context) {
			string type = context.RT("TableType");
			return vm.ec(type) || type.IndexOf("VIEW", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>A value of the data type, as the type scan (ScannedColumn) reads it back as that type.</summary>
		public static string To(int dataType) {
			switch ((DbType)dataType) {
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
					return "0";
				case DbType.Double:
				case DbType.Decimal:
				case DbType.Single:
					return "0.5";
				case DbType.Boolean:
					return "true";
				case DbType.DateTime:
				case DbType.Date:
					return "2000-01-01T00:00:00Z";
				default:
					return "";
			}
		}

		/// <summary>The JSON type (JsonValueKindCodes) a value of the data type is written as; fallback for the others.</summary>
		public static int hd(int dataType, int fallback) {
			switch ((DbType)dataType) {
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.Double:
				case DbType.Decimal:
				case DbType.Single:
					return JsonValueKindCodes<JsonValueKinds>.b;
				case DbType.Boolean:
					return JsonValueKindCodes<JsonValueKinds>.d;
				default:
					return fallback;
			}
		}

		/// <summary>The value that the criteria compare the column with (an equality under AND), or null.</summary>
		public static string hC(SqlConditionNode criteria, string column) {
			if (criteria is SqlCondition && ((SqlCondition)criteria).GetLogicOp() == SqlLogicalOperator.And) {
				return hC(((SqlCondition)criteria).GetLeft(), column) ?? hC(((SqlCondition)criteria).GetRight(), column);
			}
			SqlCriteria test = criteria as SqlCriteria;
			if (test == null || test.GetOperator() != ComparisonType.EQUAL) {
				return null;
			}
			SqlGeneralColumn name = (test.GetLeft() as SqlGeneralColumn) ?? (test.GetRight() as SqlGeneralColumn);
			SqlValueExpression value = (test.GetRight() as SqlValueExpression) ?? (test.GetLeft() as SqlValueExpression);
			if (name == null || value == null || !vm.RP(name.GetColumnName(), column)) {
				return null;
			}
			GZ resolved = new GZ();
			t(value, resolved);
			return resolved.uB() == SideKind.Unresolved ? null : resolved.l;
		}

		/// <summary>Resolves a literal (or a parameter with its value) into value.</summary>
		public static void t(SqlValueExpression expression, CriteriaSide value) {
			string text = expression == null || (expression.IsParameter() && !expression.IsEvaluatable()) ? null : expression.Evaluate().GetValueAsString(null);
			value.FF(text == null ? SideKind.Unresolved : SideKind.String);
			value.Fx(text);
		}

		/// <summary>Resolves an IN list into value's items.</summary>
		public static void hP(SqlExpressionList list, CriteriaSide value) {
			fpe<string> items = new fpe<string>();
			foreach (SqlExpression item in list.GetExprList()) {
				GZ resolved = new GZ();
				t(item as SqlValueExpression, resolved);
				if (resolved.uB() == SideKind.Unresolved) {
					value.FF(SideKind.Unresolved);
					return;
				}
				items.Add(resolved.l);
			}
			value.FF(SideKind.Array);
			value.C = items;
		}

		/// <summary>The comparison with its sides swapped (value &lt; column is column &gt; value).</summary>
		public static ComparisonType TJ(ComparisonType type) {
			switch (type) {
				case ComparisonType.BIGGER: return ComparisonType.SMALLER;
				case ComparisonType.BIGGER_EQUAL: return ComparisonType.SMALLER_EQUAL;
				case ComparisonType.SMALLER: return ComparisonType.BIGGER;
				case ComparisonType.SMALLER_EQUAL: return ComparisonType.BIGGER_EQUAL;
				default: return type;
			}
		}

		public static ColumnInfo M(string column, TableColumns meta) {
			return meta.Y(column);
		}
	}

	/// <summary>A table's columns: P() counts, J and P(index) read one, Y finds one by name (an error when there is none).</summary>
	internal sealed class TableColumns
	{
		private readonly ColumnInfo[] columns;

		public TableColumns(ColumnInfo[] columns) {
			this.columns = columns;
		}

		public int P() {
			return columns.Length;
		}

		public ColumnInfo J(int index) {
			return columns[index];
		}

		public string P(int index) {
			return columns[index].GetColumnName();
		}

		public string[] Names() {
			return Array.ConvertAll(columns, c => c.GetColumnName());
		}

		/// <summary>A row's values by column name, typed by these columns (an unknown column is an error).</summary>
		public Func<string, object> Of(NamedValues row) {
			return name => RowFilter.Typed(row.Rj(vm.RT(Y(name).GetExtraInfo("other:internalname"), Y(name).GetColumnName())), Y(name).GetDataType());
		}

		public ColumnInfo Y(string name) {
			ColumnInfo column = Array.Find(columns, c => vm.RP(c.GetColumnName(), name));
			if (column == null) {
				throw AfS.b("500", "The column '{0}' does not exist.", name);
			}
			return column;
		}
	}

	/// <summary>One side of a criteria: l its column name or value, y its column, X what it resolved to, C an IN list's items.</summary>
	internal class CriteriaSide
	{
		public string l;
		public ColumnInfo y;
		public MetadataLookups.SideKind X = MetadataLookups.SideKind.Unresolved;
		public fpe<string> C;

		public void FF(MetadataLookups.SideKind kind) {
			X = kind;
		}

		public void Fx(string text) {
			l = text;
		}

		public void Fu(ColumnInfo column) {
			y = column;
		}

		public MetadataLookups.SideKind uB() {
			return X;
		}

		public string ui() {
			return l;
		}
	}

	internal class GZ : CriteriaSide
	{
	}

	/// <summary>The columns found in rows: P scans a value of a column, S sets a column's type, k gives them by name.</summary>
	internal sealed class ScannedColumns
	{
		private readonly fZA<string, ScannedColumn> columns = new fZA<string, ScannedColumn>();

		public void P(string name, string value) {
			Column(name).C(value);
		}

		public void S(string name, string type) {
			Column(name).Type = type;
		}

		public fZA<string, ScannedColumn> k() {
			return columns;
		}

		private ScannedColumn Column(string name) {
			ScannedColumn column = columns.k(name);
			if (column == null) {
				column = new ScannedColumn(name);
				columns.E(name, column);
			}
			return column;
		}
	}

	/// <summary>A column whose type is found from its values (C): int, long, double, bool, datetime, else string.</summary>
	internal sealed class ScannedColumn
	{
		private readonly string name;
		internal string Type;

		public ScannedColumn(string name) {
			this.name = name;
		}

		public string S() {
			return name;
		}

		public string O() {
			return Type ?? "string";
		}

		public void C(string value) {
			if (vm.ec(value)) {
				return;
			}
			string found = Detect(value);
			if (Type == null || Type == found) {
				Type = found;
			} else if ((Type == "int" || Type == "long" || Type == "double") && (found == "int" || found == "long" || found == "double")) {
				Type = Type == "double" || found == "double" ? "double" : "long";
			} else {
				Type = "string";
			}
		}

		private static string Detect(string value) {
			int i;
			long n;
			double d;
			DateTime t;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
				return "int";
			}
			if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
				return "long";
			}
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
				return "double";
			}
			if (vm.RP(value, "true") || vm.RP(value, "false")) {
				return "bool";
			}
			if (value.Length >= 10 && value[4] == '-' && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out t)) {
				return "datetime";
			}
			return "string";
		}
	}

	/// <summary>The data type (DbType) of a type name, the registered ones (ProviderDataTypes) included.</summary>
	internal static class DataTypes
	{
		public static int I(string typeName) {
			switch ((typeName ?? "").ToLowerInvariant()) {
				case "int": return (int)DbType.Int32;
				case "long": return (int)DbType.Int64;
				case "double": return (int)DbType.Double;
				case "bool": return (int)DbType.Boolean;
				case "datetime": return (int)DbType.DateTime;
			}
			DataTypeInfo registered = ProviderDataTypes.Find(typeName);
			return registered != null ? registered.DataType : (int)DbType.String;
		}
	}

	/// <summary>The provider's own data types (DOCUMENT), by name.</summary>
	internal static class ProviderDataTypes
	{
		private static readonly Dictionary<string, DataTypeInfo> types = new Dictionary<string, DataTypeInfo>(StringComparer.OrdinalIgnoreCase);

		public static void S(DataTypeInfo type) {
			lock (types) {
				types[type.Name] = type;
			}
		}

		internal static DataTypeInfo Find(string name) {
			lock (types) {
				DataTypeInfo type;
				return name != null && types.TryGetValue(name, out type) ? type : null;
			}
		}
	}

	/// <summary>A data type of the provider: its name, the DbType it is read as, and its precision and scale.</summary>
	internal sealed class DataTypeInfo
	{
		internal readonly string Name;
		internal readonly int DataType;
		internal readonly int Precision;
		internal readonly int Scale;

		public DataTypeInfo(string name, int dataType, int precision, int scale) {
			Name = name;
			DataType = dataType;
			Precision = precision;
			Scale = scale;
		}
	}

	/// <summary>A date and time value: r reads one from text, BK writes it in a format.</summary>
	internal sealed class DateTimeValue
	{
		private DateTime value;

		/// <summary>Reads text as a date and time (as universal time when universal is set).</summary>
		public static DateTimeValue r(string text, bool local, bool universal) {
			DateTime parsed;
			if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, universal ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal : DateTimeStyles.None, out parsed)) {
				throw AfS.b("500", "The value '{0}' is not a date.", text);
			}
			return new DateTimeValue { value = parsed };
		}

		public string BK(string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}
	}
}
