using System.Collections.Generic;

namespace App.Caching
{
	/// <summary>
	/// The part's map: the engine's KeyValueMap, with N(key) reading a value (default when absent) and c(key, value)
	/// storing one.
	/// </summary>
	internal class KeyIndex<TKey, TValue> : KeyValueMap<TKey, TValue>
	{
		public TValue N(TKey key)
		{
			return Get(key);
		}

		public void c(TKey key, TValue value)
		{
			Put(key, value);
		}
	}

	/// <summary>
	/// The part's enumerator over an ItemList (ItemList.Qu()): the engine's enumerator JZl.
	/// </summary>
	internal class ItemEnumerator<T> : rxo240o.JZl<T>
	{
		public ItemEnumerator(IEnumerable<T> source) : base(source)
		{
		}
	}

	/// <summary>
	/// The part's names for the engine's ItemList operations.
	/// </summary>
	internal static class ItemListExtensions
	{
		/// <summary>The number of items.</summary>
		public static int QW<T>(this ItemList<T> list)
		{
			return list.Size();
		}

		/// <summary>The item at index.</summary>
		public static T dd<T>(this ItemList<T> list, int index)
		{
			return list.Get(index);
		}

		/// <summary>Sets the item at index.</summary>
		public static void l<T>(this ItemList<T> list, int index, T value)
		{
			list.Set(index, value);
		}

		/// <summary>An enumerator over the items.</summary>
		public static ItemEnumerator<T> Qu<T>(this ItemList<T> list)
		{
			return new ItemEnumerator<T>(list);
		}

		/// <summary>Removes every item.</summary>
		public static void Bu<T>(this ItemList<T> list)
		{
			list.Clear();
		}
	}
}
