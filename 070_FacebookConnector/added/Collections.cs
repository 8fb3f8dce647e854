using System.Collections.Generic;
using EvdeFen.Sql;
using rxo240o;

/// <summary>
/// The part's table of named entries (the engine's KeyValueMap; in the global namespace, where SchemaRegistry names it):
/// F puts, i reads (null for a missing key), S() counts, b() runs over the keys.
/// </summary>
internal class LookupTable<TKey, TValue> : KeyValueMap<TKey, TValue> {
  public void F(TKey key, TValue value) {
    Put(key, value);
  }

  public TValue i(TKey key) {
    return Get(key);
  }

  public int S() {
    return Count;
  }

  public bool ContainsKey(object key) {
    return key is TKey && Contains((TKey)key);
  }

  public FacebookConnector.KeyCursor b() {
    return new FacebookConnector.KeyCursor(new List<TKey>(Keys));
  }
}

namespace FacebookConnector {
  /// <summary>The part's map (the engine's KeyValueMap): F puts, i reads (null for a missing key), b() runs over the keys.</summary>
  internal class ParameterMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
    public void F(TKey key, TValue value) {
      Put(key, value);
    }

    public TValue i(TKey key) {
      return Get(key);
    }

    public KeyIterator b() {
      return new KeyIterator(new List<TKey>(Keys));
    }
  }

  /// <summary>The engine's forward iterator over keys: Rs() tells whether a key is left, Rt() returns it.</summary>
  internal class KeyIterator : JZh {
    public KeyIterator(System.Collections.IEnumerable items) : base(items) {
    }

    public bool Rs() {
      return WD();
    }

    public object Rt() {
      return We();
    }
  }

  /// <summary>The iterator LookupTable.b() gives (same walk as KeyIterator).</summary>
  internal class KeyCursor : KeyIterator {
    public KeyCursor(System.Collections.IEnumerable items) : base(items) {
    }
  }

  /// <summary>A list: Vl() counts, BO(i) reads, y(i, v) sets, L() enumerates.</summary>
  internal class StringList<T> : ItemList<T> {
    public int Vl() {
      return Count();
    }

    public T BO(int index) {
      return this[index];
    }

    public void y(int index, T value) {
      this[index] = value;
    }

    public StringEnumerator<T> L() {
      return new StringEnumerator<T>(this);
    }
  }

  internal class StringEnumerator<T> : JZl<T> {
    public StringEnumerator(IEnumerable<T> source) : base(source) {
    }
  }

  /// <summary>The rows an operation collects.</summary>
  internal class RowList<T> : ItemList<T> {
  }

  /// <summary>A list of objects: K() counts, C(i) and G(i) read.</summary>
  internal class ArrayCursor : ItemList<object> {
    public int K() {
      return Count();
    }

    public object C(int index) {
      return this[index];
    }

    public object G(int index) {
      return this[index];
    }
  }

  /// <summary>
  /// Names to values in the order they were put (response paths to column names, response headers): N puts, v reads
  /// (null for a missing name), K() counts, L() runs over the names.
  /// </summary>
  internal class NameValueCollection : KeyValueMap<string, object> {
    private readonly List<string> order = new List<string>();

    public NameValueCollection() : base(System.StringComparer.OrdinalIgnoreCase) {
    }

    public void N(string name, object value) {
      if (!ContainsKey(name)) {
        order.Add(name);
      }
      Put(name, value);
    }

    public object v(string name) {
      return Get(name);
    }

    public int K() {
      return Count;
    }

    public KeyIterator L() {
      return new KeyIterator(new List<string>(order));
    }
  }

  /// <summary>The engine's string builder: RO appends, D() is the length, D(n) cuts it to n.</summary>
  internal class StringJoiner : JZB {
    public StringJoiner() {
    }

    public StringJoiner(int capacity) : base(capacity) {
    }

    public StringJoiner RO(string value) {
      We(value);
      return this;
    }

    public StringJoiner RO(char value) {
      We(value);
      return this;
    }

    public StringJoiner RO(object value) {
      We(global::System.Convert.ToString(value, global::System.Globalization.CultureInfo.InvariantCulture));
      return this;
    }

    /// <summary>Where text first stands in the joined text, or -1.</summary>
    public int H(string text) {
      return ToString().IndexOf(text, global::System.StringComparison.Ordinal);
    }

    public int D() {
      return F();
    }

    public void D(int length) {
      G(length);
    }
  }
}
