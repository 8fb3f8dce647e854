/*
 * Reads, writes, copies and deletes blobs in Azure Storage through signed REST calls, resolves
 * script operations and formatters by name through reflection, and keeps one engine shared by
 * every session owner. A path goes through Parse into an AzureUri, which splits out host, port,
 * account, resource path and the SharedKey. Each storage operation then builds a fresh
 * AzureService around one HttpWebRequest, stamps x-ms-date, signs the request and sends it. Writes
 * go through AzureWriteStream, which sends its upload only when it is disposed. ServiceLoader
 * tries a fixed list of candidate type names until one yields an instance of the wanted kind. DeN
 * creates the static SharedEngine once under a lock and takes its sessions from it.
 */
namespace rro220s {
using System;
using System.IO;
using System.Net;
using System.Xml;

using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.VisualBasic;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Security.Principal;
using System.Transactions;

/// <summary>
/// Has no fields of its own: every public member parses its path again and builds new AzureUri and
/// AzureService objects, so calls share no state.
/// </summary>
sealed class AzureStorageLocation : IFileLocation {

    internal sealed class AzureUri
    {
    /// <summary>
    /// Host must be assigned before SetPath, because SetPath calls IsBlobServiceUri, which reads
    /// host. ParseQueryString runs last and throws if no SharedKey is present.
    /// </summary>
    public AzureUri(string uri)
    {
        var u = new Uri(uri);
        host = u.Host;
        port = u.Port;
        SetPath(u.AbsolutePath);
        ParseQueryString(u);
    }

    public AzureUri()
    {}

    string host;

    int port;

    string account;

    string key;

    string comp;

    string type;

    string resourcePath = "";

    bool isBlobService = false;

    public string Account()
    {
        return account;
    }

    public string ResourcePath()
    {
        return resourcePath;
    }

    public string Key()
    {
        return key;
    }

    public string ContentType()
    {
        return type;
    }

    public string Comp()
    {
        return comp;
    }

    public string QueryString()
    {
        string resl = null;
        {
            var withBlock = this;
            if (!string.IsNullOrEmpty(withBlock.comp))
                resl = "?comp=" + Comp();
            else
                resl = "";
        }
        return resl;
    }

    /// <summary>
    /// Copies account, port, key and host, and cuts the path at its last slash. For example,
    /// "/photos/2020/a.jpg" has its last slash at index 12, so the parent is "/photos/2020". For
    /// "/a.jpg" the index is 0, so the path becomes "". The comp and content type are not carried
    /// over.
    /// </summary>
    public AzureUri Parent()
    {
        var res = new AzureUri();
        {
            var withBlock = res;
            withBlock.account = account;
            withBlock.port = port;
            withBlock.key = key;
            withBlock.host = host;
            var i = resourcePath.LastIndexOf("/");
            if (i > 0)
            {
                withBlock.resourcePath = resourcePath.Substring(0, i);
            }
            else
                withBlock.resourcePath = "";
        }
        return res;
    }

    /// <summary>
    /// For a host that is not a blob service host, with path "/acct/c/b.txt", the leading slash is
    /// dropped, giving "acct/c/b.txt". The first slash is at index 4, so account is "acct".
    /// resourcePath still keeps the full "/acct/c/b.txt". A path with no second segment, such as
    /// "/acct", leaves account unset.
    /// </summary>
    private void SetPath(string path)
    {
        isBlobService = IsBlobServiceUri();
        resourcePath = path;
        // if this is not a blob service uri, take the account from the first path segment
        if (!isBlobService)
        {
            if (path.StartsWith("/"))
            {
                path = path.Substring(1);
            }
            int i = path.IndexOf("/");
            if (i > 0)
            {
                account = path.Substring(0, i);
            }
        }
    }

    /// <summary>
    /// Sets account as a side effect. For the host "myacct.blob.core.windows.net", the suffix is
    /// removed to leave "myacct.blob", the dot is at index 6, and account becomes "myacct". The
    /// host "x.core.windows.net" leaves "x", which has no dot, so the method returns false and
    /// account stays untouched.
    /// </summary>
    private bool IsBlobServiceUri()
    {
        const string suffix = ".core.windows.net";
        if (host.EndsWith(suffix, StringComparison.CurrentCultureIgnoreCase))
        {
            var hostNoSuffix = host.Substring(0, host.Length - suffix.Length);
            // blob.core.windows.net
            int i = hostNoSuffix.IndexOf(".");
            if (i > 0)
            {
                account = hostNoSuffix.Substring(0, i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Of the query parts, only those matched by lV for "ContentType" and "SharedKey" are kept.
    /// When a name appears more than once, the last match wins.
    /// </summary>
    private void ParseQueryString(Uri pUri)
    {
        var comps = QueryStringPart.A(pUri.Query, '&');
        foreach (QueryStringPart comp in comps)
        {
            if (comp.lV("ContentType"))
            {
                type = comp.B();
            }
            else if (comp.lV("SharedKey"))
            {
                key = comp.B();
            }
        }
        if (!string.IsNullOrEmpty(key)) {
            // A base64 key can contain '+', and any space is turned back into '+' so that
            // Convert.FromBase64String in Signed can decode it.
            key = key.Replace(' ', '+');
        } else {
            throw new ScriptEngineException("mscs:FileService", "The Azure SharedKey is required on the query string");
        }
    }

    /// <summary>
    /// The outgoing query is built only from QueryString, so the SharedKey and ContentType taken
    /// from the caller's path are never sent in the URL.
    /// </summary>
    public Uri ToUri()
    {
        var urib = new UriBuilder();

        {
            var withBlock = urib;
            withBlock.Host = host;
            withBlock.Port = port;
            withBlock.Path = resourcePath;
            withBlock.Query = QueryString();
        }
        return urib.Uri;
    }
    }

    /// <summary>
    /// Wraps exactly one HttpWebRequest. A request can be sent only once, so callers create a new
    /// AzureService for each operation.
    /// </summary>
    sealed class AzureService
    {
        private HttpWebRequest request;
        private HttpWebResponse response;
        private AzureUri mAzureUri;

        public AzureService(AzureUri pUri) {
            mAzureUri = pUri;
            Initialize();
        }

        private void Initialize() {
            request = (HttpWebRequest)HttpWebRequest.Create(mAzureUri.ToUri());
            // HttpWebRequest.Timeout is in milliseconds, so this allows 500 seconds.
            request.Timeout = 500000;
        }

        public Stream OpenRead()
        {
            request.Method = "GET";
            GetResponse();
            return response.GetResponseStream();
        }

        /// <summary>
        /// The content type must be set before GetRequestStream. It is also read by
        /// SignThisRequest, so it becomes part of the signature.
        /// </summary>
        public Stream OpenWrite()
        {
            request.Method = "PUT";
            if (!string.IsNullOrEmpty(mAzureUri.ContentType()))
            {
                request.ContentType = mAzureUri.ContentType();
            }
            return request.GetRequestStream();
        }

        public HttpWebResponse Head()
        {
            request.Method = "HEAD";
            GetResponse();
            return response;
        }

        public void Delete()
        {
            request.Method = "DELETE";
            GetResponse();
        }

        /// <summary>
        /// Sends an empty PUT that marks the container for public access. ContentLength must be 0
        /// because no request stream is written.
        /// </summary>
        public void PutContainer()
        {
            request.Method = "PUT";
            request.Headers["x-ms-prop-publicaccess"] = "true";
            request.ContentLength = 0;
            GetResponse();
        }

        /// <summary>
        /// x-ms-date has to be set before signing, because CanonicalizeHttpRequest includes every
        /// x-ms- header in the signed string. Any WebException is replaced by the service error
        /// that ConvertException reads from the reply.
        /// </summary>
        public void GetResponse() {
            request.Headers["x-ms-date"] = DateTime.UtcNow.ToString("R");
            SignThisRequest();

            try {
                response = (HttpWebResponse)request.GetResponse();
                // Nothing reads the answer of a PUT or DELETE; it is closed so its connection is free again.
                if (request.Method == "PUT" || request.Method == "DELETE") response.Close();
            }
            catch (WebException ex) {
                throw ConvertException(ex.Response);
            }
        }

        /// <summary>
        /// Signing is skipped when there is no key, but ParseQueryString already throws in that
        /// case, so every AzureUri built from a path carries one.
        /// </summary>
        private void SignThisRequest()
        {
            if (!string.IsNullOrEmpty(mAzureUri.Key()))
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(request.Method).Append('\n');
                // The blank lines fill the Content-MD5 and Date slots of the Shared Key string;
                // the time travels in x-ms-date instead.
                sb.Append('\n');
                sb.Append(request.ContentType).Append('\n');
                sb.Append('\n');

                sb.Append(CanonicalizeHttpRequest()).Append(GetCanonicalizedResource());

                request.Headers["Authorization"] = "SharedKey " + mAzureUri.Account() + ":" + Signed(sb.ToString());
            }
        }

        // Assumes that Method, Content-Type, and Content-Length have already been written
        private string CanonicalizeHttpRequest()
        {
            // Write out all headers in dictionary sorted order
            List<string> h = new List<string>();
            // Only headers whose names start with "x-ms-" are signed, and they are sorted by the
            // list's default comparison. For example, x-ms-date and x-ms-prop-publicaccess produce
            // "x-ms-date:<date>\nx-ms-prop-publicaccess:true\n".
            foreach (string s in request.Headers.Keys)
            {
                if (s.StartsWith("x-ms-"))
                    h.Add(s);
            }
            h.Sort();

            StringBuilder sb = new StringBuilder();

            for (int i = 0; (i <= (h.Count - 1)); i++)
            {
                string s = request.Headers[h[i]];

                sb.Append(h[i].ToLower()).Append(':');

                // TrimStart with an empty array removes leading white space. The replacements that
                // follow fold line breaks into single spaces, so each header fits on one signed
                // line.
                s = s.TrimStart(new char[0]);
                s = s.Replace("\r\n", " ");
                s = s.Replace("\r", " ");
                s = s.Replace("\n", " ");

                sb.Append(s).Append('\n');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins "/", the account, the path (adding a slash if the path lacks one) and "?comp=..."
        /// when set. With account "acct" and path "/c/b.txt" the result is "/acct/c/b.txt". For a
        /// path-style host, where the path already starts with the account, it becomes
        /// "/acct/acct/c/b.txt".
        /// </summary>
        private string GetCanonicalizedResource()
        {
            string cr = "/" + mAzureUri.Account();
            string p = mAzureUri.ResourcePath();
            if (!string.IsNullOrEmpty(p))
            {
                if (!p.StartsWith("/"))
                    cr += '/';
                cr += p;
            }
            string querystring = cr + mAzureUri.QueryString();
            return querystring;
        }

        private string Signed(string source)
        {

            // The key is base64-decoded into the HMAC-SHA256 secret. The string to sign is hashed
            // as UTF-8 and the hash is returned as base64.
            byte[] key = Convert.FromBase64String(mAzureUri.Key());

            using (HMACSHA256 hmac = new HMACSHA256(key))
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(source);

                return Convert.ToBase64String(hmac.ComputeHash(data));
            }
        }

        /// <summary>
        /// Turns a failed reply into a ScriptEngineException whose text is "(code) message", with
        /// the code and message read from the XML error body.
        /// </summary>
        private Exception ConvertException(WebResponse resp) {
            string code = null;
            string message = null;

            // A HEAD answer has no body: its status tells the error.
            if (request.Method == "HEAD") {
                using (HttpWebResponse head = (HttpWebResponse)resp)
                    return new ScriptEngineException("rd:FileService", string.Format("({0}) {1}", (int)head.StatusCode, head.StatusDescription));
            }

            // Parse error response as XML (this is common to blobs, queues, and tables)
            using (Stream resp_stream = resp.GetResponseStream())
            using (XmlTextReader reader = new XmlTextReader(resp_stream) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }) {
                while (reader.Read()) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        switch (reader.LocalName) {
                            case "code":
                            case "Code":
                                code = reader.ReadElementContentAsString();
                                // ReadElementContentAsString leaves the reader after the Code
                                // element's end tag. If that lands on white space rather than an
                                // element, the reader skips ahead to the Message sibling before
                                // reading it.
                                if (reader.NodeType != XmlNodeType.Element)
                                    reader.ReadToNextSibling("Message");
                                message = reader.ReadElementContentAsString();
                                break;
                        }
                    }
                }
            }

            // If the body has no code element, both values stay null and the text is just "() ".
            return new ScriptEngineException("rd:FileService", string.Format("({0}) {1}", code, message));
        }
    }

    /// <summary>
    /// Opens the PUT request stream in its constructor and forwards every stream member to it. The
    /// upload is sent only when the stream is disposed.
    /// </summary>
    sealed class AzureWriteStream : Stream
    {
        AzureService service;
        Stream s;
        public AzureWriteStream(AzureUri uri)
        {
            service = new AzureService(uri);
            s = service.OpenWrite();
        }

        /// <summary>
        /// Closing the request stream finishes the body, and GetResponse then sends the request.
        /// Setting s to null makes a second Dispose do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && s != null)
            {
                s.Close();
                service.GetResponse();
                s = null;
            }
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            return s.EndRead(asyncResult);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            s.EndWrite(asyncResult);
        }

        public override void Flush()
        {
            s.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return s.Read(buffer, offset, count);
        }

        public override int ReadByte()
        {
            return s.ReadByte();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return s.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            s.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            s.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            s.WriteByte(value);
        }

        public override bool CanRead
        {
            get
            {
                return s.CanRead;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return s.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return s.CanWrite;
            }
        }

        public override long Length
        {
            get
            {
                return s.Length;
            }
        }

        public override long Position
        {
            get
            {
                return s.Position;
            }
            set
            {
                s.Position = value;
            }
        }
    }

    /// <summary>
    /// Mode letters are checked one by one: 'f' first creates the parent container, 'r' opens a GET
    /// stream, and anything else returns an upload stream. For example, "rf" creates the container
    /// and then reads, while "" opens an upload.
    /// </summary>
    public Stream Db(string path, string mode, bool pIsPublic)
    {
        Validate(mode);
        var uri = Parse(path);

        Stream res = null;
        if ((mode.IndexOf('f') >= 0))
        {
            CreateContainer(uri.Parent());
        }

        if ((mode.IndexOf('r') >= 0))
        {
            var service = new AzureService(uri);
            res = service.OpenRead();
        }
        else
            res = new AzureWriteStream(uri);

        return res;
    }

    /// <summary>
    /// Always adds "w". "f" becomes "fw", which creates the container and opens an upload, while
    /// "r" becomes "rw", which Validate rejects.
    /// </summary>
    public Stream Dz(string path, string mode, bool pIsPublic)
    {
        const string kwrite = "w";
        var res = Db(path, mode + kwrite, pIsPublic);
        return res;
    }

    /// <summary>
    /// The source is opened first, so if the destination cannot be opened, the outer using still
    /// closes the source. Disposing dst at the end of the inner using is what sends the upload.
    /// </summary>
    public void mj(string source, string dest)
    {
        var su = Parse(source);
        var du = Parse(dest);

        var ss = new AzureService(su);
        using (var src = ss.OpenRead())
        {
            var dss = new AzureWriteStream(du);
            using (var dst = dss)
            {
                // Copies in 4096-byte chunks until Read returns 0. Only count bytes are written,
                // so a short final read is handled.
                byte[] buffer = new byte[4096];
                int count = 0;
                while ((count = src.Read(buffer, 0, buffer.Length)) > 0)
                {
                    dst.Write(buffer, 0, count);
                }
            }
        }
    }

    public void Nq(string path)
    {
        var u = Parse(path);
        var service = new AzureService(u);
        service.Delete();
    }

    public void Nh(string path)
    {
        var u = Parse(path);
        var service = new AzureService(u);
        service.PutContainer();
    }

    /// <summary>
    /// Any exception from the PUT is swallowed, so Db goes on to open the file whatever the
    /// container call returned.
    /// </summary>
    private void CreateContainer(AzureUri uri)
    {
        try {
            var service = new AzureService(uri);
            service.PutContainer();
        }
        catch (Exception) {
        }
    }

    public string ND(string path)
    {
        var u = new Uri(path);
        string res = System.IO.Path.GetFileName(u.AbsolutePath);
        return res;
    }

    /// <summary>
    /// Issues a HEAD request and closes the response as soon as Last-Modified has been read. The
    /// local time's ticks are then passed to TimeHelpers.d.
    /// </summary>
    public long NY(string path)
    {
        var u = Parse(path);
        var service = new AzureService(u);

        var response = service.Head();
        long res = 0;

        var lastModified = response.LastModified;
        response.Close();
        lastModified = lastModified.ToLocalTime();

        res = TimeHelpers.d(lastModified.Ticks);
        return res;
    }

    /// <summary>
    /// A mode that contains both 'r' and 'w', or any '+', throws before any request is made.
    /// </summary>
    private void Validate(string mode)
    {
        if (mode.IndexOf('r') >= 0 && mode.IndexOf('w') >= 0)
        {
            throw new ScriptEngineException("mscs:FileService", "Opening a file in Read/Write mode is not supported.");
        }

        // Append mode not currently supported
        if (mode.IndexOf('+') >= 0)
        {
            throw new ScriptEngineException("mscs:FileService", "Append mode is not supported at this time.");
        }
    }

    /// <summary>
    /// The scheme "mscs" maps to http and "mscss" to https. Other schemes pass through unchanged to
    /// AzureUri, whose constructor throws if the SharedKey is missing.
    /// </summary>
    private AzureUri Parse(string path)
    {
        var u = new UriBuilder(path);
        // Ensure that we are using http instead of our custom scheme
        if (u.Scheme == "mscs")
        {
            u.Scheme = Uri.UriSchemeHttp;
        }
        else if (u.Scheme == "mscss")
        {
            u.Scheme = Uri.UriSchemeHttps;
        }
        var res = new AzureUri(u.ToString());
        return res;
    }
}
}

namespace rro220s {

using System;
using System.IO;
using System.Net;
using System.Xml;

using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.VisualBasic;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Security.Principal;
using System.Transactions;



/// <summary>
/// Every successful lookup creates a new instance. Only MethodInfo results are cached, and that
/// cache is static and shared by every ServiceLoader.
/// </summary>
internal sealed class ServiceLoader
{

    private static object syncRoot = new object();

    private static Hashtable methodCache = new Hashtable();

    public ServiceLoader()
    {
    }

    /// <summary>
    /// S, E, W and O differ only in the kind number passed to Resolve (1 to 4), the cast applied,
    /// and the error text used when nothing is found.
    /// </summary>
    public IScriptOperation S(string name, ScriptContext ctx)
    {
        var t = Resolve(name, 1, ctx);
        if (t == null) {
            throw new ScriptEngineException("mirorel:load_operation", "The operation '" + name + "' could not be found.");
        }

        IScriptOperation res = (IScriptOperation)t;
        return res;
    }

    public IFormatter E(string name, ScriptContext ctx)
    {
        var t = Resolve(name, 2, ctx);
        if (t == null) {
            throw new ScriptEngineException("mirorel:load_formatter", "The formatter '" + name + "' could not be found.");
        }

        IFormatter res = (IFormatter)t;
        return res;
    }

    public IItemFormatter W(string name, ScriptContext ctx)
    {
        var t = Resolve(name, 3, ctx);
        if (t == null) {
            throw new ScriptEngineException("mirorel:load_formatter", "The formatter '" + name + "' could not be found.");
        }

        IItemFormatter res = (IItemFormatter)t;
        return res;
    }

    public IFeedFormatter O(string name, ScriptContext ctx)
    {
        var t = Resolve(name, 4, ctx);
        if (t == null) {
            throw new ScriptEngineException("mirorel:load_formatter", "The formatter '" + name + "' could not be found.");
        }

        IFeedFormatter res = (IFeedFormatter)t;
        return res;
    }

    /// <summary>
    /// Does not go through Resolve's name variants: only the exact name is looked up, with kind 5.
    /// </summary>
    public IRunnableScript p(string name, ScriptContext ctx)
    {
        var t = ctx.d().tP(name, 5);
        if (t == null || t.N == null) {
            throw new ScriptEngineException("mirorel:load_compiled_script", "The compiled script type '" + name + "' could not be found.");
        }

        var res = (IRunnableScript)Instantiate(t, 5);
        return res;
    }

    /// <summary>
    /// Tries candidates in order and stops at the first one that Instantiate accepts. For the
    /// formatter kinds 2, 3 and 4, it also tries names under "MelmeTro.Formatters." exactly, with
    /// baseName lowercased, and with the full name lowercased.
    /// </summary>
    private object Resolve(string name, int iType, ScriptContext ctx)
    {
        FoundType pType = null;
        var res = default(object);

        var ns = ctx.d();
        // baseName falls back to the full name when DwF.Q returns null.
        string baseName = DwF.Q(name);
        if ((baseName == null)) {
            baseName = name;
        }

        // 1. ¦.MelmeTro.<blah>
        pType = ns.tP("MelmeTro." + baseName, iType);
        res = Instantiate(pType, iType);

        // 2. ¦.<blah>
        if ((res == null)) {
            pType = ns.tP(baseName, iType);
            res = Instantiate(pType, iType);
        }

        if ((res == null)) {
            pType = ns.tP(baseName, iType);
            res = Instantiate(pType, iType);
        }

        // if formatter is not found, try the aliases we have for known formatters
        if (res == null && new[] { 2, 3, 4 }.Contains(iType)) {
            // 4. ¦.MelmeTro.Formatters.<blah> - Try exact match
            res = Instantiate(ns.tP("MelmeTro.Formatters." + baseName, iType), iType);

            // 5. ¦.MelmeTro.Formatters.<blah> - Force lower case
            if (res == null) {
                res = Instantiate(ns.tP("MelmeTro.Formatters." + baseName.ToLowerInvariant(), iType), iType);
            }

            // 6. ¦.MelmeTro.Formatters.<blah> - Force lower case with original name
            if (res == null) {
                res = Instantiate(ns.tP("MelmeTro.Formatters." + name.ToLowerInvariant(), iType), iType);
            }

            // Kind 3 then repeats the three variants under "MelmeTro.ItemFormatters.", and kind 4
            // repeats them under "MelmeTro.FeedFormatters.".
            if (res == null && iType == 3) {
                // Item Formatters
                // 4. ¦.MelmeTro.ItemFormatters.<blah> - Try exact match
                res = Instantiate(ns.tP("MelmeTro.ItemFormatters." + baseName, iType), iType);

                // 5. ¦.MelmeTro.ItemFormatters.<blah> - Force lower case
                if (res == null) {
                    res = Instantiate(ns.tP("MelmeTro.ItemFormatters." + baseName.ToLowerInvariant(), iType), iType);
                }

                // 6. ¦.MelmeTro.ItemFormatters.<blah> - Force lower case with original name
                if (res == null) {
                    res = Instantiate(ns.tP("MelmeTro.ItemFormatters." + name.ToLowerInvariant(), iType), iType);
                }
            } else if (res == null && iType == 4) {
                // Feed Formatters
                // 4. ¦.MelmeTro.FeedFormatters.<blah> - Try exact match
                res = Instantiate(ns.tP("MelmeTro.FeedFormatters." + baseName, iType), iType);

                // 5. ¦.MelmeTro.FeedFormatters.<blah> - Force lower case
                if (res == null) {
                    res = Instantiate(ns.tP("MelmeTro.FeedFormatters." + baseName.ToLowerInvariant(), iType), iType);
                }

                // 6. ¦.MelmeTro.FeedFormatters.<blah> - Force lower case with original name
                if (res == null) {
                    res = Instantiate(ns.tP("MelmeTro.FeedFormatters." + name.ToLowerInvariant(), iType), iType);
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Creates an instance of the found type with its parameterless constructor and returns it only
    /// if KindOf matches iType. A match of the wrong kind yields null, so Resolve moves on to its
    /// next candidate.
    /// </summary>
    private object Instantiate(FoundType t, int iType)
    {
        object alo = null, res = null;
        if (t == null) {
            res = null;
        } else {
            alo = default(object);
            if (t.N != null) {
                alo = Activator.CreateInstance(t.N);
            }

            if (alo != null && KindOf(alo) == iType) {
                res = alo;
            } else {
                res = null;
            }
        }

        return res;
    }

    /// <summary>
    /// The order of the checks matters: an object that is both an IFormatter and an IFeedFormatter
    /// gets kind 2, so O would reject it.
    /// </summary>
    private int KindOf(object alo)
    {
        int res;
        if (alo is IScriptOperation) {
            res = 1;
        } else if (alo is IFormatter) {
            res = 2;
        } else if (alo is IFeedFormatter) {
            res = 4;
        } else if (alo is IItemFormatter) {
            res = 3;
        } else if (alo is IRunnableScript) {
            res = 5;
        } else {
            res = -1;
        }
        return res;
    }

    /// <summary>
    /// Looks in the static cache first. On a miss it resolves the type with kind 1, asks it for the
    /// method, and stores the result.
    /// </summary>
    public MethodInfo d(string ns, string name, string[] args, ScriptContext ctx)
    {
        // The key uses only the argument count, not the argument types. For example, ns "Str",
        // name "Pad" and two arguments give "Str.Pad:2", so overloads with the same count share
        // one entry.
        string key = ns + "." + name + ":" + (args == null ? 0 : args.Length);

        lock (ServiceLoader.syncRoot) {
            if (ServiceLoader.methodCache.ContainsKey(key)) {
                return (MethodInfo)ServiceLoader.methodCache[key];
            }
        }

        var pType = ctx.d().tP(ns, 1);
        if (pType == null || pType.N == null) {
            throw new ScriptEngineException("mirorel:load_function", "The function type '" + ns + "' could not be found.");
        }

        var mInfo = pType.R(name, args);
        if (mInfo == null) {
            throw new ScriptEngineException("mirorel:load_function", "The function '" + name + "' could not be found.");
        }

        // The lock is held only for the lookup and the store. Two threads that miss at the same
        // time both resolve, and the later store replaces the earlier one.
        lock (ServiceLoader.syncRoot) {
            ServiceLoader.methodCache[key] = mInfo;
        }

        return mInfo;

    }
}
}

namespace rro220s {

using System;
using System.IO;
using System.Net;
using System.Xml;

using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.VisualBasic;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Security.Principal;
using System.Threading;
using System.Transactions;



/// <summary>
/// All instances share the static sEngine. Each instance holds the session it received at
/// construction in dbf.
/// </summary>
internal abstract class DeN : IDisposable
{

    internal EngineSession dbf = null;
    private SessionId mSessionId = null;
    private int mPoolSize = 8;

    /// <summary>
    /// Created once by the first constructor that runs. The host and user given to later
    /// constructors are ignored.
    /// </summary>
    private static SharedEngine sEngine = null;

    public DeN() : base()
    {
        const string strHost = ".";
        string strUser = null;
        EnsureEngine(strHost, strUser);

        // The default constructor uses host ".", a null user, a null session id and a pool size of
        // 8.
        dbf = sEngine.Q(new SessionOptions(null), null, null, mSessionId, mPoolSize);
    }

    public DeN(string host, string user, SessionId sessionID, int poolSize) : base()
    {
        mPoolSize = poolSize;

        EnsureEngine(host, user);

        mSessionId = sessionID;
        dbf = sEngine.Q(new SessionOptions(null), null, null, sessionID, mPoolSize);
    }

    /// <summary>
    /// Asks the engine for a new session with this instance's session id and pool size on every
    /// call, unlike G, which returns the one held since construction.
    /// </summary>
    public EngineSession J()
    {
        return sEngine.Q(new SessionOptions(null), null, null, mSessionId, mPoolSize);
    }

    public EngineSession G()
    {
        return dbf;
    }

    /// <summary>
    /// Returns "" until some constructor has created the engine.
    /// </summary>
    public static string M()
    {
        return sEngine == null ? "" : sEngine.M();
    }

    /// <summary>
    /// Double-checked creation: the engine is tested once without the lock and again after the lock
    /// is taken, so only one SharedEngine is ever built.
    /// </summary>
    private void EnsureEngine(string a, string e)
    {
        bool addTo = false;
        object lck = null;
        if (sEngine == null) {
            addTo = false;
            try {
                // The ref flag is set only when the lock is actually acquired, so the finally
                // block calls Exit only in that case.
                Monitor.Enter(lck = "v2", ref addTo);
                if (sEngine == null) {
                    sEngine = new SharedEngine(a, e);
                }
            }
            finally {
                if (addTo) {
                    Monitor.Exit(lck);
                }
            }
        }
    }

    /// <summary>
    /// For each schema, e.sh() is added to groupCtx.m.cht and mapped in groupCtx.r to a new
    /// SharedSchemaItem that wraps the schema.
    /// </summary>
    internal static void W(ScriptContext groupCtx, ISharedSchema[] schemas)
    {
        foreach (ISharedSchema e in schemas) {
            groupCtx.m.cht.Add(e.sh());
            groupCtx.r[e.sh()] = new SharedSchemaItem(e);
        }
    }

    public static bool q = false;
    public static bool n = false;
    public static readonly object dbi = new string(new char[1]);

    public void Dispose()
    {
    }
}

/// <summary>
/// Adds no behaviour to the sessions: both constructors pass straight through to DeN.
/// </summary>
internal class DeF : DeN {
    public static string G = "EvdeFen Provider";
    public DeF() : base() {
    }

    public DeF(string host, string user, SessionId sessionID, int poolSize) : base(host, user, sessionID, poolSize) {
    }

    public static string A(string s)
    {
        string res = null;
        return res;
    }

    public static bool S = false;
    public static bool k = false;
    public static string C = "net";
}
}
