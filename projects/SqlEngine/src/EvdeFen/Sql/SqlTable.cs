namespace EvdeFen.Sql {
	/// <summary>
	/// A table reference of a statement: catalog.schema.name and alias, or a derived table (a sub-query with its
	/// alias). In a FROM list every table after the first has the join that brings it in (GetJoinType: COMMA for a
	/// comma, NONE for the first) and its ON criteria.
	/// </summary>
	public class SqlTable : ISqlCloneable {
		private string _catalog;
		private string _schema;
		private string _name;
		private string _alias;
		private SqlQueryStatement _query;
		private SqlTableValueFunction _function;
		private JoinType _joinType = JoinType.NONE;
		private SqlTable _next;
		private SqlConditionNode _joinCriteria;
		private SqlTable _nestedJoin;
		private SqlTableMeta _meta;

		public SqlTable(string name) : this(null, null, name, null) {
		}

		public SqlTable(string catalog, string schema, string name) : this(catalog, schema, name, null) {
		}

		/// <summary>A table of that name with an alias.</summary>
		public SqlTable(string name, string alias) : this(null, null, name, alias) {
		}

		public SqlTable(string catalog, string schema, string name, string alias) {
			_catalog = catalog;
			_schema = schema;
			_name = name;
			_alias = alias;
		}

		public SqlTable(SqlQueryStatement query, string alias) {
			_query = query;
			_alias = alias;
		}

		/// <summary>A derived table with a name (null: none) and an alias.</summary>
		public SqlTable(SqlQueryStatement query, string name, string alias) : this(query, alias) {
			_name = name;
		}

		public string GetName() { return _name; }
		public string GetSchema() { return _schema; }
		public string GetCatalog() { return _catalog; }
		public string GetAlias() { return _alias; }

		/// <summary>Whether the table has an alias other than its own name.</summary>
		public bool HasAlias() {
			return !string.IsNullOrEmpty(_alias) && !string.Equals(_alias, _name, global::System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A table with the CROSS APPLY and PIVOT that follow it.</summary>
		public SqlTable(string catalog, string schema, string name, string alias, SqlJoin join, SqlTable nestedJoin, SqlQueryStatement query, SqlTableValueFunction function, SqlCrossApply crossApply, SqlPivot pivot)
			: this(catalog, schema, name, alias, join, nestedJoin, query, function, (SqlConditionNode)null) {
			_crossApply = crossApply;
			_pivot = pivot;
		}

		private SqlPivot _pivot;
		private SqlCrossApply _crossApply;

		public SqlPivot GetPivot() { return _pivot; }

		/// <summary>The parts of the table's name that are given: catalog, schema and name.</summary>
		public string[] GetParts() {
			global::System.Collections.Generic.List<string> parts = new global::System.Collections.Generic.List<string>();
			if(_catalog != null) parts.Add(_catalog);
			if(_schema != null) parts.Add(_schema);
			if(_name != null) parts.Add(_name);
			return parts.ToArray();
		}

		/// <summary>The CROSS APPLY that follows the table (the parser reads none).</summary>
		public SqlCrossApply GetCrossApply() {
			return _crossApply;
		}
		public void SetAlias(string alias) { _alias = alias; }

		/// <summary>
		/// The sub-query of a derived table (null for a named table).
		/// </summary>
		public SqlQueryStatement GetQuery() { return _query; }

		/// <summary>
		/// Whether this is a derived table (a sub-query in FROM).
		/// </summary>
		public bool IsNestedQueryTable() { return _query != null; }
		/// <summary>A table of the source, not a derived table or a table function.</summary>
		public bool IsSourceTable() { return _query == null && _function == null; }

		/// <summary>
		/// FROM function(arguments): the table is the result of a function.
		/// </summary>
		public SqlTable(SqlTableValueFunction function, string alias) {
			_function = function;
			_name = function.GetName();
			_schema = function.GetSchema();
			_alias = alias;
		}

		public bool IsFunctionValueTable() { return _function != null; }
		public SqlTableValueFunction GetTableValueFunction() { return _function; }

		/// <summary>
		/// catalog.schema.name (the parts it has), unquoted.
		/// </summary>
		public string GetFullName() {
			return Join(_catalog, _schema, _name, null);
		}

		/// <summary>
		/// The full name with each part in <paramref name="quote"/> (a quote inside doubled).
		/// </summary>
		public string GetFullName(char quote) {
			return Join(_catalog, _schema, _name, quote.ToString());
		}

		/// <summary>The full name with each part between <paramref name="open"/> and <paramref name="close"/>.</summary>
		public string GetFullName(char open, char close) {
			string rc = "";
			foreach(string part in new string[] { _catalog, _schema, _name }) {
				if(!string.IsNullOrEmpty(part)) {
					string p = open + part.Replace(close.ToString(), close.ToString() + close) + close;
					rc = rc.Length == 0 ? p : rc + "." + p;
				}
			}
			return rc;
		}

		private static string Join(string catalog, string schema, string name, string quote) {
			string rc = "";
			foreach(string part in new string[] { catalog, schema, name }) {
				if(string.IsNullOrEmpty(part)) {
					continue;
				}
				string p = quote == null ? part : quote + part.Replace(quote, quote + quote) + quote;
				rc = rc.Length == 0 ? p : rc + "." + p;
			}
			return rc;
		}

		public static Builder CreateBuilder(string name) {
			return new Builder(null, null, name);
		}

		public static Builder CreateBuilder(string catalog, string schema, string name) {
			return new Builder(catalog, schema, name);
		}

		/// <summary>A builder that starts from a copy of the table.</summary>
		public static Builder CreateBuilder(SqlTable table) {
			return new Builder(table);
		}

		/// <summary>A builder that starts from a copy of the table, with the given metadata.</summary>
		public static Builder CreateBuilder(SqlTable table, SqlTableMeta meta) {
			return new Builder(table).SetMetaData(meta);
		}

		/// <summary>What a provider marked on the table (SqlTableMeta); null if nothing.</summary>
		public SqlTableMeta GetMetaData() {
			return _meta;
		}

		/// <summary>
		/// Makes a table step by step: CreateBuilder(...).SetAlias(...).Build().
		/// </summary>
		public sealed class Builder {
			private readonly SqlTable _table;

			internal Builder(string catalog, string schema, string name) {
				_table = new SqlTable(catalog, schema, name);
			}

			internal Builder(SqlTable table) {
				_table = (SqlTable)table.Clone();
			}

			public Builder SetJoin(SqlJoin join) {
				_table._next = join == null ? null : join.GetTable();
				return this;
			}

			public Builder SetNestedJoin(SqlTable nestedJoin) {
				_table._nestedJoin = nestedJoin;
				return this;
			}

			public Builder SetTableValueFunction(SqlTableValueFunction function) {
				_table._function = function;
				return this;
			}

			public Builder SetCrossApply(SqlCrossApply crossApply) {
				_table._crossApply = crossApply;
				return this;
			}

			public Builder SetPivot(SqlPivot pivot) {
				_table._pivot = pivot;
				return this;
			}

			public Builder SetMetaData(SqlTableMeta meta) {
				_table._meta = meta;
				return this;
			}

			public Builder SetAlias(string alias) {
				_table._alias = alias;
				return this;
			}

			public Builder SetQuery(SqlQueryStatement query) {
				_table._query = query;
				return this;
			}

			public SqlTable Build() {
				return (SqlTable)_table.Clone();
			}
		}

		/// <summary>
		/// The join to the next table of the FROM list (null for the last one).
		/// </summary>
		public SqlJoin GetJoin() {
			return _next == null ? null : new SqlJoin(_next._joinType, _next, _next._joinCriteria);
		}

		/// <summary>
		/// A parenthesized group of joined tables standing as one table; null (the parser reads joins as one list).
		/// </summary>
		public SqlTable GetNestedJoin() {
			return _nestedJoin;
		}

		/// <summary>Whether the table is a parenthesized group of joined tables (GetNestedJoin).</summary>
		public bool IsNestedJoinTable() {
			return _nestedJoin != null;
		}

		/// <summary>Whether a table follows this one in the FROM list (GetJoin).</summary>
		public bool HasJoin() {
			return _next != null;
		}

		/// <summary>The name the statement knows the table by: its alias, else its name.</summary>
		public string GetValidName() {
			return _alias ?? _name;
		}

		/// <summary>
		/// A table with all its parts: names, the join to the table after it (the joined table keeps its join's kind and
		/// condition), the group of joined tables it stands for, its sub-query or table function, and the ON criteria it
		/// is joined by.
		/// </summary>
		public SqlTable(string catalog, string schema, string name, string alias, SqlJoin join, SqlTable nestedJoin, SqlQueryStatement query, SqlTableValueFunction function, SqlConditionNode joinCriteria)
			: this(catalog, schema, name, alias) {
			_next = join == null ? null : join.GetTable();
			_nestedJoin = nestedJoin;
			_query = query;
			_function = function;
			_joinCriteria = joinCriteria;
		}

		/// <summary>
		/// Links each table of a FROM list to the one after it (GetJoin).
		/// </summary>
		internal static void Link(SqlCollection<SqlTable> tables) {
			for(int i = 0; i < tables.Size(); i++) {
				tables.Get(i)._next = i + 1 < tables.Size() ? tables.Get(i + 1) : null;
			}
		}

		public JoinType GetJoinType() { return _joinType; }
		public SqlConditionNode GetJoinCriteria() { return _joinCriteria; }

		public void SetJoin(JoinType joinType, SqlConditionNode criteria) {
			_joinType = joinType;
			_joinCriteria = criteria;
		}

		public object Clone() {
			SqlTable c = (SqlTable)MemberwiseClone();
			c._query = _query == null ? null : (SqlQueryStatement)_query.Clone();
			c._function = _function == null ? null : _function.Clone();
			c._joinCriteria = _joinCriteria == null ? null : (SqlConditionNode)_joinCriteria.Clone();
			return c;
		}
	
		public bool HasCrossApply() {
			return GetCrossApply() != null;
		}

		/// <summary>The table itself, which a reference resolves to (058).</summary>
		public SqlTable Resolve() {
			return this;
		}
	}
}
