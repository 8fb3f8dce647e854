namespace ft220W
{
    #region Using Directives
    using System;
    using System.IO;
    #endregion
    
    internal sealed class CallKeyword : TNN, TXU, TXw
    {
    
    	#region Public Static Parts
    	internal static TNm E = new TNm("call" , "mirorel:call" , "api:call" , "arc:call" );
    	#endregion


      #region Protected Instance Parts
    	private string keywordName;
    	protected internal string h;
    	protected internal string dyk;
    	protected internal Tsk o;
    	protected internal dQo dyl;
    	protected internal Tsg M;
    	private bool passThrough;
    	public string L;
    	protected internal bool J;
    	protected internal Tsk y;
    	protected internal TNN dym;
    	protected internal Tsk X;
    	protected internal Tsk g;
    	protected internal bool dyn;
    	protected internal bool dyo;
    	protected internal string T;
    	protected internal Tsm s;
    	protected internal ENd dyp;
    	protected internal Tsk v;
    	protected internal bool dyq;
    	protected internal TNC dyr;
    	protected internal Tsk dys;
    	protected internal int a;
    	protected internal TNa dyt;
    	protected internal TNC w;
    	protected internal Tsk e;
    	protected internal Tsk I;
    	protected internal TXs Y;
    	protected internal TNC dyw;
    	protected internal TNC dyx;
    	protected internal TNC dyy;
    	protected internal Tsk S;
    	public TXv dyz;
    	public Tsk t;
    	protected internal Tsk N;
    	protected internal bool dzd;
    	protected internal Tsk f;
    	protected internal bool p;
    	protected internal bool u;
    	protected internal bool dze;
    	protected internal bool dzf;
    	protected internal IProviderStream dzg;
    	protected internal dQo dzh;
    	protected internal string dzi;
    	protected internal Tsk j;
    	protected internal Tsk q;
    	private string previousAuthToken;
    	private string ignorePrefix;
    	private Tsk separator;
    	private string operationPath;
    	private string workingPath;
    	private Tsk proxyHost;
    	private Tsk proxyPort;
    	private Tsk proxyUser;
    	private Tsk proxyPassword;
    	private Tsk proxyAuthType;
    	private Tsk proxySslType;
    	private Tsk sslEnabledProtocols;
    	private TXh firstHandler;
    	private TXh lastHandler;
    	private TXh elseHandler;
    	private TXh childrenHandler;
    	private TXB exceptionHandler;
    	protected internal int dyu = 1;
    	protected internal TNC dyv = new TNC("mirorel:call magicattrs", false, false);
    	 public string c = "_meta";
    	 public string dza = "_out";
    	protected internal int dzb = 1;
    	protected internal int dzc = -1;
    	private TYw callSettings = new TYw();
      #endregion
      
        /// <summary>
        /// Binds the keyword to its parsed node and checks every attribute up front. Unknown or
        /// malformed attributes throw here, at parse time, so a bad script fails before it ever
        /// runs.
        /// </summary>
        public CallKeyword(TXs node)
        {
            dyn = false;
            Y = node;
            keywordName = CallKeyword.E.A(node);
            dyu = Y.ebo;
            operationPath = Y.T.ebg;
            workingPath = Y.T.ebf;
            int index = 0;
            dyl = new dQo();
            // We can setup defaults wherever available.
            e = new Tsk("_meta", Y);
            dQw attrs = node.ebl.A();
            while (attrs.VI())
            {
                TXl attr = (TXl)attrs.eZ();
                string attrName = attr.Q();
                string attrValue = attr.F();
                // Attributes with an empty value are skipped completely, so an empty value is
                // treated the same as leaving the attribute out.
                if (!Tls.Q(attrValue))
                {
                    // This is a prefix test on the lowered name, so "op", "operation" and any
                    // other name starting with "op" all set the operation expression.
                    if (Tls.H(attrName).StartsWith("op"))
                    {
                        t = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "in") || dEU.R(attrName, "input"))
                    {
                        dys = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "out") || dEU.R(attrName, "output"))
                    {
                        S = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "meta"))
                    {
                        e = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "return") || dEU.R(attrName, "diff"))
                    {
                        y = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "format"))
                    {
                        v = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "cache") || dEU.R(attrName, "save"))
                    {
                        // The cache or save target must parse as a plain attribute name. A null
                        // result, or either rejecting flag on it, throws. Only the name part is
                        // kept.
                        Tlg target = Tls.TA(attrValue);
                        if (target == null || target.w || target.g)
                        {
                            throw new TXk(eg(), "Invalid attribute name in feed parameter of " + eg() + " Name used :" + attrValue, Y);
                        }
                        this.T = target.n;
                    }
                    else if (dEU.R(attrName, "page"))
                    {
                        X = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "ignoreprefix"))
                    {
                        ignorePrefix = attrValue;
                    }
                    else if (dEU.R(attrName, "user"))
                    {
                        j = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "authtoken"))
                    {
                        q = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "httpMethod"))
                    {
                        I = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "password"))
                    {
                        f = new Tsk(attrValue, Y);
                    }
                    else if (attrName.StartsWith("sep"))
                    {
                        separator = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "http_headers"))
                    {
                        N = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "authtype"))
                    {
                        this.o = new Tsk(attrValue, Y);
                        // The scheme is checked at parse time only when the value is a literal. An
                        // expression value is checked again once it is evaluated, when the call
                        // starts.
                        if (!this.o.O() && !dEU.R(attrValue, "basic") && !dEU.R(attrValue, "digest"))
                        {
                            throw new TXk("http:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", Y);
                        }
                    }
                    else if (dEU.R(attrName, "pagesize"))
                    {
                        g = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "item"))
                    {
                        // The "item" attribute sets input and output to the same value. If "in" or
                        // "out" came earlier it throws. It does not guard against "in" or "out"
                        // coming after it, which then quietly replaces that half.
                        if (dys != null || S != null)
                        {
                            throw new TXk(eg(), "Either parameters in & out or parameter item can be specified, not both.", Y);
                        }
                        dys = new Tsk(attrValue, Y);
                        S = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "proxyHost"))
                    {
                        proxyHost = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "proxyPort"))
                    {
                        proxyPort = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "proxyuser"))
                    {
                        proxyUser = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "proxyPassword"))
                    {
                        proxyPassword = new Tsk(attrValue, Y);
                    }
                    else if (dEU.R(attrName, "proxyAuthType"))
                    {
                        proxyAuthType = new Tsk(attrValue, Y);
                        if (!proxyAuthType.O() && !dEU.R(attrValue, "basic") && !dEU.R(attrValue, "digest"))
                        {
                            throw new TXk("proxy:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", Y);
                        }
                    }
                    else if (dEU.R(attrName, "proxySSLType"))
                    {
                        proxySslType = new Tsk(attrValue, Y);
                        attrValue = Tls.H(attrValue);
                        // The SSL types are matched by prefix on the lowered text, so "automatic"
                        // is accepted through "auto".
                        if (!proxySslType.O() && !attrValue.StartsWith("auto") && !attrValue.StartsWith("always") && !attrValue.StartsWith("never") && !attrValue.StartsWith("tunnel"))
                        {
                            throw new TXk("proxy:ssl", "Only 'automatic', 'always', 'never' and 'tunnel' proxy types are supported in this version.", Y);
                        }
                    }
                    else if (dEU.R(attrName, "sslEnabledProtocols"))
                    {
                        sslEnabledProtocols = new Tsk(attrValue, Y);
                    }
                    else
                    {
                        throw new TXk(eg(), "Unknown keyword parameter " + attrName + ".", Y);
                    }
                }
                index++;
            }
            // The operation is required unless the public operation field was already set.
            if (dyz == null && t == null)
            {
                throw new TXk(eg(), "The parameter op must be specified.", Y);
            }
            // When an HTTP method is given, an input item must be given as well.
            if (I != null && dys == null)
            {
                throw new TXk("http:method", "Input item (parameter in) must be specified when HttpMethod parameter is used. ", Y);
            }
            // HTTP credentials are all-or-nothing: user, password and auth type must all be
            // present, or none of them.
            if (j != null || f != null || this.o != null)
            {
                if (j == null || f == null || this.o == null)
                {
                    throw new TXk("http:auth", "All the parameters 'user', 'password' and 'auth' are required for http authentication.", Y);
                }
            }
            // Proxy credentials follow the same all-or-nothing rule as the HTTP credentials above.
            if (proxyUser != null || proxyPassword != null || proxyAuthType != null)
            {
                if (proxyUser == null || proxyPassword == null || proxyAuthType == null)
                {
                    throw new TXk("proxy:auth", "All the parameters 'proxyuser', 'password' and 'proxyauth' are required for proxy authentication.", Y);
                }
            }
        }
        
        /// <summary>
        /// Records the current output into the saved feed, used for cache or save and for paging.
        /// The first record is the metadata row at index 0. Later records are data rows. A data row
        /// that fails to copy is silently left out.
        /// </summary>
        protected internal void W(TNv context)
        {
            if (this.T != null || (dzd && !dyq))
            {
                if (!this.J)
                {
                    if (dzh.B() == 0)
                    {
                        TNC meta = new TNC(eg() + " saved feed - meta");
                        meta.YI(context.G(), false);
                        dzh.G(0, meta);
                    }
                    try
                    {
                        TNC item = new TNC(eg() + " saved_feed");
                        item.YI(context.v(), false);
                        dzh.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        public void Q(bool value)
        {
            passThrough = value;
        }
        
        /// <summary>
        /// Writes the formatter's header once, before any items. The operation name is placed on
        /// the metadata only for the length of this write and is always removed in the finally
        /// block.
        /// </summary>
        protected internal void H(TNv context)
        {
            if (dyp != null && dzg != null)
            {
                TNC meta = context.G();
                meta.Yc("operation", dyv.L("_op", true));
                try
                {
                    string output = dyp.Tw(new TNX(context.G()), null);
                    if (!Tls.Q(output))
                    {
                        dzg.oa(Tso.E(output));
                    }
                }
                catch (System.IO.IOException ex)
                {
                    throw new ENT(eg(), "Could not write the formatted output as MIRORELTemplate response. The write failed becasue of the following error. " + TXp.P(ex));
                }
                finally
                {
                    meta.Yc("operation", (dQo)null);
                }
            }
        }
        /// <summary>
        /// Receives each output item from the operation. The counter goes up before the paging
        /// filter runs, so skipped items still count toward the page position.
        /// </summary>
        public void XI(TNv context, TNC item)
        {
            a++;
            dyn = true;
            if (dzd)
            {
                // This keeps 1-based item numbers in the range ((page-1)*size, page*size]. For
                // example, page 2 with size 10 keeps items 11 to 20.
                if (a <= (dzb - 1) * dzc || a > dzb * dzc)
                {
                    return;
                }
            }
            if (item == null)
            {
                return;
            }
            // When the feed is stored under the public name field, items are only saved, and the
            // children are not run for them.
            if (L != null && !this.J)
            {
                W(context);
                return;
            }
            B(context, item);
        }
        
        /// <summary>
        /// Runs the body for one output item. In order: push the item as input and output, run the
        /// "first" handler once per call, run the children, format the item, then save it.
        /// </summary>
        protected internal void B(TNv context, TNC item)
        {
            if (Tlz.B(10))
            {
                dyv.YY("_index", a.ToString());
            }
            try
            {
                context.GT(item);
                context.GS(item);
                if (!dyo)
                {
                    B(context);
                }
                dyo = true;
                this.k(context);
                if (dyp != null && dzg != null)
                {
                    F(item);
                }
                W(context);
            }
            catch (TXT)
            {
            }
            catch (ENT ex)
            {
                // HandleException puts a replacement exception into this one-element array. If it
                // stays null, the original exception is rethrown.
                ENT[] rethrow = new ENT[1];
                if (!HandleException(ex, context, rethrow))
                {
                    if (rethrow[0] == null)
                    {
                        throw;
                    }
                    throw rethrow[0];
                }
            }
            finally
            {
                // The finally child runs even when the body fails. After it, the item is cleared
                // and the input and output pushed above are popped, even if the finally child
                // throws.
                try
                {
                    if (M != null)
                    {
                        M.oY(context);
                    }
                }
                finally
                {
                    if (context.edl == null || !context.edl.n || Tlz.B(40))
                    {
                        item.op("*");
                    }
                    context.QQ();
                    context.QR();
                }
            }
        }
        
        protected internal void F(TNC item)
        {
            if (dyp != null && dzg != null)
            {
                try
                {
                    string output = dyp.aZ(new TNX(TNC.F(item, false)));
                    if (!Tls.Q(output))
                    {
                        dzg.oa(Tso.E(output));
                    }
                }
                catch (System.IO.IOException ex)
                {
                    throw new ENT(eg(), "Could not write the formatted output as MIRORELTemplate response. The write failed becasue of the following error. " + TXp.P(ex));
                }
            }
        }
        
        /// <summary>
        /// Returns true when the error was handled. A delegate handler takes priority over the
        /// child catch handlers. Child handlers run in order until one reports the error as caught.
        /// An exception thrown by any handler goes back through rethrow, and the method returns
        /// false.
        /// </summary>
        private bool HandleException(ENT error, TNv context, ENT[] rethrow)
        {
            if (exceptionHandler != null)
            {
                try
                {
                    return exceptionHandler(error, context);
                }
                catch (ENT ex)
                {
                    rethrow[0] = ex;
                }
                return false;
            }
            bool caught = false;
            try
            {
                for (int index = 0; index < dyl.B(); index++)
                {
                    TYz handler = (TYz)dyl.A(index);
                    handler.R(error);
                    handler.oY(context);
                    caught = handler.m();
                    if (caught)
                    {
                        break;
                    }
                }
            }
            catch (ENT ex)
            {
                rethrow[0] = ex;
                return false;
            }
            return caught;
        }
        
        protected internal void O()
        {
            if (dyp != null && dzg != null)
            {
                try
                {
                    string output = dyp.dp();
                    if (!Tls.Q(output))
                    {
                        dzg.oa(Tso.E(output));
                    }
                }
                catch (System.IO.IOException)
                {
                    throw new ENT(eg(), "Unable to write feed formatter output to template stream.");
                }
            }
        }
        
        /// <summary>
        /// Prepares one run of the call. It resets the per-run flags, loads the operation, builds
        /// the call settings, sets up paging, and pushes the input, output and metadata items. Each
        /// push sets a flag so that the outer finally in i pops only what was actually pushed.
        /// </summary>
        protected internal void O(TNv context)
        {
            dyo = false;
            J = false;
            dyn = false;
            a = 0;
            dzf = false;
            u = false;
            dze = false;
            p = false;
            string opName = t.G(context);
            try
            {
                dyv.Yc("_op", opName);
                dyz = Tls.E(context, operationPath, opName);
            }
            catch (ENT ex)
            {
                throw new TXk(eg(), "Unable to load the operation " + opName + "." + ex.F(), Y);
            }
            // Using the public name field with no explicit cache target means the feed is cached
            // under "feed".
            if (L != null && this.T == null)
            {
                this.T = "feed";
            }
            callSettings.g = t.G(context);
            // The auth token currently on the context is saved here so the outer finally can
            // restore it after this call replaces it.
            previousAuthToken = context.edl.dxr;
            if (j != null)
            {
                callSettings.p = j.G(context);
            }
            if (f != null)
            {
                callSettings.v = f.G(context);
            }
            if (q != null)
            {
                callSettings.y = q.G(context);
                context.edl.dxr = callSettings.y;
            }
            if (I != null)
            {
                callSettings.S = I.G(context);
            }
            if (this.o != null)
            {
                string authType = this.o.G(context);
                if (dEU.R(authType, "basic"))
                {
                    callSettings.i = 0;
                }
                else if (dEU.R(authType, "digest"))
                {
                    callSettings.i = 1;
                }
                else
                {
                    throw new TXk("http:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", Y);
                }
            }
            if (N != null)
            {
                callSettings.M = N.G(context);
            }
            if (proxyHost != null)
            {
                callSettings.e = proxyHost.G(context);
            }
            if (proxyPort != null)
            {
                callSettings.h = Tls.z(proxyPort.G(context));
            }
            if (proxyUser != null)
            {
                callSettings.o = proxyUser.G(context);
            }
            if (proxyPassword != null)
            {
                callSettings.t = proxyPassword.G(context);
            }
            if (proxyAuthType != null)
            {
                string authType = proxyAuthType.G(context);
                if (dEU.R(authType, "basic"))
                {
                    callSettings.r = 0;
                }
                else if (dEU.R(authType, "digest"))
                {
                    callSettings.r = 1;
                }
                else
                {
                    throw new TXk("proxy:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", Y);
                }
            }
            if (proxySslType != null)
            {
                string sslType = Tls.H(proxySslType.G(context));
                if (sslType.StartsWith("auto"))
                {
                    callSettings.L = 0;
                }
                else if (sslType.StartsWith("always"))
                {
                    callSettings.L = 1;
                }
                else if (sslType.StartsWith("never"))
                {
                    callSettings.L = 2;
                }
                else if (sslType.StartsWith("tunnel"))
                {
                    callSettings.L = 3;
                }
                else
                {
                    throw new TXk("proxy:ssl", "Only 'automatic', 'always', 'never' and 'tunnel' proxy types are supported in this version.", Y);
                }
            }
            if (context.edl != null)
            {
                // The SSL protocols inherited from the context are used unless the keyword names
                // its own.
                callSettings.J = context.edl.Y;
            }
            if (sslEnabledProtocols != null)
            {
                callSettings.J = Tls.QT(sslEnabledProtocols.G(context));
            }
            context.u(callSettings);
            // A numeric page switches paging on with a default size of 10. A page of 0 or less
            // keeps the earlier size, which starts at -1, and the range check in XI then drops
            // every item.
            if (X != null)
            {
                string page = X.G(context);
                if (Tls.Ty(page))
                {
                    dzb = Tls.z(page);
                    if (dzb > 0)
                    {
                        dzc = 10;
                        if (g != null)
                        {
                            int pageSize = Tls.z(g.G(context));
                            if (pageSize > 0)
                            {
                                dzc = pageSize;
                            }
                        }
                    }
                    dzd = true;
                }
            }
            // A page size on its own also turns paging on, starting from page 1. A non-numeric
            // page falls back to page 1, and a size of 0 or less falls back to 10. This block runs
            // after the one above and overrides it.
            if (g != null)
            {
                string page = X != null ? X.G(context) : "1";
                if (Tls.Ty(page))
                {
                    dzb = Tls.z(page);
                }
                else
                {
                    dzb = 1;
                }
                int pageSize = Tls.z(g.G(context));
                if (pageSize > 0)
                {
                    dzc = pageSize;
                }
                else
                {
                    dzc = 10;
                }
                dzd = true;
            }
            if (v != null)
            {
                dyp = context.i(v.G(context));
            }
            context.Gk(this);
            p = true;
            dzg = context.i();
            dyk = context.GM(dza);
            dyy = context.x(dyk);
            // The comma-separated prefixes are applied to the output item. An empty list leaves it
            // as it is.
            if (ignorePrefix != null)
            {
                dQo prefixes = Tls.lf(ignorePrefix, ",");
                if (prefixes.B() > 0)
                {
                    dyy.oZ(prefixes);
                }
            }
            dyy.A();
            dyy.oe(dyv);
            h = context.GM(c);
            w = context.x(h);
            if (dys != null)
            {
                dQo inputNames = Tls.lf(dys.G(context), null);
                dyr = new TNC(eg() + " input_reference");
                // Input items are merged from last to first, so attributes taken from earlier
                // items are added last.
                for (int index = inputNames.B() - 1; index >= 0; index--)
                {
                    TNC input = context.Gu((string)inputNames.A(index));
                    if (input == null)
                    {
                        throw new TXk(eg(), "Item " + dys.G(context) + " used as an input item does not exist.", Y);
                    }
                    dQo names = input.Yr("*", true);
                    for (int nameIndex = 0; nameIndex < names.B(); nameIndex++)
                    {
                        string name = (string)names.A(nameIndex);
                        dQo values = input.Yb(name, true);
                        dyr.Yc(name, values);
                    }
                }
            }
            if (S != null)
            {
                // The item previously stored under the output name is saved in the output field so
                // the outer finally can put it back.
                string outName = Tls.TD(S.G(context));
                dyx = context.x(outName);
                dyy.oe(dyx);
                context.t().i(outName, dyy);
            }
            if (e != null)
            {
                string metaName = Tls.TD(e.G(context));
                dyw = context.x(metaName);
                w.oe(dyw);
                context.t().i(metaName, w);
            }
            if (this.T != null || dzd)
            {
                dzh = new dQo();
                dzi = this.T + "/" + t.G(context);
                string query = Tls.y(context.C());
                if (!query.Equals(""))
                {
                    int queryStart = dzi.IndexOf('?');
                    dzi = dzi + (queryStart == -1 ? "?" : "&") + query;
                }
                dzi = "rsbcache://local/mem/" + Tls.TF(dzi);
            }
            if (dyr != null)
            {
                context.GT(dyr);
                u = true;
            }
            if (dyy != null)
            {
                context.GS(dyy);
                dzf = true;
            }
            if (w != null)
            {
                context.Gh(w);
                dze = true;
            }
            // Context values are added to the output item last, after the magic attributes.
            dyy.oe(context.C());
        }
        
        protected internal void R(TNv context)
        {
        }
        
        /// <summary>
        /// Diff/return mode: reads rows from a file under the working directory instead of running
        /// the operation. Row 0 is skipped, and each remaining row is pushed through the output
        /// item in turn.
        /// </summary>
        protected internal void A(TNv context)
        {
            TsX reader = new TsX(Tls.D(workingPath), t.G(context));
            reader.r = TsX.h;
            reader.J = TsX.c;
            reader.M = Tls.lK(context, y.G(context));
            reader.p = true;
            reader.x(context);
            for (int index = 1; index < reader.v(); index++)
            {
                dyy.YI(reader.t(index), false);
                context.GR(dyy);
                dyy.op("*");
            }
        }
        
        public void oY(TNv context)
        {
            context.GN(dyu);
            context.D(this);
            try
            {
                i(this, context);
            }
            catch (ENT ex)
            {
                context.y(this, ex);
                throw;
            }
            finally
            {
                context.C(this);
            }
        }
        
        /// <summary>
        /// Runs the full call lifecycle. The outermost finally always undoes the context pushes,
        /// removes the temporary names, restores the auth token, call settings and the saved output
        /// and metadata items, whatever failed along the way.
        /// </summary>
        public static void i(CallKeyword call, TNv context)
        {
            bool handled = false;
            try
            {
                call.O(context);
                call.H(context);
                try
                {
                    if (call.y != null)
                    {
                        call.A(context);
                    }
                    else
                    {
                        if (call.dzd)
                        {
                            call.R(context);
                        }
                        if (!call.dyq)
                        {
                            call.dyz.XK(context, false);
                        }
                    }
                }
                catch (TYp)
                {
                 }
                catch (ENT ex)
                {
                    
                    ENT[] rethrow = new ENT[1];
                    // The flag is true when the error was not handled. That stops the last/else
                    // handlers and cache saving from running in the nested finally blocks.
                    handled = !call.HandleException(ex, context, rethrow);
                    if (handled)
                    {
                        if (rethrow[0] == null)
                        {
                            throw;
                        }
                        throw rethrow[0];
                    }
                }
                catch (Exception ex)
                {
                    string opName = call.dyv.L("_op", true);
                    if (opName == null)
                    {
                        opName = "";
                    }
                    else
                    {
                        opName += " ";
                    }
                    throw new TXk(call.eg(), "Operation " + opName + "failed with the error: " + TXp.P(ex), call.Y);
                }
                finally
                {
                    call.O();
                    try
                    {
                        if (!handled)
                        {
                            // "Last" runs if at least one item was produced; "else" runs if none
                            // were. Both checks read the same flag, so only one of them runs.
                            if (call.dyn)
                            {
                                call.m(context);
                            }
                            if (!call.dyn)
                            {
                                call.P(context);
                            }
                        }
                    }
                    catch (ENT ex)
                    {
                        ENT[] rethrow = new ENT[1];
                        handled = !call.HandleException(ex, context, rethrow);
                        if (handled)
                        {
                            if (rethrow[0] == null)
                            {
                                throw;
                            }
                            throw rethrow[0];
                        }
                    }
                    finally
                    {
                        if (!handled)
                        {
                            if (call.T != null || (call.dzd && !call.dyq))
                            {
                                call.n(context);
                            }
                        }
                        // When the public name field is set, the cache key goes into that magic
                        // attribute and one final item is pushed. It is only saved, and the
                        // children do not run for it.
                        if (call.L != null)
                        {
                            call.dyv.YY(call.L, call.dzi);
                            call.J = true;
                            call.XI(context, call.dyy);
                        }
                    }
                }
            }
            finally
            {
                if (call.p)
                {
                    context.Qd();
                }
                if (call.u)
                {
                    context.QQ();
                }
                if (call.dzf)
                {
                    context.QR();
                }
                if (call.dyk != null)
                {
                    context.t().Remove(call.dyk);
                }
                if (call.h != null)
                {
                    context.t().Remove(call.h);
                }
                if (call.dze)
                {
                    context.QJ();
                }
                context.edl.dxr = call.previousAuthToken;
                if (call.callSettings.g != null)
                {
                    context.G(call.callSettings);
                }
                if (call.S != null && call.dyx != null)
                {
                    string outName = Tls.TD(call.S.G(context));
                    context.t().i(outName, call.dyx);
                }
                if (call.e != null && call.dyw != null)
                {
                    string metaName = Tls.TD(call.e.G(context));
                    context.t().i(metaName, call.dyw);
                }
            }
        }
        
        protected internal void B(TNv context)
        {
            if (firstHandler != null)
            {
                firstHandler(context);
            }
            else if (s != null)
            {
                s.oY(context);
            }
        }
        
        protected internal void m(TNv context)
        {
            if (lastHandler != null)
            {
                lastHandler(context);
            }
            else if (dyt != null)
            {
                dyt.oY(context);
            }
        }
        protected internal void P(TNv context)
        {
            if (elseHandler != null)
            {
                elseHandler(context);
            }
            else if (dym != null)
            {
                dym.oY(context);
            }
        }
        
        protected internal void k(TNv context)
        {
            if (childrenHandler != null)
            {
                childrenHandler(context);
            }
            else if (Y != null)
            {
                dQo children = Y.O();
                for (int index = 0; index < children.B(); index++)
                {
                    TNN child = (TNN)((TXs)children.v(index)).q;
                    if (child != null)
                    {
                        child.oY(context);
                    }
                }
            }
            if (passThrough)
            {
                context.Gf(context.v());
            }
        }
        
        /// <summary>
        /// Files special child nodes under their roles: catch handlers, else, first, last and
        /// finally. Each is also passed to the node's n call. Any other child stays an ordinary
        /// body child. A second finally throws.
        /// </summary>
        public void oh(TXs child)
        {
            if (child.q is TYz)
            {
                this.Y.n(child);
                dyl.D(child.q);
            }
            else if (child.q is Tsv)
            {
                this.Y.n(child);
                dym = (TNN)child.q;
            }
            else if (child.q is Tsm)
            {
                this.Y.n(child);
                s = (Tsm)child.q;
            }
            else if (!(child.q is TNa))
            {
                if (child.q is Tsg)
                {
                    if (M == null)
                    {
                        M = (Tsg)child.q;
                    }
                    else
                    {
                        throw new TXk(TNm.O(eg(), "script"), TNm.O(eg(), "finally") + " can not be repeated within a " + TNm.O(eg(), "script") + " section.", Y);
                    }
                    this.Y.n(child);
                }
            }
            else
            {
                this.Y.n(child);
                dyt = (TNa)child.q;
            }
        }
        
        /// <summary>
        /// Publishes the saved feed: maps the target name to the cache key in "_feeds", then stores
        /// the rows under that key.
        /// </summary>
        protected internal void n(TNv context)
        {
            if (this.T != null)
            {
                Tlg target = Tls.TA(this.T);
                context.x("_feeds").YX(target.dxh, dzi);
                context.g.i(dzi, dzh);
            }
        }
        
        public string eg()
        {
            return keywordName;
        }
        
        /// <summary>
        /// Code generation depends on the writer type. Writers that are not supported report the
        /// keyword name instead.
        /// </summary>
        public void og(TlC writer)
        {
            if (writer is Tlp)
            {
                EmitScript((Tlp) writer);
            }
            else if (writer is Tll)
            {
                EmitCall((Tll) writer);
            }
            else if (writer is TlY)
            {
                EmitLowerCall((TlY) writer);
            }
            else
            {
                writer.E(eg());
            }
        }
        private void EmitScript(Tlp writer)
        {
            if (Y != null)
            {
                writer.y(Y).i();
            }
            writer.O("MIRORELCallKeyWord.Exec(");
            writer.A("MIRORELCallKeyWord", eg(), t, dys, S, e, y, v, this.T, X, ignorePrefix, j, q, I, f, separator, N, this.o, g, "getWorkingDirectory()", "getFileBeingParsed()", proxyHost, proxyPort, proxyUser, proxyPassword, proxyAuthType, proxySslType, passThrough, sslEnabledProtocols);
            dQo children = Y.O();
            // If the call has no handlers, no children and no catch blocks, five null delegate
            // arguments are emitted in place of an anonymous subclass.
            if (s != null || children.B() > 0 || dyt != null || dym != null || dyl.B() > 0)
            {
                writer.H(1).O("/*@*/) {/*@*/").i().s();
                if (s != null)
                {
                    writer.O("/*@*/protected void execFirst/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
                    s.og(writer);
                    writer.L().O("}").i();
                    writer.u();
                }
                else
                {
                    writer.O("/*#, null#*/");
                }
                if (children.B() > 0)
                {
                    writer.O("/*@*/protected void execChildren/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
                    dQw iterator = children.A();
                    while (iterator.VI())
                    {
                        TNN child = (TNN)((TXs)iterator.eZ()).q;
                        if (child != null)
                        {
                            child.og(writer);
                        }
                    }
                    writer.L().O("}").i();
                    writer.u();
                }
                else
                {
                    writer.O("/*#, null#*/");
                }
                if (dyt != null)
                {
                    writer.O("/*@*/protected void execLast/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
                    dyt.og(writer);
                    writer.L().O("}").i();
                    writer.u();
                }
                else
                {
                    writer.O("/*#, null#*/");
                }
                if (dym != null)
                {
                    writer.O("/*@*/protected void execElse/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
                    dym.og(writer);
                    writer.L().O("}").i();
                    writer.u();
                }
                else
                {
                    writer.O("/*#, null#*/");
                }
                if (dyl.B() > 0)
                {
                    writer.O("/*@*/protected boolean processException/*@*//*#, delegate#*/(MIRORELException " + writer.D("exr") + ", MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
                    writer.O("boolean ").O(writer.D("caughtEx")).O(" = false").v();
                    // Catch handler code is fenced out of one build target by a preprocessor
                    // marker.
                    writer.O("/*##if !OFFICE365#*/").i();
                    for (int index = 0; index < dyl.B(); index++)
                    {
                        ((TYz)dyl.A(index)).og(writer);
                    }
                    writer.O("/*##endif#*/").i();
                    writer.O("return caughtEx").v();
                    writer.L().O("}").i().i();
                    // The variables declared inside the generated method are released so that
                    // later blocks can use the same names again.
                    writer.B("caughtEx");
                    writer.B("exr");
                    writer.u();
                }
                else
                {
                    writer.O("/*#, null#*/");
                }
                writer.L().O("/*@*/}/*@*//*#)#*/");
            }
            else
            {
                writer.H(1).O("/*#, null, null, null, null, null#*/)");
            }
            writer.O(", ").O(writer.n()).O(")").v();
        }
        private void EmitCall(Tll writer)
        {
            // A literal operation name is written as a quoted string. An expression is written
            // through an eval call instead. The passThrough flag is lowercased so it comes out as
            // a true or false literal.
            if (!t.O())
            {
                writer.O(writer.n()).O(".Call(\"").O(t.G(null)).O(("\", " + passThrough.ToString()).ToLower()).O(")").v();
            }
            else
            {
                writer.O(writer.n()).O(".Call(").O(writer.n()).O("Eval(").O(t.ToString()).O(("), " + passThrough.ToString()).ToLower()).O(")").v();
            }
        }
        private void EmitLowerCall(TlY writer)
        {
            if (!t.O())
            {
                writer.O(writer.n()).O(".call(\"").O(t.G(null)).O(("\", " + passThrough.ToString()).ToLower()).O(")").v();
            }
            else
            {
                writer.O(writer.n()).O(".call(").O(writer.n()).O("eval(").O(t.ToString()).O(("), " + passThrough.ToString()).ToLower()).O(")").v();
            }
        }
    }
}
