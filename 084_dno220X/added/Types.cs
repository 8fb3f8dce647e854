using System;
using EvdeFen.Sql;

namespace dno220X
{

    /// <summary>A text builder.</summary>
    internal class qGG
    {
        private readonly System.Text.StringBuilder text;

        public qGG() { text = new System.Text.StringBuilder(); }
        public qGG(int capacity) { text = new System.Text.StringBuilder(capacity); }

        public qGG su(string value) { text.Append(value); return this; }
        public qGG su(object value) { text.Append(value); return this; }
        public void A(int length) { text.Length = length; }
        public int n() { return text.Length; }
        public void n(int start, int end) { text.Remove(start, end - start); }
        public int Q(string value) { return text.ToString().IndexOf(value, StringComparison.Ordinal); }
        public void HB(int index, string value) { text.Insert(index, value); }
        public override string ToString() { return text.ToString(); }
    }


    /// <summary>Receives the rows an operation reads.</summary>
    internal interface IRowReceiver
    {
        void fG(qKl row);
    }

    /// <summary>A stream-like reader/writer.</summary>
    internal interface uJ { }

    /// <summary>Base of the stream classes.</summary>
    internal abstract class Bfd { }

    /// <summary>Where a seek starts.</summary>
    internal enum BfC { Begin = 0, Current = 1, End = 2 }

    /// <summary>A table of texts (connection property rows).</summary>
    internal abstract class MT { }

    /// <summary>Writes and reads a number into bytes.</summary>
    internal abstract class Int64Codec
    {
        public abstract void cc(long value, byte[] buffer, int offset, int length);
        public abstract long ff(byte[] buffer, int offset, int length);
    }




    /// <summary>A named item of a result.</summary>
    internal interface Bqn
    {
        string GV();
        void GR(string name);
    }


    /// <summary>An OAuth request.</summary>
    internal class OAuthRequest
    {
        private readonly qGf parameters = new qGf();
        private qAx context;
        private string serverUrl;
        private string signatureMethod;

        /// <summary>A request for the given context or row handler.</summary>
        public static OAuthRequest wZ(object owner) { return new OAuthRequest { context = owner as qAx }; }

        /// <summary>Takes the settings of a context.</summary>
        public void qm(qAx settings) { context = settings; }

        /// <summary>The extra parameters of the request.</summary>
        public qGf GI() { return parameters; }

        public void C(string value) { }
        public void Z(string url) { serverUrl = url; }
        public void l(string value) { }
        public void yq(string method) { signatureMethod = method; }
        public void yw(string value) { }
        public void yy(string value) { }
        public void wG(string value) { }
        public void wq(string name) { }

        /// <summary>
        /// The OAuth 1.0 Authorization header of a request (HMAC-SHA256 or HMAC-SHA1) with the consumer key and
        /// secret ("client_id", "client_secret") and the token and its secret ("token", "token_secret") of the settings.
        /// </summary>
        public string Header(string method, string url)
        {
            var values = new System.Collections.Generic.SortedDictionary<string, string>(StringComparer.Ordinal);
            values["oauth_consumer_key"] = context.Do("client_id") ?? "";
            values["oauth_nonce"] = xG.M();
            values["oauth_signature_method"] = signatureMethod ?? "HMAC-SHA1";
            values["oauth_timestamp"] = EG.x().wf().ToString(System.Globalization.CultureInfo.InvariantCulture);
            values["oauth_token"] = context.Do("token") ?? "";
            values["oauth_version"] = "1.0";
            var uri = new Uri(url);
            var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
            foreach (string name in query.AllKeys) if (name != null) values[name] = query[name];
            var parameters = new System.Text.StringBuilder();
            foreach (var item in values)
            {
                if (parameters.Length > 0) parameters.Append('&');
                parameters.Append(Uri.EscapeDataString(item.Key)).Append('=').Append(Uri.EscapeDataString(item.Value));
            }
            string baseString = method.ToUpperInvariant() + "&" + Uri.EscapeDataString(uri.GetLeftPart(UriPartial.Path)) + "&" + Uri.EscapeDataString(parameters.ToString());
            byte[] key = xG.kJ(Uri.EscapeDataString(context.Do("client_secret") ?? "") + "&" + Uri.EscapeDataString(context.Do("token_secret") ?? ""));
            System.Security.Cryptography.HMAC hmac = values["oauth_signature_method"] == "HMAC-SHA256"
                ? (System.Security.Cryptography.HMAC)new System.Security.Cryptography.HMACSHA256(key) : new System.Security.Cryptography.HMACSHA1(key);
            string signature = xG.uQ(hmac.ComputeHash(xG.kJ(baseString)));
            var header = new System.Text.StringBuilder("OAuth ");
            foreach (var item in values)
            {
                if (!item.Key.StartsWith("oauth_", StringComparison.Ordinal)) continue;
                header.Append(item.Key).Append("=\"").Append(Uri.EscapeDataString(item.Value)).Append("\",");
            }
            header.Append("oauth_signature=\"").Append(Uri.EscapeDataString(signature)).Append('"');
            return header.ToString();
        }

        /// <summary>The token secret that sign-in returns: sign-in reaches the OAuth server, which this build does not do.</summary>
        public string GG() { throw Refuse(); }

        /// <summary>The token that sign-in returns.</summary>
        public string GN() { throw Refuse(); }

        /// <summary>The refresh token that sign-in returns.</summary>
        public string ou() { throw Refuse(); }

        private Ew Refuse()
        {
            return new Ew("OAuth", "OAuth sign-in against " + (serverUrl ?? "the OAuth server") + " is not available in this build; set the tokens in the connection properties.");
        }
    }


    /// <summary>The paging state of a search.</summary>
    internal class Bnr
    {
        /// <summary>The search id the next pages are read with.</summary>
        public string l;

        /// <summary>The number of pages.</summary>
        public int o;
    }

    /// <summary>Base of the OAuth flows.</summary>
    internal abstract class OAuthFlowBase : IProviderOperation
    {
        public virtual void Vc(qAx encoder, OAuthRequest request) { }
        public virtual void VY(qAx encoder, OAuthRequest request) { }

        public virtual string fI() { return ""; }

        /// <summary>Prepares the sign-in request through the flow's hook, then refuses: sign-in reaches the OAuth server.</summary>
        public virtual void ft(qAx context)
        {
            OAuthRequest request = OAuthRequest.wZ(context);
            request.qm(context);
            Vc(context, request);
            throw new Ew("OAuth", "OAuth sign-in is not available in this build; set the tokens in the connection properties.");
        }
    }

    /// <summary>Layout of the standard columns of a record.</summary>
    internal class BqA
    {
        public string[] J;
        public int[] Y;
        public EvdeFen.Sql.ColumnInfo[] X;
        public Bqi[] E;
        public string[] t;
        public int[] j;
        public EvdeFen.Sql.ColumnInfo[] p;
        public EvdeFen.Sql.ColumnInfo[] m;
        public fzv<string, EvdeFen.Sql.ColumnInfo> O = new fzv<string, EvdeFen.Sql.ColumnInfo>();
    }

    /// <summary>A path to a value of a record.</summary>
    internal class Bqi
    {
        /// <summary>The part of the path that repeats (or the whole path).</summary>
        public string M;

        /// <summary>The rest of the path after the repeating part.</summary>
        public string A = "";

        /// <summary>Whether a part of the path repeats.</summary>
        public bool F;

        /// <summary>Finds the first part of a comma-separated path that repeats in the record model.</summary>
        public void n(string internalName, TypeModel table)
        {
            M = internalName;
            A = "";
            F = false;
            if (string.IsNullOrEmpty(internalName)) return;
            string path = "";
            foreach (string part in qGJ.HB(internalName, ","))
            {
                if (path.Length > 0) path += ",";
                path += part;
                if (OperationBase.i(path, table))
                {
                    F = true;
                    M = path;
                    if (path.Length < internalName.Length) A = qGJ.Ha(internalName, path.Length);
                    break;
                }
            }
        }
    }

    /// <summary>A reference to a custom field.</summary>
    internal class Bqx
    {
        public string d;
        public string h;
        public string I;
        public string N;
        public string P;
        public string Q;
        public string V;

        /// <summary>The values of a multi-select reference.</summary>
        public qTd<Bqx> o = new qTd<Bqx>();
    }

    /// <summary>An XML document reader.</summary>

    /// <summary>An HTTP client.</summary>
    internal class fi
    {
        public fi(fp request) { }
    }

    /// <summary>The settings of an HTTP request (its callers build no request from them: the SOAP calls post through SoapClient).</summary>
    internal class fp
    {
        public void tH(string scheme) { }
        public void tP(bool follow) { }
        public void Yk(string agent) { }
        public void tV(string header) { }
    }


    /// <summary>Base of the connection property sets.</summary>
    internal abstract class fnq : IProviderOptionsExtension
    {
        internal IDataConnection Connection;
        private readonly System.Collections.Generic.Dictionary<string, DbOptionBuilder> sets = new System.Collections.Generic.Dictionary<string, DbOptionBuilder>();

        public virtual void Initialize() { }

        /// <summary>The name of the option set in force for the connection (null: none).</summary>
        protected internal virtual string HY() { return null; }

        /// <summary>Registers a named option set.</summary>
        protected void e(string name, DbOptionBuilder options) { sets[name] = options; }

        public IDataConnection GetDataConnection() { return Connection; }

        public object GetConfig(DbOptions option)
        {
            string name = HY();
            DbOptionBuilder options;
            return name != null && sets.TryGetValue(name, out options) ? options.GetConfigAsObject(option) : null;
        }
    }

    /// <summary>The session database (cache).</summary>
    internal class fyu
    {
        private static readonly System.Collections.Generic.Dictionary<string, qKl> stores = new System.Collections.Generic.Dictionary<string, qKl>();
        private readonly string place;

        private fyu(string place) { this.place = place; }

        /// <summary>The session store kept under a folder, shared by the connections of this process.</summary>
        public static fyu g(string connectionId, string folder, string key) { return new fyu(folder ?? ""); }

        /// <summary>The session store of this process.</summary>
        public static fyu n() { return new fyu(""); }

        /// <summary>Takes the store's lock.</summary>
        public void x() { System.Threading.Monitor.Enter(stores); }

        /// <summary>Leaves the store's lock.</summary>
        public void F() { System.Threading.Monitor.Exit(stores); }

        /// <summary>The sessions of a connection (null when there are none yet).</summary>
        public qKl i(string connectionId)
        {
            qKl sessions;
            return stores.TryGetValue(place + "|" + connectionId, out sessions) ? sessions : null;
        }

        /// <summary>Saves the sessions of a connection.</summary>
        public void O(string connectionId, qKl sessions) { stores[place + "|" + connectionId] = sessions; }
    }

    /// <summary>Output bytes, read back as UTF-8 text.</summary>
    internal class nl
    {
        private readonly System.IO.MemoryStream bytes = new System.IO.MemoryStream();

        public void A(byte[] buffer) { bytes.Write(buffer, 0, buffer.Length); }
        public void l(byte[] buffer, int offset, int count) { bytes.Write(buffer, offset, count); }

        /// <summary>Flushes (the bytes are kept in memory).</summary>
        public void M() { bytes.Flush(); }

        public string S() { return System.Text.Encoding.UTF8.GetString(bytes.ToArray()); }
    }

    /// <summary>Detects the type of a text column.</summary>
    internal class nr
    {
        private readonly string name;
        private readonly nu options;
        private string type = "unknown";

        public nr(string name, nu options)
        {
            this.name = name;
            this.options = options ?? new nu();
        }

        /// <summary>The type found so far: unknown, boolean, int, long, double, datetime or string.</summary>
        public string U() { return type; }

        /// <summary>Sets the type.</summary>
        public void l(string value) { type = value; }

        /// <summary>Takes a sample value; a value that does not fit the type found so far widens it.</summary>
        public void i(string value)
        {
            if (string.IsNullOrEmpty(value) || type == "string") return;
            string found = Detect(value);
            if (type == "unknown" || type == found) { type = found; return; }
            string[] numbers = { "int", "long", "double" };
            int a = Array.IndexOf(numbers, type), b = Array.IndexOf(numbers, found);
            type = a >= 0 && b >= 0 ? numbers[Math.Max(a, b)] : "string";
        }

        private string Detect(string value)
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            bool flag;
            int whole;
            long big;
            double real;
            DateTime date;
            if (bool.TryParse(value, out flag)) return "boolean";
            if (int.TryParse(value, System.Globalization.NumberStyles.Integer, culture, out whole)) return "int";
            if (long.TryParse(value, System.Globalization.NumberStyles.Integer, culture, out big)) return "long";
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, culture, out real)) return "double";
            if (options.c != null && DateTime.TryParseExact(value, options.c, culture, System.Globalization.DateTimeStyles.None, out date)) return "datetime";
            return "string";
        }
    }

    /// <summary>The settings of a type detector.</summary>
    internal class nu
    {
        public bool I;
        public bool N;
        public bool O;
        public bool e;
        public bool k;

        /// <summary>The date formats a date value may have.</summary>
        public string[] c;

        /// <summary>Clears the settings.</summary>
        public void C()
        {
            I = N = O = e = k = false;
            c = null;
        }
    }


    /// <summary>Evaluates which parts of a query the service runs: the statement's parts are asked one by one.</summary>
    internal abstract class pK : IQueryEvaluation
    {
        /// <summary>The evaluation that lets the service run every part it is asked about.</summary>
        internal const int C = 1;

        /// <summary>The data connection the evaluation reads from.</summary>
        protected internal IDataConnection m;

        /// <summary>The kind of evaluation.</summary>
        protected internal int u;

        public virtual IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            return null;
        }

        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query)
        {
            return null;
        }

        public IDataConnection GetConnection()
        {
            return m;
        }

        public void SetConnection(IDataConnection connection)
        {
            m = connection;
        }

        protected internal virtual bool LR(SqlExpression expression) { return true; }
        protected internal virtual bool LD(SqlExpression expression) { return true; }
        protected internal virtual bool LY(SqlJoin join) { return true; }
        protected internal virtual bool Lf(SqlColumn column) { return true; }
        protected internal virtual bool LL(SqlTable table) { return true; }
        protected internal virtual bool LX(SqlExpression expression) { return true; }
        protected internal virtual bool LV(SqlConditionNode node) { return true; }
        protected internal virtual bool LE(SqlOrderSpec orderSpec) { return true; }
        protected internal virtual bool Lk(SqlExpression expression) { return true; }
        protected internal virtual bool LH(SqlExpression expression) { return true; }
    }

    /// <summary>Base of the bulk information classes.</summary>
    internal abstract class BulkInfoBase { }

    /// <summary>A call of a service operation.</summary>
    internal class qKM
    {
        private readonly qAx context;
        private readonly IProviderOperation operation;
        private readonly qKl request;
        private qKl[] rows;
        private int next;

        public qKM(qAx context, IProviderOperation operation, qKl request)
        {
            this.context = context;
            this.operation = operation;
            this.request = request;
        }

        // The page size, time-out and retry count its caller gives: the post (SoapClient.K) reads the time-out from the context.
        public void sG(int value) { }
        public void sP(int value) { }
        public void sD(int value) { }

        /// <summary>Whether the call has a further result row (the call runs when first asked).</summary>
        public bool sf()
        {
            if (rows == null) rows = context.Xm(operation, request);
            return next < rows.Length;
        }

        /// <summary>The next result row.</summary>
        public qKl sL() { return rows[next++]; }
    }


    /// <summary>Base of the connection settings.</summary>
    internal abstract class qpw
    {
        internal enum xQ { OAuth1, OAuth2 }

        /// <summary>The access token URL, the authorization URL and the request token URL of the OAuth flow.</summary>
        protected internal string w, m, y;

        /// <summary>The OAuth version.</summary>
        protected internal xQ cpg;

        /// <summary>The embedded client id and secret (kept encrypted in the first commit; not decoded, not used).</summary>
        protected internal string G, H;

        /// <summary>Whether the connection gives its own OAuth 2.0 client.</summary>
        protected internal bool cpi;

        /// <summary>Puts the OAuth settings of the flow and the connection's OAuth properties into the request.</summary>
        public void YP(qAx context, IDataConnection connection, qKl request)
        {
            request.HD("oauthversion", cpg == xQ.OAuth2 ? "2.0" : "1.0");
            request.HD("oauthaccesstokenurl", w);
            request.HD("oauthauthorizationurl", m);
            request.HD("oauthrequesttokenurl", y);
            request.HD("client_id", connection.GetConnectionProperty("oauthclientid"));
            request.HD("client_secret", connection.GetConnectionProperty("oauthclientsecret"));
            request.HD("token", connection.GetConnectionProperty("oauthaccesstoken"));
            request.HD("token_secret", connection.GetConnectionProperty("oauthaccesstokensecret"));
        }
    }

    /// <summary>Base of the OAuth flows.</summary>
    internal abstract partial class qzp : IProviderOperation
    {
        public virtual void Hq(qAx a, OAuthRequest b) { }

        public virtual string fI() { return ""; }

        /// <summary>Prepares the sign-in request through the flow's hook, then refuses: sign-in reaches the OAuth server.</summary>
        public virtual void ft(qAx context)
        {
            OAuthRequest request = OAuthRequest.wZ(context);
            request.qm(context);
            Hq(context, request);
            throw new Ew("OAuth", "OAuth sign-in is not available in this build; set the tokens in the connection properties.");
        }
    }

    /// <summary>Base of the OAuth flows.</summary>
    internal abstract class qzz : IProviderOperation
    {
        public virtual string fI() { return ""; }

        /// <summary>Prepares the sign-in request through the flow's hook, then refuses: sign-in reaches the OAuth server.</summary>
        public virtual void ft(qAx context)
        {
            OAuthRequest request = OAuthRequest.wZ(context);
            request.qm(context);
            Hz(context, request);
            throw new Ew("OAuth", "OAuth sign-in is not available in this build; set the tokens in the connection properties.");
        }

        public virtual void Hz(qAx a, OAuthRequest b) { }
        public virtual void VJ(qAx a, OAuthRequest b) { }
        public virtual void Vt(qAx a, string b) { }
    }


    /// <summary>A queue of requests.</summary>
    internal class zy
    {
        private string next;

        /// <summary>Notes the token of the next page to read.</summary>
        public void tP(string token) { next = token; }

        /// <summary>The token of the next page (null when there is none).</summary>
        public string Next() { return next; }
    }

    /// <summary>The state a statement keeps between its pages.</summary>
    internal class fix : zr
    {
    }

    internal partial class BBu
    {
        internal enum xg { NoSearchRecord, SearchAdvanced, TransactionSearch, TransactionSearchAdvanced, ItemSearch, ItemSearchAdvanced }
    }

    internal partial class EJn
    {
        internal sealed class wc { }

        internal sealed class aaq
        {
            public int j;
            public int E;
            public wc l;
        }

        internal sealed class aar
        {
            public int P = -1;
            public aaq[] H = new aaq[100];
        }

        private static void Ul(aar state, wc item) { }
    }
}

namespace dno220X
{
    internal abstract partial class qzp
    {
        public virtual void Hz(qAx a, OAuthRequest b) { }
    }
}
