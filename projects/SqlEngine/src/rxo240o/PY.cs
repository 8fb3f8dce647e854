using System.Collections.Generic;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// The string and collection helpers of part 068 that EvdeFen.Sql.DbOptionBuilder calls.
	/// </summary>
	public static class PY {
		/// <summary>
		/// Joins items with separator; with skipNulls, null items are left out.
		/// </summary>
		public static string pn(string separator, string[] items, bool skipNulls) {
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach(string item in items) {
				if(item == null && skipNulls) {
					continue;
				}
				if(!first) {
					sb.Append(separator);
				}
				sb.Append(item);
				first = false;
			}
			return sb.ToString();
		}

		/// <summary>
		/// An iterator over a copy of the map's keys, so the map may change while it runs.
		/// </summary>
		public static JZh gp<TKey, TValue>(Jfg<TKey, TValue> map) {
			return new JZh(new List<TKey>(map.Keys));
		}
	}
}
