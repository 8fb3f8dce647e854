/*
 * Extends the streaming row builder so that a column path, or the page-token path, that opens an
 * array or object is filled from everything nested under it rather than from one scalar value.
 * Start events begin a capture at such a path and pass each opening bracket to the capture object.
 * Value events keep the raw text in lastValue. End events add scalars or close brackets until
 * capture.C() holds, then hand capture.pp() to rowBuilder.Q or to pageToken. pendingPaths counts
 * down the column paths seen as plain values. The rc, rT and rr overrides return at once when
 * base.g already holds an exception.
 */
using System;

namespace ft220W
{
	internal class JsonCaptureStream : StreamingJsonRowBuilder
	{
		private bool captureOutsideRows;

		private bool keepPendingPaths;

		/// <summary>
		/// While false, rT does no capture work; MX sets it from whether column paths exist, and
		/// HandleValue clears it once every pending path has been seen.
		/// </summary>
		private bool capturing;

		/// <summary>
		/// Set when the current capture began at pageTokenPath, so the closing bracket stores the
		/// result in pageToken instead of in a row column.
		/// </summary>
		private bool capturingPageToken;

		/// <summary>
		/// Column paths not yet seen as plain values; it is set to null as soon as a capture
		/// starts, which also stops the countdown in HandleValue.
		/// </summary>
		private dQh pendingPaths;

		/// <summary>
		/// Raw text from the latest rc call, kept only while capture.i() is false and cleared at
		/// the end of every rr.
		/// </summary>
		private string lastValue;

		/// <summary>
		/// True only from the capture.W call to the end of rr, so the HandleValue override reached
		/// through base.rr can tell that the value went into the capture.
		/// </summary>
		internal bool valueCaptured;

		private oBs capture = new oBs();

		public JsonCaptureStream(ENQ context)
			: base(context)
		{
		}

		/// <summary>
		/// Copies every column path key into pendingPaths with an empty value; for example, paths
		/// /json/a and /json/b give two entries, and capturing stays on until both are seen as
		/// values or a capture starts.
		/// </summary>
		public override void MX(dQh paths)
		{
			base.MX(paths);
			if (hasColumnPaths)
			{
				pendingPaths = new dQh(columnPaths.R());
				dQw keys = columnPaths.v();
				while (keys.VI())
				{
					pendingPaths.i((string)keys.eZ(), "");
				}
				capturing = true;
			}
			else
			{
				capturing = false;
			}
		}

		public override void rc(string text)
		{
			if (base.g != null)
			{
				return;
			}
			base.rc(text);
			try
			{
				// The base call has already set currentValue; lastValue is only kept for rr while
				// capture.i() is false.
				if (!capture.i())
				{
					lastValue = text;
				}
			}
			catch (System.Exception ex)
			{
				base.g = ex;
			}
		}

		public override void rT(string token)
		{
			if (base.g != null)
			{
				return;
			}
			base.rT(token);
			string text = currentPath.ToString();
			// The page-token path is captured even outside rows and without column paths, as long
			// as no token has been published yet.
			if (!pageTokenPublished && !oCm.Ah(pageTokenPath) && (isArrayStart || isObjectStart) && oJd.Q(pageTokenPath, text))
			{
				capture.L(text);
				capturing = true;
				capturingPageToken = true;
			}
			else
			{
				// When rowBuilder.W() is false, nothing is captured unless captureOutsideRows is
				// set.
				if (!rowBuilder.W() && !captureOutsideRows)
				{
					return;
				}
				if (isArrayStart && currentPath.m() == rowBuilder.P().Length && !ovd.C(parser, parser.t() - 1))
				{
					return;
				}
			}
			try
			{
				if (!capturing)
				{
					return;
				}
				if (isArrayStart || isObjectStart)
				{
					text = currentPath.ToString();
					if (columnPaths.ContainsKey(text))
					{
						// A column path nested in an ongoing capture does not restart it: with
						// capture.pi() at /json/a, reaching /json/a/b fails both tests, so the
						// outer capture is kept.
						if (capture.i() || !text.StartsWith(capture.pi()))
						{
							capture.L(text);
							pendingPaths = null;
						}
					}
					else if (capture.i() && (isObjectStart || ovd.C(parser, parser.t() - 1)) && columnPaths.ContainsKey(text + "/" + ovd.c))
					{
						text = text + "/" + ovd.c;
						capture.L(text);
						pendingPaths = null;
					}
					// When q holds, the paths in base.Y and O are checked too, and each starts a
					// new capture only if oJd.Q does not match it with the current one.
					if (q)
					{
						text = base.Y.ToString();
						if (columnPaths.ContainsKey(text) && (capture.i() || !oJd.Q(capture.pi(), text)))
						{
							capture.L(text);
							pendingPaths = null;
						}
						text = O.ToString();
						if (columnPaths.ContainsKey(text) && (capture.i() || !oJd.Q(capture.pi(), text)))
						{
							capture.L(text);
							pendingPaths = null;
						}
					}
				}
				// Once a capture has begun, the opening bracket itself is passed to it, so nested
				// arrays and objects are recorded as well.
				if (!capture.i())
				{
					if (isArrayStart)
					{
						capture.F(parser.W(parser.t() - 2));
					}
					else if (isObjectStart)
					{
						capture.u(parser.W(parser.t() - 2));
					}
				}
			}
			catch (System.Exception ex)
			{
				base.g = ex;
			}
		}

		public override void rr(string token)
		{
			if (base.g != null)
			{
				return;
			}
			try
			{
				if (!capture.i())
				{
					// A closing bracket after which capture.C() holds ends the capture. The result
					// goes to pageToken if the capture began at pageTokenPath, and otherwise to
					// the row under capture.pi() and its column name.
					if (token.Equals("]"))
					{
						capture.ph();
						if (capture.C())
						{
							if (capturingPageToken && oJd.Q(pageTokenPath, capture.pi()))
							{
								pageToken = capture.pp();
								capturingPageToken = false;
							}
							else
							{
								rowBuilder.Q(capture.pi(), (string)columnPaths.Q(capture.pi()), capture.pp());
							}
							capture.F();
							// Clearing this stops base.rr from storing an extra empty value for
							// the array that was just captured whole.
							awaitingArrayValue = false;
						}
					}
					else if (token.Equals("}"))
					{
						capture.pr();
						if (capture.C())
						{
							if (capturingPageToken && oJd.Q(pageTokenPath, capture.pi()))
							{
								pageToken = capture.pp();
								capturingPageToken = false;
							}
							else
							{
								rowBuilder.Q(capture.pi(), (string)columnPaths.Q(capture.pi()), capture.pp());
							}
							capture.F();
						}
					}
					else if ((oCm.Ah(token) || (parser.L() != 0 && parser.L() != 1)) && !capture.C())
					{
						// Other end tokens join the capture only when oCm.Ah(token) holds or the
						// parser's value kind is neither 0 nor 1, and only while capture.C() is
						// false.
						capture.W(token, lastValue);
						valueCaptured = true;
					}
				}
				// base.rr runs after the capture step, so it sees valueCaptured set and its
				// HandleValue call takes the override's captured branch.
				base.rr(token);
			}
			catch (System.Exception ex)
			{
				base.g = ex;
			}
			finally
			{
				// Reset in finally so the next event never sees a stale value or flag, even after
				// an exception.
				lastValue = null;
				valueCaptured = false;
			}
		}

		protected internal override void HandleValue(string token)
		{
			// A value already taken into the capture is not stored again through base.HandleValue.
			// When h holds, only the Y and O paths, each formatted after E(parser.t(num)) and
			// followed by v(), receive currentValue, and only if they are column paths.
			if (valueCaptured && oCm.Ah(token))
			{
				if (h)
				{
					int num = parser.t() - 1;
					base.Y.E(parser.t(num));
					string text = base.Y.ToString();
					base.Y.v();
					if (columnPaths.ContainsKey(text))
					{
						rowBuilder.Q(text, (string)columnPaths.Q(text), currentValue);
					}
					num = parser.t() - 1;
					O.E(parser.t(num));
					string text2 = O.ToString();
					O.v();
					if (columnPaths.ContainsKey(text2))
					{
						rowBuilder.Q(text2, (string)columnPaths.Q(text2), currentValue);
					}
				}
			}
			else
			{
				// Each plain value at a still-pending column path removes that path. When the last
				// one goes, pendingPaths becomes null and capturing stops, so later start events
				// skip capture work.
				if (!keepPendingPaths && capturing && pendingPaths != null && pendingPaths.R() > 0)
				{
					string text5 = currentPath.ToString();
					if (pendingPaths.ContainsKey(text5))
					{
						pendingPaths.Remove(text5);
					}
					if (q)
					{
						string text6 = base.Y.ToString();
						if (pendingPaths.ContainsKey(text6))
						{
							pendingPaths.Remove(text6);
						}
						string text7 = O.ToString();
						if (pendingPaths.ContainsKey(text7))
						{
							pendingPaths.Remove(text7);
						}
					}
					if (pendingPaths.R() == 0)
					{
						pendingPaths = null;
						capturing = false;
					}
				}
				base.HandleValue(token);
			}
		}
	}
}
