using System.Collections.Generic;
using EvdeFen.Sql;

namespace dno220X
{
    /// <summary>The part's list: the engine's ItemList with the names the part calls.</summary>
    internal class qTd<T> : ItemList<T>
    {
        public qTd() { }
        public qTd(int capacity) : base(capacity) { }
        public void CopyTo(T[] array) { CopyTo(array, 0); }
        public qTd(IEnumerable<T> items) : base(items) { }

        public int M() { return Count(); }
        public T K(int index) { return Get(index); }
        public T Q(int index) { return Get(index); }
        public void y(int index) { RemoveAt(index); }
        public qTd<T> Clone() { return new qTd<T>(this); }
        public void Add(object item) { base.Add((T)item); }
        public bool Contains(object item) { return base.Contains((T)item); }
        public void Remove(object item) { base.Remove((T)item); }

        /// <summary>Inserts an item at a position.</summary>
        public void n(T item, int index) { Insert(index, item); }

        /// <summary>The last item.</summary>
        public T A() { return Get(Count() - 1); }
    }

    /// <summary>The part's second list name: the engine's ItemList with the names the part calls.</summary>
    internal class fiB<T> : ItemList<T>
    {
        public fiB() { }
        public fiB(IEnumerable<T> items) : base(items) { }

        public int Ha() { return Count(); }
        public T Xa(int index) { return Get(index); }
        public void p(int index, T item) { Set(index, item); }
        public void y(int index, T item) { Insert(index, item); }

        /// <summary>Walks the items.</summary>
        public qGB<T> j() { return new qGB<T>(GetEnumerator()); }
        public void Add(object item) { base.Add((T)item); }
        public void y(int index) { RemoveAt(index); }
    }

    /// <summary>A stack of values (formula nesting levels).</summary>
    internal class qGx<T> : ItemList<T>
    {
        /// <summary>Pushes a value.</summary>
        public void F(T item) { Add(item); }

        /// <summary>Pops the top value.</summary>
        public T C() { T item = g(); RemoveAt(Count() - 1); return item; }

        /// <summary>The top value.</summary>
        public T g() { return Get(Count() - 1); }

        /// <summary>The number of values.</summary>
        public int v() { return Count(); }
    }

    /// <summary>Walks the items of a list.</summary>
    internal sealed class qGB<T> : System.IDisposable
    {
        private readonly IEnumerator<T> items;

        public qGB(IEnumerator<T> items) { this.items = items; }

        public bool MoveNext() { return items.MoveNext(); }
        public T Current { get { return items.Current; } }
        public void Dispose() { items.Dispose(); }
    }

    /// <summary>The part's map: the engine's KeyValueMap with the names the part calls.</summary>
    internal class fzv<TKey, TValue> : KeyValueMap<TKey, TValue>
    {
        public void d(TKey key, TValue value) { Put(key, value); }
        public TValue p(TKey key) { return Get(key); }
        public bool ContainsKey(object key) { return base.ContainsKey((TKey)key); }
        public int e() { return Count; }
        public TValue e(TKey key) { return Get(key); }
        public void l(TKey key) { Remove(key); }

        /// <summary>Walks the keys.</summary>
        public qTC K() { return new qTC(new System.Collections.Generic.List<TKey>(Keys)); }
    }
}
