using System;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>
	/// A storage source (StorageSourceRegistry lists them): its name (x) and the prefix of the URIs it serves (S); op gives the
	/// reader of a request's entries.
	/// </summary>
	internal partial class StorageSource {
		private readonly string name;
		private readonly string prefix;

		public StorageSource(string name, string prefix, bool a, bool b, bool c, bool d) {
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

		public virtual void Tl(IDataConnection connection, OperationContext options, NamedValues properties) {
		}

		protected internal virtual IFileStore op(ynO context, ResponseHandler settings) {
			throw new NotSupportedException("The storage source " + name + " (" + prefix + ") is not here.");
		}
	}

	/// <summary>A storage source whose reading is not here (its op refuses).</summary>
	internal sealed class OutOfReachSource : StorageSource {
		public OutOfReachSource(string name, string prefix) : base(name, prefix, false, false, false, false) {
		}
	}

	/// <summary>
	/// Local files and web addresses: the request's reader reads the file, or sends a GET (through WebRequest)
	/// and reads the answer.
	/// </summary>
	internal sealed class ReadableSource : StorageSource {
		public ReadableSource(string name, string prefix) : base(name, prefix, false, false, false, false) {
		}

		protected internal override IFileStore op(ynO context, ResponseHandler settings) {
			return new ContentReader(context, settings);
		}
	}

	internal partial class yMG { public static readonly StorageSource n = new ReadableSource("file", "file://"); }
	internal partial class yMQ { public static readonly StorageSource m = new ReadableSource("http", "http://"); }
	internal partial class yMj { public static readonly StorageSource o = new ReadableSource("https", "https://"); }
	internal partial class yEF { public static readonly StorageSource P = new OutOfReachSource("yEF", null); }
	internal partial class yEM { public static readonly StorageSource r = new OutOfReachSource("yEM", null); }
	internal partial class yEE { public static readonly StorageSource N = new OutOfReachSource("yEE", null); }
	internal partial class yMw { public static readonly StorageSource M = new OutOfReachSource("yMw", null); }
	internal partial class yEV { public static readonly StorageSource B = new OutOfReachSource("yEV", null); }
	internal partial class yEn { public static readonly StorageSource A = new OutOfReachSource("yEn", null); }
	internal partial class yMA { public static readonly StorageSource j = new OutOfReachSource("yMA", null); }
	internal partial class yMK { public static readonly StorageSource x = new OutOfReachSource("yMK", null); }
	internal partial class yMP { public static readonly StorageSource H = new OutOfReachSource("yMP", null); }
	internal partial class yMT { public static readonly StorageSource H = new OutOfReachSource("yMT", null); }
	internal partial class yEO { public static readonly StorageSource P = new OutOfReachSource("yEO", null); }
	internal partial class yMx { public static readonly StorageSource e = new OutOfReachSource("yMx", null); }
	internal partial class yEz { public static readonly StorageSource v = new OutOfReachSource("yEz", null); }
	internal partial class yMy { public static readonly StorageSource F = new OutOfReachSource("yMy", null); }
	internal partial class yEI { public static readonly StorageSource P = new OutOfReachSource("yEI", null); }
	internal partial class yEr { public static readonly StorageSource t = new OutOfReachSource("yEr", null); }
	internal partial class yML { public static readonly StorageSource i = new OutOfReachSource("yML", null); }
	internal partial class yES { public static readonly StorageSource w = new OutOfReachSource("yES", null); }
	internal partial class yEh { public static readonly StorageSource w = new OutOfReachSource("yEh", null); }

	/// <summary>Finds the storage source of a URI.</summary>
	internal partial class ynE {
		/// <summary>
		/// The source whose prefix the URI starts with; a local path (or file: URI) is StorageSourceRegistry.o when the file is
		/// there, else StorageSourceRegistry.k (nothing found).
		/// </summary>
		public static StorageSource t(string uri, IDataConnection connection) {
			foreach (StorageSource source in StorageSourceRegistry.e()) {
				if (!string.IsNullOrEmpty(source.S()) && source != StorageSourceRegistry.o && uri.StartsWith(source.S(), StringComparison.OrdinalIgnoreCase)) {
					return source;
				}
			}
			return File.Exists(TextUtil.N(uri)) ? StorageSourceRegistry.o : StorageSourceRegistry.k;
		}
	}

	/// <summary>
	/// A request for a URI (GGG): its inputs (H reads them; "URI" is the address), its source (O), the sink
	/// of the response's text (B), and the reader that runs it (v for local files, M for web addresses).
	/// </summary>
	internal partial class ynO {
		private readonly OperationContext operation;
		private readonly NamedValues inputs;
		private ITextSink sink;

		public ynO(OperationContext operation, NamedValues inputs) {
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
		public StorageSource O() {
			return ynE.t(e(), (IDataConnection)operation.pD("connection"));
		}

		/// <summary>Sets the sink of the response's text.</summary>
		public void B(ITextSink value) {
			sink = value;
		}

		/// <summary>The sink of the response's text.</summary>
		internal ITextSink Sink() {
			return sink;
		}

		/// <summary>The reader of a local request.</summary>
		public IFileStore v() {
			return O().op(this, null);
		}

		/// <summary>The reader of a web request, with the handler that takes the response's headers.</summary>
		public IFileStore M(ResponseHandler handler) {
			return O().op(this, handler);
		}

		// What the response handler (ResponseHandler) reads of its request: no output stream, no writers, no logger,
		// no abort check, the response's own encoding.
		public yVx vt() { return null; }
		public string S() { return "UTF-8"; }
		public bool x() { return false; }
		public ITextSink vv() { return null; }
		public xD vh() { return null; }
		public ILogger vp() { return null; }
		public xyh vr() { return null; }
	}

	/// <summary>
	/// Reads a request's entry (VW): a local file's text, or a web address's answer to a GET (its headers to the
	/// response handler), into the request's sink, which it then ends.
	/// </summary>
	internal sealed class ContentReader : IFileStore {
		private readonly ynO request;
		private readonly ResponseHandler handler;

		public ContentReader(ynO request, ResponseHandler handler) {
			this.request = request;
			this.handler = handler;
		}

		public void VW(StorageEntry entry) {
			string text;
			if (handler == null) {
				text = File.ReadAllText(TextUtil.N(entry.N()));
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
			ITextSink sink = request.Sink();
			if (sink != null) {
				sink.lE(text.ToCharArray(), 0, text.Length);
				sink.b();
			}
		}

		public void IK() {
		}

		public void ro() {
		}

		public bool Vj(StorageEntry entry) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public void on(StorageEntry entry, QVS content) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public yFF VV(StorageEntry entry) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public void oT(StorageEntry source, StorageEntry target) {
			throw new NotSupportedException("Only reading an entry is here.");
		}

		public void oY(StorageEntry source, StorageEntry target) {
			throw new NotSupportedException("Only reading an entry is here.");
		}
	}
}
