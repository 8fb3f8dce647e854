/*
 * Creates a data adapter for a command from a given ADO.NET provider factory.
 */
using System.Data.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface IAdapterFactory
    {
        DbDataAdapter CreateAdapter(DbProviderFactory provider, DbCommand command);
    }
}
