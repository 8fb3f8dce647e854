using System.Collections.Generic;

/// <summary>
/// The engine's map, in the global namespace like ItemList: the provider parts (058, 062, 072, 086) name it from
/// their own namespaces. A Dictionary with the plain-named readers the parts call: Get gives the default value for a
/// missing key, Put sets, Contains is ContainsKey. Each part's obfuscated names for the same operations belong in
/// that part's project, as extension methods over this class.
/// </summary>
public class KeyValueMap<TKey, TValue> : Dictionary<TKey, TValue> {
	public KeyValueMap() {
	}

	public KeyValueMap(IEqualityComparer<TKey> comparer) : base(comparer) {
	}

	public TValue Get(TKey key) {
		TValue value;
		return key != null && TryGetValue(key, out value) ? value : default(TValue);
	}

	public void Put(TKey key, TValue value) {
		this[key] = value;
	}

	public bool Contains(TKey key) {
		return key != null && ContainsKey(key);
	}

	public int Size() {
		return Count;
	}
}
