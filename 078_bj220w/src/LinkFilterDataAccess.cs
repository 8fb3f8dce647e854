/*
 * Rewrites SELECT queries before they run by ANDing an extra filter condition into the WHERE
 * clause of each table that has links. ExecuteQuery hands the query to a, which uses Lz to gather
 * the query statements. a then calls N on each statement's main table and on each joined table. N
 * first walks the criteria with O, recording equality and IN comparisons in f. It then takes the
 * table's links from V(tableName), trims and classifies them, and applies each chosen link through
 * an LB modifier. f is rebuilt for every statement, and f and l are both rebuilt once the whole
 * query has been handled.
 */
namespace bj220w {
    using System;
    using EvdeFen.Sql;
    
    internal partial class LinkFilterDataAccess : ProxyIDataAccess {
        /// <summary>
        /// a runs on the statement's query before the base call, unless h.ii() returns true.
        /// </summary>
        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int limit) {
            if (!h.ii()) {
                this.a(statement.GetQuery());
            }

            return base.ExecuteQuery(statement, parameters, limit);
        }
        
        public virtual void a(SQLQuery query) {
            // Only SELECT queries are touched; any other statement type passes through unchanged
            // and leaves f and l as they were.
            if ((query.GetQuery().GetStatementType() == StatementType.SELECT)) {
                Lz collector = new Lz(query.GetQuery());
                VBA<SqlQueryStatement> statements = collector.Collect();
                SnapshotEnumerator<SqlQueryStatement> enumerator = statements.X();
                try {
                    for (
                    ; enumerator.MoveNext(); 
                    ) {
                        SqlQueryStatement statement = enumerator.get_Current();
                        // f is rebuilt for each statement, so comparisons recorded in one
                        // statement never affect link choices in another.
                        f = new NjI<string, OOZ>();
                        if ((statement.GetTable() != null)) {
                            // A statement without a main table is skipped, along with its joins.
                            // Otherwise the main table is handled before the joined tables, in
                            // join order.
                            this.N(statement, statement.GetTable().GetName(), statement.GetTable().GetAlias());
                            SqlCollectionEnum<SqlJoin> joins = statement.GetJoins().GetEnumerator();
                            try {
                                for (
                                ; joins.MoveNext(); 
                                ) {
                                    SqlJoin join = joins.Current;
                                    this.N(statement, join.GetTable().GetName(), join.GetTable().GetAlias());
                                }
                            }
                            finally {
                                if ((joins != null)) {
                                    ((IDisposable)joins).Dispose();
                                }
                            }
                        }

                    }
                }
                finally {
                    if ((enumerator != null)) {
                        ((IDisposable)enumerator).Dispose();
                    }
                }

                // Both lookups are rebuilt here, so nothing recorded for this query reaches the
                // next call.
                f = new NjI<string, OOZ>();
                l = new NjI<string, int>();
            }

        }
        
        public virtual void N(SqlQueryStatement statement, string tableName, string tableAlias) {
            // O must run before the links are read, because FilterLinks asks V(alias, column)
            // whether each link's column is already constrained by this statement.
            if ((statement.GetCriteria() != null)) {
                this.O(statement.GetCriteria(), tableAlias);
            }

            // This base version returns null, so no links are applied unless a subclass overrides
            // V(tableName).
            VBA<TableLink> links = this.V(tableName);
            if (((links != null) 
                        && (links.cR() > 0))) {
                VBA<TableLink> candidates = this.FilterLinks(tableName, tableAlias, links);
                int columnLinks = 0;
                VBA<TableLink> selected = new VBA<TableLink>();
                SnapshotEnumerator<TableLink> enumerator = candidates.X();
                try {
                    for (
                    ; enumerator.MoveNext(); 
                    ) {
                        TableLink link = enumerator.get_Current();
                        // The kind is stored on the link because LB.BuildCondition reads link.s to
                        // choose its SQL template.
                        LinkFilterKind type = Classify(link, h);
                        link.s = type;
                        // Of the JOIN_TWO_TABLES and TABLE_COLUMN links, only the first one
                        // encountered is kept. Every other kind except NONE is kept. For example,
                        // candidates classified TABLE_COLUMN, JOIN_TWO_TABLES and NON_QUERY_TABLE
                        // yield the TABLE_COLUMN and NON_QUERY_TABLE links.
                        if (((type == LinkFilterKind.JOIN_TWO_TABLES) 
                                    || (type == LinkFilterKind.TABLE_COLUMN))) {
                            if ((columnLinks == 0)) {
                                selected.Add(link);
                            }

                            columnLinks = (columnLinks + 1);
                        }
                        else {
                            if ((type != LinkFilterKind.NONE)) {
                                selected.Add(link);
                            }
                        }

                    }
                }
                finally {
                    if ((enumerator != null)) {
                        ((IDisposable)enumerator).Dispose();
                    }
                }

                enumerator = selected.X();
                try {
                    for (
                    ; enumerator.MoveNext(); 
                    ) {
                        TableLink link = enumerator.get_Current();
                        // Each selected link gets its own modifier, so several links on one table
                        // add several conditions.
                        new LB(h, tableName, tableAlias, link).Apply(statement);
                    }
                }
                finally {
                    if ((enumerator != null)) {
                        ((IDisposable)enumerator).Dispose();
                    }
                }

            }

        }
        
        /// <summary>
        /// Walks a criteria tree and records each column compared by EQUAL or IN with a value into
        /// f. The results are later used by V(table, column). The return value is false on every
        /// path.
        /// </summary>
        public virtual bool O(SqlExpression expression, string alias) {
            if ((expression is SqlCondition)) {
                SqlCondition condition = ((SqlCondition)(expression));
                // When cps is false, both sides of every SqlCondition are walked. When cps is
                // true, only AND nodes are walked, so comparisons under OR are not recorded.
                if ((!cps 
                            || (condition.GetLogicOp() == SqlLogicalOperator.And))) {
                    this.O(condition.GetLeft(), alias);
                    this.O(condition.GetRight(), alias);
                }

            }
            else {
                if ((expression is SqlConditionNot)) {
                    // Nothing under NOT is recorded, because a negated condition does not limit
                    // the column to the compared value.
                    return false;
                }
                else {
                    if ((expression is SqlCriteria)) {
                        SqlCriteria criteria = ((SqlCriteria)(expression));
                        ComparisonType op = criteria.GetOperator();
                        if (this.w(op)) {
                            SqlGeneralColumn column = null;
                            SqlExpression value = null;
                            // The column may stand on either side, so "id = 5" and "5 = id" are
                            // recorded the same way.
                            if ((criteria.GetLeft() is SqlGeneralColumn)) {
                                column = ((SqlGeneralColumn)(criteria.GetLeft()));
                                value = criteria.GetRight();
                            }
                            else {
                                if ((criteria.GetRight() is SqlGeneralColumn)) {
                                    column = ((SqlGeneralColumn)(criteria.GetRight()));
                                    value = criteria.GetLeft();
                                }

                            }

                            // A comparison is skipped when neither side is a SqlGeneralColumn or
                            // when the other side evaluates to null.
                            if (((column != null) 
                                        && ((value != null) 
                                        && (value.Evaluate() != null)))) {
                                SqlTable table = column.GetTable();
                                OOZ filter = new OOZ();
                                filter.d(column.GetColumnName());
                                filter.E(value.Evaluate().GetValueAsString(null));
                                filter.X(table);
                                filter.G(op);
                                if ((table != null)) {
                                    // When the column carries its own table, the key's table part
                                    // comes from gp.vf over that table's alias and name and the
                                    // alias passed in. This overwrites the parameter for the rest
                                    // of the call.
                                    alias = gp.vf(gp.vf(table.GetAlias(), table.GetName()), alias);
                                    // The key is built by G, the same builder V uses for its first
                                    // lookup.
                                    f.eZ(this.G(alias, filter.K()), filter);
                                }
                                else {
                                    // Without a table, the key is the lower-cased K() alone. V
                                    // tries this form when the qualified key is missing.
                                    f.eZ(filter.K().ToLower(), filter);
                                }

                            }

                        }

                    }

                }

            }

            return false;
        }
        
        public virtual bool w(ComparisonType op) {
            bool result = ((op == ComparisonType.EQUAL) 
                        || (op == ComparisonType.IN));
            return result;
        }
        
        /// <summary>
        /// Joins table and column with a dot unless gp.Va holds for table, then passes the result
        /// through gp.Vp. For example, table "o" and column "id" give "o.id" before Vp.
        /// </summary>
        protected internal virtual string G(string table, string column) {
            column = gp.vf(column, "");
            string key = gp.Vp((gp.Va(table) ? column : ((table + ("." + column)))));
            return key;
        }
        
        /// <summary>
        /// Reports whether the column is already filtered for this table. It tries the qualified
        /// key first and then the column alone.
        /// </summary>
        protected internal bool V(string table, string column) {
            column = gp.vf(column, "").ToLower();
            OOZ filter = f.F(this.G(table, column));
            if ((filter == null)) {
                filter = f.F(column);
            }

            if ((filter == null)) {
                return false;
            }
            else {
                // A filter with no r() counts for any table. Otherwise its alias must match table
                // according to gp.vS.
                return ((filter.r() == null) 
                            || gp.vS(filter.r().GetAlias(), table));
            }
        }
        
        public virtual VBA<TableLink> V(string tableName) {
            return null;
        }
        
        /// <summary>
        /// The checks run in a fixed order, and the first match wins. For example, a link whose k
        /// satisfies gp.Va is NON_QUERY_TABLE even if it also has L or c set.
        /// </summary>
        private static LinkFilterKind Classify(TableLink link, DataConnectionBase connection) {
            if (gp.Va(link.k)) {
                return LinkFilterKind.NON_QUERY_TABLE;
            }
            else {
                // A connection property reference counts only when the property read from the
                // connection is not gp.Va; otherwise the later checks decide.
                if (((link.W != null) 
                            && !gp.Va(connection.GetConnectionProperty(link.W)))) {
                    return LinkFilterKind.REFER_CONNECTION_PROPERTY;
                }
                else {
                    if (((link.L != null) 
                                && (link.L.Length > 0))) {
                        return LinkFilterKind.JOIN_TWO_TABLES;
                    }
                    else {
                        if (!gp.Va(link.c)) {
                            return LinkFilterKind.TABLE_COLUMN;
                        }
                        else {
                            return LinkFilterKind.NONE;
                        }

                    }

                }

            }

        }
        
        /// <summary>
        /// Caps how many links apply to a table. The cap comes from l under the lower-cased table
        /// name and defaults to 1. Links whose column is already filtered count toward the cap but
        /// are never returned.
        /// </summary>
        private VBA<TableLink> FilterLinks(string tableName, string alias, VBA<TableLink> links) {
            VBA<TableLink> result = new VBA<TableLink>();
            int count = 0;
            int max = (l.ContainsKey(tableName.ToLower()) ? l.F(tableName.ToLower()) : 1);
            SnapshotEnumerator<TableLink> enumerator = links.X();
            try {
                for (
                ; enumerator.MoveNext(); 
                ) {
                    TableLink link = enumerator.get_Current();
                    // First pass: count links whose column V reports as already filtered by the
                    // statement's own criteria.
                    if (this.V(alias, link.l)) {
                        count = (count + 1);
                    }

                }
            }
            finally {
                if ((enumerator != null)) {
                    ((IDisposable)enumerator).Dispose();
                }
            }

            enumerator = links.X();
            try {
                for (
                ; enumerator.MoveNext(); 
                ) {
                    TableLink link = enumerator.get_Current();
                    // Second pass: add unfiltered links until the cap is reached. With cap 1 and
                    // one already-filtered link, nothing is added. With cap 1 and none filtered,
                    // only the first link is added.
                    if ((!this.V(alias, link.l) 
                                && (count < max))) {
                        result.Add(link);
                        count = (count + 1);
                    }

                }
            }
            finally {
                if ((enumerator != null)) {
                    ((IDisposable)enumerator).Dispose();
                }
            }

            return result;
        }
        
        private sealed partial class LB : SqlModifier {
            public LB(DataConnectionBase connection, string tableName, string tableAlias, TableLink link) {
                S = new VBA<SqlTable>();
                M = new VBA<SqlStatement>();
                A = connection;
                T = tableName;
                Q = tableAlias;
                cpt = link;
            }
            
            /// <summary>
            /// Any failure during modification is rethrown as uT, built from gp.mh(ex).
            /// </summary>
            public void Apply(SqlStatement statement) {
                try {
                    this.Modify(statement);
                }
                catch (Exception ex) {
                    throw new uT("", gp.mh(ex));
                }
            }
            
            /// <summary>
            /// F and S are reset for each statement, so each statement gets at most one added
            /// condition and sees only its own tables.
            /// </summary>
            protected override bool Modify(SqlStatement statement) {
                F = false;
                S = new VBA<SqlTable>();
                // Subqueries this modifier injected are recorded in M and skipped here, so the
                // added IN (SELECT ...) is not filtered again.
                if (M.Contains(statement)) {
                    return false;
                }
                else {
                    return base.Modify(statement);
                }

            }
            
            /// <summary>
            /// Records every table visited in the current statement for ContainsTargetTable.
            /// </summary>
            protected override SqlTable Visit(SqlTable table) {
                S.Add(table);
                return base.Visit(table);
            }
            
            /// <summary>
            /// The condition is added only in the criteria clause, once per statement, and only
            /// after the target table has been visited. A missing WHERE gets the new condition
            /// alone; an existing one is ANDed with it.
            /// </summary>
            protected override SqlConditionNode Visit(SqlConditionNode condition) {
                if ((_clause == CLAUSE_TYPE.CRITERIA)) {
                    if ((F == false)) {
                        if (this.ContainsTargetTable()) {
                            F = true;
                            SqlConditionNode added = this.BuildCondition();
                            if ((added is SqlConditionInSelect)) {
                                M.Add(((SqlConditionInSelect)(added)).GetRightQuery());
                            }

                            condition = ((condition == null) ? added : new SqlCondition(condition, SqlLogicalOperator.And, added));
                        }

                    }

                }

                return base.Visit(condition);
            }
            
            private bool ContainsTargetTable() {
                bool found = false;
                SnapshotEnumerator<SqlTable> enumerator = S.X();
                try {
                    for (
                    ; enumerator.MoveNext(); 
                    ) {
                        SqlTable table = enumerator.get_Current();
                        // A table matches only if both its name and its alias agree with T and Q,
                        // as decided by gp.vS.
                        found |= (gp.vS(table.GetName(), T) && gp.vS(table.GetAlias(), Q));
                    }
                }
                finally {
                    if ((enumerator != null)) {
                        ((IDisposable)enumerator).Dispose();
                    }
                }

                return found;
            }
            
            /// <summary>
            /// Doubles single quotes so values can sit inside the quoted literals of the generated
            /// SQL; null stays null.
            /// </summary>
            private static string Escape(string value) {
                return ((value == null) ? null : value.Replace("\'", "\'\'"));
            }
            
            private SqlConditionNode BuildCondition() {
                TextBuilder builder = new TextBuilder();
                // Placeholders: {0} is the alias or else the table name, {1} is link.l, {2} is link.k, {3} is link.c, {4}
                // is link.H or an empty string.
                string source = (gp.Va(Q) ? ((("[" + T)) + "]") : (((((("[" + T)) + "] AS [") + Q)) + "]"));
                // NONE links never reach here, because N does not select them.
                if ((cpt.s == LinkFilterKind.NON_QUERY_TABLE)) {
                    builder.WH("Select * From ").WH(source).WH(" {4}");
                }
                else {
                    if ((cpt.s == LinkFilterKind.REFER_CONNECTION_PROPERTY)) {
                        builder.WH("Select * From ").WH(source).WH(" WHERE [{0}].[{1}] = \'").WH(Escape(A.GetConnectionProperty(cpt.W))).WH("\'");
                    }
                    else {
                        if ((cpt.s == LinkFilterKind.JOIN_TWO_TABLES)) {
                            builder.WH("Select * From ").WH(source).WH(" WHERE [{0}].[{1}] IN (");
                            // For example, L of {"a", "b'c"} produces IN ('a','b''c').
                            for (int i = 0; (i < cpt.L.Length); i = (i + 1)) {
                                builder.WH((i == 0 ? "" : ",")).WH("\'").WH(Escape(cpt.L[i])).WH("\'");
                            }

                            builder.WH(")");
                        }
                        else {
                            if ((cpt.s == LinkFilterKind.TABLE_COLUMN)) {
                                builder.WH("Select * From ").WH(source).WH(" WHERE [{0}].[{1}] IN (SELECT [{2}].[{3}] FROM [{2}] {4})");
                            }

                        }

                    }

                }

                string template = builder.ToString();
                // With Q "o" and T "Orders", {0} becomes "o". An empty Q makes {0} the table name,
                // matching the unaliased source.
                string sql = gp.im(template, (gp.Va(Q) ? T : Q), cpt.l, cpt.k, cpt.c, gp.vf(cpt.H, ""));
                SqlParser parser = SqlParser.Parse(sql);
                // The SQL is normalized against the connection's metadata with ResolveTableAlias,
                // so the column references in the returned condition are resolved.
                parser.Normalize(NormalizationOption.BuildNormalizationOption("ResolveTableAlias"), new ConnectionMetadataView(A));
                // Only the WHERE criteria are kept; the Select * From wrapper exists so the
                // condition can be parsed in context.
                return parser.GetSelect().GetCriteria();
            }
        }
        
        private sealed partial class Lz : SqlModifier {
            public Lz(SqlParser parser) {
                C = new VBA<SqlQueryStatement>();
                V = parser;
            }
            
            /// <summary>
            /// Every SqlQueryStatement passed to Modify is gathered into C before the base visit
            /// continues.
            /// </summary>
            protected override bool Modify(SqlStatement statement) {
                if ((statement is SqlQueryStatement)) {
                    C.Add(((SqlQueryStatement)(statement)));
                }

                return base.Modify(statement);
            }
            
            public VBA<SqlQueryStatement> Collect() {
                try {
                    this.Modify(V);
                }
                catch (Exception ex) {
                    // Failures are rethrown as uT; otherwise the gathered statements are returned
                    // in visit order.
                    throw new uT("", gp.mh(ex));
                }

                return C;
            }
        }
    }
}
