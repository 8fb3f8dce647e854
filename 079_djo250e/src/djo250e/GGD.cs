/*
 * Reads JSON or plain text from a URI, or from literal text, and feeds it to either a GGF-style
 * JsonDocumentParser or a KQ transformer, then runs end-of-parse checks. pushArgs resolves the URI
 * and builds an args copy of the configuration. It attaches one consumer to a ynO accessor,
 * obtains an IFileStore pusher and hands it a StorageEntry. Parse and check failures are held in
 * pushError rather than thrown at once. H records the first failure, and pushArgs rethrows it
 * after Close. R lets a text sink end the read early. The static N, M and J split slash-separated
 * paths into tokens and undo backslash escapes.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal partial class GGD
    {
        /// <summary>
        /// Created in pushArgs from the accessor. Close calls IK on it and R calls ro on it.
        /// </summary>
        protected internal IFileStore pusher = null;
        /// <summary>
        /// First failure seen by v, H or the checks. Each catch assigns only while this is null, so
        /// later failures are dropped.
        /// </summary>
        protected internal LO pushError = null;

        /// <summary>
        /// Set by R so that an exception raised after an early stop is swallowed by pushArgs
        /// instead of rethrown.
        /// </summary>
        private bool pushDone = false;
        /// <summary>
        /// When true, the parser or transformer is given to the accessor directly and H runs after
        /// each URI. When false, it is wrapped in KL and H is left to the caller.
        /// </summary>
        protected internal bool parseToPush = true;
        /// <summary>
        /// Set after the first parser.X or JSONTransformer.J call in H, so repeated H calls do not
        /// finish the parse twice.
        /// </summary>
        protected internal bool pushErrorConsumed = false;

        /// <summary>
        /// Only assigned for remote URI types. GGV reads the headers and cookies it collected.
        /// </summary>
        internal GGI handler;

        protected internal JsonDocumentParser parser;
        protected internal KQ JSONTransformer;

        /// <summary>
        /// Built per URI from the result-code settings. When present, H uses it instead of reading
        /// values back from GGF.
        /// </summary>
        private ResponseStatusChecker errorPath;

	    protected internal void pushArgs(OperationContext config, string _uri)
	    {
            // The connection is used both to classify the URI and to configure args through yMI.J.
            var connection = (IDataConnection)config.pD("connection");

            // Cleared per call so an early stop during a previous URI cannot hide exceptions from
            // this one.
            pushDone = false;

            string fileLocation = config.bj("filelocation");
            string text = config.bj("text");
            bool ignoreContentType = config.bj("ignorecontenttype").aW(false);
            // textInput is true only when parsedata is configured false. The default is true,
            // which makes textInput false.
            bool textInput = !config.bj("parsedata").aW(true);

            // The call proceeds only if jY is false for at least one of _uri and text. If both are
            // given, the URI branch below wins and text is ignored.
            bool doProcess = !_uri.jY() || !text.jY();

            if (!doProcess)
                throw yw.N(new ErrorRecord("The uri or text attribute must be specified."));

            if (!_uri.jY())
            {
                // Records whether the catch rethrew, so that finally does not replace that
                // exception with pushError.
                bool throwRethrown = false;
                try
                {
                    var uriType = ynE.t(_uri, connection);
                    // Types Y and P go through a GGI response handler. All other resolved types
                    // get a plain pusher from accessor.v.
                    bool isRemote = uriType == StorageSourceRegistry.Y || uriType == StorageSourceRegistry.P;

                    // Type k means the URI could not be resolved, which is reported as error
                    // 327683.
                    doProcess = uriType != StorageSourceRegistry.k;
                    if (!doProcess)
                        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327683, "Could not resolve URI " + _uri + ", check that a file exists there"));

                    // For type o the URI is rebuilt through fileLocation.v from _uri.N().
                    if (uriType == StorageSourceRegistry.o)
                    {
                        _uri = fileLocation.v(_uri.N());
                    }

                    // args starts from config and is merged through HB, and only its URI entry is
                    // overridden. config itself is left as it was.
                    var args = config.Qr();
                    config.QQ().HB(args, false);
                    args.sY("URI", _uri);

                    yMI.J(config, args, (ID)connection);
                    var accessor = new ynO(config, args);

                    // Exactly one consumer is attached, chosen in this order: parser, then
                    // JSONTransformer, then the GGr text sink. GGr is used only when parsedata is
                    // false. If none applies, no consumer is attached.
                    if (parser != null)
                    {
                        // The three result-code settings are re-keyed in args before the checker
                        // is built from args. The same checker is given to the parser and later
                        // consulted by H.
                        args.sn("errorcodepath", args.po("resultcodexpath"));
                        args.sn("successcodepath", args.po("resultsuccesscode"));
                        args.sn("errormessagepath", args.po("errormsgxpath"));
                        errorPath = new ResponseStatusChecker(args);
                        parser.bH(errorPath);

                        if (parseToPush)
                            accessor.B(parser);
                        else
                            accessor.B(new KL(parser));
                    }
                    else if (JSONTransformer != null)
                    {
                        if (parseToPush)
                            accessor.B(JSONTransformer);
                        else
                            accessor.B(new KL(JSONTransformer));
                    }
                    else if (textInput == true)
                    {
                        accessor.B(new GGr(this));
                    }
                    // The handler gets the parser when one exists, otherwise the transformer, so
                    // it can pass the Content-Type on to whichever reads the data.
                    if (isRemote)
                    {
                        if (parser != null)
                        {
                            handler = new GGI(accessor, parser);
                        }
                        else
                        {
                            handler = new GGI(accessor, JSONTransformer);
                        }
                        handler.H(ignoreContentType);
                        pusher = accessor.M(handler);
                    }
                    else
                    {
                        pusher = accessor.v();
                    }
                    // VW receives the entry built from accessor.O and accessor.e. Any exception
                    // from reading or parsing surfaces here or in H.
                    var ds = new StorageEntry(accessor.O(), accessor.e());
                    pusher.VW(ds);

                    // In single-URI mode, the finishing checks run while pusher is still open,
                    // before Close.
                    if (parseToPush)
                        H();
                }
                catch (System.Exception e)
                {
                    // An exception after R has set pushDone counts as the end of an early stop and
                    // is not rethrown. Any other exception is wrapped by yw.P.
                    throwRethrown = true;
                    if (pushDone)
                        throwRethrown = false;
                    else
                        throw yw.P(e);
                }
                finally
                {
                    // Close always runs. A stored pushError is thrown only when no other exception
                    // is already propagating.
                    Close();
                    if (!throwRethrown && pushError != null)
                    {
                        throw pushError;
                    }
                }
            }
            else
            {
                // The text branch has no pusher and no Close, and it does not throw pushError
                // itself. A failure here stays in pushError for the caller, as GGV does after its
                // loop.
                v(text);
                if (parseToPush)
                    H();
            }
        }

        private void Close()
        {
            if (pusher != null)
                pusher.IK();
        }

        /// <summary>
        /// Runs at most once per pushArgs call. pushDone is set before H and ro, so the exception
        /// that stopping the pusher may cause in pushArgs is ignored. Exceptions inside R are
        /// discarded.
        /// </summary>
        public void R()
        {
            if (pushDone)
                return;    
            try
            {
                pushDone = true;
                H();
                if (pusher != null)
                    pusher.ro();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Text goes to both parser and transformer when both exist. Only LO failures are stored;
        /// other exceptions propagate to the caller.
        /// </summary>
        public void v(String _text)
        {
            try
            {
                if (parser != null)
                    parser.R(_text);
                if (JSONTransformer != null)
                    JSONTransformer.e(_text);
            }
            catch (LO e)
            {
                if (pushError == null)
                    pushError = e;
            }
        }

        /// <summary>
        /// When no earlier failure exists, the result code is checked first, preferring errorPath
        /// and falling back to GGF values. Then the parse is finished once. A failed check throws
        /// before X, so X is skipped and pushErrorConsumed stays false. LO failures are stored as
        /// they are, and other exceptions are wrapped in TO.
        /// </summary>
        public void H()
        {
            LO err;

            try
            {
                if (parser != null)
                {
                    if (pushError == null)
                    {
                        if (errorPath != null)
                        {
                            err = errorPath.w();
                            if (err != null)
                            {
                                throw err;
                            }
                        }
						else if (parser is GGF)
						{
    						// A non-empty result code that fails au against the success code
    						// throws, with a message built from the error message and the code.
    						// Without a result code, any non-empty error message alone is treated
    						// as a failure.
    						if (!((GGF)parser).N("resultcodexpath").jY())
    						{
    							if (!((GGF)parser).N("resultcodexpath").au(((GGF)parser).N("resultsuccesscode")))
    							{
    								throw yw.N(new ErrorRecord(TextUtil.aT(((GGF)parser).N("errormsgxpath"), ((GGF)parser).N("resultcodexpath"))));
    							}
    						}
    						else
    						{
    							if (!((GGF)parser).N("errormsgxpath").jY())
    							{
    								throw yw.N(new ErrorRecord(((GGF)parser).N("errormsgxpath")));
    							}
    						}
						}
                    }

                    if (pushErrorConsumed != true)
                    {
                        parser.X();
                        pushErrorConsumed = true;
                    }
                }
                else if (JSONTransformer != null && pushErrorConsumed != true)
                {
                    JSONTransformer.J();
                    pushErrorConsumed = true;
                }
            }
            catch (LO e)
            {
                if (pushError == null)
                    pushError = e;
            }
            catch (System.Exception e)
            {
                if (pushError == null)
                    pushError = new TO(e);
            }
        }

        /// <summary>
        /// With enableFormatOption, the path is split by M with backslash escapes and without /json
        /// handling, and unescapeData is not used. Otherwise Ea splits on "/" with unescapeData.
        /// Both results are copied into a new list.
        /// </summary>
        public static jjh<string> N(string _path, bool enableFormatOption, bool unescapeData)
        {
            jjh<string> retval = new jjh<string>();
            String nameToken;
    
            if (enableFormatOption)
            {
                var tokens = M(_path, false, '\\');
                foreach (var _nameToken in tokens)
                {
                    nameToken = _nameToken;
                    retval.Add(nameToken);
                }
            }
            else
            {
                var tokens = _path.Ea(unescapeData, "/");
                foreach (var _nameToken in tokens)
                {
                    nameToken = _nameToken;
                    retval.Add(nameToken);
                }
            }
    
            return retval;
        }

        /// <summary>
        /// Splits on '/' while keeping each escape delimiter and the character after it inside the
        /// token. Empty segments are dropped. Example with '\\': "a/b\/c//d" gives "a", "b\/c",
        /// "d". J can later strip the kept backslash.
        /// </summary>
        public static jjh<string> M(string _path, bool _reuslPathMode, char _delemiter)
        {
            jjh<string> retval = new jjh<string>();
            TextBuilder _Str = new TextBuilder();
            bool _bExEF = false;

            if (_reuslPathMode)
            {
                // In result-path mode, exactly "/json" yields one empty token. Other paths passing
                // TextUtil.Ep against "/json" are cut by QzS.i with 5, the length of "/json".
                if(_path.Equals("/json"))//Line feed string is left.
                {
                    retval.Add("");
                    return retval;
                }
                if (TextUtil.Ep(_path, "/json", false))
                {
                    _path = QzS.i(_path, 5);
                }
            }

            for (int i = 0; i < _path.Length; i++)
            {
                char _cTarget = _path[i];

                // The character after an escape delimiter is copied as-is, even if it is '/' or
                // another delimiter.
                if (_bExEF == true)
                {
                    _Str.mE(_cTarget);
                    _bExEF = false;
                    continue;
                }
                if (_cTarget == _delemiter)
                {
                    _Str.mE(_cTarget);
                    _bExEF = true;
                    continue;
                }
                
                if(_cTarget == '/')
                {
                    // A leading or doubled slash leaves the builder empty, so no empty token is
                    // added.
                    if (_Str.x() > 0)
                        retval.Add(_Str.ToString());
                    _Str.O(0);
                }
                else
                {
                    _Str.mE(_cTarget);
                }
            }
            // Flushes the last segment, since the path need not end with '/'.
            if (_Str.x() > 0)
                retval.Add(_Str.ToString());

            return retval;
        }

        /// <summary>
        /// Drops a backslash that precedes '/', '\\' or '['. Any other backslash is kept. A
        /// trailing backslash is also kept, because c2 stays '\0'. Example: "a\/b\\c\x" becomes
        /// "a/b\c\x".
        /// </summary>
        public static string J(string _targetstring)
        {
            TextBuilder sb = new TextBuilder();
    
            for(int i = 0; i < _targetstring.Length; i++)
            {
                char c = _targetstring[i];
                char c2 = '\0';

                if(i+1 < _targetstring.Length)
                    c2 = _targetstring[i + 1];
    
				if (c == '\\' && (c2 == '/' || c2 == '\\' || c2 == '['))
    			{
    				sb.mE(c2);
    				i++;
    			}
    			else
    			{
    				sb.mE(c);
    			}
            }
            return sb.ToString();
        }
    }
}
