/*
 * Represents an AND/OR node of a criteria tree whose two sides are themselves condition nodes, so
 * trees of any depth nest through it.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// Two criteria nodes joined by AND or OR.
	/// </summary>
	public class SqlCondition : SqlConditionNode {
		private SqlConditionNode _left;
		private SqlLogicalOperator _logicOp;
		private SqlConditionNode _right;

		/// <summary>Two conditions given as expressions (each must be a condition).</summary>
		public SqlCondition(SqlExpression left, SqlLogicalOperator logicOp, SqlExpression right) : this((SqlConditionNode)left, logicOp, (SqlConditionNode)right) {
		}

		public SqlCondition(SqlConditionNode left, SqlLogicalOperator logicOp, SqlConditionNode right) {
			_left = left;
			_logicOp = logicOp;
			_right = right;
		}

		public SqlConditionNode GetLeft() {
			return _left;
		}

		public SqlLogicalOperator GetLogicOp() {
			return _logicOp;
		}

		public SqlConditionNode GetRight() {
			return _right;
		}

		public void SetLeft(SqlConditionNode left) {
			_left = left;
		}

		public void SetRight(SqlConditionNode right) {
			_right = right;
		}

		public override object Clone() {
			SqlCondition c = (SqlCondition)MemberwiseClone();
			// Each side is cloned only when present, so a node with a missing side still copies.
			// The copy gets its own subtrees, and MemberwiseClone carries over the operator.
			c._left = _left == null ? null : (SqlConditionNode)_left.Clone();
			c._right = _right == null ? null : (SqlConditionNode)_right.Clone();
			return c;
		}
	}
}
