/*
 * Supplies the insert, update and delete commands a data adapter needs to write changes back.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface ICommandBuilder
    {
        DbCommand GetInsertCommand();
        DbCommand GetUpdateCommand();
        DbCommand GetDeleteCommand();
    }
}
