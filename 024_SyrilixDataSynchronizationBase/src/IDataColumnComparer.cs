/*
 * Compares two values, each with its column, so type-aware equality can be applied.
 */
using System.Data;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface IDataColumnComparer
    {
        bool AreEqual(DataColumn column1, object value1, DataColumn column2, object value2);
    }
}
