/*
 * Runs a JSON read over each configured URI and turns the parsed output into rows. sC reads the
 * settings and builds either a KQ transformer (JSONROWS) or a GGF parser (JSON or LDJSON), with
 * this object as the callback. It then calls pushArgs once per URI. The parser calls YI or Yn for
 * each row. Push checks the first row's result code, adds optional row number, header, cookie,
 * URI, reflected and currency columns, and emits the row with Qb. Per-URI failures can be
 * collected into c and B instead of thrown. With pageidcolumns, GGF indexes are saved to and
 * restored from the state store.
 */
using EvdeFen.Sql;
using System;

namespace djo250e
{
    internal class GGV : GGD, IOperation, IRowSink, Gw
	{
        internal OperationContext config;

        /// <summary>
        /// From pusherrorsinresultset. When true, a failing URI is recorded and the loop continues
        /// with the next one.
        /// </summary>
        internal bool errorsBeforeResult = false;
		/// <summary>
		/// Parallel to multipushErrors: the same index holds the URI and its error text.
		/// </summary>
		internal jjh<string> multipushURIs = new jjh<string>();
		internal jjh<string> multipushErrors = new jjh<string>();
		internal bool getallrepeatelementtags = false;
		/// <summary>
		/// The URI currently being read, written into rows by Push when includeresourcecolumns is
		/// set.
		/// </summary>
		internal string multipushURI = null;
        internal bool pushRowsNext = false;

		internal String[] pushResponseCookieName = null;
		/// <summary>
		/// Column ids for the reflected elements, found on the first row and reused for later rows.
		/// </summary>
		internal int[] pushResponseColumnID = null;

		internal String[] pushResponseHeaderName = null;

        internal String[] _referencedelementname = null;
        internal String[] _referencedelementvalue = null;

        internal ILogger pushLogger;
        internal jjh<string> urisToProcess;

        /// <summary>
        /// Counts rows passed through Push by this object. The value 1 triggers the result-code
        /// check and the column id lookup.
        /// </summary>
        internal int currentPush = 0;
        internal jjh<string> currencyNames;

		public string Ir()
		{
            String retval = "";
			return retval;
		}

        public void sC(OperationContext config)
        {
            this.config = config;
            this.pushLogger = ((IDataConnection)this.config.pD("connection")).GetLogger();
            // A list set earlier through u is kept. Otherwise the list comes from the uri
            // settings.
            if (urisToProcess == null)
            {
                urisToProcess = BuildUriList();
            }

            // With parsedata false, only the first URI is read and no parser or transformer is
            // built here.
            if (!config.bj("parsedata").aW(true))
            {
                pushArgs(config, urisToProcess.oV(0));
            }
            else
            {
                bool useStatementSessions = config.bj("pageidcolumns").aW(false);
                errorsBeforeResult = config.bj("pusherrorsinresultset").aW(false);
                getallrepeatelementtags = config.bj("includeresourcecolumns").aW(false);
                GGO cached = null;
                Ex pageIDs = null;

                // The state store entry may be absent, in which case cached stays null and nothing
                // is restored.
                if (useStatementSessions)
                {
                    pageIDs = (Ex)config.pD("statestore");
                    cached = (GGO)(object)pageIDs.oQ("jsonsavedindexes");
                }

                // Header names are lowercased to match the keys GGI stores.
                int headercount = config.bV("pushresponseheader");
                if (headercount > 0)
                {
                    pushResponseHeaderName = new String[headercount];
                    for (int i = 0; i < headercount; i++)
                    {
                        String v = config.CC("pushresponseheader", i).ToLower();
                        pushResponseHeaderName[i] = v;
                    }
                }
                int cookiecount = config.bV("pushresponsecookie");
                if (cookiecount > 0)
                {
                    pushResponseCookieName = new String[cookiecount];
                    for (int i = 0; i < cookiecount; i++)
                    {
                        String v = config.CC("pushresponsecookie", i);
                        pushResponseCookieName[i] = v;
                    }
                }

                pushRowsNext = config.bj("pushrowsnext").aW(false);

                String parentTablePath = config.bj("parenttablepath");

                // collectionmode defaults to DELIMITED. Only PUSHEACHENTRY, in any case, switches
                // to V.
                int pushMode = JsonDocumentParser.akb;
                if (config.bj("collectionmode").aT("DELIMITED").ToUpper().Equals("PUSHEACHENTRY"))
                    pushMode = JsonDocumentParser.V;

                QzL elementMappings = new QzL();
                // Paths and names pair by index, so their counts must match. For example, two
                // paths with one name fail.
                if (config.bV("elementmappath") != config.bV("elementmapname"))
                    throw yw.N(new ErrorRecord("You must specify an elementmappath for each elementmapname, and vice versa."));
                for (int i = 0; i < config.QQ().pG("elementmappath"); i++)
                    elementMappings.e(config.CC("elementmappath", i), config.CC("elementmapname", i));

                // The result-code paths are also mapped as elements under fixed names, so the
                // first row carries the values Push checks.
                if (!config.bj("resultcodexpath").jY())
                    elementMappings.e(config.bj("resultcodexpath"), "resultcodexpath");
                if (!config.bj("resultsuccesscode").jY())
                    elementMappings.e(config.bj("resultsuccesscode"), "resultsuccesscode");
                if (!config.bj("errormsgxpath").jY())
                    elementMappings.e(config.bj("errormsgxpath"), "errormsgxpath");

                if (config.bV("reflectedelementname") > 0)
                {
                    // Names and values pair by index and must come in equal numbers.
                    if (config.bV("reflectedelementname") != config.bV("reflectedelementvalue"))
                        throw yw.N(new ErrorRecord("You must specify an reflectedelementvalue for each reflectedelementname, and vice versa."));

                    int numref = config.QQ().pG("reflectedelementname");
                    _referencedelementname = new String[numref];
                    _referencedelementvalue = new string[numref];

                    for (int i = 0; i < numref; i++)
                    {
                        _referencedelementname[i] = config.CC("reflectedelementname", i);
                        _referencedelementvalue[i] = config.CC("reflectedelementvalue", i);
                    }
                }

                // currencyNames stays null when none are configured, which makes Push skip the
                // currency step.
                for (int i = 0; i < config.QQ().pG("currencyname"); i++)
                {
                    if (currencyNames == null)
                        currencyNames = new jjh<string>();
                    string currencyname = config.CC("currencyname", i);
                    currencyNames.Add(currencyname);
                }

                // Case-insensitive, defaulting to JSON: JSON maps to 0, JSONROWS to 1, LDJSON to
                // 2. Any other value throws 327683.
                int jsonFormat = 0;
                string jsonFormatStr = config.bj("JSONFormat").aT("JSON").ToUpper();

                if (jsonFormatStr.Equals("JSON"))
                {
                    jsonFormat = 0;
                }
                else if (jsonFormatStr.Equals("JSONROWS"))
                {
                    jsonFormat = 1;
                }
                else if (jsonFormatStr.Equals("LDJSON"))
                {
                    jsonFormat = 2;
                }
                else
                {
                    throw yw.N(new ErrorRecord(327683, "Invalid JSONFormat specified: " + jsonFormatStr));
                }

                // JSONROWS uses KQ with column and row paths, and this object is registered as its
                // Gw callback.
                if (jsonFormat == 1)
                {
                    JSONTransformer = new KQ(config);
                    JSONTransformer.g((Gw)this);
                    JSONTransformer.v(elementMappings);
                    JSONTransformer.O(config.bj("columnspath"));
                    JSONTransformer.i(config.bj("columnnamepath"));
                    JSONTransformer.d(config.bj("rowvaluepath"));
                    JSONTransformer.J(config.bj("rowspath"));
                    JSONTransformer.gg(false);
                    JSONTransformer.gh(config.bj("sortjsonobjects").aO(false));

                    JSONTransformer.S(config.bj("qualifycolumns").aT("none"));
                    JSONTransformer.L(config.bj("dropprefixcount").aS(0));

                    JSONTransformer.ge(config.bj("flattenrowlimit").aS(0));

                    QzL rowColumns = new QzL();
                    if (config.bV("rowcolumnmapname") != config.bV("rowcolumnmapalias"))
                        throw yw.N(new ErrorRecord("You must specify an rowcolumnmapname for each rowcolumnmapalias, and vice versa."));
                    for (int i = 0; i < config.QQ().pG("rowcolumnmapname"); i++)
                        rowColumns.e(config.CC("rowcolumnmapname", i), config.CC("rowcolumnmapalias", i));

                    JSONTransformer.c(rowColumns);

                    JSONTransformer.k();
                }
                else
                {
                    // JSON and LDJSON both use GGF with this object as row sink. LDJSON differs
                    // only by bA("LDJSON").
                    parser = new GGF(config);
                    parser.H((IRowSink)this);

                    parser.F(config.bj("getallrepeatelementtags").aW(false));

                    parser.P(pushMode);

                    // Only the first character of pathdelimiter is used.
                    parser.c(config.bj("pathdelimiter").aT(".")[0]);

                    parser.N(config.bj("acceptcontenttype").aT(""));

                    parser.y(config.bj("valuedelimiter").aT(","));

                    parser.g(config.bj("qualifycolumns").aT("none"));
                    parser.v(config.bj("dropprefixcount").aS(0));
                    parser.O(config.bj("flattenrowlimit").aS(0));
                    parser.be(config.bj("pushoutervaluerow").aW(false));
                    parser.bR(config.bj("pushrowsfornullrepeat").aW(true));

                    parser.Yf(config.bj("escapexpathcharacters").aO(false));

                    ((GGF)parser).a(config.bj("datamodel").aT(""));
                    ((GGF)parser).O(false);
                    ((GGF)parser).R(false);
                    ((GGF)parser).i(config.bj("sortjsonobjects").aO(false));
                    ((GGF)parser).t(config.bj("preferinnermostrowaggregate").aW(false));

                    ((GGF)parser).v(config.bj("pushkeycolumn").aW(true));
                    ((GGF)parser).S(config.bj("keycolumnname").aT(""));
                    ((GGF)parser).t(config.bj("keycolumntabledelimiter").aT(":"));
                    ((Gz)(GGF)parser).N(config.bj("parenttablename").aT(""));
                    ((GGF)parser).i(parentTablePath);
                    if (jsonFormat == 2)
                        parser.bA("LDJSON");

                    // Restores indexes saved by an earlier run under jsonsavedindexes.
                    if (cached != null)
                        ((GGF)parser).L(cached.r);

                    if (!config.bj("errormsgxpath").jY())
                        ((GGF)parser).L(true);

                    QzL repeatNameMapping = new QzL();
                    if (config.bV("repeatnameelementmappath") != config.bV("repeatnameelementmapname"))
                        throw yw.N(new ErrorRecord("You must specify an repeatnameelementmappath for each repeatnameelementmapname, and vice versa."));
                    for (int i = 0; i < config.QQ().pG("repeatnameelementmappath"); i++)
                        repeatNameMapping.e(config.CC("repeatnameelementmappath", i), config.CC("repeatnameelementmapname", i));

                    jjh<string> repeatElements = new jjh<string>();
                    for (int i = 0; i < config.QQ().pG("repeatelement"); i++)
                        repeatElements.Add(config.CC("repeatelement", i));
                    // A parent table path also counts as a repeat element.
                    if (!parentTablePath.jY())
                        repeatElements.Add(parentTablePath);

                    parser.Yh(elementMappings);
                    parser.N(repeatNameMapping);
                    // YG is called last. An empty list switches GGF into its extra bookkeeping
                    // mode.
                    parser.YG(repeatElements);
                }

                multipushURIs.Clear();
                multipushErrors.Clear();

                int pushes = urisToProcess.Yn();
                // With several URIs, each consumer is wrapped in KL and H is left to the finally
                // block below. This makes the parse finish once after all URIs.
                if (pushes > 1)
                {
                    parseToPush = false;
                }

                try
                {
                    for (int i = 0; i < pushes; i++)
                    {
                        try
                        {
                            if (parser != null)
                                this.parser.R();

                            multipushURI = urisToProcess.oV(i);
                            pushArgs(config, multipushURI);

                            // Moving the stored failure into the lists and clearing pushError lets
                            // the next URI run and avoids the throw after the loop.
                            if (errorsBeforeResult && pushError != null)
                            {
                                multipushURIs.Add(multipushURI);
                                multipushErrors.Add(pushError.y());
                                pushError = null;
                            }
                        }
                        catch (LO e)
                        {
                            if (errorsBeforeResult)
                            {
                                multipushURIs.Add(multipushURI);
                                multipushErrors.Add(e.y());
                                pushError = null;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    } // end for loop
                }
                finally
                {
                    // Runs even when the loop throws. In single-URI mode, H already ran and
                    // pushErrorConsumed prevents a second finish.
                    H();
                }

                // Throws a failure left over from the loop or newly recorded by the final H.
                if (pushError != null)
                    throw pushError;

                // If implicit page ids, store the lastPushed indexes.
                if (pageIDs != null && null != parser)
                {
                    cached = new GGO();
                    cached.r = ((GGF)parser).g();
                    pageIDs.IY("jsonsavedindexes", cached);
                }
            }
        }

		/// <summary>
		/// YI and Yn both emit a row through Push, while YY emits nothing.
		/// </summary>
		public void YI(OperationContext TQ)
		{
            Push(TQ);
		}

		public void YY(OperationContext TQ)
		{
		}

		public void Yn(OperationContext TQ)
		{
            Push(TQ);
        }

        /// <summary>
        /// Decorates a copy of the current row and emits it with Qb. Only the first row is checked
        /// for result codes and looks up reflected column ids.
        /// </summary>
        private void Push(OperationContext TQ)
        {
            currentPush++;

            NamedValues rowCopy = TQ.QU();

            if (currentPush == 1)
            {
                if (rowCopy.QZ().ContainsKey("resultcodexpath"))
                {
                    // Compared case-insensitively. Example: a returned code "OK" with
                    // resultsuccesscode "ok" passes, while "FAIL" throws 327685 with the error
                    // message and code.
                    if (!rowCopy.sT("resultcodexpath", 0).ToLower().Equals(TQ.bj("resultsuccesscode").ToLower()))
                    {
                        throw yw.N(new ErrorRecord(327685, TextUtil.aT(rowCopy.sT("errormsgxpath", 0), rowCopy.sT("resultcodexpath", 0))));
                    }
                }
                else if (rowCopy.QZ().ContainsKey("errormsgxpath"))
                {
                    throw yw.N(new ErrorRecord(327685, rowCopy.sT("errormsgxpath", 0)));
                }
            }

            // Writes the running row count, converted by jv, into rows@next.
            if (pushRowsNext == true)
            {
                rowCopy.sY("rows@next", currentPush.jv());
            }

            // Headers and cookies exist only for remote URIs, when pushArgs created a handler.
            if (pushResponseHeaderName != null && handler != null)
            {
                var resheaders = handler.R();
                foreach (var header in pushResponseHeaderName)
                {
                    rowCopy.sY("header:" + header, resheaders.N(header));
                }
            }

            if (pushResponseCookieName != null && handler != null)
            {
                var cookies = handler.e();
                foreach (var cookiename in pushResponseCookieName)
                {
                    rowCopy.sY("cookie:" + cookiename, cookies.N(cookiename));
                }
            }

            // The column named by ColumnMetadataOperation.H, lowercased, receives the URI that
            // produced the row.
            if (getallrepeatelementtags)
                rowCopy.sY(ColumnMetadataOperation.H.ToLower(), multipushURI);

            if (_referencedelementvalue != null)
            {
                // The first row adds the columns by name and records their ids. Later rows write
                // by id, and the name array is cleared then.
                if (currentPush == 1)
                {
                    pushResponseColumnID = new int[_referencedelementvalue.Length];
                    for (int i = 0; i < _referencedelementvalue.Length; i++)
                    {
                        rowCopy.sY(_referencedelementname[i], _referencedelementvalue[i]);
                        pushResponseColumnID[i] = rowCopy.pb(QIr.M(_referencedelementname[i]));
                    }
                }
                else
                {
                    _referencedelementname = null;
                    for (int i = 0; i < _referencedelementvalue.Length; i++)
                    {
                        rowCopy.sY(pushResponseColumnID[i], _referencedelementvalue[i]);
                    }
                }
            }

            if (currencyNames != null)
            {
                foreach (var valueName in currencyNames)
                {
                    var valueCode = rowCopy.po(valueName);
                    // Non-empty currency values are replaced by their fX form. Empty ones are left
                    // as they are.
                    if (!valueCode.jY())
                    {
                        valueCode = valueCode.fX();
                        rowCopy.sY(valueName, valueCode);
                    }
                }
            }

            TQ.Qb();
        }

        public jjh<string> c()
		{
			return multipushURIs;
		}

        public jjh<string> B()
		{
			return multipushErrors;
		}

        /// <summary>
        /// Must be called before sC to take effect, since sC builds a list only when none is set.
        /// </summary>
        public void u(jjh<string> uris)
        {
            urisToProcess = uris;
        }

        /// <summary>
        /// Keeps the configured order of uri values, which is the order the loop in sC reads them.
        /// </summary>
        private jjh<string> BuildUriList()
        {
            var uris = new jjh<string>();

            int pushes = config.bV("uri");
            for (int i = 0; i < pushes; i++)
            {
                uris.Add(config.CC("uri", i));
            }

            return uris;
        }
	}
}
