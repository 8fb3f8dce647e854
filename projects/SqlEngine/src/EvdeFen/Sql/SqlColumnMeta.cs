namespace EvdeFen.Sql {
	/// <summary>The metadata of a column of a statement (part 083).</summary>
	public class SqlColumnMeta {
		private readonly ColumnInfo _info;

		public SqlColumnMeta(ColumnInfo info) {
			_info = info;
		}

		public ColumnInfo GetInfo() {
			return _info;
		}
	}

	/// <summary>The state of a modifier's walk (part 083): the clause being visited.</summary>
	public class SqlModifierStatus {
		public SqlModifierStatus(CLAUSE_TYPE clause) {
			Clause = clause;
		}

		public CLAUSE_TYPE Clause { get; }
	}

	/// <summary>The states of a modifier's walk (part 083).</summary>
	public class SqlModifierStatuses {
		private readonly SqlModifier _owner;

		public SqlModifierStatuses(SqlModifier owner) {
			_owner = owner;
		}

		/// <summary>The current state.</summary>
		public SqlModifierStatus a() {
			return new SqlModifierStatus(_owner.Clause);
		}
	}
}
