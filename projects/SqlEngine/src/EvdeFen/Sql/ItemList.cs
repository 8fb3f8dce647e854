using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The engine's list, in the global namespace: the provider parts name it from their own namespaces without
/// importing EvdeFen.Sql (210 files, 16 parts), and the engine's interfaces (IDataConnection) return it. It holds the
/// plain-named members the parts call (Count is a method here, as the parts call it); each part's obfuscated names
/// for the same operations belong in that part's project, as extension methods over this class.
/// </summary>
public class ItemList<T> : IList<T> {
	private readonly List<T> items;

	public ItemList() {
		items = new List<T>();
	}

	public ItemList(int capacity) {
		items = new List<T>(capacity);
	}

	public ItemList(IEnumerable<T> source) {
		items = new List<T>(source);
	}

	public void Add(T item) {
		items.Add(item);
	}

	public T Get(int index) {
		return items[index];
	}

	public void Set(int index, T value) {
		items[index] = value;
	}

	public int Size() {
		return items.Count;
	}

	public int Count() {
		return items.Count;
	}

	public bool Contains(T item) {
		return items.Contains(item);
	}

	public void RemoveAt(int index) {
		items.RemoveAt(index);
	}

	public void Clear() {
		items.Clear();
	}

	/// <summary>
	/// The items as an array of elementType (which T must be assignable to).
	/// </summary>
	public T[] ToArray(Type elementType) {
		T[] rc = (T[])Array.CreateInstance(elementType, items.Count);
		items.CopyTo(rc);
		return rc;
	}

	public int IndexOf(T item) {
		return items.IndexOf(item);
	}

	public void Insert(int index, T item) {
		items.Insert(index, item);
	}

	public bool Remove(T item) {
		return items.Remove(item);
	}

	public void CopyTo(T[] array, int arrayIndex) {
		items.CopyTo(array, arrayIndex);
	}

	public T this[int index] {
		get { return items[index]; }
		set { items[index] = value; }
	}

	int ICollection<T>.Count {
		get { return items.Count; }
	}

	bool ICollection<T>.IsReadOnly {
		get { return false; }
	}

	public IEnumerator<T> GetEnumerator() {
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
