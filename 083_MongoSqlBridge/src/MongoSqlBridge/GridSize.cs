/*
 * Holds a row count and a column count as plain mutable fields.
 */
using System.Data.Common;

namespace MongoSqlBridge
{
    sealed class GridSize
    {
        public int Rows;
        public int Columns;
    }
}
