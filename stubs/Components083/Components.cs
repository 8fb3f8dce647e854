// Stand-in for the components of the component library embedded in part 083 (renamed in the part: TextCore, ScalarCore,
// ... MessageCore, with their items and exceptions), which the part's bridge classes wrap: only the members they call.
// Settings given to a component are kept and read back; TB is the component's configuration call ("name=value" keeps a
// value and gives "", "name" gives the value kept). Every action that would reach outside (connect, send, process) refuses:
// the library is not in this build.
using System;
using System.Collections;
using System.Collections.Generic;

namespace MongoSqlBridge {
	/// <summary>An error of a component.</summary>
	public class CoreException : Exception {
		public CoreException(Exception inner) : base(inner.Message, inner) {
		}

		public CoreException(string message) : base(message) {
		}
	}

	/// <summary>A component error as the wrappers throw it.</summary>
	public class BridgeException : Exception {
		public BridgeException(CoreException inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>A message given to a component.</summary>
	public sealed class MessageEnvelope {
		public MessageEnvelope(string text) : this(0, null, text, null) {
		}

		public MessageEnvelope(int code, string kind, string text, string detail) {
			Code = code;
			Kind = kind;
			Text = text;
			Detail = detail;
		}

		public int Code { get; }
		public string Kind { get; }
		public string Text { get; }
		public string Detail { get; }
	}

	/// <summary>An item of a component's collection list.</summary>
	public sealed class CollectionItem {
		public string F() { return ""; }
		public string P() { return ""; }
		public string m() { return ""; }
		public string r() { return ""; }
	}

	/// <summary>An item of a component's container list.</summary>
	public sealed class ContainerItem {
		public string F() { return ""; }
		public string b() { return ""; }
		public string k() { return ""; }
		public string r() { return ""; }
	}

	/// <summary>A value of a component's value list.</summary>
	public sealed class ItemValue {
		public string MX() { return ""; }
		public string Mo() { return ""; }
	}

	/// <summary>The settings a component keeps.</summary>
	public abstract class ComponentCore : IDisposable {
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		protected ComponentCore(object owner, object context) {
		}

		/// <summary>The component's configuration call.</summary>
		public string TB(string setting) {
			if (setting == null) {
				throw new CoreException("The setting is missing.");
			}
			int at = setting.IndexOf('=');
			if (at >= 0) {
				settings[setting.Substring(0, at).Trim()] = setting.Substring(at + 1);
				return "";
			}
			string value;
			return settings.TryGetValue(setting.Trim(), out value) ? value : "";
		}

		protected void Keep(string name, object value) {
			values[name] = value;
		}

		protected string Text(string name) {
			object value;
			return values.TryGetValue(name, out value) && value != null ? Convert.ToString(value) : "";
		}

		protected static void Refuse() {
			throw new CoreException("The component library embedded in the provider is not in this build.");
		}

		public void Dispose() {
		}
	}

	/// <summary>The component BinaryBridge wraps.</summary>
	public sealed class BinaryCore : ComponentCore {
		public BinaryCore(object owner, object context) : base(owner, context) {
		}
		public void b(string p0) {
			Keep("b", p0);
		}
		public void k(int p0) {
			Keep("k", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component CollectionBridge wraps.</summary>
	public sealed class CollectionCore : ComponentCore {
		public CollectionCore(object owner, object context) : base(owner, context) {
		}
		public void CZ() {
			Refuse();
		}
		public void Mo(string p0) {
			Keep("Mo", p0);
		}
		public void W(char[] p0, int p1, int p2) {
			Refuse();
		}
		public string kF() {
			return Text("kF");
		}
		public string kG() {
			return Text("kG");
		}
		public void kG(bool p0) {
			Keep("kG", p0);
		}
		public string kI() {
			return Text("kI");
		}
		public void kI(bool p0) {
			Keep("kI", p0);
		}
		public string kc() {
			return Text("kc");
		}
		/// <summary>Whether the component holds the text (it holds none).</summary>
		public bool kd(string p0) {
			return false;
		}
		public string kn() {
			return Text("kn");
		}
		public void ko(string p0) {
			Keep("ko", p0);
		}
		public string kp() {
			return Text("kp");
		}
		public void kp(bool p0) {
			Keep("kp", p0);
		}
		public string kv() {
			return Text("kv");
		}
		public IList m() {
			return new ArrayList();
		}
		public IList x() {
			return new ArrayList();
		}
		public string x(string p0) {
			return TB(p0);
		}
		public IList z() {
			return new ArrayList();
		}
	}

	/// <summary>The component ContainerBridge wraps.</summary>
	public sealed class ContainerCore : ComponentCore {
		public ContainerCore(object owner, object context) : base(owner, context) {
		}
		public void I() {
			Refuse();
		}
		public void MH(string p0) {
			Keep("MH", p0);
		}
		public void MJ(string p0) {
			Keep("MJ", p0);
		}
		public void MK(string p0) {
			Keep("MK", p0);
		}
		public void ML(bool p0) {
			Keep("ML", p0);
		}
		/// <summary>Whether the component holds the text (it holds none).</summary>
		public bool MN(string p0) {
			return false;
		}
		public void MQ(string p0) {
			Keep("MQ", p0);
		}
		public void MT(string p0) {
			Keep("MT", p0);
		}
		public void MV(string p0) {
			Keep("MV", p0);
		}
		public void MY(bool p0) {
			Keep("MY", p0);
		}
		public void Mf(string p0) {
			Keep("Mf", p0);
		}
		public void Mg(bool p0) {
			Keep("Mg", p0);
		}
		public void Ms(string p0) {
			Keep("Ms", p0);
		}
		public void Mu(string p0) {
			Keep("Mu", p0);
		}
		public string d() {
			return Text("d");
		}
		public IList m() {
			return new ArrayList();
		}
		public IList y() {
			return new ArrayList();
		}
	}

	/// <summary>The component EventBridge wraps.</summary>
	public sealed class EventCore : ComponentCore {
		public EventCore(object owner, object context) : base(owner, context) {
		}
		public void c(string p0) {
			Keep("c", p0);
		}
		public void d(int p0) {
			Keep("d", p0);
		}
		public void h(string p0) {
			Keep("h", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component FieldBridge wraps.</summary>
	public sealed class FieldCore : ComponentCore {
		public FieldCore(object owner, object context) : base(owner, context) {
		}
		public void G(bool p0) {
			Keep("G", p0);
		}
		public void l(bool p0) {
			Keep("l", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component MessageBridge wraps.</summary>
	public sealed class MessageCore : ComponentCore {
		public MessageCore(object owner, object context) : base(owner, context) {
		}
		public void G(int p0) {
			Keep("G", p0);
		}
		public void S(int p0) {
			Keep("S", p0);
		}
		public void TA(int p0) {
			Keep("TA", p0);
		}
		public void Tf(MessageEnvelope p0) {
			Refuse();
		}
		public void Tf(MessageEnvelope p0, string p1, string p2, string p3) {
			Refuse();
		}
		public void d(string p0) {
			Keep("d", p0);
		}
		public void iY(int p0) {
			Keep("iY", p0);
		}
		public void pI(int p0) {
			Keep("pI", p0);
		}
		public void ph(long p0) {
			Keep("ph", p0);
		}
		public void q(string p0) {
			Keep("q", p0);
		}
		public void sA(string p0) {
			Keep("sA", p0);
		}
		public void sT(string p0) {
			Keep("sT", p0);
		}
		public void sV(string p0) {
			Keep("sV", p0);
		}
		public void ss(string p0) {
			Keep("ss", p0);
		}
		public void vZ(string p0) {
			Keep("vZ", p0);
		}
		public void vx(int p0) {
			Keep("vx", p0);
		}
		public void x(string p0) {
			Keep("x", p0);
		}
		public void y(string p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component RecordBridge wraps.</summary>
	public sealed class RecordCore : ComponentCore {
		public RecordCore(object owner, object context) : base(owner, context) {
		}
		public void G(bool p0) {
			Keep("G", p0);
		}
		public void l(bool p0) {
			Keep("l", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component ReportBridge wraps.</summary>
	public sealed class ReportCore : ComponentCore {
		public ReportCore(object owner, object context) : base(owner, context) {
		}
		public void I(byte[] p0) {
			Keep("I", p0);
		}
		public void O(byte[] p0) {
			Keep("O", p0);
		}
		public void OI(string p0) {
			Keep("OI", p0);
		}
		public void OJ(bool p0) {
			Keep("OJ", p0);
		}
		public void U(string p0) {
			Keep("U", p0);
		}
		public void c(string p0) {
			Keep("c", p0);
		}
		public void d(int p0) {
			Keep("d", p0);
		}
		public void l(int p0) {
			Keep("l", p0);
		}
		public void m(byte[] p0) {
			Keep("m", p0);
		}
		public void t(int p0) {
			Keep("t", p0);
		}
		public void z(bool p0) {
			Keep("z", p0);
		}
	}

	/// <summary>The component ScalarBridge wraps.</summary>
	public sealed class ScalarCore : ComponentCore {
		public ScalarCore(object owner, object context) : base(owner, context) {
		}
		public void h(bool p0) {
			Keep("h", p0);
		}
	}

	/// <summary>The component StreamBridge wraps.</summary>
	public sealed class StreamCore : ComponentCore {
		public StreamCore(object owner, object context) : base(owner, context) {
		}
		public void c(string p0) {
			Keep("c", p0);
		}
		public void d(int p0) {
			Keep("d", p0);
		}
		public void h(string p0) {
			Keep("h", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component TextBridge wraps.</summary>
	public sealed class TextCore : ComponentCore {
		public TextCore(object owner, object context) : base(owner, context) {
		}
		public void b(string p0) {
			Keep("b", p0);
		}
		public void k(int p0) {
			Keep("k", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component TraceBridge wraps.</summary>
	public sealed class TraceCore : ComponentCore {
		public TraceCore(object owner, object context) : base(owner, context) {
		}
		public void c(string p0) {
			Keep("c", p0);
		}
		public void d(int p0) {
			Keep("d", p0);
		}
		public void h(string p0) {
			Keep("h", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component ValueBridge wraps.</summary>
	public sealed class Tre : ComponentCore {
		public Tre(object owner, object context) : base(owner, context) {
		}
		public void b(string p0) {
			Keep("b", p0);
		}
		public void k(int p0) {
			Keep("k", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}

	/// <summary>The component SchemaBridge wraps.</summary>
	public sealed class TrN : ComponentCore {
		public TrN(object owner, object context) : base(owner, context) {
		}
		public void G(bool p0) {
			Keep("G", p0);
		}
		public void l(bool p0) {
			Keep("l", p0);
		}
		public void y(int p0) {
			Keep("y", p0);
		}
	}
}
