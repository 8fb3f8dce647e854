using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace AnalyticsConnector {
  /// <summary>The part's list (the engine's ItemList): Ex counts, VY reads, t walks, n copies into an array.</summary>
  internal class ObjectList<T> : ItemList<T> {
    public int Ex() {
      return Count();
    }

    public T VY(int index) {
      return this[index];
    }

    public ListEnumerator<T> t() {
      return new ListEnumerator<T>(GetEnumerator());
    }

    public T[] n(Type elementType) {
      return ToArray(elementType);
    }
  }

  /// <summary>Walks a list: MoveNext, then Current (or get_Current()); the callers dispose it.</summary>
  internal sealed class ListEnumerator<T> : IDisposable {
    private readonly IEnumerator<T> items;

    /// <summary>The item MoveNext moved to.</summary>
    public T Current;

    public ListEnumerator(IEnumerator<T> items) {
      this.items = items;
    }

    public bool MoveNext() {
      bool moved = items.MoveNext();
      Current = moved ? items.Current : default(T);
      return moved;
    }

    public T get_Current() {
      return Current;
    }

    public void Dispose() {
      items.Dispose();
    }
  }

  /// <summary>
  /// A map of names (in any case) to values (the engine's KeyValueMap) that keeps the order they were put: a puts, p
  /// reads (null when missing), g counts, y walks the names.
  /// </summary>
  internal class JsonFieldMap : KeyValueMap<string, object> {
    private readonly List<string> names = new List<string>();

    public JsonFieldMap() : base(StringComparer.OrdinalIgnoreCase) {
    }

    public void a(string name, object value) {
      if (!ContainsKey(name)) {
        names.Add(name);
      }
      Put(name, value);
    }

    public object p(string name) {
      return Get(name);
    }

    public int g() {
      return Count;
    }

    public string[] Names() {
      return names.ToArray();
    }

    public EntryIterator y() {
      return new EntryIterator(Names());
    }
  }

  /// <summary>Walks a map's names: sY moves on, sC is the current name.</summary>
  internal sealed class EntryIterator {
    private readonly string[] names;
    private int index = -1;

    public EntryIterator(string[] names) {
      this.names = names;
    }

    public bool sY() {
      return ++index < names.Length;
    }

    public object sC() {
      return names[index];
    }
  }

  /// <summary>A list of named items: W tells whether one has the name (in any case), p reads by index, B is the list.</summary>
  internal class CollectionWrapper<T> : ObjectList<T> {
    private readonly Func<T, string> nameOf;

    public CollectionWrapper(Func<T, string> nameOf) {
      this.nameOf = nameOf;
    }

    public bool W(string name) {
      return IndexOf(name) >= 0;
    }

    public T p(int index) {
      return this[index];
    }

    public ObjectList<T> B() {
      return this;
    }

    protected int IndexOf(string name) {
      for (int i = 0; i < Count(); i++) {
        if (ConnectionStringParser2.yi(nameOf(this[i]), name)) {
          return i;
        }
      }
      return -1;
    }
  }

  /// <summary>
  /// The columns of a table: u lists them, i counts, l reads by index, t names by index, y finds one by name (an error
  /// when there is none), Dk reads a column's extra information.
  /// </summary>
  internal class ColumnCatalog : CollectionWrapper<ColumnInfo> {
    public ColumnCatalog() : base(column => column.GetColumnName()) {
    }

    public ColumnCatalog(IEnumerable<ColumnInfo> columns) : this() {
      foreach (ColumnInfo column in columns) {
        Add(column);
      }
    }

    public ColumnInfo[] u() {
      return ToArray(typeof(ColumnInfo));
    }

    public int i() {
      return Count();
    }

    public ColumnInfo l(int index) {
      return p(index);
    }

    public string t(int index) {
      return p(index).GetColumnName();
    }

    public ColumnInfo y(string name) {
      int index = IndexOf(name);
      if (index < 0) {
        throw new ApiException("500", "Invalid column name: " + name);
      }
      return p(index);
    }

    public string Dk(string name, string info) {
      return y(name).GetExtraInfo(info);
    }

    public string Dk(int index, string info) {
      return p(index).GetExtraInfo(info);
    }
  }

  /// <summary>A record's values at one time (the engine's map): g counts a name's values, W reads its first.</summary>
  internal class RecordValues : KeyValueMap<string, List<string>> {
    public RecordValues() : base(StringComparer.OrdinalIgnoreCase) {
    }

    public int g(string name) {
      List<string> list = Get(name);
      return list == null ? 0 : list.Count;
    }

    public string W(string name) {
      List<string> list = Get(name);
      return list != null && list.Count > 0 ? list[0] : null;
    }
  }

  /// <summary>A list of record values (RecordValues): Q counts, K reads.</summary>
  internal class DefaultOptions : ItemList<RecordValues> {
    public int Q() {
      return Count();
    }

    public RecordValues K(int index) {
      return this[index];
    }
  }

  /// <summary>The objects a query's operations share (the engine's map; bJ puts, Is reads).</summary>
  internal class StateStore : KeyValueMap<string, object> {
    public StateStore() : base(StringComparer.OrdinalIgnoreCase) {
    }

    public void bJ(string name, object value) {
      Put(name, value);
    }

    public object Is(string name) {
      return Get(name);
    }
  }

  /// <summary>The part's names for the engine's list and map members.</summary>
  internal static class CollectionCalls {
    /// <summary>Adds an item.</summary>
    public static void n<T>(this ItemList<T> list, T item) {
      list.Add(item);
    }

    public static T W<T>(this ItemList<T> list, int index) {
      return list[index];
    }

    public static int l<T>(this ItemList<T> list) {
      return list.Count();
    }

    /// <summary>Whether the list holds an item equal to value.</summary>
    public static bool Contains<T>(this ItemList<T> list, object value) {
      foreach (T item in list) {
        if (Equals(item, value)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>The value of a key (the default when missing).</summary>
    public static V n<K, V>(this KeyValueMap<K, V> map, K key) {
      return map.Get(key);
    }

    public static void t<K, V>(this KeyValueMap<K, V> map, K key, V value) {
      map.Put(key, value);
    }

    public static int t<K, V>(this KeyValueMap<K, V> map) {
      return map.Count;
    }
  }
}
