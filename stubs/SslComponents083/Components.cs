// Stand-in for the SSL-capable components of the component library embedded in part 083 (renamed in the part:
// A, cG, Scz, ... ce): only the configuration and certificate calls its SslCertificateConfigurator makes are here.
// A setting "name=value" is kept and gives ""; a setting "name" gives the value kept for it ("" when none). Loading a
// certificate (from a file or a store) refuses: it needs the real components' certificate store.
using System;
using System.Collections.Generic;

namespace MongoSqlBridge {
	/// <summary>The configuration settings a component keeps.</summary>
	public abstract class SslComponent {
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		protected string Config(string setting) {
			if (setting == null) {
				throw new ArgumentNullException("setting");
			}
			int at = setting.IndexOf('=');
			if (at >= 0) {
				settings[setting.Substring(0, at).Trim()] = setting.Substring(at + 1);
				return "";
			}
			string value;
			return settings.TryGetValue(setting.Trim(), out value) ? value : "";
		}

		protected static void RefuseCertificate() {
			throw new NotSupportedException("Loading an SSL certificate needs the embedded component library, which this build does not hold.");
		}
	}

	public class A : SslComponent {
		public string sr(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void sO(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void c(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class cG : SslComponent {
		public string e(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void V(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void X(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Scz : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void c(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void DN(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SGj : SslComponent {
		public string b(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void r(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void b(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Tzy : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void G(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Tzd : SslComponent {
		public string W(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void c(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void q(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ScT : SslComponent {
		public string oDC(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void oDN(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void G(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SIy : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void c(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void e(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzG : SslComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class TzI : SslComponent {
		public string x(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void a(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Tzh : SslComponent {
		public string y(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void G(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzS : SslComponent {
		public string U(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void r(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzU : SslComponent {
		public string O(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void h(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void k(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Tzk : SslComponent {
		public string y(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void v(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void W(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzF : SslComponent {
		public string n(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void d(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void v(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzL : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class Tzx : SslComponent {
		public string q(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void S(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void d(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzW : SslComponent {
		public string l(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void e(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void v(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class TzV : SslComponent {
		public string j(string setting) {
			return Config(setting);
		}
	}

	public class Tzz : SslComponent {
		public string k(string setting) {
			return Config(setting);
		}
	}

	public class SGG : SslComponent {
		public string I(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void y(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void I(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SGI : SslComponent {
		public string G(string setting) {
			return Config(setting);
		}
	}

	public class SGh : SslComponent {
		public string G(string setting) {
			return Config(setting);
		}
	}

	public class SGT : SslComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class SGM : SslComponent {
		public string y(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void G(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SGB : SslComponent {
		public string oDN(string setting) {
			return Config(setting);
		}
	}

	public class SGe : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class SGN : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class SGA : SslComponent {
		public string q(string setting) {
			return Config(setting);
		}
	}

	public class SGO : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class SGq : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class SGP : SslComponent {
		public string W(string setting) {
			return Config(setting);
		}
	}

	public class SGz : SslComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class Scc : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class Scr : SslComponent {
		public string k(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void m(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void q(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ScM : SslComponent {
		public string k(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void P(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void d(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ScB : SslComponent {
		public string j(string setting) {
			return Config(setting);
		}
	}

	public class Sce : SslComponent {
		public string a(string setting) {
			return Config(setting);
		}
	}

	public class ScN : SslComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class ScA : SslComponent {
		public string S(string setting) {
			return Config(setting);
		}
	}

	public class ScO : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class j : SslComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class Scy : SslComponent {
		public string l(string setting) {
			return Config(setting);
		}
	}

	public class cI : SslComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class Scd : SslComponent {
		public string oDN(string setting) {
			return Config(setting);
		}
	}

	public class ScP : SslComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class Scj : SslComponent {
		public string S(string setting) {
			return Config(setting);
		}
	}

	public class SIc : SslComponent {
		public string W(string setting) {
			return Config(setting);
		}
	}

	public class SIr : SslComponent {
		public string n(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void d(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SIT : SslComponent {
		public string oDN(string setting) {
			return Config(setting);
		}
	}

	public class SIM : SslComponent {
		public string q(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void S(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SIB : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class SIe : SslComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class SIL : SslComponent {
		public string U(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void r(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SIx : SslComponent {
		public string d(string setting) {
			return Config(setting);
		}
	}

	public class SId : SslComponent {
		public string c(string setting) {
			return Config(setting);
		}
	}

	public class SIW : SslComponent {
		public string F(string setting) {
			return Config(setting);
		}
	}

	public class SIV : SslComponent {
		public string W(string setting) {
			return Config(setting);
		}
	}

	public class SrG : SslComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class SrI : SslComponent {
		public string P(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void b(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void t(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Srh : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class SrS : SslComponent {
		public string k(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void t(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void P(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class rTV : SslComponent {
		public string Cp(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void CY(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void G(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SrU : SslComponent {
		public string n(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void d(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void e(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Srk : SslComponent {
		public string oDN(string setting) {
			return Config(setting);
		}
	}

	public class SrF : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class SrL : SslComponent {
		public string oDN(string setting) {
			return Config(setting);
		}
	}

	public class Srx : SslComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class Sry : SslComponent {
		public string G(string setting) {
			return Config(setting);
		}
	}

	public class B : SslComponent {
		public string M(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void v(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void G(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Srd : SslComponent {
		public string x(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void v(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void y(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class SrW : SslComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class SrV : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void c(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void k(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ShG : SslComponent {
		public string e(string setting) {
			return Config(setting);
		}
	}

	public class ShI : SslComponent {
		public string W(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void m(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void v(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class Shh : SslComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class cS : SslComponent {
		public string y(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void v(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void c(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ShT : SslComponent {
		public string wk(string setting) {
			return Config(setting);
		}
	}

	public class ShM : SslComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class ShB : SslComponent {
		public string W(string setting) {
			return Config(setting);
		}
	}

	public class Shk : SslComponent {
		public string oDZ(string setting) {
			return Config(setting);
		}
	}

	public class cB : SslComponent {
		public string S(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void i(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void L(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ShF : SslComponent {
		public string n(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void d(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void b(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class ShL : SslComponent {
		public string m(string setting) {
			return Config(setting);
		}
	}

	public class ReportBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class EventBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class RecordBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class ValueBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class TraceBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class SchemaBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class BinaryBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class StreamBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class FieldBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class TextBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class ContainerBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class CollectionBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class ScalarBridge : SslComponent {
		public string Translate(string setting) {
			return Config(setting);
		}
	}

	public class STO : SslComponent {
		public string a(string setting) {
			return Config(setting);
		}
	}

	public class ce : SslComponent {
		public string T(string setting) {
			return Config(setting);
		}
		/// <summary>Loads the server certificate from a file.</summary>
		public void a(string certificate) {
			RefuseCertificate();
		}
		/// <summary>Loads a certificate from a store.</summary>
		public void G(int storeType, string store, string password, string subject) {
			RefuseCertificate();
		}
	}

	public class STq : SslComponent {
		public string d(string setting) {
			return Config(setting);
		}
	}

	public class STP : SslComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class STj : SslComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}
}
