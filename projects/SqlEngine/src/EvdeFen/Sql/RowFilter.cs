/*
 * Applies to rows already in memory the parts of a SELECT that are left to do. The order is WHERE,
 * then a select list made only of COUNTs, then ORDER BY, projection, DISTINCT and finally
 * OFFSET/LIMIT. The reader overload copies a result set into object arrays, closes it and hands
 * the arrays to the column-array overload. Conditions and expressions read each row through a
 * name-to-value function, and Compare coerces numbers, booleans and dates before falling back to
 * text. The result is a RowFilter, an in-memory result set whose cursor starts before the first
 * row; Typed and Without are helpers for callers preparing rows and conditions.
 */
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
		/// <summary>
		/// Metadata of the served rows, with row arrays in the same column order; _current is -1
		/// before the first row and equals the row count after the last.
		/// </summary>
		private readonly ColumnInfo[] _columns;
		private readonly List<object[]> _rows;
		private readonly int _rowsAffected;
		private int _current = -1;

		/// <summary>
		/// Only Apply creates instances, so the rows already hold the final, paged output.
		/// </summary>
		private RowFilter(ColumnInfo[] columns, List<object[]> rows, int rowsAffected) {
			_columns = columns;
			_rows = rows;
			_rowsAffected = rowsAffected;
		}

		/// <summary>The rows of source that query gives (source holds the table's columns; it is read to its end and closed).</summary>
		public static IResultSet Apply(IResultSet source, SqlQueryStatement query) {
			// Null metadata counts as no columns; each row is read by index from 0 to the metadata
			// length minus one.
			ColumnInfo[] columns = source.GetMetadata() ?? new ColumnInfo[0];
			List<object[]> rows = new List<object[]>();
			while(source.Next()) {
				object[] row = new object[columns.Length];
				for(int i = 0; i < row.Length; i++) {
					row[i] = source.GetValue(i);
				}
				rows.Add(row);
			}
			// Read before Close and passed through unchanged to the result.
			int rowsAffected = source.GetRowsAffected();
			source.Close();
			return Apply(columns, rows, query, rowsAffected);
		}

		/// <summary>The rows (each holding the values of columns, in order) that query gives.</summary>
		public static IResultSet Apply(ColumnInfo[] columns, IEnumerable<object[]> rows, SqlQueryStatement query, int rowsAffected) {
			ColumnInfo[] source = columns;
			// Captures source, not columns: columns is reassigned for COUNT output, and a lambda
			// sees later assignments to a captured variable. Names resolve by column name, then
			// alias, ignoring case; an unknown name throws.
			Func<object[], Func<string, object>> reader = row => name => row[IndexOf(source, name)];
			// Refused before any row is read for filtering.
			if(query.GetGroupBy().Count > 0 || (query is SqlSelectStatement && ((SqlSelectStatement)query).GetHavingClause() != null)) {
				throw Refuse("GROUP BY and HAVING can not be applied to the rows.");
			}
			SqlConditionNode criteria = query.GetCriteria();
			List<object[]> kept = new List<object[]>();
			foreach(object[] row in rows) {
				// Only rows whose condition is true are kept; an unknown (NULL) result drops the
				// row.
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
			// Counting applies only when every select item is COUNT: SELECT COUNT(*),
			// COUNT(DISTINCT a) gives one row of two integers. COUNT mixed with a plain column is
			// not counted and is refused just below.
			bool counted = list.Count > 0 && list.TrueForAll(c => c is SqlFormulaColumn && IsCount((SqlFormulaColumn)c));
			if(counted) {
				object[] counts = new object[list.Count];
				ColumnInfo[] countColumns = new ColumnInfo[list.Count];
				for(int i = 0; i < list.Count; i++) {
					counts[i] = Count((SqlFormulaColumn)list[i], kept, reader);
					// Named by the alias, or "COUNT" without one, as Int32 with size 10.
					countColumns[i] = new ColumnInfo(list[i].GetAlias() ?? "COUNT", (int)System.Data.DbType.Int32, 10);
				}
				kept = new List<object[]> { counts };
				columns = countColumns;
				// Clearing the list makes the single count row return unprojected below, and
				// counted skips ORDER BY.
				list.Clear();
			}
			// Any formula left here (SUM, or COUNT beside other items) is refused.
			SqlColumn function = list.Find(c => c is SqlFormulaColumn);
			if(function != null) {
				throw Refuse("The function " + function.GetColumnName() + " can not be applied to the rows.");
			}
			SqlCollection<SqlOrderSpec> orderBy = query.GetOrderBy();
			if(orderBy != null && orderBy.Count > 0 && !counted) {
				List<SqlOrderSpec> specs = new List<SqlOrderSpec>();
				foreach(SqlOrderSpec spec in orderBy) {
					specs.Add(spec);
				}
				// Each ORDER BY item becomes an expression over table columns: a position into the
				// select list, a select alias, or itself.
				List<SqlExpression> exprs = specs.ConvertAll(spec => OrderExpression(spec.GetExpr(), list, columns));
				List<KeyValuePair<int, object[]>> keyed = new List<KeyValuePair<int, object[]>>();
				for(int i = 0; i < kept.Count; i++) {
					object[] row = kept[i];
					// Sort keys are computed once per row and paired with the row's index in kept.
					keyed.Add(new KeyValuePair<int, object[]>(i, exprs.ConvertAll(expr => Evaluate(expr, reader(row))).ToArray()));
				}
				// NULL keys sort first ascending and last descending, since DESC negates the whole
				// comparison. Equal keys fall back to the original index, so the order stays
				// stable even though List.Sort is not.
				keyed.Sort((a, b) => {
					for(int j = 0; j < specs.Count; j++) {
						int c = CompareForOrder(a.Value[j], b.Value[j]);
						if(c != 0) {
							return specs[j].GetOrder() == SortOrder.Desc ? -c : c;
						}
					}
					return a.Key.CompareTo(b.Key);
				});
				List<object[]> rowsOf = kept;
				// Rows are taken in sorted order through the saved indexes.
				kept = keyed.ConvertAll(p => rowsOf[p.Key]);
			}
			// With no select list (or after counting), or a lone * without DISTINCT, rows keep
			// their table columns. A * with DISTINCT is projected so duplicates can be removed.
			if(list.Count == 0 || (list.Count == 1 && list[0] is SqlWildcardColumn && !query.IsDistinct())) {
				return new RowFilter(columns, Page(kept, query), rowsAffected);
			}
			List<ColumnInfo> outColumns = new List<ColumnInfo>();
			List<Func<object[], object>> values = new List<Func<object[], object>>();
			foreach(SqlColumn column in list) {
				if(column is SqlWildcardColumn) {
					// The wildcard expands to every source column in order.
					for(int i = 0; i < columns.Length; i++) {
						int index = i;
						outColumns.Add(columns[i]);
						values.Add(row => row[index]);
					}
				} else if(column.GetExpr() == column && !(column is SqlFormulaColumn)) {
					// Resolved once, so an unknown column throws even when no row was kept; an
					// alias replaces the name but keeps type and size.
					int index = IndexOf(columns, column.GetColumnName());
					ColumnInfo info = columns[index];
					outColumns.Add(column.HasAlias() ? new ColumnInfo(info.GetColumnName(), column.GetAlias(), info.GetDataType(), info.GetColumnSize()) : info);
					values.Add(row => row[index]);
				} else {
					SqlExpression expr = column.GetExpr();
					// Computed items are typed Object with size 0 and named by alias, then column
					// name, then the expression's text.
					outColumns.Add(new ColumnInfo(column.GetAlias() ?? column.GetColumnName() ?? expr.ToString(), (int)System.Data.DbType.Object, 0));
					values.Add(row => Evaluate(expr, reader(row)));
				}
			}
			List<object[]> projected = kept.ConvertAll(row => values.ConvertAll(value => value(row)).ToArray());
			if(query.IsDistinct()) {
				HashSet<string> seen = new HashSet<string>();
				projected = projected.FindAll(row => seen.Add(string.Join("\u0001", Array.ConvertAll(row, value => value == null || value is DBNull ? "\u0000" : Text(value)))));
			}
			// Paging runs after DISTINCT, so LIMIT counts distinct rows.
			return new RowFilter(outColumns.ToArray(), Page(projected, query), rowsAffected);
		}

		/// <summary>The rows after the query's OFFSET and within its LIMIT (applied after DISTINCT).</summary>
		private static List<object[]> Page(List<object[]> rows, SqlQueryStatement query) {
			int offset = query.GetOffset();
			int limit = query.GetLimit();
			// An offset past the end leaves no rows. Example: 10 rows with offset 8 and limit 5
			// keep the rows at indexes 8 and 9.
			if(offset > 0) {
				rows = rows.GetRange(Math.Min(offset, rows.Count), rows.Count - Math.Min(offset, rows.Count));
			}
			// A negative limit means no limit.
			if(limit >= 0 && limit < rows.Count) {
				rows = rows.GetRange(0, limit);
			}
			return rows;
		}

		/// <summary>
		/// A service's text as the value of a column of dataType (a System.Data.DbType code): numbers and booleans read in
		/// the invariant culture, dates as UTC; empty text is NULL for those types, and text that does not read as the
		/// type stays text.
		/// </summary>
		public static object Typed(string text, int dataType) {
			Type type;
			// Types not listed here (text, binary, GUID and others) return the text unchanged,
			// even when it is empty or null.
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
			// Blank text is NULL for every typed column.
			if(text == null || text.Trim().Length == 0) {
				return null;
			}
			if(type == typeof(DateTime)) {
				DateTime date;
				// Text without a zone is taken as UTC, and the result is converted to UTC;
				// unreadable text stays text.
				return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date) ? (object)date : text;
			}
			if(type == typeof(DateTimeOffset)) {
				DateTimeOffset offset;
				// Text without an offset is given a zero offset.
				return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out offset) ? (object)offset : text;
			}
			decimal number;
			if(type == typeof(decimal)) {
				// Float style allows exponents: "1.5E3" gives 1500.
				return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : text;
			}
			try {
				// Trimmed text is converted by the runtime. Text out of range stays text: "300"
				// for Byte is kept as "300".
				return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
			} catch(FormatException) {
				return text;
			} catch(OverflowException) {
				return text;
			}
		}

		/// <summary>
		/// The condition without its AND-joined comparisons that leaveOut names (those on inputs a service took, which
		/// the rows do not hold); null when nothing is left.
		/// </summary>
		public static SqlConditionNode Without(SqlConditionNode condition, Predicate<SqlCriteria> leaveOut) {
			// Only AND nodes are descended; an OR or NOT node is kept or dropped as a whole.
			SqlCondition and = condition as SqlCondition;
			if(and != null && and.GetLogicOp() == SqlLogicalOperator.And) {
				SqlConditionNode left = Without(and.GetLeft(), leaveOut), right = Without(and.GetRight(), leaveOut);
				// Dropping one side returns the other alone, and the original node is reused when
				// nothing changed. Example: (a AND b) AND c with b left out gives a AND c.
				return left == null ? right : right == null ? left : left == and.GetLeft() && right == and.GetRight() ? condition : new SqlCondition(left, SqlLogicalOperator.And, right);
			}
			return condition is SqlCriteria && leaveOut((SqlCriteria)condition) ? null : condition;
		}

		/// <summary>Whether a row (whose values valueOf gives by column name) meets condition; NULL in a comparison does not.</summary>
		public static bool Matches(SqlConditionNode condition, Func<string, object> valueOf) {
			// Unknown counts as not matching.
			return Test(condition, valueOf) == true;
		}

		/// <summary>
		/// Three-valued: null means unknown.
		/// </summary>
		private static bool? Test(SqlConditionNode node, Func<string, object> valueOf) {
			if(node is SqlCondition) {
				SqlCondition c = (SqlCondition)node;
				// Both sides are always evaluated, so an error on either side throws even when the
				// other side decides the result.
				bool? a = Test(c.GetLeft(), valueOf);
				bool? b = Test(c.GetRight(), valueOf);
				if(c.GetLogicOp() == SqlLogicalOperator.And) {
					// For AND, false wins over unknown; for OR below, true wins over unknown.
					return a == false || b == false ? false : a == true && b == true ? (bool?)true : null;
				}
				return a == true || b == true ? true : a == false && b == false ? (bool?)false : null;
			}
			if(node is SqlConditionNot) {
				bool? inner = Test(((SqlConditionNot)node).GetCondition(), valueOf);
				// NOT of unknown stays unknown.
				return inner == null ? null : (bool?)!inner.Value;
			}
			SqlCriteria criteria = node as SqlCriteria;
			if(criteria == null) {
				// Nodes that are neither a condition, a NOT nor a comparison are refused.
				throw Refuse("The condition " + node + " can not be applied to the rows.");
			}
			object left = Evaluate(criteria.GetLeft(), valueOf);
			switch(criteria.GetOperator()) {
				case ComparisonType.TRUE:
				case ComparisonType.FALSE:
					bool truth;
					// NULL, or a value that does not read as a boolean, is unknown; numbers read
					// as true when nonzero.
					if(left == null || left is DBNull || !ToBool(left, out truth)) {
						return null;
					}
					return truth == (criteria.GetOperator() == ComparisonType.TRUE);
				case ComparisonType.IS:
				case ComparisonType.IS_NOT:
					// The right side is not evaluated: IS tests whether the left is NULL, IS_NOT
					// whether it is not.
					bool isNull = left == null || left is DBNull;
					return criteria.GetOperator() == ComparisonType.IS ? isNull : !isNull;
				case ComparisonType.DISTINCT_FROM:
				case ComparisonType.NOT_DISTINCT_FROM:
					object other = Evaluate(criteria.GetRight(), valueOf);
					// Null-safe: two NULLs are the same, and one NULL differs from any value.
					bool same = (left == null || left is DBNull) ? (other == null || other is DBNull) : !(other == null || other is DBNull) && Compare(left, other) == 0;
					return criteria.GetOperator() == ComparisonType.NOT_DISTINCT_FROM ? same : !same;
				case ComparisonType.IN:
				case ComparisonType.NOT_IN:
					SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
					if(list == null) {
						throw Refuse("The condition " + criteria + " can not be applied to the rows.");
					}
					// Example: 3 IN (1, NULL) and 3 NOT IN (1, NULL) are both unknown, so the row
					// is dropped; 1 IN (1, NULL) is true.
					if(left == null || left is DBNull) {
						return null;
					}
					bool found = false, nullItem = false;
					foreach(SqlExpression item in list.GetExprList()) {
						object value = Evaluate(item, valueOf);
						nullItem |= value == null || value is DBNull;
						found |= value != null && !(value is DBNull) && Compare(left, value) == 0;
					}
					return !found && nullItem ? null : (bool?)(criteria.GetOperator() == ComparisonType.IN ? found : !found);
			}
			object right = Evaluate(criteria.GetRight(), valueOf);
			// Every remaining comparison with a NULL side is unknown.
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
					// Both sides are compared as text, and only the escape text's first character
					// is used.
					return Like(Text(left), Text(right), criteria.GetEscape() == null ? null : Text(Evaluate(criteria.GetEscape(), valueOf)));
				default:
					throw Refuse("The comparison " + criteria.GetOperatorAsString() + " can not be applied to the rows.");
			}
		}

		/// <summary>The value of an expression for a row: a column's value by name, a literal or bound parameter, an operation of those.</summary>
		public static object Evaluate(SqlExpression expr, Func<string, object> valueOf) {
			// A missing operand evaluates to NULL.
			if(expr == null) {
				return null;
			}
			// An aliased expression column is evaluated through the expression it wraps.
			if(expr is SqlColumn && ((SqlColumn)expr).GetExpr() != expr) {
				return Evaluate(((SqlColumn)expr).GetExpr(), valueOf);
			}
			if(expr is SqlFormulaColumn) {
				throw Refuse("The function " + ((SqlFormulaColumn)expr).GetColumnName() + " can not be applied to the rows.");
			}
			if(expr is SqlColumn) {
				// A plain column reads its value from the row by name.
				return valueOf(((SqlColumn)expr).GetColumnName());
			}
			if(expr is SqlOperationExpression) {
				SqlOperationExpression op = (SqlOperationExpression)expr;
				// Operands become literal values, so the operation's own evaluation computes the
				// result.
				SqlOperationExpression constant = new SqlOperationExpression(op.GetOperator(),
					op.GetLeft() == null ? null : new SqlValueExpression(SqlValue.Of(Evaluate(op.GetLeft(), valueOf))),
					op.GetRight() == null ? null : new SqlValueExpression(SqlValue.Of(Evaluate(op.GetRight(), valueOf))));
				return constant.Evaluate().GetOriginalValue();
			}
			if(expr is SqlValueExpression) {
				SqlValueExpression value = (SqlValueExpression)expr;
				if(!value.IsEvaluatable()) {
					// An unbound parameter is refused instead of being treated as NULL.
					throw Refuse("The parameter " + value.GetParameterName() + " has no value.");
				}
				SqlValue literal = value.Evaluate();
				decimal number;
				// A numeric literal held as text returns as a decimal, so "2.50" compares
				// numerically as 2.50.
				if(literal.GetValueType() == SqlValueType.NUMBER && literal.GetOriginalValue() is string
					&& decimal.TryParse((string)literal.GetOriginalValue(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
					return number;
				}
				// A NULL literal becomes null, so callers test one form.
				return literal.GetValueType() == SqlValueType.NULL ? null : literal.GetOriginalValue();
			}
			if(expr.IsEvaluatable()) {
				return expr.Evaluate().GetOriginalValue();
			}
			// Anything else that can't be evaluated from the row is refused.
			throw Refuse("The expression " + expr + " can not be applied to the rows.");
		}

		/// <summary>
		/// Compares two values that are not NULL: as numbers, dates or booleans where one side is one and the other reads
		/// as one, else as text (ordinal).
		/// </summary>
		public static int Compare(object left, object right) {
			// Checks run in order: boolean, number, date, text. Example: 10 against "9" compares
			// numerically as 10 > 9, where as text "10" would sort first.
			if(left is bool || right is bool) {
				bool a, b;
				if(ToBool(left, out a) && ToBool(right, out b)) {
					return a.CompareTo(b);
				}
			}
			if(IsNumber(left) || IsNumber(right)) {
				decimal x, y;
				// Decimal is tried first; double covers values that have no decimal form.
				if(ToDecimal(left, out x) && ToDecimal(right, out y)) {
					return x.CompareTo(y);
				}
				double a, b;
				if(ToNumber(left, out a) && ToNumber(right, out b)) {
					return a.CompareTo(b);
				}
			}
			if(left is DateTime || right is DateTime || left is DateTimeOffset || right is DateTimeOffset) {
				DateTime a, b;
				// Both sides are compared in UTC, and date text is read as UTC.
				if(ToDate(left, out a) && ToDate(right, out b)) {
					return a.CompareTo(b);
				}
			}
			// Ordinal comparison is case-sensitive: "B" sorts before "a".
			return string.CompareOrdinal(Text(left), Text(right));
		}

		private static int CompareForOrder(object left, object right) {
			bool leftNull = left == null || left is DBNull;
			bool rightNull = right == null || right is DBNull;
			if(leftNull || rightNull) {
				// NULL is lower than any value, and two NULLs are equal.
				return leftNull == rightNull ? 0 : leftNull ? -1 : 1;
			}
			return Compare(left, right);
		}

		private static SqlExpression OrderExpression(SqlExpression expr, List<SqlColumn> select, ColumnInfo[] columns) {
			SqlValueExpression position = expr as SqlValueExpression;
			// ORDER BY 2 takes the second select item, with * expanded to the table columns and no
			// select list treated as *. An out-of-range position stays a constant, so every row
			// ties and the original order holds.
			if(position != null && !position.IsParameter() && position.GetValue().GetValueType() == SqlValueType.NUMBER) {
				int index = position.GetValue().GetValueAsInt(0) - 1;
				List<SqlExpression> items = new List<SqlExpression>();
				foreach(SqlColumn item in select.Count == 0 ? new List<SqlColumn> { new SqlWildcardColumn() } : select) {
					if(item is SqlWildcardColumn) {
						items.AddRange(Array.ConvertAll(columns, c => (SqlExpression)new SqlGeneralColumn(c.GetColumnName())));
					} else {
						items.Add(item.GetExpr());
					}
				}
				if(index >= 0 && index < items.Count) {
					return items[index];
				}
			}
			SqlColumn column = expr as SqlColumn;
			// A bare name that matches a select alias, ignoring case, uses that item's expression,
			// even over a table column of the same name.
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
			// COUNT(), COUNT(*) and COUNT with no arguments count every kept row. Otherwise only
			// the first argument's non-NULL values count, and with DISTINCT only the first value
			// of each text form counts.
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

		/// <summary>
		/// Names are searched before aliases, so a column name wins over another column's identical
		/// alias.
		/// </summary>
		private static int IndexOf(ColumnInfo[] columns, string name) {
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
			throw Refuse("The column [" + name + "] does not exist.");
		}

		/// <summary>
		/// The pattern becomes an anchored regex: % is any run, _ one character, and the escape
		/// character makes the next one literal. Example: a\_% with escape \ gives ^a_.*$.
		/// </summary>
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
			// Case-insensitive, and Singleline lets % and _ match line breaks.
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

		private static bool ToDecimal(object value, out decimal number) {
			// Doubles and floats go through their invariant text, so a value outside decimal range
			// fails here and Compare uses double.
			if(IsNumber(value) && !(value is double) && !(value is float)) {
				number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				return true;
			}
			return decimal.TryParse(Text(value), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		/// <summary>
		/// Read as a bool, then as any number (nonzero is true), then as the text "true" or "false"
		/// in any case.
		/// </summary>
		private static bool ToBool(object value, out bool truth) {
			double number;
			if(value is bool) {
				truth = (bool)value;
				return true;
			}
			if(ToNumber(value, out number)) {
				truth = number != 0;
				return true;
			}
			return bool.TryParse(Text(value), out truth);
		}

		private static bool ToDate(object value, out DateTime date) {
			if(value is DateTime) {
				// Local times become UTC; Utc and Unspecified values are used as they are.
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
			// Dates print with trailing zero fractions dropped and a bare dot trimmed, so a
			// whole-second value ends with its seconds.
			return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.')
				: Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static DriverException Refuse(string message) {
			// Every refusal is a QUERY error with code 500.
			return new DriverException(ErrorSource.QUERY, 500, message);
		}

		public bool Previous() {
			// Before the first row this stays put; from row 0 it moves to -1 and returns false.
			if(_current < 0) {
				return false;
			}
			_current--;
			return _current >= 0;
		}

		public bool Next() {
			// The cursor stops one past the last row, so repeated calls keep returning false.
			if(_current < _rows.Count) {
				_current++;
			}
			return _current < _rows.Count;
		}

		public bool Absolute(int row) {
			// The cursor takes the given row; the result tells whether that row exists.
			_current = row;
			return row >= 0 && row < _rows.Count;
		}

		/// <summary>
		/// Nothing to release, since the rows are held in memory.
		/// </summary>
		public void Close() {
		}

		public ColumnInfo[] GetMetadata() {
			return _columns;
		}

		public object GetValue(int colIndex) {
			return _rows[_current][colIndex];
		}

		/// <summary>
		/// The data type is ignored because the values already have their types.
		/// </summary>
		public object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}

		public int GetColumnCount() {
			return _columns.Length;
		}

		public int GetRowsAffected() {
			return _rowsAffected;
		}

		/// <summary>
		/// All rows form one page, so the watcher is not kept.
		/// </summary>
		public void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}
}
