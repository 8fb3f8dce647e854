namespace EvdeFen.Sql {
	/// <summary>
	/// A function call (name and argument expressions), as a select-list item (with its alias) or inside an
	/// expression. GetColumnName gives the function name. CAST(x AS type) has the type name as its second argument
	/// (a string value).
	/// </summary>
	public class SqlFormulaColumn : SqlColumn {
		private SqlCollection<SqlExpression> _parameters;
		private bool _distinct;
		private SqlOverClause _over;

		public SqlFormulaColumn(string functionName, SqlCollection<SqlExpression> parameters) : this(functionName, null, parameters) {
		}

		public SqlFormulaColumn(string functionName, string alias, SqlCollection<SqlExpression> parameters) {
			_name = functionName;
			_alias = alias;
			_parameters = parameters ?? new SqlCollection<SqlExpression>();
		}

		public SqlFormulaColumn(string functionName, string alias, SqlCollection<SqlExpression> parameters, SqlOverClause over) : this(functionName, alias, parameters) {
			_over = over;
		}

		/// <summary>
		/// hasAlias false drops the alias.
		/// </summary>
		public SqlFormulaColumn(string functionName, string alias, SqlCollection<SqlExpression> parameters, bool hasAlias, SqlOverClause over) : this(functionName, hasAlias ? alias : null, parameters, over) {
		}

		/// <summary>
		/// An ODBC scalar function written {fn NAME(...)}: its name carries the "fn " prefix.
		/// </summary>
		public bool IsScalarFunction() {
			return _name != null && _name.StartsWith("fn ", System.StringComparison.OrdinalIgnoreCase);
		}

		public SqlOverClause GetOverClause() {
			return _over;
		}

		public void SetOverClause(SqlOverClause over) {
			_over = over;
		}

		public SqlCollection<SqlExpression> GetParameters() {
			return _parameters;
		}

		/// <summary>
		/// COUNT(DISTINCT x) and the like.
		/// </summary>
		public bool IsDistinct() {
			return _distinct;
		}

		public void SetDistinct(bool distinct) {
			_distinct = distinct;
		}

		public override object Clone() {
			SqlFormulaColumn c = (SqlFormulaColumn)base.Clone();
			c._parameters = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _parameters) {
				c._parameters.Add(CloneOf(e));
			}
			return c;
		}
	}
}
