using System;
using System.Collections.Generic;

namespace sr240k {
  /// <summary>
  /// This part's name for the engine's list (ItemList): the part's own names for its operations
  /// stand in OtWNames, so they also work on the lists the engine's interfaces return.
  /// </summary>
  internal class OtW<T> : ItemList<T> {
  }

  /// <summary>
  /// The part's names for the list operations: AI the count, EF the item at an index, O(type)
  /// the items as an array of that element type (b: of the list's own type), O() an enumerator
  /// over them.
  /// </summary>
  internal static class OtWNames {
    public static int AI<T>(this ItemList<T> list) {
      return list.Size();
    }

    public static T EF<T>(this ItemList<T> list, int index) {
      return list.Get(index);
    }

    public static T[] O<T>(this ItemList<T> list, Type elementType) {
      return list.ToArray(elementType);
    }

    /// <summary>The items as an array.</summary>
    public static T[] b<T>(this ItemList<T> list) {
      return list.ToArray(typeof(T));
    }

    public static qIP<T> O<T>(this ItemList<T> list) {
      return new qIP<T>(list.GetEnumerator());
    }
  }

  /// <summary>
  /// Steps through a list: MoveNext advances, Current is the item reached.
  /// </summary>
  internal sealed class qIP<T> : IDisposable {
    private readonly IEnumerator<T> inner;

    public qIP(IEnumerator<T> inner) {
      this.inner = inner;
    }

    public bool MoveNext() {
      return inner.MoveNext();
    }

    public T Current {
      get { return inner.Current; }
    }

    public void Dispose() {
      inner.Dispose();
    }
  }

  /// <summary>
  /// An indexed list: w the count, R the item at an index; foreach walks it in order.
  /// </summary>
  internal sealed class qIV<T> : IEnumerable<T> {
    private readonly List<T> items = new List<T>();

    public IEnumerator<T> GetEnumerator() {
      return items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return items.GetEnumerator();
    }

    public void Add(T item) {
      items.Add(item);
    }

    public void Clear() {
      items.Clear();
    }

    public int w() {
      return items.Count;
    }

    public T R(int index) {
      return items[index];
    }
  }
}
