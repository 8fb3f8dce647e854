using System;

namespace rxo240o {
	/// <summary>The base of the flat table of connection settings (Chx); Chx uses none of its members.</summary>
	internal abstract class MWA {
	}
}

namespace System.Data.CData.Excel {
	/// <summary>The base of the provider's setting-name table (ExcelPropertyProvider): a name to its spaced label.</summary>
	internal abstract class SettingPropertyProvider {
		public abstract string LookupName(string name);
	}

	/// <summary>The text helpers of the setting-name table: names compare without regard to case.</summary>
	internal static class StringHelper {
		public static int Compare(string a, string b) {
			return StringComparer.OrdinalIgnoreCase.Compare(a, b);
		}
	}
}
