/*
 * Sends one form-encoded POST and feeds the response to a RequestBuilder while watching for
 * errors. Execute registers this object as the session's callback sink and as the chunk writer's
 * text target, maps element names from the request plus three pagination paths, and optionally
 * rewrites session data before posting postdata to url. During the request, OnDataBlock keeps
 * blocks in responseBuffer while responseBuffer.C() is below 1024, and forwards every block to
 * chunkWriter. After the session closes, Execute checks the captured text for login errors, then
 * raises any stored write error, and only then calls requestBuilder.L().
 */
using System;
using System.Collections;
using EvdeFen.Sql;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class RestPostExecutor : IOperation, ICallbackSink, IHeaderSink, ITextWriter {
    private RequestBuilder requestBuilder;
    private TextChunkWriter chunkWriter;
    private string[] errorPaths = new string[] {"/json/name", "/json/number", "/json/description"};
    /// <summary>
    /// Reloaded from the isSessionIdSet request value on every Execute and cleared again once
    /// ApplySessionData has run.
    /// </summary>
    public bool IsSessionIdSet = false;
    /// <summary>
    /// Set by OnDataBlock when writing a block fails; later failures overwrite earlier ones, and
    /// Execute looks at it only after the POST finishes.
    /// </summary>
    private System.Exception writeError = null;
    private ByteBuffer responseBuffer = new ByteBuffer();
    public void Execute(ImportRequest a) {
        chunkWriter = new TextChunkWriter("UTF8", (ITextWriter)this);
        HttpResponseWriter c = new HttpResponseWriter(a.Km());
        IsSessionIdSet = StringUtil.lM(a.Kv("isSessionIdSet"), false);
        HttpRequestSession d;
        string e;
        ClaimCollection g;
        int k;
        string l, p, s;
        int t;
        string u;
        bool w = !IsSessionIdSet;
        if (!w) {
            ApplySessionData(c);
            IsSessionIdSet = false;
        }
        d = new HttpRequestSession(c);
        d.U((ICallbackSink)this);
        e = a.Kv("url");
        c.RN(e);
        requestBuilder = new RequestBuilder(a);
        g = new ClaimCollection();
        // Pairs the k-th elementmap:name with the k-th elementmap:value, for k below
        // a.Kp("elementmap:name").
        for (k = 0; k < a.Kp("elementmap:name"); k++) {
            g.b(a.@if("elementmap:name", k), a.@if("elementmap:value", k));
        }
        // These three fixed pairs are added to g after the request's own, tying next_offset,
        // result_count and total_count to nextOffset, count_For_Pagination and
        // total_For_Pagination.
        g.b("json/next_offset", "nextOffset");
        g.b("json/result_count", "count_For_Pagination");
        g.b("json/total_count", "total_For_Pagination");
        l = a.Kv("repeatelementXpath");
        p = a.Kv("subRepeatelementXpath");
        w = StringUtil.sk(p);
        if (!w) {
            requestBuilder.S(p);
        }
        requestBuilder.NN(false);
        requestBuilder.F(false);
        c.Au("application/x-www-form-urlencoded");
        d.H(a.Kv("postdata"));
        requestBuilder.b(true);
        requestBuilder.r(g, l, true);
        // d.A() runs in finally, so the session is closed even when the POST throws; errors
        // captured in writeError are raised only after this point.
        try {
            d.c("POST");
        }
        finally {
            d.A();
        }
        s = responseBuffer.U();
        // Login errors are checked before write errors, so a denied login is the reported failure
        // even if writing the body also failed.
        CheckLoginError(s);
        w = writeError == null;
        if (!w) {
            // An HTML error page is reported by its own text. The cut index is where Stack trace:
            // starts, or the full length if it is absent, and s, 26 and that index go to
            // StringSlicer.y. Each <br> is then passed to StringUtil.NT with an empty string.
            w = !d.s().Contains("text/html");
            if (!w) {
                t = s.IndexOf("Stack trace:");
                w = !(t == -1);
                if (!w) {
                    t = s.Length;
                }
                u = StringSlicer.y(s, 26, t);
                u = StringUtil.NT(u, "<br>", "");
                throw ErrorMessageCatalog.CreateError("", u, new object[0]);
            }
            // Any other write failure surfaces as a ConnectorException carrying StringUtil.EX of
            // the stored exception.
            throw new ConnectorException("", StringUtil.EX(writeError));
        }
        requestBuilder.L();
    }
    /// <summary>
    /// Appends a comma and then each string from a.fm().w() to a rest_data JsonBuilder, hands the
    /// result to a.RS and calls a.AJ(true); the enumerator is disposed even if appending throws.
    /// </summary>
    private void ApplySessionData(HttpResponseWriter a) {
        JsonBuilder c = new JsonBuilder("rest_data");
        string d;
        StringEnumerator<string> e = a.fm().w();
        try {
            while (e.MoveNext()) {
                d = e.Current;
                c.mf(",").mf(d);
            }
        }
        finally {
            if (e != null) {
                ((System.IDisposable)e).Dispose();
            }
        }
        a.RS(c.ToString());
        a.AJ(true);
    }
    private void CheckLoginError(string a) {
        ResponseParser c = new ResponseParser();
        string d, e, g;
        // Returns at once, parsing nothing, when StringUtil.sk holds for the captured text.
        bool k = StringUtil.sk(a);
        if (!k) {
            c.u(a);
        }
        else {
            return;
        }
        // Only responses in which c.J reports all three of /json/name, /json/number and
        // /json/description are examined further.
        k = !c.J(errorPaths[0]) || !c.J(errorPaths[1]) || !c.J(errorPaths[2]);
        if (!k) {
            c.m(errorPaths[0]);
            // Each value is null when c.T() reports 5 at that path; otherwise it is c.D() passed
            // through StringUtil.lK.
            d = c.T() == 5 ? null : StringUtil.lK(c.D(), true);
            c.m(errorPaths[1]);
            e = c.T() == 5 ? null : StringUtil.lK(c.D(), true);
            c.m(errorPaths[2]);
            g = c.T() == 5 ? null : StringUtil.lK(c.D(), true);
            // Only names matching Access Denied or Invalid Login throw. For example, name Invalid
            // Login, number 10 and description Login attempt failed give [Invalid Login] [10]
            // Login attempt failed; other error triples pass silently.
            k = !StringUtil.NN(d, "Access Denied", true) && !StringUtil.NN(d, "Invalid Login", true);
            if (!k) {
                string y = "";
                string[] l = new string[6];
                l[0] = "[";
                l[1] = d;
                l[2] = "] [";
                l[3] = e;
                l[4] = "] ";
                l[5] = g;
                throw new ConnectorException(y, string.Concat(l));
            }
        }
    }
    public string GetText() {
        string a = null;
        return a;
    }
    public void OnStatusLine(int a, string c) {
    }
    public void OnHeaderValue(string a, int c, string d) {
    }
    public void OnBodyPart(int a, string c) {
    }
    public void OnSetMarker(int a) {
    }
    public void OnChunkStart(int a, string c) {
    }
    public void OnContentHeader(string a, string c) {
        // Only the content-type header is forwarded to requestBuilder.I; other headers are
        // ignored.
        bool d = !StringUtil.lp(a, "content-type");
        if (!d) {
            requestBuilder.I(c);
        }
    }
    public void OnEntry(int a, string c, string d) {
    }
    public void OnBoolArray(string a, bool[] c) {
    }
    public void OnSection(string a, string c, string d, string e, string g, bool k) {
    }
    public void OnRawData(byte[] a, string c, string d, string e, bool[] g) {
    }
    public void OnText(string a) {
    }
    public void OnCount(int a) {
    }
    public void OnNamedEntry(string a, int c, string d) {
    }
    /// <summary>
    /// Only data blocks with a equal to 1 are handled. The login check sees only the blocks added
    /// before responseBuffer.C() reaches 1024, yet every block goes to chunkWriter.
    /// </summary>
    public void OnDataBlock(int a, long c, int d, byte[] e) {
        bool k = !(a == 1);
        if (!k) {
            try {
                k = responseBuffer.C() >= 1024;
                if (!k) {
                    responseBuffer.k(e);
                }
                chunkWriter.H(e, 0, e.Length);
            }
            catch (System.Exception g) {
                // Catching here keeps a write failure out of the session callbacks; Execute raises
                // it after the session is closed.
                writeError = g;
            }
        }
    }
    public void OnCharData(char[] a, int c, int d) {
        requestBuilder.J(a, c, d);
    }
    
}
}
