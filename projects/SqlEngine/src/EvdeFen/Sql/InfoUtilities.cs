using System;
using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Helpers for the extra-info lists of the metadata classes (IndexInfo, ForeignKeyInfo...): the list holds
	/// name/value pairs one after the other (name at an even index, its value next); names compare ignoring case.
	/// </summary>
	public static class InfoUtilities {
		public static string GetExtraInfo(IList<string> extraInfo, string infoName) {
			if(extraInfo == null || infoName == null) {
				return null;
			}
			for(int i = 0; i + 1 < extraInfo.Count; i += 2) {
				if(string.Equals(extraInfo[i], infoName, StringComparison.OrdinalIgnoreCase)) {
					return extraInfo[i + 1];
				}
			}
			return null;
		}

		public static string[] ListExtraInfoNames(IList<string> extraInfo) {
			List<string> names = new List<string>();
			if(extraInfo != null) {
				for(int i = 0; i + 1 < extraInfo.Count; i += 2) {
					names.Add(extraInfo[i]);
				}
			}
			return names.ToArray();
		}

		/// <summary>
		/// A copy of the column's extra-info list (null when it has none).
		/// </summary>
		public static IList<string> CloneExtraInfo(ColumnInfo column) {
			return column._extraInfo == null ? null : new List<string>(column._extraInfo);
		}

		/// <summary>
		/// The columns as result columns: a MetaInfo stays as it is, another column becomes a MetaInfo with the
		/// same fields.
		/// </summary>
		public static MetaInfo[] ConvertToMetaInfos(ColumnInfo[] columns) {
			if(columns == null) {
				return null;
			}
			MetaInfo[] rc = new MetaInfo[columns.Length];
			for(int i = 0; i < columns.Length; i++) {
				ColumnInfo c = columns[i];
				rc[i] = c == null || c is MetaInfo ? (MetaInfo)c : MetaInfo.CreateFrom(c.GetOrdinal(), c.GetTableName(), c.GetTableAlias(), c.GetColumnName(), c.GetColumnAlias(), c);
			}
			return rc;
		}

		/// <summary>
		/// A new list: the pairs of baseInfo, with the entries of extraInfo replacing same-named ones or added.
		/// </summary>
		public static IList<string> CreateExtraInfo(IList<string> baseInfo, Hashtable extraInfo) {
			List<string> rc = baseInfo == null ? new List<string>() : new List<string>(baseInfo);
			if(extraInfo == null) {
				return rc;
			}
			foreach(DictionaryEntry entry in extraInfo) {
				string name = Convert.ToString(entry.Key);
				string value = entry.Value == null ? null : Convert.ToString(entry.Value);
				int at = -1;
				for(int i = 0; i + 1 < rc.Count; i += 2) {
					if(string.Equals(rc[i], name, StringComparison.OrdinalIgnoreCase)) {
						at = i;
						break;
					}
				}
				if(at >= 0) {
					rc[at + 1] = value;
				} else {
					rc.Add(name);
					rc.Add(value);
				}
			}
			return rc;
		}
	}
}
