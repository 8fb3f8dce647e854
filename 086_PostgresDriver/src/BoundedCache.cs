/*
 * Stores values under normalized keys and evicts in insertion order once more than capacity keys
 * are queued. Add queues a key only when it is new, and when the queue grows past capacity the
 * oldest key is evicted through the OnEvict hook. Get and ContainsKey normalize and check keys the
 * same way Add does, so lookups match what was stored. Subclasses change key handling by
 * overriding NormalizeKey and IsValidKey, and react to removals through OnEvict and OnClear.
 */
using System.Collections.Generic;
namespace PostgresDriver {
  internal class BoundedCache<TKey, TValue> {
    private int capacity;
    private KeyValueMap<TKey,TValue> entries = new KeyValueMap<TKey,TValue>();
    /// <summary>
    /// Keys in first-added order. Re-adding an existing key or calling Get does not move it, so
    /// eviction order is by first insertion, not by use.
    /// </summary>
    private Queue<TKey> order = new Queue<TKey>();
    public BoundedCache(int b) {
      capacity = b;
    }
    protected internal virtual TKey NormalizeKey(TKey b) {
      TKey c = b;
      return c;
    }
    protected internal virtual bool IsValidKey(TKey b) {
      bool c = (object)b != null;
      return c;
    }
    /// <summary>
    /// OnEvict runs before entries.L, so an override can still read the value with Get, as
    /// PreparedStatementCache does.
    /// </summary>
    private void Evict(TKey b) {
      OnEvict(b);
      entries.L(b);
    }
    protected internal virtual void OnEvict(TKey b) {
    }
    protected internal virtual void OnClear(KeyValueMap<TKey,TValue> b) {
    }
    public void Add(TKey b, TValue c) {
      b = NormalizeKey(b);
      if (!IsValidKey(b)) {
        return;
      }
      // Comparing r() before and after Ak keeps an overwritten key from being queued twice. With
      // capacity 2, adding A, B and C queues all three and then evicts A. Only one key leaves per
      // Add.
      int f = entries.r();
      entries.Ak(b, c);
      if (f < entries.r()) {
        order.Enqueue(b);
      }
      if (order.Count > capacity) {
        TKey g = order.Dequeue();
        Evict(g);
      }
    }
    public TValue Get(TKey b) {
      b = NormalizeKey(b);
      TValue c;
      if (!IsValidKey(b)) {
        c = default(TValue);
      } else {
        TValue h;
        if (!entries.ContainsKey(b)) {
          h = default(TValue);
        } else {
          h = entries.a(b);
        }
        c = h;
      }
      return c;
    }
    public bool ContainsKey(TKey b) {
      b = NormalizeKey(b);
      bool c;
      if (!IsValidKey(b)) {
        c = false;
      } else {
        c = entries.ContainsKey(b);
      }
      return c;
    }
    /// <summary>
    /// OnClear sees the entries before they are cleared. The order queue is cleared as well so it
    /// stays in step with the map.
    /// </summary>
    public void Clear() {
      OnClear(entries);
      entries.Clear();
      order.Clear();
    }
  }
}
