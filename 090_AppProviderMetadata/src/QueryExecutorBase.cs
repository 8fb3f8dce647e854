/*
 * Holds the parser, owning context, parameters and connection shared by the executors, and logs
 * the executed query text.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal abstract class QueryExecutorBase : IQueryExecutor
    {
        protected internal SqlParser Parser;
        protected internal SqlContext Owner;
        protected internal IDataConnection Connection;
        protected internal QueryParameterCollection Parameters;

        public QueryExecutorBase(SqlContext owner, SqlParser parser,
            QueryParameterCollection parameters, IDataConnection connection)
        {
            this.Owner = owner;
            this.Parser = parser;
            this.Parameters = parameters;
            this.Connection = connection;
        }

        /// <summary>
        /// Logs the parser's original statement text at info level through a new QueryLogger on
        /// each call.
        /// </summary>
        public void LogExecutedQuery()
        {
            QueryLogger report = new QueryLogger();

            report.Info(StringFormatter.Format("Executed query: [{0}]", new object[] { this.Parser.GetOriginal() }));
        }
    }
}
