/*
 * Builds and runs one command group for a set of keys, on a connection supplied by the job
 * environment. Run applies the translated clauses to the keys and values, flattens the resulting
 * group into a QueryRunner and keeps the reply buffer. GetResult and GetContext then expose that
 * buffer and group.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal sealed class QueryJob : IQueryJob
    {
        public ItemList<String> Keys;
        public ItemList<String> Values;

        private QueryTranslator Parser;
        private QueryParameterCollection Parameters;
        private long QueryTimeout;

        private ReadBuffer result;
        private QueryGroup group;

        public QueryJob(long queryTimeout, ItemList<String> keys, ItemList<String> values, QueryParameterCollection parameters,
            ConnectionSettings2 config, QueryTranslator parser)
        {
            Keys = keys;
            Values = values;

            Parser = parser;
            Parameters = parameters;
            QueryTimeout = queryTimeout;

            group = new QueryGroup(queryTimeout, config);
        }

        /// <summary>
        /// Null until Run has completed.
        /// </summary>
        public ReadBuffer GetResult()
        {
            return result;
        }

        public QueryGroup GetContext()
        {
            return group;
        }

        public String GetJobName()
        {
            return "QueryJob";
        }

        public void Run(IJobRequest env)
        {
            this.Parser.ApplyClauses(group, Keys, Values, Parameters);
            // The request's connection is cast to RedisConnection, so Run needs a request that
            // supplies one.
            QueryRunner runner = new QueryRunner(this.QueryTimeout, (RedisConnection)env.GetConnection());
            this.AddCommands(group, runner);
            this.result = runner.CreateQueryContext();
        }

        /// <summary>
        /// Flattens depth-first: nested groups are expanded in place. Each argument array of a
        /// plain command becomes its own runner command of the same kind, so a command with 3
        /// argument arrays adds 3 commands.
        /// </summary>
        private void AddCommands(QueryGroup node, QueryRunner runner)
        {
            ItemList<RedisCommand> commands = node.GetChildren();
            int i = 0;
            while(i < commands.Size())
            {
                RedisCommand command = commands.Get(i);
                if(command is QueryGroup)
                {
                    this.AddCommands((QueryGroup)command, runner);
                }
                else
                {
                    ItemList<string[]> arguments = command.GetArgumentList();
                    int j = 0;
                    while(j < arguments.Size())
                    {
                        runner.AddCommand(command.GetKind(), arguments.Get(j));
                        j++;
                    }
                }
                i++;
            }
        }
    }
}
