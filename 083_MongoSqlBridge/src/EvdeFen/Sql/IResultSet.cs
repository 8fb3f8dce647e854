/*
 * Row cursor: moves back, forward or to an absolute row, reads values by column index, and accepts
 * next-page watchers.
 */
namespace EvdeFen.Sql;

public interface IResultSet
{
  /// <summary>
  /// Moves to the previous row
  /// </summary>
  bool Previous();
  bool Next();
  bool Absolute(int row);
  void Close();
  ColumnInfo[] GetMetadata();
  object GetValue(int colIndex);
  object GetValue(int colIndex, int dataType);
  int GetColumnCount();
  int GetRowsAffected();
  void AddNextPageWatcher(INextPageWatcher watcher);
}
