using System;

namespace dnam_ossl {
	/// <summary>
	/// The part's table of hidden strings (read as NmQ(key, key)). No decoder is written: every key reads as the empty
	/// string, never the hidden text.
	/// </summary>
	internal static class bfw {
		public static object NmQ(long key1, long key2) {
			return "";
		}

		/// <summary>The error a caller throws when a hidden string can't be read.</summary>
		public static Exception NoRaz() {
			return new InvalidOperationException("A hidden string of the provider could not be read.");
		}
	}
}
