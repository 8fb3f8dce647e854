/*
 * Collects the options for HTTP requests into private fields and exposes them through Get/Set
 * pairs. Load reads an item's attributes section by section: connection, auth, logging, misc and
 * error, proxy, firewall and internal config. It mostly reads through the public setters. Some
 * sections depend on state left by earlier ones: the logging section reads the auth scheme set
 * just before it. Several collections (internal config, error paths, retry rules) are only
 * appended to, so repeated Load calls accumulate entries, while scalar fields are overwritten.
 * GetAllHeaders and IsTextContentType combine stored fields into derived answers for callers.
 */
using System;

namespace dwo220E
{
    internal class HttpSettings
    {
        /// <summary>
        /// Holds "Name=value" strings. They come from LoadInternalConfig and AddInternalConfig, and
        /// nothing in this class removes them, so a second Load appends a second copy of each
        /// entry.
        /// </summary>
        private System.Collections.Generic.IList<string> internalConfig
            = new Ogr<string>();

        /// <summary>
        /// Both lists are replaced wholesale by their Set methods. LoadLogSettings may then append
        /// "Authorization" to the URL list after the replacement.
        /// </summary>
        private Ogr<string> sensitiveUrlParams = new Ogr<string>();
        private Ogr<string> sensitiveResponseAttributes = new Ogr<string>();

        /// <summary>
        /// Assigned only by AttachStream, which also raises hasAttachment.
        /// </summary>
        private Egr attachedStream = null;

        private Egr localStream = null;

        /// <summary>
        /// Custom headers from the header:name/header:value attribute pairs and AddHeader.
        /// GetAllHeaders works on a clone and leaves this map unchanged.
        /// </summary>
        private EnO headers = new EnO();

        private OzO<string, string> cookies
            = new OzO<string, string>();

        /// <summary>
        /// Maps a lowercased content type to a mode string. LoadConnectionSettings registers a
        /// fixed set as "binary". IsTextContentType treats any type missing here as text.
        /// </summary>
        private OzO<string, string> contentTypeModes
            = new OzO<string, string>();

        private string accept = null;

        private string authorization = null;
        private string authScheme = null;

        /// <summary>
        /// Stays "utf-8" unless the charset attribute passes the Vn.cm test in LoadMiscSettings.
        /// </summary>
        private string charset
            = "utf-8";

        private string contentEncoding = null;
        private string connectionPoolKey = null;

        private string connectionId = null;

        /// <summary>
        /// Kept as the content type unless the contenttype attribute passes the Vn.cm test, so
        /// GetAllHeaders sends this value when none is configured.
        /// </summary>
        private string contentType
            = "application/x-www-form-urlencoded";

        /// <summary>
        /// Null on a new object. Any Load that reaches LoadConnectionSettings calls SetHttpVersion,
        /// which leaves "1.0", "1.1" or "2.0" here or throws.
        /// </summary>
        private string httpVersion = null;

        private string ifModifiedSince = null;

        private string kerberosSpn = null;
        private string kerberosRealm = null;

        private string kerberosKdc = null;

        private string kerberosServiceRealm = null;

        private string kerberosServiceKdc = null;

        private string kerberosToken = null;

        private string kerberosTicketCache = null;

        private string kerberosKeytabFile = null;
        /// <summary>
        /// The same literal list is passed as the fallback in LoadAuthSettings, so the two must be
        /// edited together to keep the default consistent.
        /// </summary>
        private string kerberosEncryptionTypes = "aes256-cts-hmac-sha1-96,aes128-cts-hmac-sha1-96,rc4-hmac,des-cbc-md5";

        private bool kerberosUseTcp = true;
        private bool optionFlag = false;

        private string localHost = null;

        private string localFile = null;

        private string password = null;
        private string referer = null;

        private string sslCert = null;

        private string sslClientCert = null;

        private string sslClientCertPassword = null;

        private string sslClientCertSubject = null;

        private string sslClientCertType = null;
        /// <summary>
        /// Load reads the url attribute only while this is null. A value preset here through
        /// SetUrl, or by code with internal access, survives Load.
        /// </summary>
        protected internal string url = null;
        /// <summary>
        /// Becomes true only when AttachStream receives a non-null stream, and no code in this
        /// class sets it back to false.
        /// </summary>
        private bool hasAttachment = false;

        private string user
            = null;

        private string userAgent = null;
        private bool followRedirects = true;
        private bool useKeepAlive = true;
        /// <summary>
        /// 60 on a new object. Load passes the current value as the second argument to Vn.OJ when
        /// reading the timeout attribute.
        /// </summary>
        private int timeout = 60;
        /// <summary>
        /// 1024 * 100 = 102400 and 1024 * 256 = 262144. Both are also passed as the current value
        /// when Load re-reads them.
        /// </summary>
        private int transferDataLimit = 1024 * 100;
        private int inBufferSize = 1024 * 256;

        private bool encodingSensitivePostData = false;
        private bool encodingSensitiveAttributes = false;

        private bool hidingRequest = false;
        private bool hidingResponse = false;

        private bool useNtlmV1 = false;

        private bool allowGetWithPostData = false;
        private string logFile = null;
        /// <summary>
        /// Stays -1 until SetVerbosity runs. Load calls it only when the verbosity attribute passes
        /// the Vn.cm test.
        /// </summary>
        private int verbosity = -1;

        private string testFile = null;

        private bool testFileIsByteData = false;

        private Oy testFileGenerator = null;

        private string errorMessageEncoding = null;

        private EcB<string> errorCodePaths = new EcB<string>();

        private EcB<string> errorMessagePaths = new EcB<string>();

        /// <summary>
        /// Filled by both LoadErrorSettings overloads. Each call appends one RetryRule per retry
        /// path and never clears the list.
        /// </summary>
        private EcB<RetryRule> errorRetryRules = new EcB<RetryRule>();

        /// <summary>
        /// These arrays start empty rather than null. The loaders replace them with new arrays only
        /// when the matching attribute or key is present.
        /// </summary>
        private string[] platformErrors = new string[] { };

        private bool retryOnCommonError = true;

        private int[] retryStatusCodes = new int[] { };
        private int[] keyNotFoundStatusCodes = new int[] { };

        private string proxyServer = null;

        /// <summary>
        /// This "false" default is overwritten on every Load by whatever GetAttr returns for
        /// proxy_auto, with no fallback.
        /// </summary>
        private string proxyAuto = "false";

        /// <summary>
        /// The -1 is visible only before Load. LoadProxySettings passes 0 as the Vn.OJ fallback for
        /// proxy_port.
        /// </summary>
        private int proxyPort = -1;

        private string proxyUser = null;

        private string proxyPassword = null;

        private string proxyAuthScheme = null;

        private string proxyAuthToken = null;
        /// <summary>
        /// Keeps "auto" unless proxy_ssltype returns a non-null value, the only proxy field read
        /// that way.
        /// </summary>
        private string proxySslType = "auto";
        private string proxyExceptions = null;
        private string firewallPassword = null;

        private int firewallPort = 0;

        private string firewallServer = null;
        private string firewallType = null;

        private string firewallUser = null;

        /// <summary>
        /// Runs Load immediately, so a bad url or HTTP version in the item surfaces as an
        /// SqlLayerException from the constructor.
        /// </summary>
        public HttpSettings(MelmeTro.MIRORELItem item)
        {
            Load(item);
        }

        /// <summary>
        /// Leaves every field at its initializer. httpVersion stays null and contentTypeModes stays
        /// empty, so IsTextContentType answers true for every type until Load or
        /// AddBinaryContentType runs.
        /// </summary>
        public HttpSettings()
        {
        }

        /// <summary>
        /// Loads every setting from the item in a fixed order and wraps any failure in SqlLayerException built
        /// from the original exception. Keep-alive and the url are read first and the timeout near
        /// the end. Because of the wrapping, an SqlLayerException thrown by a setter, such as an unknown HTTP
        /// version, leaves Load wrapped again.
        /// </summary>
        public void Load(MelmeTro.MIRORELItem item)
        {
            // The section order matters. LoadAuthSettings must run before LoadLogSettings, which
            // reads authScheme to decide whether to add "Authorization" to the sensitive URL
            // params. Fields assigned before a failure keep their new values, because nothing is
            // rolled back.
            try
            {
                // The fallback here is the literal true, not the current useKeepAlive. An earlier
                // SetUseKeepAlive(false) therefore does not carry through as the default on
                // reload.
                useKeepAlive = Vn.Oc(item.GetAttr("usehttpkeepalive"), true);
                // Because of this guard, calling Load a second time never changes the url, even
                // when the item carries a different one.
                if (url == null)
                {
                    string itemUrl = ValidateUrl(item);
                    if (itemUrl != null && (itemUrl.Length > 0))
                    {
                        SetUrl(itemUrl);
                    }
                }
                // Assigned directly, not through SetConnectionPoolKey, and replaced on every Load.
                connectionPoolKey = item.GetAttr("connectionpoolkey");
                SetUserAgent(item.GetAttr("useragent"));
                LoadHeaders(item);
                LoadConnectionSettings(item);
                LoadAuthSettings(item);
                LoadLogSettings(item);
                LoadMiscSettings(item);
                // Reading the timeout this late means its fallback is whatever value the field
                // holds after the earlier sections.
                SetTimeout(Vn.OJ(item.GetAttr("timeout"), timeout));
                LoadProxySettings(item);
                LoadFirewallSettings(item);
                LoadInternalConfig(item);
            }
            catch (System.Exception ex)
            {
                // Every exception from the sections above leaves Load as a new SqlLayerException
                // built from Vn.yI(ex), including ones from ValidateUrl, AttachFile and
                // SetHttpVersion.
                throw new SqlLayerException(
                    Vn.yI(ex));
            }
        }

        private void LoadHeaders(MelmeTro.MIRORELItem item)
        {
            // Headers come as two parallel lists, and name i is paired with value i.
            if (item.GetAttrCount("header:name") > 0)
            {
                int nameCount = item.GetAttrCount("header:name");
                int valueCount = item.GetAttrCount("header:value");
                // Takes the smaller count, so surplus entries are dropped. For example, 3 names
                // and 2 values give exactly 2 AddHeader calls, and the third name is ignored.
                int count = ((nameCount) < (valueCount)) ? (nameCount) : (valueCount);
                for (int i = 0;
                    i < count; i++)
                {
                    AddHeader(item.GetAttr("header:name", i),
                        item.GetAttr("header:value", i));
                }
            }
            // Cookies use the larger of the two counts instead.
            int cookieCount = item.GetAttrCount("cookiename");
            // With 3 cookie names and 2 values, the loop runs 3 times. The third AddCookie gets
            // whatever GetAttr returns for the missing value index.
            cookieCount = ((cookieCount) > (item.GetAttrCount("cookievalue"))) ? (cookieCount) : (item.GetAttrCount("cookievalue"));
            for (int i = 0; i < cookieCount; i++)
            {
                AddCookie(item.GetAttr("cookiename", i),
                    item.GetAttr("cookievalue", i));
            }
        }

        private void LoadConnectionSettings(MelmeTro.MIRORELItem item)
        {
            SetSslCert(item.GetAttr("sslcert"));
            SetLocalHost(item.GetAttr("localhost"));
            SetSslClientCert(item.GetAttr("SSLClientCert"));
            SetSslClientCertPassword(item.GetAttr("SSLClientCertPassword"));
            // When Vn.cm holds for SSLClientCertSubject, the subject becomes "*". Otherwise the
            // attribute value is used as given.
            SetSslClientCertSubject(Vn.cm(item.GetAttr("SSLClientCertSubject")) ?
                "*" : item.GetAttr("SSLClientCertSubject"));
            SetSslClientCertType(item.GetAttr("SSLClientCertType"));
            // Only a value that passes the Vn.cm test replaces the content type, so the
            // form-urlencoded default or an earlier setting survives a missing attribute.
            if (!Vn.cm(item.GetAttr("contenttype")))
            {
                SetContentType(item.GetAttr("contenttype"));
            }
            // Called even when the attribute is absent. If Vn.cm holds for the value, the version
            // resets to "1.1", and an unrecognized string throws and is wrapped by Load.
            SetHttpVersion(item.GetAttr("httpverions"));
            // The string overload passes the current limit to Vn.OJ as its fallback.
            SetTransferDataLimit(item.GetAttr("TransferDataLimit"));
            SetIfModifiedSince(item.GetAttr("ifmodifiedsince"));
            // followRedirects, inBufferSize and allowGetWithPostData each pass their own current
            // value as the fallback to the parser.
            SetFollowRedirects(Vn.Oc(item.GetAttr("followredirects"), followRedirects));
            SetAccept(item.GetAttr("accept"));
            SetReferer(item.GetAttr("referer"));
            SetLocalFile(item.GetAttr("localfile"));
            SetContentEncoding(item.GetAttr("contentencoding"));
            SetInBufferSize(Vn.OJ(item.GetAttr("HttpInBufferSize"), inBufferSize));
            SetAllowGetWithPostData(Vn.Oc(item.GetAttr("AllowGETwithPostData"), allowGetWithPostData));
            // These registrations run on every Load. AddBinaryContentType lowercases each name,
            // and IsTextContentType returns false for these eight types.
            AddBinaryContentType("application/x-protobuf");
            AddBinaryContentType("application/grpc");
            AddBinaryContentType("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
            AddBinaryContentType("application/vnd.openxmlformats-officedocument.spreadsheetml.document");
            AddBinaryContentType("application/vnd.openxmlformats-officedocument.presentationml.document");
            AddBinaryContentType("application/octet-stream");
            AddBinaryContentType("application/x-thrift");
            AddBinaryContentType("application/zip");
        }

        private void LoadAuthSettings(MelmeTro.MIRORELItem item)
        {
            // User, password, scheme and authorization are replaced on every Load by whatever
            // GetAttr returns, with no fallback.
            SetUser(item.GetAttr("user"));
            SetPassword(item.GetAttr("password"));
            SetAuthScheme(item.GetAttr("authscheme"));
            // The NTLM v1 flag uses the literal false as its fallback rather than the current
            // field value.
            SetUseNtlmV1(Vn.Oc(item.GetAttr("usentlmv1"), false));
            SetAuthorization(item.GetAttr("authentication"));
            SetKerberosSpn(item.GetAttr("kerberosspn"));
            SetKerberosRealm(item.GetAttr("kerberosrealm"));
            SetKerberosKdc(item.GetAttr("kerberoskdc"));
            SetKerberosServiceRealm(item.GetAttr("kerberosservicerealm"));
            SetKerberosServiceKdc(item.GetAttr("kerberosservicekdc"));
            SetKerberosToken(item.GetAttr("kerberostoken"));
            SetKerberosTicketCache(item.GetAttr("kerberosTicketCache"));
            SetKerberosKeytabFile(item.GetAttr("kerberosKeytabFile"));
            SetKerberosEncryptionTypes(Vn.Or(item.GetAttr("kerberosEncryptionTypes"), "aes256-cts-hmac-sha1-96,aes128-cts-hmac-sha1-96,rc4-hmac,des-cbc-md5"));
            // Read with Vn.Ow and a fallback of true, unlike the other flags, which use Vn.Oc.
            SetKerberosUseTcp(Vn.Ow(item.GetAttr("kerberosUseTCP"), true));
        }

        private void LoadLogSettings(MelmeTro.MIRORELItem item)
        {
            // Every setting in this block, including the log file, hiding flags, connection id and
            // sensitive lists, is read only when the verbosity attribute passes the Vn.cm test.
            // Without it they keep their previous values.
            if (!Vn.cm(item.GetAttr("verbosity")))
            {
                SetLogFile(item.GetAttr("logfile"));
                SetVerbosity(item.GetAttr("verbosity"));
                SetHidingRequest(Vn.Oc(item.GetAttr("hidingrequest"), false));
                SetHidingResponse(Vn.Oc(item.GetAttr("hidingreponse"), false));
                SetConnectionId(item.GetAttr("connectionid"));
                string urlParams = item.GetAttr("sensitiveurlparams");
                if (!Vn.cm(urlParams))
                {
                    SetSensitiveUrlParams(urlParams);
                    // authScheme was assigned by LoadAuthSettings earlier in Load. Moving that
                    // call after this method would skip the addition.
                    if (authScheme != null && Vn.OQ(authScheme, "basic"))
                    {
                        // Added after SetSensitiveUrlParams replaced the list. Doing it before
                        // would lose the entry.
                        sensitiveUrlParams.Add("Authorization");
                    }
                }
                string responseAttributes = item.GetAttr("sensitiveresponseattributes");
                if (!Vn.cm(responseAttributes))
                {
                    SetSensitiveResponseAttributes(responseAttributes);
                }
            }
        }

        private void LoadMiscSettings(MelmeTro.MIRORELItem item)
        {
            // AttachFile turns any open failure into SqlLayerException("Unable to open the
            // file."), which Load then wraps again.
            if (!Vn.cm(item.GetAttr("attachfile")))
            {
                AttachFile(item.GetAttr("attachfile"));
            }
            if (!Vn.cm(item.GetAttr("charset")))
            {
                SetCharset(item.GetAttr("charset"));
            }
            if (!Vn.cm(item.GetAttr("retryoncommonerror")))
            {
                SetRetryOnCommonError(Vn.Oc(item.GetAttr("retryoncommonerror"), true));
            }
            if (!Vn.cm(item.GetAttr("platformerrors")))
            {
                // The parsed entries are copied one by one into a new array of the same length,
                // replacing any earlier platformErrors.
                string[] errors = Vn.Ec(item.GetAttr("platformerrors"), true);
                platformErrors = new string[errors.Length];
                for (int i = 0; i < platformErrors.Length; i++)
                {
                    platformErrors[i] = errors[i];
                }
            }
            // Runs inside the misc section, so retry codes, error paths and retry rules load after
            // the charset and retry flag but before the test-file settings.
            LoadErrorSettings(item);

            if (!Vn.cm(item.GetAttr("encodingsensitiveattributes")))
            {
                SetEncodingSensitiveAttributes(Vn.Oc(item.GetAttr("encodingsensitiveattributes"), false));
            }
            if (!Vn.cm(item.GetAttr("encodingsensitivepostdata")))
            {
                SetEncodingSensitivePostData(Vn.Oc(item.GetAttr("encodingsensitivepostdata"), false));
            }
            // Overwritten on every Load with whatever GetAttr returns, unlike the charset and flag
            // settings above, which need the Vn.cm test to pass.
            testFile = item.GetAttr("__httptestfile");
            // The current testFileIsByteData value is the fallback.
            testFileIsByteData = Vn.Oc(item.GetAttr("__httpTestFileIsByteData"), testFileIsByteData);
            string genTestFile
                = item.GetAttr("__genhttptestfile");
            string genTestFileParams = item.GetAttr("__genhttptestfileparams");
            if (!Vn.cm(genTestFile))
            {
                // A generator is built only when the generator name passes the Vn.cm test. Its
                // params string is passed as read, even when empty, and an existing generator is
                // kept otherwise.
                testFileGenerator = Oy.k(genTestFile, genTestFileParams);
            }
        }

        private void LoadProxySettings(MelmeTro.MIRORELItem item)
        {
            // Every proxy field except the SSL type is replaced on each Load by the raw attribute
            // value.
            proxyServer = item.GetAttr("proxy_server");
            proxyAuto = item.GetAttr("proxy_auto");
            proxyPort = Vn.OJ(item.GetAttr("proxy_port"), 0);
            proxyUser = item.GetAttr("proxy_user");
            proxyPassword = item.GetAttr("proxy_password");
            var ssltype = item.GetAttr("proxy_ssltype");
            // The null check keeps the "auto" default, or an earlier value, when the attribute is
            // absent.
            if (ssltype != null)
                proxySslType = item.GetAttr("proxy_ssltype");
            proxyAuthToken = item.GetAttr("proxy_authtoken");
            proxyAuthScheme = item.GetAttr("proxy_authscheme");
            proxyExceptions = item.GetAttr("proxy_exceptions");
        }

        private void LoadFirewallSettings(MelmeTro.MIRORELItem item)
        {
            firewallServer = item.GetAttr("firewall_server");
            // The port fallback is 0. The type fallback below is an empty string, so firewallType
            // is non-null after Load.
            firewallPort = Vn.OJ(item.GetAttr("firewall_port"), 0);
            firewallUser = item.GetAttr("firewall_user");
            firewallPassword = item.GetAttr("firewall_password");
            firewallType = Vn.Or(item.GetAttr("firewall_type"), "");
        }

        private void LoadInternalConfig(MelmeTro.MIRORELItem item)
        {
            // Entries are appended in attribute index order, ahead of the flag-driven entries
            // below.
            if (item.GetAttrCount("internalconfig") > 0)
            {
                int count = item.GetAttrCount("internalconfig");
                for (int i = 0; i < count; i++)
                {
                    AddInternalConfig(item.GetAttr("internalconfig", i));
                }
            }
            string recordToFile = item.GetAttr("recordtofile");
            // Only a value that passes the Vn.cm test produces an entry.
            if (!Vn.cm(recordToFile))
            {
                // The value is wrapped in double quotes: recordtofile = log.txt gives the entry
                // RecordToFile="log.txt".
                AddInternalConfig("RecordToFile=\"" + recordToFile + "\"");
            }
            // The two security API flags are exclusive. When UseInternalSecurityAPI is true,
            // UseManagedSecurityAPI is never read.
            if (Vn.Oc(item.GetAttr("UseInternalSecurityAPI"), false))
            {
                AddInternalConfig("UseInternalSecurityAPI=true");
            }
            else if (Vn.Oc(item.GetAttr("UseManagedSecurityAPI"), false))
            {
                AddInternalConfig("UseManagedSecurityAPI=true");
            }
            if (Vn.Oc(item.GetAttr("UsePlatformHTTP"), false))
            {
                // The attribute is UsePlatformHTTP, but the entry written is
                // UsePlatformHTTPClient=true.
                AddInternalConfig("UsePlatformHTTPClient=true");
            }
            if (!Vn.cm(item.GetAttr("SSLEnabledProtocols")))
            {
                AddInternalConfig("SSLEnabledProtocols=" + item.GetAttr("SSLEnabledProtocols"));
            }
            if (Vn.Oc(item.GetAttr("PreAuthenticate"), false))
            {
                AddInternalConfig("PreAuthenticate=true");
            }
            if (!Vn.cm(item.GetAttr("PostDataAfterNegotiate")))
            {
                // Concatenating a bool uses its C# string form, so this writes
                // "PostDataAfterNegotiate=True" or "PostDataAfterNegotiate=False". The fallback is
                // true.
                AddInternalConfig("PostDataAfterNegotiate=" +
                    Vn.Oc(item.GetAttr("PostDataAfterNegotiate"), true));
            }
            // Written on every Load, present or not. A missing attribute gives
            // "AlwaysFireStartTransfer=True".
            AddInternalConfig(
                "AlwaysFireStartTransfer=" +
                Vn.Oc(item.GetAttr("AlwaysFireStartTransfer"), true));
        }

        public string GetAccept()
        {
            string value = accept;
            return value;
        }

        public void SetAccept(string value)
        {
            accept = value;
        }

        public Egr GetAttachedStream()
        {
            Egr value = attachedStream;
            return value;
        }

        /// <summary>
        /// Any failure to open the file is replaced by a generic SqlLayerException, so the cause and the file name
        /// are not in the message.
        /// </summary>
        public void AttachFile(string fileName)
        {
            try
            {
                // The EnT is passed on as a Stream. AttachStream then casts it back to Egr, so EnT
                // must be an Egr for this call to succeed.
                AttachStream((System.IO.Stream)new EnT(fileName));
            }
            catch (System.Exception)
            {
                throw new SqlLayerException("Unable to open the file.");
            }
        }

        public void AttachStream(System.IO.Stream stream)
        {
            // A null stream is ignored, and any earlier attachment and hasAttachment stay as they
            // were.
            if (stream != null)
            {
                // An explicit cast, so a Stream that is not an Egr throws InvalidCastException
                // here.
                attachedStream = (Egr)stream;
                hasAttachment = true;
            }
        }

        public string GetAuthScheme()
        {
            string value = authScheme;
            return value;
        }

        public void SetAuthScheme(string value)
        {
            authScheme = value;
        }

        public string GetAuthorization()
        {
            string value = authorization;
            return value;
        }

        public void SetAuthorization(string value)
        {
            authorization = value;
        }

        public string GetCharset()
        {
            string value = charset;
            return value;
        }

        public void SetCharset(string value)
        {
            charset = value;
        }

        public OzO<string, string> GetCookies()
        {
            OzO<string, string> value = cookies;
            return value;
        }

        public void AddCookie(string name,
            string value)
        {
            // Cookies are stored through OzO.cl under the name exactly as given.
            cookies.cl(name, value);
        }

        public void AddBinaryContentType(string contentTypeName)
        {
            // Keys are lowercased here, matching the lowercased lookup in IsTextContentType. A
            // null name throws NullReferenceException from ToLower.
            contentTypeModes.cl(contentTypeName.ToLower(), "binary");
        }

        public bool IsTextContentType(string contentTypeName)
        {
            bool result;
            // A value for which Vn.cm holds is treated as text.
            if (Vn.cm(contentTypeName))
            {
                result = true;
            }
            else
            {
                // The name is lowercased before Vn.KY is called with ";", and only element 0 is
                // looked up. A parameter part after that delimiter plays no role in the lookup.
                contentTypeName = Vn.KY(contentTypeName.ToLower(), true, ";")[0];
                if (contentTypeModes.ContainsKey(contentTypeName))
                {
                    // Only a stored mode of exactly "text" gives true. Every type registered
                    // through AddBinaryContentType holds "binary" and gives false, for example
                    // "application/zip".
                    result
                        = contentTypeModes.U(contentTypeName).Equals("text");
                }
                else
                {
                    // A type never registered, such as "text/html" on a freshly loaded object,
                    // counts as text.
                    result = true;
                }
            }
            return result;
        }

        public System.Collections.Generic.IList<string>
            GetInternalConfig()
        {
            // The field is declared as an interface, so the caller receives the same list object,
            // and adding to it changes this object's config.
            System.Collections.Generic.IList<string>
                value = internalConfig;
            return value;
        }

        public void AddInternalConfig(string value)
        {
            internalConfig.Add(value);
        }

        public string GetConnectionId()
        {
            string value = connectionId;
            return value;
        }

        public void SetConnectionId(string value)
        {
            connectionId = value;
        }

        public string GetConnectionPoolKey()
        {
            string value = connectionPoolKey;
            return value;
        }

        public void SetConnectionPoolKey(string value)
        {
            connectionPoolKey = value;
        }

        public string GetContentEncoding()
        {
            string value = contentEncoding;
            return value;
        }

        public void SetContentEncoding(string value)
        {
            contentEncoding = value;
        }

        public string GetContentType()
        {
            string value = contentType;
            return value;
        }

        public void SetContentType(string value)
        {
            contentType = value;
        }

        public bool GetEncodingSensitivePostData()
        {
            bool value = encodingSensitivePostData;
            return value;
        }

        public void SetEncodingSensitivePostData(bool value)
        {
            encodingSensitivePostData = value;
        }

        public void SetEncodingSensitiveAttributes(bool value)
        {
            encodingSensitiveAttributes = value;
        }

        public bool GetEncodingSensitiveAttributes()
        {
            bool value = encodingSensitiveAttributes;
            return value;
        }

        public void LoadErrorSettings(MelmeTro.MIRORELItem item)
        {
            // Replaces retryStatusCodes only when the attribute passes the Vn.cm test. Otherwise
            // the earlier array, initially empty, stays.
            if (!Vn.cm(item.GetAttr("retrystatuscodes")))
            {
                string[] codes = Vn.Ec(item.GetAttr("retrystatuscodes"), true);
                retryStatusCodes = new int[codes.Length];
                for (int i = 0; i < codes.Length; i++)
                {
                    // Each parsed element is converted to an int by Vn.dS, keeping the element
                    // order.
                    retryStatusCodes[i] = Vn.dS(codes[i]);
                }
            }
            // Key-not-found codes are read the same way. The dictionary overload below has no
            // counterpart for them.
            if (!Vn.cm(item.GetAttr("keynotfoundstatuscodes")))
            {
                string[] codes = Vn.Ec(item.GetAttr("keynotfoundstatuscodes"), true);
                keyNotFoundStatusCodes = new int[codes.Length];
                for (int i = 0; i < codes.Length; i++)
                {
                    keyNotFoundStatusCodes[i] = Vn.dS(codes[i]);
                }
            }
            if (!Vn.cm(item.GetAttr("errormessageencoding")))
            {
                SetErrorMessageEncoding(item.GetAttr("errormessageencoding"));
            }

            // Code and message paths are appended, never replaced, so a second call adds
            // duplicates.
            int count = item.GetAttrCount("errorcodepath");
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    errorCodePaths.Add(item.GetAttr("errorcodepath", i));
                }
            }
            count = item.GetAttrCount("errormessagepath");
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    errorMessagePaths.Add(item.GetAttr("errormessagepath", i));
                }
            }
            count = item.GetAttrCount("errorretrypath");
            if (count > 0)
            {
                // The match mode is "EQUALS" unless retrymatch passes the Vn.cm test and Vn.OQ
                // matches it against "CONTAINS".
                string matchMode = "EQUALS";
                if
                (!Vn.cm(item.GetAttr("retrymatch")) && Vn.OQ(item.GetAttr("retrymatch"), "CONTAINS"))
                {
                    matchMode = "CONTAINS";
                }
                for (int i = 0; i < count; i++)
                {
                    // Each index i builds a fresh rule from errorretrypath i and errorretryvalue
                    // i. Both lists are indexed with the path count, so the value list is assumed
                    // to be at least as long.
                    RetryRule rule = new RetryRule("");
                    rule.G(item.GetAttr("errorretrypath", i));
                    rule.v(item.GetAttr("errorretryvalue", i));
                    // Per-rule retry limits and wait times are optional. They are matched by
                    // index, so rule i takes entry i only when that many entries exist; otherwise
                    // the RetryRule defaults remain. An unparsable value becomes -1.
                    if (item.GetAttrCount("errormaxreqretries") > i)
                    {
                        rule.h(Vn.OJ(item.GetAttr("errormaxreqretries", i), -1));
                    }
                    if (item.GetAttrCount("errorretrywaittime") > i)
                    {
                        rule.W(Vn.OJ(item.GetAttr("errorretrywaittime", i), -1));
                    }
                    // One match mode applies to every rule created in this call.
                    rule.U(matchMode);
                    errorRetryRules.Add(rule);
                }
            }
        }

        /// <summary>
        /// Takes each setting as a string array keyed by attribute name, and skips any key whose
        /// lookup gives null.
        /// </summary>
        public void LoadErrorSettings(
            OzO<string, string[]> settings)
        {
            string[] values = settings.U("retrystatuscodes");
            if (values != null)
            {
                // A present key replaces the whole retry code array, one Vn.dS result per element.
                retryStatusCodes = new int[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    retryStatusCodes[i] = Vn.dS(values[i]);
                }
            }
            values = settings.U("errormessageencoding");
            if (values != null)
            {
                // The check is on settings.E(), not on values.Length, before reading element 0.
                if (settings.E() > 0)
                {
                    SetErrorMessageEncoding(values[0]);
                }
            }
            values = settings.U("errorcodepath");
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Paths are appended in array order after any already loaded, as the item
                    // overload does.
                    errorCodePaths.Add(values[i]);
                }
            }
            values = settings.U("errormessagepath");
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    errorMessagePaths.Add(values[i]);
                }
            }
            string[] retryPaths = settings.U("errorretrypath");
            // Rules are built only for a non-null, non-empty retry path array.
            if ((retryPaths != null) && (retryPaths.Length > 0))
            {
                string matchMode = "EQUALS";
                string[] retryMatch = settings.U("retrymatch");
                if (retryMatch != null && (retryMatch.Length > 0))
                {
                    // Only element 0 of retrymatch is checked, with Vn.Ox.
                    if (Vn.Ox(retryMatch[0], "CONTAINS"))
                    {
                        matchMode = "CONTAINS";
                    }
                }
                string[] retryValues = settings.U("errorretryvalue");
                string[] maxRetries = settings.U("errormaxreqretries");
                string[] waitTimes = settings.U("errorretrywaittime");
                for (int i = 0; i < retryPaths.Length; i++)
                {
                    RetryRule rule = new RetryRule("");
                    rule.G(retryPaths[i]);
                    // A missing "errorretryvalue" key or a shorter array gives the path a null
                    // value, as the item overload does past the end of its list.
                    rule.v(((retryValues != null) && (retryValues.Length > i)) ? retryValues[i] : null);
                    // Limits and wait times are applied by index only where those arrays reach
                    // index i, and Vn.OJ receives -1 as the fallback.
                    if ((maxRetries != null) && (maxRetries.Length > i))
                    {
                        rule.h(Vn.OJ(maxRetries[i], -1));
                    }
                    if ((waitTimes != null) && (waitTimes.Length > i))
                    {
                        rule.W(Vn.OJ(waitTimes[i], -1));
                    }
                    rule.U(matchMode);
                    errorRetryRules.Add(rule);
                }
            }
        }

        /// <summary>
        /// Appends one path without touching the existing ones.
        /// </summary>
        public void AddErrorMessagePath(string value)
        {
            errorMessagePaths.Add(value);
        }

        public EcB<string> GetErrorCodePaths()
        {
            EcB<string> value = errorCodePaths;
            return value;
        }

        public string GetErrorMessageEncoding()
        {
            string value = errorMessageEncoding;
            return value;
        }

        public void SetErrorMessageEncoding(string value)
        {
            errorMessageEncoding = value;
        }

        public EcB<string> GetErrorMessagePaths()
        {
            EcB<string> value = errorMessagePaths;
            return value;
        }

        public string GetFirewallPassword()
        {
            string value = firewallPassword;
            return value;
        }

        public void SetFirewallPassword(string value)
        {
            firewallPassword = value;
        }

        public int GetFirewallPort()
        {
            int value = firewallPort;
            return value;
        }

        public void SetFirewallPort(int value)
        {
            firewallPort = value;
        }

        public string GetFirewallServer()
        {
            string value = firewallServer;
            return value;
        }

        public void SetFirewallServer(string value)
        {
            firewallServer = value;
        }

        public string GetFirewallType()
        {
            string value = firewallType;
            return value;
        }

        public void SetFirewallType(string value)
        {
            firewallType = value;
        }

        public string GetFirewallUser()
        {
            string value = firewallUser;
            return value;
        }

        public void SetFirewallUser(string value)
        {
            firewallUser = value;
        }

        public EnO GetHeaders()
        {
            EnO value = headers;
            return value;
        }

        public dwo220E.OzO<string, string> GetAllHeaders()
        {
            // Clone is cast to OzO<string, string>, so the headers map's clone must be of that
            // type. The stored headers are not touched by the calls below.
            dwo220E.OzO<string, string> allHeaders = (dwo220E.OzO<string, string>)
            headers.Clone();
            // Each field below is added to the copy only when Vn.cm does not hold for it. The
            // calls go through OzO.cl after the custom headers are already in place.
            if (!Vn.cm(GetAuthorization()))
            {
                allHeaders.cl("Authorization", GetAuthorization());
            }
            if (!Vn.cm(GetUserAgent()))
            {
                allHeaders.cl("User-Agent", GetUserAgent());
            }
            if (!Vn.cm(GetAccept()))
            {
                allHeaders.cl("Accept", GetAccept());
            }
            if (!Vn.cm(GetContentEncoding()))
            {
                // The contentEncoding field is sent under the Accept-Encoding name, not
                // Content-Encoding.
                allHeaders.cl("Accept-Encoding", GetContentEncoding());
            }
            if (!Vn.cm(GetContentType()))
            {
                allHeaders.cl("Content-Type", GetContentType());
            }
            if (!Vn.cm(GetIfModifiedSince()))
            {
                allHeaders.cl("If-Modified-Since", GetIfModifiedSince());
            }
            if (!Vn.cm(GetReferer()))
            {
                allHeaders.cl("Referer", GetReferer());
            }
            dwo220E.OzO<string, string> result = allHeaders;
            return result;
        }

        public string GetHeader(string name)
        {
            string result;
            // A name not found by ContainsKey gives null, and a stored value is cast to string.
            if (headers.ContainsKey(name))
            {
                result = (string)headers.E(name);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public void AddHeader(string name,
            string value)
        {
            // Headers are stored through EnO.h with the name as given.
            headers.h(name, value);
        }

        public bool GetFollowRedirects()
        {
            bool value = followRedirects;
            return value;
        }

        public void SetFollowRedirects(bool value)
        {
            followRedirects = value;
        }

        public bool GetHidingRequest()
        {
            bool value = hidingRequest;
            return value;
        }

        public void SetHidingRequest(bool value)
        {
            hidingRequest = value;
        }

        public bool GetHidingResponse()
        {
            bool value = hidingResponse;
            return value;
        }

        public void SetHidingResponse(bool value)
        {
            hidingResponse = value;
        }

        public string GetTestFile()
        {
            string value = testFile;
            return value;
        }

        public void SetTestFile(string value)
        {
            testFile = value;
        }

        public bool GetTestFileIsByteData()
        {
            bool value = testFileIsByteData;
            return value;
        }

        public void SetTestFileIsByteData(bool value)
        {
            testFileIsByteData = value;
        }

        public string GetHttpVersion()
        {
            string value = httpVersion;
            return value;
        }

        /// <summary>
        /// Normalizes the version to one of "1.0", "1.1" or "2.0", and a null or empty value means
        /// "1.1". "1" is accepted as "1.0", but "2", "1.1 " or "HTTP/1.1" throw SqlLayerException.
        /// </summary>
        public void SetHttpVersion(string value)
        {
            // The comparisons use Equals, so they are exact and case-sensitive.
            if (!Vn.cm(value))
            {
                string version = value;
                if (version.Equals("1.0") || version.Equals("1"))
                {
                    httpVersion = "1.0";
                }
                else if (version.Equals("1.1"))
                {
                    httpVersion = "1.1";
                }
                else if (version.Equals("2.0"))
                {
                    httpVersion = "2.0";
                }
                else
                {
                    throw new SqlLayerException(
                        "Unknown HTTP Protocol version: " + version);
                }
            }
            else
            {
                // A value for which Vn.cm holds replaces any earlier version with "1.1", even
                // "2.0".
                httpVersion = "1.1";
            }
        }

        public string GetIfModifiedSince()
        {
            string value = ifModifiedSince;
            return value;
        }

        public void SetIfModifiedSince(string value)
        {
            ifModifiedSince = value;
        }

        public bool GetUseNtlmV1()
        {
            bool value = useNtlmV1;
            return value;
        }

        public void SetUseNtlmV1(bool value)
        {
            useNtlmV1 = value;
        }

        public bool GetAllowGetWithPostData()
        {
            bool value = allowGetWithPostData;
            return value;
        }

        public void SetAllowGetWithPostData(bool value)
        {
            allowGetWithPostData = value;
        }

        public string GetKerberosSpn()
        {
            string value = kerberosSpn;
            return value;
        }

        public void SetKerberosSpn(string value)
        {
            kerberosSpn = value;
        }

        public string GetKerberosRealm()
        {
            string value = kerberosRealm;
            return value;
        }

        public void SetKerberosRealm(string value)
        {
            kerberosRealm = value;
        }

        public string GetKerberosKdc()
        {
            string value = kerberosKdc;
            return value;
        }

        public void SetKerberosKdc(string value)
        {
            kerberosKdc = value;
        }

        public string GetKerberosServiceRealm()
        {
            string value = kerberosServiceRealm;
            return value;
        }

        public void SetKerberosServiceRealm(string value)
        {
            kerberosServiceRealm = value;
        }

        public string GetKerberosServiceKdc()
        {
            string value = kerberosServiceKdc;
            return value;
        }

        public void SetKerberosServiceKdc(string value)
        {
            kerberosServiceKdc = value;
        }

        public string GetKerberosToken()
        {
            string value = kerberosToken;
            return value;
        }

        public void SetKerberosToken(string value)
        {
            kerberosToken = value;
        }

        public string GetKerberosTicketCache()
        {
            string value = kerberosTicketCache;
            return value;
        }

        public void SetKerberosTicketCache(string value)
        {
            kerberosTicketCache = value;
        }

        public string GetKerberosKeytabFile()
        {
            string value = kerberosKeytabFile;
            return value;
        }

        public void SetKerberosKeytabFile(string value)
        {
            kerberosKeytabFile = value;
        }

        public string GetKerberosEncryptionTypes()
        {
            string value = kerberosEncryptionTypes;
            return value;
        }

        public void SetKerberosEncryptionTypes(string value)
        {
            kerberosEncryptionTypes = value;
        }

        public bool GetKerberosUseTcp()
        {
            bool value = kerberosUseTcp;
            return value;
        }

        public void SetKerberosUseTcp(bool value)
        {
            kerberosUseTcp = value;
        }

        public bool GetOptionFlag()
        {
            bool value = optionFlag;
            return value;
        }

        public int[] GetKeyNotFoundStatusCodes()
        {
            int[] value = keyNotFoundStatusCodes;
            return value;
        }

        /// <summary>
        /// Stores the given array itself, so later writes to it through the caller's reference are
        /// seen here.
        /// </summary>
        public void SetKeyNotFoundStatusCodes(int[] value)
        {
            keyNotFoundStatusCodes = value;
        }

        public string GetLocalFile()
        {
            string value = localFile;
            return value;
        }

        public void SetLocalFile(string value)
        {
            localFile = value;
        }

        public Egr GetLocalStream()
        {
            Egr value = localStream;
            return value;
        }

        public void SetLocalStream(Egr value)
        {
            localStream = value;
        }

        public string GetLocalHost()
        {
            string value = localHost;
            return value;
        }

        public void SetLocalHost(string value)
        {
            localHost = value;
        }

        public string GetLogFile()
        {
            string value = logFile;
            return value;
        }

        public void SetLogFile(string value)
        {
            logFile = value;
        }

        public Oy GetTestFileGenerator()
        {
            Oy value = testFileGenerator;
            return value;
        }

        public void SetTestFileGenerator(Oy value)
        {
            testFileGenerator = value;
        }

        public string GetPassword()
        {
            string value = password;
            return value;
        }

        public void SetPassword(string value)
        {
            password = value;
        }

        public string GetProxyAuto()
        {
            string value = proxyAuto;
            return value;
        }

        public void SetProxyAuto(string value)
        {
            proxyAuto = value;
        }

        public string GetProxyAuthScheme()
        {
            string value = proxyAuthScheme;
            return value;
        }

        public void SetProxyAuthScheme(string value)
        {
            proxyAuthScheme = value;
        }

        public string GetProxyAuthToken()
        {
            string value = proxyAuthToken;
            return value;
        }

        public string GetProxyExceptions()
        {
            string value = proxyExceptions;
            return value;
        }

        public void SetProxyExceptions(string value)
        {
            proxyExceptions = value;
        }

        public string GetProxyPassword()
        {
            string value = proxyPassword;
            return value;
        }

        public void SetProxyPassword(string value)
        {
            proxyPassword = value;
        }

        public int GetProxyPort()
        {
            int value = proxyPort;
            return value;
        }

        public void SetProxyPort(int value)
        {
            proxyPort = value;
        }

        public string GetProxyServer()
        {
            string value = proxyServer;
            return value;
        }

        public void SetProxyServer(string value)
        {
            proxyServer = value;
        }

        public string GetProxySslType()
        {
            string value = proxySslType;
            return value;
        }

        public void SetProxySslType(string value)
        {
            proxySslType = value;
        }

        public string GetProxyUser()
        {
            string value = proxyUser;
            return value;
        }

        public void SetProxyUser(string value)
        {
            proxyUser = value;
        }

        public string GetReferer()
        {
            string value = referer;
            return value;
        }

        public void SetReferer(string value)
        {
            referer = value;
        }

        public bool GetRetryOnCommonError()
        {
            bool value = retryOnCommonError;
            return value;
        }

        public void SetRetryOnCommonError(bool value)
        {
            retryOnCommonError = value;
        }

        public EcB<RetryRule> GetErrorRetryRules()
        {
            EcB<RetryRule> value = errorRetryRules;
            return value;
        }

        public string[] GetPlatformErrors()
        {
            string[] value = platformErrors;
            return value;
        }

        public void SetPlatformErrors(string[] value)
        {
            platformErrors = value;
        }

        public int[] GetRetryStatusCodes()
        {
            int[] value = retryStatusCodes;
            return value;
        }

        /// <summary>
        /// Stores the caller's array itself, as SetKeyNotFoundStatusCodes does.
        /// </summary>
        public void SetRetryStatusCodes(int[] value)
        {
            retryStatusCodes = value;
        }

        public void SetSensitiveUrlParams(string value)
        {
            // Any earlier list, including an "Authorization" entry added by LoadLogSettings, is
            // discarded.
            sensitiveUrlParams = Vn.yq(Vn.Ec(value, true));
        }

        public Ogr<string> GetSensitiveUrlParams()
        {
            Ogr<string> value = sensitiveUrlParams;
            return value;
        }

        public void SetSensitiveResponseAttributes(string value)
        {
            // Replaced the same way, from the parsed value through Vn.yq.
            sensitiveResponseAttributes = Vn.yq(Vn.Ec(value, true));
        }

        public Ogr<string> GetSensitiveResponseAttributes()
        {
            Ogr<string> value = sensitiveResponseAttributes;
            return value;
        }

        public string GetSslCert()
        {
            string value = sslCert;
            return value;
        }

        public void SetSslCert(string value)
        {
            sslCert = value;
        }

        public string GetSslClientCert()
        {
            string value = sslClientCert;
            return value;
        }

        public void SetSslClientCert(string value)
        {
            sslClientCert = value;
        }

        public string GetSslClientCertPassword()
        {
            string value = sslClientCertPassword;
            return value;
        }

        public void SetSslClientCertPassword(string value)
        {
            sslClientCertPassword = value;
        }

        public string GetSslClientCertSubject()
        {
            string value = sslClientCertSubject;
            return value;
        }

        public void SetSslClientCertSubject(string value)
        {
            sslClientCertSubject = value;
        }

        public string GetSslClientCertType()
        {
            string value = sslClientCertType;
            return value;
        }

        public void SetSslClientCertType(string value)
        {
            sslClientCertType = value;
        }

        public int GetTransferDataLimit()
        {
            int value = transferDataLimit;
            return value;
        }

        public void SetTransferDataLimit(string value)
        {
            // The current limit, 102400 on a new object, is the Vn.OJ fallback.
            SetTransferDataLimit(Vn.OJ(value, transferDataLimit));
        }

        public void SetTransferDataLimit(int value)
        {
            transferDataLimit = value;
        }

        public int GetInBufferSize()
        {
            int value = inBufferSize;
            return value;
        }

        public void SetInBufferSize(int value)
        {
            inBufferSize = value;
        }

        public int GetTimeout()
        {
            int value = timeout;
            return value;
        }

        public void SetTimeout(int value)
        {
            timeout = value;
        }

        public string GetUrl()
        {
            string value = url;
            return value;
        }

        public void SetUrl(string value)
        {
            url = value;
        }

        public bool HasAttachment()
        {
            bool value = hasAttachment;
            return value;
        }

        public string GetUser()
        {
            string value = user;
            return value;
        }

        public void SetUser(string value)
        {
            user = value;
        }

        public string GetUserAgent()
        {
            string value = userAgent;
            return value;
        }

        public void SetUserAgent(string value)
        {
            userAgent = value;
        }

        public bool GetUseKeepAlive()
        {
            bool value = useKeepAlive;
            return value;
        }

        public void SetUseKeepAlive(bool value)
        {
            useKeepAlive = value;
        }

        public int GetVerbosity()
        {
            int value = verbosity;
            return value;
        }

        public void SetVerbosity(string value)
        {
            // The fallback 1 differs from the field's initial -1. Once this setter runs, -1
            // appears only if Vn.OJ returns it.
            verbosity = Vn.OJ(value, 1);
        }

        private string ValidateUrl(MelmeTro.MIRORELItem item)
        {
            // A null url passes through unchanged, and Load then leaves the url unset.
            string itemUrl = item.GetAttr("url");
            if (itemUrl != null && (!(itemUrl.ToLower().StartsWith("http://") ||
                itemUrl.ToLower().StartsWith("https://"))))
            {
                // The object from HttpSettingsErrors.r is thrown here, and Load's catch turns it
                // into an SqlLayerException.
                throw HttpSettingsErrors.r("HttpException",
                    "The url must begin with http:// or https://");
            }
            // The url is returned with its original case, not the lowercased copy used for the
            // test.
            string result = itemUrl;
            return result;
        }
    }
}
