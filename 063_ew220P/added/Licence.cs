using System;
using System.Collections.Generic;

namespace ew220P
{
	/// <summary>
	/// The product's licence (UUw reads it for its License and SNO values). This build holds no licence and makes none:
	/// there is no licence text (Y gives empty), no serial number (v refuses) and the licence state (H) is unlicensed.
	/// </summary>
	internal static class UUt
	{
		public static string Y() {
			return "";
		}

		public static string v(bool[] a, bool[] b, int[] c) {
			throw AfS.b("500", "No licence is installed.");
		}

		public static fpZ H() {
			return new fpZ();
		}
	}

	/// <summary>A licence's state (this build holds no licence).</summary>
	internal sealed class fpZ
	{
	}

	/// <summary>The machine's node id (UUw's NodeId).</summary>
	internal static class NdB
	{
		public static string d() {
			return Environment.MachineName;
		}
	}

	/// <summary>The process-wide settings, set as "name=value" (m).</summary>
	internal sealed class j
	{
		private static readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void m(string setting) {
			int at = setting.IndexOf('=');
			lock (settings) {
				settings[at < 0 ? setting : setting.Substring(0, at)] = at < 0 ? "" : setting.Substring(at + 1);
			}
		}
	}
}
