namespace EvdeFen.Sql {
	/// <summary>
	/// Writes a parsed statement (or an expression, a criteria node) back as SQL text for a dialect and rebuild
	/// options. The writing itself is done by the builder core (SqlBuilderBase), which a provider replaces with its
	/// own subclass to write some nodes its own way (SetBuilderCore).
	/// </summary>
	public class SqlBuilder {
		private Dialect _dialect;
		private SqlBuilderBase _core;
		private RebuildOptions _options;
		private SqlStatement _statement;
		private QueryParameterCollection _parameters;
		private SqlExpression _limit;
		private SqlExpression _offset;

		public SqlBuilder() : this((Dialect)null) {
		}

		public SqlBuilder(Dialect dialect) {
			_dialect = dialect ?? new Dialect();
			_options = _dialect.GetRebuildOptions();
			_core = new SqlBuilderBase(this);
		}

		public static SqlBuilder CreateBuilder() {
			return new SqlBuilder((Dialect)null);
		}

		public static SqlBuilder CreateBuilder(Dialect dialect) {
			return new SqlBuilder(dialect);
		}

		/// <summary>
		/// A builder for a product by name ("MySQL", "MariaDB", "PostgreSQL", "SQLite"; any other name gives the generic
		/// form).
		/// </summary>
		public static SqlBuilder CreateBuilder(string product) {
			string p = (product ?? "").ToUpperInvariant();
			Dialect d = p == "MYSQL" || p == "MARIADB" ? new MySQLDialect()
				: p == "POSTGRESQL" || p == "POSTGRES" ? (Dialect)new PostgreSQLDialect() : new Dialect();
			SqlBuilder builder = new SqlBuilder(d);
			if(p == "SQLITE") {
				builder.SetBuildOptions(RebuildOptions.SQLite.Clone());
			}
			return builder;
		}

		public Dialect GetDialectProcessor() {
			return _dialect;
		}

		/// <summary>
		/// The name of the dialect the builder writes (a provider's builder gives its own).
		/// </summary>
		public virtual string GetDialect() {
			return _dialect.GetType().Name;
		}

		/// <summary>
		/// A builder with the same dialect, options and builder core.
		/// </summary>
		public virtual SqlBuilder Clone() {
			return (SqlBuilder)MemberwiseClone();
		}

		public void SetBuilderCore(SqlBuilderBase core) {
			_core = core;
			core.SetOwner(this);
		}

		public RebuildOptions GetBuildOptions() {
			return _options;
		}

		public void SetBuildOptions(RebuildOptions options) {
			_options = options;
		}

		public SqlStatement GetStatement() {
			return _statement;
		}

		public void SetStatement(SqlStatement statement) {
			_statement = statement;
		}

		/// <summary>
		/// The values parameters are written as when the options resolve parameter values (by name, ignoring the
		/// prefix and case).
		/// </summary>
		public void SetParameters(QueryParameterCollection parameters) {
			_parameters = parameters;
		}

		public QueryParameterCollection GetParameters() {
			return _parameters;
		}

		/// <summary>
		/// Makes LIMIT/OFFSET come out as LIMIT (useLimit) or as TOP.
		/// </summary>
		public void SetLimitOrTop(bool useLimit) {
			_options = _options.Clone();
			_options.SetUseLimit(useLimit);
			_options.SetUseTop(!useLimit);
		}

		public string Build() {
			return Build(_statement);
		}

		/// <summary>
		/// Writes a query with this LIMIT (and OFFSET, when not null) in place of its own, leaving the statement as
		/// it is: e.g. LIMIT 0 to read only the result's columns.
		/// </summary>
		public void SetLimitOrTop(SqlExpression limit, SqlExpression offset) {
			_limit = limit;
			_offset = offset;
		}

		public string Build(SqlStatement statement) {
			SqlQueryStatement query = statement as SqlQueryStatement;
			if(query == null || (_limit == null && _offset == null)) {
				return _core.RenderStatement(statement);
			}
			SqlExpression limit = query.GetLimitExpr(), offset = query.GetOffsetExpr();
			try {
				if(_limit != null) {
					query.SetLimitExpr(_limit);
				}
				if(_offset != null) {
					query.SetOffsetExpr(_offset);
				}
				return _core.RenderStatement(statement);
			} finally {
				query.SetLimitExpr(limit);
				query.SetOffsetExpr(offset);
			}
		}

		/// <summary>A table-valued function as SQL: its name and its values in parentheses.</summary>
		public string BuildTableValueFunction(SqlTableValueFunction function) {
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			if(!string.IsNullOrEmpty(function.GetSchema())) sb.Append(function.GetSchema()).Append('.');
			sb.Append(function.GetName()).Append('(');
			SqlCollection<SqlExpression> values = function.GetValues();
			for(int i = 0; values != null && i < values.Size(); i++) {
				if(i > 0) sb.Append(", ");
				sb.Append(BuildExpr(values.Get(i)));
			}
			return sb.Append(')').ToString();
		}

		/// <summary>A CROSS APPLY as SQL: CROSS APPLY and its table.</summary>
		public string BuildCrossApply(SqlCrossApply crossApply) {
			SqlTable table = crossApply.GetPseudoTable();
			string name = table.IsFunctionValueTable() ? BuildTableValueFunction(table.GetTableValueFunction()) : table.GetName();
			return "CROSS APPLY " + name + (table.HasAlias() ? " AS " + table.GetAlias() : "");
		}

		public string BuildExpr(SqlExpression expression) {
			return _core.RenderExpression(expression);
		}

		/// <summary>A table as the statements write it.</summary>
		public string BuildTable(SqlTable table) {
			return _core.RenderTable(table);
		}

		/// <summary>Columns as a select list writes them (comma separated).</summary>
		public string BuildColumns(SqlCollection<SqlColumn> columns) {
			string rc = "";
			foreach(SqlColumn column in columns) {
				rc += (rc.Length == 0 ? "" : ", ") + _core.RenderSelectColumn(column);
			}
			return rc;
		}

		public string BuildCondition(SqlConditionNode condition) {
			return _core.RenderCondition(condition);
		}

		/// <summary>The SQL text of a WHERE condition (as BuildCondition).</summary>
		public string BuildCriteria(SqlConditionNode condition) {
			return BuildCondition(condition);
		}

		public override string ToString() {
			return _statement == null ? "" : Build();
		}

		/// <summary>Builds an UPDATE: the statement to write back.</summary>
		public void SetUpdateStatement(SqlUpdateStatement update) {
			SetStatement(update);
		}

		/// <summary>The columns (with their values) the UPDATE sets.</summary>
		public void SetUpdateColumns(SqlCollection<SqlColumn> columns) {
			_statement.SetColumns(columns);
		}

		/// <summary>The WHERE condition of the statement being built (null for none).</summary>
		public void SetCriteria(SqlConditionNode criteria) {
			_statement.SetCriteria(criteria);
		}
	}
}
