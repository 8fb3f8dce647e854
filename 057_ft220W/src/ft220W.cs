/*
 * Turns a streamed XML document into rows. XmlRowReader receives parser callbacks for start tags,
 * text and end tags and tracks the current element path. It starts a row whenever that path equals
 * a requested row path or matches a wildcard pattern. Text and attribute values go into the open
 * row, under a mapped column or under their own path, and So hands finished rows to the context or
 * to a registered handler. Failures inside callbacks are stored in Y and rethrown by R on the next
 * feed call or at the end in Sd. AggregatingXmlRowReader joins repeated child values into one
 * column before rows are emitted, and ovz supplies path normalization, the column-map builder, the
 * content-type check and a stack that numbers same-named siblings.
 */
using System;
using Xamarin.Forms;

namespace ft220W {
internal class XmlRowReader : ovz, okh, Esg {
		/// <summary>
		/// Column map built by k: normalized element or attribute path to column name; a path found
		/// here has its value written under that column.
		/// </summary>
		protected internal dQh W;
		/// <summary>
		/// Exact row paths collected by MJ; "/" is added when no path is given.
		/// </summary>
		protected internal dQk d = new dQk();
		/// <summary>
		/// Row path patterns that still held a wildcard after normalization (stored with "%"); Ul
		/// checks them through FindWildcardPath.
		/// </summary>
		protected internal dQk U = new dQk();
		/// <summary>
		/// When true, values with no mapped column are still written under their own path while a
		/// row is open.
		/// </summary>
		protected internal bool dbc = true;
		/// <summary>
		/// When true, the attributes of each start tag are processed through Sp.
		/// </summary>
		protected internal bool o = true;
		private bool preserveWhitespace = true;
		/// <summary>
		/// Format applied in Q to the captured page token before it is passed to the page provider.
		/// </summary>
		protected internal string dbe = "{0}";
		private bool addRepeatPaths;
		/// <summary>
		/// Path whose text TV captures once as the page token.
		/// </summary>
		protected internal string f;
		/// <summary>
		/// When set, ending the input or closing the top-level element with no rows emitted
		/// produces one outer row; see Sd and So.
		/// </summary>
		protected internal bool dbf;
		/// <summary>
		/// Text that came before a child element opened; Ul stashes it here and Uo puts it back
		/// into dbg when that child closes, so the parent's text continues.
		/// </summary>
		protected internal string n;
		/// <summary>
		/// Mirrors isEmpty of the current start tag; TV writes null instead of text for an empty
		/// element.
		/// </summary>
		protected internal bool r;
		public static int a = ovv.q;
		public static int P = ovv.U;
		/// <summary>
		/// Element names with sibling indexes, kept in step with dbi: pushed in Ul, popped in Uo.
		/// </summary>
		protected internal ovz.ElementStack E = new ovz.ElementStack();
		protected internal ovv q = new ovv();
		protected internal oJd dbi;
		protected internal dEB dbj;
		/// <summary>
		/// Text buffer of the current element; cleared when a child opens after text and after each
		/// end tag.
		/// </summary>
		protected internal dEB dbg = new dEB();
		protected internal bool s;
		protected internal bool L;
		protected internal bool dbk;
		/// <summary>
		/// Paths of mapped columns with their trailing [@...] condition removed; filled by k and
		/// read by i.
		/// </summary>
		protected internal dQh e;
		protected internal bool dbm;
		protected internal string dbn;
		protected internal bool dbo;
		protected internal oCY dbh = new oCY(2, 1);
		protected internal bool B;
		protected internal ENQ S;
		/// <summary>
		/// Cache from element path to its matching wildcard pattern; misses are not cached.
		/// </summary>
		protected internal dQh dbl = new dQh();
		protected internal Esm dbp;
		/// <summary>
		/// Paths of elements that have opened a child; Uo skips writing a value for such containers
		/// unless they also carry text.
		/// </summary>
		protected internal dQh p = new dQh();
		protected internal oBY dbq;
		protected internal string h;
		protected internal string dbr;
		protected internal string g;
		/// <summary>
		/// Fails at once with ENT when context is null, since So creates every item through it.
		/// </summary>
		public XmlRowReader(ENQ context) {
			if (context == null) {
				throw new ENT("XmlStream", "The context must be specified for XmlStream to create items.");
			}
			S = context;
			dbi = new oJd(dbh);
			dbj = dbi.B();
			q.A(ovv.o);
		}
		/// <summary>
		/// An empty path becomes an empty list, so MJ falls back to the root row path "/".
		/// </summary>
		public void Q(string path) {
			dQC<string> paths = new dQC<string>();
			if (path.Length > 0) {
				paths.Add(path);
			}
			MJ(paths);
		}
		/// <summary>
		/// Must run before any input is fed: it creates the parser that j and A use and sorts the
		/// row paths. Each path is normalized by ovz.k, so "*" becomes "%"; a path still holding
		/// "%" goes to U, the rest go to d, and "/" turns on root rows (dbm). With no paths the
		/// whole document becomes one row at "/". s and L are recomputed here so they agree with W
		/// and U.
		/// </summary>
		public virtual void MJ(dQC<string> paths) {
			dbp = new Esm((Esg)this);
			dbp.E(false);
			dbp.x(false);
			dbp.EF("CacheContent=False");
			dbp.EF(("Charset=" + this.T));
			dbp.EF("StringProcessingOptions=1");
			dbp.EF("DisableEvalEntityEvent=True");
			dbp.EF(("PreserveWhitespace=" + preserveWhitespace.ToString()));
			if (paths.cw() == 0) {
				this.d.Add("/");
				dbm = true;
			} else {
				using (dQl<string> enumerator = paths.t()) {
					while (enumerator.MoveNext()) {
						string path = ovz.k(enumerator.Current, true);
						if (path.IndexOf(ovz.h) > 0) {
							U.Add(path);
						} else {
							this.d.Add(path);
							if (path.Length == 1) {
								dbm = true;
							}
						}
					}
				}
			}
			q.j();
			dbi.i();
			s = W != null && W.R() > 0;
			L = U != null && U.A() > 0;
		}
		public void u() {
			dbp.il();
		}
		/// <summary>
		/// Errors stored by earlier callbacks surface first through R, then A checks the content
		/// type. Parser errors whose message mentions "Invalid XML" are rethrown via ovh.C with
		/// that message; any other becomes ENT with code "500".
		/// </summary>
		public void j(char[] buffer, int offset, int length) {
			R();
			A();
			try {
				dbp.A(buffer, offset, length);
			} catch (System.Exception ex) {
				if (oCm.qR(ex).Contains("Invalid XML")) {
					throw ovh.C("500", "{0} Expected xml, but could not parse the response.", new object[] {oCm.qR(ex)});
				}
				throw new ENT("500", oCm.qR(ex));
			}
		}
		/// <summary>
		/// Same checks and error mapping as j, for string input.
		/// </summary>
		public void A(string text) {
			R();
			A();
			try {
				dbp.ER(text);
			} catch (System.Exception ex) {
				if (oCm.qR(ex).Contains("Invalid XML")) {
					throw ovh.C("500", "{0} Expected xml, but could not parse the response.", new object[] {oCm.qR(ex)});
				}
				throw new ENT("500", oCm.qR(ex));
			}
		}
		/// <summary>
		/// Ends the stream. An open row or rows already ready are closed and emitted; otherwise,
		/// when dbf is set and B is not yet set, B is set and So emits the empty outer row. R runs
		/// last, so a callback failure is still thrown after the rows emitted so far.
		/// </summary>
		public virtual void Sd() {
			if (q.W() || q.v()) {
				q.C();
				So();
			} else if (dbf && !B) {
				B = true;
				q.s();
				So();
			}
			q.j();
			R();
		}
		/// <summary>
		/// Flattening is not offered by this reader; these three entry points throw
		/// unconditionally.
		/// </summary>
		public virtual dQB<string, string> SM() {
			throw new ENT("XmlStream", "Use XmlStreamFlatten for flattening functionality.");
		}
		public virtual dQB<string, string> SS() {
			throw new ENT("XmlStream", "Use XmlStreamFlatten for flattening functionality.");
		}
		public virtual dQB<string, string> Sq() {
			throw new ENT("XmlStream", "Use XmlStreamFlatten for flattening functionality.");
		}
		/// <summary>
		/// Optional handler; when set, So passes each finished item to it instead of calling
		/// S.dq().
		/// </summary>
		public void O(oBY handler) {
			dbq = handler;
		}
		public virtual void Mf(dQh columns) {
			this.k(columns, true);
		}
		protected internal void k(dQh columns, bool removeZeroIndex) {
			W = O(columns, V, removeZeroIndex);
			s = columns != null && columns.R() > 0;
			if (s) {
				dQw keys = W.v();
				while (keys.VI()) {
					string key = (string)keys.eZ();
					if (key.Contains("[@")) {
						int slashIndex = key.LastIndexOf('/');
						int conditionIndex = dEU.s(key, slashIndex).IndexOf("[@");
						if (conditionIndex > 0) {
							dbk = true;
							if (e == null) {
								e = new dQh();
							}
							e.i(dEU.L(key, 0, slashIndex + conditionIndex), "");
						}
					}
				}
			}
		}
		public virtual void Ma(bool enabled) {
			throw new ENT("XmlStream", "Use XmlStreamAggregate for aggregate functionality.");
		}
		public virtual void Mh(dQh columns) {
			throw new ENT("XmlStream", "Use XmlStreamAggregate for aggregate functionality.");
		}
		/// <summary>
		/// Text is appended, not replaced, because the parser may deliver one text node in several
		/// calls. After a stored error every callback returns at once.
		/// </summary>
		public virtual void ag(string text) {
			if (Y != null) {
				return;
			}
			try {
				dbg.lT(text);
			} catch (System.Exception ex) {
				Y = ex;
			}
		}
		/// <summary>
		/// Handles a start tag. Text already in dbg is moved to n, so the parent's text does not
		/// bleed into this child. The namespace prefix is dropped before the name is pushed on E
		/// and dbi.
		/// </summary>
		public virtual void Ul(string namespaceUri, string elementName, string localName, bool isEmpty) {
			if (Y != null) {
				return;
			}
			if (dbg.i() > 0) {
				n = dbg.ToString();
				dbg.D(0);
				r = false;
			}
			r = isEmpty;
			try {
				int colonIndex = elementName.IndexOf(':');
				if (colonIndex > 0) {
					g = dEU.s(elementName, (colonIndex + 1));
				} else {
					g = elementName;
				}
				E.u(g);
				string path = null;
				// The parent is marked in p as a container only when no text preceded this child;
				// under a wildcard row, a path built from h without its last character plus the
				// last matched name dbr is marked too.
				if (n == null) {
					h = dbi.ToString();
					if (!p.Contains(h)) {
						p.i(h, "");
					}
					if (L && oJd.Q(q.P(), h) && oJd.B(h, false)) {
						path = (dEU.L(h, 0, (h.Length - 1)) + dbr);
						p.i(path, "");
					}
				} else if (isEmpty && p.ContainsKey(dbi.ToString())) {
					p.Remove(dbi.ToString());
				}
				// With root rows requested and no row open, a row at "/" starts when dbi.m() is 0.
				if (dbm && !q.W() && dbi.m() == 0) {
					q.D("/");
				}
				dbi.n(g);
				path = dbi.ToString();
				// A new wildcard match first emits the rows so far with So and then starts a row
				// at the pattern, so each matching element gets its own row. dbi is then set from
				// the pattern and dbr keeps the matched element name.
				if (L) {
					string wildcardPath = FindWildcardPath(path);
					if (!oCm.Ah(wildcardPath) && !oJd.Q(q.P(), wildcardPath)) {
						So();
						q.D(wildcardPath);
						if (addRepeatPaths) {
							dEB repeatPath = new dEB();
							for (int index = 0; index < E.H(); index++) {
								repeatPath.lT("/").lT(E.Q(index));
							}
							q.Q((wildcardPath + "[_repeatpath]"), "_repeatpath", repeatPath.ToString());
							q.Q((wildcardPath + "[_wildcardrepeatpath]"), "_wildcardrepeatpath", oCm.Rp(wildcardPath, "%", "*"));
						}
						dbi.P(wildcardPath);
						dbr = g;
					}
				}
				// Exact row paths work the same way: rows ready so far are emitted, then a new row
				// starts at this path.
				if (this.d.Contains(path)) {
					So();
					if (addRepeatPaths && !oJd.Q(q.P(), path)) {
						q.D(path);
						q.Q((path + "[_repeatpath]"), "_repeatpath", path);
					} else {
						q.D(path);
					}
				}
				if (this.o) {
					Sp();
				}
			} catch (System.Exception ex) {
				Y = ex;
			}
		}
		/// <summary>
		/// Handles an end tag. Closing the element at the open row's path writes its value (unless
		/// it is a container in p) and closes the row; handled prevents a second write further
		/// down.
		/// </summary>
		public virtual void Uo(string namespaceUri, string elementName, string localName, bool isEmpty) {
			if (Y != null) {
				return;
			}
			if (elementName.IndexOf(':') > 0) {
				g = dEU.s(elementName, ((elementName.IndexOf(':') + 1)));
			} else {
				g = elementName;
			}
			string path = dbi.ToString();
			bool handled = false;
			if (q.W() && oJd.Q(path, q.P())) {
				try {
					if (!p.ContainsKey(path)) {
						Md(g);
					}
					q.C();
					handled = true;
				} catch (System.Exception ex) {
					Y = ex;
				}
			}
			// When dbi.G() is 1, the value is written for root rows; otherwise B is set and So
			// emits ready rows or the outer row. State is reset here because this branch returns
			// early.
			if (dbi.G() == 1) {
				try {
					if (dbm && q.W()) {
						Md(g);
					} else {
						B = true;
						So();
					}
					r = false;
					dbg.D(0);
					E.W();
					dbi.v();
					return;
				} catch (System.Exception ex) {
					Y = ex;
				}
			} else if (L && oJd.B(path, false)) {
				string wildcardPath = oJd.Q(path, g, false);
				if (p.ContainsKey(wildcardPath)) {
					E.W();
					dbi.v();
					return;
				}
			} else if (p.ContainsKey(path)) {
				if (dbg.i() != 0) {
					p.Remove(path);
				} else {
					E.W();
					dbi.v();
					return;
				}
			}
			try {
				if (!handled) {
					Md(g);
				}
			} catch (System.Exception ex) {
				Y = ex;
			}
			// The element's text is cleared and any parent text stashed by Ul is restored. For
			// <p>a<b/>c</p>, "a" is stashed at b, restored when b closes, and "c" is appended, so
			// p gets "ac".
			r = false;
			dbg.D(0);
			if (n != null) {
				dbg.lT(n);
				n = null;
			}
			E.W();
			dbi.v();
		}
		/// <summary>
		/// Appends to the same buffer as ag, so this text joins the element's value.
		/// </summary>
		public void rV(string name, string text) {
			if (Y != null) {
				return;
			}
			dbg.lT(text);
		}
		/// <summary>
		/// The remaining parser callbacks are accepted and ignored.
		/// </summary>
		public void af(string value) {
		}
		public void rl(int code, string value) {
		}
		public void re(string name, string[] values) {
		}
		public void aa(string value) {
		}
		public void ah(string value) {
		}
		public void ad(string value) {
		}
		public void rK(string name, string value) {
		}
		public void aJ(string value) {
		}
		/// <summary>
		/// For each attribute of the current tag, its path comes from pushing the name on dbi and
		/// popping it right away, so dbi still points at the element. Conditional columns are tried
		/// before the plain one.
		/// </summary>
		protected internal virtual void Sp() {
			for (int index = 0; index < dbp.D(); index++) {
				dbi.A(dbp.L(index));
				string path = dbi.ToString();
				dbi.v();
				i(path, index);
				cc(path, dbp.L(index), dbp.Q(index));
			}
		}
		protected internal virtual void i(string path, int attributeIndex) {
			if (dbk && e.ContainsKey(path)) {
				for (int other = 0; other < dbp.D(); other++) {
					if (attributeIndex != other) {
						string condition = ("[@" + dbp.L(other) + "=" + dbp.Q(other) + "]");
						string conditionalPath = path + condition;
						if (W.ContainsKey(conditionalPath)) {
							UK(conditionalPath, dbp.L(attributeIndex), dbp.Q(attributeIndex), true);
						}
					}
				}
			}
		}
		protected internal virtual void Md(string elementName) {
			TV(elementName, false);
		}
		/// <summary>
		/// Writes a finished element's text. The page token is captured first, once, when path
		/// matches f. A mapped path gets its column, with null for an empty element; otherwise,
		/// with default columns on and a row open, the text goes under its own path, passed through
		/// oJd.Q for wildcard paths. skipDefault limits the write to mapped columns.
		/// </summary>
		protected internal virtual void TV(string elementName, bool skipDefault) {
			string path = dbi.ToString();
			if (!dbo && !oCm.Ah(f) && oJd.Q(f, path)) {
				dbn = dbg.ToString();
			}
			if (s && W.ContainsKey(path)) {
				q.Q(path, (string)W.Q(path), r ? null : dbg.ToString());
			} else if (dbc && !skipDefault && q.W()) {
				if (L && U.Contains(path) && oJd.B(path, false)) {
					path = oJd.Q(path, elementName, false);
				}
				q.Q(path, dbg.ToString());
			}
		}
		protected internal virtual void cc(string path, string attributeName, string value) {
			UK(path, attributeName, value, false);
		}
		/// <summary>
		/// Attribute counterpart of TV. Under wildcard rows, when the path starts with q.P()
		/// followed by "@", the attribute name becomes the column, and "%" is removed from the
		/// path.
		/// </summary>
		protected internal virtual void UK(string path, string attributeName, string value, bool conditionalOnly) {
			string columnName = null;
			if (s && W.ContainsKey(path)) {
				q.Q(path, (string)W.Q(path), value);
			} else if (dbc && !conditionalOnly && q.W()) {
				if (L && path.Contains(ovz.h)) {
					if (path.StartsWith(q.P() + "@")) {
						columnName = attributeName;
					}
					path = oCm.Rp(path, ovz.h, "");
				}
				q.Q(path, columnName, value);
			}
		}
		/// <summary>
		/// Emits every row that q.v() reports ready, each through a new item from S. Q runs first
		/// so the page token reaches the page provider before the first item.
		/// </summary>
		protected internal virtual void So() {
			bool found = false;
			while (q.v()) {
				Q();
				ENI item = S.dd();
				item.hg(true);
				item.hf(q.n());
				item.hJ(q.L());
				found = true;
				if (dbq == null) {
					S.dq();
				} else {
					dbq.dd(S);
				}
			}
			// Some APIs return empty documents,
			// so this scenario is handled with an outer null value
			if (!found && B && dbf) {
				ENI outerItem = S.dd();
				q.Q("/@isoutervalue", "@isoutervalue", "true");
				q.s();
				outerItem.hg(true);
				outerItem.hJ(q.L());
				outerItem.hf(q.n());
				if (dbq == null) {
					S.dq();
				} else {
					dbq.dd(S);
				}
			}
		}
		/// <summary>
		/// At most once per reader (dbo), passes the captured token dbn, formatted with dbe, to the
		/// "PAGEPROVIDER" object from the context.
		/// </summary>
		protected internal void Q() {
			if (!dbo && !oCm.Ah(dbn)) {
				((okU)S.aK("PAGEPROVIDER")).Mq(oCm.Ir(dbe, dbn));
				dbo = true;
			}
		}
		/// <summary>
		/// Returns the first pattern in U that oCm.If matches against path. A pattern ending in "%"
		/// is taken only at the same depth, so that trailing "%" stands for one level: "/a/b/c" has
		/// depth 2 while "/a/%" has depth 1. Hits are cached in dbl; a null result is computed
		/// again on each call.
		/// </summary>
		private string FindWildcardPath(string path) {
			if (dbl.ContainsKey(path)) {
				return (string)dbl.Q(path);
			}
			for (int index = 0; index < U.A(); index++) {
				if (oCm.If((string)U.A(index), path)) {
					if (!((string)U.A(index)).EndsWith(ovz.h) || HasSameDepth(path, (string)U.A(index))) {
						dbl.i(path, U.A(index));
						return (string)U.A(index);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Depth is the count of '/' minus one, so "/a/b" and "/a/%" both give 1.
		/// </summary>
		private bool HasSameDepth(string path, string pattern) {
			int pathDepth = -1;
			int patternDepth = -1;
			for (int index = 0; index < path.Length; index++) {
				if (path[index] == '/') {
					pathDepth++;
				}
			}
			for (int index = 0; index < pattern.Length; index++) {
				if (pattern[index] == '/') {
					patternDepth++;
				}
			}
			return pathDepth == patternDepth;
		}
		/// <summary>
		/// Interface entry points that forward to j, u and Sd.
		/// </summary>
		public void MT(char[] buffer) { j(buffer, 0, buffer.Length); }
		public void cb(char[] buffer, int offset, int length) { j(buffer, offset, length); }
		public void Sg() { u(); }
		public void SJ() { Sd(); }
	}
}
namespace ft220W {
/// <summary>
/// Adds aggregation: repeated values under mapped paths are collected in aggregateValues and joined
/// into one column value. FlushAggregates writes them before rows are emitted, so they land in the
/// row they belong to.
/// </summary>
internal class AggregatingXmlRowReader : oJE {
		/// <summary>
		/// Set by Ma; MJ drops the pending paths while it is off.
		/// </summary>
		private bool aggregateEnabled;
		private bool hasAggregates;
		private dQh aggregateColumns;
		protected internal bool l;
		protected internal bool D;
		protected internal bool I;
		private bool aggregateOption = true;
		private ovY aggregator = new ovY();
		/// <summary>
		/// Mapped column paths not yet seen; RemovePendingPaths removes entries as elements close
		/// and drops the set once it is empty.
		/// </summary>
		private dQh pendingPaths;
		/// <summary>
		/// Values gathered per mapped path, joined in insertion order when flushed.
		/// </summary>
		private dQB<string, dQT<string>> aggregateValues = new dQB<string, dQT<string>>();
		/// <summary>
		/// Parent paths where aggregation started, mapped to q.P() at that moment; Md uses it to
		/// suppress default columns for their children.
		/// </summary>
		private dQB<string, string> aggregatePaths = new dQB<string, string>();
		private dQT<string> attributeNames = new dQT<string>();
		private dQT<string> attributeValues = new dQT<string>();
		private bool hasPendingPaths;
		private ovX currentAggregate;
		public AggregatingXmlRowReader(ENQ context) : base(context) {
		}
		public override void MJ(dQC<string> paths) {
			base.MJ(paths);
			if (!aggregateEnabled) {
				hasPendingPaths = false;
				if (pendingPaths != null) {
					pendingPaths.Clear();
				}
				pendingPaths = null;
			}
		}
		/// <summary>
		/// Pending joined values are written before the base class closes and emits the last rows.
		/// </summary>
		public override void Sd() {
			if (hasAggregates) {
				FlushAggregates();
			}
			base.Sd();
		}
		public override void Ma(bool enabled) {
			aggregateEnabled = enabled;
		}
		/// <summary>
		/// After the base class builds W, every mapped path is copied into pendingPaths.
		/// </summary>
		public override void Mf(dQh columns) {
			base.Mf(columns);
			if (base.s) {
				pendingPaths = new dQh(base.W.R());
				dQw keys = base.W.v();
				while (keys.VI()) {
					pendingPaths.i((string)keys.eZ(), "");
				}
				hasPendingPaths = true;
			} else {
				hasPendingPaths = false;
			}
		}
		public override void Mh(dQh columns) {
			aggregateColumns = O(columns, V, false);
			hasAggregates = aggregateColumns != null && aggregateColumns.R() > 0;
			if (hasAggregates) {
				dQw keys = aggregateColumns.v();
				while (keys.VI()) {
					string path = (string)keys.eZ();
					string attribute = "";
					int atIndex = path.IndexOf('@');
					if (atIndex > 0) {
						attribute = dEU.s(path, atIndex);
						path = dEU.L(path, 0, atIndex);
					}
					if (!I && path.EndsWith("]")) {
						I = true;
					}
					if (path.IndexOf('[') > 0) {
						l = true;
						if (path.IndexOf("[0]") < path.Length - 3) {
							D = true;
							string plainPath = oCm.Rp(path, "[0]", "");
							if (path.EndsWith("[0]")) {
								path = dEU.L(path, 0, path.Length - 3);
							}
							Y.R(plainPath + attribute, path + attribute);
						}
					}
				}
			}
		}
		/// <summary>
		/// previousPath is read before the base class pushes the new element. An open aggregate is
		/// closed first, then the base start-tag logic runs; the aggregation steps after it run
		/// only while a row is open.
		/// </summary>
		public override void Ul(string namespaceUri, string elementName, string localName, bool isEmpty) {
			if (((ovz)this).Y != null) {
				return;
			}
			string previousPath = base.L.ToString();
			try {
				if (aggregateEnabled) {
					CloseAggregate(namespaceUri, elementName, localName, isEmpty);
				}
			} catch (System.Exception ex) {
				((ovz)this).Y = ex;
				return;
			}
			base.Ul(namespaceUri, elementName, localName, isEmpty);
			if (!base.q.W()) {
				return;
			}
			try {
				if (hasAggregates) {
					string path = dbi.ToString();
					if (aggregateColumns.ContainsKey(path)) {
						if (aggregator.x() || !aggregator.D(path)) {
							aggregator.O(path);
						}
					}
					if (l) {
						string parentPath = base.L.ToString();
						if (D && Y.ContainsKey(parentPath)) {
							parentPath = Y.A(parentPath);
						}
						if (aggregateColumns.ContainsKey(parentPath)) {
							if (aggregator.x() || !aggregator.D(parentPath)) {
								aggregator.O(parentPath);
							}
						}
						if (I) {
							base.L.E(base.E.x(base.E.H() - 2));
							string ancestorPath = M.ToString();
							base.L.v();
							if (aggregateColumns.ContainsKey(ancestorPath)) {
								if (aggregator.x() || !aggregator.D(ancestorPath)) {
									aggregator.O(ancestorPath);
								}
							}
						}
					}
					// While collecting, each start tag and, when o is set, its attributes are also
					// fed to aggregator.
					if (!aggregator.x()) {
						aggregator.E(elementName);
						if (this.o) {
							for (int count = dbp.D(), index = 0; index < count; index++) {
								aggregator.v(dbp.L(index), dbp.Q(index));
							}
						}
					}
				}
				if (aggregateEnabled) {
					StartAggregate(previousPath, namespaceUri, elementName, localName, isEmpty);
				}
			} catch (System.Exception ex) {
				((ovz)this).Y = ex;
			}
		}
		/// <summary>
		/// Before the base end-tag logic, the element's text goes to aggregator and every pair it
		/// yields is appended to aggregateValues under its key. When a row is open and dbi.D(q.P())
		/// holds, the values are flushed before base.Uo can close the row.
		/// </summary>
		public override void Uo(string namespaceUri, string elementName, string localName, bool isEmpty) {
			if (((ovz)this).Y != null) {
				return;
			}
			try {
				if (!aggregator.x()) {
					aggregator.W(dbg.ToString());
					aggregator.m();
					while (aggregator.W()) {
						if (aggregateValues.ContainsKey(aggregator.u())) {
							aggregateValues.A(aggregator.u()).Add(aggregator.j());
						} else {
							dQT<string> values = new dQT<string>();
							values.Add(aggregator.j());
							aggregateValues.R(aggregator.u(), values);
						}
						aggregator.y();
					}
				}
				if (currentAggregate != null) {
					currentAggregate.i(dbg.ToString());
					currentAggregate.j();
					// The current aggregate adds to an existing key, or starts a key only for a
					// parent registered in aggregatePaths.
					if (aggregateValues.ContainsKey(currentAggregate.y())) {
						aggregateValues.A(currentAggregate.y()).Add(currentAggregate.ToString());
					} else if (aggregatePaths.ContainsKey(currentAggregate.y())) {
						dQT<string> values = new dQT<string>();
						values.Add(currentAggregate.ToString());
						aggregateValues.R(currentAggregate.y(), values);
					}
				}
				if (base.q.W() && aggregateValues.y() > 0 && dbi.D(base.q.P())) {
					FlushAggregates();
				}
				base.Uo(namespaceUri, elementName, localName, isEmpty);
			} catch (System.Exception ex) {
				((ovz)this).Y = ex;
			}
		}
		/// <summary>
		/// Flushing first puts joined values into the row about to be emitted.
		/// </summary>
		protected internal override void So() {
			if (base.q.W() && aggregateValues.y() > 0) {
				FlushAggregates();
			}
			base.So();
		}
		/// <summary>
		/// Marks this path as seen. While mapped paths are pending, children of an aggregated
		/// parent write only mapped columns (TV with skipDefault).
		/// </summary>
		protected internal override void Md(string elementName) {
			RemovePendingPaths();
			if (hasPendingPaths) {
				string parentPath = base.L.ToString();
				if (Y.ContainsKey(parentPath)) {
					parentPath = Y.A(parentPath);
				}
				if (aggregatePaths.ContainsKey(parentPath)) {
					base.TV(elementName, true);
					return;
				}
			}
			base.Md(elementName);
		}
		/// <summary>
		/// Joins each key's values in insertion order with nothing between them, writes the result
		/// under the column name from W, then clears every key.
		/// </summary>
		private void FlushAggregates() {
			dQw keys = aggregateValues.B();
			while (keys.VI()) {
				string key = (string)keys.eZ();
				dQT<string> values = aggregateValues.A(key);
				dEB builder = new dEB();
				foreach (string value in values) {
					builder.lT(value);
				}
				base.q.Q(key, (string)base.W.Q(key), builder.ToString());
			}
			aggregateValues.Clear();
		}
		/// <summary>
		/// Removes this element's path from pendingPaths, and, when the p, h or i checks pass, the
		/// parent path or its indexed form "parent[n]" with n from E.Q(). Once the set is empty,
		/// pending tracking stays off until Mf runs again.
		/// </summary>
		private void RemovePendingPaths() {
			if (hasPendingPaths && pendingPaths != null) {
				string path = dbi.ToString();
				if (pendingPaths.ContainsKey(path)) {
					pendingPaths.Remove(path);
				}
				string parentPath = base.L.ToString();
				if (p && Y.ContainsKey(parentPath)) {
					parentPath = Y.A(parentPath);
				}
				if (h) {
					string indexedPath = parentPath + "[" + base.E.Q() + "]";
					if (pendingPaths.ContainsKey(indexedPath)) {
						pendingPaths.Remove(indexedPath);
					}
				}
				if (i && pendingPaths.ContainsKey(parentPath)) {
					pendingPaths.Remove(parentPath);
				}
				if (pendingPaths.R() == 0) {
					pendingPaths = null;
					hasPendingPaths = false;
				}
			}
		}
		/// <summary>
		/// Runs at each start tag. The new element's path comes from pushing its name on base.L or
		/// dbi and popping it again; if oJd.Q reports it differs from the current aggregate's key,
		/// that key's values are joined, written and removed, and the aggregate is discarded.
		/// </summary>
		private void CloseAggregate(string namespaceUri, string elementName, string localName, bool isEmpty) {
			if (hasPendingPaths && aggregatePaths.y() > 0 && currentAggregate != null && aggregateValues.ContainsKey(currentAggregate.y())) {
				string path;
				if (base.L.m() > 0) {
					if (base.E.Q() > 0) {
						base.L.E(base.E.Q());
					}
					base.L.n(elementName);
					path = base.L.ToString();
					base.L.v();
					if (base.E.Q() > 0) {
						base.L.v();
					}
				} else {
					dbi.n(elementName);
					path = dbi.ToString();
					dbi.v();
				}
				if (!oJd.Q(currentAggregate.y(), path) && aggregateValues.ContainsKey(currentAggregate.y())) {
					dQT<string> values = aggregateValues.A(currentAggregate.y());
					dEB builder = new dEB();
					foreach (string value in values) {
						builder.lT(value);
					}
					base.q.Q(currentAggregate.y(), (string)base.W.Q(currentAggregate.y()), builder.ToString());
					aggregateValues.i(currentAggregate.y());
					currentAggregate.t();
					currentAggregate = null;
				}
			}
		}
		/// <summary>
		/// Runs after the base start tag while mapped paths are pending. When y is longer than
		/// q.P(), is marked in p and is mapped, collection starts there; with i set the same is
		/// tried for previousPath and, with h, for its indexed form. Attributes are kept in
		/// attributeNames and attributeValues so they can be replayed into aggregator on a later
		/// match. If nothing matched and the parent is mapped while this path is not yet in p, a
		/// new ovX aggregate starts for the parent.
		/// </summary>
		private void StartAggregate(string previousPath, string namespaceUri, string elementName, string localName, bool isEmpty) {
			if (hasPendingPaths) {
				bool matched = false;
				if (y.Length > base.q.P().Length) {
					if (((XmlRowReader)this).p.ContainsKey(y)) {
						if (base.W.ContainsKey(y)) {
							if (aggregator.x() || !aggregator.D(y)) {
								aggregator.O(y);
								aggregator.R(dEU.s(y, (y.LastIndexOf('/') + 1)), (aggregator.R() - 1));
								if (attributeNames.x() > 0) {
									for (int index = 0; index < attributeNames.x(); index++) {
										aggregator.R(attributeNames.u(index), attributeValues.u(index), (aggregator.R() - 1));
									}
								}
								pendingPaths = null;
								matched = true;
							}
						}
						if (i) {
							if (p && Y.ContainsKey(previousPath)) {
								previousPath = Y.A(previousPath);
							}
							if (base.W.ContainsKey(previousPath)) {
								if (aggregator.x() || !aggregator.D(previousPath)) {
									aggregator.O(previousPath);
									aggregator.R(dEU.s(y, (y.LastIndexOf('/') + 1)), (aggregator.R() - 1));
									if (attributeNames.x() > 0) {
										for (int index = 0; index < attributeNames.x(); index++) {
											aggregator.R(attributeNames.u(index), attributeValues.u(index), (aggregator.R() - 1));
										}
									}
									pendingPaths = null;
									matched = true;
								}
							}
							if (h) {
								string indexedPath = previousPath + "[" + base.E.x((base.E.H() - 2)) + "]";
								if (base.W.ContainsKey(indexedPath)) {
									if (aggregator.x() || !aggregator.D(indexedPath)) {
										aggregator.O(indexedPath);
										aggregator.R(dEU.s(y, (y.LastIndexOf('/') + 1)), (aggregator.R() - 1));
										if (attributeNames.x() > 0) {
											for (int index = 0; index < attributeNames.x(); index++) {
												aggregator.R(attributeNames.u(index), attributeValues.u(index), (aggregator.R() - 1));
											}
										}
										pendingPaths = null;
										matched = true;
									}
								}
							}
						}
					}
					if (o) {
						attributeNames.Clear();
						attributeValues.Clear();
						for (int count = dbp.D(), index = 0; index < count; index++) {
							attributeNames.Add(dbp.L(index));
							attributeValues.Add(dbp.Q(index));
						}
					}
					if (matched && currentAggregate != null) {
						currentAggregate.H();
						currentAggregate = null;
					}
				}
				if (!matched) {
					string parentPath = base.L.ToString();
					if (Y.ContainsKey(parentPath)) {
						parentPath = Y.A(parentPath);
					}
					if (base.W.ContainsKey(parentPath) && !((XmlRowReader)this).p.ContainsKey(dbi.ToString())) {
						// At a repeated sibling (E.Q() above 0), the parent is registered in
						// aggregatePaths with the current row path and passed to q.u; a prior
						// aggregate's value becomes the first value for its key.
						if (base.E.Q() > 0 && !aggregatePaths.ContainsKey(parentPath)) {
							aggregatePaths.R(parentPath, base.q.P());
							base.q.u(parentPath);
							if (currentAggregate != null) {
								dQT<string> values = new dQT<string>();
								values.Add(currentAggregate.ToString());
								aggregateValues.R(currentAggregate.y(), values);
								currentAggregate.H();
							}
							pendingPaths = null;
						}
						currentAggregate = new ovX(parentPath, aggregateOption);
						currentAggregate.A(elementName);
						if (o) {
							attributeNames.Clear();
							attributeValues.Clear();
							for (int count = dbp.D(), index = 0; index < count; index++) {
								currentAggregate.F(dbp.L(index), dbp.Q(index));
								attributeNames.Add(dbp.L(index));
								attributeValues.Add(dbp.Q(index));
							}
						}
					} else if (base.W.ContainsKey(dbi.ToString()) && o) {
						attributeNames.Clear();
						attributeValues.Clear();
						for (int count = dbp.D(), index = 0; index < count; index++) {
							attributeNames.Add(dbp.L(index));
							attributeValues.Add(dbp.Q(index));
						}
					}
				}
				if (!aggregator.x()) {
					aggregator.E(elementName);
					if (o) {
						for (int count = dbp.D(), index = 0; index < count; index++) {
							aggregator.v(dbp.L(index), dbp.Q(index));
						}
					}
				}
			}
		}
	}
}
namespace ft220W {
/// <summary>
/// Base for the readers: holds the content type and the first callback error, and shares path
/// normalization and the column-map builder.
/// </summary>
internal class ovz {
		protected internal string J;
		/// <summary>
		/// First error caught in a parser callback; once set, callbacks return at once and R
		/// rethrows it.
		/// </summary>
		public System.Exception Y;
		public void O(string contentType) {
			this.J = contentType;
		}
		/// <summary>
		/// An ENT error is rethrown as it is; any other error is wrapped in ENT with the message
		/// from oCm.qR.
		/// </summary>
		public void R() {
			if (Y != null) {
				if (Y is ENT) {
					throw (ENT)Y;
				}
				throw new ENT("XML parsing error.", oCm.qR(Y));
			}
		}
		/// <summary>
		/// Wildcard marker that k puts in place of "*".
		/// </summary>
		public static string h = "%";
		public static string k(string path, bool removeZeroIndex) {
			if (oCm.Ah(path)) {
				return "";
			}
			path = path.Replace("\\", "/");
			path = path.Replace("*", ovz.h);
			if (!path.StartsWith("/")) {
				path = "/" + path;
			}
			if (path.EndsWith("/")) {
				if (path.Length == 1) {
					return path;
				}
				path = dEU.L(path, 0, (path.Length - 1));
			}
			if (removeZeroIndex) {
				path = path.Replace("[0]", "");
			}
			string[] segments = oCm.VE(path, "/");
			path = "";
			for (int index = 0; index < segments.Length; index++) {
				if (!oCm.Ah(segments[index])) {
					int colonIndex = segments[index].IndexOf(':');
					string segment = segments[index];
					// Only the last segment may keep a bracketed condition. Whitespace and
					// "&quot;" are removed from it, so "x[@ type = &quot;a&quot;]" compares as
					// "x[@type=a]".
					if ((index == segments.Length - 1) && (segments[index].IndexOf('[') > 0)) {
						int bracketIndex = segments[index].IndexOf('[');
						path = path + "/" + dEU.L(segment, (colonIndex + 1), bracketIndex);
						string condition = oCm.RI(dEU.s(segment, bracketIndex), "\\s+|&quot;", "");
						path += condition;
					} else {
						path = path + "/" + dEU.L(segment, (colonIndex + 1), segment.Length);
					}
				}
			}
			return path;
		}
		/// <summary>
		/// Capacity table for O: the first entry above twice the key count is used, so 10 keys give
		/// 20 and then 23; past the last entry, twice the count is kept.
		/// </summary>
		internal static int[] q = new int[]{11, 23, 31, 43, 61, 83, 101, 127, 149, 163, 181, 211, 233, 251, 271, 293, 313, 347, 373, 401};
		/// <summary>
		/// Whether O lowercases column names; Q and the reader's k pass it on.
		/// </summary>
		protected internal bool V = true;
		public dQh Q(dQh source) {
			return O(source, V, true);
		}
		/// <summary>
		/// A null map gives an empty map instead of null, so callers need no null check. Each key
		/// is normalized by k before it is stored.
		/// </summary>
		public dQh O(dQh source, bool lowerValues, bool removeZeroIndex) {
			if (source == null) {
				return new dQh(1);
			}
			int capacity = (source.R() * 2);
			for (int index = 0; index < q.Length; index++) {
				if (q[index] > capacity) {
					capacity = q[index];
					break;
				}
			}
			dQh result = new dQh(capacity);
			dQw keys = source.v();
			while (keys.VI()) {
				string key = (string)keys.eZ();
				string value = (string)source.Q(key);
				string normalized = k(key, removeZeroIndex);
				result.i(normalized, (lowerValues ? value.ToLower() : value));
			}
			return result;
		}
		/// <summary>
		/// Checks the content type set by O(string): it must contain oCm.bj(p, "xml"), or the call
		/// throws with code "500". J is cleared after it passes, so later chunks skip the check.
		/// </summary>
		protected internal void A() {
			if ((this.J != null) && !this.J.Contains(oCm.bj(p, "xml"))) {
				throw ovh.C("500", "Invalid XML markup. Expected xml, but instead found [{0}].", new object[] {this.J});
			}
			if (this.J != null) {
				this.J = null;
			}
		}
		/// <summary>
		/// Charset passed to the parser in MJ.
		/// </summary>
		protected internal string T = "utf-8";
		protected internal string p = "";
		/// <summary>
		/// Stack of open element names, each with a 0-based index counting earlier siblings of the
		/// same name under the same parent.
		/// </summary>
		public sealed class ElementStack {
			private string[] names = new string[16];
			private int[] indexes = new int[16];
			private dQk[] siblingNames = new dQk[16];
			private dQk[] siblingCounts = new dQk[16];
			private int capacity = 16;
			private int count;
			/// <summary>
			/// All four arrays double together when full. siblingNames[count] holds the names
			/// already seen at this depth; in &lt;a&gt;&lt;b/&gt;&lt;b/&gt;&lt;/a&gt; the first b
			/// gets 0 and the second gets 1, because closing the first b keeps level 1's counts.
			/// </summary>
			public void u(string name) {
				int index;
				int position;
				if (count == capacity) {
					capacity *= 2;
					string[] newNames = new string[capacity];
					Tza.W(names, 0, newNames, 0, count);
					names = newNames;
					int[] newIndexes = new int[capacity];
					Tza.W(indexes, 0, newIndexes, 0, count);
					indexes = newIndexes;
					dQk[] newSiblingNames = new dQk[capacity];
					Tza.W(siblingNames, 0, newSiblingNames, 0, count);
					siblingNames = newSiblingNames;
					dQk[] newSiblingCounts = new dQk[capacity];
					Tza.W(siblingCounts, 0, newSiblingCounts, 0, count);
					siblingCounts = newSiblingCounts;
				}
				if (siblingNames[count] == null) {
					siblingNames[count] = new dQk();
					siblingCounts[count] = new dQk();
				}
				index = 0;
				position = siblingNames[count].IndexOf(name);
				if (position >= 0) {
					index = (int)siblingCounts[count].A(position);
					index++;
					siblingCounts[count][position] = index;
				} else {
					siblingNames[count].Add(name);
					siblingCounts[count].Add(index);
				}
				names[count] = name;
				indexes[count] = index;
				count++;
			}
			/// <summary>
			/// Popping clears the counters of the level below the removed element, so children
			/// under the next parent start from 0 again. Popping an empty stack does nothing.
			/// </summary>
			public void W() {
				if (count <= 0) {
					return;
				}
				if (count < siblingNames.Length) {
					siblingNames[count] = null;
					siblingCounts[count] = null;
				}
				count--;
			}
			public string Q(int level) {
				return names[level];
			}
			/// <summary>
			/// Sibling index of the top element, or -1 when the stack is empty.
			/// </summary>
			public int Q() {
				if (count == 0) {
					return -1;
				}
				return indexes[count - 1];
			}
			public int x(int level) {
				return indexes[level];
			}
			public int H() {
				return count;
			}
		}
	}
}
