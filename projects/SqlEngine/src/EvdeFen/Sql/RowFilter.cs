using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EvdeFen.Sql {
	/// <summary>
	/// The engine's one row filter: what a service did not take of a SELECT is applied to the rows it gave back. Apply
	/// reads every row of a result set that holds the table's columns and gives the rows the statement asks for: those
	/// its WHERE keeps, in its ORDER BY, after its OFFSET and within its LIMIT, with its select list (* for all,
	/// columns by name or alias, operations, COUNT). Values keep the type the rows gave them. A column the rows do not
	/// hold, or a condition the filter can't evaluate, is refused with an error.
	/// </summary>
	public class RowFilter : IResultSet {
		private readonly ColumnInfo[] _columns;
		private readonly List<object[]> _rows;
		private readonly int _rowsAffected;
		private int _current = -1;

		private RowFilter(ColumnInfo[] columns, List<object[]> rows, int rowsAffected) {
			_columns = columns;
			_rows = rows;
			_rowsAffected = rowsAffected;
		}

		/// <summary>The rows of source that query gives (source holds the table's columns; it is read to its end and closed).</summary>
		public static IResultSet Apply(IResultSet source, SqlQueryStatement query) {
			ColumnInfo[] columns = source.GetMetadata() ?? new ColumnInfo[0];
			List<object[]> rows = new List<object[]>();
			while(source.Next()) {
				object[] row = new object[columns.Length];
				for(int i = 0; i < row.Length; i++) {
					row[i] = source.GetValue(i);
				}
				rows.Add(row);
			}
			int rowsAffected = source.GetRowsAffected();
			source.Close();
			return Apply(columns, rows, query, rowsAffected);
		}

		/// <summary>The rows (each holding the values of columns, in order) that query gives.</summary>
		public static IResultSet Apply(ColumnInfo[] columns, IEnumerable<object[]> rows, SqlQueryStatement query, int rowsAffected) {
			Func<object[], Func<string, object>> reader = row => name => row[IndexOf(columns, name, true)];
			SqlConditionNode criteria = query.GetCriteria();
			List<object[]> kept = new List<object[]>();
			foreach(object[] row in rows) {
				if(criteria == null || Matches(criteria, reader(row))) {
					kept.Add(row);
				}
			}
			SqlCollection<SqlColumn> select = query.GetColumns();
			List<SqlColumn> list = new List<SqlColumn>();
			if(select != null) {
				foreach(SqlColumn column in select) {
					list.Add(column);
				}
			}
			bool counted = list.Count > 0 && list.TrueForAll(c => c is SqlFormulaColumn && IsCount((SqlFormulaColumn)c));
			if(counted) {
				object[] counts = new object[list.Count];
				ColumnInfo[] countColumns = new ColumnInfo[list.Count];
				for(int i = 0; i < list.Count; i++) {
					counts[i] = Count((SqlFormulaColumn)list[i], kept, reader);
					countColumns[i] = new ColumnInfo(list[i].GetAlias() ?? "COUNT", (int)System.Data.DbType.Int32, 10);
				}
				kept = new List<object[]> { counts };
				columns = countColumns;
				list.Clear();
			}
			SqlCollection<SqlOrderSpec> orderBy = query.GetOrderBy();
			if(orderBy != null && orderBy.Count > 0 && !counted) {
				List<SqlOrderSpec> specs = new List<SqlOrderSpec>();
				foreach(SqlOrderSpec spec in orderBy) {
					specs.Add(spec);
				}
				List<KeyValuePair<int, object[]>> numbered = new List<KeyValuePair<int, object[]>>();
				for(int i = 0; i < kept.Count; i++) {
					numbered.Add(new KeyValuePair<int, object[]>(i, kept[i]));
				}
				numbered.Sort((a, b) => {
					foreach(SqlOrderSpec spec in specs) {
						SqlExpression expr = OrderExpression(spec.GetExpr(), list);
						int c = CompareForOrder(Evaluate(expr, reader(a.Value)), Evaluate(expr, reader(b.Value)));
						if(c != 0) {
							return spec.GetOrder() == SortOrder.Desc ? -c : c;
						}
					}
					return a.Key.CompareTo(b.Key);
				});
				kept = numbered.ConvertAll(p => p.Value);
			}
			int offset = query.GetOffset();
			int limit = query.GetLimit();
			if(offset > 0) {
				kept = kept.GetRange(Math.Min(offset, kept.Count), kept.Count - Math.Min(offset, kept.Count));
			}
			if(limit >= 0 && limit < kept.Count) {
				kept = kept.GetRange(0, limit);
			}
			if(list.Count == 0 || (list.Count == 1 && list[0] is SqlWildcardColumn)) {
				return new RowFilter(columns, kept, rowsAffected);
			}
			List<ColumnInfo> outColumns = new List<ColumnInfo>();
			List<Func<object[], object>> values = new List<Func<object[], object>>();
			foreach(SqlColumn column in list) {
				if(column is SqlWildcardColumn) {
					for(int i = 0; i < columns.Length; i++) {
						int index = i;
						outColumns.Add(columns[i]);
						values.Add(row => row[index]);
					}
				} else if(column.GetExpr() == column && !(column is SqlFormulaColumn)) {
					int index = IndexOf(columns, column.GetColumnName(), true);
					ColumnInfo info = columns[index];
					outColumns.Add(column.HasAlias() ? new ColumnInfo(info.GetColumnName(), column.GetAlias(), info.GetDataType(), info.GetColumnSize()) : info);
					values.Add(row => row[index]);
				} else {
					SqlExpression expr = column.GetExpr();
					outColumns.Add(new ColumnInfo(column.GetAlias() ?? column.GetColumnName() ?? expr.ToString(), (int)System.Data.DbType.Object, 0));
					values.Add(row => Evaluate(expr, reader(row)));
				}
			}
			List<object[]> projected = kept.ConvertAll(row => values.ConvertAll(value => value(row)).ToArray());
			return new RowFilter(outColumns.ToArray(), projected, rowsAffected);
		}

		/// <summary>
		/// A service's text as the value of a column of dataType (a System.Data.DbType code): numbers and booleans read in
		/// the invariant culture, dates as UTC; empty text is NULL for those types, and text that does not read as the
		/// type stays text.
		/// </summary>
		public static object Typed(string text, int dataType) {
			Type type;
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean: type = typeof(bool); break;
				case System.Data.DbType.Byte: type = typeof(byte); break;
				case System.Data.DbType.SByte: type = typeof(sbyte); break;
				case System.Data.DbType.Int16: type = typeof(short); break;
				case System.Data.DbType.Int32: type = typeof(int); break;
				case System.Data.DbType.Int64: type = typeof(long); break;
				case System.Data.DbType.UInt16: type = typeof(ushort); break;
				case System.Data.DbType.UInt32: type = typeof(uint); break;
				case System.Data.DbType.UInt64: type = typeof(ulong); break;
				case System.Data.DbType.Single: type = typeof(float); break;
				case System.Data.DbType.Double: type = typeof(double); break;
				case System.Data.DbType.Decimal: case System.Data.DbType.Currency: case System.Data.DbType.VarNumeric: type = typeof(decimal); break;
				case System.Data.DbType.Date: case System.Data.DbType.DateTime: case System.Data.DbType.DateTime2: type = typeof(DateTime); break;
				case System.Data.DbType.DateTimeOffset: type = typeof(DateTimeOffset); break;
				default: return text;
			}
			if(text == null || text.Trim().Length == 0) {
				return null;
			}
			if(type == typeof(DateTime)) {
				DateTime date;
				return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date) ? (object)date : text;
			}
			if(type == typeof(DateTimeOffset)) {
				DateTimeOffset offset;
				return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out offset) ? (object)offset : text;
			}
			decimal number;
			if(type == typeof(decimal)) {
				return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : text;
			}
			try {
				return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
			} catch(FormatException) {
				return text;
			} catch(OverflowException) {
				return text;
			}
		}

		/// <summary>Whether a row (whose values valueOf gives by column name) meets condition; NULL in a comparison does not.</summary>
		public static bool Matches(SqlConditionNode condition, Func<string, object> valueOf) {
			return Test(condition, valueOf) == true;
		}

		private static bool? Test(SqlConditionNode node, Func<string, object> valueOf) {
			if(node is SqlCondition) {
				SqlCondition c = (SqlCondition)node;
				bool? a = Test(c.GetLeft(), valueOf);
				bool? b = Test(c.GetRight(), valueOf);
				if(c.GetLogicOp() == SqlLogicalOperator.And) {
					return a == false || b == false ? false : a == true && b == true ? (bool?)true : null;
				}
				return a == true || b == true ? true : a == false && b == false ? (bool?)false : null;
			}
			if(node is SqlConditionNot) {
				bool? inner = Test(((SqlConditionNot)node).GetCondition(), valueOf);
				return inner == null ? null : (bool?)!inner.Value;
			}
			SqlCriteria criteria = node as SqlCriteria;
			if(criteria == null) {
				throw Refuse("The condition " + node + " can not be applied to the rows.");
			}
			object left = Evaluate(criteria.GetLeft(), valueOf);
			switch(criteria.GetOperator()) {
				case ComparisonType.IS:
				case ComparisonType.IS_NOT:
					bool isNull = left == null || left is DBNull;
					return criteria.GetOperator() == ComparisonType.IS ? isNull : !isNull;
				case ComparisonType.DISTINCT_FROM:
				case ComparisonType.NOT_DISTINCT_FROM:
					object other = Evaluate(criteria.GetRight(), valueOf);
					bool same = (left == null || left is DBNull) ? (other == null || other is DBNull) : !(other == null || other is DBNull) && Compare(left, other) == 0;
					return criteria.GetOperator() == ComparisonType.NOT_DISTINCT_FROM ? same : !same;
				case ComparisonType.IN:
				case ComparisonType.NOT_IN:
					SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
					if(list == null) {
						throw Refuse("The condition " + criteria + " can not be applied to the rows.");
					}
					if(left == null || left is DBNull) {
						return null;
					}
					bool found = false;
					foreach(SqlExpression item in list.GetExprList()) {
						object value = Evaluate(item, valueOf);
						found |= value != null && !(value is DBNull) && Compare(left, value) == 0;
					}
					return criteria.GetOperator() == ComparisonType.IN ? found : !found;
			}
			object right = Evaluate(criteria.GetRight(), valueOf);
			if(left == null || left is DBNull || right == null || right is DBNull) {
				return null;
			}
			switch(criteria.GetOperator()) {
				case ComparisonType.EQUAL: return Compare(left, right) == 0;
				case ComparisonType.NOT_EQUAL: return Compare(left, right) != 0;
				case ComparisonType.BIGGER: return Compare(left, right) > 0;
				case ComparisonType.BIGGER_EQUAL: return Compare(left, right) >= 0;
				case ComparisonType.SMALLER: return Compare(left, right) < 0;
				case ComparisonType.SMALLER_EQUAL: return Compare(left, right) <= 0;
				case ComparisonType.LIKE:
					return Like(Text(left), Text(right), criteria.GetEscape() == null ? null : Text(Evaluate(criteria.GetEscape(), valueOf)));
				default:
					throw Refuse("The comparison " + criteria.GetOperatorAsString() + " can not be applied to the rows.");
			}
		}

		/// <summary>The value of an expression for a row: a column's value by name, a literal or bound parameter, an operation of those.</summary>
		public static object Evaluate(SqlExpression expr, Func<string, object> valueOf) {
			if(expr == null) {
				return null;
			}
			if(expr is SqlColumn && ((SqlColumn)expr).GetExpr() != expr) {
				return Evaluate(((SqlColumn)expr).GetExpr(), valueOf);
			}
			if(expr is SqlFormulaColumn) {
				throw Refuse("The function " + ((SqlFormulaColumn)expr).GetColumnName() + " can not be applied to the rows.");
			}
			if(expr is SqlColumn) {
				return valueOf(((SqlColumn)expr).GetColumnName());
			}
			if(expr is SqlOperationExpression) {
				SqlOperationExpression op = (SqlOperationExpression)expr;
				SqlOperationExpression constant = new SqlOperationExpression(op.GetOperator(),
					op.GetLeft() == null ? null : new SqlValueExpression(SqlValue.Of(Evaluate(op.GetLeft(), valueOf))),
					op.GetRight() == null ? null : new SqlValueExpression(SqlValue.Of(Evaluate(op.GetRight(), valueOf))));
				return constant.Evaluate().GetOriginalValue();
			}
			if(expr is SqlValueExpression) {
				SqlValueExpression value = (SqlValueExpression)expr;
				if(!value.IsEvaluatable()) {
					throw Refuse("The parameter " + value.GetParameterName() + " has no value.");
				}
				SqlValue literal = value.Evaluate();
				decimal number;
				if(literal.GetValueType() == SqlValueType.NUMBER && literal.GetOriginalValue() is string
					&& decimal.TryParse((string)literal.GetOriginalValue(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
					return number;
				}
				return literal.GetValueType() == SqlValueType.NULL ? null : value.GetParameterValue();
			}
			if(expr.IsEvaluatable()) {
				return expr.Evaluate().GetOriginalValue();
			}
			throw Refuse("The expression " + expr + " can not be applied to the rows.");
		}

		/// <summary>
		/// Compares two values that are not NULL: as numbers, dates or booleans where one side is one and the other reads
		/// as one, else as text (ordinal).
		/// </summary>
		public static int Compare(object left, object right) {
			if(IsNumber(left) || IsNumber(right)) {
				double a, b;
				if(ToNumber(left, out a) && ToNumber(right, out b)) {
					return a.CompareTo(b);
				}
			}
			if(left is DateTime || right is DateTime || left is DateTimeOffset || right is DateTimeOffset) {
				DateTime a, b;
				if(ToDate(left, out a) && ToDate(right, out b)) {
					return a.CompareTo(b);
				}
			}
			if(left is bool || right is bool) {
				bool a, b;
				if(bool.TryParse(Text(left), out a) && bool.TryParse(Text(right), out b)) {
					return a.CompareTo(b);
				}
			}
			return string.CompareOrdinal(Text(left), Text(right));
		}

		private static int CompareForOrder(object left, object right) {
			bool leftNull = left == null || left is DBNull;
			bool rightNull = right == null || right is DBNull;
			if(leftNull || rightNull) {
				return leftNull == rightNull ? 0 : leftNull ? -1 : 1;
			}
			return Compare(left, right);
		}

		private static SqlExpression OrderExpression(SqlExpression expr, List<SqlColumn> select) {
			SqlValueExpression position = expr as SqlValueExpression;
			if(position != null && !position.IsParameter() && position.GetValue().GetValueType() == SqlValueType.NUMBER) {
				int index = position.GetValue().GetValueAsInt(0) - 1;
				if(index >= 0 && index < select.Count) {
					return select[index].GetExpr();
				}
			}
			SqlColumn column = expr as SqlColumn;
			if(column != null && column.GetExpr() == column) {
				foreach(SqlColumn item in select) {
					if(item.HasAlias() && string.Equals(item.GetAlias(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase)) {
						return item.GetExpr();
					}
				}
			}
			return expr;
		}

		private static bool IsCount(SqlFormulaColumn column) {
			return string.Equals(column.GetColumnName(), "COUNT", StringComparison.OrdinalIgnoreCase);
		}

		private static int Count(SqlFormulaColumn column, List<object[]> rows, Func<object[], Func<string, object>> reader) {
			SqlCollection<SqlExpression> parameters = column.GetParameters();
			if(parameters == null || parameters.Count == 0 || parameters[0] is SqlWildcardColumn) {
				return rows.Count;
			}
			HashSet<string> distinct = new HashSet<string>();
			int count = 0;
			foreach(object[] row in rows) {
				object value = Evaluate(parameters[0], reader(row));
				if(value != null && !(value is DBNull) && (!column.IsDistinct() || distinct.Add(Text(value)))) {
					count++;
				}
			}
			return count;
		}

		private static int IndexOf(ColumnInfo[] columns, string name, bool required) {
			for(int i = 0; i < columns.Length; i++) {
				if(string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			for(int i = 0; i < columns.Length; i++) {
				if(string.Equals(columns[i].GetColumnAlias(), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			if(required) {
				throw Refuse("The column [" + name + "] does not exist.");
			}
			return -1;
		}

		private static bool Like(string text, string pattern, string escape) {
			System.Text.StringBuilder regex = new System.Text.StringBuilder("^");
			for(int i = 0; i < pattern.Length; i++) {
				char c = pattern[i];
				if(escape != null && escape.Length > 0 && c == escape[0] && i + 1 < pattern.Length) {
					regex.Append(Regex.Escape(pattern[++i].ToString()));
				} else if(c == '%') {
					regex.Append(".*");
				} else if(c == '_') {
					regex.Append('.');
				} else {
					regex.Append(Regex.Escape(c.ToString()));
				}
			}
			return Regex.IsMatch(text, regex.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		private static bool IsNumber(object value) {
			return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is float || value is double || value is decimal;
		}

		private static bool ToNumber(object value, out double number) {
			if(IsNumber(value)) {
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			return double.TryParse(Text(value), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		private static bool ToDate(object value, out DateTime date) {
			if(value is DateTime) {
				date = ((DateTime)value).Kind == DateTimeKind.Local ? ((DateTime)value).ToUniversalTime() : (DateTime)value;
				return true;
			}
			if(value is DateTimeOffset) {
				date = ((DateTimeOffset)value).UtcDateTime;
				return true;
			}
			return DateTime.TryParse(Text(value), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date);
		}

		private static string Text(object value) {
			return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
				: Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static DriverException Refuse(string message) {
			return new DriverException(ErrorSource.QUERY, 500, message);
		}

		public bool Previous() {
			if(_current < 0) {
				return false;
			}
			_current--;
			return _current >= 0;
		}

		public bool Next() {
			if(_current < _rows.Count) {
				_current++;
			}
			return _current < _rows.Count;
		}

		public bool Absolute(int row) {
			_current = row;
			return row >= 0 && row < _rows.Count;
		}

		public void Close() {
		}

		public ColumnInfo[] GetMetadata() {
			return _columns;
		}

		public object GetValue(int colIndex) {
			return _rows[_current][colIndex];
		}

		public object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}

		public int GetColumnCount() {
			return _columns.Length;
		}

		public int GetRowsAffected() {
			return _rowsAffected;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}
}
