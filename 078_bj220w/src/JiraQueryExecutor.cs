/*
 * Runs Jira queries and carries one piece of state from query execution into lookup building. For
 * a SELECT where gp.vS holds for the CDataApp connection property and DataSync, ExecuteQuery uses
 * ParseUpdatedDateFilter to search the criteria for an IssueUpdatedDate lower bound, and stores
 * its operator and value in filterOperator and filterValue. When asked about IssueChangelogs, fP
 * turns those two fields into a WHERE Created clause, so the clause reflects the latest
 * ExecuteQuery on this instance. fs marks SELECT queries that have no criteria through
 * _noCriteriaSpecified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EvdeFen.Sql;
using CData.CDataJSON;
using Property = System.Collections.Generic.Dictionary<System.String, System.String>;
namespace bj220w
{
    class JiraQueryExecutor : QueryExecutorBase
    {
 
        public JiraQueryExecutor(IDataConnection connection, IDataAccess dataAccess)
            : base(connection, dataAccess)
        {
        }
        /// <summary>
        /// Filled by ExecuteQuery: filterOperator is "&gt;" or "&gt;=", and filterValue is the
        /// compared value as text. Both are set to null after a qualifying query without such a
        /// filter.
        /// </summary>
        private string filterValue;
        private string filterOperator;
        public override void fs(EvdeFen.Sql.SQLQuery query)
        {
            // Only SELECT statements reach base.fs and the criteria check.
            bool notSelect = !(query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.SELECT);
            if (!(notSelect))
            {
                base.fs(query);
                bool hasCriteria = !(query.GetQuery().GetStatement().GetCriteria() == null);
                if (!(hasCriteria))
                {
                    j.SetConnectionProperty("_noCriteriaSpecified", "true");
                }
            }
        }
        public override EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, Int32 rowLimit)
        {
            EvdeFen.Sql.SQLQuery query = statement.GetQuery();
            SqlConditionNode criteria;
            string[] filter;
            IResultSet result;
            // Parsing happens only for a SELECT that passes the CDataApp check against DataSync,
            // and it reads the criteria from the select part of the query.
            bool skip = query.GetQuery().GetStatementType() != EvdeFen.Sql.StatementType.SELECT || !(gp.vS(j.GetConnectionProperty("CDataApp"), "DataSync"));
            if (!(skip))
            {
                criteria = query.GetQuery().GetSelect().GetCriteria();
                filter = ParseUpdatedDateFilter(criteria);
                // Without a matching filter the fields are cleared so no value from an earlier
                // query on this executor is reused.
                skip = filter == null;
                if (!(skip))
                {
                    filterOperator = filter[0];
                    filterValue = filter[1];
                }
                else
                {
                    filterOperator = null;
                    filterValue = null;
                }
            }
            result = base.ExecuteQuery(statement, parameters, rowLimit);
            return result;
        }
        /// <summary>
        /// Walks the expression tree recursively and returns {operator, value} for one
        /// IssueUpdatedDate bound, or null, and null input gives null. An AND node tries its left
        /// side first and uses the right only when the left gives null, so with nested ANDs the
        /// leftmost match wins. Any other logical operator yields null even when one side matches.
        /// Example: for Status = 'Open' AND IssueUpdatedDate &gt; v, the left criterion gives null,
        /// then the right gives {"&gt;", v as text}.
        /// </summary>
        public static string[] ParseUpdatedDateFilter(SqlExpression expression)
        {
            string[] filter = null;
            SqlCondition condition;
            SqlCriteria criteria;
            string[] result;
            bool present = !(expression == null);
            if (!(present))
            {
                result = null;
            }
            else
            {
                if (expression is SqlCondition)
                {
                    condition = (SqlCondition)expression;
                    if (condition.GetLogicOp() == SqlLogicalOperator.And)
                    {
                        filter = ParseUpdatedDateFilter(condition.GetLeft());
                        if (filter == null)
                        {
                            filter = ParseUpdatedDateFilter(condition.GetRight());
                        }
                    }
                }
                else
                {
                    if (expression is EvdeFen.Sql.SqlCriteria)
                    {
                        criteria = (SqlCriteria)expression;
                        // A criterion qualifies only when its left side is a column that passes
                        // the gp.vS check against IssueUpdatedDate, its right side is a value
                        // expression, and the operator is BIGGER or BIGGER_EQUAL. Because && binds
                        // tighter than ||, the last two terms together reject every other
                        // operator.
                        bool unsupported = !(criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn) || !(criteria.GetRight() is EvdeFen.Sql.SqlValueExpression) || !(gp.vS(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetLeft()).GetColumnName(), "IssueUpdatedDate")) || criteria.GetOperator() != EvdeFen.Sql.ComparisonType.BIGGER && !(criteria.GetOperator() == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL);
                        if (!(unsupported))
                        {
                            filter = new string[2];
                            filter[0] = criteria.GetOperator() == EvdeFen.Sql.ComparisonType.BIGGER ? ">" : ">=";
                            filter[1] = criteria.GetRight().Evaluate().GetValueAsString(null);
                        }
                    }
                }
                result = filter;
            }
            return result;
        }
        /// <summary>
        /// Returns a fresh list for the given table, whose entries are built from strings such as
        /// ("ProjectId", "Projects", "Id"), and a table that matches no branch gets an empty list.
        /// The TextHelper.Q tests run in order, so a table that passes an earlier test never
        /// reaches a later one.
        /// </summary>
        public override VBA<QueryExecutorBase.LI> fP(string table)
        {
            VBA<QueryExecutorBase.LI> lookups = new VBA<QueryExecutorBase.LI>();
            QueryExecutorBase.LI lookup;
            VBA<QueryExecutorBase.LI> result;
            // ProjectVersions, ProjectComponents and ProjectRoles share the ProjectId and
            // ProjectKey entries. The first two also add an Id entry naming their own table, while
            // ProjectRoles gets only the shared pair.
            bool other = !(TextHelper.Q(table, "ProjectVersions")) && !(TextHelper.Q(table, "ProjectComponents")) && !(TextHelper.Q(table, "ProjectRoles"));
            if (!(other))
            {
                lookups.Add(new QueryExecutorBase.LI("ProjectId", "Projects", "Id"));
                lookups.Add(new QueryExecutorBase.LI("ProjectKey", "Projects", "Key"));
                other = !(TextHelper.Q(table, "ProjectVersions"));
                if (!(other))
                {
                    lookups.Add(new QueryExecutorBase.LI("Id", "ProjectVersions", "Id"));
                }
                else
                {
                    other = !(TextHelper.Q(table, "ProjectComponents"));
                    if (!(other))
                    {
                        lookups.Add(new QueryExecutorBase.LI("Id", "ProjectComponents", "Id"));
                    }
                }
            }
            else
            {
                other = !(TextHelper.Q(table, "BoardSprints")) && !(TextHelper.Q(table, "BoardIssues")) && !(TextHelper.Q(table, "BoardConfiguration"));
                if (!(other))
                {
                    lookups.Add(new QueryExecutorBase.LI("BoardId", "Boards", "Id"));
                }
                else
                {
                    other = !(TextHelper.Q(table, "Sprints"));
                    if (!(other))
                    {
                        lookups.Add(new QueryExecutorBase.LI("Id", "BoardSprints", "Id"));
                    }
                    else
                    {
                        other = !(TextHelper.Q(table, "SprintIssues"));
                        if (!(other))
                        {
                            lookups.Add(new QueryExecutorBase.LI("SprintId", "Sprints", "Id"));
                            lookups.Add(new QueryExecutorBase.LI("SprintId", "SprintIssues", "SprintId"));
                        }
                        else
                        {
                            other = !(TextHelper.Q(table, "Epics"));
                            if (!(other))
                            {
                                // Epics repeats the BoardId entry used for the board tables above,
                                // then adds its own Id and Key entries.
                                lookups.Add(new QueryExecutorBase.LI("BoardId", "Boards", "Id"));
                                lookups.Add(new QueryExecutorBase.LI("Id", "Epics", "Id"));
                                lookups.Add(new QueryExecutorBase.LI("Key", "Epics", "Key"));
                            }
                            else
                            {
                                other = !(TextHelper.Q(table, "SecurityLevels"));
                                if (!(other))
                                {
                                    lookups.Add(new QueryExecutorBase.LI("SecuritySchemeId", "SecuritySchemes", "Id"));
                                    lookups.Add(new QueryExecutorBase.LI("Id", "SecurityLevels", "Id"));
                                }
                                else
                                {
                                    // The changelog entry is added only when gp.Va holds for
                                    // neither filterOperator nor filterValue.
                                    other = !(TextHelper.Q(table, "IssueChangelogs")) || gp.Va(filterOperator) || gp.Va(filterValue);
                                    if (!(other))
                                    {
                                        string column = "Created";
                                        string parentTable = "";
                                        string parentColumn = "";
                                        string[] parts = new string[5];
                                        parts[0] = "WHERE Created";
                                        parts[1] = filterOperator;
                                        parts[2] = "'";
                                        // Quotes inside the value are doubled so that it stays one
                                        // SQL string literal. For operator ">=" and value a'b, the
                                        // fourth argument becomes WHERE Created>='a''b', with no
                                        // space before the operator.
                                        parts[3] = filterValue.Replace("'", "''");
                                        parts[4] = "'";
                                        lookup = new QueryExecutorBase.LI(column, parentTable, parentColumn, string.Concat(parts));
                                        lookups.Add(lookup);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            result = lookups;
            return result;
        }
    }
}
