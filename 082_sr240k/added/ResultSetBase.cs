using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// The base of the part's result sets that do not read rows from the server (a message, a
  /// count of rows changed): each answers the whole of IResultSet itself.
  /// </summary>
  internal abstract class ResultSetBase : IResultSet {
    public abstract bool Previous();
    public abstract bool Next();
    public abstract bool Absolute(int row);
    public abstract void Close();
    public abstract ColumnInfo[] GetMetadata();
    public abstract object GetValue(int colIndex);
    public abstract object GetValue(int colIndex, int dataType);
    public abstract int GetColumnCount();
    public abstract int GetRowsAffected();
    public abstract void AddNextPageWatcher(INextPageWatcher watcher);
  }
}
