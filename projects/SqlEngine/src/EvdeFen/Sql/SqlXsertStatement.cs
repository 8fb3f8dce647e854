namespace EvdeFen.Sql {
	/// <summary>
	/// Base of INSERT and UPSERT: INTO table [(columns)] VALUES (row)[, (row)...] or INTO table [(columns)] query. With
	/// one row the columns also carry their values (GetValueExpr); GetValues holds every row.
	/// </summary>
	public abstract class SqlXsertStatement : SqlStatement {
		private SqlCollection<SqlExpression[]> _values = new SqlCollection<SqlExpression[]>();
		private SqlQueryStatement _query;

		protected SqlXsertStatement(Dialect dialect) : base(dialect) {
		}

		/// <summary>The statement's verb: UPSERT for an upsert, else INSERT.</summary>
		public string GetVerb() {
			return this is SqlUpsertStatement ? "UPSERT" : "INSERT";
		}

		public SqlCollection<SqlExpression[]> GetValues() {
			return _values;
		}

		public void SetValues(SqlCollection<SqlExpression[]> values) {
			_values = values ?? new SqlCollection<SqlExpression[]>();
		}

		/// <summary>
		/// The query of an INSERT ... SELECT (null for VALUES).
		/// </summary>
		public SqlQueryStatement GetQuery() {
			return _query;
		}

		public SqlQueryStatement GetSelect() {
			return _query;
		}

		public void SetQuery(SqlQueryStatement query) {
			_query = query;
		}

		public override object Clone() {
			SqlXsertStatement c = (SqlXsertStatement)base.Clone();
			c._values = new SqlCollection<SqlExpression[]>();
			foreach(SqlExpression[] row in _values) {
				SqlExpression[] copy = new SqlExpression[row.Length];
				for(int i = 0; i < row.Length; i++) {
					copy[i] = SqlExpression.CloneOf(row[i]);
				}
				c._values.Add(copy);
			}
			c._query = _query == null ? null : (SqlQueryStatement)_query.Clone();
			return c;
		}
	}
}
