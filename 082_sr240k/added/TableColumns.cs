using System;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>An indexed, read-only collection: H gives the item at an index.</summary>
  internal class FX<T> {
    protected readonly T[] items;

    public FX(T[] items) {
      this.items = items ?? new T[0];
    }

    public T H(int index) {
      return items[index];
    }
  }

  /// <summary>
  /// A table's columns: f the count, O the column of a name (any case; null when absent), rp
  /// whether a column takes its value from the server as an identity (auto-increment).
  /// </summary>
  internal sealed class TableColumns : FX<ColumnInfo> {
    public TableColumns(ColumnInfo[] columns) : base(columns) {
    }

    public int f() {
      return items.Length;
    }

    public bool rp(int index) {
      return items[index].GetIsAutoIncrement();
    }

    public ColumnInfo O(string name) {
      foreach (ColumnInfo column in items) {
        if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) return column;
      }
      return null;
    }
  }
}
