namespace App.BingAdo {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using EvdeFen.Sql;

	/// <summary>A list of values of one type: the engine's ItemList.</summary>
	internal class ValueList<T> : ItemList<T> {
	}

	/// <summary>A list of values of one type (the response reader's row paths): the engine's ItemList.</summary>
	internal class TypedList<T> : ItemList<T> {
	}

	/// <summary>A list of objects: the engine's ItemList; w adds, D counts, F and c read, V walks it.</summary>
	internal class ObjectList : ItemList<object> {
		public ObjectList() {
		}

		public ObjectList(int capacity) : base(capacity) {
		}

		public void w(object item) {
			Add(item);
		}

		public int D() {
			return Count();
		}

		public object F(int index) {
			return Get(index);
		}

		public object c(int index) {
			return Get(index);
		}

		public KeyEnumerator V() {
			return new KeyEnumerator(this);
		}
	}

	/// <summary>
	/// A list of values (a row of the response reader: one cell per column index, a cell with several values is itself
	/// a MessageList): the engine's ItemList; Set takes the value first, EnsureSize pads with empty cells.
	/// </summary>
	internal class MessageList : ItemList<object> {
		public void Set(object value, int index) {
			base.Set(index, value);
		}

		public void EnsureSize(int size) {
			while (Count() < size) {
				Add(null);
			}
		}

		public int D() {
			return Count();
		}

		public object c(int index) {
			return Get(index);
		}
	}

	/// <summary>A map from names (any case) to values: the engine's KeyValueMap; Set puts.</summary>
	internal class ItemMap : KeyValueMap<string, object> {
		public ItemMap() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public void Set(string name, object value) {
			Put(name, value);
		}
	}

	/// <summary>A table's columns (its script's attr and input elements, SchemaHelper.GetColumns).</summary>
	internal class ColumnList : ItemList<ColumnInfo> {
		/// <summary>The column of a name (any case), or null.</summary>
		public ColumnInfo Find(string name) {
			foreach (ColumnInfo column in this) {
				if (KeywordParser.EqualsIgnoreCase(column.GetColumnName(), name)) {
					return column;
				}
			}
			return null;
		}
	}

	/// <summary>A map shared between threads (the engine's KeyValueMap): its keys are walked over a copy (Clone).</summary>
	internal sealed class SharedKeyValueMap : KeyValueMap<object, object>, ICloneable {
		public object Clone() {
			SharedKeyValueMap copy = new SharedKeyValueMap();
			foreach (KeyValuePair<object, object> entry in this) {
				copy.Put(entry.Key, entry.Value);
			}
			return copy;
		}
	}

	/// <summary>Walks a collection: jA moves to the next item, jU gives it.</summary>
	internal sealed class KeyEnumerator {
		private readonly IEnumerator items;

		public KeyEnumerator(IEnumerable source) {
			items = source.GetEnumerator();
		}

		public bool jA() {
			return items.MoveNext();
		}

		public object jU() {
			return items.Current;
		}
	}

	/// <summary>The part's names for the engine's map operations: V puts, D gets, c walks the keys, N counts.</summary>
	internal static class MapExtensions {
		public static void V<TValue>(this KeyValueMap<string, TValue> map, string key, TValue value) {
			map.Put(key, value);
		}

		public static TValue D<TValue>(this KeyValueMap<string, TValue> map, string key) {
			return map.Get(key);
		}

		public static KeyEnumerator c<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return new KeyEnumerator(map.Keys);
		}

		public static int N<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return map.Count;
		}

		public static bool ContainsKey<TValue>(this KeyValueMap<string, TValue> map, object key) {
			return key is string && map.Contains((string)key);
		}

		public static int Count<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return map.Count;
		}
	}
}
