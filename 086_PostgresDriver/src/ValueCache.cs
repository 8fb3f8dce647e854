/*
 * Process-wide map from CacheKey to object, reached through the static Instance and seeded with a
 * DefaultCacheValue under CacheKey.Default when the type is initialized. Setting null sends the
 * key to entries.L instead of storing it, and GetValue returns null for absent keys.
 */
using EvdeFen.Sql;

namespace PostgresDriver {
  internal partial class ValueCache {
    public static ValueCache Instance;
    public static object SyncRoot;
    static ValueCache() {
      Instance = new ValueCache();
      SyncRoot = new object();
      Instance.SetValue(CacheKey.Default, new DefaultCacheValue());
    }
    public void SetValue(CacheKey a, object b) {
      bool c = b == null;
      if (c) {
        this.entries.L(a);
      } else {
        this.entries.Ak(a, b);
      }
    }
    public object GetValue(CacheKey a) {
      object b = this.entries.ContainsKey(a) ? this.entries.a(a) : null;
      return b;
    }
    private KeyValueMap<CacheKey, object> entries = new KeyValueMap<CacheKey, object>();
  }
}
