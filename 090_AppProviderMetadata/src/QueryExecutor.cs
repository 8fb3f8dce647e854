/*
 * Runs a statement directly: it resolves the keys to query, builds a command group, dispatches it
 * and wraps the resulting BatchExecutor. When the statement names no keys, key columns act as
 * patterns and KeyScanner finds the matching keys first. The names are then routed for the cluster
 * before clauses are applied. SELECTs return a result set read on demand; other statements execute
 * at once and report a count.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal sealed class QueryExecutor : QueryExecutorBase
    {
        private RedisClusterSession session;
        private ConnectionSettings2 config;

        public QueryExecutor(RedisClusterSession session, SqlContext owner, SqlParser parser,
            QueryParameterCollection parameters, IDataConnection connection) : base(owner, parser, parameters, connection)
        {
            this.session = session;
            this.config = session.GetSettings();
        }

        internal IResultSet Execute()
        {
            // -1 disables the deadline. Otherwise it is an absolute time shared by key scanning,
            // routing and the returned result set, so time spent scanning counts against the same
            // limit.
            long queryTimeout = -1;

            if(this.config.QueryTimeout > 0)
            {
                queryTimeout = Clock.GetCurrentTime() + this.config.QueryTimeout;
            }

            IResultSet resultSet;

            try
            {
                QueryGroup group = new QueryGroup(queryTimeout, this.config);
                StatementType statementType = this.Parser.GetStatementType();

                // Procedure-style statements are not run; they return an empty result with an
                // update count of 0.
                if(statementType == StatementType.EXEC || statementType == StatementType.CALL
                    || statementType == StatementType.SP)
                {
                    resultSet = new ResultSetFactory((DataConnection)Connection, null).SetUpdateCount(0).Collect();
                }
                else
                {
                    QueryTranslator translator = QueryTranslator.Create(this.Parser, this.Owner, config);

                    translator.BuildCriteria(Parameters);

                    ItemList<string> tableNames = translator.GetTableNames(Parameters);

                    if(tableNames == null || tableNames.Size() == 0)
                    {
                        ItemList<string> keyColumns = translator.GetKeyColumns(null);

                        if(keyColumns != null && keyColumns.Size() > 0)
                        {
                            tableNames = new ItemList<string>();

                            // Each pattern is scanned with the full limit, so several patterns
                            // together can return more keys than the limit.
                            for(int i = 0; i < keyColumns.Size(); i++)
                            {
                                KeyScanner scanner = new KeyScanner(translator.GetLimit(), queryTimeout, keyColumns.Get(i), session);
                                ItemList<string> keys = scanner.ScanKeys();
                                tableNames.AddAll(keys);
                            }
                        }
                    }

                    ClusterKeyRouter router = new ClusterKeyRouter(queryTimeout, session);
                    ItemList<string> routedNames = router.Route(tableNames);

                    // Both the original and the routed name lists go to ApplyClauses, which fills
                    // group before it is dispatched.
                    translator.ApplyClauses(group, tableNames, routedNames, Parameters);

                    BatchExecutor executor = session.Dispatch(group);
                    executor.SetListener(this);

                    if(this.Parser.GetStatementType() == StatementType.SELECT)
                    {
                        if(QueryTranslator.RequiresFallback(this.Parser.GetStatement(), config))
                        {
                            resultSet = new KeyValueResultSet(queryTimeout, executor, this.Owner, this.Parser.GetSelect());
                        }
                        else
                        {
                            resultSet = new MultiKeyResultSet(queryTimeout, executor, this.Owner, this.Parser.GetSelect());
                        }
                    }
                    else
                    {
                        // Non-SELECT statements run every queued command here, and the ExecuteAll
                        // result becomes the update count.
                        resultSet = new ResultSetFactory((DataConnection)Connection, null).SetUpdateCount(executor.ExecuteAll()).Collect();
                    }
                }
            }
            catch(RedisTimeoutException exception)
            {
                // A timeout drops the session connection before the exception propagates; timeouts
                // raised later by the returned result set are outside this try.
                session.Disconnect();
                throw exception;
            }
            return resultSet;
        }
    }
}
