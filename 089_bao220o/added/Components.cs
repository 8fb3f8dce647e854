using System;
using System.Globalization;

namespace bao220o {
	/// <summary>
	/// The base of the part's components (the Remote Connector server RemoteConnectorServer and its connector, the request cores, the
	/// hash engine EIb, ...). A component is built for a host under a runtime licence; no licence key is made or
	/// accepted here, so every component refuses to be built.
	/// </summary>
	internal class TrH {
		/// <summary>
		/// The last block of a hash (no data).
		/// </summary>
		public static dynamic B = new byte[0];

		/// <summary>
		/// Whether the FIPS-compliant algorithms are to be used.
		/// </summary>
		public static bool dbi;

		public TrH() : this(null) {
		}

		public TrH(object owner) : this(owner, null) {
		}

		public TrH(object host, object runtimeLicense) {
			throw new TbH(9000, "No runtime licence for this component: the component is not licensed.");
		}

		/// <summary>
		/// A configuration setting "name=value" (handled by gN); returns the setting's value when only a name is given.
		/// </summary>
		public virtual string E(string setting) {
			return gN(new EKH(setting));
		}

		public virtual int f(string value) {
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		protected internal virtual string gN(EKH setting) {
			throw new TbH(101, "Unknown configuration setting: " + setting.Name);
		}

		public virtual void ea(int stage, string desc) {
		}
	}

	/// <summary>
	/// A configuration setting as gN reads it: W matches its name, R is a read (no value), K is the value, M the
	/// value as a flag, n and i as a number.
	/// </summary>
	internal class EKH {
		private readonly string name;
		private readonly string value;

		public EKH(string setting) {
			int equals = setting.IndexOf('=');
			name = equals < 0 ? setting : setting.Substring(0, equals);
			value = equals < 0 ? null : setting.Substring(equals + 1);
		}

		public string Name { get { return name; } }

		public bool W(string settingName) { return string.Equals(name, settingName, StringComparison.OrdinalIgnoreCase); }
		public bool R() { return value == null; }
		public string K() { return value; }
		public bool M() { return TextHelpers.dm(value, false); }
		public int n() { return int.Parse(value, CultureInfo.InvariantCulture); }
		public int i() { return n(); }
	}

	/// <summary>
	/// An error of a component: a code and a message.
	/// </summary>
	internal class TbH : Exception {
		private readonly int code;

		public TbH(int code, string message) : base(message) { this.code = code; }
		public TbH(Exception e) : base(e.Message, e) { }

		public static string A(Exception e) { return e.Message; }

		public int Code { get { return code; } }
	}
}
