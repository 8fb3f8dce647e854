using System.Collections;

namespace rxo240o {
	/// <summary>
	/// The members of 068's Hashtable SettingsMap and ArrayList JZJ (added/SettingsMap.cs, added/ObjectList.cs) that the
	/// workbook part readers call: SettingsMap.a(key) reads a value (null when absent), SettingsMap.p() gives the keys,
	/// ObjectList.L(item) adds an item.
	/// </summary>
	internal static class CollectionReads {
		public static object a(this SettingsMap map, object key) {
			return map[key];
		}

		public static ICollection p(this SettingsMap map) {
			return map.Keys;
		}

		public static void L(this ObjectList list, object item) {
			list.Add(item);
		}
	}
}
