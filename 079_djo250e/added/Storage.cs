using System;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>
	/// A storage source (yMC lists them): its name (x) and the prefix of the URIs it serves (S); op gives the
	/// reader of a request's entries.
	/// </summary>
	internal partial class yEC {
		private readonly string name;
		private readonly string prefix;

		public yEC(string name, string prefix, bool a, bool b, bool c, bool d) {
			this.name = name;
			this.prefix = prefix;
		}

		/// <summary>The source's name.</summary>
		public string x() {
			return name;
		}

		/// <summary>The prefix of the URIs the source serves.</summary>
		public string S() {
			return prefix;
		}

		/// <summary>Whether a response's buffers are logged: not here.</summary>
		public bool J() {
			return false;
		}

		public virtual QxM<string, string> Zj(string connectionString) {
			throw new NotSupportedException("The storage source " + name + " does not read settings from a connection string here.");
		}

		public virtual void Tl(IDataConnection connection, QOP options, QnF properties) {
		}

		protected internal virtual yVh op(ynO context, ynr settings) {
			throw new NotSupportedException("The storage source " + name + " (" + prefix + ") is not here.");
		}
	}

	/// <summary>A storage source whose reading is not here (its op refuses).</summary>
	internal sealed class OutOfReachSource : yEC {
		public OutOfReachSource(string name, string prefix) : base(name, prefix, false, false, false, false) {
		}
	}

	/// <summary>
	/// Local files and web addresses: the request's reader reads the file, or sends a GET (through WebRequest)
	/// and reads the answer.
	/// </summary>
	internal sealed class ReadableSource : yEC {
		public ReadableSource(string name, string prefix) : base(name, prefix, false, false, false, false) {
		}

		protected internal override yVh op(ynO context, ynr settings) {
			return new ContentReader(context, settings);
		}
	}

	internal partial class yMG { public static readonly yEC n = new ReadableSource("file", "file://"); }
	internal partial class yMQ { public static readonly yEC m = new ReadableSource("http", "http://"); }
	internal partial class yMj { public static readonly yEC o = new ReadableSource("https", "https://"); }
	internal partial class yEF { public static readonly yEC P = new OutOfReachSource("yEF", null); }
	internal partial class yEM { public static readonly yEC r = new OutOfReachSource("yEM", null); }
	internal partial class yEE { public static readonly yEC N = new OutOfReachSource("yEE", null); }
	internal partial class yMw { public static readonly yEC M = new OutOfReachSource("yMw", null); }
	internal partial class yEV { public static readonly yEC B = new OutOfReachSource("yEV", null); }
	internal partial class yEn { public static readonly yEC A = new OutOfReachSource("yEn", null); }
	internal partial class yMA { public static readonly yEC j = new OutOfReachSource("yMA", null); }
	internal partial class yMK { public static readonly yEC x = new OutOfReachSource("yMK", null); }
	internal partial class yMP { public static readonly yEC H = new OutOfReachSource("yMP", null); }
	internal partial class yMT { public static readonly yEC H = new OutOfReachSource("yMT", null); }
	internal partial class yEO { public static readonly yEC P = new OutOfReachSource("yEO", null); }
	internal partial class yMx { public static readonly yEC e = new OutOfReachSource("yMx", null); }
	internal partial class yEz { public static readonly yEC v = new OutOfReachSource("yEz", null); }
	internal partial class yMy { public static readonly yEC F = new OutOfReachSource("yMy", null); }
	internal partial class yEI { public static readonly yEC P = new OutOfReachSource("yEI", null); }
	internal partial class yEr { public static readonly yEC t = new OutOfReachSource("yEr", null); }
	internal partial class yML { public static readonly yEC i = new OutOfReachSource("yML", null); }
	internal partial class yES { public static readonly yEC w = new OutOfReachSource("yES", null); }
	internal partial class yEh { public static readonly yEC w = new OutOfReachSource("yEh", null); }

	/// <summary>Finds the storage source of a URI.</summary>
	internal partial class ynE {
		/// <summary>
		/// The source whose prefix the URI starts with; a local path (or file: URI) is yMC.o when the file is
		/// there, else yMC.k (nothing found).
		/// </summary>
		public static yEC t(string uri, IDataConnection connection) {
			foreach (yEC source in yMC.e()) {
				if (!string.IsNullOrEmpty(source.S()) && source != yMC.o && uri.StartsWith(source.S(), StringComparison.OrdinalIgnoreCase)) {
					return source;
				}
			}
			return File.Exists(wI.N(uri)) ? yMC.o : yMC.k;
		}
	}

	/// <summary>
	/// A request for a URI (GGG): its inputs (H reads them; "URI" is the address), its source (O), the sink
	/// of the response's text (B), and the reader that runs it (v for local files, M for web addresses).
	/// </summary>
	internal partial class ynO {
		private readonly QOP operation;
		private readonly QnF inputs;
		private GC sink;

		public ynO(QOP operation, QnF inputs) {
			this.operation = operation;
			this.inputs = inputs;
		}

		/// <summary>An input of the request, or null.</summary>
		public string H(string name) {
			return inputs.po(name);
		}

		/// <summary>The request's address.</summary>
		public string e() {
			return inputs.po("URI");
		}

		/// <summary>The storage source of the request's address.</summary>
		public yEC O() {
			return ynE.t(e(), (IDataConnection)operation.pD("connection"));
		}

		/// <summary>Sets the sink of the response's text.</summary>
		public void B(GC value) {
			sink = value;
		}

		/// <summary>The sink of the response's text.</summary>
		internal GC Sink() {
			return sink;
		}

		/// <summary>The reader of a local request.</summary>
		public yVh v() {
			return O().op(this, null);
		}

		/// <summary>The reader of a web request, with the handler that takes the response's headers.</summary>
		public yVh M(ynr handler) {
			return O().op(this, handler);
		}

		// What the response handler (ynr) reads of its request: no output stream, no writers, no logger,
		// no abort check, the response's own encoding.
		public yVx vt() { return null; }
		public string S() { return "UTF-8"; }
		public bool x() { return false; }
		public GC vv() { return null; }
		public xD vh() { return null; }
		public ILogger vp() { return null; }
		public xyh vr() { return null; }
	}

	/// <summary>
	/// Reads a request's entry (VW): a local file's text, or a web address's answer to a GET (its headers to the
	/// response handler), into the request's sink, which it then ends.
	/// </summary>
	internal sealed class ContentReader : yVh {
		private readonly ynO request;
		private readonly ynr handler;

		public ContentReader(ynO request, ynr handler) {
			this.request = request;
			this.handler = handler;
		}

		public void VW(ynD entry) {
			string text;
			if (handler == null) {
				text = File.ReadAllText(wI.N(entry.N()));
			} else {
				WebRequest web = WebRequest.Create(entry.N());
				web.Method = "GET";
				using (WebResponse response = web.GetResponse()) {
					foreach (string header in response.Headers.AllKeys) {
						handler.lT(header, response.Headers[header]);
					}
					using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
						text = reader.ReadToEnd();
					}
				}
			}
			GC sink = request.Sink();
			if (sink != null) {
				sink.lE(text.ToCharArray(), 0, text.Length);
				sink.b();
			}
		}

		public void IK() {
		}

		public void ro() {
		}

		public bool Vj(ynD entry) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public void on(ynD entry, QVS content) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public yFF VV(ynD entry) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public void oT(ynD source, ynD target) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public void oY(ynD source, ynD target) {
			throw new NotSupportedException("Only reading an entry is here.");
		}
	}
}
