/*
 * Runs the call keyword of a script engine. The constructor reads the element's attributes into
 * expressions and checks them, and Ng and d run the named operation against a ScriptContext. At
 * run time prepare resolves the operation, fills HTTP and proxy settings, sets up paging and feed
 * caching, and pushes input, output and meta items onto the context. Yo then applies the page
 * window to each row and either runs the child keywords through pushItem or stores the row for the
 * feed. Catch, first, last, else and finally sections attached by NI hook into that flow, d's
 * finally blocks undo prepare's pushes, and Nx writes the keyword out as source text instead.
 */
using System;
using System.IO;
#pragma warning disable 0219
namespace rro220s {
    /// <summary>
    /// One object per element, reused across runs; prepare resets the per-run flags and counters at
    /// the start of each run.
    /// </summary>
    internal sealed class CallKeyword: IScriptKeyword, ISectionedKeyword, IItemReceiver {
        /// <summary>
        /// Catch sections in the order NI attached them; recoverCore tries them in that order.
        /// </summary>
        protected internal ScriptList _handlers;
        protected internal ScriptExpression returnAttr;
        protected internal ScriptExpression page;
        protected internal ScriptExpression pagesize;
        /// <summary>
        /// Set by Yo on any row callback, even a null row or one outside the page window; d uses it
        /// to choose between the last and else sections.
        /// </summary>
        protected internal bool rowsPushed;
        protected internal ScriptItem item_in_reference;
        protected internal ScriptExpression @in;
        protected internal ScriptItem item_meta;
        protected internal ScriptExpression meta;
        protected internal ScriptExpression _authmethod;
        protected internal ScriptElement node;
        /// <summary>
        /// prev_meta and prev_out hold the items registered under the meta and out names before
        /// this run; d's finally puts them back.
        /// </summary>
        protected internal ScriptItem prev_meta;
        protected internal ScriptItem prev_out;
        protected internal ScriptItem item_out;
        protected internal ScriptExpression @out;
        /// <summary>
        /// Expression from the attribute whose DwF.G form starts with op; required by the
        /// constructor and evaluated in prepare to name the operation.
        /// </summary>
        public ScriptExpression ckp;
        protected internal ScriptExpression http_headers;
        protected internal ScriptExpression password;
        /// <summary>
        /// pushedparent, inputready, metaready and outputready record which pushes prepare
        /// completed, so d's finally pops only those.
        /// </summary>
        protected internal bool pushedparent;
        protected internal bool inputready;
        protected internal bool metaready;
        protected internal bool outputready;
        protected internal ScriptExpression user;
        protected internal ScriptExpression authtoken;
        private string ignoreprefix;
        private string Name=null;
        protected internal string _meta_key=null;
        protected internal string _out_key=null;
        protected internal ScriptExpression _authType=null;
        protected internal FinallySection _script_finally=null;
        private bool _forQuery=false;
        public string u=null;
        protected internal bool lastPushed=false;
        protected internal IScriptKeyword _script_else=null;
        protected internal bool firstcalled=false;
        /// <summary>
        /// Cache target from the cache or save attribute, or feed when u is set; while null, rows
        /// are kept only in a paging first pass.
        /// </summary>
        protected internal string Feed=null;
        protected internal FirstSection _script_first=null;
        protected internal IFeedFormatter _asset_feed_formatter=null;
        protected internal ScriptExpression asset_feed_format=null;
        /// <summary>
        /// While false, d runs the operation through ckn.wl, and in batch mode storeFeedItem keeps
        /// rows.
        /// </summary>
        protected internal bool _firstPassCompleted=false;
        /// <summary>
        /// Counts every row callback of the current run from 0, so the first row is 1; Yo compares
        /// it with the page window and pushItem may write it as _index.
        /// </summary>
        protected internal int rowCounter=0;
        protected internal LastSection _script_last=null;
        protected internal int lineno=1;
        /// <summary>
        /// Attributes applied to the output item through Fw; holds _op and, at the end of a run
        /// with u set, the feed URL under u.
        /// </summary>
        protected internal ScriptItem _attrs=new ScriptItem("mirorel:call magicattrs", false, false);
        /// <summary>
        /// cki and ckq are the base names given to rx.CG for the meta and output keys; d's finally
        /// removes those keys again.
        /// </summary>
        public string cki="_meta";
        public ICallOperation ckn=null;
        public string ckq="_out";
        /// <summary>
        /// pageno and batchsize define Yo's page window; batchsize stays -1 until prepare sees a
        /// page or pagesize value.
        /// </summary>
        protected internal int pageno=1;
        protected internal int batchsize=-1;
        protected internal bool isBatch=false;
        protected internal ScriptStream _asset_feed_formatter_writer=null;
        /// <summary>
        /// Rows kept by storeFeedItem, with a meta entry at index 0; created in prepare only when
        /// Feed is set or paging is on, and published by pushFeed under feedUrl.
        /// </summary>
        protected internal ScriptList _feedIdColl=null;
        protected internal string feedUrl=null;
        /// <summary>
        /// Working directory captured in prepare and restored in d's finally, because authtoken
        /// overwrites rx.m.t.
        /// </summary>
        private string _org_workingDir=null;
        /// <summary>
        /// One settings object reused across runs; prepare fills it and passes it to rx.G, and d's
        /// finally passes it to rx.C.
        /// </summary>
        private CallHttpSettings _http=new CallHttpSettings();
        private ScriptExpression sep=null;
        private string tagCategory=null;
        private string tagElem=null;
        private ScriptExpression proxyhost=null;
        private ScriptExpression proxyport=null;
        private ScriptExpression proxyuser=null;
        private ScriptExpression proxypassword=null;
        private ScriptExpression proxyauthtype=null;
        private ScriptExpression proxySSLType=null;
        private ScriptExpression sslEnabledProtocols=null;
        internal static KeywordDescriptor Tags = new KeywordDescriptor("call", "mirorel:call", "api:call", "arc:call", new string[0]);

        /// <summary>
        /// Reads each attribute once. Every known name sets one field, and any other name throws,
        /// so a misspelled parameter fails when the keyword is built, not when it runs.
        /// </summary>
        public CallKeyword(ScriptElement lst) {
            rowsPushed=false;
            node=lst;
            Name = Tags.A(lst);
            lineno = node.A;
            tagCategory = node.coo.coc;
            tagElem = node.coo.cob;
            String r;
            String k;
            AttributeReference dw;
            ElementAttribute f;
            _handlers = new ScriptList();
            // meta starts as the expression _meta, so prepare registers a meta item even without a
            // meta attribute.
            meta = new ScriptExpression("_meta", lst);
            ListIterator dpv = lst.j.Po();
            while (dpv.PF()) {
                f = (ElementAttribute)dpv.PN();
                r = f.E();
                k = f.J();
                // Attributes whose value DwF.A accepts are skipped before any name test, so they
                // neither set a field nor count as unknown.
                if (DwF.A(k)) continue;
                // This prefix test runs before the exact-name tests, so any name whose DwF.G form
                // starts with op sets the operation expression.
                if (DwF.G(r).StartsWith("op")) {
                    ckp = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "in") || StringHelpers.J(r, "input")) {
                    @in = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "out") || StringHelpers.J(r, "output")) {
                    @out = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "meta")) {
                    meta = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "return") || StringHelpers.J(r, "diff")) {
                    returnAttr = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "format")) {
                    asset_feed_format = new ScriptExpression(k, lst);
                    continue;
                }
                // cache and save take an attribute reference, not an expression. A null reference,
                // or one with Y or Q set, is rejected, and only its p part is kept in Feed.
                if (StringHelpers.J(r, "cache") || StringHelpers.J(r, "save")) {
                    dw = DwF.wR(k);
                    if(dw==null||dw.Y||dw.Q)
                        throw new KeywordException(FN(),String.Concat("Invalid attribute name in feed parameter of " , FN() , " Name used :", k), lst);
                    Feed=dw.p;
                    continue;
                }
                if (StringHelpers.J(r, "page")) {
                    page = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "ignoreprefix")) {
                    ignoreprefix = k;
                    continue;
                }
                if (StringHelpers.J(r, "user")) {
                    user = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "authtoken")) {
                    authtoken = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "httpMethod")) {
                    _authmethod = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "password")) {
                    password = new ScriptExpression(k, lst);
                    continue;
                }
                // Unlike the other names, sep is a raw prefix test, so any name starting with sep
                // matches.
                if (r.StartsWith("sep")) {
                    sep=new ScriptExpression(k,lst);
                    continue;
                }
                if (StringHelpers.J(r, "http_headers")) {
                    http_headers = new ScriptExpression(k, lst);
                    continue;
                }
                // Accepts basic, digest, or any value for which n() holds; prepare checks such
                // values again once they are evaluated.
                if (StringHelpers.J(r, "authtype")) {
                    _authType = new ScriptExpression(k, lst);
                    if(_authType.n()||StringHelpers.J(k,"basic")||StringHelpers.J(k,"digest"))
                        continue;
                    throw new KeywordException("http:auth","Only 'basic' and 'digest' authentication schemes are supported in this version.",lst);
                }
                if(StringHelpers.J(r, "pagesize")) {
                    pagesize = new ScriptExpression(k, lst);
                    continue;
                }
                // item sets in and out to the same expression. The conflict check covers only in
                // or out attributes read before item; a later in or out attribute replaces the
                // matching expression.
                if (StringHelpers.J(r, "item")) {
                    if(this.@in!=null||this.@out!=null)
                        throw new KeywordException(FN(),"Either parameters in & out or parameter item can be specified, not both.",lst);
                    @in = new ScriptExpression(k, lst);
                    @out = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "proxyHost")) {
                    proxyhost = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "proxyPort")) {
                    proxyport = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "proxyuser")) {
                    proxyuser = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "proxyPassword")) {
                    proxypassword = new ScriptExpression(k, lst);
                    continue;
                }
                if (StringHelpers.J(r, "proxyAuthType")) {
                    proxyauthtype = new ScriptExpression(k, lst);
                    if(proxyauthtype.n()||StringHelpers.J(k,"basic")||StringHelpers.J(k,"digest"))
                        continue;
                    throw new KeywordException("proxy:auth","Only 'basic' and 'digest' authentication schemes are supported in this version.",lst);
                }
                // The value goes through DwF.G before the prefix tests, so automatic passes the
                // auto test; the same mapping is repeated in prepare.
                if (StringHelpers.J(r, "proxySSLType")) {
                    proxySSLType = new ScriptExpression(k, lst);
                    k = DwF.G(k);
                    if(proxySSLType.n() ||
                        k.StartsWith("auto") ||
                        k.StartsWith("always") ||
                        k.StartsWith("never") ||
                        k.StartsWith("tunnel"))
                        continue;
                    throw new KeywordException("proxy:ssl","Only 'automatic', 'always', 'never' and 'tunnel' proxy types are supported in this version.",lst);
                }
                if (StringHelpers.J(r, "sslEnabledProtocols")) {
                    sslEnabledProtocols = new ScriptExpression(k, lst);
                    continue;
                }
                // not found....
                throw new KeywordException(FN(), String.Concat("Unknown keyword parameter " , r , "."), lst);
            }
            // ckn is still null here, so this in effect requires an op attribute.
            if (ckn == null && ckp == null) {
                throw new KeywordException(FN(), "The parameter op must be specified.", lst);
            }
            if(_authmethod!=null && @in==null)
                throw new KeywordException("http:method","Input item (parameter in) must be specified when HttpMethod parameter is used. ",lst);
            // The three HTTP authentication parameters must all be present or all be absent; the
            // proxy trio below follows the same rule.
            if (!((user == null && password == null && _authType == null)
                    || (user != null && password != null && _authType != null))) {
                throw new KeywordException("http:auth","All the parameters 'user', 'password' and 'auth' are required for http authentication.",lst);
            }
            if (!((proxyuser == null && proxypassword == null && proxyauthtype == null)
                    || (proxyuser != null && proxypassword != null && proxyauthtype != null))) {
                throw new KeywordException("proxy:auth","All the parameters 'proxyuser', 'password' and 'proxyauth' are required for proxy authentication.",lst);
            }
        }

        /// <summary>
        /// Keeps a snapshot of the current row for the feed when Feed is set or paging is in its
        /// first pass, unless the final u row is being pushed. The first call of a run puts an item
        /// built from rx.J() at index 0, and later rows are appended after it. An exception while
        /// building a row entry is dropped, and that row is left out of the feed.
        /// </summary>
        protected internal void storeFeedItem(ScriptContext rx) {
            ScriptItem t;
            if(!(this.Feed==null && 
                (!this.isBatch || _firstPassCompleted) 
                        || this.lastPushed)) {
                if(_feedIdColl.PN()==0) {
                    t = new ScriptItem(FN()+" saved feed - meta");
                    t.wj(rx.J(), false);
                    _feedIdColl.C(0,t);
                }
                try {
                    t = new ScriptItem(FN()+" saved_feed");
                    t.wj(rx.E(), false);
                    _feedIdColl.Add(t);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// _forQuery makes execChildren call rx.CL with rx.E() after each row's children and
        /// appears as the flag in the generated Call text.
        /// </summary>
        public void Nj(bool enable) {
            this._forQuery = enable;
        }

        /// <summary>
        /// Header step, called once before the operation runs. While the formatter's wh sees
        /// rx.J(), that item carries an operation attribute with the _op value, and the finally
        /// clears it even when the write fails. Output for which DwF.A holds is not written, and an
        /// IOException becomes a ScriptEngineException.
        /// </summary>
        protected internal void callAccpetFormatter(ScriptContext rx) {
            ScriptItem f;
            String ob;
            if(_asset_feed_formatter!=null && _asset_feed_formatter_writer!=null) {
                f = rx.J();
                f.ts("operation", _attrs.wz("_op", true));
                try {
                    ob = _asset_feed_formatter.wh(new FormatterItemView(rx.J()), null);
                    if(!DwF.A(ob)) {
                        _asset_feed_formatter_writer.Na(TextByteHelpers.H(ob));
                    }
                } catch (IOException ioe) {
                    throw new ScriptEngineException(FN(), "Could not write the formatted output as MIRORELTemplate response. " +
                        "The write failed becasue of the following error. "+ErrorTexts.B(ioe));
                } finally {
                    f.ts("operation", (ScriptList)null);
                }
            }
        }
        /// <summary>
        /// Footer step, called from d's finally after the operation and row processing; writes
        /// whatever the formatter's Fw returns.
        /// </summary>
        protected internal void callAccpetFormatter() {
            String ob;
            if(_asset_feed_formatter!=null && _asset_feed_formatter_writer!=null) {
                try {
                    ob = _asset_feed_formatter.Fw();
                    if(!DwF.A(ob)) {
                        _asset_feed_formatter_writer.Na(TextByteHelpers.H(ob));
                    }
                } catch (IOException) {
                    throw new ScriptEngineException(FN(), "Unable to write feed formatter output to template stream.");
                }
            }
        }
        /// <summary>
        /// Records the line number and registers this keyword on the context for the run. A
        /// ScriptEngineException is reported through rx.S before it propagates, and rx.X closes the
        /// registration in every case.
        /// </summary>
        public void Ng(ScriptContext rx) {
            rx.Cq(lineno);
            rx.U(this);
            try {
                d(this, rx);
            } catch (ScriptEngineException ex) {
                rx.S((IScriptKeyword)this, ex);
                throw;
            } finally {
                rx.X((IScriptKeyword)this);
            }
        }
        /// <summary>
        /// Runs one execution in this order: prepare, formatter header, then the operation or, when
        /// returnAttr is set, the saved-feed replay, then formatter footer, last or else section,
        /// feed publication and the final u row. err marks a ScriptEngineException that no catch
        /// section recovered; it suppresses last, else and pushFeed.
        /// </summary>
        public static void d(CallKeyword o, ScriptContext rx) {
            bool err = false;
            try {
                o.prepare(rx);
                o.callAccpetFormatter(rx);
                try {
                    if(o.returnAttr!=null)
                        o.pushReturn(rx);
                    else {
                        if(!o._firstPassCompleted) {
                            // Skipped once _firstPassCompleted is set, so only the later steps
                            // run.
                            o.ckn.wl(rx,false);
                        }
                    }
                } catch (EndCallException) {
                } catch(ScriptEngineException ex) {
                    // The one-element array lets recoverCore return an exception thrown by a catch
                    // section. When none was thrown, the original exception is rethrown with throw
                    // so its stack stays intact.
                    ScriptEngineException[] t2=new ScriptEngineException[] {null};
                    err=!o.recoverCore(ex,rx,t2);
                    if(err) {
                        if(t2[0]==null)
                            throw;
                        throw t2[0];
                    }
                } catch (Exception t) {
                    String s = o._attrs.wz("_op", true);
                    if(s==null)
                        s="";
                    else
                        s+=" ";
                    throw new KeywordException(o.FN(),"Operation "+s+"failed with the error: "+ErrorTexts.B(t), o.node);
                } finally {
                    o.callAccpetFormatter();
                    try {
                        // last runs when any row callback happened in this run, and else runs when
                        // none did.
                        if(!err) {
                            if(o.rowsPushed)
                                o.execLast(rx);
                            if(!o.rowsPushed)
                                o.execElse(rx);
                        }
                    }  catch(ScriptEngineException ex) {
                        ScriptEngineException[] t2=new ScriptEngineException[] {null};
                        err=!o.recoverCore(ex,rx,t2);
                        if(err) {
                            if(t2[0]==null)
                                throw;
                            throw t2[0];
                        }
                    } finally {
                        // Published unless recovery failed, and only when Feed is set or paging is
                        // in its first pass; pushFeed itself does nothing without Feed.
                        if(!(err || o.Feed==null && (!o.isBatch || o._firstPassCompleted))) {
                            o.pushFeed(rx);
                        }
                        // With u set, the feed URL is exposed as attribute u on _attrs and
                        // item_out is pushed as one more row. lastPushed makes Yo run that row
                        // through pushItem instead of storing it.
                        if(o.u!=null) {
                            o._attrs.tY(o.u, o.feedUrl);
                            o.lastPushed=true;
                            o.Yo(rx, o.item_out);
                        }
                    }
                }
            } finally {
                // Undoes prepare's pushes in reverse, guarded by the flags that prepare reset at
                // its start, so a prepare that failed part-way pops only what it pushed.
                if(o.pushedparent) rx.X();
                if(o.inputready) rx.i();
                if(o.outputready) rx.f();
                if(o._out_key!=null) rx.A().Remove(o._out_key);
                if(o._meta_key!=null) rx.A().Remove(o._meta_key);
                if(o.metaready) rx.L();
                // Restores the working directory that authtoken may have replaced.
                rx.m.t=o._org_workingDir;
                if(o._http.i!=null) rx.C(o._http);
                // Re-evaluates the out and meta names and puts back the items that held them
                // before this run.
                if(o.@out!=null&&o.prev_out!=null) {
                    String t2 = DwF.wC(o.@out.M(rx));
                    rx.A().G(t2, o.prev_out);
                }
                if(o.meta!=null&&o.prev_meta!=null) {
                    String t2 = DwF.wC(o.meta.M(rx));
                    rx.A().G(t2, o.prev_meta);
                }
            }
        }
        /// <summary>
        /// pushItem calls this once per run, before the children of the first processed row.
        /// </summary>
        protected internal void execFirst(ScriptContext rx) {
            if(this._script_first!=null)
                this._script_first.Ng(rx);
        }
        protected internal void execLast(ScriptContext rx) {
            if(this._script_last!=null)
                this._script_last.Ng(rx);
        }
        protected internal void execElse(ScriptContext rx) {
            if(this._script_else!=null)
                this._script_else.Ng(rx);
        }
        /// <summary>
        /// Runs each child element's keyword in document order against the current row; children
        /// with no keyword object are skipped.
        /// </summary>
        protected internal void execChildren(ScriptContext rx) {
            ScriptList e;
            int cur;
            ScriptElement lst;
            IScriptKeyword obj;
            if (node != null) {
                e = node.R();
                for (cur = 0; cur < e.PN(); cur++) {
                    lst = (ScriptElement)e.f(cur);
                    obj = (IScriptKeyword)lst.con;
                    if (obj != null)
                        obj.Ng(rx);
                }
            }
            // In query mode, the current rx.E() item goes to rx.CL after the children have run.
            if(_forQuery)
            {
                rx.CL(rx.E());
            }
        }
        /// <summary>
        /// Row callback. Every call advances rowCounter and sets rowsPushed, even for a null row or
        /// one outside the page. In batch mode only rows with (pageno-1)*batchsize &lt; rowCounter
        /// &lt;= pageno*batchsize are used: pageno 3 and batchsize 25 accept rows 51 to 75. While u
        /// is set and the final row has not been pushed, rows are stored for the feed instead of
        /// being run.
        /// </summary>
        public void Yo(ScriptContext rx, ScriptItem row) {
            rowCounter++;
            rowsPushed=true;
            if(!this.isBatch || rowCounter > (pageno - 1) * this.batchsize && !(rowCounter > pageno * this.batchsize)) {
                if(row==null)
                    return;
                if(u==null || this.lastPushed)
                    pushItem(rx, row);
                else
                    this.storeFeedItem(rx);
            }
        }
        /// <summary>
        /// Processes one row. It makes the row the current input and output, then runs first (once
        /// per run), the children, the per-row formatter and the feed snapshot, in that order.
        /// SkipRowException ends the row quietly, and other engine errors go to the catch sections.
        /// </summary>
        protected internal void pushItem(ScriptContext rx, ScriptItem row) {
            // Written only when EngineSettings.K(10) holds; carries the 1-based row number from
            // Yo.
            if(EngineSettings.K(10))
                _attrs.tY("_index", rowCounter.ToString());
            try {
                rx.Cy(row);
                rx.CK(row);
                // firstcalled is set only after execFirst returns, so a first section that throws
                // is tried again on the next row.
                if(!firstcalled)
                    this.execFirst(rx);
                firstcalled=true;
                this.execChildren(rx);
                if(_asset_feed_formatter!=null && _asset_feed_formatter_writer!=null)
                    this.formatItem(row);
                this.storeFeedItem(rx);
            } catch (SkipRowException) {
            } catch (ScriptEngineException ex) {
                ScriptEngineException[] t2=new ScriptEngineException[] {null};
                if(!recoverCore(ex,rx,t2)) {
                    if(t2[0]==null)
                        throw;
                    throw t2[0];
                }
            } finally {
                // The finally section runs for every row, whether the row finished, was skipped or
                // failed.
                try {
                    if(_script_finally!=null)
                        _script_finally.Ng(rx);
                } finally {
                    // Row attributes are cleared with Ft("*") unless rx.m exists, rx.m.chy is set
                    // and EngineSettings.K(40) is off; a null rx.m also leads to clearing.
                    if(!(rx.m!=null && rx.m.chy && !EngineSettings.K(40)))
                        row.Ft("*");
                    // These pops pair with Cy and CK at the top of the method and run even when
                    // the finally section throws.
                    rx.i();
                    rx.f();
                }
            }
        }
        /// <summary>
        /// Per-row step between d's header and footer writes: formats a view of ScriptItem.d(row,
        /// false) with Nm and writes the result.
        /// </summary>
        protected internal void formatItem(ScriptItem row) {
            String ob;
            if(_asset_feed_formatter!=null && _asset_feed_formatter_writer!=null) {
                try {
                    ob = _asset_feed_formatter.Nm(new FormatterItemView(ScriptItem.d(row, false)));
                    if(!DwF.A(ob)) {
                        _asset_feed_formatter_writer.Na(TextByteHelpers.H(ob));
                    }
                } catch (IOException ioe) {
                    throw new ScriptEngineException(FN(), "Could not write the formatted output as MIRORELTemplate response. " +
                        "The write failed becasue of the following error. "+ErrorTexts.B(ioe));
                }
            }
        }
        /// <summary>
        /// Gives the exception to each catch section in attach order, runs it, and stops at the
        /// first whose H() reports it handled. Returns true only when a section handled the
        /// exception. If a section throws a ScriptEngineException, that exception goes into
        /// thrown[0] and the result is false, so callers throw it in place of the original. With no
        /// sections, the result is false and thrown[0] stays null.
        /// </summary>
        private bool recoverCore(ScriptEngineException ex, ScriptContext rx, ScriptEngineException[] thrown) {
            bool caught=false;
            int cur;
            CatchSection obj;
            try {
                for (cur = 0; cur < _handlers.PN(); cur++) {
                    obj = (CatchSection)_handlers.T(cur);
                    obj.NV(ex);
                    obj.Ng(rx);
                    if(caught = obj.H())
                        break;
                }
            } catch (ScriptEngineException e) {
                thrown[0]=e;
                return false;
            }
            return caught;
        }
        /// <summary>
        /// Sets up one run and must finish before rows reach Yo. Flags and counters reset first, so
        /// a failure further down leaves d's finally nothing to pop for this run.
        /// </summary>
        protected internal void prepare(ScriptContext rx) {
            firstcalled=false;
            lastPushed=false;
            rowsPushed=false;
            rowCounter=0;
            outputready=false;
            inputready=false;
            metaready=false;
            pushedparent=false;
            String s=ckp.M(rx);
            try {
                _attrs.ts("_op", s);
                // A failure to load the operation is rethrown as a KeywordException that includes
                // the evaluated name.
                ckn = DwF.G(rx, tagCategory, s);
            } catch (ScriptEngineException e) {
                throw new KeywordException(FN(), "Unable to load the operation "+s+"."+e.O(), node);
            }
            // u forces a feed, named feed when no cache or save attribute gave one.
            if (u != null && this.Feed == null)
                Feed="feed";
            // Holds the operation name; d's finally calls rx.C with the settings only when this is
            // set.
            _http.i=ckp.M(rx);
            _org_workingDir=rx.m.t;
            if(user!=null)
                _http.F=user.M(rx);
            if(password!=null)
                _http.q=password.M(rx);
            // authtoken also replaces the working directory rx.m.t; the value saved above is put
            // back in d's finally.
            if(authtoken!=null) {
                _http.w=authtoken.M(rx);
                rx.m.t=_http.w;
            }
            if(_authmethod!=null)
                _http.n=_authmethod.M(rx);
            // Checks the evaluated value again, because an expression for which n() holds passed
            // the constructor unchecked: basic maps to 0 and digest to 1.
            if(_authType!=null) {
                String t=_authType.M(rx);
                if(StringHelpers.J(t,"basic"))
                    _http.L = 0;
                else if (StringHelpers.J(t, "digest"))
                    _http.L = 1;
                else
                    throw new KeywordException("http:auth","Only 'basic' and 'digest' authentication schemes are supported in this version.",node);
            }
            if(http_headers!=null)
                _http.o = http_headers.M(rx);
            if(proxyhost!=null)
                _http.R = proxyhost.M(rx);
            if(proxyport!=null)
                _http.a = DwF.Z(proxyport.M(rx));
            if(proxyuser!=null)
                _http.K = proxyuser.M(rx);
            if(proxypassword!=null)
                _http.v = proxypassword.M(rx);
            if(proxyauthtype!=null) {
                String t=proxyauthtype.M(rx);
                if(StringHelpers.J(t,"basic"))
                    _http.I = 0;
                else if (StringHelpers.J(t, "digest"))
                    _http.I = 1;
                else
                    throw new KeywordException("proxy:auth","Only 'basic' and 'digest' authentication schemes are supported in this version.",node);
            }
            // Prefix mapping after DwF.G: auto 0, always 1, never 2, tunnel 3, so automatic maps
            // to 0.
            if(proxySSLType!=null) {
                String t=proxySSLType.M(rx);
                t=DwF.G(t);
                if(t.StartsWith("auto"))
                    _http.cii=0;
                else if(t.StartsWith("always"))
                    _http.cii = 1;
                else if(t.StartsWith("never"))
                    _http.cii=2;
                else if(t.StartsWith("tunnel"))
                    _http.cii=3;
                else
                    throw new KeywordException("proxy:ssl","Only 'automatic', 'always', 'never' and 'tunnel' proxy types are supported in this version.",node);
            }
            // Protocols default to rx.m.d, and an sslEnabledProtocols attribute overrides them
            // through DwF.tJ.
            if(rx.m!=null)
                _http.J=rx.m.d;
            if(sslEnabledProtocols!=null)
                _http.J = DwF.tJ(sslEnabledProtocols.M(rx));
            rx.G(_http);
            // For a page value DwF.wU accepts, a positive page sets batchsize to 10, or to
            // pagesize when that is positive. Any accepted page value turns batch mode on.
            if(page!=null) {
                String t = page.M(rx);
                if(DwF.wU(t)) {
                    pageno = DwF.Z(t);
                    if (pageno > 0) {
                        this.batchsize = 10;
                        if (pagesize != null) {
                            String t1=pagesize.M(rx);
                            int t2 = DwF.Z(t1);
                            if (t2 > 0) {
                                this.batchsize = t2;
                            }
                        }
                    }
                    this.isBatch = true; // even if the page info was wrong, the requst is for paging.
                }
            }
            // pagesize alone enables paging. pageno comes from page, or is 1 when page is absent
            // or not accepted, and a size that is not positive falls back to 10: pagesize 0 with
            // no page gives rows 1 to 10.
            if(pagesize!=null) {
                String t = (page!=null?page.M(rx):"1");
                if(DwF.wU(t)) {
                    pageno = DwF.Z(t);
                } else {
                    pageno=1;
                }
                String t1 = pagesize.M(rx);
                int t2 = DwF.Z(t1);
                if (t2 > 0) {
                    this.batchsize = t2;
                } else {
                    this.batchsize=10;
                }
                this.isBatch = true;
            }
            if (asset_feed_format != null) {
                _asset_feed_formatter = rx.H(asset_feed_format.M(rx));
            }
            // Pushes this keyword as parent; each push from here on sets its flag for d's finally.
            rx.Cn(this);
            pushedparent=true;
            _asset_feed_formatter_writer=rx.W();

            _out_key=rx.CG(ckq);
            item_out=rx.d(_out_key);
            // ignoreprefix is split on commas and passed to item_out.K when the split yields at
            // least one entry.
            if(ignoreprefix!=null) {
                ScriptList e=DwF.jh(ignoreprefix, ",");
                if(e.PN()>0)
                    item_out.K(e);
            }
            item_out.Fa();
            item_out.Fw(_attrs);
            _meta_key=rx.CG(cki);
            item_meta=rx.d(_meta_key);
            // Builds one input item from the names DwF.jh splits out. Names are walked from last
            // to first, so where several items share an attribute, the first-named item writes it
            // last. A missing item throws.
            if(@in!=null) {
                ScriptList e=DwF.jh(@in.M(rx), null);
                item_in_reference = new ScriptItem(FN()+" input_reference");
                for(int i=e.PN()-1; i>=0; i--) {
                    ScriptItem idit=rx.J((String)e.T(i));
                    if(idit==null)
                        throw new KeywordException(FN(), "Item " + @in.M(rx) + " used as an input item does not exist.", node);
                    ScriptList j=idit.th("*", true);
                    int t0;
                    for(t0 = 0; t0 < j.PN(); t0++) {
                        String key = (String)j.T(t0);
                        ScriptList idi=idit.tq(key, true);
                        item_in_reference.ts(key, idi);
                    }
                }
            }
            // Saves the item already under the evaluated out name, applies it to item_out with Fw,
            // and registers item_out under that name; meta follows the same steps below.
            if(@out!=null) {
                String t2=DwF.wC(@out.M(rx));
                prev_out = rx.d(t2);
                item_out.Fw(prev_out);
                rx.A().G(t2, item_out);
            }
            if(meta!=null) {
                String t2=DwF.wC(meta.M(rx));
                prev_meta = rx.d(t2);
                item_meta.Fw(prev_meta);
                rx.A().G(t2, item_meta);
            }
            // feedUrl is Feed, a slash and the operation name, plus the DwF.J form of rx.M()
            // appended with ? or & depending on whether a ? is already present. The result goes
            // through DwF.wQ behind a fixed memory-cache prefix: feed, op getRows and a DwF.J
            // result of x=1 give feed/getRows?x=1 before DwF.wQ.
            if(Feed!=null||this.isBatch) {
                _feedIdColl=new ScriptList();
                feedUrl=Feed+'/'+ckp.M(rx);
                string t=DwF.J(rx.M());
                if(!t.Equals(""))
                {
                    int i;
                    i=feedUrl.IndexOf('?');
                    feedUrl+=((i==-1?"?":"&")+t);
                }
                feedUrl="rsbcache://local/mem/"+DwF.wQ(feedUrl);
            }
            // Each push sets its flag right after it, so d's finally mirrors these pushes one for
            // one.
            if(item_in_reference!=null) {
                rx.Cy(item_in_reference);
                inputready=true;
            }
            if(item_out!=null) {
                rx.CK(item_out);
                outputready=true;
            }
            if(item_meta!=null) {
                rx.Cr(item_meta);
                metaready=true;
            }
            item_out.Fw(rx.M());
        }
        /// <summary>
        /// Replays saved rows instead of running the operation. A SavedFeedReader for this element
        /// and operation is pointed at the source the return or diff attribute names, then loaded
        /// with B. Entries from index 1 up are each loaded into item_out, passed to rx.Ca and then
        /// cleared; index 0 is not replayed.
        /// </summary>
        protected internal void pushReturn(ScriptContext rx) {
            SavedFeedReader lg = new SavedFeedReader(DwF.v(tagElem), ckp.M(rx));
            lg.l = SavedFeedReader.A;
            lg.cpw = SavedFeedReader.h;
            lg.F = DwF.jB(rx, returnAttr.M(rx));
            lg.U = true;
            lg.B(rx);
            for(int i = 1; i < lg.p(); i++) {
                item_out.wj(lg.p(i), false);
                rx.Ca(item_out);
                item_out.Ft("*");
            }
        }
        /// <summary>
        /// Attaches a child section. Catch sections are appended to _handlers; else, first and last
        /// replace any earlier one of the same kind. A second finally throws before node.O is
        /// reached. Each recognized section is passed to node.O, and other children are not touched
        /// here.
        /// </summary>
        public void NI(ScriptElement f) {
            if(f.con is CatchSection) {
                node.O(f);
                _handlers.B(f.con);
            }
            else if(f.con is ElseSection) {
                node.O(f);
                _script_else=(ElseSection)f.con;
            } else if(f.con is FirstSection) {
                node.O(f);
                _script_first=(FirstSection)f.con;
            }
            else if(f.con is LastSection) {
                node.O(f);
                _script_last=(LastSection)f.con;
            } else if(f.con is FinallySection) {
                if(_script_finally==null)
                    _script_finally=(FinallySection)f.con;
                else
                    throw new KeywordException(KeywordDescriptor.B(FN(), "script"), 
                        KeywordDescriptor.B(FN(), "finally") + 
                                        " can not be repeated within a "+ 
                                        KeywordDescriptor.B(FN(), "script") + " section.", 
                        node);
                node.O(f);
            }
        }
        /// <summary>
        /// Publishes the run's stored rows. The _feeds item gets feedUrl under an attribute named
        /// by the V part of the Feed reference, and the collection is stored under feedUrl with
        /// rx.crm.G. Without Feed, as in a paging-only run, nothing is published.
        /// </summary>
        protected internal void pushFeed(ScriptContext rx) {
            AttributeReference t;
            ScriptItem t1;
            if(Feed!=null) {
                t = DwF.wR(Feed);
                t1=rx.d("_feeds");
                t1.tD(t.V, feedUrl);
                rx.crm.G(feedUrl, _feedIdColl);
            }
        }
        /// <summary>
        /// Returns the element name that Tags.A resolved in the constructor; it labels every error
        /// and stored item.
        /// </summary>
        public string FN() {
            string s=Name;
            return s;
        }
        /// <summary>
        /// Chooses the output form by writer type; any other writer gets only the element name
        /// through X.
        /// </summary>
        public void Nx(CodeWriter e) {
            if(e is CompiledScriptWriter) {
                emitExec((CompiledScriptWriter)e);
            } else if(e is ContextCallWriter)
                emitCall((ContextCallWriter)e);
            else if(e is LowerCaseCallWriter) {
                emitLowerCall((LowerCaseCallWriter)e);
            } else
                e.X(FN());
        }
        /// <summary>
        /// Writes a call to an Exec method whose argument order is fixed: the parsed settings, two
        /// working-directory and file call texts, the proxy settings, the query flag and the
        /// protocols. The override block that follows lists execFirst, execChildren, execLast,
        /// execElse and processException in that order. A missing method gets a null placeholder so
        /// positions stay aligned, and with none present five placeholders are written at once.
        /// </summary>
        private void emitExec(CompiledScriptWriter e) {
            if(node!=null)
                e.f(node).E();
            e.J("MIRORELCallKeyWord.Exec(");
            e.d("MIRORELCallKeyWord", new object[] {
                FN(), ckp, @in, @out, meta, returnAttr, asset_feed_format, Feed,
                page, ignoreprefix, user, authtoken, _authmethod, password, sep, http_headers,
                _authType, pagesize,
                "getWorkingDirectory()", "getFileBeingParsed()",
                proxyhost, proxyport, proxyuser, proxypassword, proxyauthtype, proxySSLType,
                _forQuery, sslEnabledProtocols });
            ScriptList children = node.R();
            if(_script_first!=null || children.PN()>0 || _script_last!=null || _script_else!=null || _handlers.PN()>0) {
                e.E(1).J("/*@*/) {/*@*/").E().i();
                if(this._script_first!=null) {
                    e.J("/*@*/protected void execFirst/*@*//*#, delegate#*/(MIRORELIntContext ").J(e.f()).J(") throws MIRORELException {").E().i();
                    this._script_first.Nx(e);
                    e.B().J("}").E();
                    e.p();
                } else
                    e.J("/*#, null#*/");
                if (children.PN() > 0) {
                    e.J("/*@*/protected void execChildren/*@*//*#, delegate#*/(MIRORELIntContext ").J(e.f()).J(") throws MIRORELException {").E().i();
                    ListIterator dpv = children.Po();
                    ScriptElement f;
                    while (dpv.PF()) {
                        f = (ScriptElement)dpv.PN();
                        IScriptKeyword obj = (IScriptKeyword)f.con;
                        if(obj!=null)
                            obj.Nx(e);
                    }
                    e.B().J("}").E();
                    e.p();
                } else
                    e.J("/*#, null#*/");
                if(this._script_last!=null) {
                    e.J("/*@*/protected void execLast/*@*//*#, delegate#*/(MIRORELIntContext ").J(e.f()).J(") throws MIRORELException {").E().i();
                    this._script_last.Nx(e);
                    e.B().J("}").E();
                    e.p();
                } else
                    e.J("/*#, null#*/");
                if(this._script_else!=null) {
                    e.J("/*@*/protected void execElse/*@*//*#, delegate#*/(MIRORELIntContext ").J(e.f()).J(") throws MIRORELException {").E().i();
                    this._script_else.Nx(e);
                    e.B().J("}").E();
                    e.p();
                } else
                    e.J("/*#, null#*/");
                // The handler method declares caughtEx as false, writes each catch section's code
                // in attach order between conditional markers, and returns caughtEx.
                if(_handlers.PN()>0) {
                    e.J("/*@*/protected boolean processException/*@*//*#, delegate#*/(MIRORELException " + e.C("exr") + ", MIRORELIntContext ").J(e.f()).J(") throws MIRORELException {").E().i();
                    e.J("boolean ").J(e.C("caughtEx")).J(" = false").T();
                    e.J("/*##if !OFFICE365#*/").E();
                    int cur;
                    CatchSection handler;
                    for (cur = 0; cur < _handlers.PN(); cur++) {
                        handler = (CatchSection)_handlers.T(cur);
                        handler.Nx(e);
                    }
                    e.J("/*##endif#*/").E();
                    e.J("return caughtEx").T();
                    e.B().J("}").E().E();
                    ((CodeWriter)e).y("caughtEx");
                    ((CodeWriter)e).y("exr");
                    e.p();
                } else
                    e.J("/*#, null#*/");
                e.B().J("/*@*/}/*@*//*#)#*/");
            } else {
                e.E(1).J("/*#, null, null, null, null, null#*/)");
            }
            e.J(", ").J(e.L()).J(")").T();
        }
        /// <summary>
        /// Writes a Call on the context: a constant op name as a quoted literal, or, when n()
        /// holds, Eval of the expression text. Only the flag part is lowercased, so op getRows in
        /// query mode gives Call("getRows", true).
        /// </summary>
        private void emitCall(ContextCallWriter e) {
            if (!ckp.n())
                e.J(e.L()).J(".Call(\"").J(ckp.M(null)).J(("\", " + _forQuery).ToLower()).J(")").T();
            else
                e.J(e.L()).J(".Call(").J(e.L()).J("Eval(").J(ckp.ToString()).J(("), " + _forQuery).ToLower()).J(")").T();
        }
        /// <summary>
        /// Same text as emitCall, with lowercase call and eval.
        /// </summary>
        private void emitLowerCall(LowerCaseCallWriter e) {
            if (!ckp.n())
                e.J(e.L()).J(".call(\"").J(ckp.M(null)).J(("\", " + _forQuery).ToLower()).J(")").T();
            else
                e.J(e.L()).J(".call(").J(e.L()).J("eval(").J(ckp.ToString()).J(("), " + _forQuery).ToLower()).J(")").T();
        }
    }
}
