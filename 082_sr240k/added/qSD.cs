using System.Collections.Generic;

namespace sr240k {
  /// <summary>A map: w puts a value under a key, f gets it (the default when absent).</summary>
  internal sealed class qSD<K, V> {
    private readonly Dictionary<K, V> values = new Dictionary<K, V>();

    public void w(K key, V value) {
      values[key] = value;
    }

    public V f(K key) {
      V value;
      return key != null && values.TryGetValue(key, out value) ? value : default(V);
    }

    public bool ContainsKey(K key) {
      return key != null && values.ContainsKey(key);
    }
  }
}
