namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the parsed statements (SELECT, INSERT, UPDATE, DELETE, EXEC, CALL, ...): the dialect it was read with,
	/// its tables (the first is the statement's table), its columns (select list, or INSERT/UPDATE targets with their
	/// values) and its WHERE criteria. ToString rebuilds it as SQL text in the default form.
	/// </summary>
	public abstract class SqlStatement : ISqlCloneable {
		protected Dialect _dialect;
		protected SqlCollection<SqlTable> _tables = new SqlCollection<SqlTable>();
		protected SqlCollection<SqlColumn> _columns = new SqlCollection<SqlColumn>();
		protected SqlConditionNode _criteria;
		protected SqlCollection<SqlColumn> _returning = new SqlCollection<SqlColumn>();
		protected string _trailingText;

		protected SqlStatement(Dialect dialect) {
			_dialect = dialect;
		}

		public abstract StatementType GetStatementType();

		/// <summary>Hands the statement to a visitor.</summary>
		public virtual void Accept(ISqlQueryVisitor visitor) {
			visitor.Visit(this);
		}

		public Dialect GetDialectProcessor() {
			return _dialect;
		}

		/// <summary>
		/// The statement's table known by that alias (else by that name), or null.
		/// </summary>
		public SqlTable GetResolvedTable(string aliasOrName) {
			if(aliasOrName == null) {
				return null;
			}
			foreach(SqlTable t in _tables) {
				if(string.Equals(t.GetAlias(), aliasOrName, global::System.StringComparison.OrdinalIgnoreCase)) {
					return t;
				}
			}
			foreach(SqlTable t in _tables) {
				if(string.Equals(t.GetName(), aliasOrName, global::System.StringComparison.OrdinalIgnoreCase)) {
					return t;
				}
			}
			return null;
		}

		/// <summary>
		/// The common table expressions of a WITH clause (none for a statement that is not a query).
		/// </summary>
		public virtual SqlCollection<SqlCommonTableExpression> GetWithClause() {
			return new SqlCollection<SqlCommonTableExpression>();
		}

		/// <summary>The names of the statement's columns, in their order.</summary>
		public SqlCollection<string> GetColumnNames() {
			SqlCollection<string> names = new SqlCollection<string>();
			foreach(SqlColumn column in GetColumns()) {
				names.Add(column.GetColumnName());
			}
			return names;
		}

		public SqlCollection<SqlColumn> GetColumns() {
			return _columns;
		}

		public void SetColumns(SqlCollection<SqlColumn> columns) {
			_columns = columns ?? new SqlCollection<SqlColumn>();
		}

		public SqlCollection<SqlTable> GetTables() {
			return _tables;
		}

		/// <summary>
		/// The statement's (first) table, or null.
		/// </summary>
		public SqlTable GetTable() {
			return _tables.Size() > 0 ? _tables.Get(0) : null;
		}

		/// <summary>
		/// Makes <paramref name="table"/> the statement's (first) table.
		/// </summary>
		public void SetTable(SqlTable table) {
			if(_tables.Size() == 0) {
				_tables.Add(table);
			} else {
				SqlCollection<SqlTable> rest = _tables;
				_tables = new SqlCollection<SqlTable>();
				_tables.Add(table);
				for(int i = 1; i < rest.Size(); i++) {
					_tables.Add(rest.Get(i));
				}
			}
		}

		/// <summary>
		/// Whether the FROM list has more than one table.
		/// </summary>
		public bool IsJoinQuery() {
			return _tables.Size() > 1;
		}

		/// <summary>
		/// The select-list column a reference names (by its alias, else its name; of the table named, when one is), or
		/// null.
		/// </summary>
		public SqlColumn GetResolvedColumn(string tableName, string columnName) {
			foreach(SqlColumn column in _columns) {
				if((tableName == null || string.Equals(tableName, column.GetTableName(), System.StringComparison.OrdinalIgnoreCase))
					&& (string.Equals(columnName, column.GetAlias(), System.StringComparison.OrdinalIgnoreCase) || string.Equals(columnName, column.GetColumnName(), System.StringComparison.OrdinalIgnoreCase))) {
					return column;
				}
			}
			return null;
		}

		public string GetTableName() {
			SqlTable t = GetTable();
			return t == null ? null : t.GetName();
		}

		/// <summary>
		/// The RETURNING columns of an INSERT/UPDATE/DELETE (empty when none).
		/// </summary>
		public SqlCollection<SqlColumn> GetReturning() {
			return _returning;
		}

		/// <summary>
		/// A clause at the end of the statement that is kept as written (after an INSERT/UPDATE/DELETE: ON CONFLICT ...,
		/// ON DUPLICATE KEY UPDATE ...; after a query: FOR UPDATE ...), or null.
		/// </summary>
		public string GetTrailingText() {
			return _trailingText;
		}

		public void SetTrailingText(string text) {
			_trailingText = text;
		}

		public string GetResolvedTableName(string aliasOrName) {
			SqlTable table = GetResolvedTable(aliasOrName);
			return table == null ? null : table.GetName();
		}

		public SqlConditionNode GetCriteria() {
			return _criteria;
		}

		public void SetCriteria(SqlConditionNode criteria) {
			_criteria = criteria;
		}

		/// <summary>Adds a condition to the WHERE clause (joined by AND to the one there).</summary>
		public void AddCondition(SqlConditionNode condition) {
			_criteria = _criteria == null ? condition : new SqlCondition(_criteria, SqlLogicalOperator.And, condition);
		}

		/// <summary>
		/// The parameters the statement uses, in the order they stand (a name used twice comes twice).
		/// </summary>
		public SqlCollection<SqlValueExpression> GetParameterList() {
			ParameterCollector collector = new ParameterCollector();
			collector.Run(this);
			return collector.Parameters;
		}

		private sealed class ParameterCollector : SqlModifier {
			public readonly SqlCollection<SqlValueExpression> Parameters = new SqlCollection<SqlValueExpression>();

			public void Run(SqlStatement s) {
				Modify(s);
			}

			protected override SqlExpression Visit(SqlExpression expr) {
				SqlValueExpression v = expr as SqlValueExpression;
				if(v != null && v.IsParameter()) {
					Parameters.Add(v);
				}
				return base.Visit(expr);
			}
		}

		/// <summary>The statement as a REPLICATE statement, or null when it is another kind.</summary>
		public virtual SqlReplicateStatement GetReplicate() {
			return this as SqlReplicateStatement;
		}

		/// <summary>
		/// A deep copy (tables, columns, criteria and the subclass's parts).
		/// </summary>
		public virtual object Clone() {
			SqlStatement c = (SqlStatement)MemberwiseClone();
			c._tables = new SqlCollection<SqlTable>();
			foreach(SqlTable t in _tables) {
				c._tables.Add((SqlTable)t.Clone());
			}
			SqlTable.Link(c._tables);
			c._columns = new SqlCollection<SqlColumn>();
			foreach(SqlColumn col in _columns) {
				c._columns.Add((SqlColumn)col.Clone());
			}
			c._criteria = _criteria == null ? null : (SqlConditionNode)_criteria.Clone();
			c._returning = new SqlCollection<SqlColumn>();
			foreach(SqlColumn col in _returning) {
				c._returning.Add((SqlColumn)col.Clone());
			}
			return c;
		}

		/// <summary>
		/// Takes a deep copy of the parts of source, a statement of the same kind.
		/// </summary>
		protected void Copy(SqlStatement source) {
			Take((SqlStatement)source.Clone());
		}

		/// <summary>
		/// Takes the parts of copy as its own.
		/// </summary>
		protected virtual void Take(SqlStatement copy) {
			_dialect = copy._dialect;
			_tables = copy._tables;
			_columns = copy._columns;
			_criteria = copy._criteria;
			_returning = copy._returning;
			_trailingText = copy._trailingText;
		}

		public override string ToString() {
			return SqlBuilder.CreateBuilder(_dialect).Build(this);
		}
	}
}
