/*
 * Turns JSON text into rows by acting as the event handler of an EsJ parser: rT runs on each start
 * token, rc on each value and rr on each end token, and all three track the current path in
 * currentPath. When a path matches a plain or wildcard repeat path, TryStartRow begins a row in
 * rowBuilder. Values at column or name-element paths are stored into that row through HandleValue
 * and StoreValue, and FlushRows turns finished rows into items sent to rowSink or context.dq(). v
 * must run before C, because v creates the parser. Exceptions raised inside events are kept in
 * base.g, and later events then return early.
 */
using System;

namespace ft220W
{
	internal class JsonStream : ovd, okh, Esv
	{
		protected internal dQh columnPaths;

		protected internal dQh nameElementPaths;

		private bool trackRepeatPath;

		protected internal int inputFormat;

		protected internal bool keepRawStrings;

		private oBC elementListener;

		/// <summary>
		/// Path whose value StoreValue copies into pageToken until a token has been published.
		/// </summary>
		protected internal string pageTokenPath;

		protected internal bool pathOption;

		/// <summary>
		/// Lets FlushRows emit one marker item at the end of the document when no row item was
		/// produced.
		/// </summary>
		protected internal bool emitOuterValue;

		/// <summary>
		/// When true, StoreValue keeps every value inside an active row, not only the configured
		/// ones.
		/// </summary>
		protected internal bool includeAllValues = true;

		protected internal string currentValue;

		protected internal oJd currentPath;

		protected internal dEB currentPathText;

		/// <summary>
		/// Exact paths that start a row; v fills this and falls back to /json when no paths are
		/// given.
		/// </summary>
		protected internal dQk repeatPaths = new dQk();

		/// <summary>
		/// Repeat paths that contain ovd.c after the first character; FindWildcardRepeatPath
		/// matches against them.
		/// </summary>
		protected internal dQk wildcardRepeatPaths = new dQk();

		protected internal dQk otherPaths = new dQk();

		/// <summary>
		/// Format applied with oCm.Ir to the token in PublishPageToken.
		/// </summary>
		protected internal string pageTokenFormat = "{0}";

		protected internal bool publishPageToken = true;

		/// <summary>
		/// When true, rr calls OnRowEnd before finishing a row started by a valueless element; when
		/// false, it calls rowBuilder.n() afterwards if no row is active.
		/// </summary>
		protected internal bool notifyRowEnd = true;

		protected internal bool hasColumnPaths;

		protected internal bool hasWildcardRepeatPaths;

		protected internal ovv rowBuilder = new ovv();

		protected internal oCY pathBuffer = new oCY(2, 1);

		/// <summary>
		/// Cache from a path to the wildcard repeat path it matched; only successful matches are
		/// stored.
		/// </summary>
		protected internal dQh wildcardMatches = new dQh();

		protected internal bool trackWildcardPath;

		protected internal string wildcardPath = "";

		private bool hasNameElementPaths;

		/// <summary>
		/// Set on each "[" start and cleared by every value and start event, so it is still true
		/// when an array ends only if that array produced no value.
		/// </summary>
		protected internal bool awaitingArrayValue;

		protected internal string pageToken;

		protected internal bool pageTokenPublished;

		/// <summary>
		/// Set when rr sees parser.t() - 1 equal to zero; FlushRows emits the outer-value item only
		/// after that.
		/// </summary>
		protected internal bool documentEnded;

		protected internal ENQ context;

		protected internal EsJ parser;

		protected internal oBY rowSink;

		protected internal bool isObjectStart;

		protected internal bool isArrayStart;

		public static int e = ovv.q;

		public static int cvy = ovv.U;

		/// <summary>
		/// A null context is rejected at once, because FlushRows and PublishPageToken take items
		/// and the page provider from it.
		/// </summary>
		public JsonStream(ENQ context)
		{
			if (context == null)
			{
				throw new ENT("JsonStream", "The context must be specified for JsonStream to create items.");
			}
			this.context = context;
			currentPath = new oJd(pathBuffer);
			currentPathText = currentPath.B();
		}

		/// <summary>
		/// Creates the parser with this object as its handler, so it must run before C or y.
		/// </summary>
		public virtual void v(dQC<string> paths)
		{
			parser = new EsJ(this);
			ConfigureParser();
			if (paths.cw() == 0)
			{
				repeatPaths.Add("/json");
			}
			else
			{
				using (dQl<string> enumerator = paths.t())
				{
					while (enumerator.MoveNext())
					{
						string text = ovd.L(enumerator.get_Current(), pathOption);
						// Only an ovd.c found after the first character makes a path wildcard; one
						// at index 0 leaves the path in repeatPaths.
						if (text.IndexOf(ovd.c) > 0)
						{
							wildcardRepeatPaths.Add(text);
						}
						else
						{
							repeatPaths.Add(text);
						}
					}
				}
			}
			rowBuilder.j();
			// Recomputed here so that column paths set through MX before v are taken into account.
			hasColumnPaths = columnPaths != null && columnPaths.R() > 0;
			hasWildcardRepeatPaths = wildcardRepeatPaths != null && wildcardRepeatPaths.A() > 0;
		}

		/// <summary>
		/// y applies these same settings again after parser.k(), so both start from identical
		/// options.
		/// </summary>
		private void ConfigureParser()
		{
			parser.H(d: false);
			parser.P("CacheContent=False");
			parser.P("TrackNameStackIndexes=True");
			parser.P("FireEndElementBeforeStackUpdate=True");
			parser.P("Charset=" + base.S);
			parser.P($"InputFormat={inputFormat}");
			parser.P("FireEventsOnBrackets=True");
		}

		public void y()
		{
			parser.k();
			ConfigureParser();
		}

		/// <summary>
		/// Parser failures become errors with code 500; a message containing Invalid JSON is
		/// rethrown through ovh.C with that message as its argument.
		/// </summary>
		public void C(char[] buffer, int offset, int count)
		{
			u();
			Q();
			try
			{
				parser.B(buffer, offset, count);
			}
			catch (System.Exception ex)
			{
				string text = oCm.qR(ex);
				if (text.Contains("Invalid JSON"))
				{
					throw ovh.C("500", "{0} Expected json, but could not parse the response.", text);
				}
				throw new ENT("500", oCm.qR(ex));
			}
		}

		public virtual void W()
		{
			rowBuilder.j();
			u();
		}

		public virtual dQB<string, string> Sf()
		{
			throw new ENT("JsonStream", "Use JsonStreamFlatten for flattening functionality.");
		}

		public void y(oBY sink)
		{
			rowSink = sink;
		}

		public virtual void MX(dQh paths)
		{
			// Both path maps go through A using the pathOption in effect at the time, so MY must
			// be called before MX and F for its option to apply to them.
			columnPaths = A(paths, M, pathOption);
			hasColumnPaths = paths != null && paths.R() > 0;
		}

		public virtual void t(string path)
		{
			rowBuilder.i(path);
		}

		public virtual void F(dQh paths)
		{
			nameElementPaths = A(paths, M, pathOption);
			hasNameElementPaths = paths != null && paths.R() > 0;
		}

		public virtual void MY(bool option)
		{
			pathOption = option;
			currentPath.B(option);
		}

		public string x()
		{
			return pageToken;
		}

		public void n(oBC listener)
		{
			elementListener = listener;
		}

		public virtual void rc(string text)
		{
			if (base.g != null)
			{
				return;
			}
			try
			{
				// Value kind 5 leaves currentValue null, kind 2 goes through oCm.VK unless
				// keepRawStrings is set, and all other kinds keep the raw text.
				if (parser.L() == 5)
				{
					currentValue = null;
				}
				else if (parser.L() == 2)
				{
					if (keepRawStrings)
					{
						currentValue = text;
					}
					else
					{
						currentValue = oCm.VK(text, d: true);
					}
				}
				else
				{
					currentValue = text;
				}
				// Any value clears awaitingArrayValue, so the enclosing array is no longer treated
				// as empty when it ends.
				awaitingArrayValue = false;
			}
			catch (System.Exception ex)
			{
				base.g = ex;
			}
		}

		public virtual void rT(string token)
		{
			if (base.g != null)
			{
				return;
			}
			awaitingArrayValue = false;
			try
			{
				// wildcardPath is built before currentPath.n(token) runs, so it is based on the
				// enclosing path.
				if (trackWildcardPath)
				{
					wildcardPath = currentPath.ToString() + "/*";
				}
				isObjectStart = false;
				isArrayStart = false;
				if (token.Equals("{"))
				{
					isObjectStart = true;
				}
				else if (token.Equals("["))
				{
					isArrayStart = true;
					awaitingArrayValue = true;
				}
				else
				{
					currentPath.n(token);
				}
				// Only brackets reach TryStartRow here; named start tokens reach it later, from
				// rr.
				if (isObjectStart || isArrayStart)
				{
					TryStartRow(token);
				}
				if (elementListener != null)
				{
					elementListener.Mr(currentPathText);
				}
				// Cleared so that a value from an earlier element is never stored for this one.
				currentValue = null;
			}
			catch (System.Exception ex)
			{
				base.g = ex;
			}
		}

		public virtual void rr(string token)
		{
			if (base.g != null)
			{
				return;
			}
			// The listener is called before currentValue is cleared, so it receives this element's
			// value.
			if (elementListener != null)
			{
				elementListener.Tl(currentPathText, currentValue);
			}
			bool flag = false;
			// num equal to zero marks the end of the whole document, which takes the same branch
			// as a closing bracket.
			int num = parser.t() - 1;
			if (token.Equals("}") || token.Equals("]") || num == 0)
			{
				// An array that ended without any value stores one empty value, unless it sits at
				// the row path and ovd.C does not hold for that entry.
				if (awaitingArrayValue && (!currentPath.D(rowBuilder.P()) || ovd.C(parser, num)))
				{
					try
					{
						HandleValue("");
					}
					catch (System.Exception ex2)
					{
						base.g = ex2;
					}
				}
				// rowBuilder.C() runs when the end token belongs to the active row path; for ] it
				// also requires ovd.n to be false for that entry.
				if (rowBuilder.W() && currentPath.D(rowBuilder.P()) && (token.Equals("}") || !ovd.n(parser, num)))
				{
					try
					{
						rowBuilder.C();
						if (awaitingArrayValue && !rowBuilder.W() && rowBuilder.v() && !ovd.C(parser, num))
						{
							rowBuilder.n();
						}
					}
					catch (System.Exception ex3)
					{
						base.g = ex3;
					}
				}
				awaitingArrayValue = false;
				// At the end of the document, any open row is finished, all pending rows are
				// flushed and currentPath.v() runs once more before returning.
				if (num == 0)
				{
					try
					{
						documentEnded = true;
						if (rowBuilder.W())
						{
							rowBuilder.C();
						}
						FlushRows();
						currentPath.v();
						return;
					}
					catch (System.Exception ex4)
					{
						base.g = ex4;
						return;
					}
				}
				return;
			}
			// flag marks an end token for which oCm.Ah holds; such tokens skip the early return
			// taken for value kinds 0 and 1.
			if (oCm.Ah(token))
			{
				flag = true;
			}
			try
			{
				if (!flag && (parser.L() == 1 || parser.L() == 0))
				{
					currentPath.v();
					return;
				}
				else if (currentValue == null && !flag && TryStartRow(parser.W(parser.t() - 1)))
				{
					if (notifyRowEnd)
					{
						OnRowEnd();
					}
					rowBuilder.C();
					if (!notifyRowEnd && !rowBuilder.W())
					{
						rowBuilder.n();
					}
					currentPath.v();
					return;
				}
				else
				{
					if (flag && (!ovd.C(parser, num) || parser.t(num) == 0) && TryStartRow(token))
					{
						OnRowEnd();
					}
					HandleValue(token);
				}
			}
			catch (System.Exception ex5)
			{
				base.g = ex5;
			}
			// This step still runs after an exception was stored above, because that catch does
			// not return.
			if (flag && currentPath.m() == rowBuilder.P().Length && !ovd.C(parser, num))
			{
				try
				{
					rowBuilder.C();
				}
				catch (System.Exception ex6)
				{
					base.g = ex6;
				}
			}
			currentValue = null;
			// currentPath.v() is skipped only when flag holds and parser.W(num) is "[".
			if (!flag || !parser.W(num).Equals("["))
			{
				currentPath.v();
			}
		}

		public void US(int code, string text)
		{
		}

		public void rw(string text)
		{
		}

		public void rX(string text)
		{
		}

		public void TV()
		{
		}

		public void TK()
		{
		}

		/// <summary>
		/// Returns true when currentPath starts a row. Wildcard repeat paths are tried first and
		/// take precedence over exact ones; a wildcard path already active in rowBuilder.P()
		/// returns false, so the same row is not restarted.
		/// </summary>
		private bool TryStartRow(string token)
		{
			string text = currentPath.ToString();
			string text2 = (hasWildcardRepeatPaths ? FindWildcardRepeatPath(text) : null);
			if (hasWildcardRepeatPaths && !oCm.Ah(text2))
			{
				if (oJd.Q(rowBuilder.P(), text2))
				{
					return false;
				}
				// When rowBuilder.W() is false, FlushRows runs before the new row begins.
				if (!rowBuilder.W())
				{
					FlushRows();
				}
				if (trackRepeatPath && !oJd.Q(rowBuilder.P(), text2))
				{
					rowBuilder.D(text2);
					rowBuilder.Q(text2 + "[_repeatpath]", "_repeatpath", text2);
				}
				else
				{
					rowBuilder.D(text2);
				}
				currentPath.P(text2);
				if (hasNameElementPaths && nameElementPaths.ContainsKey(text2))
				{
					// The name is found by walking parser.W entries down from parser.t() - 2,
					// skipping every [ and { token until another token is reached.
					int num = parser.t() - 2;
					string text3 = parser.W(num);
					while ("[".Equals(text3) || "{".Equals(text3))
					{
						num--;
						text3 = parser.W(num);
					}
					rowBuilder.Q(text2 + "[nameElement]", (string)nameElementPaths.Q(text2), text3);
				}
				return true;
			}
			if (repeatPaths.Contains(text))
			{
				if (!rowBuilder.W())
				{
					FlushRows();
				}
				if (trackRepeatPath && !oJd.Q(rowBuilder.P(), text))
				{
					rowBuilder.D(text);
					rowBuilder.Q(text + "[_repeatpath]", "_repeatpath", text);
				}
				else
				{
					rowBuilder.D(text);
				}
				if (hasNameElementPaths && nameElementPaths.ContainsKey(text))
				{
					// For exact repeat paths, the start token itself is stored as the name
					// element, under the plain path.
					rowBuilder.Q(text, (string)nameElementPaths.Q(text), token);
				}
				return true;
			}
			return false;
		}

		protected internal virtual void HandleValue(string token)
		{
			StoreValue(token, false);
		}

		protected internal virtual void StoreValue(string token, bool skipGeneralValue)
		{
			string text = currentPath.ToString();
			// The checks run in a fixed order: the page-token check never returns, a column path
			// returns, then a wildcard name-element path under the row is tried, and only after
			// those the general store. pageToken keeps the last value seen at pageTokenPath until
			// a token is published.
			if (!pageTokenPublished && !oCm.Ah(pageTokenPath) && oJd.Q(pageTokenPath, text))
			{
				pageToken = currentValue;
			}
			if (hasColumnPaths && columnPaths.ContainsKey(text))
			{
				rowBuilder.Q(text, (string)columnPaths.Q(text), currentValue);
				return;
			}
			if (hasNameElementPaths && oJd.B(rowBuilder.P(), pathOption) && nameElementPaths.ContainsKey(rowBuilder.P() + "/" + ovd.c))
			{
				text = rowBuilder.P() + "/" + ovd.c;
				bool flag = false;
				// If the wildcard path is also a repeat path, a row is started just before, and
				// finished just after, the name and column values are stored.
				if (hasWildcardRepeatPaths && wildcardRepeatPaths.Contains(text))
				{
					rowBuilder.D(text);
					flag = true;
				}
				rowBuilder.Q(text + "[nameElement]", (string)nameElementPaths.Q(text), token);
				if (hasColumnPaths && columnPaths.ContainsKey(text))
				{
					rowBuilder.Q(text, (string)columnPaths.Q(text), currentValue);
				}
				if (flag)
				{
					rowBuilder.C();
				}
			}
			else if (includeAllValues && !skipGeneralValue && rowBuilder.W())
			{
				rowBuilder.Q(text, currentValue);
			}
		}

		protected internal virtual void FlushRows()
		{
			bool flag = false;
			while (rowBuilder.v())
			{
				PublishPageToken();
				ENI item = context.dd();
				item.hg(d: true);
				item.hf(rowBuilder.n());
				item.hJ(rowBuilder.L());
				flag = true;
				// Without a sink the item goes on through context.dq(); otherwise
				// rowSink.dd(context) is called.
				if (rowSink == null)
				{
					context.dq();
				}
				else
				{
					rowSink.dd(context);
				}
			}
			if (flag || !documentEnded || !emitOuterValue)
			{
				return;
			}
			ENI outerItem = context.dd();
			rowBuilder.Q("/json/@isoutervalue", "@isoutervalue", "true");
			rowBuilder.s();
			outerItem.hg(d: true);
			outerItem.hJ(rowBuilder.L());
			outerItem.hf(rowBuilder.n());
			if (rowSink == null)
			{
				context.dq();
			}
			else
			{
				rowSink.dd(context);
			}
		}

		/// <summary>
		/// Publishes at most once per stream: the flag is set even when publishPageToken is false,
		/// so a suppressed token is never offered later. The provider is looked up in context under
		/// PAGEPROVIDER and cast to okU.
		/// </summary>
		protected internal void PublishPageToken()
		{
			if (!pageTokenPublished && !oCm.Ah(pageToken))
			{
				pageTokenPublished = true;
				if (publishPageToken)
				{
					((okU)context.aK("PAGEPROVIDER")).Mq(oCm.Ir(pageTokenFormat, pageToken));
				}
			}
		}

		/// <summary>
		/// Patterns are tried in list order, and the first that matches through oCm.RZ wins;
		/// patterns ending with ovd.c must also pass oJd.H. Failed lookups are not cached, so an
		/// unmatched path is scanned again each time.
		/// </summary>
		private string FindWildcardRepeatPath(string path)
		{
			if (wildcardMatches.ContainsKey(path))
			{
				return (string)wildcardMatches.Q(path);
			}
			for (int index = 0; index < wildcardRepeatPaths.A(); index++)
			{
				if (oCm.RZ((string)wildcardRepeatPaths.A(index), path, d: true) && (!((string)wildcardRepeatPaths.A(index)).EndsWith(ovd.c) || oJd.H(path, (string)wildcardRepeatPaths.A(index), pathOption)))
				{
					wildcardMatches.i(path, wildcardRepeatPaths.A(index));
					return (string)wildcardRepeatPaths.A(index);
				}
			}
			return null;
		}

		/// <summary>
		/// Hook called from rr when a row ends; it is empty in this class.
		/// </summary>
		protected internal virtual void OnRowEnd()
		{
		}

		/// <summary>
		/// MT, cb, Sg and SJ forward unchanged to C, y and W.
		/// </summary>
		public void MT(char[] buffer)
		{
			C(buffer, 0, buffer.Length);
		}

		public void cb(char[] buffer, int offset, int count)
		{
			C(buffer, offset, count);
		}

		public void Sg()
		{
			y();
		}

		public void SJ()
		{
			W();
		}
	}
}
