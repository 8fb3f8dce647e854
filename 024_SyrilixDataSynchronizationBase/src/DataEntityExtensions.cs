/*
 * Reads an entity into a table by calling Read with -1 as its second argument.
 */
using System.Data;

namespace Syrilix.Data.Synchronization.Base
{
    public static class DataEntityExtensions
    {
        public static void ReadAll(this IDataEntity entity, DataTable table)
        {
            entity.Read(table, -1);
        }
    }
}
