/*
 * Creates provider-specific commands and parameters without callers knowing the concrete provider.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface ICommandFactory
    {
        DbCommand CreateCommand();
        DbParameter CreateParameter();
    }
}
