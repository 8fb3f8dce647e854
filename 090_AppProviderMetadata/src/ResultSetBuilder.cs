/*
 * Turns a parsed SQL statement into an IResultSet backed by ScanJob instances that run through a
 * RedisClusterSession. GetResultSet picks the single-node or cluster path from the connection
 * settings. Both paths return an update-count-0 result for EXEC, CALL and SP statements. Otherwise
 * they build a QueryTranslator, derive criteria from the parameters, and create scan jobs from key
 * columns or from table names. In cluster mode one job is made per node, with any row limit split
 * across nodes and table names grouped by the node that owns their hash slot. CreateResultSet then
 * picks the result set class from the statement type and a fallback check.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal sealed class ResultSetBuilder : QueryExecutorBase
    {
        /// <summary>
        /// Settings are read once from the session at construction; they decide cluster mode and
        /// the query timeout.
        /// </summary>
        private ConnectionSettings2 config;
        private RedisClusterSession session;

        public ResultSetBuilder(RedisClusterSession session, SqlContext owner, SqlParser parser,
            QueryParameterCollection parameters, IDataConnection connection) : base(owner, parser, parameters, connection)
        {
            this.session = session;
            this.config = session.GetSettings();
        }

        public IResultSet GetResultSet()
        {
            IResultSet resultSet;

            // On a Redis timeout while building, the session is disconnected before the exception
            // is rethrown.
            try
            {
                if(this.config.EnableCluster)
                {
                    resultSet = this.BuildClusterResultSet();
                }
                else
                {
                    resultSet = this.BuildSingleResultSet();
                }
            }
            catch(RedisTimeoutException exception)
            {
                session.Disconnect();
                throw exception;
            }
            return resultSet;
        }

        private IResultSet BuildSingleResultSet()
        {
            // -1 means no deadline; a positive QueryTimeout becomes an absolute deadline, e.g. a
            // current time of 1000 plus a timeout of 30 gives 1030.
            long queryTimeout = -1;

            if(this.config.QueryTimeout > 0)
            {
                queryTimeout = Clock.GetCurrentTime() + this.config.QueryTimeout;
            }

            IResultSet resultSet;
            StatementType statementType = this.Parser.GetStatementType();

            // Procedure-style statements run no scan and return a result carrying an update count
            // of 0.
            if(statementType == StatementType.EXEC || statementType == StatementType.CALL
                || statementType == StatementType.SP)
            {
                resultSet = new ResultSetFactory((DataConnection)Connection, null).SetUpdateCount(0).Collect();
            }
            else
            {
                ScanJob job = null;
                QueryTranslator translator = QueryTranslator.Create(this.Parser, this.Owner, config);

                // Criteria are built from the parameters before the translator is asked for key
                // columns or table names.
                translator.BuildCriteria(Parameters);

                ItemList<string> tableNames = null;
                ItemList<string> keyColumns = translator.GetKeyColumns(null);

                // With key columns, a single job scans by them using the translator's limit;
                // otherwise the job targets the table names resolved from the parameters. Either
                // way the node name is null.
                if(keyColumns != null && keyColumns.Size() > 0)
                {
                    job = new ScanJob(queryTimeout, translator.GetLimit(), keyColumns, null, translator, Parameters, session);
                }
                else
                {
                    tableNames = translator.GetTableNames(Parameters);
                    job = new ScanJob(queryTimeout, tableNames, null, translator, Parameters, session);
                }

                ItemList<ScanJob> jobs = new ItemList<ScanJob>();

                jobs.Add(job);
                resultSet = CreateResultSet(this.Owner, this.Parser.GetSelect(), jobs);
            }

            return resultSet;
        }

        private IResultSet BuildClusterResultSet()
        {
            long queryTimeout = -1;

            if(this.config.QueryTimeout > 0)
            {
                queryTimeout = Clock.GetCurrentTime() + this.config.QueryTimeout;
            }

            IResultSet resultSet;
            StatementType statementType = this.Parser.GetStatementType();

            if(statementType == StatementType.EXEC || statementType == StatementType.CALL
                || statementType == StatementType.SP)
            {
                resultSet = new ResultSetFactory((DataConnection)Connection, null).SetUpdateCount(0).Collect();
            }
            else
            {
                QueryTranslator translator = QueryTranslator.Create(this.Parser, this.Owner, config);

                translator.BuildCriteria(Parameters);

                ItemList<string> tableNames = null;
                // The node list fixes the job count: both branches create exactly one job per
                // node, in node order.
                string[] nodeNames = session.GetNodeNames();
                ItemList<ScanJob> jobs = new ItemList<ScanJob>();
                ItemList<string> keyColumns = translator.GetKeyColumns(null);

                if(keyColumns != null && keyColumns.Size() > 0)
                {
                    int limit = translator.GetLimit();
                    int[] limits = null;

                    // A non-positive limit leaves limits null, and each job then receives -1.
                    if(limit > 0)
                    {
                        limits = SplitLimit(limit, nodeNames.Length);
                    }

                    for(int i = 0; i < nodeNames.Length; i++)
                    {
                        ScanJob job = new ScanJob(queryTimeout, limits == null ? -1 : limits[i], keyColumns, nodeNames[i], translator, Parameters, session);
                        jobs.Add(job);
                    }
                }
                else
                {
                    tableNames = translator.GetTableNames(Parameters);
                    // Groups table names by the node owning their hash slot, so each table name
                    // lands in exactly one node's list.
                    GroupMap<string, ItemList<string>> keysByNode = new GroupMap<string, ItemList<string>>();

                    for(int i = 0; i < tableNames.Size(); i++)
                    {
                        ItemList<string> nodeKeys = null;
                        string tableName = tableNames.Get(i);
                        string nodeName = session.GetNodeNameForSlot(KeyHelper.GetSlot(tableName));

                        if(keysByNode.ContainsKey(nodeName))
                        {
                            nodeKeys = keysByNode.Get(nodeName);
                        }
                        else
                        {
                            nodeKeys = new ItemList<string>();
                            keysByNode.Put(nodeName, nodeKeys);
                        }
                        nodeKeys.Add(tableName);
                    }

                    // Every node gets a job, including nodes that own none of the table names.
                    for(int i = 0; i < nodeNames.Length; i++)
                    {
                        ItemList<string> nodeKeys = keysByNode.Get(nodeNames[i]);
                        ScanJob job = new ScanJob(queryTimeout, nodeKeys, nodeNames[i], translator, Parameters, session);
                        jobs.Add(job);
                    }
                }

                resultSet = CreateResultSet(this.Owner, this.Parser.GetSelect(), jobs);
            }

            return resultSet;
        }

        private IResultSet CreateResultSet(SqlContext owner, SqlQueryStatement selectStatement, ItemList<ScanJob> jobs)
        {
            // The deadline is computed again from the current time at this point and handed to the
            // result set.
            long queryTimeout = -1;
            if(this.config.QueryTimeout > 0)
            {
                queryTimeout = Clock.GetCurrentTime() + this.config.QueryTimeout;
            }

            IResultSet resultSet;
            StatementType statementType = this.Parser.GetStatementType();

            // Only SELECT produces rows; other statements get an EmptyResultSet that still holds
            // the jobs and session.
            if(statementType == StatementType.SELECT)
            {
                // Statements flagged by RequiresFallback use SynchronizedResultSet, and the rest
                // use GroupedResultSet.
                if(QueryTranslator.RequiresFallback(this.Parser.GetStatement(), config))
                {
                    resultSet = new SynchronizedResultSet(queryTimeout, owner, selectStatement, jobs, session);
                }
                else
                {
                    resultSet = new GroupedResultSet(queryTimeout, owner, selectStatement, jobs, session);
                }
            }
            else
            {
                resultSet = new EmptyResultSet(queryTimeout, jobs, session);
            }
            return resultSet;
        }

        /// <summary>
        /// Splits a limit into equal integer shares with the remainder added to the last part, so
        /// the shares sum to the limit, e.g. 10 over 3 parts gives 3, 3, 4, and 2 over 3 gives 0,
        /// 0, 2.
        /// </summary>
        private int[] SplitLimit(int limit, int parts)
        {
            int[] result = new int[parts];
            int share = limit / parts;
            int remainder = limit % parts;

            for(int i = 0; i < result.Length; i++)
            {
                result[i] = share;

                // Only the final slot takes the remainder, so earlier nodes never exceed the base
                // share.
                if(i + 1 == result.Length)
                {
                    result[i] += remainder;
                }
            }

            return result;
        }
    }
}
