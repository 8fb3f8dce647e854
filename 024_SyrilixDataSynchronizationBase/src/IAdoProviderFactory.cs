/*
 * Resolves an ADO.NET provider factory from a provider invariant name.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface IAdoProviderFactory
    {
        DbProviderFactory GetProvider(string invariantName);
    }
}
