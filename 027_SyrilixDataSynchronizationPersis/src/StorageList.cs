/*
 * Presents an IStorage as an IList: adding and removing items go straight to the storage, and
 * every read enumerates storage.Items again. ReadOnly guards only Add and both Save overloads,
 * which then return silently; Clear, Remove and RemoveAt always reach the storage. Inserting at a
 * position and replacing elements are not supported.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.Persistence
{   
    internal class StorageList<T> : IList<T>
    {
        private readonly IStorage<T> _storage;

        public StorageList(IStorage<T> storage)
        {
            _storage = storage;
        }

        private IEnumerable<T> Items => _storage.Items;

        public bool ReadOnly { get; set; }

        public void Add(T item)
        {
            Save(item);
        }

        public void Clear()
        {
            _storage.Clear();
        }

        public bool Contains(T item)
        {
            return Items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // CopyTo, Count, IndexOf and the indexer each walk the storage's items again, so
            // positions follow the storage's current order.
            Items.ToList().CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            _storage.Remove(item);
            // Returns true whether or not the item was present.
            return true;
        }

        public int Count => Items.Count();

        public bool IsReadOnly => ReadOnly;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return Items.ToList().IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            throw new global::System.NotSupportedException("Insertion of elements is not supported by the collection!");
        }

        public void RemoveAt(int index)
        {
            // An index outside the item range makes ElementAt throw ArgumentOutOfRangeException
            // before the storage is touched.
            _storage.Remove(Items.ElementAt(index));
        }

        public T this[int index]
        {
            get { return Items.ElementAt(index); }
            set { throw new global::System.NotSupportedException("Overriding elements is not supported by the collection!"); }
        }

        public void Save(T item)
        {
            if (ReadOnly)
            {
                // When read-only, the call is ignored without an error, so callers cannot tell
                // whether the item was stored.
                return;
            }

            _storage.Save(item);
        }

        public void Save()
        {
            if (ReadOnly)
            {
                return;
            }

            _storage.Save();
        }

        public void Reload(bool logSuccess = true)
        {
            _storage.Reload(logSuccess);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }   
    }
}
