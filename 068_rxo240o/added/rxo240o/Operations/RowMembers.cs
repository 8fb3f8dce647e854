namespace rxo240o {
	/// <summary>
	/// The members of 068's list and map (ObjectList, SettingsMap) that the sheet reads call (FastGetOperation): F(size) sets the list's length
	/// (new slots null, so a row has a slot for every column), F(index, value) sets a slot, d() counts a map's entries.
	/// </summary>
	internal static class RowMembers {
		public static void F(this ObjectList list, int size) {
			while(list.Count < size) {
				list.Add(null);
			}
			if(list.Count > size) {
				list.RemoveRange(size, list.Count - size);
			}
		}

		public static void F(this ObjectList list, int index, object value) {
			list[index] = value;
		}

		public static int d(this SettingsMap map) {
			return map.Count;
		}
	}
}
