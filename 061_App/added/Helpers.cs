using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// The statement and metadata helpers of the commands: the table (O) and columns (u, s, GetColumns) of the
	/// context's connection, the value a WHERE clause (rB) or an INSERT's column list (rN) gives a column, and the
	/// ADO.NET type conversions (data types are DbType values).
	/// </summary>
	internal static class SqlHelper {
		/// <summary>
		/// The table of a name (a table the connection does not list is an error unless allowMissing).
		/// </summary>
		internal static TableInfo O(IRequestContext context, string name, bool allowMissing) {
			IDataConnection connection = (IDataConnection)context.Qe("connection");
			string table = Uri.UnescapeDataString(name ?? "");
			foreach (TableInfo info in connection.GetTables(null, null, table)) {
				if (FeatureFlags.vw(info.GetTableName(), table)) {
					return info;
				}
			}
			if (allowMissing) {
				return null;
			}
			throw new MirorelException("TableNotFound", "Table [" + table + "] not found.");
		}

		internal static ColumnInfo[] u(IRequestContext context, string catalog, string schema, string table) {
			return ((IDataConnection)context.Qe("connection")).GetColumns(catalog, schema, table);
		}

		internal static ColumnSet s(IRequestContext context, string catalog, string schema, string table) {
			return new ColumnSet(u(context, catalog, schema, table));
		}

		internal static ColumnInfo[] GetColumns(IDataConnection connection, string table) {
			return connection.GetColumns(null, null, table);
		}

		/// <summary>
		/// The value the criteria give column (column = value, through AND), or null.
		/// </summary>
		internal static string rB(SqlConditionNode criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And ? rB(condition.GetLeft(), column) ?? rB(condition.GetRight(), column) : null;
			}
			SqlCriteria leaf = criteria as SqlCriteria;
			if (leaf == null || leaf.GetOperator() != ComparisonType.EQUAL) {
				return null;
			}
			SqlExpression value = null;
			if (leaf.GetLeft() is SqlGeneralColumn && FeatureFlags.vw(((SqlGeneralColumn)leaf.GetLeft()).GetColumnName(), column)) {
				value = leaf.GetRight();
			} else if (leaf.GetRight() is SqlGeneralColumn && FeatureFlags.vw(((SqlGeneralColumn)leaf.GetRight()).GetColumnName(), column)) {
				value = leaf.GetLeft();
			}
			if (!(value is SqlValueExpression)) {
				return null;
			}
			SqlValue result = value.Evaluate();
			return result == null || result.GetOriginalValue() == null ? null : EntityBody.Text(result.GetOriginalValue());
		}

		/// <summary>
		/// The value an INSERT gives a column of its column list, or null.
		/// </summary>
		internal static string rN(SqlCollection<SqlColumn> columns, string name) {
			foreach (SqlColumn column in columns) {
				if (FeatureFlags.vw(column.GetColumnName(), name) && column.GetValueExpr() != null) {
					SqlValue value = column.GetValueExpr().Evaluate();
					return value == null || value.GetOriginalValue() == null ? null : EntityBody.Text(value.GetOriginalValue());
				}
			}
			return null;
		}

		/// <summary>
		/// Gives a response's values also under the aliases the query's columns have.
		/// </summary>
		internal static void rv(ResponseParameters response, SqlCollection<SqlColumn> columns) {
			foreach (SqlColumn column in columns) {
				string value = response.QS(column.GetColumnName());
				if (column.HasAlias() && value != null) {
					response.FP(column.GetAlias(), value);
				}
			}
		}

		internal static void ApplyCookies(string cookies, ResponseParameters parameters) {
			if (!FeatureFlags.lp(cookies)) {
				parameters.Fj("header:name", "Cookie");
				parameters.Fj("header:value", cookies);
			}
		}

		internal static int toCall(CommandBehavior behavior) {
			return (int)behavior;
		}

		internal static DbType toDbType(int dataType) {
			return (DbType)dataType;
		}

		internal static DbType toDbType(Type type) {
			if (type == null) {
				return DbType.Object;
			}
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.SByte: return DbType.SByte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				case TypeCode.String: return DbType.String;
			}
			if (type == typeof(Guid)) {
				return DbType.Guid;
			}
			if (type == typeof(byte[])) {
				return DbType.Binary;
			}
			if (type == typeof(TimeSpan)) {
				return DbType.Time;
			}
			return DbType.Object;
		}

		internal static Type toType(int dataType) {
			switch ((DbType)dataType) {
				case DbType.Boolean: return typeof(bool);
				case DbType.Byte: return typeof(byte);
				case DbType.SByte: return typeof(sbyte);
				case DbType.Int16: return typeof(short);
				case DbType.Int32: return typeof(int);
				case DbType.Int64: return typeof(long);
				case DbType.Single: return typeof(float);
				case DbType.Double: return typeof(double);
				case DbType.Decimal:
				case DbType.Currency: return typeof(decimal);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.DateTime2: return typeof(DateTime);
				case DbType.DateTimeOffset: return typeof(DateTimeOffset);
				case DbType.Time: return typeof(TimeSpan);
				case DbType.Guid: return typeof(Guid);
				case DbType.Binary: return typeof(byte[]);
				case DbType.Object: return typeof(object);
				default: return typeof(string);
			}
		}

		/// <summary>
		/// A value as the type of a data type (the text the service gave, read in its Edm form).
		/// </summary>
		internal static object ToValue(string text, int dataType) {
			if (text == null) {
				return null;
			}
			switch ((DbType)dataType) {
				case DbType.Boolean: return MirorelValueParser.ParseBool(text);
				case DbType.Int32: return int.Parse(text, CultureInfo.InvariantCulture);
				case DbType.Int64: return long.Parse(text, CultureInfo.InvariantCulture);
				case DbType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
				case DbType.Decimal: return decimal.Parse(text, CultureInfo.InvariantCulture);
				case DbType.Date:
				case DbType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
				case DbType.Guid: return new Guid(text);
				case DbType.Binary: return Convert.FromBase64String(text);
				default: return text;
			}
		}
	}

	/// <summary>
	/// The statement's parameters as query parameters.
	/// </summary>
	internal static class SqlUtilities {
		internal static void CollectParameters(SqlStatement statement, List<QueryParameter> parameters) {
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				object value = parameter.GetParameterValue();
				parameters.Add(new QueryParameter(parameter.GetParameterName(), (int)SqlHelper.toDbType(value == null ? null : value.GetType()), value));
			}
		}
	}

	/// <summary>
	/// The request settings that come from the connection: every connection property the request does not set.
	/// </summary>
	internal static class ConnectionRequestSettings {
		internal static void u(IRequestContext context, ResponseParameters request) {
			ColumnInfoReader.D(request, (IDataConnection)context.Qe("connection"));
		}
	}

	/// <summary>
	/// ColumnInfoReader.D copies the connection's properties into a request; uJ and uw tell whether a context can
	/// list tables and navigation views (it has a connection).
	/// </summary>
	internal static class ColumnInfoReader {
		internal static void D(ResponseParameters request, IDataConnection connection) {
			foreach (string name in connection.ListConnectionPropertyNames()) {
				if (request.Get(name) == null) {
					string value = connection.GetConnectionProperty(name);
					if (value != null) {
						request.Set(name, value);
					}
				}
			}
		}

		internal static bool uJ(IRequestContext context) {
			return context.Qe("connection") != null;
		}

		internal static bool uw(IRequestContext context) {
			return context.Qe("connection") != null;
		}
	}

	/// <summary>
	/// The parts of a service address: n its root (up to the last '/'), A its query.
	/// </summary>
	internal static class ConnectionUrlHelper {
		internal static string n(IDataConnection connection, string url) {
			url = url ?? "";
			int query = url.IndexOf('?');
			string path = query < 0 ? url : url.Substring(0, query);
			return path.Substring(0, path.LastIndexOf('/') + 1);
		}

		internal static string A(IDataConnection connection, string url) {
			url = url ?? "";
			int query = url.IndexOf('?');
			return query < 0 ? "" : url.Substring(query + 1);
		}
	}

	/// <summary>
	/// A date and time value of a parameter (its representation: 0 date and time, 1 date, 2 time).
	/// </summary>
	internal class DateTimeValue {
		internal readonly DateTime Value;
		private int representation;

		public DateTimeValue(DateTime value) {
			Value = value;
		}

		internal static DateTimeValue I() { return new DateTimeValue(DateTime.UtcNow); }
		internal static DateTimeValue Now() { return I(); }

		internal void setRepresentationType(int value) { representation = value; }

		/// <summary>
		/// The value in a format (in UTC when utc).
		/// </summary>
		internal string L(string format, bool utc, IFormatProvider culture) {
			return (utc ? Value.ToUniversalTime() : Value).ToString(format, culture);
		}

		internal long ToUnixTime() {
			return (long)(Value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		public override string ToString() {
			return representation == 1 ? Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
				: representation == 2 ? Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture)
				: EntityBody.Text(Value);
		}
	}

	/// <summary>
	/// A parameter value read as a stream (binary or long text).
	/// </summary>
	internal class LargeValue {
	}

	internal static class Defaults {
		internal const string DEFAULT_TABLE_NAME = "Table";
	}

	internal static class TimeConstants {
		/// <summary>
		/// The date a time of day is counted from (1970-01-01).
		/// </summary>
		internal static readonly long BASE_DATETIME_TICKS = new DateTime(1970, 1, 1).Ticks;
	}

	/// <summary>
	/// The permissions a connection checks (r: run an operation that changes the service).
	/// </summary>
	internal static class ConnectionPermissions {
		internal const int r = 4;
	}

	/// <summary>
	/// Reads type names (string, integer, long, double, decimal, boolean, date, datetime, time, uuid, binary, or an
	/// Edm type) as data types.
	/// </summary>
	internal static class EdmTypeParser {
		internal static int I(string typeName) {
			string name = (typeName ?? "").ToLowerInvariant();
			if (name.StartsWith("edm.")) {
				return EdmTypeMapper.ParseEdmTypeCode(typeName, true);
			}
			switch (name) {
				case "integer":
				case "int":
					return 11;
				case "long": return 12;
				case "double": return 8;
				case "decimal": return 7;
				case "boolean":
				case "bool":
					return 3;
				case "date": return 5;
				case "datetime": return 6;
				case "time": return 17;
				case "uuid":
				case "guid":
					return 9;
				case "binary": return 1;
				default: return 16;
			}
		}
	}

	/// <summary>
	/// Which value types a type detector looks for (T integer, e long, D double, W boolean, q datetime, U uuid);
	/// R clears them.
	/// </summary>
	internal class TypeDetectionFlags {
		internal bool T;
		internal bool e;
		internal bool D;
		internal bool W;
		internal bool q;
		internal bool U;

		internal void R() {
			T = e = D = W = q = U = false;
		}
	}

	/// <summary>
	/// Guesses the type of each column from its values (I): the narrowest type that all its values fit; C gives the
	/// types found.
	/// </summary>
	internal class ColumnTypeDetector {
		private static readonly string[] Order = { "boolean", "integer", "long", "double", "datetime", "uuid", "string" };
		private readonly TypeDetectionFlags options;
		private readonly NamedDictionary<string, DetectedColumnType> types = new NamedDictionary<string, DetectedColumnType>();

		public ColumnTypeDetector(TypeDetectionFlags options) {
			this.options = options;
		}

		internal void I(string column, string value) {
			if (value == null) {
				return;
			}
			string type = TypeOf(value);
			DetectedColumnType known = types.y(column);
			if (known == null) {
				types.R(column, new DetectedColumnType(type));
			} else if (known.X() != type) {
				known.Type = Wider(known.X(), type);
			}
		}

		internal NamedDictionary<string, DetectedColumnType> C() {
			return types;
		}

		private string TypeOf(string value) {
			int number;
			long big;
			double real;
			DateTime date;
			Guid guid;
			if (options.W && (value == "true" || value == "false")) {
				return "boolean";
			}
			if (options.T && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
				return "integer";
			}
			if (options.e && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out big)) {
				return "long";
			}
			if (options.D && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) {
				return "double";
			}
			if (options.q && value.Length >= 10 && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date)) {
				return "datetime";
			}
			if (options.U && Guid.TryParse(value, out guid)) {
				return "uuid";
			}
			return "string";
		}

		/// <summary>
		/// The type both fit: the wider number; else text.
		/// </summary>
		private static string Wider(string first, string second) {
			int a = Array.IndexOf(Order, first);
			int b = Array.IndexOf(Order, second);
			bool numbers = a >= 1 && a <= 3 && b >= 1 && b <= 3;
			return numbers ? Order[Math.Max(a, b)] : "string";
		}
	}

	/// <summary>
	/// The type a detector found for a column (X).
	/// </summary>
	internal class DetectedColumnType {
		internal string Type;

		public DetectedColumnType(string type) {
			Type = type;
		}

		internal string X() {
			return Type;
		}
	}
}
