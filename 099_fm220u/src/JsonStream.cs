/*
 * Turns JSON parser events into rows. JsonReader, created in gg with this object as its event
 * target, reports starts (q), values (R) and ends (n), and these handlers keep the current path in
 * l, the current value in s and the open row in the builder t. gg must run before parsing, because
 * it creates the reader and registers the paths that start rows (aee) and the repeat paths (T); c
 * then feeds text to the reader. TryBeginRow opens a row when the path matches a registered path,
 * z adds values as columns, and a() turns each finished row into a Record sent to aev or to the
 * context. Errors raised inside the handlers are kept in base.H, and after that q, R and n ignore
 * every further event.
 */
using System;
using System.Collections;

namespace fm220u {
	internal class JsonStream:JsonStreamBase, IJsonStream, IJsonReaderEvents {

		public JsonStream ( OperationContext context ) {
			// Records are obtained from this context in a(), so a null context is refused at once.
			if (context == null) {
				throw new YL ("JsonStream", "The context must be specified for JsonStream to create items.");
			}
			aet = context;
			l = new JsonPath (aek);
			ael = l.k ();
		}

		/// <summary>
		/// Wraps the supplied input string in a list and parses it.
		/// </summary>
		/// <param name="input">The path to handle; ignored when empty.</param>
		public void Q ( string input ) {
			ItemCollection<string>array = new ItemCollection<string> ();
			// An empty string gives an empty list, which makes gg fall back to "/json".
			if (input.Length > 0) array.Add (input);
			gg (array);
		}

		/// <summary>
		///  Prepares the reader and registers the supplied paths.
		/// </summary>
		/// <param name="input">The paths to handle.</param>
		public virtual void gg ( ItemCollection<string>input ) {
			// A new reader replaces any earlier one on each call.
			aeu = new JsonReader ( this );
			ConfigureReader ();
			// With no paths given, the document root "/json" is the only row path.
			if (input.OX () == 0) {
				aee.Add ("/json");
			}
			else {
				ListEnumerator<string> enumerator = input.Q ();
				try {
					while (enumerator.MoveNext ()) {
						string element = enumerator.Current;
						// Each path is normalised with the prefix setting o. Paths containing
						// JsonStreamBase.w after their first character become repeat paths in T,
						// and the rest become row paths in aee.
						string path = JsonStreamBase.s (element, o);
						if (path.IndexOf (JsonStreamBase.w) > 0) T.Add (path);
						else aee.Add (path);
					}
				}
				finally {
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null) disposable.Dispose ();
				}
			}
			
			t.e ();

			// e and w are recomputed from the registered maps, so repeat mode is on only when T
			// has entries.
			e = (aec != null && aec.Q () > 0);
			w = (T != null && T.Q () > 0);
		}

		/// <summary>
		/// Applies the default reader settings.
		/// </summary>
		private void ConfigureReader () {
			aeu.b ( false );
			aeu.Y ( "CacheContent=False" );
			aeu.Y ( "TrackNameStackIndexes=True" );
			aeu.Y ( "FireEndElementBeforeStackUpdate=True" );
			aeu.Y ( "Charset=" + adz );
			aeu.Y ( "InputFormat=" + v );
			// This setting makes "{" and "[" arrive as element names, which q and n test for. The
			// other settings cover caching, stack indexes, end-event order, the charset adz and
			// the input format v.
			aeu.Y ( "FireEventsOnBrackets=True" );
		}

		public void E () {
			// The settings are applied again after the reader is reset.
			aeu.H ();
			ConfigureReader ();
		}

		public void c ( char [] input, int offset, int length ) {
			P ();
			B ();
			try {
				aeu.l ( input, offset, length );
			} catch ( System.Exception e ) {
				// Parse errors are rethrown with code "500". Messages that mention "Invalid JSON"
				// keep their own text, and all others are wrapped in the "Expected json" message.
				if ( !(MP.ff (e).Contains ("Invalid JSON")) )
				  throw FormattedErrors.c ("500", "{0} Expected json, but could not parse the response.", new object[] { MP.ff (e) });
				throw new YL ("500", MP.ff (e));
			}
		}

		public virtual void X () {
			t.e ();
			P ();
		}

		public virtual KeyMap<string, string> H () {
			throw new YL ("JsonStream", "Use JsonStreamFlatten for flattening functionality.");
		}

		public void W ( IRowSink output ) {
			aev = output;
		}

		public virtual void gU ( NameMap pAddDataMap ) {
			aec = e (pAddDataMap, base.g, o);
			e = (pAddDataMap != null && pAddDataMap.Q () > 0);
		}

		public virtual void B ( string separator ) {
			t.f ( separator );
		}

		public virtual void x ( NameMap pAddDataMap ) {
			N = e (pAddDataMap, base.g, o);
			useNameElement = (pAddDataMap != null && pAddDataMap.Q () > 0);
		}

		public virtual void gL ( bool pRemoveColPrefix ) {
			o = pRemoveColPrefix;
			l.o ( pRemoveColPrefix );
		}

		/// <summary>
		/// Gets the most recently captured value.
		/// </summary>
		/// <returns>a string representing the value, or null if there was none.</returns>
		public string J () {
			return aeq;
		}

		public void G ( IJsonElementListener pEventHandler ) {
			eventHandler = pEventHandler;
		}

		public virtual void R ( string value ) {
            // Once a handler error is stored, values are no longer handled.
            if ( base.H != null ) {
                return;
            }
            try {
                // The value kind from aeu.l() decides what is stored. Kind 5 stores null; kind 2
                // stores the raw text when i is set and otherwise the result of MP.Bh; any other
                // kind stores the text as it is.
                if ( aeu.l () == 5 ) {
                    s = null;
                } else if ( aeu.l () == 2 ) {
                    if ( i ) {
                        s = value;
                    } else {
                        s = MP.Bh ( value, true );
                    }
                } else {
                    s = value;
                }
                // A value has arrived, so an open array no longer needs a blank value.
                aep = false;
            } catch ( System.Exception e ) {
                base.H = e;
            }
        }

		public virtual void q ( string name ) {
            if ( base.H != null ) {
                return;
            }
            aep = false;
            string elementName = d (name);

            try {
				if (aem) aeo = l.ToString () + "/*";
				aew = false;
				aex = false;

				// Brackets are not pushed onto the path. "[" also sets aep, so that an array which
				// closes with no value gets a blank value in n.
				if (elementName.Equals ("{")) {
					aew = true;
				}
				else if (elementName.Equals ("[")) {
					aex = true;
					aep = true;
				}
				else {
					l.B (elementName);
				}

				// Only an opening bracket can start a row, and it is checked against the path of
				// the element that owns it.
				if (aew || aex)
					TryBeginRow (elementName);

                if ( eventHandler != null ) {
                    eventHandler.e ( ael );
                }

                // Clears s so that a value from an earlier sibling is not taken as this element's
                // value.
                s = null;
            } catch ( System.Exception e ) {
                base.H = e;
            }
        }

		public virtual void n ( string name ) {
			if (base.H != null) {
				return;
			}

			if (eventHandler != null) {
				// The listener gets the path and value before the path is popped below.
				eventHandler.T (ael, s);
			}

			bool isBinaryValue = false;
			string elementName = d ( name );

            int stackCount = aeu.J() - 1; // the consolidated stackCount will be one less than the json libraries
            // Closing brackets and the end of the document (stackCount 0) close rows; every other
            // end stores a value.
            if (elementName.Equals ("}") || elementName.Equals ("]") || stackCount == 0) {
				// An array that opened and received no value gets an empty value through gD,
				// except in the case the inner test excludes.
				if (aep) {
					if (!(l.N (t.Y ()) && !JsonStreamBase.m (aeu, stackCount))) {
						try {
							// add a blank value
							gD ("");
						} catch ( System.Exception e ) {
							base.H = e;
						}
					}
				}
				// The open row is closed when the path matches the row path and either the bracket
				// is "}" or JsonStreamBase.u is false for this depth.
				if (t.N ()) {
					if ((l.N (t.Y ()) && (elementName.Equals ("}") || !JsonStreamBase.u (aeu, stackCount)))) {
						try {
							t.M ();
							if (aep && !t.N () && t.C () && !JsonStreamBase.m (aeu, stackCount)) {
								t.h ();
							}
						} catch ( System.Exception e ) {
							base.H = e;
						}
					}
				}
				aep = false;
				// if we are at the end of the document, handle wrapping up the programs
				if (stackCount == 0) {
					try {
						aes = true;
						if (t.N ())
							t.M ();
						a ();
						l.r ();
					} catch ( System.Exception e ) {
						base.H = e;
					}
				}
			} else {
				// isBinaryValue is set when MP.bU accepts the name; d uses the same test before
				// taking the name from the reader stack.
				if (MP.bU (elementName)) {
					isBinaryValue = true;
				}
				try {
					// Value kinds 1 and 0 store nothing: the path is popped and handling stops.
					if (!isBinaryValue && (aeu.l () == 1 || aeu.l () == 0)) {
						l.r ();
						return;
					}
					// An element with no value, whose name at the reader's top level starts a row,
					// opens and closes that row here instead of storing a value.
					if (s == null && !isBinaryValue && TryBeginRow (k (aeu.J () - 1, null))) {
						if (m)
							p ();
						t.M ();
						if (!m && !t.N ())
							t.h ();
						l.r ();
						return;
					}
					if (isBinaryValue && !(JsonStreamBase.m(aeu,stackCount) && aeu.G(stackCount) != 0) && TryBeginRow (elementName)) {
						p ();
					}
					gD (elementName);
					}
					catch ( System.Exception e ) {
						base.H = e;
					}
					// A row opened for a value whose name passes MP.bU is closed once l.x() equals
					// the length of the row path string.
					if (isBinaryValue && l.x () == t.Y ().Length && !JsonStreamBase.m (aeu, stackCount)) {
						try {
							t.M ();
						} catch ( System.Exception e ) {
							base.H = e;
						}
					}

					s = null;
					// The path is popped unless such a value sits directly inside an array.
					if (!(isBinaryValue && aeu.f(stackCount).Equals ("["))) {
						l.r ();
					}
			}
		}

		public void S ( int num, string pCurPath ) {
		}

		// event methods

		/// <summary>
		/// Does nothing
		/// </summary>
		public void b ( string schema ) {
		}

		/// <summary>
		/// Does nothing
		/// </summary>
		public void M ( string a ) {
		}

		/// <summary>
		/// Does nothing
		/// </summary>
		public void D () {
		}

		/// <summary>
		/// Does nothing
		/// </summary>
		public void I () {
		}

		/// <summary>
		/// In repeat mode, the current path is mapped to a repeat element. If one is found and it
		/// is not already the row path, pending rows are flushed when t.N() is false, the element
		/// is pushed and true is returned. If it is found but already current, false is returned
		/// without checking aee; otherwise a path listed in aee starts a row in the same way.
		/// </summary>
		private bool TryBeginRow ( string val ) {
			string val2 = l.ToString ();
			string pElemName = w ? FindRepeatElement (val2) : null;
			if (w && !MP.bU (pElemName)) {
				if (!JsonPath.y (t.Y (), pElemName)) {
					if (!t.N ()) {
						a ();
					}
					if (addRepeatPath && !JsonPath.y (t.Y (), pElemName)) {
						t.i (pElemName);
						t.W (pElemName + "[_repeatpath]", "_repeatpath", pElemName);
					}
					else {
						t.i (pElemName);
					}

					l.E (pElemName);
					// check for NAME fields and use them to name an object, if present
					if (useNameElement && N.ContainsKey (pElemName)) {
						// Walks back the reader stack from below the top and skips "[" and "{"
						// entries, so the nearest real name is stored as the name-element column.
						int index = aeu.J () - 2;
						string val3 = aeu.f(index);
						while (val3.Equals ("[") || val3.Equals ("{")) {
							index--;
							val3 = k (index, null);
						}
						t.W (pElemName + "[nameElement]", (string) N.f (pElemName), val3);
					}
					return true;
				}
			}
			else if (aee.Contains (val2)) {
				if (!t.N ()) {
					a ();
				}
				if (addRepeatPath && !JsonPath.y (t.Y (), val2)) {
					t.i (val2);
					t.W (val2 + "[_repeatpath]", "_repeatpath", val2);
				}
				else {
					t.i (val2);
				}

				if (useNameElement && N.ContainsKey (val2)) {
					t.W (val2, (string) N.f (val2), val);
				}
				return true;
			}

			return false;
		}

		protected internal virtual void gD ( string value ) {
			z (value, false);
		}

		/// <summary>
		/// Captures s into aeq once per stream for the path in g. The value then goes, in order of
		/// preference, to the add-data column for this path, to a name-element column for the row's
		/// wildcard entry, or to the row as a plain column when aed is set, dontmiss is false and a
		/// row is open.
		/// </summary>
		protected internal virtual void z ( string value, bool dontmiss ) {
			string val = l.ToString ();
			if (!aer && !MP.bU (g) && JsonPath.y (g, val)) {
				aeq = s;
			}
			if (e && aec.ContainsKey (val)) {
				t.W (val, (string) aec.f (val), s);
			}
			else if (useNameElement && JsonPath.c (t.Y (), o) && N.ContainsKey (t.Y () + "/" + JsonStreamBase.w)) {
				val = t.Y () + "/" + JsonStreamBase.w;
				bool pushed = false;
				// The wildcard path is pushed only for these writes and closed again with t.M.
				if (w && T.Contains (val)) {
					t.i (val);
					pushed = true;
				}
				t.W (val + "[nameElement]", (string) N.f (val), value);
				if (aec != null && aec.ContainsKey (val)) {
					t.W (val, (string) aec.f (val), s);
				}
				if (pushed) {
					t.M ();
				}
			}
			else if (aed && !dontmiss && t.N ()) {
				t.o (val, s);
			}
		}

		protected internal virtual void a () {
			bool removeData = false;
			Record record;
			// Each pending row in t becomes one Record filled from t.h() and t.G(), and it is sent
			// to aev, or to aet.jT() when there is no sink. y() runs first, so the page provider
			// learns of the captured value before the first record.
			while (t.C ()) {
				y ();

				record = aet.jS ();
				record.vg ( true );
				record.vL ( (ArrayList)t.h () );
				record.vU ( t.G () );

				removeData = true;
				if (aev == null)
					aet.jT ();
				else
					aev.C ( aet);
			}
			// If the document ended with no row emitted and aej is set, a single record with the
			// /json/@isoutervalue column set to "true" is emitted instead.
			if (!removeData && aes && aej) {
				record = aet.jS ();
				t.W ( "/json/@isoutervalue", "@isoutervalue", "true" );
				t.j ();
				record.vg ( true );
				record.vU ( t.G () );
                record.vL((ArrayList)t.h());
				if (aev == null)
					aet.jT ();
				else
					aev.C ( aet);
			}
		}

		protected internal string d ( string name ) {
			string elementName;
			// When MP.bU holds for name, the name is taken from the top of the reader stack
			// instead.
			if (MP.bU (name))
				elementName = JsonStreamBase.P ( aeu, aeu.J () - 1, name );
			else
				elementName = name;
			return elementName;
		}

		protected internal string k ( int stackIndex, string name ) {
			return JsonStreamBase.P ( aeu, stackIndex, name );
		}

		protected internal void y () {
			// Runs once per stream after aeq is captured: aer blocks later captures in z and
			// repeat calls here. When u is set, the value formatted through the aei pattern
			// (default "{0}") goes to the context's PAGEPROVIDER.
			if (!aer && !MP.bU (aeq)) {
				aer = true;
				if (u) {
					INextPageSink pageProvider = (INextPageSink) aet.jn ("PAGEPROVIDER");
					pageProvider.gq (MP.DC (aei, aeq));
				}
			}
		}

		private string FindRepeatElement ( string pCurPath ) {
			string result;
			// Matches are cached in Y by path, but misses are not, so an unmatched path scans T
			// again on every call. Entries ending in JsonStreamBase.w are skipped unless
			// JsonPath.d accepts them for this path, and the first remaining match wins.
			if (Y.ContainsKey ( pCurPath )) {
				result = (string) Y.f ( pCurPath );
			}
			else {
				for (int lCnt = 0; lCnt < T.Q (); lCnt++) {
					if (MP.Lz ( (string) T.G (lCnt), pCurPath, true )) {
						if (((string) T.G (lCnt)).EndsWith ( JsonStreamBase.w ) && !JsonPath.d ( pCurPath, (string) T.G ( lCnt ), o )) {
							continue;
						}
						Y.B ( pCurPath, T.G ( lCnt ) );
						return (string) T.G ( lCnt );
					}
				}
				result = null;
			}
			return result;
		}

		protected internal virtual void p () {
		}

		/// <summary>
		/// z, X with arguments, F and O only forward to c, E and X().
		/// </summary>
		public void z ( char [] input ) {
			c (input, 0, input.Length);
		}

		public void X (char [] input, int offset, int length ) {
			c ( input, offset, length );
		}

		public void F () {
			E ();
		}

		public void O () {
			X ();
		}

		public static int aeb = JsonRowBuilder.v;
		public static int L = JsonRowBuilder.agn;
        private IJsonElementListener eventHandler = null;
        protected internal string aei = "{0}";
        protected internal JsonPath l;
        protected internal string g = null;
        protected internal bool u = true;
        protected internal bool o = false;
        protected internal bool aej = false;
        protected internal bool m = true;
        protected internal JsonRowBuilder t = new JsonRowBuilder ();
        /// <summary>
        /// Value of the element being handled; R sets it, and it is cleared on each start and after
        /// a value is stored.
        /// </summary>
        protected internal string s = null;
        protected internal NameMap aec = null;
        protected internal bool aed = true;
        protected internal PathList aee = new PathList ();
        protected internal PathList T = new PathList ();
        protected internal PathList aef = new PathList ();
        protected internal bool e = false;
        protected internal NameMap N = null;
        protected internal bool w = false;
        protected internal bool aem = false;
        /// <summary>
        /// Cache from path to repeat element, filled by FindRepeatElement.
        /// </summary>
        protected internal NameMap Y = new NameMap ();
        private bool useNameElement = false;
		private bool addRepeatPath = false;
		protected internal int v = 0;
		protected internal bool i = false;
        protected internal string aeo = "";
        /// <summary>
        /// Set when "[" opens and cleared by any value, so that n can add a blank for an empty
        /// array.
        /// </summary>
        protected internal bool aep = false;
        /// <summary>
        /// Value captured for path g, which J returns.
        /// </summary>
        protected internal string aeq = null;
        /// <summary>
        /// Set once the captured value has been passed on; it stops any further capture.
        /// </summary>
        protected internal bool aer = false;
        /// <summary>
        /// Set when the end of the document is reached.
        /// </summary>
        protected internal bool aes = false;
        protected internal PathStackSizes aek = new PathStackSizes ( 2, 1 );
        protected internal TextBuilder ael;
        protected internal OperationContext aet;
        protected internal JsonReader aeu;
        protected internal IRowSink aev;
        protected internal bool aew = false;
        protected internal bool aex = false;
	}

}
