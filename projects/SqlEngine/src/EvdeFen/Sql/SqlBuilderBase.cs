/*
 * Turns a parsed statement tree back into SQL text. RenderStatement picks a renderer by the
 * statement's runtime type, and every nested statement, condition or expression goes back through
 * the public virtual Render methods. Formatting comes from the owning SqlBuilder and is read on
 * every access: Options supplies LIMIT/TOP/OFFSET, the parameter pattern and identifier quoting,
 * while DialectProcessor supplies string escaping, identifier encoding and column definitions. The
 * owner is the only state, so changing the builder's options takes effect on the next render
 * without rebuilding the core.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace EvdeFen.Sql {
	/// <summary>
	/// The builder core: writes each kind of node as SQL text, reading the dialect and options of its SqlBuilder.
	/// Nested nodes go back through RenderExpression/RenderCondition, so a subclass that writes some nodes its own
	/// way (RenderFormulaColumn, RenderOperationExpression, ...) is used for them wherever they stand.
	/// </summary>
	public class SqlBuilderBase {
		/// <summary>
		/// A letter or underscore first, then letters, digits, _, $ or #; for example "order_2"
		/// matches, while "2nd" and "my col" do not and so count as needing quotes.
		/// </summary>
		private static readonly Regex PlainName = new Regex("^[A-Za-z_][A-Za-z0-9_$#]*$");
		private SqlBuilder _owner;

		public SqlBuilderBase(SqlBuilder owner) {
			_owner = owner;
		}

		/// <summary>
		/// Rebinds which builder's options and dialect are read; SqlBuilder.SetBuilderCore calls it
		/// when a custom core is installed.
		/// </summary>
		internal void SetOwner(SqlBuilder owner) {
			_owner = owner;
		}

		protected RebuildOptions Options {
			get { return _owner.GetBuildOptions(); }
		}

		protected Dialect DialectProcessor {
			get { return _owner.GetDialectProcessor(); }
		}

		public virtual string RenderStatement(SqlStatement s) {
			// A null statement writes an empty string rather than throwing.
			if(s == null) {
				return "";
			}
			// For INSERT/UPSERT, UPDATE and DELETE, trailing text goes before RETURNING, e.g.
			// UPDATE t SET a = 1 RETURNING id; each RETURNING item is written as a select column,
			// so aliases appear.
			if((s is SqlXsertStatement || s is SqlUpdateStatement || s is SqlDeleteStatement)
				&& (s.GetTrailingText() != null || s.GetReturning().Size() > 0)) {
				StringBuilder sb = new StringBuilder(RenderStatementBody(s));
				if(s.GetTrailingText() != null) {
					sb.Append(' ').Append(s.GetTrailingText());
				}
				for(int i = 0; i < s.GetReturning().Size(); i++) {
					sb.Append(i == 0 ? " RETURNING " : ", ").Append(RenderSelectColumn(s.GetReturning().Get(i)));
				}
				return sb.ToString();
			}
			// Queries get trailing text but never RETURNING.
			if(s is SqlQueryStatement && s.GetTrailingText() != null) {
				return RenderStatementBody(s) + " " + s.GetTrailingText();
			}
			return RenderStatementBody(s);
		}

		private string RenderStatementBody(SqlStatement s) {
			// A query with CTEs gets the WITH prefix, e.g. WITH x (a, b) AS (SELECT ...), y AS
			// (...) SELECT ...; each CTE body goes through RenderStatement, so its own trailing
			// text is kept.
			if(s is SqlQueryStatement && ((SqlQueryStatement)s).GetWithClause().Size() > 0) {
				SqlQueryStatement q = (SqlQueryStatement)s;
				StringBuilder sb = new StringBuilder(q.IsRecursiveWith() ? "WITH RECURSIVE " : "WITH ");
				for(int i = 0; i < q.GetWithClause().Size(); i++) {
					SqlCommonTableExpression cte = q.GetWithClause().Get(i);
					sb.Append(i == 0 ? "" : ", ").Append(QuoteIdentifier(cte.GetName(), "table"));
					for(int j = 0; j < cte.GetColumnNames().Size(); j++) {
						sb.Append(j == 0 ? " (" : ", ").Append(QuoteIdentifier(cte.GetColumnNames().Get(j), "column"));
					}
					sb.Append(cte.GetColumnNames().Size() > 0 ? ")" : "").Append(" AS (").Append(RenderStatement(cte.GetQuery())).Append(')');
				}
				sb.Append(' ');
				sb.Append(s is SqlSelectStatement ? RenderSelect((SqlSelectStatement)s) : RenderUnion((SqlSelectUnionStatement)s));
				return sb.ToString();
			}
			if(s is SqlSelectStatement) {
				return RenderSelect((SqlSelectStatement)s);
			}
			if(s is SqlSelectUnionStatement) {
				return RenderUnion((SqlSelectUnionStatement)s);
			}
			if(s is SqlXsertStatement) {
				return RenderInsert((SqlXsertStatement)s);
			}
			if(s is SqlUpdateStatement) {
				return RenderUpdate((SqlUpdateStatement)s);
			}
			if(s is SqlDeleteStatement) {
				return RenderDelete((SqlDeleteStatement)s);
			}
			if(s is SqlExecStatement) {
				return RenderExec((SqlExecStatement)s);
			}
			if(s is SqlCallSPStatement) {
				return RenderCall((SqlCallSPStatement)s);
			}
			if(s is SqlCopyFromStatement) {
				return RenderCopyFrom((SqlCopyFromStatement)s);
			}
			if(s is SqlCreateTableStatement) {
				return RenderCreateTable((SqlCreateTableStatement)s);
			}
			if(s is SqlDropStatement) {
				// DROP is written inline, and always as DROP TABLE, with an optional IF EXISTS.
				return "DROP TABLE " + (((SqlDropStatement)s).GetDropIfExist() ? "IF EXISTS " : "") + RenderTable(s.GetTable());
			}
			// Any statement type not listed above falls back to its own ToString.
			return s.ToString();
		}

		public virtual string RenderSelect(SqlSelectStatement s) {
			StringBuilder sb = new StringBuilder("SELECT ");
			if(s.IsDistinct()) {
				sb.Append("DISTINCT ");
			}
			// TOP is written only when TOP is on, LIMIT is off and there is a limit; if both flags
			// are on, LIMIT wins. With limit 10 and TOP mode this gives SELECT TOP 10 a FROM t.
			bool top = Options.IsUseTop() && !Options.IsUseLimit() && s.GetLimitExpr() != null;
			if(top) {
				sb.Append("TOP ").Append(RenderExpression(s.GetLimitExpr())).Append(' ');
			}
			for(int i = 0; i < s.GetColumns().Size(); i++) {
				sb.Append(i == 0 ? "" : ", ").Append(RenderSelectColumn(s.GetColumns().Get(i)));
			}
			// FROM is left out when there are no tables, so SELECT 1 comes out as written.
			if(s.GetTables().Size() > 0) {
				sb.Append(" FROM ").Append(RenderTables(s.GetTables()));
			}
			if(s.GetCriteria() != null) {
				sb.Append(" WHERE ").Append(RenderCondition(s.GetCriteria()));
			}
			if(s.GetGroupBy().Size() > 0) {
				sb.Append(" GROUP BY ");
				for(int i = 0; i < s.GetGroupBy().Size(); i++) {
					sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(s.GetGroupBy().Get(i)));
				}
			}
			if(s.GetHavingClause() != null) {
				sb.Append(" HAVING ").Append(RenderCondition(s.GetHavingClause()));
			}
			AppendOrderAndLimit(sb, s);
			return sb.ToString();
		}

		public virtual string RenderUnion(SqlSelectUnionStatement s) {
			string op;
			// Any union type other than the three named gives a plain UNION.
			switch(s.GetUnionType()) {
				case UnionType.UNION_ALL: op = " UNION ALL "; break;
				case UnionType.EXCEPT: op = " EXCEPT "; break;
				case UnionType.INTERSECT: op = " INTERSECT "; break;
				default: op = " UNION "; break;
			}
			StringBuilder sb = new StringBuilder();
			// Each side goes through RenderStatement, and the union's own ORDER BY/LIMIT follows
			// the right side.
			sb.Append(RenderStatement(s.GetLeft())).Append(op).Append(RenderStatement(s.GetRight()));
			AppendOrderAndLimit(sb, s);
			return sb.ToString();
		}

		private void AppendOrderAndLimit(StringBuilder sb, SqlQueryStatement s) {
			if(s.GetOrderBy().Size() > 0) {
				sb.Append(" ORDER BY ");
				for(int i = 0; i < s.GetOrderBy().Size(); i++) {
					SqlOrderSpec o = s.GetOrderBy().Get(i);
					sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(o.GetExpr()));
					// Only descending order is marked; ascending writes nothing after the
					// expression.
					if(o.GetOrder() == SortOrder.Desc) {
						sb.Append(" DESC");
					}
				}
			}
			// LIMIT and OFFSET are each gated by their own flag. A limit is not written here
			// unless LIMIT mode is on, so in TOP mode only the SELECT prefix shows it. An offset
			// with UseOffset off is not written at all.
			if(s.GetLimitExpr() != null && Options.IsUseLimit()) {
				sb.Append(" LIMIT ").Append(RenderExpression(s.GetLimitExpr()));
			}
			if(s.GetOffsetExpr() != null && Options.IsUseOffset()) {
				sb.Append(" OFFSET ").Append(RenderExpression(s.GetOffsetExpr()));
			}
		}

		public virtual string RenderInsert(SqlXsertStatement s) {
			// UPSERT INTO is used only for the SqlUpsertStatement subtype.
			StringBuilder sb = new StringBuilder(s is SqlUpsertStatement ? "UPSERT INTO " : "INSERT INTO ");
			sb.Append(RenderTable(s.GetTable()));
			if(s.GetColumns().Size() > 0) {
				sb.Append(" (");
				for(int i = 0; i < s.GetColumns().Size(); i++) {
					// Insert columns are written by bare quoted name, without any table qualifier.
					sb.Append(i == 0 ? "" : ", ").Append(QuoteIdentifier(s.GetColumns().Get(i).GetColumnName(), "column"));
				}
				sb.Append(')');
			}
			// A source query replaces VALUES entirely: INSERT INTO t (a) SELECT ...
			if(s.GetQuery() != null) {
				return sb.Append(' ').Append(RenderStatement(s.GetQuery())).ToString();
			}
			sb.Append(" VALUES ");
			// Explicit value rows are written as VALUES (1, 'a'), (2, 'b'); without them, one row
			// is built from each column's value expression, and a null value expression becomes
			// NULL.
			if(s.GetValues().Size() > 0) {
				for(int r = 0; r < s.GetValues().Size(); r++) {
					SqlExpression[] row = s.GetValues().Get(r);
					sb.Append(r == 0 ? "(" : ", (");
					for(int i = 0; i < row.Length; i++) {
						sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(row[i]));
					}
					sb.Append(')');
				}
			} else {
				sb.Append('(');
				for(int i = 0; i < s.GetColumns().Size(); i++) {
					sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(s.GetColumns().Get(i).GetValueExpr()));
				}
				sb.Append(')');
			}
			return sb.ToString();
		}

		public virtual string RenderUpdate(SqlUpdateStatement s) {
			StringBuilder sb = new StringBuilder("UPDATE ");
			sb.Append(RenderTable(s.GetTable())).Append(" SET ");
			for(int i = 0; i < s.GetColumns().Size(); i++) {
				SqlColumn c = s.GetColumns().Get(i);
				// SET targets use RenderColumnReference, so a column with a table name is written
				// qualified.
				sb.Append(i == 0 ? "" : ", ").Append(RenderColumnReference(c)).Append(" = ").Append(RenderExpression(c.GetValueExpr()));
			}
			if(s.GetCriteria() != null) {
				sb.Append(" WHERE ").Append(RenderCondition(s.GetCriteria()));
			}
			return sb.ToString();
		}

		public virtual string RenderDelete(SqlDeleteStatement s) {
			StringBuilder sb = new StringBuilder("DELETE FROM ");
			sb.Append(RenderTable(s.GetTable()));
			if(s.GetCriteria() != null) {
				sb.Append(" WHERE ").Append(RenderCondition(s.GetCriteria()));
			}
			return sb.ToString();
		}

		public virtual string RenderExec(SqlExecStatement s) {
			StringBuilder sb = new StringBuilder("EXEC ");
			sb.Append(RenderTable(s.GetTable()));
			for(int i = 0; i < s.GetColumns().Size(); i++) {
				SqlColumn c = s.GetColumns().Get(i);
				sb.Append(i == 0 ? " " : ", ");
				// Named arguments come out as name = value, with the name written exactly as
				// stored and unquoted; empty names give positional arguments, e.g. EXEC p @a = 1,
				// 2.
				if(!string.IsNullOrEmpty(c.GetColumnName())) {
					sb.Append(c.GetColumnName()).Append(" = ");
				}
				sb.Append(RenderExpression(c.GetValueExpr()));
			}
			return sb.ToString();
		}

		public virtual string RenderCall(SqlCallSPStatement s) {
			StringBuilder sb = new StringBuilder("CALL ");
			// Parentheses are always written, so a call with no parameters becomes CALL p().
			sb.Append(RenderTable(s.GetTable())).Append('(');
			for(int i = 0; i < s.GetParameters().Size(); i++) {
				sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(s.GetParameters().Get(i)));
			}
			return sb.Append(')').ToString();
		}

		public virtual string RenderCopyFrom(SqlCopyFromStatement s) {
			StringBuilder sb = new StringBuilder("COPY ");
			sb.Append(RenderTable(s.GetTable()));
			if(s.GetColumns().Size() > 0) {
				sb.Append(" (");
				for(int i = 0; i < s.GetColumns().Size(); i++) {
					sb.Append(i == 0 ? "" : ", ").Append(QuoteIdentifier(s.GetColumns().Get(i).GetColumnName(), "column"));
				}
				sb.Append(')');
			}
			sb.Append(" FROM STDIN");
			// The options text is appended exactly as stored, after FROM STDIN.
			if(!string.IsNullOrEmpty(s.GetOptions())) {
				sb.Append(' ').Append(s.GetOptions());
			}
			return sb.ToString();
		}

		/// <summary>
		/// CREATE TABLE: each column definition as the dialect writes it (its name quoted here), then the table
		/// constraints as written.
		/// </summary>
		public virtual string RenderCreateTable(SqlCreateTableStatement s) {
			StringBuilder sb = new StringBuilder("CREATE TABLE ");
			if(s.GetCreateIfNotExists()) {
				sb.Append("IF NOT EXISTS ");
			}
			sb.Append(RenderTable(s.GetTable())).Append(" (");
			int n = 0;
			foreach(SqlColumnDefinition d in s.GetColumnDefinitions()) {
				// Works on a clone so that quoting the name for output leaves the statement's own
				// definition unchanged.
				SqlColumnDefinition copy = (SqlColumnDefinition)d.Clone();
				copy.SetColumnName(QuoteIdentifier(d.GetColumnName(), "column"));
				sb.Append(n++ == 0 ? "" : ", ").Append(DialectProcessor.BuildColumnDefinition(copy));
			}
			// n is shared with the column loop, so the first constraint gets a comma only when
			// columns came before it; constraints are appended as raw text.
			foreach(string c in s.GetTableConstraints()) {
				sb.Append(n++ == 0 ? "" : ", ").Append(c);
			}
			return sb.Append(')').ToString();
		}

		/// <summary>
		/// The FROM list: the first table, then each one with its join (a comma, or JOIN ... ON ...).
		/// </summary>
		public virtual string RenderTables(SqlCollection<SqlTable> tables) {
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < tables.Size(); i++) {
				SqlTable t = tables.Get(i);
				// The first table never gets a join keyword or an ON clause, even if it carries
				// join criteria.
				if(i > 0) {
					switch(t.GetJoinType()) {
						case JoinType.INNER: sb.Append(" INNER JOIN "); break;
						case JoinType.LEFT: sb.Append(" LEFT OUTER JOIN "); break;
						case JoinType.RIGHT: sb.Append(" RIGHT OUTER JOIN "); break;
						case JoinType.FULL: sb.Append(" FULL OUTER JOIN "); break;
						case JoinType.CROSS: sb.Append(" CROSS JOIN "); break;
						case JoinType.NATURAL: sb.Append(" NATURAL JOIN "); break;
						// Join types not listed fall back to a comma join.
						default: sb.Append(", "); break;
					}
				}
				sb.Append(RenderTable(t));
				// ON is written only when later tables have criteria, so CROSS and NATURAL joins
				// normally have none.
				if(i > 0 && t.GetJoinCriteria() != null) {
					sb.Append(" ON ").Append(RenderCondition(t.GetJoinCriteria()));
				}
			}
			return sb.ToString();
		}

		public virtual string RenderTable(SqlTable t) {
			string text;
			// Three forms: a derived table in parentheses, a table-valued function
			// schema.func(args), or [catalog.][schema.]name. A catalog is added only to the last
			// form.
			if(t.GetQuery() != null) {
				text = "(" + RenderStatement(t.GetQuery()) + ")";
			} else if(t.IsFunctionValueTable()) {
				StringBuilder sb = new StringBuilder(QuoteIdentifier(t.GetName(), "function"));
				if(!string.IsNullOrEmpty(t.GetSchema())) {
					sb.Insert(0, QuoteIdentifier(t.GetSchema(), "schema") + ".");
				}
				SqlCollection<SqlExpression> args = t.GetTableValueFunction().GetValues();
				sb.Append('(');
				for(int i = 0; i < args.Size(); i++) {
					sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(args.Get(i)));
				}
				text = sb.Append(')').ToString();
			} else {
				text = QuoteIdentifier(t.GetName(), "table");
				if(!string.IsNullOrEmpty(t.GetSchema())) {
					text = QuoteIdentifier(t.GetSchema(), "schema") + "." + text;
				}
				// Each part is quoted on its own, e.g. catalog c, schema s, name t gives c.s.t
				// with each part following the quoting rules.
				if(!string.IsNullOrEmpty(t.GetCatalog())) {
					text = QuoteIdentifier(t.GetCatalog(), "catalog") + "." + text;
				}
			}
			// Any of the three forms can take an alias, written as AS plus the quoted alias.
			if(!string.IsNullOrEmpty(t.GetAlias())) {
				text += " AS " + QuoteIdentifier(t.GetAlias(), "alias");
			}
			return text;
		}

		/// <summary>
		/// A select-list item: the column or expression, then AS alias when it has one.
		/// </summary>
		public virtual string RenderSelectColumn(SqlColumn c) {
			// The alias is added here, not in RenderExpression, so the same column used in WHERE
			// or ORDER BY is written without it.
			string text = RenderExpression(c);
			string alias = c.GetAlias();
			if(!string.IsNullOrEmpty(alias)) {
				text += " AS " + QuoteIdentifier(alias, "alias");
			}
			return text;
		}

		public virtual string RenderExpression(SqlExpression e) {
			// A null expression becomes the SQL literal NULL.
			if(e == null) {
				return "NULL";
			}
			// The order matters: formula, operation and wildcard columns are handled by their own
			// branches before the general SqlColumn branches can take them.
			if(e is SqlFormulaColumn) {
				return RenderFormulaColumn((SqlFormulaColumn)e);
			}
			if(e is SqlOperationColumn) {
				return RenderOperationColumn((SqlOperationColumn)e);
			}
			if(e is SqlWildcardColumn) {
				// The qualifier is quoted part by part, giving t.* or s.t.*; with no table it is a
				// bare *.
				string table = e is SqlColumn ? ((SqlColumn)e).GetTableName() : null;
				return string.IsNullOrEmpty(table) ? "*" : QuoteQualifier(table) + ".*";
			}
			// A column that wraps another expression writes that expression; only a column that is
			// its own expression is written as a column reference.
			if(e is SqlColumn && ((SqlColumn)e).GetExpr() != e) {
				return RenderExpression(((SqlColumn)e).GetExpr());
			}
			if(e is SqlColumn) {
				return RenderColumnReference((SqlColumn)e);
			}
			if(e is SqlOperationExpression) {
				return RenderOperationExpression((SqlOperationExpression)e);
			}
			if(e is SqlValueExpression) {
				return RenderValueExpression((SqlValueExpression)e);
			}
			if(e is SqlSubQueryExpression) {
				return "(" + RenderStatement(((SqlSubQueryExpression)e).GetQuery()) + ")";
			}
			if(e is SqlCaseExpression) {
				SqlCaseExpression c = (SqlCaseExpression)e;
				StringBuilder sb = new StringBuilder("CASE");
				if(c.GetOperand() != null) {
					sb.Append(' ').Append(RenderExpression(c.GetOperand()));
				}
				for(int i = 0; i < c.GetResults().Size(); i++) {
					// A simple CASE (with an operand) writes WHEN values, while a searched CASE
					// writes WHEN conditions. Both are read by the results' index, e.g. CASE x
					// WHEN 1 THEN 'a' ELSE 'b' END.
					sb.Append(" WHEN ").Append(c.GetOperand() != null ? RenderExpression(c.GetWhenValues().Get(i)) : RenderCondition(c.GetWhenConditions().Get(i)));
					sb.Append(" THEN ").Append(RenderExpression(c.GetResults().Get(i)));
				}
				if(c.GetElse() != null) {
					sb.Append(" ELSE ").Append(RenderExpression(c.GetElse()));
				}
				return sb.Append(" END").ToString();
			}
			if(e is SqlLiteralExpression) {
				// Literal text is written exactly as stored, with no quoting or escaping.
				return ((SqlLiteralExpression)e).GetLiteralValue();
			}
			if(e is SqlIntervalExpression) {
				SqlIntervalExpression iv = (SqlIntervalExpression)e;
				// A negative interval puts the minus before the value, e.g. value 3, field DAY
				// gives INTERVAL -3 DAY; the field names are written as stored.
				string text = "INTERVAL " + (iv.IsPositive() ? "" : "-") + RenderOperand(iv.GetIvValue()) + (iv.GetField() == null ? "" : " " + iv.GetField());
				return iv.GetToField() == null ? text : text + " TO " + iv.GetToField();
			}
			if(e is SqlExpressionList) {
				// An empty list gives ().
				StringBuilder sb = new StringBuilder("(");
				SqlCollection<SqlExpression> items = ((SqlExpressionList)e).GetExprList();
				for(int i = 0; i < items.Size(); i++) {
					sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(items.Get(i)));
				}
				return sb.Append(')').ToString();
			}
			return e.ToString();
		}

		/// <summary>
		/// [table.]column.
		/// </summary>
		public virtual string RenderColumnReference(SqlColumn c) {
			// A table name "s.t" with column "c" gives s.t.c, each part quoted as its role needs.
			string text = QuoteIdentifier(c.GetColumnName(), "column");
			return string.IsNullOrEmpty(c.GetTableName()) ? text : QuoteQualifier(c.GetTableName()) + "." + text;
		}

		/// <summary>
		/// A column's qualifier: table, schema.table or catalog.schema.table, each part quoted.
		/// </summary>
		protected string QuoteQualifier(string qualifier) {
			string[] parts = qualifier.Split('.');
			for(int i = 0; i < parts.Length; i++) {
				// Only the last dot-separated part is quoted as a table; every earlier part,
				// including a catalog, is quoted in the schema context.
				parts[i] = QuoteIdentifier(parts[i], i == parts.Length - 1 ? "table" : "schema");
			}
			return string.Join(".", parts);
		}

		/// <summary>
		/// NAME(arguments); CAST(x AS type) for CAST; COUNT(DISTINCT x).
		/// </summary>
		public virtual string RenderFormulaColumn(SqlFormulaColumn column) {
			SqlCollection<SqlExpression> args = column.GetParameters();
			string name = column.GetColumnName();
			// CAST needs at least two arguments, and the second must be a value whose string is
			// the type name; further arguments become the type's size. For example, arguments [x,
			// 'DECIMAL', 10, 2] give CAST(x AS DECIMAL(10,2)).
			if(string.Equals(name, "CAST", StringComparison.OrdinalIgnoreCase) && args.Size() >= 2 && args.Get(1) is SqlValueExpression) {
				StringBuilder cast = new StringBuilder("CAST(").Append(RenderExpression(args.Get(0))).Append(" AS ").Append(args.Get(1).Evaluate().GetValueAsString(""));
				for(int i = 2; i < args.Size(); i++) {
					cast.Append(i == 2 ? "(" : ",").Append(args.Get(i).Evaluate().GetValueAsString(""));
				}
				return cast.Append(args.Size() > 2 ? "))" : ")").ToString();
			}
			// EXTRACT with exactly two arguments and a literal first one gives EXTRACT(YEAR FROM
			// d); the function name keeps the case it was stored with.
			if(string.Equals(name, "EXTRACT", StringComparison.OrdinalIgnoreCase) && args.Size() == 2 && args.Get(0) is SqlLiteralExpression) {
				return name + "(" + RenderExpression(args.Get(0)) + " FROM " + RenderExpression(args.Get(1)) + ")";
			}
			bool scalar = column.IsScalarFunction();
			// Scalar functions use the {fn ...} escape form and drop the first three characters of
			// the stored name, so such names must be at least three characters long.
			StringBuilder sb = new StringBuilder(scalar ? "{fn " + name.Substring(3) : name).Append('(');
			if(column.IsDistinct()) {
				sb.Append("DISTINCT ");
			}
			for(int i = 0; i < args.Size(); i++) {
				sb.Append(i == 0 ? "" : ", ").Append(RenderExpression(args.Get(i)));
			}
			sb.Append(')');
			SqlOverClause over = column.GetOverClause();
			// PARTITION BY comes before ORDER BY, with a space only when both are present, e.g.
			// SUM(x) OVER (PARTITION BY a ORDER BY b DESC); an empty clause gives OVER ().
			if(over != null) {
				sb.Append(" OVER (");
				for(int i = 0; i < over.GetPartitionBy().Size(); i++) {
					sb.Append(i == 0 ? "PARTITION BY " : ", ").Append(RenderExpression(over.GetPartitionBy().Get(i)));
				}
				for(int i = 0; i < over.GetOrderBy().Size(); i++) {
					SqlOrderSpec o = over.GetOrderBy().Get(i);
					sb.Append(i == 0 ? (over.GetPartitionBy().Size() > 0 ? " ORDER BY " : "ORDER BY ") : ", ").Append(RenderExpression(o.GetExpr()));
					if(o.GetOrder() == SortOrder.Desc) {
						sb.Append(" DESC");
					}
				}
				sb.Append(')');
			}
			return scalar ? sb.Append('}').ToString() : sb.ToString();
		}

		public virtual string RenderOperationColumn(SqlOperationColumn column) {
			// The column's expression must be a SqlOperationExpression, or this cast throws.
			return RenderOperationExpression((SqlOperationExpression)column.GetExpr());
		}

		/// <summary>
		/// left op right; a side that is itself an operation is parenthesized.
		/// </summary>
		public virtual string RenderOperationExpression(SqlOperationExpression expression) {
			string op = SqlOperationExpression.GetOperatorText(expression.GetOperator());
			string right = RenderOperand(expression.GetRight());
			// With no left side the operator is written straight before the operand, e.g. - and 5
			// give -5.
			if(expression.GetLeft() == null) {
				return op + right;
			}
			return RenderOperand(expression.GetLeft()) + " " + op + " " + right;
		}

		private string RenderOperand(SqlExpression e) {
			string text = RenderExpression(e);
			// Nested operations are always parenthesized, whatever their precedence, so both (a +
			// b) * c and a + (b * c) keep the tree's grouping.
			return e is SqlOperationExpression || e is SqlOperationColumn ? "(" + text + ")" : text;
		}

		/// <summary>
		/// A parameter by the options' pattern (or as its bound value when the options resolve them), or a literal.
		/// </summary>
		public virtual string RenderValueExpression(SqlValueExpression e) {
			if(e.IsParameter()) {
				// When values are resolved, a value the expression can evaluate itself wins.
				// Otherwise the builder's parameters are searched by the name without its prefix,
				// then by the full name; for example, ":id" finds "id" = 5 and is written as 5.
				if(Options.IsResolveParameterValues()) {
					if(e.IsEvaluatable()) {
						return RenderValue(e.GetValue());
					}
					QueryParameterCollection parameters = _owner.GetParameters();
					QueryParameter p = parameters == null ? null : parameters.Get(StripPrefix(e.GetParameterName()));
					if(p == null && parameters != null) {
						p = parameters.Get(e.GetParameterName());
					}
					if(p != null) {
						object v = p.GetOriginalValue();
						return RenderValue(SqlValue.Of(v));
					}
				}
				// Reached when resolution is off or nothing matched; the placeholder is written
				// instead.
				return RenderParameter(e.GetParameterName());
			}
			return RenderValue(e.GetValue());
		}

		public virtual string RenderParameter(string name) {
			// The default pattern is "@{0}"; a named parameter "@id" with pattern ":{0}" becomes
			// :id.
			string pattern = Options.GetParaNamePattern() ?? "@{0}";
			// A positional "?" stays ? when the pattern has a {0} slot; otherwise the pattern
			// itself is written as-is.
			if(name == "?") {
				return pattern.Contains("{0}") ? "?" : pattern;
			}
			return pattern.Replace("{0}", StripPrefix(name));
		}

		private static string StripPrefix(string name) {
			// Strips one leading @, : or $, and only when the name is longer than one character,
			// so "@" stays "@".
			return name.Length > 1 && (name[0] == '@' || name[0] == ':' || name[0] == '$') ? name.Substring(1) : name;
		}

		public virtual string RenderValue(SqlValue v) {
			object value = v.GetOriginalValue();
			// The declared value type is checked first; only types not named in the switch reach
			// the runtime-type checks below.
			switch(v.GetValueType()) {
				case SqlValueType.NULL:
					return "NULL";
				case SqlValueType.NUMBER:
					// Non-string numbers use the invariant culture, so 1.5 never comes out as 1,5.
					return value is string ? (string)value : Convert.ToString(value, CultureInfo.InvariantCulture);
				case SqlValueType.BOOLEAN:
					return v.GetValueAsBool(false) ? "TRUE" : "FALSE";
				case SqlValueType.STRING:
				case SqlValueType.DATETIME:
					return QuoteString(v.GetValueAsString(""));
				case SqlValueType.BINARY:
					// Bytes become hex, e.g. bytes 0x01 and 0xAB give X'01AB'.
					return value is byte[] ? "X'" + BitConverter.ToString((byte[])value).Replace("-", "") + "'" : QuoteString(v.GetValueAsString(""));
			}
			if(value == null || value is DBNull) {
				return "NULL";
			}
			if(value is bool) {
				return (bool)value ? "TRUE" : "FALSE";
			}
			// Here a string is written without quotes, unlike a value declared as STRING.
			if(value is string) {
				return (string)value;
			}
			if(value is DateTime || value is char || value is Guid) {
				return QuoteString(v.GetValueAsString(""));
			}
			if(value is byte[]) {
				return "X'" + BitConverter.ToString((byte[])value).Replace("-", "") + "'";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		protected string QuoteString(string text) {
			// The dialect escapes the contents first; the single quotes are then added around the
			// result.
			return "'" + DialectProcessor.EscapeString(text) + "'";
		}

		public virtual string RenderCondition(SqlConditionNode node) {
			if(node is SqlCondition) {
				SqlCondition c = (SqlCondition)node;
				// Any logical operator other than Or is written as AND.
				string op = c.GetLogicOp() == SqlLogicalOperator.Or ? " OR " : " AND ";
				return RenderConditionOperand(c.GetLeft(), c.GetLogicOp()) + op + RenderConditionOperand(c.GetRight(), c.GetLogicOp());
			}
			if(node is SqlConditionNot) {
				return "NOT (" + RenderCondition(((SqlConditionNot)node).GetCondition()) + ")";
			}
			if(node is SqlConditionExists) {
				return "EXISTS (" + RenderStatement(((SqlConditionExists)node).GetSubQuery()) + ")";
			}
			if(node is SqlConditionInSelect) {
				SqlConditionInSelect c = (SqlConditionInSelect)node;
				string op = SqlCriteria.GetOperatorAsString(c.GetOperator());
				// IN and NOT IN take no quantifier; every other comparison gets ALL or ANY, e.g. x
				// > ALL (SELECT ...).
				if(c.GetOperator() != ComparisonType.IN && c.GetOperator() != ComparisonType.NOT_IN) {
					op += c.IsAll() ? " ALL" : " ANY";
				}
				return RenderExpression(c.GetLeft()) + " " + op + " (" + RenderStatement(c.GetRightQuery()) + ")";
			}
			// Any node not matched above must be a SqlCriteria, or this cast throws.
			return RenderCriteria((SqlCriteria)node);
		}

		private string RenderConditionOperand(SqlConditionNode node, SqlLogicalOperator parentOp) {
			string text = RenderCondition(node);
			// A child is parenthesized only when its operator differs from the parent's, so a AND
			// b AND c stays flat while a OR (b AND c) keeps its grouping.
			return node is SqlCondition && ((SqlCondition)node).GetLogicOp() != parentOp ? "(" + text + ")" : text;
		}

		public virtual string RenderCriteria(SqlCriteria c) {
			string left = c.GetLeft() == null ? null : RenderExpression(c.GetLeft());
			// A missing right side is written as NULL, while a missing left side gives the
			// operator-first form.
			string right = c.GetRight() == null ? "NULL" : RenderExpression(c.GetRight());
			string op;
			switch(c.GetOperator()) {
				// TRUE writes the left side alone, and FALSE writes NOT before it.
				case ComparisonType.TRUE: return left;
				case ComparisonType.FALSE: return "NOT " + left;
				case ComparisonType.CUSTOM:
				case ComparisonType.CONTAINS:
				case ComparisonType.NONE:
					// These operators use the custom operator text, or the enum member's name if
					// none was set.
					op = c.GetCustomOp() ?? c.GetOperator().ToString();
					break;
				default: op = SqlCriteria.GetOperatorAsString(c.GetOperator()); break;
			}
			string text = left == null ? op + " " + right : left + " " + op + " " + right;
			// An escape clause follows the comparison, e.g. a LIKE 'x!%' ESCAPE '!'.
			if(c.GetEscape() != null) {
				text += " ESCAPE " + RenderExpression(c.GetEscape());
			}
			return text;
		}

		/// <summary>
		/// The name in the options' quoting pattern (the dialect encodes it first); with quote-only-when-needed, a
		/// plain name that is no keyword stays bare, and a pattern without quotes borrows the dialect's quote.
		/// </summary>
		public virtual string QuoteIdentifier(string name, string context) {
			// A null name becomes an empty string.
			if(name == null) {
				return "";
			}
			// Quoting counts as needed when the name fails PlainName or is a reserved word.
			bool needed = !PlainName.IsMatch(name) || SqlParser.IsReservedWord(name);
			// When quoting only as needed, a plain name is returned bare and unencoded; a name
			// that needs quoting goes on to the pattern below.
			if(Options.IsQuoteOnlyWhenNeeded() && !needed) {
				return name;
			}
			// Without quote-only-when-needed, a real pattern quotes every name, e.g. pattern `{0}`
			// turns id into `id`.
			string pattern = Options.GetIdentifierQuotePattern() ?? "{0}";
			if(pattern == "{0}") {
				if(!needed) {
					return name;
				}
				// With no quoting pattern, a name that needs quotes borrows the dialect's escape
				// character: '[' gives [name], and any other character wraps the name on both
				// sides.
				char q = DialectProcessor.GetEscapeChar();
				pattern = q == '[' ? "[{0}]" : q + "{0}" + q;
			}
			// The dialect encodes the name for its context (table, column, alias and so on) before
			// it is placed into the pattern.
			return pattern.Replace("{0}", DialectProcessor.EncodeIdentifier(name, context, name));
		}
	}
}
