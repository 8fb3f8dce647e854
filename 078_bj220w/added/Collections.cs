using System;
using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// The part's list, on the engine's ItemList: cR counts, uH reads at an index, X walks the items, Q adds all of
    /// another list, J inserts at an index, r removes at an index, G copies the items into an array of a type.
    /// </summary>
    internal class VBA<T> : ItemList<T> {
        public VBA() {
        }

        public VBA(int capacity) : base(capacity) {
        }

        public int cR() {
            return Size();
        }

        public T uH(int index) {
            return Get(index);
        }

        public SnapshotEnumerator<T> X() {
            return new SnapshotEnumerator<T>(this);
        }

        public void Q(IEnumerable<T> items) {
            foreach (T item in items) {
                Add(item);
            }
        }

        public void J(int index, T item) {
            Insert(index, item);
        }

        public T r(int index) {
            T item = Get(index);
            RemoveAt(index);
            return item;
        }

        public T[] G(Type elementType) {
            return ToArray(elementType);
        }


        /// <summary>Puts an item at an index.</summary>
        internal void F(int index, T item)
        {
            this[index] = item;
        }

    }

    /// <summary>
    /// A forward walk over a snapshot of a list's items (Current and get_Current give the item at the position;
    /// callers read both, so Current is a field).
    /// </summary>
    internal sealed class SnapshotEnumerator<T> : IEnumerator<T> {
        private readonly List<T> items;
        private int position = -1;

        public T Current;

        public SnapshotEnumerator(IEnumerable<T> source) {
            items = new List<T>(source);
        }

        T IEnumerator<T>.Current {
            get { return Current; }
        }

        object IEnumerator.Current {
            get { return Current; }
        }

        public T get_Current() {
            return Current;
        }

        public bool MoveNext() {
            position++;
            bool more = position < items.Count;
            Current = more ? items[position] : default(T);
            return more;
        }

        public void Reset() {
            position = -1;
            Current = default(T);
        }

        public void Dispose() {
        }
    }

    /// <summary>
    /// The part's map, on the engine's KeyValueMap: eZ puts, F reads (the default when missing), d removes, N counts,
    /// p gives the values, E walks the keys.
    /// </summary>
    internal class NjI<TKey, TValue> : KeyValueMap<TKey, TValue> {
        public void eZ(TKey key, TValue value) {
            Put(key, value);
        }

        public TValue F(TKey key) {
            return Get(key);
        }

        public void d(TKey key) {
            Remove(key);
        }

        public int N() {
            return Count;
        }

        public VBA<TValue> p() {
            VBA<TValue> values = new VBA<TValue>();
            values.Q(Values);
            return values;
        }

        public KeyEnumerator E() {
            return new KeyEnumerator(new List<TKey>(Keys));
        }

        /// <summary>A walk over a snapshot of the keys (also enumerable as keys).</summary>
        public KeyEnumerator<TKey> b() {
            return new KeyEnumerator<TKey>(new List<TKey>(Keys));
        }

        public virtual object Clone() {
            NjI<TKey, TValue> copy = new NjI<TKey, TValue>();
            foreach (KeyValuePair<TKey, TValue> entry in this) {
                copy.Put(entry.Key, entry.Value);
            }
            return copy;
        }

    }

    /// <summary>
    /// A forward walk over a snapshot of keys: WD tells whether one is left, Wq takes it.
    /// </summary>
    internal class KeyEnumerator {
        private readonly IList keys;
        private int position;

        public KeyEnumerator(IList keys) {
            this.keys = keys;
        }

        public bool WD() {
            return position < keys.Count;
        }

        public object Wq() {
            return keys[position++];
        }
    }
}

namespace bj220w {
    /// <summary>
    /// The part's sorted map (its keys in the order of the comparer it is given): MT reads (the default when
    /// missing), xg puts.
    /// </summary>
    internal class NjK<TKey, TValue> : SortedDictionary<TKey, TValue> {
        public NjK(IComparer<TKey> comparer) : base(comparer) {
        }

        public TValue MT(TKey key) {
            TValue value;
            TryGetValue(key, out value);
            return value;
        }

        public void xg(TKey key, TValue value) {
            this[key] = value;
        }

        /// <summary>How many entries the map holds.</summary>
        internal int V()
        {
            return Count;
        }
    }
}

namespace bj220w {
    /// <summary>A walk over a snapshot of keys of a type, that also enumerates them.</summary>
    internal sealed class KeyEnumerator<T> : KeyEnumerator, IEnumerable<T> {
        private readonly List<T> items;

        public KeyEnumerator(List<T> keys) : base(keys) {
            items = keys;
        }

        public IEnumerator<T> GetEnumerator() {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
