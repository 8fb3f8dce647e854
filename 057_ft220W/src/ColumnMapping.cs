using EvdeFen.Sql;

namespace ft220W {
  using EvdeFen.Sql;

  internal sealed class ColumnMapping {
    public ColumnInfo n;
    public ColumnInfo q;
    public int y;

    public ColumnMapping(ColumnInfo source, ColumnInfo destination, int flags) {
      this.n = source;
      this.q = destination;
      this.y = flags;
    }

    public bool O(int flag) {
      // True when any bit of the given mask is set in the stored flags; a negative mask or flags
      // value can make this false even when bits overlap.
      return (this.y & flag) > 0;
    }
  }
}
