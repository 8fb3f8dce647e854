using System.Collections.Generic;

/// <summary>
/// The engine's list: a List with the Get/Set/Size accessors the providers call. In the global namespace: the
/// provider parts name it from their own namespaces without importing EvdeFen.Sql (210 files, 16 parts), and the
/// engine's interfaces (IDataConnection) return it.
/// </summary>
public class ItemList<T> : List<T> {
	public ItemList() {
	}

	public ItemList(IEnumerable<T> items) : base(items) {
	}

	public T Get(int index) {
		return this[index];
	}

	public void Set(int index, T value) {
		this[index] = value;
	}

	public int Size() {
		return Count;
	}
}
