namespace EvdeFen.Sql {
	/// <summary>
	/// The join from a FROM table to the next one: its kind, the joined table (whose own GetJoin leads on) and the ON
	/// criteria (null for a comma or CROSS join).
	/// </summary>
	public class SqlJoin {
		private readonly JoinType _joinType;
		private readonly SqlTable _table;
		private readonly SqlConditionNode _condition;

		public SqlJoin(JoinType joinType, SqlTable table, SqlConditionNode condition) {
			_joinType = joinType;
			_table = table;
			_condition = condition;
		}

		private readonly bool _each;
		private readonly bool _outer;

		/// <summary>A join with its EACH flag and an explicit OUTER.</summary>
		public SqlJoin(JoinType joinType, SqlTable table, SqlConditionNode condition, bool each, bool outer) : this(joinType, table, condition) {
			_each = each;
			_outer = outer;
		}

		/// <summary>Whether the join is an EACH join.</summary>
		public bool IsEach() { return _each; }

		public JoinType GetJoinType() { return _joinType; }

		/// <summary>The join's keywords as SQL writes them (INNER JOIN, LEFT OUTER JOIN, ...).</summary>
		public string GetJoinTypeAsString() {
			switch(_joinType) {
				case JoinType.LEFT: return "LEFT OUTER JOIN";
				case JoinType.RIGHT: return "RIGHT OUTER JOIN";
				case JoinType.FULL: return "FULL OUTER JOIN";
				case JoinType.CROSS: return "CROSS JOIN";
				case JoinType.NATURAL: return "NATURAL JOIN";
				case JoinType.COMMA: return ",";
				default: return "INNER JOIN";
			}
		}
		public SqlTable GetTable() { return _table; }
		public string GetTableName() { return _table == null ? null : _table.GetName(); }
		public SqlConditionNode GetCondition() { return _condition; }

		/// <summary>
		/// Whether it is an outer join (LEFT, RIGHT or FULL).
		/// </summary>
		public bool HasOuter() {
			return _outer || _joinType == JoinType.LEFT || _joinType == JoinType.RIGHT || _joinType == JoinType.FULL;
		}
	}
}
