/*
 * Puts a DbCommandBuilder behind ICommandBuilder and passes each Get*Command call straight to it.
 * When the wrapped builder is null, every call returns null instead of throwing.
 */
using System.Data.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class CommandBuilderAdapter : ICommandBuilder
    {
        private readonly DbCommandBuilder _commandBuilder;

        public CommandBuilderAdapter(DbCommandBuilder commandBuilder)
        {
            _commandBuilder = commandBuilder;
        }

        public DbCommand GetUpdateCommand()
        {
            return _commandBuilder?.GetUpdateCommand();
        }

        public DbCommand GetDeleteCommand()
        {
            return _commandBuilder?.GetDeleteCommand();
        }

        public DbCommand GetInsertCommand()
        {
            return _commandBuilder?.GetInsertCommand();
        }
    }
}
