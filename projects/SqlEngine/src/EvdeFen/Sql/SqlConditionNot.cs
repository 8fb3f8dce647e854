/*
 * Wraps one condition node as its negation; SetCondition lets a rewrite swap the inner condition.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// NOT condition.
	/// </summary>
	public class SqlConditionNot : SqlConditionNode {
		private SqlConditionNode _condition;

		public SqlConditionNot(SqlConditionNode condition) {
			_condition = condition;
		}

		public SqlConditionNode GetCondition() { return _condition; }
		public void SetCondition(SqlConditionNode condition) { _condition = condition; }

		public override object Clone() {
			SqlConditionNot c = (SqlConditionNot)MemberwiseClone();
			// The inner condition is cloned with no null check, so cloning needs a non-null
			// condition.
			c._condition = (SqlConditionNode)_condition.Clone();
			return c;
		}
	}
}
