/*
 * Creates a table filler for a command on a given ADO.NET provider.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface ITableFillerFactory
    {
        ITableFiller Create(DbProviderFactory provider, DbCommand command);
    }
}
