namespace App.BingAdo {
	using System;

	/// <summary>
	/// The base of the part's settings objects (ExecutionOptions, ConnectionSettings, the XML components): a setting
	/// line ("Name=value", or "Name" to read one back) is read by ReadOption, which a subclass overrides for its
	/// settings; the lock cgl guards the waits, X keeps an error (an interrupt) that i() then throws, cgk says whether
	/// events are being fired.
	/// </summary>
	internal abstract class SettingsBase {
		protected internal readonly object cgl = new object();
		protected internal bool cgk;
		protected internal readonly object Owner;
		private Exception pending;

		protected SettingsBase(object owner) {
			Owner = owner;
		}

		/// <summary>The settings of this base: none, so a setting no subclass knows is an error.</summary>
		protected internal virtual string ReadOption(ConfigLine line) {
			throw new ConfigException(202, "Unknown setting: " + line.GetName() + ".");
		}

		/// <summary>Keeps an error for i() to throw.</summary>
		protected internal void X(Exception error) {
			pending = error;
		}

		/// <summary>Throws the kept error (once).</summary>
		protected internal void i() {
			Exception error = pending;
			if (error != null) {
				pending = null;
				throw error;
			}
		}

		public virtual void ApplyCancel(bool eventsOnly) {
		}

		public virtual void SetGuiAvailable(bool available) {
		}

		public virtual bool IsGuiAvailable() {
			return false;
		}
	}

	/// <summary>Settings given as "Name=value" text: UseFIPSCompliantAPI asks for FIPS-compliant cryptography.</summary>
	internal sealed class ConnectionSettings : SettingsBase {
		internal static bool UseFipsCompliantApi;

		public ConnectionSettings() : base(null) {
		}

		/// <summary>Applies a setting ("Name=value") or reads one ("Name"): its value, "" after a set.</summary>
		public string i(string setting) {
			return ReadOption(new ConfigLine(setting));
		}

		protected internal override string ReadOption(ConfigLine line) {
			if (line.NameEquals("UseFIPSCompliantAPI")) {
				if (line.HasNoValue()) {
					return UseFipsCompliantApi.ToString();
				}
				UseFipsCompliantApi = line.AsBool();
				return "";
			}
			return base.ReadOption(line);
		}
	}

	/// <summary>The logger an ExecutionOptions belongs to: writes a message with its error to the trace.</summary>
	internal sealed class Logger {
		public void P(string message, Exception error) {
			System.Diagnostics.Trace.WriteLine(message + " " + (error == null ? "" : error.Message), "BingProvider");
		}
	}

	/// <summary>Where an ExecutionOptions' events go (none are fired in this part).</summary>
	internal sealed class EventSink {
	}
}
