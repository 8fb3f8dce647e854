using System.Collections.Generic;
using EvdeFen.Sql;
using rxo240o;

namespace MailChimpConnector {
  /// <summary>
  /// The part's map (the engine's KeyValueMap): G puts, w reads (null for a missing key), b counts.
  /// </summary>
  internal class FilterDictionary<TKey, TValue> : KeyValueMap<TKey, TValue> {
    public void G(TKey key, TValue value) {
      Put(key, value);
    }

    public TValue w(TKey key) {
      return Get(key);
    }

    public int b() {
      return Count;
    }

    public bool ContainsKey(object key) {
      return key is TKey && Contains((TKey)key);
    }
  }

  /// <summary>
  /// A map of names to values: e puts, S reads (null for a missing name), h() runs over the names.
  /// </summary>
  internal class ColumnValueMap : KeyValueMap<string, object> {
    public void e(string name, object value) {
      Put(name, value);
    }

    public object S(string name) {
      return Get(name);
    }

    public bool ContainsKey(object name) {
      return name is string && Contains((string)name);
    }

    public RowEnumerator h() {
      return new RowEnumerator(new List<string>(Keys));
    }
  }

  /// <summary>The engine's forward iterator: Jp() tells whether an item is left, Js() returns it.</summary>
  internal class RowEnumerator : JZh {
    public RowEnumerator(IEnumerable<string> items) : base(items) {
    }

    public bool Jp() {
      return WD();
    }

    public object Js() {
      return We();
    }
  }

  /// <summary>A list: oM() counts, nT(i) reads, j() enumerates.</summary>
  internal class UniqueList<T> : ItemList<T> {
    public int oM() {
      return Count();
    }

    public T nT(int index) {
      return this[index];
    }

    public StringEnumerator<T> j() {
      return new StringEnumerator<T>(this);
    }
  }

  internal class StringEnumerator<T> : JZl<T> {
    public StringEnumerator(IEnumerable<T> source) : base(source) {
    }
  }

  /// <summary>A list of objects: x() counts, j(i) reads.</summary>
  internal class LowerNameSet : ItemList<object> {
    public int x() {
      return Count();
    }

    public object j(int index) {
      return this[index];
    }
  }

  /// <summary>A list that takes its items as objects: l() counts.</summary>
  internal class RequestList<T> : ItemList<T> {
    public void Add(object item) {
      base.Add((T)item);
    }

    public int l() {
      return Count();
    }
  }

  /// <summary>The engine's string builder: JT appends, O() is the length.</summary>
  internal class StringAccumulator : JZB {
    public StringAccumulator JT(string value) {
      We(value);
      return this;
    }

    public int O() {
      return F();
    }
  }
}
