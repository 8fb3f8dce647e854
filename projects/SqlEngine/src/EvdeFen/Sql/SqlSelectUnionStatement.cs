/*
 * Holds two queries joined by a set operator, with the ORDER BY, LIMIT and OFFSET of
 * SqlQueryStatement applied to their combined rows. A union is built whole, or from its left side
 * first, with SetRight and SetUnionType supplying the rest later.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// Two queries joined by UNION [ALL], EXCEPT or INTERSECT; its ORDER BY/LIMIT/OFFSET apply to the whole.
	/// </summary>
	public class SqlSelectUnionStatement : SqlQueryStatement {
		private SqlQueryStatement _left;
		private SqlQueryStatement _right;
		private UnionType _unionType;

		public SqlSelectUnionStatement(SqlQueryStatement left, SqlQueryStatement right, UnionType unionType, Dialect dialect) : base(dialect) {
			_left = left;
			_right = right;
			_unionType = unionType;
		}

		public override StatementType GetStatementType() {
			return StatementType.SELECT;
		}

		/// <summary>
		/// Leaves the right side null and the union type at its default until SetRight and
		/// SetUnionType are called.
		/// </summary>
		public SqlSelectUnionStatement(SqlQueryStatement left, Dialect dialect) : base(dialect) {
			_left = left;
		}

		public void SetRight(SqlQueryStatement right) { _right = right; }
		public void SetUnionType(UnionType unionType) { _unionType = unionType; }
		public SqlQueryStatement GetLeft() { return _left; }
		public SqlQueryStatement GetRight() { return _right; }
		public UnionType GetUnionType() { return _unionType; }

		/// <summary>
		/// The base copy brings the shared clauses; each side is then cloned so the copy holds no
		/// query of the original.
		/// </summary>
		public override object Clone() {
			SqlSelectUnionStatement c = (SqlSelectUnionStatement)base.Clone();
			c._left = (SqlQueryStatement)_left.Clone();
			c._right = (SqlQueryStatement)_right.Clone();
			return c;
		}
	
		/// <summary>
		/// The union's own DISTINCT flag, returned by IsDistinct in place of the base's false.
		/// </summary>
		private bool _distinct;
		private object _updatability;
		private object _option;

		public override bool IsDistinct() { return _distinct; }
		public void SetDistinct(bool distinct) { _distinct = distinct; }
		public object GetUpdatability() { return _updatability; }
		public void SetUpdatability(object updatability) { _updatability = updatability; }
		public object GetOption() { return _option; }
		public void SetOption(object option) { _option = option; }
	}
}
