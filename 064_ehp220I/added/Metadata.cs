using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>The operations' look-ups of schemas, tables, columns and criteria values, through the connection's catalogue.</summary>
	internal static class CatalogLookups
	{
		/// <summary>Puts the connection's settings into the request settings.</summary>
		public static void S(NamedValues settings, IDataConnection connection) {
			foreach (string name in connection.ListConnectionPropertyNames()) {
				settings.Uw(name, connection.GetConnectionProperty(name));
			}
		}

		/// <summary>The columns of the context's table.</summary>
		public static TableColumns S(OperationContext context, string catalog, string schema, string table) {
			return N((IDataConnection)context.wp("connection"), catalog, schema, table);
		}

		/// <summary>The columns of the table.</summary>
		public static TableColumns N(IDataConnection connection, string catalog, string schema, string table) {
			return new TableColumns(connection.GetColumns(catalog, schema, table));
		}

		public static ColumnInfo[] R(IDataConnection connection, string table) {
			return connection.GetColumns(null, null, table);
		}

		/// <summary>The table a name ([schema.]table) gives; when there is none, null, or an error when required.</summary>
		public static TableInfo i(IDataConnection connection, string name, bool required) {
			int dot = name.IndexOf('.');
			TableInfo[] tables = dot < 0 ? connection.GetTables(null, null, name) : connection.GetTables(null, name.Substring(0, dot), name.Substring(dot + 1));
			if (tables.Length == 0) {
				if (required) {
					throw BBB.i("500", "The table '{0}' does not exist.", name);
				}
				return null;
			}
			return tables[0];
		}

		/// <summary>The table of that name in the schema (any schema when none is given); when there is none, an error.</summary>
		public static TableInfo K(IDataConnection connection, string catalog, string schema, string table, bool views, bool exact) {
			TableInfo[] tables = connection.GetTables(catalog, schema, table);
			if (tables.Length == 0) {
				throw BBB.i("500", "The table '{0}' does not exist.", table);
			}
			return tables[0];
		}

		public static TableInfo Y(OperationContext context, string table, bool required) {
			return i((IDataConnection)context.wp("connection"), table, required);
		}

		/// <summary>The schema of that name (with no extra info when the connection lists none of that name).</summary>
		public static SchemaInfo T(OperationContext context, string catalog, string schema) {
			foreach (SchemaInfo info in ((IDataConnection)context.wp("connection")).GetSchemas(catalog)) {
				if (FS.SG(info.GetSchemaName(), schema)) {
					return info;
				}
			}
			return new SchemaInfo(catalog, schema, null);
		}

		/// <summary>Whether tables of the type are asked for (the listing's TableType is empty or names it).</summary>
		public static bool QR(OperationContext context, string type) {
			string asked = context.wU("TableType");
			return FS.iS(asked) || FS.yy(asked, type, true);
		}

		/// <summary>A key qualified by the context's query, so that each query keeps its own state under it.</summary>
		public static string Qt(OperationContext context, string key) {
			SqlParser query = (SqlParser)context.wp("query");
			return key + "|" + (query == null ? "" : query.GetOriginal());
		}

		/// <summary>
		/// Reads a criteria "column op value" into its sides: left the column (E its name, or its internal name in the
		/// extra info named internalName; h its column), right the value (E) or an IN list's values (tk). False when the
		/// left side is no column or the right no value; an error when the column is not in the table.
		/// </summary>
		public static bool J(SqlCriteria criteria, CriteriaOperand left, CriteriaOperand right, TableColumns schema, ComparisonType comparison, string internalName) {
			SqlGeneralColumn column = criteria.GetLeft() as SqlGeneralColumn;
			if (column == null || column is SqlWildcardColumn) {
				return false;
			}
			ColumnInfo info = schema.J(column.GetColumnName());
			left.E = FS.Sa(info.GetExtraInfo(internalName), info.GetColumnName());
			left.h = info;
			left.Column = column;
			if (criteria.GetRight() is SqlExpressionList) {
				foreach (SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
					SqlValueExpression value = item as SqlValueExpression;
					if (value == null) {
						return false;
					}
					right.tk().Add(Literal(value.Evaluate()));
				}
				return true;
			}
			SqlValueExpression single = criteria.GetRight() as SqlValueExpression;
			if (single == null) {
				return false;
			}
			right.E = Literal(single.Evaluate());
			return true;
		}

		/// <summary>A value's text, a boolean as the service's literal (true, false).</summary>
		private static string Literal(SqlValue value) {
			return value.GetValueType() == SqlValueType.BOOLEAN ? FS.iM(value.GetValueAsBool(false)) : value.GetValueAsString(null);
		}

		/// <summary>Puts the key names into a header (name to index).</summary>
		public static void Qp(AQc header, AQc keys) {
			foreach (object name in keys.Keys()) {
				if (header.N(name) == null) {
					header.N(name, header.G());
				}
			}
		}

		/// <summary>Puts the key values into a row's values, at their header's indexes.</summary>
		public static void P(AQc header, AQD values, AQc keys) {
			foreach (object name in keys.Keys()) {
				int index = (int)header.N(name);
				while (values.A() <= index) {
					values.Add(null);
				}
				values.Set(index, keys.N(name));
			}
		}

		/// <summary>Whether the statement takes its rows from a temporary table (name#TEMP): a batch.</summary>
		public static bool qd(SqlStatement statement) {
			return qA(statement) != null;
		}

		/// <summary>The temporary table (name#TEMP) a statement takes its rows from, or null.</summary>
		public static string qA(SqlStatement statement) {
			SqlQueryStatement source = statement is SqlXsertStatement ? ((SqlXsertStatement)statement).GetQuery() : null;
			SqlCollection<SqlTable> tables = source != null ? source.GetTables() : statement.GetTables();
			foreach (SqlTable table in tables) {
				if (table.GetName() != null && table.GetName().EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
					return table.GetName();
				}
			}
			return null;
		}

		/// <summary>
		/// The schema text of a table: its columns (name, type, key, read-only, the provider's other: values, each
		/// attribute of custom replacing the generated one) and the operations that select, insert, update and delete.
		/// </summary>
		public static string v(TableInfo table, ColumnInfo[] columns, NamedValues custom, string select, string insert, string update, string delete, string other, bool compact) {
			XElement schema = new XElement("schema", new XAttribute("table", table.GetTableName()), new XAttribute("schemaName", table.GetSchemaName() ?? ""));
			foreach (ColumnInfo column in columns) {
				XElement attribute = new XElement("column",
					new XAttribute("name", column.GetColumnName()),
					new XAttribute("type", column.GetDataTypeName() ?? ""),
					new XAttribute("key", FS.iM(column.GetIsKey())),
					new XAttribute("readonly", FS.iM(column.GetIsReadonly())));
				foreach (string name in column.ListExtraInfoNames()) {
					if (FS.z(name, "other:", true)) {
						attribute.SetAttributeValue(XmlConvert(name), column.GetExtraInfo(name));
					}
				}
				foreach (string name in custom.Names()) {
					attribute.SetAttributeValue(XmlConvert(name), custom.wD(name));
				}
				schema.Add(attribute);
			}
			schema.Add(new XElement("operation", new XAttribute("kind", "SELECT"), new XAttribute("name", select)));
			schema.Add(new XElement("operation", new XAttribute("kind", "INSERT"), new XAttribute("name", insert)));
			schema.Add(new XElement("operation", new XAttribute("kind", "UPDATE"), new XAttribute("name", update)));
			schema.Add(new XElement("operation", new XAttribute("kind", "DELETE"), new XAttribute("name", delete)));
			return schema.ToString();
		}

		private static string XmlConvert(string name) {
			return System.Xml.XmlConvert.EncodeLocalName(name);
		}
	}

	/// <summary>
	/// A table's columns: J finds one by name (an error starting "Unrecognized column" when there is none), d tells
	/// whether there is one, sp reads an extra info of one, P gives its path in the documents, aa its data type; H
	/// lists them, i counts them, and b, Y and aD read them by index.
	/// </summary>
	internal sealed class TableColumns
	{
		private readonly ColumnInfo[] columns;

		public TableColumns(ColumnInfo[] columns) {
			this.columns = columns;
		}

		private ColumnInfo Find(string name) {
			return Array.Find(columns, c => FS.SG(c.GetColumnName(), name));
		}

		public ColumnInfo J(string name) {
			ColumnInfo column = Find(name);
			if (column == null) {
				throw BBB.i("500", "Unrecognized column [{0}].", name);
			}
			return column;
		}

		public bool d(string name) {
			return Find(name) != null;
		}

		public string sp(string column, string info) {
			return J(column).GetExtraInfo(info);
		}

		/// <summary>The column's path in the documents: its internal name when it has one, else its name.</summary>
		public string P(string name) {
			ColumnInfo column = J(name);
			return FS.Sa(column.GetExtraInfo(OperationBase.p), column.GetColumnName());
		}

		public int aa(string name) {
			return J(name).GetDataType();
		}

		public ColumnInfo[] H() {
			return columns;
		}

		public int i() {
			return columns.Length;
		}

		/// <summary>Whether the column at the index is one the documents hold (not a hidden one).</summary>
		public bool aD(int index) {
			return !columns[index].GetIsHidden();
		}

		public string b(int index) {
			return columns[index].GetColumnName();
		}

		public ColumnInfo Y(int index) {
			return columns[index];
		}
	}

	/// <summary>
	/// Finds the type of columns from their values (b; a JSON string is text or a date, else a number or boolean),
	/// or takes it as given (c); c() gives the columns in the order they were first seen.
	/// </summary>
	internal sealed class iS
	{
		private readonly yzR<string, DetectedColumn> columns = new yzR<string, DetectedColumn>();

		public void b(string name, string value) {
			Column(name).Take(value);
		}

		public void c(string name, string typeName) {
			Column(name).Type = typeName;
		}

		public yzR<string, DetectedColumn> c() {
			return columns;
		}

		private DetectedColumn Column(string name) {
			lock (columns) {
				DetectedColumn column = columns.R(name);
				if (column == null) {
					column = new DetectedColumn(name);
					columns.V(name, column);
				}
				return column;
			}
		}
	}

	/// <summary>A column whose type is found from its values: V its name, S its type (string until a value tells).</summary>
	internal sealed class DetectedColumn
	{
		private readonly string name;
		internal string Type;

		public DetectedColumn(string name) {
			this.name = name;
		}

		public string V() {
			return name;
		}

		public string S() {
			return Type ?? "string";
		}

		/// <summary>Widens the type by a value: integer, long and double widen to each other, anything else mixed is string.</summary>
		internal void Take(string value) {
			if (FS.iS(value) || value == "null") {
				return;
			}
			string found = Detect(value);
			if (Type == null || Type == found) {
				Type = found;
			} else if (IsNumber(Type) && IsNumber(found)) {
				Type = Type == "double" || found == "double" ? "double" : "long";
			} else {
				Type = "string";
			}
		}

		private static bool IsNumber(string type) {
			return type == "integer" || type == "long" || type == "double";
		}

		private static string Detect(string value) {
			bool quoted = value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"';
			string text = FS.Vr(value, true);
			DateTime date;
			if (text.Length >= 10 && text[4] == '-' && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date)) {
				return "datetime";
			}
			if (quoted) {
				return "string";
			}
			int i;
			long n;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
				return "integer";
			}
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
				return "long";
			}
			if (FS.ij(text)) {
				return "double";
			}
			return FS.SG(text, "true") || FS.SG(text, "false") ? "boolean" : "string";
		}
	}

	/// <summary>One side of a criteria: E its column's path or its value, h its column, ts the column as written, tk an IN list's values.</summary>
	internal sealed class CriteriaOperand
	{
		public string E;
		public ColumnInfo h;
		internal SqlColumn Column;
		private readonly yRe<string> values = new yRe<string>();

		public SqlColumn ts() {
			return Column;
		}

		public yRe<string> tk() {
			return values;
		}
	}

	/// <summary>A filter sent to the service: d the column's path, A the value, c the comparison, Y the column, L the operator joining it to the filter before.</summary>
	internal sealed class ServiceFilter
	{
		private readonly string name;
		private readonly string value;
		private readonly ComparisonType comparison;
		private readonly ColumnInfo column;
		private readonly SqlLogicalOperator previous;

		/// <summary>How many parentheses open before this condition and close after it (the OR groups it starts and ends).</summary>
		public int Opened, Closed;

		/// <summary>An IN list's values as the statement gives them (a value may hold a comma).</summary>
		internal string[] Items;

		public ServiceFilter(string name, string value, ComparisonType comparison, ColumnInfo column, SqlLogicalOperator previous, SqlLogicalOperator next) {
			this.name = name;
			this.value = value;
			this.comparison = comparison;
			this.column = column;
			this.previous = previous;
		}

		public ServiceFilter(string name, string value, ComparisonType comparison, ColumnInfo column)
			: this(name, value, comparison, column, SqlLogicalOperator.Unknown, SqlLogicalOperator.Unknown) {
		}

		public string d() {
			return name;
		}

		public string A() {
			return value;
		}

		public ComparisonType c() {
			return comparison;
		}

		public ColumnInfo Y() {
			return column;
		}

		public SqlLogicalOperator L() {
			return previous;
		}
	}

	/// <summary>The kinds of operation a connection is told it runs (ProviderDataConnection.N): I, one that writes schema files.</summary>
	internal static class eJ
	{
		public static readonly string I = "schema";
	}

	/// <summary>Writes an operation's text: to the file named (when one is), else into the row being written (FileData).</summary>
	internal static class mD
	{
		public static void w(OperationContext context, string text, string fileName, int mode, bool append) {
			if (FS.iS(fileName)) {
				context.am("FileData", text);
			} else if (append) {
				System.IO.File.AppendAllText(fileName, text);
			} else {
				System.IO.File.WriteAllText(fileName, text);
			}
		}
	}
}
