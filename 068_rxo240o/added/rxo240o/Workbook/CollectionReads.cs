using System.Collections;

namespace rxo240o {
	/// <summary>
	/// The members of 068's Hashtable JZe and ArrayList JZJ (added/JZe.cs, added/JZJ.cs) that the
	/// workbook part readers call: JZe.a(key) reads a value (null when absent), JZe.p() gives the keys,
	/// JZJ.L(item) adds an item.
	/// </summary>
	internal static class CollectionReads {
		public static object a(this JZe map, object key) {
			return map[key];
		}

		public static ICollection p(this JZe map) {
			return map.Keys;
		}

		public static void L(this JZJ list, object item) {
			list.Add(item);
		}
	}
}
