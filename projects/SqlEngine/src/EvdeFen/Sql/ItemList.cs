using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The engine's list, in the global namespace: the provider parts name it from their own namespaces without
/// importing EvdeFen.Sql (210 files, 16 parts), and the engine's interfaces (IDataConnection) return it. It holds the
/// plain-named members the parts call (Count is a method here, as the parts call it); each part's obfuscated names
/// for the same operations belong in that part's project, as extension methods over this class.
/// </summary>
public class ItemList<T> : IEnumerable<T> {
	private readonly List<T> items;

	public ItemList() {
		items = new List<T>();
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

	public IEnumerator<T> GetEnumerator() {
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
