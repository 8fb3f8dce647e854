/*
 * Holds a parsed CASE expression as an operand plus separate lists of WHEN values, WHEN conditions
 * and results, and an optional ELSE. Clone rebuilds every list, so a copy can be edited apart from
 * the original.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// CASE [operand] WHEN ... THEN result ... [ELSE result] END: with an operand each WHEN is a value
	/// (GetWhenValues), without one each WHEN is a condition (GetWhenConditions).
	/// </summary>
	public class SqlCaseExpression : SqlExpression {
		private SqlExpression _operand;
		private SqlCollection<SqlExpression> _whenValues = new SqlCollection<SqlExpression>();
		private SqlCollection<SqlConditionNode> _whenConditions = new SqlCollection<SqlConditionNode>();
		/// <summary>
		/// Results are kept in their own list. Nothing in this class ties a result's index to a
		/// WHEN entry, so whatever fills the lists must keep them in step.
		/// </summary>
		private SqlCollection<SqlExpression> _results = new SqlCollection<SqlExpression>();
		private SqlExpression _else;

		public SqlCaseExpression(SqlExpression operand) {
			_operand = operand;
		}

		public SqlExpression GetOperand() { return _operand; }
		public SqlCollection<SqlExpression> GetWhenValues() { return _whenValues; }
		public SqlCollection<SqlConditionNode> GetWhenConditions() { return _whenConditions; }
		public SqlCollection<SqlExpression> GetResults() { return _results; }
		public SqlExpression GetElse() { return _else; }
		public void SetElse(SqlExpression value) { _else = value; }

		public override object Clone() {
			SqlCaseExpression c = (SqlCaseExpression)MemberwiseClone();
			c._operand = CloneOf(_operand);
			// MemberwiseClone left the copy pointing at the original lists, so each one is
			// replaced by a new list holding cloned elements.
			c._whenValues = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _whenValues) {
				c._whenValues.Add(CloneOf(e));
			}
			c._whenConditions = new SqlCollection<SqlConditionNode>();
			foreach(SqlConditionNode n in _whenConditions) {
				c._whenConditions.Add((SqlConditionNode)n.Clone());
			}
			c._results = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _results) {
				c._results.Add(CloneOf(e));
			}
			c._else = CloneOf(_else);
			return c;
		}
	}
}
