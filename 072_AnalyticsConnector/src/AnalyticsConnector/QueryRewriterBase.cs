/*
 * Rewrites a SELECT into several narrower queries, one per value that its WHERE criteria give for
 * a configured split column. RewriteQuery stores the connection, lower-cases the table name, runs
 * ApplyColumnMappings on a parser clone and calls the subclass's ConfigureTables. It then calls
 * SplitByCriteria, which fills splitQueries. The tables, mappings and split list are instance
 * state shared by these methods and are cleared after every call, so ConfigureTables must fill
 * them again each time.
 */
using EvdeFen.Sql;
using System;


namespace AnalyticsConnector
{
    internal abstract class QueryRewriterBase : QueryRewriter
    {
        protected internal IDataConnection Connection;
        protected internal string TableName;
        /// <summary>
        /// Keys are compared with the lower-cased TableName, so table names must be stored in lower
        /// case to match.
        /// </summary>
        protected internal KeyValueMap<string, string[]> TableColumns = new KeyValueMap<string, string[]>();
        protected internal KeyValueMap<string, ColumnFilter> ColumnMappings = new KeyValueMap<string, ColumnFilter>();
        /// <summary>
        /// Any value up to zero selects the depth-free CriteriaConverter.v path; a positive value
        /// uses CriteriaConverter.M and also reaches each FilterConditionModifier.
        /// </summary>
        protected internal int ColumnDepth = -1;
        private ObjectList<EvdeFen.Sql.SQLQuery> splitQueries = new ObjectList<EvdeFen.Sql.SQLQuery>();
        public abstract void ConfigureTables();
        public EvdeFen.Sql.SQLQuery[] RewriteQuery(EvdeFenConnection settings, EvdeFen.Sql.SQLQuery query)
        {
            // When settings.ID() is false, nothing is rewritten and null is returned.
            if (!settings.ID())
            {
                return null;
            }
            Connection = ((IDataConnection)settings);
            EvdeFen.Sql.SqlParser parser = query.GetQuery();
            EvdeFen.Sql.SQLQuery[] result = null;
            if (parser.GetStatementType() == StatementType.SELECT)
            {
                TableName = parser.GetStatement().GetTableName().ToLower();
                // The mappings are applied to a clone, so the parser held by the incoming query is
                // left as it was.
                ApplyColumnMappings((SqlParser)parser.Clone());
                try
                {
                    ConfigureTables();
                    SplitByCriteria(query);
                    // Null is returned when nothing was split, as it is for non-SELECT statements.
                    if (splitQueries.Ex() > 0)
                    {
                        result = splitQueries.n(typeof(SQLQuery));
                    }
                }
                finally
                {
                    // Clearing in finally resets the shared state even when ConfigureTables or
                    // splitting throws.
                    splitQueries.Clear();
                    TableColumns.Clear();
                    ColumnMappings.Clear();
                }
            }
            return result;
        }
        private void SplitByCriteria(EvdeFen.Sql.SQLQuery query)
        {
            EvdeFen.Sql.SqlParser parser = query.GetQuery();
            // Without configured columns for the table, or without WHERE criteria, no split
            // queries are produced.
            if (!HasSplitColumns(TableName))
            {
                return;
            }
            EvdeFen.Sql.SqlConditionNode criteria = parser.GetSelect().GetCriteria();
            if (criteria == null)
            {
                return;
            }
            string[] columns = TableColumns.n(TableName);
            for (int index = 0; index < columns.Length; index++)
            {
                string column = columns[index];
                ObjectList<string> values = new ObjectList<string>();
                if (ColumnDepth > 0)
                {
                    CriteriaConverter.M((SqlExpression)criteria, values, column, ColumnDepth);
                }
                else
                {
                    CriteriaConverter.v((SqlExpression)criteria, values, column);
                }
                // Only the first column whose criteria yield values is used. With columns [region,
                // year] and values "east" and "west" for region, two queries are built and year is
                // never examined.
                if (values.Ex() > 0)
                {
                    ListEnumerator<string> enumerator = values.t();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            string value = enumerator.get_Current();
                            try
                            {
                                FilterConditionModifier modifier = new FilterConditionModifier(column, value, ColumnDepth);
                                // Each value gets its own parser copy, so one value's filter
                                // change never reaches another query.
                                EvdeFen.Sql.SqlParser copy = parser.CloneInternal();
                                modifier.Modify(copy);
                                splitQueries.Add(new SQLQuery(copy, 1));
                            }
                            catch (Exception ex)
                            {
                                // Any failure while building a split query ends the whole split
                                // and is rethrown as an ApiException.
                                throw new ApiException("", ConnectionStringParser2.dg(ex));
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                        {
                            ((IDisposable)enumerator).Dispose();
                        }
                    }
                    return;
                }
            }
        }
        private bool HasSplitColumns(string table)
        {
            bool found = TableColumns.ContainsKey(table);
            return found;
        }
        private void ApplyColumnMappings(EvdeFen.Sql.SqlParser parser)
        {
            // This constructor takes the whole ColumnMappings map, where split queries pass a
            // single column, value and depth.
            FilterConditionModifier modifier = new FilterConditionModifier(ColumnMappings);
            try
            {
                modifier.Modify(parser);
            }
            catch (Exception ex)
            {
                throw new ApiException("", ConnectionStringParser2.dg(ex));
            }
        }
    }
} // namespace AnalyticsConnector
