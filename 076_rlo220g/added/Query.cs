using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// The part's readers of statements and tables: G, x and S read the sides of a condition, H and dk the values a
	/// condition gives a column, @do tells whether a column takes an operator, m, Q and T give a table's columns and
	/// metadata through the connection, I finds a column or writes a column's path into the settings, l keeps the
	/// rows a statement wrote.
	/// </summary>
	internal static class StatementHelper {
		/// <summary>Reads a criteria "column op value": the column (with the name infoName gives) and the value.</summary>
		public static bool G(SqlCriteria criteria, ConditionOperand left, ConditionOperand right, StatementColumns columns, ComparisonType op, string infoName) {
			if(criteria.GetLeft() is SqlFormulaColumn) {
				return left.q != null;
			}
			SqlGeneralColumn column = criteria.GetLeft() as SqlGeneralColumn;
			if(column == null || columns == null || columns.Find(column.GetColumnName()) == null) {
				return false;
			}
			x(column, left, columns, infoName);
			SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
			if(list != null) {
				right.T = new PIQ<string>();
				foreach(SqlExpression item in list.GetExprList()) {
					SqlValueExpression value = item as SqlValueExpression;
					if(value == null) {
						return false;
					}
					right.T.Add(value.GetParameterValueAsString());
				}
				return true;
			}
			if(criteria.GetRight() is SqlValueExpression) {
				S((SqlValueExpression)criteria.GetRight(), right);
				return true;
			}
			return false;
		}

		public static void x(SqlGeneralColumn column, ConditionOperand target, StatementColumns columns, string infoName) {
			target.q = columns.Find(column.GetColumnName());
			target.c = target.q == null ? column.GetColumnName() : xa.wO(target.q.GetExtraInfo(infoName), target.q.GetColumnName());
		}

		public static void S(SqlValueExpression expression, ConditionOperand target) {
			target.c = expression.GetParameterValueAsString();
		}

		/// <summary>Whether a column that lists its operators (empty for all) takes this one.</summary>
		public static bool @do(string operators, ComparisonType op) {
			if(xa.hw(operators)) {
				return true;
			}
			foreach(string item in operators.Split(',')) {
				if(xa.wp(item.Trim(), SqlCriteria.GetOperatorAsString(op))) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Adds the values a condition gives a column (column = value, column IN (...)) that every row must meet (through ANDs).</summary>
		public static void H(SqlConditionNode condition, PIQ<string> values, string column) {
			SqlCondition pair = condition as SqlCondition;
			if(pair != null && pair.GetLogicOp() == SqlLogicalOperator.And) {
				H(pair.GetLeft(), values, column);
				H(pair.GetRight(), values, column);
				return;
			}
			SqlCriteria criteria = condition as SqlCriteria;
			if(criteria == null || !(criteria.GetLeft() is SqlGeneralColumn) || !xa.wp(((SqlGeneralColumn)criteria.GetLeft()).GetColumnName(), column)) {
				return;
			}
			ConditionOperand left = new ConditionOperand();
			ConditionOperand right = new ConditionOperand();
			left.q = new ColumnInfo(column, 16, 255);
			StatementColumns columns = new StatementColumns(new ColumnInfo[] { left.q });
			if((criteria.GetOperator() == ComparisonType.EQUAL || criteria.GetOperator() == ComparisonType.IN) && G(criteria, new ConditionOperand(), right, columns, criteria.GetOperator(), null)) {
				if(right.T != null) {
					values.F(right.T);
				} else if(right.c != null) {
					values.Add(right.c);
				}
			}
		}

		/// <summary>The value a condition gives a name (name = value), or null.</summary>
		public static string dk(SqlConditionNode condition, string name) {
			PIQ<string> values = new PIQ<string>();
			if(condition != null) {
				H(condition, values, name);
			}
			return values.qK() > 0 ? values.nV(0) : null;
		}

		/// <summary>The columns of a table (a copy for one statement).</summary>
		public static StatementColumns m(jlb context, string table) {
			return Q((GoogleSheetsConnection)context.yc("connection"), table);
		}

		public static StatementColumns Q(GoogleSheetsConnection connection, string table) {
			return new StatementColumns(connection.GetColumns(null, null, table));
		}

		/// <summary>The metadata of a table; an unknown table is an error when it is required.</summary>
		public static TableInfo T(jlb context, string table, bool required) {
			TableInfo[] tables = ((GoogleSheetsConnection)context.yc("connection")).GetTables(null, null, table);
			if(tables.Length == 0 && required) {
				throw new Tn("404", "The table [" + table + "] does not exist.");
			}
			return tables.Length == 0 ? null : tables[0];
		}

		public static ColumnInfo I(string name, StatementColumns columns) {
			return columns.d(name);
		}

		/// <summary>Adds the path a column's info gives (its xpath) to the settings, as a value each row takes under the column's name.</summary>
		public static void I(string infoName, jcx settings, ColumnInfo column, string prefix) {
			string path = column.GetExtraInfo(infoName);
			if(!xa.hw(path)) {
				settings.qK("elementpath#", prefix + path.TrimStart('/'));
				settings.qK("elementname#", column.GetColumnName());
			}
		}

		/// <summary>Writes the rows of the results, one at a time.</summary>
		public static void I(jlb context, PZl<string, RowResult> results, object sync) {
			lock(sync) {
				foreach(RowResult result in results.Values) {
					context.Push(result.Row);
				}
			}
		}

		/// <summary>Keeps the rows a statement wrote (from the rows of another table) as the statement's result.</summary>
		public static void l(ColumnInfo[] columns, OtherTableRows store, RowList<jcx> rows) {
			store.Results = rows;
		}
	}

	/// <summary>The result of one row of a statement (UpdateOperationBase).</summary>
	internal sealed class RowResult {
		public jcx Row;
	}

	/// <summary>
	/// The sheet ranges and Drive name queries: Y gives a range for a first row and a count (or the letters of a
	/// column number), d adds a name to a Drive query, S and g tell whether a name (a list of names) must be left to
	/// the rows once they are read instead: a single name never (d escapes it), a list of more than one always.
	/// </summary>
	internal static class SheetRanges {
		/// <summary>The range of count rows (columns, for COLUMNS) from start (0 based); a count below 1 leaves it open.</summary>
		public static string Y(string orientation, int start, int count) {
			string end = count > 0 ? (start + count).ToString() : "";
			if(xa.wp(orientation, "COLUMNS")) {
				return Y(start) + "1:" + (count > 0 ? Y(start + count - 1) : "ZZZ");
			}
			return "A" + (start + 1) + ":" + (count > 0 ? end : "ZZZ");
		}

		/// <summary>The letters of a column (0 is A).</summary>
		public static string Y(int index) {
			string letters = "";
			for(int number = index + 1; number > 0; number = (number - 1) / 26) {
				letters = (char)('A' + (number - 1) % 26) + letters;
			}
			return letters;
		}

		public static string d(string query, string name) {
			return query + " and name = '" + name.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
		}

		public static bool S(string name) {
			return false;
		}

		public static bool g(PIQ<string> names) {
			return names == null || names.qK() != 1;
		}
	}

	/// <summary>
	/// A range in A1 notation ("A1:C10", "A1:50", "B:D"): k and S are its first and last column (1 based; S is 0 when
	/// it has none), d and g its first and last row (g is 0 when open), m sets the last row, H writes it, P gives the
	/// number of a column's letters (-1 for other text).
	/// </summary>
	internal sealed class A1Range {
		private static readonly Regex Cell = new Regex("^([A-Za-z]*)([0-9]*)$");
		private readonly int startColumn;
		private readonly int startRow;
		private readonly int endColumn;
		private int endRow;

		public A1Range(string range) {
			string[] ends = range.Split(':');
			if(ends.Length > 2 || !Read(ends[0], out startColumn, out startRow) || ends.Length == 2 && !Read(ends[1], out endColumn, out endRow)) {
				throw new Tn("500", "[" + range + "] is not a range in A1 notation.");
			}
		}

		private static bool Read(string cell, out int column, out int row) {
			Match match = Cell.Match(cell.Trim());
			column = match.Success && match.Groups[1].Length > 0 ? P(match.Groups[1].Value) : 0;
			row = match.Success && match.Groups[2].Length > 0 ? int.Parse(match.Groups[2].Value) : 0;
			return match.Success && cell.Trim().Length > 0;
		}

		public int k() {
			return startColumn == 0 ? 1 : startColumn;
		}

		public int S() {
			return endColumn;
		}

		public int d() {
			return startRow == 0 ? 1 : startRow;
		}

		public int g() {
			return endRow;
		}

		public void m(int row) {
			endRow = row;
		}

		public string H() {
			string start = (startColumn > 0 ? SheetRanges.Y(startColumn - 1) : "") + (startRow > 0 ? startRow.ToString() : "");
			string end = (endColumn > 0 ? SheetRanges.Y(endColumn - 1) : "") + (endRow > 0 ? endRow.ToString() : "");
			return end.Length == 0 ? start : start + ":" + end;
		}

		public static int P(string letters) {
			int number = 0;
			foreach(char c in letters.ToUpperInvariant()) {
				if(c < 'A' || c > 'Z') {
					return -1;
				}
				number = number * 26 + (c - 'A' + 1);
			}
			return letters.Length == 0 ? -1 : number;
		}
	}
}
