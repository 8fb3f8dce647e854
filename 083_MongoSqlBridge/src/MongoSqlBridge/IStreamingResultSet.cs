/*
 * Result set filled by setting columns and rows, with paging and cursor reset.
 */
namespace MongoSqlBridge;

using EvdeFen.Sql;

internal interface IStreamingResultSet : IResultSet
{
  void SetColumnMetadata(ColumnInfo[] columns);

  void SetRows(ItemList<IhL> rows);

  bool HasMorePages();

  void ResetCursor();
}
