// The part's reader operations (ReaderOperationBase and its parsers KYB, KYh, KYO, KYM, KYt, KYW): an operation reads its settings
// (Y), is given the answer in pieces (ew) and ends (uK()), its parser turning the answer into rows of the context.
// The parsers (JsonRowReader, JsonEventParser/AggregateJsonParser, LW, Kh, LV) read JSON; a row goes to the handler given (uv: S(context)) or is handed on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace bs220P {
	/// <summary>A handler of a reader's rows: S is called for each row filled in the context.</summary>
	internal partial interface IRowHandler {
		void S(OperationContext context);
	}

	/// <summary>A handler of the rows of an answer read from an address (JsonRowReader.Y).</summary>
	internal partial interface IAnswerRowHandler {
		void S(OperationContext context);
	}

	/// <summary>A handler map of the Kh reader.</summary>
	internal partial class RowHandlerMap : IRowHandler {
		private readonly IRowHandler handler;
		public RowHandlerMap(IRowHandler handler) { this.handler = handler; }
		public void S(OperationContext context) { handler.S(context); }
	}

	/// <summary>How a stream position is counted (from the start, the current place or the end).</summary>
	internal enum KCR { Begin, Current, End }

	/// <summary>
	/// A reader operation: Y reads its settings from the context (l: the rows' paths "repeatelementxpath"; H: the first
	/// "subrepeatelement"; g: "elementpath" to "elementname"; czt: "aggregatepath" to "aggregatename"); czw and czv are
	/// the context; n counts the rows. The steps (uu, uh, uK, uv, ew) are its subclasses'.
	/// </summary>
	internal class ReaderOperationBase {
		protected internal OperationContext czw;
		protected internal OperationContext czv;
		protected internal RtV<string> l = new RtV<string>();
		protected internal RtV<string> czu = new RtV<string>();
		protected internal string H;
		protected internal CxL g = new CxL();
		protected internal CxL czt = new CxL();
		protected internal int n;

		public ReaderOperationBase() { }
		public ReaderOperationBase(OperationContext context) { czv = context; czw = context; }

		public virtual void uu() { }
		public virtual void uh(string v) { }
		public virtual void uK(OperationContext r) { }
		public virtual void uv(object map) { }
		public virtual void uh() { }
		public virtual void ew(char[] bytes, int i, int i1) { }
		public virtual void uK() { }

		/// <summary>The operation's result text: the count of rows it read.</summary>
		public virtual string uv() { return n.ToString(); }

		protected internal void Y(OperationContext context) {
			czw = context;
			czv = czv ?? context;
			for (int i = 0; i < context.PX("repeatelementxpath"); i++) {
				l.Add(context.Xu("repeatelementxpath", i));
			}
			H = context.Pt("subrepeatelement");
			for (int i = 0; i < context.PX("elementpath"); i++) {
				g.B(context.Xu("elementpath", i), context.Xu("elementname", i));
			}
			for (int i = 0; i < context.PX("aggregatepath"); i++) {
				czt.B(context.Xu("aggregatepath", i), context.Xu("aggregatename", i));
			}
		}
	}

	internal partial class RtV<T> {
		/// <summary>Adds the items.</summary>
		public void I(ICollection<T> items) {
			foreach (T item in items) {
				Add(item);
			}
		}
	}

	internal partial class JsonRowReader {
		private object handler;
		private int rows;

		/// <summary>Binds the reader to a context again (its rows go there).</summary>
		public void B(OperationContext context) { this.context = context; }
		public void f(RtV<string> paths) { this.paths = paths; }
		public void j(string subPath) { s(subPath); }

		public void p(CxL elements, string path, bool repeat) {
			RtV<string> list = new RtV<string>();
			list.Add(path);
			q(elements, list, repeat);
		}

		public void x(object handler) { this.handler = handler; }

		/// <summary>The number of rows read.</summary>
		public int v() { return rows; }

		/// <summary>Reads the answer of an address (a GET); without paths the whole answer is the row.</summary>
		public void Y(string url) {
			Record settings = new Record();
			settings.tP("url", url);
			HttpExchange exchange = new HttpExchange(new RequestSettings(settings));
			string answer = exchange.Send("GET");
			if (paths.th() == 0) {
				paths.Add("/json");
			}
			text.Append(answer);
			l();
		}

		// A filled row goes to the handler, else it is handed on.
		private void Emit() {
			rows++;
			if (handler is IRowHandler) {
				((IRowHandler)handler).S(context);
			} else if (handler is IAnswerRowHandler) {
				((IAnswerRowHandler)handler).S(context);
			} else {
				context.PK();
			}
		}
	}

	internal partial class JsonEventParser {
		private RtV<string> rowPaths;
		private CxL elements = new CxL();
		private object handler;

		/// <summary>Binds the parser to a context again.</summary>
		public void M(OperationContext context) { akm = context; }

		/// <summary>Rows at these paths are read too (JsonRowReader), with the element map FF and the handler s.</summary>
		public void n(RtV<string> paths) { rowPaths = paths; }
		public void FF(CxL elements) { this.elements = elements; }
		public void s(object handler) { this.handler = handler; }

		/// <summary>The answer's text.</summary>
		public virtual string w() { return text.ToString(); }

		// After the walk: the rows at the paths given (n).
		private void ReadRows() {
			if (rowPaths == null || rowPaths.th() == 0) {
				return;
			}
			JsonRowReader reader = new JsonRowReader(akm);
			reader.q(elements, rowPaths, true);
			reader.x(handler);
			char[] chars = text.ToString().ToCharArray();
			reader.g(chars, 0, chars.Length);
			reader.l();
		}
	}

	/// <summary>The parser with aggregates (its element map holds them, KYW).</summary>
	internal class AggregateJsonParser : JsonEventParser {
		public AggregateJsonParser() { }
		public AggregateJsonParser(OperationContext context) : base(context) { }
	}

	internal partial class KQ : JsonEventParser {
		public KQ(OperationContext context) : base(context) { }
	}

	internal partial class Kf : JsonEventParser {
		public Kf(OperationContext context) : base(context) { }
	}

	/// <summary>A JSON reader over JsonRowReader: B the content type, a the handler, FJ the aggregates, FL the element map, O/Fb the paths, C a piece of the answer, L the end.</summary>
	internal class LW {
		private readonly JsonRowReader reader;
		private CxL elements = new CxL();
		private RtV<string> paths = new RtV<string>();

		public LW(OperationContext context) { reader = new JsonRowReader(context); }

		public void B(string contentType) { reader.V(contentType); }
		public void a(IRowHandler handler) { reader.x(handler); }
		public void FJ(CxL aggregates) { reader.I(aggregates); }
		public void FL(CxL elements) { this.elements = elements; reader.q(elements, paths, true); }
		public void O(string path) { paths = new RtV<string>(); paths.Add(path); reader.q(elements, paths, true); }
		public void Fb(RtV<string> paths) { this.paths = paths; reader.q(elements, paths, true); }
		public void C(string text) { char[] chars = text.ToCharArray(); reader.g(chars, 0, chars.Length); }
		public void L() { reader.l(); }
	}

	/// <summary>
	/// A JSON reader over JsonRowReader: Y and H its switches, U/E the rows' paths, l the aggregates, n the sub path, C the handler,
	/// q the content type, U/B the element map with paths, D(text) a piece of the answer, D() the end, a the rows read.
	/// </summary>
	internal class Kh {
		private readonly JsonRowReader reader;
		private CxL elements = new CxL();

		public Kh(OperationContext context) { reader = new JsonRowReader(context); }

		public void Y(bool value) { reader.O(value); }
		public void H(bool value) { reader.D(value); }
		public void U(string path) { B(elements, List(path), true); }
		public void E(RtV<string> paths) { B(elements, paths, true); }
		public void l(CxL aggregates) { reader.I(aggregates); }
		public void n(string subPath) { reader.s(subPath); }
		public void C(RowHandlerMap handler) { reader.x(handler); }
		public void q(string contentType) { reader.V(contentType); }
		public void U(CxL elements, string path, bool repeat) { B(elements, List(path), repeat); }

		public void B(CxL elements, RtV<string> paths, bool repeat) {
			this.elements = elements;
			reader.q(elements, paths, repeat);
		}

		public void D(string text) { char[] chars = text.ToCharArray(); reader.g(chars, 0, chars.Length); }
		public void D() { reader.l(); }
		public int a() { return reader.v(); }

		private static RtV<string> List(string path) {
			RtV<string> list = new RtV<string>();
			list.Add(path);
			return list;
		}
	}

	/// <summary>A JSON reader over JsonRowReader: B the content type, a the handler, Fb the paths, FL the element map, H a piece of the answer, L the end.</summary>
	internal class LV {
		private readonly JsonRowReader reader;
		private CxL elements = new CxL();
		private RtV<string> paths = new RtV<string>();

		public LV() : this(null) { }
		public LV(OperationContext context) { reader = new JsonRowReader(context); }

		public void B(string contentType) { reader.V(contentType); }
		public void a(IRowHandler handler) { reader.x(handler); }
		public void Fb(RtV<string> paths) { this.paths = paths; reader.q(elements, paths, true); }
		public void FL(CxL elements) { this.elements = elements; reader.q(elements, paths, true); }
		public void H(char[] chars, int start, int length) { reader.g(chars, start, length); }
		public void L() { reader.l(); }
	}

	internal partial class LB : LV {
		public LB(OperationContext context) : base(context) { }
	}

	internal partial class Lt : LV {
		public Lt(OperationContext context) : base(context) { }
	}
}
