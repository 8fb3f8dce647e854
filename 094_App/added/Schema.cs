using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>The kinds of ServiceNow fields the readers convert.</summary>
	internal enum GlideType {
		Default,
		Duration,
		Time,
		Currency
	}

	/// <summary>The requests the column listing makes, in order.</summary>
	internal enum ListingStage {
		Columns,
		Labels,
		ViewTables,
		ViewFields
	}

	/// <summary>The single sign-on services the connection can sign in through.</summary>
	internal enum SsoProvider {
		Unknown,
		Okta,
		Adfs,
		OneLogin,
		PingFederate
	}

	/// <summary>The columns of a table, by name: g lists them, c finds one, Y gives its field name, HO an extra info.</summary>
	internal class TableInfo2 {
		private readonly ColumnInfo[] columns;

		public TableInfo2(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		public ColumnInfo[] g() {
			return columns;
		}

		/// <summary>The column of a name (ignoring case); null when the table has none.</summary>
		public ColumnInfo c(string name) {
			foreach (ColumnInfo column in columns) {
				if (KeywordValidator.Oi(column.GetColumnName(), name)) {
					return column;
				}
			}
			return null;
		}

		public bool w(string name) {
			return c(name) != null;
		}

		/// <summary>The service's field name of a column (its projection or internal name, else its name).</summary>
		public string Y(string name) {
			ColumnInfo column = c(name);
			return KeywordValidator.ON(column.GetExtraInfo("other:projection"), KeywordValidator.ON(column.GetExtraInfo("other:internalname"), column.GetColumnName()));
		}

		public string HO(string name, string infoName) {
			ColumnInfo column = c(name);
			return column == null ? null : column.GetExtraInfo(infoName);
		}
	}

	/// <summary>The tables of the connection, by name: w lists them, Y finds one, b gives its type, HO an extra info.</summary>
	internal class TableCatalog {
		private readonly TableInfo[] tables;

		public TableCatalog() : this(new TableInfo[0]) {
		}

		public TableCatalog(TableInfo[] tables) {
			this.tables = tables;
		}

		public TableInfo[] w() {
			return tables;
		}

		public TableInfo Y(string name) {
			foreach (TableInfo table in tables) {
				if (KeywordValidator.Oi(table.GetTableName(), name)) {
					return table;
				}
			}
			return null;
		}

		public string b(string name) {
			TableInfo table = Y(name);
			return table == null ? null : table.GetTableType();
		}

		public string HO(string name, string infoName) {
			TableInfo table = Y(name);
			return table == null ? null : table.GetExtraInfo(infoName);
		}
	}

	/// <summary>
	/// A side of a criterion the query translator reads: for the column, its field name (w) and column (L); for the
	/// value, its text (w), its values (sT, for IN) and kind (sC).
	/// </summary>
	internal class ColumnRef {
		public string w;
		public ColumnInfo L;
		private readonly SchemaList<string> values = new SchemaList<string>();
		private TypeMapper.FieldKind kind = TypeMapper.FieldKind.VALUE;

		public string sK() {
			return w;
		}

		public SchemaList<string> sT() {
			return values;
		}

		public TypeMapper.FieldKind sC() {
			return kind;
		}

		internal void SetKind(TypeMapper.FieldKind value) {
			kind = value;
		}
	}

	/// <summary>The JSON value kinds a request body writes (T: text, k: a number or truth value as it is).</summary>
	internal static class iM<TKind> {
		public const int T = 0;
		public const int k = 1;
	}

	/// <summary>The JSON kind iM is read for.</summary>
	internal sealed class Tb {
	}

	/// <summary>
	/// Maps between the engine's tables, columns and criteria and the service's fields, and reads the stores the
	/// operations keep.
	/// </summary>
	internal static class TypeMapper {
		/// <summary>What a criterion's value is.</summary>
		internal enum FieldKind {
			VALUE,
			COLUMN,
			UNARY_NOT
		}

		/// <summary>Copies the connection's properties into a request's values (those it does not have yet).</summary>
		public static void x(ConnectionInfo state, NativeDataConnection connection) {
			foreach (string name in connection.ListConnectionPropertyNames()) {
				if (state.uV(name) == 0) {
					state.Bl(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>The name=value pairs of a setting (SSOProperties).</summary>
		public static UserInputCollection b(string text) {
			UserInputCollection values = new UserInputCollection();
			ConnectionStringTokenizer tokenizer = new ConnectionStringTokenizer(text);
			for (ConnectionStringPair pair = tokenizer.x(); pair != null; pair = tokenizer.x()) {
				values.w(pair.K, pair.H);
			}
			return values;
		}

		/// <summary>The columns of a table of the connection.</summary>
		public static TableInfo2 P(IDataConnection connection, string table) {
			return new TableInfo2(connection.GetColumns(null, null, table));
		}

		public static TableInfo2 w(IListingContext context, string table) {
			return P((NativeDataConnection)context.EZ("connection"), table);
		}

		public static ColumnInfo[] f(IDataConnection connection, string table) {
			return connection.GetColumns(null, null, table);
		}

		/// <summary>A table of the connection; when required, a table it does not have is an error.</summary>
		public static TableInfo e(NativeDataConnection connection, string table, bool required) {
			TableInfo[] tables = connection.GetTables(null, null, table);
			if (tables.Length == 0) {
				if (required) {
					throw ErrorFactory2.CreateException("500", "The table {0} does not exist.", table);
				}
				return null;
			}
			return tables[0];
		}

		public static TableInfo a(IListingContext context, string table, bool required) {
			return e((NativeDataConnection)context.EZ("connection"), table, required);
		}

		/// <summary>
		/// A table's schema file (CreateSchema). Writing schema files needs the schema script writer, which this build
		/// does not hold, so it refuses.
		/// </summary>
		public static string w(TableInfo table, ColumnInfo[] columns, ConnectionInfo options, string getOp, string postOp, string mergeOp, string deleteOp, string getDeletedOp, bool simpleNames) {
			throw new MissingColumnException("500", "CreateSchema needs the schema script writer, which this build does not hold.");
		}

		/// <summary>Whether a table listing asks for tables (no TableTypes input, or one naming TABLE).</summary>
		public static bool Kd(IListingContext context) {
			return AsksFor(context, "TABLE");
		}

		/// <summary>Whether a table listing asks for views.</summary>
		public static bool KS(IListingContext context) {
			return AsksFor(context, "VIEW");
		}

		private static bool AsksFor(IListingContext context, string type) {
			string types = context.EC("TableTypes");
			return KeywordValidator.GC(types) || KeywordValidator.gr(types.Split(','), type, true);
		}

		/// <summary>Maps a column's field name (the extra info, else its name; lower case) to its name.</summary>
		public static void k(ColumnInfo column, LookupTable<string, string> map, string infoName) {
			string field = KeywordValidator.ON(column.GetExtraInfo(infoName), column.GetColumnName());
			map.sK(field.ToLowerInvariant(), column.GetColumnName());
		}

		/// <summary>Adds a column read from an aggregate path to the request (its path and its name).</summary>
		public static void L(ColumnInfo column, ConnectionInfo request, string infoName, string pathsName, string namesName) {
			string path = column.GetExtraInfo(infoName);
			if (!KeywordValidator.GC(path)) {
				request.BG(pathsName.TrimEnd('#'), path);
				request.BG(namesName.TrimEnd('#'), column.GetColumnName());
			}
		}

		/// <summary>Lets a record's fields be read by their column names as well.</summary>
		public static void Yb(UserInputCollection index, LookupTable<string, string> map) {
			foreach (KeyValuePair<string, string> pair in map) {
				if (index.ContainsKey(pair.Key) && !index.ContainsKey(pair.Value)) {
					index.w(pair.Value, index.w(pair.Key));
				}
			}
		}

		/// <summary>Collects the columns that mirror another (the extra info names the column they copy).</summary>
		public static void D(UserInputCollection index, TableInfo2 table, SqlStatement statement, UserInputCollection mirrors, string infoName) {
			foreach (ColumnInfo column in table.g()) {
				string source = column.GetExtraInfo(infoName);
				if (!KeywordValidator.GC(source)) {
					mirrors.w(column.GetColumnName(), source);
				}
			}
		}

		/// <summary>Copies each mirrored column's value into its mirror.</summary>
		public static void J(UserInputCollection index, RecordValues values, UserInputCollection mirrors) {
			foreach (DictionaryEntry mirror in mirrors) {
				object source = index.w(mirror.Value);
				if (source == null) {
					continue;
				}
				object place = index.w(mirror.Key);
				if (place == null) {
					place = index.Count;
					index.w(mirror.Key, place);
				}
				while (values.Count <= (int)place) {
					values.Add(null);
				}
				values[(int)place] = values.i((int)source);
			}
		}

		/// <summary>
		/// The value a criterion gives a column (column = value, through ANDs); a criterion that gives none (or keys that disagree), or holds any
		/// other condition (which the service would not check), is an error.
		/// </summary>
		public static string YN(SqlExpression criteria, string column) {
			string value = FindValue(criteria, column);
			if (value == null && criteria == null) {
				throw ErrorFactory2.CreateException("500", "Column {0} is required", column);
			}
			if (value == null || RowFilter.Without((SqlConditionNode)criteria, c => FindValue(c, column) != null) != null) {
				throw ErrorFactory2.CreateException("500", "An UPDATE or DELETE takes only {0} = value as its WHERE; other conditions, ORs, lists of keys and keys that disagree are refused, as the service would not check them.", column);
			}
			return value;
		}

		private static string FindValue(SqlExpression criteria, string column) {
			if (criteria is SqlCondition && ((SqlCondition)criteria).GetLogicOp() == SqlLogicalOperator.And) {
				string left = FindValue(((SqlCondition)criteria).GetLeft(), column), right = FindValue(((SqlCondition)criteria).GetRight(), column);
				return left == null || right == null || left == right ? left ?? right : null;
			}
			SqlCriteria criterion = criteria as SqlCriteria;
			if (criterion != null && criterion.GetOperator() == ComparisonType.EQUAL && criterion.GetLeft() is SqlColumn
				&& KeywordValidator.Oi(((SqlColumn)criterion.GetLeft()).GetColumnName(), column) && criterion.GetRight() is SqlValueExpression) {
				return ((SqlValueExpression)criterion.GetRight()).Evaluate().GetValueAsString(null);
			}
			return null;
		}

		/// <summary>The JSON kind of a value of a data type (by its name).</summary>
		public static int YC(string typeName, int defaultKind) {
			switch ((typeName ?? "").ToLowerInvariant()) {
				case "tinyint":
				case "smallint":
				case "integer":
				case "bigint":
				case "decimal":
				case "double":
				case "float":
				case "boolean":
					return iM<Tb>.k;
				default:
					return defaultKind;
			}
		}

		/// <summary>The store of objects the statement's operations share.</summary>
		public static Uhy Kx(IListingContext context) {
			return (Uhy)context.EZ("statementstore");
		}

		public static Uhy KU(IListingContext context) {
			return Kx(context);
		}

		public static object YH(Uhy store, string key) {
			return store.OB(key);
		}

		public static void Y(Uhy store, string key, object value) {
			store.AA(key, value);
		}

		/// <summary>
		/// Reads a criterion "column op value" of the table: the column's field (the extra info, else its name) and
		/// the value (its text, the texts of an IN list, or UNARY_NOT for NULL). False when the criterion is not one.
		/// </summary>
		public static bool j(SqlCriteria criteria, ColumnRef column, ColumnRef value, TableInfo2 table, ComparisonType op, string infoName) {
			if (!(criteria.GetLeft() is SqlGeneralColumn) || !t((SqlGeneralColumn)criteria.GetLeft(), column, table, infoName)) {
				return false;
			}
			SqlExpression right = criteria.GetRight();
			if (right is SqlExpressionList) {
				foreach (SqlExpression item in ((SqlExpressionList)right).GetExprList()) {
					if (!(item is SqlValueExpression)) {
						return false;
					}
					value.sT().Add(((SqlValueExpression)item).Evaluate().GetValueAsString(""));
				}
				return true;
			}
			if (!(right is SqlValueExpression)) {
				return false;
			}
			z((SqlValueExpression)right, value);
			return true;
		}

		/// <summary>Reads a column of the table; false when the table has no such column.</summary>
		public static bool t(SqlGeneralColumn sqlColumn, ColumnRef column, TableInfo2 table, string infoName) {
			ColumnInfo info = table.c(sqlColumn.GetColumnName());
			if (info == null) {
				return false;
			}
			column.L = info;
			column.w = KeywordValidator.ON(info.GetExtraInfo(infoName ?? "other:internalname"), info.GetColumnName());
			column.SetKind(FieldKind.COLUMN);
			return true;
		}

		/// <summary>Reads a value (NULL is UNARY_NOT).</summary>
		public static void z(SqlValueExpression expression, ColumnRef value) {
			if (expression.IsNull()) {
				value.SetKind(FieldKind.UNARY_NOT);
				value.w = "";
				return;
			}
			value.w = expression.Evaluate().GetValueAsString("");
		}

		/// <summary>The DbType of a .NET value's type.</summary>
		public static DbType r(Type type) {
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				case TypeCode.String: return DbType.String;
				default: return type == typeof(byte[]) ? DbType.Binary : DbType.Object;
			}
		}
	}
}
