/*
 * Holds one arithmetic, concatenation or bitwise-AND node of an expression tree, and folds it to a
 * constant when its sides evaluate without a row.
 */
using System;
using System.Globalization;

namespace EvdeFen.Sql {
	/// <summary>
	/// A binary operation (+ - * / % || &amp;) of two expressions; a unary minus has no left side.
	/// </summary>
	public class SqlOperationExpression : SqlExpression {
		private SqlOperationType _operator;
		private SqlExpression _left;
		private SqlExpression _right;

		public SqlOperationExpression(SqlOperationType op, SqlExpression left, SqlExpression right) {
			_operator = op;
			_left = left;
			_right = right;
		}

		/// <summary>
		/// A unary minus has no left side and so counts as not evaluatable; a binary node needs
		/// both sides evaluatable.
		/// </summary>
		public override bool IsEvaluatable() {
			return _left != null && _left.IsEvaluatable() && (_right == null || _right.IsEvaluatable());
		}

		public SqlOperationType GetOperator() {
			return _operator;
		}

		public SqlExpression GetLeft() {
			return _left;
		}

		public SqlExpression GetRight() {
			return _right;
		}

		public void SetLeft(SqlExpression left) {
			_left = left;
		}

		public void SetRight(SqlExpression right) {
			_right = right;
		}

		/// <summary>
		/// Any operator not listed, BitwiseAND included, is written as "&amp;".
		/// </summary>
		public static string GetOperatorText(SqlOperationType op) {
			switch(op) {
				case SqlOperationType.CONCAT: return "||";
				case SqlOperationType.PLUS: return "+";
				case SqlOperationType.MINUS: return "-";
				case SqlOperationType.MULTIPLY: return "*";
				case SqlOperationType.DIVIDE: return "/";
				case SqlOperationType.MODULUS: return "%";
				default: return "&";
			}
		}

		/// <summary>
		/// Constant folding: numbers for the arithmetic operators, text for CONCAT; NULL when a side is NULL.
		/// </summary>
		public override SqlValue Evaluate() {
			// For a unary node, -(3) gives -3; a NULL operand, or a missing left side with any
			// operator but MINUS, gives NULL.
			SqlValue r = _right == null ? SqlValue.GetNullValueInstance() : _right.Evaluate();
			if(_left == null) {
				return _operator == SqlOperationType.MINUS && r.GetValueType() != SqlValueType.NULL
					? new SqlValue(SqlValueType.NUMBER, -r.GetValueAsNumber(0)) : SqlValue.GetNullValueInstance();
			}
			SqlValue l = _left.Evaluate();
			if(l.GetValueType() == SqlValueType.NULL || r.GetValueType() == SqlValueType.NULL) {
				return SqlValue.GetNullValueInstance();
			}
			// Concatenation joins the text of both values, so 'ab' || 'cd' gives 'abcd'.
			if(_operator == SqlOperationType.CONCAT) {
				return new SqlValue(SqlValueType.STRING, l.GetValueAsString("") + r.GetValueAsString(""));
			}
			// Arithmetic is done on doubles: 7 % 3 gives 1, and 5 / 0 gives positive infinity
			// rather than an error. The & operator truncates both sides to long first, so 6.9 & 3
			// gives 6 & 3 = 2.
			double a = l.GetValueAsNumber(0);
			double b = r.GetValueAsNumber(0);
			double v;
			switch(_operator) {
				case SqlOperationType.PLUS: v = a + b; break;
				case SqlOperationType.MINUS: v = a - b; break;
				case SqlOperationType.MULTIPLY: v = a * b; break;
				case SqlOperationType.DIVIDE: v = a / b; break;
				case SqlOperationType.MODULUS: v = a % b; break;
				default: v = (long)a & (long)b; break;
			}
			return new SqlValue(SqlValueType.NUMBER, v);
		}

		/// <summary>
		/// Both sides are cloned deeply; the operator comes across with the memberwise copy.
		/// </summary>
		public override object Clone() {
			SqlOperationExpression c = (SqlOperationExpression)MemberwiseClone();
			c._left = CloneOf(_left);
			c._right = CloneOf(_right);
			return c;
		}
	}
}
