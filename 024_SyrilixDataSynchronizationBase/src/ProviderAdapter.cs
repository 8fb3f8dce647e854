/*
 * Exposes a DbProviderFactory as an ICommandFactory. It forwards command and parameter creation to
 * the factory, so generated SQL uses the provider's own DbCommand and DbParameter types.
 */
using System.Data.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class ProviderAdapter : ICommandFactory
    {
        private readonly DbProviderFactory _provider;

        public ProviderAdapter(DbProviderFactory provider)
        {
            _provider = provider;
        }

        public DbCommand CreateCommand()
        {
            return _provider.CreateCommand();
        }

        public DbParameter CreateParameter()
        {
            return _provider.CreateParameter();
        }
    }
}
