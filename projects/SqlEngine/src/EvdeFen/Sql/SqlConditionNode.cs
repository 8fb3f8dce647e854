namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the nodes of a WHERE/HAVING/ON criteria tree: SqlCriteria (a comparison), SqlCondition (two nodes
	/// joined by AND/OR), SqlConditionNot, SqlConditionExists and SqlConditionInSelect.
	/// </summary>
	public abstract class SqlConditionNode : SqlExpression {
		public override void Accept(ISqlQueryVisitor visitor) {
			visitor.Visit(this);
		}

		public override object Clone() {
			return MemberwiseClone();
		}

		public override string ToString() {
			return new SqlBuilder().BuildCondition(this);
		}
	}
}
