namespace EvdeFen.Sql {
	/// <summary>
	/// One comparison: left operator right (=, &lt;&gt;, &lt;, LIKE, IN with a list or sub-query, IS [NOT] NULL). A
	/// CUSTOM comparison has its operator text in GetCustomOp (EXISTS has no left side); LIKE may have an ESCAPE.
	/// </summary>
	public class SqlCriteria : SqlConditionNode {
		private SqlExpression _left;
		private ComparisonType _operator;
		private string _customOp;
		private SqlExpression _right;
		private SqlExpression _escape;

		public SqlCriteria(SqlExpression left, ComparisonType op, SqlExpression right) {
			_left = left;
			_operator = op;
			_right = right;
		}

		public SqlCriteria(SqlExpression left, ComparisonType op, string customOp, SqlExpression right) : this(left, op, right) {
			_customOp = customOp;
		}

		public SqlCriteria(SqlExpression left, ComparisonType op, string customOp, SqlExpression right, SqlExpression escape) : this(left, op, customOp, right) {
			_escape = escape;
		}

		/// <summary>The name of the left side: a column's (a formula's) name, else null.</summary>
		public string GetResolvedLeftName() {
			return GetLeft() is SqlColumn ? ((SqlColumn)GetLeft()).GetColumnName() : null;
		}

		/// <summary>The name of the right side: a column's (a formula's) name, else null.</summary>
		public string GetResolvedRightName() {
			return GetRight() is SqlColumn ? ((SqlColumn)GetRight()).GetColumnName() : null;
		}

		/// <summary>Whether the right side is a parameter.</summary>
		public bool IsRightParameter() {
			return _right is SqlValueExpression && ((SqlValueExpression)_right).IsParameter();
		}

		/// <summary>This comparison as SQL writes it.</summary>
		public string GetOperatorAsString() {
			return GetOperatorAsString(GetOperator());
		}

		/// <summary>
		/// The comparison as SQL writes it (=, &gt;=, &lt;&gt;, IS NOT, LIKE, NOT IN, ...); the enum name for one SQL has
		/// no operator for (CONTAINS, CUSTOM).
		/// </summary>
		public static string GetOperatorAsString(ComparisonType op) {
			switch(op) {
				case ComparisonType.EQUAL: return "=";
				case ComparisonType.BIGGER_EQUAL: return ">=";
				case ComparisonType.BIGGER: return ">";
				case ComparisonType.SMALLER_EQUAL: return "<=";
				case ComparisonType.SMALLER: return "<";
				case ComparisonType.NOT_EQUAL: return "<>";
				case ComparisonType.IS: return "IS";
				case ComparisonType.IS_NOT: return "IS NOT";
				case ComparisonType.LIKE: return "LIKE";
				case ComparisonType.IN: return "IN";
				case ComparisonType.NOT_IN: return "NOT IN";
				case ComparisonType.DISTINCT_FROM: return "IS DISTINCT FROM";
				case ComparisonType.NOT_DISTINCT_FROM: return "IS NOT DISTINCT FROM";
				default: return op.ToString();
			}
		}

		/// <summary>The comparison by its name (EQUAL, BIGGER_EQUAL, IN, ...), as a provider's filter-operator lists write it.</summary>
		public static string GetOperatorAsEnglishString(ComparisonType op) {
			return op.ToString();
		}

		public SqlExpression GetLeft() {
			return _left;
		}

		public void SetLeft(SqlExpression left) {
			_left = left;
		}

		public ComparisonType GetOperator() {
			return _operator;
		}

		public string GetCustomOp() {
			return _customOp;
		}

		public SqlExpression GetRight() {
			return _right;
		}

		public void SetRight(SqlExpression right) {
			_right = right;
		}

		public SqlExpression GetEscape() {
			return _escape;
		}

		public override object Clone() {
			SqlCriteria c = (SqlCriteria)MemberwiseClone();
			c._left = SqlExpression.CloneOf(_left);
			c._right = SqlExpression.CloneOf(_right);
			c._escape = SqlExpression.CloneOf(_escape);
			return c;
		}
	}
}
