/*
 * Collects SQL statements, each with an optional parameter set, into groups by parser, then runs
 * each group as one Redis cluster dispatch and records a result for every queued row. AddBatch
 * gives each row a running index and files it under its SqlParser in a BatchCommand. ExecuteBatch
 * walks the groups and resolves one Redis key per row, either from a RedisKey column or from the
 * WHERE clause. It routes those keys to learn their Redis types and has a QueryTranslator add one
 * operation per key to a QueryGroup. The dispatch count, or any exception, is then spread back
 * onto that group's row indexes, which GetBatchAffectedRows and GetBatchError read after
 * ExecuteBatch.
 */
using System;
using EvdeFen.Sql;
namespace App.ProviderMetadata
{
    internal partial class RedisBatchOperationManager : IBatchOperationMgr
    {
        /// <summary>
        /// Queued rows grouped by parser instance; null until the first AddBatch and again after
        /// ClearBatch.
        /// </summary>
        private GroupMap<SqlParser, BatchCommand> batches = null;
        /// <summary>
        /// Next row index to hand out, and so the number of rows queued since the last clear;
        /// ExecuteBatch sizes both result arrays from it.
        /// </summary>
        private int pendingCount = 0; //pending batch count
        /// <summary>
        /// Per-row results of the last ExecuteBatch, indexed by the row index given in AddBatch;
        /// null before the first run and after ClearBatch, so GetBatchAffectedRows fails in those
        /// states.
        /// </summary>
        private int[] affectedRows = null;
        /// <summary>
        /// Per-row exceptions of the last ExecuteBatch, on the same indexes as affectedRows; a null
        /// entry means no error was recorded for that row.
        /// </summary>
        private System.Exception[] errors = null;
        private IDataConnection connection = null;
        private RedisClusterSession session = null;

        internal RedisBatchOperationManager(RedisClusterSession clusterSession, EvdeFen.Sql.IDataConnection dataConnection)
        {
            session = clusterSession;
            connection = dataConnection;
        }

        public void AddBatch(SqlParser parser)
        {
            AddBatch(parser, (QueryParameterCollection)null);
        }

        public void AddBatch(SqlParser parser, QueryParameterCollection parameters)
        {
            if (batches == null)
            {
                InitMgr();
            }
            BatchCommand command = null;
            if (batches.ContainsKey(parser))
            {
                command = batches.Get(parser);
            }
            else
            {
                command = new BatchCommand(parser);
                batches.Put(parser, command);
            }
            // An absent or empty parameter set is passed on as null, which BatchCommand does not
            // store in its parameter list.
            command.AddEntry(pendingCount, (parameters == null || parameters.Size() == 0) ? (QueryParameterCollection)null : (QueryParameterCollection)parameters.Clone());
            // The index is the row's position across the whole batch, not within its parser: rows
            // added as A, B, A get 0, 1, 2, so group A holds 0 and 2.
            pendingCount++;
        }

        public void ClearBatch()
        {
            pendingCount = 0;
            if (batches != null)
            {
                batches.Clear();
                batches = null;
            }
            if (errors != null)
            {
                errors = null;
            }
            if (affectedRows != null)
            {
                // clear out the old int array
                affectedRows = null;
            }
        }

        public int[] ExecuteBatch()
        {
            // New arrays on every run discard earlier results; rows no group touches keep 0 and
            // null. The queued groups are not cleared here, so a second ExecuteBatch dispatches
            // them all again.
            affectedRows = new int[pendingCount];
            errors = new System.Exception[pendingCount];
            if (batches == null)
            {
                // Nothing is queued in this state and pendingCount is 0, so an empty array comes
                // back.
                return affectedRows;
            }
            KeyEnumerator parsers = batches.GetKeyEnumerator();
            while (parsers.MoveNext())
            {
                BatchCommand command = batches.Get((SqlParser)parsers.Current());
                // A failure in one group is recorded only against that group's rows, and the loop
                // goes on with the next group.
                try
                {
                    QueryGroup group = doBatchInsert(command);
                    // The dispatch result is reduced to one integer count for the whole group and
                    // then spread over its rows.
                    distributeCounts(session.Dispatch(group).ToInteger(), command);
                }
                catch (System.Exception ex)
                {
                    distributeException(ex, command);
                }
            }
            return affectedRows;
        }

        public int GetBatchAffectedRows(int index)
        {
            // The index is the row's position in AddBatch order; an index at or beyond
            // GetBatchCount is outside the array.
            int count = affectedRows[index];
            return count;
        }

        public System.Exception GetBatchError(int index)
        {
            System.Exception error = errors[index];
            return error;
        }

        public int GetBatchCount()
        {
            // Counts rows queued since the last clear, whether or not they have been executed.
            int count = pendingCount;
            return count;
        }

        private void InitMgr()
        {
            pendingCount = 0;
            batches = new GroupMap<SqlParser, BatchCommand>();
        }

        private ItemList<string> GetKeys(BatchCommand command)
        {
            ItemList<string> keys = new ItemList<string>();
            ItemList<QueryParameterCollection> parameters = command.GetParameters();
            // With parameter sets there is one key per set, in add order, so the keys and the
            // parameter list line up by position. Without any sets, the statement's own literals
            // give a single key.
            if (parameters.Size() > 0)
            {
                for (int i = 0; i < parameters.Size(); ++i)
                {
                    string key = _getKey(command.GetParser(), parameters.Get(i));
                    if (ConnectionStringParser.IsNullOrEmpty(key))
                    {
                        // One row without a key stops key resolution for the whole group, and
                        // ExecuteBatch records this exception on each of its rows.
                        throw new RedisCommandException("CoreException", "The Redis key must be specified in the filter");
                    }
                    keys.Add(key);
                }
            }
            else
            {
                string key = _getKey(command.GetParser());
                if (ConnectionStringParser.IsNullOrEmpty(key))
                {
                    throw new RedisCommandException("CoreException", "The Redis key must be specified in the filter");
                }
                keys.Add(key);
            }
            return keys;
        }

        private QueryGroup doBatchInsert(BatchCommand command)
        {
            // A value of -1 means no deadline. Otherwise a QueryTimeout of 5000 read at clock 1000
            // gives 6000, a deadline shared by the router and the query group.
            long deadline = -1L;
            if (session.GetSettings().QueryTimeout > 0)
            {
                deadline = Clock.CurrentMillis() + session.GetSettings().QueryTimeout;
            }
            //locate key
            ItemList<string> keys = GetKeys(command);
            ItemList<QueryParameterCollection> parameters = command.GetParameters();
            ClusterKeyRouter router = new ClusterKeyRouter(deadline, session);
            // The router returns one type name per key, which the loop below reads at the same
            // position i.
            ItemList<string> types = router.Route(keys);
            QueryGroup group = new QueryGroup(deadline, session.GetSettings());
            SqlContext context = ConnectionParams.GetContext(connection, command.GetParser().GetStatement().GetTableName());
            QueryTranslator translator = QueryTranslator.Create(command.GetParser(), context, session.GetSettings());
            //Read each key in the list
            for (int i = 0; i < keys.Size(); i++)
            {
                string key = keys.Get(i);
                //Retrieves the integer code of the key's Redis type
                int typeCode = QueryUtil.ToRedisTypeCode(types.Get(i));
                // Without parameter sets, the single key is applied with no parameters.
                QueryParameterCollection rowParameters = parameters.Size() > 0 ? parameters.Get(i) : null;
                translator.ApplyOperation(typeCode, key, rowParameters, group);
            }
            return group;
        }

        private string _getKey(SqlParser parser)
        {
            string key = null;
            SqlStatement statement = parser.GetStatement();
            SqlCollection<SqlColumn> columns = statement.GetColumns();
            //detect redisKey column
            for (int i = 0; i < columns.Size(); ++i)
            {
                SqlColumn column = columns.Get(i);
                // The column name is compared without regard to case, and the first matching
                // column wins because of the break below.
                if (!ConnectionStringParser.EqualsIgnoreCase(column.GetColumnName(), "RedisKey"))
                {
                    continue;
                }
                key = QueryUtil.GetColumnValue(column, null);
                break;
            }
            //no redisKey column found, use where clause element
            if (ConnectionStringParser.IsNullOrEmpty(key))
            {
                // The criteria are searched without parameters, so only literal key values can be
                // found here.
                key = extractVal(statement.GetCriteria(), null);
            }
            return key;
        }

        private string _getKey(SqlParser parser, QueryParameterCollection parameters)
        {
            string key = null;
            SqlCollection<SqlColumn> columns = parser.GetStatement().GetColumns();
            //detect redisKey column
            for (int i = 0; i < columns.Size(); ++i)
            {
                SqlColumn column = columns.Get(i);
                // There is no break in this loop, so a later RedisKey column overwrites the key
                // taken from an earlier one.
                if (!ConnectionStringParser.EqualsIgnoreCase(column.GetColumnName(), "RedisKey"))
                {
                    continue;
                }
                SqlValueExpression valueExpr = (SqlValueExpression)column.GetValueExpr();
                // A literal RedisKey value is read as it stands. The filter is used only when no
                // key results.
                if (valueExpr.IsParameter())
                {
                    string parameterName = valueExpr.GetParameterName();
                    // A name written with a leading @ is looked up in the row's parameters without
                    // it.
                    if (parameterName.StartsWith("@"))
                    {
                        parameterName = StringHelper.Substring(parameterName, 1, parameterName.Length);
                    }
                    key = ConnectionParams.FindParameter(parameters, parameterName).GetValueAsString();
                }
                else
                {
                    key = QueryUtil.GetColumnValue(column, null);
                }
            }
            //no redisKey column found, use where clause element
            if (ConnectionStringParser.IsNullOrEmpty(key))
            {
                key = extractVal(parser.GetStatement().GetCriteria(), parameters);
            }
            return key;
        }

        private string extractVal(object expression, QueryParameterCollection parameters)
        {
            string left = null, right = null;
            // Walks the WHERE tree recursively and returns the first key value found, or null when
            // none is found.
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                left = extractVal(condition.GetLeft(), parameters);
                right = extractVal(condition.GetRight(), parameters);
                // Both branches yielding a key is rejected: RedisKey='a' OR RedisKey='b' throws,
                // while RedisKey='a' AND x=1 returns 'a'.
                if (left != null && right != null)
                {
                    throw new RedisCommandException("CoreExecption", "The Where clause isn't supported.");
                }
            }
            else if (expression is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)expression;
                ComparisonType op = criteria.GetOperator();
                // Only EQUAL and IN comparisons whose left side is the RedisKey column give a key;
                // any other comparison leaves both sides null.
                if (ComparisonType.EQUAL == op)
                {
                    SqlExpression leftExpr = criteria.GetLeft();
                    if (leftExpr is SqlGeneralColumn)
                    {
                        SqlGeneralColumn column = (SqlGeneralColumn)leftExpr;
                        if (ConnectionStringParser.EqualsIgnoreCase("RedisKey", column.GetColumnName()))
                        {
                            left = extractVal(criteria.GetRight(), parameters);
                        }
                    }
                }
                else if (ComparisonType.IN == op)
                {
                    SqlExpression leftExpr = criteria.GetLeft();
                    if (leftExpr is SqlGeneralColumn)
                    {
                        SqlGeneralColumn column = (SqlGeneralColumn)leftExpr;
                        if (ConnectionStringParser.EqualsIgnoreCase("RedisKey", column.GetColumnName()))
                        {
                            left = extractVal(criteria.GetRight(), parameters);
                        }
                    }
                }
            }
            else if (expression is SqlGeneralColumn)
            {
                SqlGeneralColumn column = (SqlGeneralColumn)expression;
                SqlExpression valueExpr = column.GetValueExpr();
                if (valueExpr != null && valueExpr is SqlValueExpression)
                {
                    SqlValue value = valueExpr.Evaluate();
                    if (value.GetValueType() != SqlValueType.NULL)
                    {
                        left = value.GetValueAsString("");
                    }
                }
            }
            else if (expression is SqlValueExpression)
            {
                SqlValueExpression valueExpression = (SqlValueExpression)expression;
                if (valueExpression.IsParameter())
                {
                    // Here the parameter name is looked up as written, with no @ stripping; with
                    // no parameter sets the result stays null.
                    if (parameters != null)
                    {
                        string parameterName = valueExpression.GetParameterName();
                        left = ConnectionParams.FindParameter(parameters, parameterName).GetValueAsString();
                    }
                }
                else if (valueExpression.IsEvaluatable())
                {
                    SqlValue value = valueExpression.Evaluate();
                    if (value.GetValueType() != SqlValueType.NULL)
                    {
                        // An evaluatable literal is returned at once, unless it is SQL NULL.
                        return value.GetValueAsString("");
                    }
                }
            }
            else if (expression is SqlExpressionList)
            {
                SqlExpressionList list = (SqlExpressionList)expression;
                // Only the first list element is read, so RedisKey IN ('a','b') yields just 'a'.
                SqlExpression valueExpr = list.GetExprList().Get(0);
                if (valueExpr != null && valueExpr is SqlValueExpression)
                {
                    SqlValue value = valueExpr.Evaluate();
                    if (value.GetValueType() != SqlValueType.NULL)
                    {
                        left = value.GetValueAsString("");
                    }
                }
            }
            // The left side wins when both are present; the SqlCondition branch has already thrown
            // in that case.
            return left == null ? right : left;
        }

        private void distributeCounts(int count, BatchCommand command)
        {
            ItemList<int> rowIndexes = command.GetRowIndexes();
            // Each row gets 1, not the count. With a count of 2 and three rows, the first two rows
            // in add order get 1 and the third stays 0; a count of 0 or less leaves every row at
            // 0.
            int limit = System.Math.Min(count, rowIndexes.Size());
            for (int i = 0; i < limit; i++)
            {
                affectedRows[rowIndexes.Get(i)] = 1;
            }
        }

        private void distributeException(System.Exception error, BatchCommand command)
        {
            ItemList<int> rowIndexes = command.GetRowIndexes();
            for (int i = 0; i < rowIndexes.Size(); i++)
            {
                // Every row of the group receives the same exception instance.
                errors[rowIndexes.Get(i)] = error;
            }
        }
    }

    /// <summary>
    /// Holds one parser's queued rows: their batch-wide row indexes in add order, plus the
    /// parameter sets of the rows that had any.
    /// </summary>
    internal sealed class BatchCommand
    {
        private SqlParser parser = null;
        private ItemList<int> rowIndexes = null;
        private ItemList<QueryParameterCollection> parameters = null;
        public BatchCommand(SqlParser sqlParser)
        {
            this.parser = sqlParser;
            this.rowIndexes = new ItemList<int>();
            parameters = new ItemList<QueryParameterCollection>();
        }

        public void AddEntry(int rowIndex, QueryParameterCollection rowParameters)
        {
            this.rowIndexes.Add(rowIndex);
            // Null sets are skipped, so the parameter list matches rowIndexes by position only
            // when every row was added with parameters.
            if (rowParameters != null)
            {
                parameters.Add(rowParameters);
            }
        }

        public SqlParser GetParser()
        {
            SqlParser result = this.parser;
            return result;
        }

        public ItemList<QueryParameterCollection> GetParameters()
        {
            ItemList<QueryParameterCollection> result = parameters;
            return result;
        }

        public ItemList<int> GetRowIndexes()
        {
            ItemList<int> result = this.rowIndexes;
            return result;
        }
    }
}
