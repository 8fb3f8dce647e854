using System;
using System.IO;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>
	/// The licence checks of the provider. No licence, runtime key or OEM key is known here, so none passes: an
	/// OEM key is refused, a runtime key is refused (CheckRuntimeKey reports failure, ValidateRuntimeKey throws),
	/// and no runtime key, licence text or serial number is given.
	/// </summary>
	internal static class LicenseValidator {
		public static bool IsValidOemKey(string oemKey) {
			return false;
		}

		/// <summary>0 when the runtime key is valid; no key is.</summary>
		public static int CheckRuntimeKey(int product, string runtimeKey) {
			return 1;
		}

		public static void ValidateRuntimeKey(int product, Type type, string runtimeKey, ref int daysLeft) {
			throw new ConnectorException("License", "The runtime license key is not valid.");
		}

		public static string GetRuntimeKey(int product, Type type, ref int daysLeft) {
			throw new ConnectorException("License", "No license is installed.");
		}

		/// <summary>The licence text (none).</summary>
		public static string e() {
			return "";
		}

		/// <summary>The serial number of the installed licence (none is installed).</summary>
		public static string I(string product, string version, string key) {
			throw new ConnectorException("License", "No license is installed.");
		}

		public static LicenseInfo k() {
			return new LicenseInfo();
		}
	}

	/// <summary>The installed licence (ProviderInfo.GetLicenseInfo): none.</summary>
	internal sealed class LicenseInfo {
	}

	/// <summary>The edition features a connection checks (CapabilityConnection.Oq); the licence grants none.</summary>
	[Flags]
	internal enum ConnectionFlags {
		F = 1,
		b = 2,
		E = 4,
		w = 8
	}

	/// <summary>Appends lines to a log file.</summary>
	internal sealed class LogWriter {
		public enum LogLevel {
			Error = 1,
			Info = 2,
			Verbose = 3
		}

		private readonly string path;

		private LogWriter(string path) {
			this.path = path;
		}

		public static LogWriter Open(string path) {
			return new LogWriter(path);
		}

		public static LogWriter q(string path) {
			return new LogWriter(path);
		}

		public void Write(LogLevel level, string message) {
			P((int)level, message);
		}

		public void P(int level, string message) {
			A(level, message, null, true);
		}

		public void A(int level, string message, string module, bool newLine) {
			File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + (newLine ? Environment.NewLine : ""));
		}
	}
}
