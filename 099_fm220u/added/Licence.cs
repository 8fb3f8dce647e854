using System;
using System.Collections.Generic;

namespace fm220u {
	/// <summary>
	/// The product's licence (YSL reads it for its License and SNO values). This build holds no licence and makes none:
	/// there is no licence text (d gives empty), no serial number (E refuses) and the licence state (P) is unlicensed.
	/// </summary>
	internal static class YSz {
		public static string d() {
			return "";
		}

		public static string E(bool[] a, bool[] b, int[] c) {
			throw new YL("500", "No licence is installed.");
		}

		public static kEY P() {
			return new kEY();
		}
	}

	/// <summary>A licence's state. This build holds no licence, so it is never valid and has no expiry.</summary>
	internal sealed class kEY {
		internal readonly bool Valid = false;
		internal readonly DateTime Expires = DateTime.MinValue;
	}

	/// <summary>The machine's node id (YSL's NodeId).</summary>
	internal static class UzE {
		public static string Rb() {
			return Environment.MachineName;
		}
	}

	/// <summary>The process-wide settings, set as "name=value" (Q).</summary>
	internal sealed class j {
		private static readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void Q(string setting) {
			int at = setting.IndexOf('=');
			lock(settings) {
				settings[at < 0 ? setting : setting.Substring(0, at)] = at < 0 ? "" : setting.Substring(at + 1);
			}
		}
	}
}
