/*
 * Converts a value from the source column's type to the target column's type.
 */
using System.Data;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface IDataColumnConverter
    {
        object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value);
    }
}
