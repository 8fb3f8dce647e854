/*
 * Chooses how a command's results are loaded into a table: a data-reader filler when the ODBC
 * driver settings for the command's connection ask for it, otherwise an adapter-based filler built
 * through the injected adapter factory.
 */
using System.Data.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class TableFillerFactory : ITableFillerFactory
  {
    private readonly IAdapterFactory _adapterFactory;

    public TableFillerFactory(IAdapterFactory adapterFactory)
    {
      _adapterFactory = adapterFactory;
    }

    public ITableFiller Create(DbProviderFactory provider, DbCommand command)
    {
      if (ProviderConfiguration.UseDataReader(command))
      {
        return new DataReaderTableFiller(command);
      }

      return new DataAdapterTableFiller(provider, command, _adapterFactory);
    }
  }
}
