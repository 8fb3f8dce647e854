namespace ft220W;

using EvdeFen.Sql;
using System;
using System.Data;

/// <summary>
/// Provides data access that adds restriction conditions to queries.
/// </summary>
internal partial class RestrictionDataAccess : ProxyIDataAccess 
{
    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 

    protected internal oXN Q; // IDataConnection

	/// <summary>
	/// Keyed by lower-cased column name or "alias.column", as built by W; rebuilt for each
	/// collected statement so conditions from one statement never leak into another.
	/// </summary>
	protected internal dQB<string, ColumnValue> N = new dQB<string, ColumnValue>(); //Restriction condition

	/// <summary>
	/// Per lower-cased table name, the most filter columns SelectFilterColumns may add; a table
	/// absent from this map gets a limit of 1.
	/// </summary>
	protected internal dQB<string, int> cog = new dQB<string, int>(); //count

    /// <summary>
    /// When true, j only descends through AND conditions, so criteria under an OR are not taken as
    /// restriction conditions.
    /// </summary>
    public bool o = false;

    // --------------------------------------------------- 
    //  Public Constructors
    // --------------------------------------------------- 

    /// <summary>
    /// Initializes a new instance of the RestrictionDataAccess class.
    /// </summary>
    public RestrictionDataAccess(IDataConnection conn, IDataAccess dataAccess) 
        : base(conn, dataAccess)
    {
        // The connection must be an oXN; any other IDataConnection fails this cast when the
        // instance is built.
        this.Q = (oXN)conn;
    }

    // --------------------------------------------------- 
    //  Public IDataAccess Methods
    // --------------------------------------------------- 

    /// <summary>
    /// Transform the SQL and issue the query.
    /// </summary>
    public override IResultSet ExecuteQuery(IDataStatement query, QueryParameterCollection parameters, int timeout) 
    {
        SQLQuery actualQuery = query.GetQuery();
		// Queries that oYo.kY accepts are passed on unchanged; only the rest get filter conditions
		// added.
		if(oYo.kY(Q, query))
        {
			return base.ExecuteQuery(query, parameters, timeout);
        }
        // Rewrites the parsed query in place, so the base call below runs the modified SQL.
        E(actualQuery);

        return base.ExecuteQuery(query, parameters, timeout);
    }

    /// <summary>
    /// Handles the necessary query modification and tables' iterator.
    /// </summary>
    public virtual void E(SQLQuery query)
    {
        // Only SELECT statements are rewritten; every other statement type runs as written.
        if (query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.SELECT) {
			RestrictionDataAccess.QueryStatementCollector collector = new RestrictionDataAccess.QueryStatementCollector(query.GetQuery());

			// Every query statement is collected, subqueries included, so each one gets its own
			// filters for its own tables.
			using(dQl<SqlQueryStatement> statements = collector.Collect().t())
            {
				while (statements.MoveNext()) {
				    SqlQueryStatement sqlQueryStatement = statements.get_Current();
					// Reset per statement so i only sees conditions from the statement now being
					// modified.
					N = new dQB<string, ColumnValue>();
					if (sqlQueryStatement.GetTable() != null) {
					    /* Get condition from the criteria */
					    if (!sqlQueryStatement.GetTable().IsNestedQueryTable()) {
							// Nested query tables are skipped here; their inner statements are
							// collected and filtered on their own turn.
							A(sqlQueryStatement, sqlQueryStatement.GetTable().GetName(), sqlQueryStatement.GetTable().GetAlias());
					    }
					    /* Get condition from join */
					    foreach (SqlJoin join in sqlQueryStatement.GetJoins()) {
					        if (!join.GetTable().IsNestedQueryTable()) {
								A(sqlQueryStatement, join.GetTable().GetName(), join.GetTable().GetAlias());
					        }
					    }
					}
				}
			}
			// Both maps are cleared after the rewrite, so a limit set in cog holds for one query
			// only.
			N = new dQB<string, ColumnValue>();
			cog = new dQB<string, int>();
        }
    }

    /// <summary>
    /// Gets restriction condition from the criteria.
    /// </summary>
    public virtual void A(SqlQueryStatement sqlQueryStatement, string tbName, string aliasName)
    {
        if (sqlQueryStatement.GetCriteria() != null) 
        {
            // Records the EQUAL/IN conditions already in the WHERE clause, so columns the user
            // already filters are counted as matched.
            j(sqlQueryStatement.GetCriteria(), aliasName);
        }
        dQC<RestrictionDataAccess.FilterColumn> filterColumns = E(tbName, aliasName);
        if (filterColumns != null && filterColumns.cw() > 0)
        {
            // Keeps only as many unfiltered columns as the table's limit still allows.
            filterColumns = SelectFilterColumns(tbName, aliasName, filterColumns);

            int namesCount = 0;
            dQC<RestrictionDataAccess.FilterColumn> eCompareSources = new dQC<RestrictionDataAccess.FilterColumn>();
			dQl<RestrictionDataAccess.FilterColumn> iterator = filterColumns.t(); try{while (iterator.MoveNext()){
                RestrictionDataAccess.FilterColumn column = iterator.get_Current();
                RestrictionDataAccess.FilteringType type = GetFilteringType(column, Q);
                column.y = type;
                if (type == RestrictionDataAccess.FilteringType.kNamesFiltering || type == RestrictionDataAccess.FilteringType.kNNWithNamesFiltering)
                {
                    // Of all the names-based columns only the first one is applied, yet each is
                    // counted.
                    if (namesCount == 0)
                    {
                        eCompareSources.Add(column);
                    }
                    namesCount++;
                }
                else if (type != RestrictionDataAccess.FilteringType.kNoFiltering)
                {
                    eCompareSources.Add(column);
                }
            }}finally{if(iterator!=null)((System.IDisposable)iterator).Dispose();};

			iterator = eCompareSources.t(); try{while (iterator.MoveNext()){
                RestrictionDataAccess.FilterColumn column = iterator.get_Current();
                // For a column with P names, the user's own criteria on those names are copied
                // into the subquery's WHERE.
                if (column.P.Length != 0)
                {
                    string dFilterClause = BuildFilterClause(sqlQueryStatement.GetCriteria(), column.P);
                    // If no criteria touch those columns the column's preset F clause is kept.
                    if (!oCm.Ah(dFilterClause))
                    {
                        column.F = "WHERE " + dFilterClause;
                    }
                }
                new RestrictionDataAccess.FilterConditionModifier(Q, tbName, aliasName, column).Apply(sqlQueryStatement);
            }}finally{if(iterator!=null)((System.IDisposable)iterator).Dispose();};
        }
    }

    /// <summary>
    /// Builds SQL text from the AND-joined comparisons on any of the given columns; OR branches and
    /// other expressions give an empty string.
    /// </summary>
    private string BuildFilterClause(SqlExpression expression, string[] columnNames)
    {
        dEB sb = new dEB();
        // With both sides non-empty the result keeps the AND, e.g. "(A = 'x' AND B = 'y')"; with
        // one side empty just the other side is returned.
        if (expression is SqlCondition && ((SqlCondition) expression).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
        {
            SqlCondition qCond = (SqlCondition) expression;
            string leftClause = BuildFilterClause(qCond.GetLeft(), columnNames);
            string rightClause = BuildFilterClause(qCond.GetRight(), columnNames);
            if (!oCm.Ah(leftClause) && !oCm.Ah(rightClause))
            {
                sb.lT("(").lT(leftClause).lT(" ").lT(qCond.GetLogicOp()).lT(" ").lT(rightClause).lT(")");
            }
            else if (!oCm.Ah(leftClause))
            {
                sb.lT(leftClause);
            }
            else
            {
                sb.lT(rightClause);
            }
        }
        else if (expression is SqlCriteria)
        {
            SqlCriteria qCrit = (SqlCriteria) expression;
            foreach (string columnName in columnNames)
            {
                if (qCrit.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && oCm.VU(((EvdeFen.Sql.SqlGeneralColumn) qCrit.GetLeft()).GetColumnName(), columnName))
                {
                    if (qCrit.GetRight() is EvdeFen.Sql.SqlValueExpression)
                    {
                        // The value is always written as a quoted literal, with its quotes
                        // doubled, whatever its type.
                        sb.lT(((EvdeFen.Sql.SqlGeneralColumn) qCrit.GetLeft()).GetColumnName()).lT(" ").lT(qCrit.GetOperatorAsString()).lT(" '").lT(EscapeQuotes(Convert.ToString(((EvdeFen.Sql.SqlValueExpression) qCrit.GetRight()).GetParameterValue()))).lT("'");
                    }
                }
                else if (qCrit.GetRight() is EvdeFen.Sql.SqlGeneralColumn)
                {
                    if (oCm.VU(((EvdeFen.Sql.SqlGeneralColumn) qCrit.GetRight()).GetColumnName(), columnName) && qCrit.GetLeft() is EvdeFen.Sql.SqlValueExpression)
                    {
                        sb.lT("'").lT(EscapeQuotes(Convert.ToString(((EvdeFen.Sql.SqlValueExpression) qCrit.GetLeft()).GetParameterValue()))).lT("' ").lT(qCrit.GetOperatorAsString()).lT(" ").lT(((EvdeFen.Sql.SqlGeneralColumn) qCrit.GetRight()).GetColumnName());
                    }
                }
            }
        }
        return sb.ToString();
    }

    private static string EscapeQuotes(string value)
    {
        // Doubles single quotes so a value such as O'Neil becomes O''Neil inside a SQL literal;
        // null stays null.
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Provide conditional extraction of conditions.
    /// </summary>
    public bool j(SqlExpression expr, string alias)
    {
        if (expr is SqlCondition)
        {
            SqlCondition cond = (SqlCondition) expr;
            // With o false every logical operator is walked, so OR branches also add conditions.
            if (!o || cond.GetLogicOp() == SqlLogicalOperator.And)
            {
                j(cond.GetLeft(), alias);
                j(cond.GetRight(), alias);
            }
        }
        else if (expr is SqlConditionNot)
        {
            // Conditions under NOT are collected as if the NOT were absent.
            return j(((SqlConditionNot) expr).GetCondition(), alias);
        }
        else if (expr is SqlCriteria)
        {
            SqlCriteria crit = (SqlCriteria) expr;
            ComparisonType comparison = crit.GetOperator();
            if (O(comparison))
            {
                SqlGeneralColumn generalColumn = null;
                SqlExpression rightValue = null;
                if (crit.GetLeft() is SqlGeneralColumn)
                {
                    generalColumn = (SqlGeneralColumn) crit.GetLeft();
                    rightValue = crit.GetRight();
                }
                else if (crit.GetRight() is SqlGeneralColumn)
                {
                    generalColumn = (SqlGeneralColumn) crit.GetRight();
                    rightValue = crit.GetLeft();
                }
                
                if (generalColumn != null && rightValue != null)
                {
                    // Comparisons whose other side gives no value, such as column-to-column ones,
                    // are skipped.
                    if (rightValue.Evaluate() != null)
                    {
                        SqlTable table = generalColumn.GetTable();
                        ColumnValue condition = new ColumnValue();
                        condition.i(generalColumn.GetColumnName());
                        condition.n(rightValue.Evaluate().GetValueAsString(null));
                        condition.t(table);
                        condition.y(comparison);
                        if (table != null)
                        {
                            // The column's own table alias wins, then its table name, then the
                            // alias passed in.
                            alias = oCm.bj(oCm.bj(table.GetAlias(), table.GetName()), alias);
                            N.R(W(alias, condition.i()), condition);
                        }
                        else
                        {
                            // Columns with no table are stored by lower-cased name alone, which i
                            // tries as its fallback.
                            N.R(condition.i().ToLower(), condition);
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Check for filter conditions.
    /// </summary>
    public virtual bool O(ComparisonType comparisonType)
    {
        return comparisonType == ComparisonType.EQUAL || comparisonType == ComparisonType.IN;
    }

    /// <summary>
    /// Gives "alias.column", or just the column when the alias is empty, passed through oCm.fB.
    /// </summary>
    protected internal virtual string W(string alias, string columnName)
    {
        columnName = oCm.bj(columnName, "");
        return oCm.fB(oCm.Ah(alias) ? columnName : alias + "." + columnName);
    }

    /// <summary>
    /// Check if column filtering is in effect(Plugin calls back).
    /// </summary>
    protected internal bool i(string alias, string columnName)
    {
        columnName = oCm.bj(columnName, "").ToLower();
        // First looks for the qualified key, then for an entry keyed by the bare column name.
        ColumnValue condition = N.A(W(alias, columnName));
        if (condition == null)
        {
            condition = N.A(columnName);
        }
        // A bare-name entry that has a table only counts when that table's alias matches.
        return condition != null && (condition.P() == null || oCm.VU(condition.P().GetAlias(), alias));
    }

    /// <summary>
    /// Get general-purpose filter column list(Plugin calls back).
    /// </summary>
    public virtual dQC<RestrictionDataAccess.FilterColumn> E(string name, string alias)
    {
        return dr(name);
    }

    /// <summary>
    /// Get general filter column list(Plugin calls back).
    /// </summary>
    public virtual dQC<RestrictionDataAccess.FilterColumn> dr(string name)
    {
        // Default of no filter columns; subclasses supply them by overriding this or E.
        return null;
    }

    /// <summary>
    /// For plugin judgments, return to filter
    /// </summary>
    private static RestrictionDataAccess.FilteringType GetFilteringType(RestrictionDataAccess.FilterColumn model, oXN connection)
    {
        // The order of these checks sets precedence: an empty w always gives SQL filtering,
        // whatever the other fields hold.
        if (oCm.Ah(model.w))
            return RestrictionDataAccess.FilteringType.kSqlFiltering;
        // Match filtering applies only when the connection has a non-empty value for the property
        // named by d.
        if (model.d != null && !oCm.Ah(connection.GetConnectionProperty(model.d)))
        {
            return RestrictionDataAccess.FilteringType.kMatchFiltering;
        }
        if (model.Y != null && model.Y.Length > 0)
        {
            return RestrictionDataAccess.FilteringType.kNamesFiltering;
        }
        if (!oCm.Ah(model.r))
        {
            return RestrictionDataAccess.FilteringType.kNNWithNamesFiltering;
        }
        return RestrictionDataAccess.FilteringType.kNoFiltering;
    }

    /// <summary>
    /// Filter on multiple filter criteria
    /// </summary>
    private dQC<RestrictionDataAccess.FilterColumn> SelectFilterColumns(string name, string alias, dQC<RestrictionDataAccess.FilterColumn> cmpSrc)
    {
        // Returns only columns that are not filtered yet; columns the query already filters are
        // counted but left out.
        dQC<RestrictionDataAccess.FilterColumn> cmpSrcTmp = new dQC<RestrictionDataAccess.FilterColumn>();
        int matched = 0;
        // Example: with a limit of 1 and one column already filtered in the query, nothing is
        // added; with none filtered, the first unfiltered column is added.
        int limit = cog.ContainsKey(name.ToLower()) ? cog.A(name.ToLower()) : 1;

		dQl<RestrictionDataAccess.FilterColumn> iterator = cmpSrc.t(); try{while (iterator.MoveNext()){
            RestrictionDataAccess.FilterColumn cs = iterator.get_Current();
            if (i(alias, cs.L))
            {
                matched++;
            }
        }}finally{if(iterator!=null)((System.IDisposable)iterator).Dispose();};

		iterator = cmpSrc.t(); try{while (iterator.MoveNext()){
            RestrictionDataAccess.FilterColumn cs = iterator.get_Current();
            if (!i(alias, cs.L) && matched < limit)
            {
                cmpSrcTmp.Add(cs);
                matched++;
            }
        }}finally{if(iterator!=null)((System.IDisposable)iterator).Dispose();};

        return cmpSrcTmp;
    }

    /// <summary>
    /// Filter column definition.
    /// </summary>
    public sealed class FilterColumn
    {
        /// <summary>
        /// the field name that consists of a pair of (alias, column name).
        /// </summary>
        public string L;

        /// <summary>
        /// params for comparing.
        /// </summary>
        public string w;
        public string r;
        public string d;

        /// <summary>
        /// modify where compare script, for example: where ID not in (1,2)
        /// </summary>
        public string F = null;

        /// <summary>
        /// Column filtering.
        /// </summary>
        public string[] Y;

        /// <summary>
        /// Column names whose existing conditions are copied into the filter subquery; empty means
        /// none are copied.
        /// </summary>
        public string[] P = new string[0];

        /// <summary>
        /// collect by filtering context.
        /// </summary>
        public RestrictionDataAccess.FilteringType y;

        /// <summary>
        /// Initializes a new instance of the FilterColumn class.
        /// </summary>
        public FilterColumn(string name, string field, string virtualFields)
            : this(name, field, virtualFields, null, null)
        { }

        /// <summary>
        /// Initializes a new instance of the FilterColumn class.
        /// </summary>
        public FilterColumn(string name, string field, string virtualFields,
            string filterField, string filterSQL)
        {
            this.L = name;
            this.w = field;
            this.r = virtualFields;
            this.d = filterField;
            this.F = filterSQL;
        }

    }
    
    /// <summary>
    /// Appends the built filter with AND to the WHERE clause of each statement that reads the
    /// target table under the given alias.
    /// </summary>
    private sealed class FilterConditionModifier : SqlModifier
    {
        private readonly string tableName;
        private readonly oXN connection;
        private readonly string alias;
        private readonly RestrictionDataAccess.FilterColumn filterColumn;
        private dQC<SqlTable> tables = new dQC<SqlTable>();
        private readonly dQC<SqlStatement> excludedStatements = new dQC<SqlStatement>();

        public FilterConditionModifier(oXN mySqlConnection, string t, string alias, RestrictionDataAccess.FilterColumn es)
        {
            connection = mySqlConnection;
            tableName = t;
            this.alias = alias;
            filterColumn = es;
        }

        public void Apply(SqlStatement statement)
        {
            try
            {
                Modify(statement);
            }
            catch (System.Exception e1)
            {
                // Errors are wrapped in ENT with an empty first argument.
                throw new ENT("", oCm.qR(e1));
            }
        }
        private bool modified = false;
        private bool skipNext = false;

        #region SqlModifier

        protected override bool Modify(SqlStatement s)
        {
            // Set by Visit when it sees a nested query table; the statement visited right after it
            // is passed over once.
            if (skipNext)
            {
                skipNext = false;
                return false;
            }
            modified = false;
            tables = new dQC<SqlTable>();
            // The subquery this modifier adds is marked excluded, so its own WHERE is not filtered
            // again.
            if (excludedStatements.Contains(s))
            {
                return false;
            }
            
            return base.Modify(s);
        }

        protected override SqlTable Visit(SqlTable node)
        {
            skipNext = node.IsNestedQueryTable();
            if (!skipNext)
            {
                tables.Add(node);
            }
            return base.Visit(node);
        }

        protected override EvdeFen.Sql.SqlConditionNode Visit(EvdeFen.Sql.SqlConditionNode node)
        {
            // At most one condition is added per statement, and only in the criteria clause.
            if (_clause == CLAUSE_TYPE.CRITERIA && !modified && HasTargetTable())
            {
                modified = true;
                EvdeFen.Sql.SqlConditionNode qc = BuildCondition();
                if (qc is EvdeFen.Sql.SqlConditionInSelect)
                {
                    excludedStatements.Add(((EvdeFen.Sql.SqlConditionInSelect) qc).GetRightQuery());
                }
                // With no WHERE yet the built condition becomes the whole WHERE; otherwise the old
                // one is ANDed with it.
                node = (node == null) ? qc : new EvdeFen.Sql.SqlCondition(node, EvdeFen.Sql.SqlLogicalOperator.And, qc);
            }
            return base.Visit(node);
        }

        #endregion

        #region Private Function

        private bool HasTargetTable()
        {
            bool found = false;
			dQl<SqlTable> iterator = tables.t(); try{while (iterator.MoveNext()){
                SqlTable tmt = iterator.get_Current();
                found |= oCm.VU(tmt.GetName(), tableName) && oCm.VU(tmt.GetAlias(), alias);
            }}finally{if(iterator!=null)((System.IDisposable)iterator).Dispose();};
            return found;
        }

        private EvdeFen.Sql.SqlConditionNode BuildCondition()
        {
            dEB sb = new dEB();

            // Table and alias are put in brackets, with any "]" inside a name doubled.
            string desTName = !oCm.Ah(alias)
                                  ? "[" + EscapeBrackets(tableName) + "] AS [" + EscapeBrackets(alias) + "]"
                                  : "[" + EscapeBrackets(tableName) + "]";
            if(filterColumn.y == RestrictionDataAccess.FilteringType.kSqlFiltering)
            {
                // {4} takes the column's F clause, or nothing when F is null.
                sb.lT("Select * From ").lT(desTName).lT(" {4}");
            }
            else if(filterColumn.y == RestrictionDataAccess.FilteringType.kMatchFiltering)
            {
                sb.lT("Select * From ").lT(desTName)
                    .lT(" WHERE [{0}].[{1}] = '").lT(EscapeQuotes(connection.GetConnectionProperty(filterColumn.d))).lT("'");
            }
            else if(filterColumn.y == RestrictionDataAccess.FilteringType.kNamesFiltering)
            {
                sb.lT("Select * From ").lT(desTName)
                    .lT(" WHERE [{0}].[{1}] IN (");
                for (int idx = 0; idx < filterColumn.Y.Length; idx++)
                {
                    sb.lT(idx == 0 ? "" : ",").lT("'").lT(EscapeQuotes(filterColumn.Y[idx])).lT("'");
                }
                sb.lT(")");
            }
            else if(filterColumn.y == RestrictionDataAccess.FilteringType.kNNWithNamesFiltering)
            {
                sb.lT("Select * From ").lT(desTName)
                    .lT(" WHERE [{0}].[{1}] IN (SELECT [{2}].[{3}] FROM [{2}] {4})");
            }

            // Slots: {0} alias, {1} L, {2} w, {3} r, {4} F or an empty string.
            string subQuery = oCm.Iw(sb.ToString(), new string[]{EscapeBrackets(alias), filterColumn.L, filterColumn.w, filterColumn.r, oCm.bj(filterColumn.F, "")});
            EvdeFen.Sql.SqlParser subParser = EvdeFen.Sql.SqlParser.Parse(subQuery);
            // Alias resolution lets "[alias].[column]" in the built text bind to the aliased
            // table.
            subParser.Normalize(EvdeFen.Sql.NormalizationOption.BuildNormalizationOption(new string[]{"ResolveTableAlias"}), new TBB(connection));

            // Only the WHERE condition of the parsed subquery is used.
            return subParser.GetSelect().GetCriteria();
        }

        private static string EscapeBrackets(string value)
        {
            // Doubles closing brackets so the name stays inside its bracketed identifier; null stays null.
            return value == null ? null : value.Replace("]", "]]");
        }

        #endregion
    }

	/// <summary>
	/// Walks the whole parse tree and gathers every query statement in the order the walker visits
	/// them.
	/// </summary>
	private sealed class QueryStatementCollector : SqlModifier
    {
        private readonly SqlParser parser;
        private readonly dQC<SqlQueryStatement> statements = new dQC<SqlQueryStatement>();

        public QueryStatementCollector(SqlParser sqlParser)
        {
            parser = sqlParser;
        }

        #region Public Function

        public dQC<SqlQueryStatement> Collect()
        {
            try
            {
                Modify(parser);
            }
            catch (System.Exception e1)
            {
                throw new ENT("", oCm.qR(e1));
            }
            return statements;
        }

        #endregion

        protected override bool Modify(SqlStatement node)
        {
            if (node is SqlQueryStatement)
            {
                statements.Add((SqlQueryStatement) node);
            }
            return base.Modify(node);
        }
    }
}
