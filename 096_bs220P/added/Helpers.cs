// The part's helpers on the query path: table and column look-ups through the connection, the statement's
// criteria and values, request parameters, date values, the column-type scanner and the driver's error messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace bs220P {
	internal partial class IM {
		// What a criteria side holds.
		internal enum IW { NULL, VALUE }

		/// <summary>Copies the connection's properties into the request settings (an operation's input of that name comes first).</summary>
		public static void n(Record settings, SmartsheetDataConnection connection) {
			foreach (string name in connection.ListConnectionPropertyNames()) {
				if (WK.hq(settings.Pi(name))) {
					settings.tP(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>A table's column definitions.</summary>
		public static ColumnDefinitions B(IDataConnection connection, string table) {
			return new ColumnDefinitions(connection.GetColumns(null, null, table));
		}

		/// <summary>The table of that name, through the context's connection; a missing one is an error.</summary>
		public static TableInfo D(OperationContext context, string table, bool refresh) {
			TableInfo[] tables = ((SmartsheetDataConnection)context.PJ("connection")).GetTables(null, null, table);
			if (tables.Length == 0) {
				throw new ProviderException("500", "A table could not be found that matches [" + table + "].");
			}
			return tables[0];
		}

		/// <summary>The value that the criteria compare a column with (column = value), else null.</summary>
		public static string qD(SqlExpression criteria, string column) {
			if (criteria is SqlCondition) {
				SqlCondition condition = (SqlCondition)criteria;
				return condition.GetLogicOp() != SqlLogicalOperator.And ? null : qD(condition.GetLeft(), column) ?? qD(condition.GetRight(), column);
			}
			SqlCriteria criterion = criteria as SqlCriteria;
			if (criterion == null || criterion.GetOperator() != ComparisonType.EQUAL || !WK.hf(criterion.GetResolvedLeftName(), column) || !criterion.GetRight().IsEvaluatable()) {
				return null;
			}
			SqlValue value = criterion.GetRight().Evaluate();
			return value == null ? null : value.GetValueAsString(null);
		}

		/// <summary>Adds the column's aggregate path (its extra info of that name) and its name to the settings' lists.</summary>
		public static void o(ColumnInfo column, Record settings, string info, string paths, string names) {
			settings.tJ(paths.TrimEnd('#'), column.GetExtraInfo(info));
			settings.tJ(names.TrimEnd('#'), column.GetColumnName());
		}

		/// <summary>Maps the field the column's extra info names (under the rows' path) to the column.</summary>
		public static void V(string info, Record settings, ColumnInfo column, string rowsPath) {
			settings.tJ("elementmap:path", rowsPath + "/" + column.GetExtraInfo(info));
			settings.tJ("elementmap:name", column.GetColumnName());
		}

		/// <summary>The query string of the parameters ("?a=1&amp;b=2"; empty for none), values URL-encoded.</summary>
		public static string qo(RtV<RequestParameter> parameters, bool encodeNames) {
			CxP text = new CxP();
			foreach (RequestParameter parameter in parameters) {
				text.JP(text.V() == 0 ? "?" : "&").JP(encodeNames ? WK.hV(parameter.B) : parameter.B).JP("=").JP(WK.hV(parameter.P));
			}
			return text.ToString();
		}

		/// <summary>
		/// Reads a criterion's sides: the column (its definition, and its name for the request: the extra info named,
		/// else the column's name) and the compared value.
		/// </summary>
		public static void r(SqlCriteria criterion, CriteriaSide column, CriteriaSide value, ColumnDefinitions columns, ComparisonType comparison, string nameInfo) {
			string name = criterion.GetResolvedLeftName();
			if (name != null) {
				column.n = columns.q(name);
				column.u = column.n == null ? name : WK.ha(column.n.GetExtraInfo(nameInfo), column.n.GetColumnName());
			}
			if (criterion.GetRight() != null && criterion.GetRight().IsEvaluatable()) {
				SqlValue result = criterion.GetRight().Evaluate();
				value.u = result == null ? null : result.GetValueAsString(null);
			}
		}

		/// <summary>A value expression's value as text.</summary>
		public static CriteriaSide E(SqlValueExpression expression, CriteriaSide result) {
			SqlValue value = expression == null ? null : expression.Evaluate();
			result.u = value == null ? null : value.GetValueAsString(null);
			return result;
		}

		/// <summary>No path of the table could be filled from the statement: names the paths that need values.</summary>
		public static void qL(string[] paths) {
			throw new ProviderException("500", "The statement must give the values of one of these paths: " + string.Join(", ", paths) + ".");
		}
	}

	/// <summary>A side of a criterion: its text (u) and, for a column, its definition (n).</summary>
	internal partial class CriteriaSide {
		public string u;
		public ColumnInfo n;
		public IM.IW AF() { return u == null ? IM.IW.NULL : IM.IW.VALUE; }
	}

	/// <summary>A request parameter: name (B) and value (P).</summary>
	internal partial class RequestParameter {
		public string B;
		public string P;
		public RequestParameter(string name, string value) {
			B = name;
			P = value;
		}
	}

	/// <summary>The value settings of the type scanner: o are the preferred date formats, e reads percentages as
	/// decimals, L is the culture.</summary>
	internal partial class TypeScanSettings {
		public string[] o;
		public bool e;
		public string L;
	}

	/// <summary>
	/// Scans values for each column name (q) and gives the type they fit (p): a type named for the column (n) first,
	/// else "decimal" when every value is a number, else "string". E() lists the names in the order first seen, T()
	/// their columns, U(name) the longest value's length.
	/// </summary>
	internal partial class TypeScanner {
		private readonly RtV<string> names = new RtV<string>();
		private readonly Rzh<string, ScannedColumn> columns = new Rzh<string, ScannedColumn>();
		private readonly Dictionary<string, bool> numbers = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

		public TypeScanner() : this(new TypeScanSettings()) { }
		public TypeScanner(TypeScanSettings options) { }

		public void q(string name, string value) {
			ScannedColumn column = Column(name);
			if (WK.hq(value)) {
				return;
			}
			column.Size = Math.Max(column.Size, value.Length);
			decimal number;
			bool isNumber = decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
			bool all;
			numbers[name] = (numbers.TryGetValue(name, out all) ? all : true) && isNumber;
		}

		public void n(string name, string type) { Column(name).D(type); }

		public string p(string name) {
			ScannedColumn column = columns.U(name);
			bool all;
			if (column != null && column.r() != null) {
				return column.r();
			}
			return numbers.TryGetValue(name, out all) && all ? "decimal" : "string";
		}

		public RtV<string> E() { return names; }

		public Rzh<string, ScannedColumn> T() {
			foreach (string name in names) {
				if (columns.U(name).r() == null) {
					columns.U(name).D(p(name));
				}
			}
			return columns;
		}

		public int U(string name) {
			ScannedColumn column = columns.U(name);
			return column == null ? 0 : column.Size;
		}

		private ScannedColumn Column(string name) {
			ScannedColumn column = columns.U(name);
			if (column == null) {
				column = new ScannedColumn(name);
				columns.n(name, column);
				names.Add(name);
			}
			return column;
		}
	}

	/// <summary>A scanned column: its name (S), type (r, set by D) and longest value's length.</summary>
	internal partial class ScannedColumn {
		private readonly string name;
		private string type;
		public int Size;
		public ScannedColumn(string name) { this.name = name; }
		public void D(string type) { this.type = type; }
		public string r() { return type; }
		public string S() { return name; }
	}

	/// <summary>A date and time value: x reads text (refusing text that is no date), H a count of milliseconds since 1970.</summary>
	internal partial class DateTimeValue {
		private DateTime value;

		public static DateTimeValue x(string text, bool local, bool throwError) {
			DateTime parsed;
			if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) {
				throw new ProviderException("500", "The value [" + text + "] is not a date.");
			}
			return new DateTimeValue { value = parsed };
		}

		public static DateTimeValue H(long milliseconds, bool utc) {
			return new DateTimeValue { value = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds) };
		}

		/// <summary>The value in a format ("yyyy-MM-dd'T'HH:mm:ssZ": Z is written as it stands, the value is in UTC).</summary>
		public string Fh(string format) { return value.ToString(format, CultureInfo.InvariantCulture); }

		public override string ToString() { return Fh("yyyy-MM-dd'T'HH:mm:ss'Z'"); }
	}

	/// <summary>The base of the driver's message sources (DriverMessageSource, OAuthMessageSource).</summary>
	internal partial class MessageSourceBase {
	}

	/// <summary>The driver's messages: formatted from a message source, in its language where it holds one (b: Japanese).</summary>
	internal partial class DriverMessages {
		public static readonly string b = "ja";

		public static string B(MessageSourceBase source, string format, params object[] args) {
			string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			string text = source is DriverMessageSource ? ((DriverMessageSource)source).r(language, format) : source is OAuthMessageSource ? ((OAuthMessageSource)source).r(language, format) : format;
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		public static ProviderException X(MessageSourceBase source, string code, string format, params object[] args) {
			return new ProviderException(code, B(source, format, args));
		}
	}

	/// <summary>The message of an error.</summary>
	internal partial class CIQ {
		public static string E(Exception error) { return WK.sO(error); }
	}
}

namespace EvdeFen.Sql {
	// Data type codes (System.Data.DbType numbers, as the part's columns carry them).
	internal static class SqlType {
		public const int DATETIME = (int)System.Data.DbType.DateTime;
	}

	internal static class SqlDbType {
		public const int NVarChar = (int)System.Data.DbType.String;
	}
}
