using System;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>The columns of a table (G); q finds one by name (an unknown one is an error).</summary>
	internal sealed class TableColumns {
		private readonly string table;
		private readonly ColumnInfo[] columns;

		public TableColumns(string table, ColumnInfo[] columns) {
			this.table = table;
			this.columns = columns;
		}

		public ColumnInfo[] G() {
			return columns;
		}

		public ColumnInfo q(string name) {
			foreach(ColumnInfo column in columns) {
				if(TextHelpers.Lr(column.GetColumnName(), name)) {
					return column;
				}
			}
			throw new ProviderException("400", "The column '" + name + "' does not exist in the table '" + table + "'.");
		}
	}

	/// <summary>
	/// Reads the connection's scripts (ScriptCatalog): P gives a script's text, r its columns (one item each "attr" or "input"
	/// element: info:name, info:type "data" or "input", info:datatype, info:iskey, info:isreadonly,
	/// info:description, info:columnsize, info:filterable and the element's "other:" values), Info the script's
	/// own values (title, its "other:" values and the values it sets with "api:set").
	/// </summary>
	internal sealed class ScriptReader {
		private static readonly Regex Element = new Regex("<(attr|input|mirorel:info|api:set)\\b((?:[^>\"']|\"[^\"]*\"|'[^']*')*)>", RegexOptions.Singleline);
		private static readonly Regex Attribute = new Regex("([\\w:#@.-]+)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)')");
		private readonly GmailConnection connection;

		/// <summary>A reader of the connection's scripts (location: a folder of script files; the scripts are the connection's own).</summary>
		public ScriptReader(GmailConnection connection, string location) {
			this.connection = connection;
		}

		public string P(string name) {
			string script = connection.Scripts().f(name);
			if(script == null) {
				throw new ProviderException("404", "The script '" + name + "' does not exist.");
			}
			return script;
		}

		public QDH<NamedValueItem> r(string script) {
			QDH<NamedValueItem> columns = new QDH<NamedValueItem>();
			foreach(Match element in Element.Matches(script)) {
				string kind = element.Groups[1].Value;
				if(kind != "attr" && kind != "input") {
					continue;
				}
				NamedValueItem values = Values(element);
				NamedValueItem column = new NamedValueItem();
				column.Uc("info:name", values.hv("name"));
				column.Uc("info:type", kind == "attr" ? "data" : "input");
				column.Uc("info:datatype", TextHelpers.Lc(values.hv("xs:type"), "string"));
				column.Uc("info:iskey", TextHelpers.Lc(values.hv("key"), "false"));
				column.Uc("info:isreadonly", TextHelpers.Lc(values.hv("readonly"), "false"));
				column.Uc("info:description", values.hv("description") ?? values.hv("desc"));
				column.Uc("info:columnsize", values.hv("columnsize"));
				column.Uc("info:filterable", values.hv("other:filterable"));
				foreach(string name in values.hF("other:*")) {
					column.Uc(name, values.hv(name));
				}
				columns.Add(column);
			}
			return columns;
		}

		public NamedValueItem Info(string script) {
			NamedValueItem info = new NamedValueItem();
			foreach(Match element in Element.Matches(script)) {
				NamedValueItem values = Values(element);
				if(element.Groups[1].Value == "mirorel:info" && info.hv("title") == null) {
					info.Uc("title", values.hv("title"));
					foreach(string name in values.hF("other:*")) {
						info.Uc(name, values.hv(name));
					}
				} else if(element.Groups[1].Value == "api:set") {
					info.Uc(values.hv("attr"), values.hv("value"));
				}
			}
			return info;
		}

		private static NamedValueItem Values(Match element) {
			NamedValueItem values = new NamedValueItem();
			foreach(Match attribute in Attribute.Matches(element.Groups[2].Value)) {
				values.Uc(attribute.Groups[1].Value, attribute.Groups[2].Success ? attribute.Groups[2].Value : attribute.Groups[3].Value);
			}
			return values;
		}
	}

	/// <summary>
	/// The operations' helpers: the connection's tables (A, k) and columns (C, k), a request with the connection's
	/// settings (gy), the values a statement gives a column (Il in its WHERE clause, IU in its SET or VALUES), the
	/// comparisons a column takes (Ij), and the sides of a comparison (X).
	/// </summary>
	internal static class OperationHelpers {
		public static TableInfo A(GmailConnection connection, string table, bool required) {
			return connection.Table(table, required);
		}

		public static TableColumns C(GmailConnection connection, string table) {
			return new TableColumns(table, connection.Columns(table));
		}

		public static TableInfo k(OperationContext context, string table, bool required) {
			return A((GmailConnection)context.Bi("connection"), table, required);
		}

		/// <summary>The columns of a table; for a procedure (the context runs an EXEC), the inputs of its script.</summary>
		public static TableColumns k(OperationContext context, string table) {
			GmailConnection connection = (GmailConnection)context.Bi("connection");
			SqlParser statement = context.Bi("statement") as SqlParser;
			if(statement == null || !statement.IsStoredProcedure()) {
				return C(connection, table);
			}
			ScriptReader reader = new ScriptReader(connection, null);
			QDH<NamedValueItem> items = reader.r(reader.P(table + ".MIROREL"));
			ColumnInfo[] columns = new ColumnInfo[items.FQ()];
			for(int index = 0; index < columns.Length; index++) {
				columns[index] = new ColumnInfo(items.jy(index).hv("info:name"), 16, 2000);
			}
			return new TableColumns(table, columns);
		}

		/// <summary>A request with the connection's timeout (the Timeout property, in seconds; 60 by default).</summary>
		public static RequestSettings gy(GmailConnection connection) {
			return new RequestSettings(1000 * TextHelpers.LA(connection.GetConnectionProperty("Timeout"), 60));
		}

		/// <summary>Whether the context runs on a connection (the listings need one).</summary>
		public static bool gT(OperationContext context) {
			return context.Bi("connection") != null;
		}

		/// <summary>The value an equality on the column gives in a WHERE clause (AND-ed parts only); null when none.</summary>
		public static string Il(SqlExpression criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And ? Il(condition.GetLeft(), column) ?? Il(condition.GetRight(), column) : null;
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if(comparison != null && comparison.GetOperator() == ComparisonType.EQUAL && comparison.GetLeft() is SqlColumn
				&& TextHelpers.Lr(((SqlColumn)comparison.GetLeft()).GetColumnName(), column) && comparison.GetRight() is SqlValueExpression) {
				return ValueOf(comparison.GetRight());
			}
			return null;
		}

		/// <summary>The value a statement sets the column to (null when it sets none).</summary>
		public static string IU(SqlCollection<SqlColumn> columns, string name) {
			foreach(SqlColumn column in columns) {
				if(TextHelpers.Lr(column.GetColumnName().TrimStart('@'), name) && column.GetValueExpr() != null) {
					return ValueOf(column.GetValueExpr());
				}
			}
			return null;
		}

		/// <summary>Whether the comparison is one of a comma-separated list ("=,IN,>="; "!=" stands for not equal too).</summary>
		public static bool Ij(string operators, ComparisonType comparison) {
			if(operators == null) {
				return false;
			}
			string symbol = SqlCriteria.GetOperatorAsString(comparison);
			foreach(string item in operators.Split(',')) {
				string name = item.Trim();
				if(TextHelpers.Lr(name, symbol) || (comparison == ComparisonType.NOT_EQUAL && name == "!=")) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The sides of a comparison of a table's column with a value or an IN list: the column's name and info, and
		/// the value's text (or the list's values). False for any other comparison.
		/// </summary>
		public static bool X(SqlCriteria criteria, ComparisonSide column, ComparisonSide value, TableColumns table, ComparisonType comparison, object options) {
			SqlColumn left = criteria.GetLeft() as SqlColumn;
			if(left == null || left is SqlFormulaColumn || left is SqlWildcardColumn) {
				return false;
			}
			column.X = table.q(left.GetColumnName());
			column.t = column.X.GetColumnName();
			if(criteria.GetRight() is SqlValueExpression) {
				value.t = ValueOf(criteria.GetRight());
				return true;
			}
			if(criteria.GetRight() is SqlExpressionList) {
				QDH<string> values = new QDH<string>();
				foreach(SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
					if(!(item is SqlValueExpression)) {
						return false;
					}
					values.Add(ValueOf(item));
				}
				value.SetValues(values);
				return true;
			}
			return false;
		}

		/// <summary>The text of a value expression (null for NULL; a boolean as the services write it, true or false).</summary>
		internal static string ValueOf(SqlExpression expression) {
			SqlValueExpression value = expression as SqlValueExpression;
			if(value == null) {
				return null;
			}
			object raw = value.GetParameterValue();
			if(raw is DateTime) {
				return ((DateTime)raw).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if(raw is bool) {
				return (bool)raw ? "true" : "false";
			}
			return raw == null ? null : Convert.ToString(raw, CultureInfo.InvariantCulture);
		}
	}
}
