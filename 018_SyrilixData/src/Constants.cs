/*
 * Holds one shared constant, the column name "Row".
 */
namespace Syrilix.Data
{
    internal class Constants
    {
        internal const string ColumnNameRow = "Row";
    }
}
