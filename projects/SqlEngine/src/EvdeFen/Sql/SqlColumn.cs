namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the columns of a statement (general, formula, wildcard, constant, operation, sub-query columns): a
	/// select-list item with its alias, a column reference (optionally qualified by a table name or alias), or an
	/// INSERT/UPDATE target with the value expression assigned to it (GetValueExpr).
	/// </summary>
	public abstract class SqlColumn : SqlExpression {
		protected string _name;
		protected string _alias;
		protected string _tableName;
		protected SqlExpression _valueExpr;
		protected SqlTable _table;
		private SqlColumnMeta _metadata;

		/// <summary>The column's metadata (part 083).</summary>
		public SqlColumnMeta GetMetadata() {
			return _metadata;
		}

		public void SetMetadata(SqlColumnMeta metadata) {
			_metadata = metadata;
		}

		public override void Accept(ISqlQueryVisitor visitor) {
			visitor.Visit(this);
		}

		public virtual string GetColumnName() {
			return _name;
		}

		public void SetColumnName(string name) {
			_name = name;
		}

		public string GetAlias() {
			return _alias;
		}

		public virtual bool HasAlias() {
			return !string.IsNullOrEmpty(_alias);
		}

		/// <summary>
		/// Whether the column's value is known without a row (a plain column's is not).
		/// </summary>
		public override bool IsEvaluatable() {
			return false;
		}

		/// <summary>
		/// Whether the column is the one of that name (its name, ignoring case).
		/// </summary>
		public virtual bool Equals(string name) {
			return string.Equals(name, GetColumnName(), global::System.StringComparison.OrdinalIgnoreCase);
		}

		public void SetAlias(string alias) {
			_alias = alias;
		}

		/// <summary>
		/// The table name or alias the column is qualified with (null when none).
		/// </summary>
		public string GetTableName() {
			return _tableName;
		}

		public void SetTableName(string tableName) {
			_tableName = tableName;
		}

		/// <summary>
		/// The table the column is qualified with: the statement's table of that alias or name when the parser found
		/// it, else a table made from the qualifier ([catalog.]schema.name); null for an unqualified column.
		/// </summary>
		public SqlTable GetTable() {
			if(_table != null || string.IsNullOrEmpty(_tableName)) {
				return _table;
			}
			string[] parts = _tableName.Split('.');
			int n = parts.Length;
			return new SqlTable(n > 2 ? parts[n - 3] : null, n > 1 ? parts[n - 2] : null, parts[n - 1]);
		}

		public void SetTable(SqlTable table) {
			_table = table;
		}

		/// <summary>
		/// The expression the column stands for (the value of a constant column, the operation of an operation
		/// column); the column itself for a plain column.
		/// </summary>
		public virtual SqlExpression GetExpr() {
			return this;
		}

		/// <summary>
		/// The value an INSERT/UPDATE assigns to the column (null in a select list).
		/// </summary>
		public SqlExpression GetValueExpr() {
			return _valueExpr;
		}

		public void SetValueExpr(SqlExpression valueExpr) {
			_valueExpr = valueExpr;
		}

		/// <summary>
		/// The value of the assigned value expression (null when none).
		/// </summary>
		public SqlValue EvaluateValue() {
			return _valueExpr == null ? null : _valueExpr.Evaluate();
		}

		public bool IsValueParameter() {
			SqlValueExpression v = _valueExpr as SqlValueExpression;
			return v != null && v.IsParameter();
		}

		public bool IsValueNull() {
			SqlValueExpression v = _valueExpr as SqlValueExpression;
			return _valueExpr == null || (v != null && v.IsNull());
		}

		public override object Clone() {
			SqlColumn c = (SqlColumn)MemberwiseClone();
			c._valueExpr = CloneOf(_valueExpr);
			return c;
		}
	}
}
