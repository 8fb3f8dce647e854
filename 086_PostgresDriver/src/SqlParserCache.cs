/*
 * Keys cached values by the parser's original text. Because the base class lowercases keys, texts
 * differing only in case share one entry. A null parser reads as default, stores nothing, and is
 * never contained.
 */
using EvdeFen.Sql;
namespace PostgresDriver {
  internal class SqlParserCache<TValue> : CaseInsensitiveCache<TValue> {
    public SqlParserCache(int b) : base(b) {
    }
    public TValue GetForParser(SqlParser b) {
      TValue f;
      if (b != null) {
        f = Get(b.GetOriginal());
      } else {
        f = default(TValue);
      }
      return f;
    }
    public void StoreForParser(SqlParser b, TValue f) {
      if (b == null) {
        return;
      }
      Add(b.GetOriginal(), f);
    }
    public bool ContainsForParser(SqlParser b) {
      bool f = b != null && ContainsKey(b.GetOriginal());
      return f;
    }
  }
}
