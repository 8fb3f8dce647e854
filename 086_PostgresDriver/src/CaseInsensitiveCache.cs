/*
 * Makes string keys case-insensitive by lowercasing them, so "Users" and "USERS" share one entry.
 * Null and empty keys are ignored.
 */
namespace PostgresDriver {
  internal class CaseInsensitiveCache<TValue> : BoundedCache<string,TValue> {
    public CaseInsensitiveCache(int b) : base(b) {
    }
    protected internal override string NormalizeKey(string b) {
      string c = b == null ? null : b.ToLower();
      return c;
    }
    protected internal override bool IsValidKey(string b) {
      bool c = b != null && b.Length > 0;
      return c;
    }
  }
}
