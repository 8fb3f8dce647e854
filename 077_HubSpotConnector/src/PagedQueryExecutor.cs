/*
 * Runs one HTTP request described by an ActionContext and turns the JSON response into rows.
 * ExecuteRequest appends query parameters, may add an OAuth signature, and configures a
 * PropertyRowWriter with static, aggregate and repeat paths. It then sends the request and may
 * record a child paging row. During the send, the runner calls back into this object:
 * OnResponseHeader passes the content type to the writer, and OnDataChunk feeds body chunks to it.
 * An ApiException raised there is held for SendAndHandleErrors to rethrow. rowWriter is created in
 * ExecuteRequest, so the callbacks depend on that happening first.
 */
namespace HubSpotConnector {
    internal class PagedQueryExecutor : IRequestHandler, IHttpEventSink, IResponseEvents {
        private string url;
        private int statusCode;
        public void ExecuteRequest(ActionContext context) {
            HttpRequestBuilder builder = new HttpRequestBuilder(context.WE(), ColumnLookup.tD(context));
            url = context.Dl("url");
            // If the paramnames and paramvalues counts differ, the request fails before any URL is
            // built, with a data source error, code 0.
            if (context.DQ("paramnames") != context.DQ("paramvalues")) {
                throw ErrorFactory3.CreateDataSourceError("The number of input parameter names must match the number of parameter values.");
            }
            // The first parameter opens a query string with "?" only if the URL has none; later
            // ones are joined with "&" unless the URL already ends in "?" or "&". For example,
            // "/api" with names a, b and values 1, 2 becomes "/api?a=1&b=2", with each part first
            // passed through StringHelper.Qk.
            bool noQuery = url.IndexOf("?") == -1;
            for (int i = 0; i < context.DQ("paramnames"); i++) {
                if (noQuery) {
                    url += "?";
                    noQuery = false;
                } else if (!url.EndsWith("?") && !url.EndsWith("&")) {
                    url += "&";
                }
                url = url + StringHelper.Qk(context.Rc("paramnames", i)) + "=" + StringHelper.Qk(context.Rc("paramvalues", i));
            }
            // Handles a URL left ending in "?" or "&", as when the base URL is "/api?" and no
            // parameters are given.
            if (url.EndsWith("?") || url.EndsWith("&")) {
                url = TextHelper.q(url, 0, url.Length - 1);
            }
            MetadataItem metadata = MetadataItem.Ln(context.WE());
            metadata.n("2.0");
            metadata.LA(context);
            // The signature from OAuthSigner.w is computed over "GET" and the final URL, so every
            // parameter must be appended before this point; the method passed is GET even when
            // requesttype is something else.
            if (StringHelper.ob(context.Dl("requireaccesstoken"), true)) {
                builder.OF(OAuthSigner.w(metadata, "GET", url));
            }
            string requestType = StringHelper.ov(context.Dl("requesttype"), "GET");
            // Fixed JSON paths map several spellings of paging fields to the names offset, total
            // and has-more; RegisterPagingRow later looks up offset and has-more by these names.
            ConnectionProperties staticPaths = new ConnectionProperties();
            staticPaths.o("/json/paging/next/after", "offset");
            staticPaths.o("/json/offset", "offset");
            staticPaths.o("/json/vid-offset", "offset");
            staticPaths.o("/json/vidOffset", "offset");
            staticPaths.o("/json/time-offset", "offset");
            staticPaths.o("/json/total_count", "total");
            staticPaths.o("/json/total", "total");
            staticPaths.o("/json/has-more", "has-more");
            staticPaths.o("/json/hasMore", "has-more");
            // Paths supplied by the caller through staticxpaths/staticnames and elementmap are
            // added after the fixed ones.
            for (int i = 0; i < context.DQ("staticxpaths"); i++) {
                staticPaths.o(context.Rc("staticxpaths", i), context.Rc("staticnames", i));
            }
            for (int i = 0; i < context.DQ("elementmap:path"); i++) {
                staticPaths.o(context.Rc("elementmap:path", i), context.Rc("elementmap:name", i));
            }
            ConnectionProperties aggregatePaths = new ConnectionProperties();
            for (int i = 0; i < context.DQ("aggregatexpaths"); i++) {
                aggregatePaths.o(context.Rc("aggregatexpaths", i), context.Rc("aggregatenames", i));
            }
            // The writer must exist before BuildRepeatPaths runs, because that method checks
            // IsActive, which setusesink sets just below.
            rowWriter = new PropertyRowWriter(context);
            rowWriter.Jd(StringHelper.ob(context.Dl("pushsingleattrvalue"), true));
            rowWriter.JH(false);
            rowWriter.m(false);
            rowWriter.s(true);
            // setusesink turns on the writer's own handling in OnStringValue, and matchProperties
            // chooses its name/value mode.
            if (StringHelper.ob(context.Dl("setusesink"), false)) {
                rowWriter.SetActive(true);
                rowWriter.SetNameValueMode(StringHelper.ob(context.Dl("matchProperties"), false));
                rowWriter.Jd(false);
            }
            rowWriter.JJ(aggregatePaths);
            rowWriter.Jq(StringHelper.ov(context.Dl("aggregateformat"), "json"));
            rowWriter.d(JsonRowReader.h);
            if (context.DQ("subrepeatpath") > 0) {
                ItemList<string> subPaths = new ItemList<string>();
                for (int i = 0; i < context.DQ("subrepeatpath"); i++) {
                    subPaths.Add(context.Rc("subrepeatpath", i));
                }
                rowWriter.X(subPaths);
                rowWriter.Jm(false);
            }
            string repeatElementName = context.Dl("pushrepeatelementname");
            if (!StringHelper.Qj(repeatElementName)) {
                rowWriter.s(true, repeatElementName);
            }
            ItemList<string> repeatPaths = BuildRepeatPaths(context);
            rowWriter.m(staticPaths, repeatPaths, true);
            // Only POST, PUT and PATCH set a content type; other methods set none here.
            if (requestType.Equals("POST") || requestType.Equals("PUT") || requestType.Equals("PATCH")) {
                builder.Ou(StringHelper.ov(context.Dl("contenttype"), "application/json"));
            }
            builder.IJ(url);
            // When StringHelper.Qj holds for RetryStatusCodes, the code 500 is passed to Iw.
            if (StringHelper.Qj(context.Dl("RetryStatusCodes"))) {
                builder.Iw(new int[] { 500 });
            }
            HttpRequestRunner runner = new HttpRequestRunner(builder);
            // This object is passed as IHttpEventSink, the interface whose callbacks below feed
            // the writer.
            runner.s((IHttpEventSink)this);
            runner.m(context.Dl("postdata"));
            SendAndHandleErrors(runner, requestType);
            // The status is read only after SendAndHandleErrors returns; if that call throws,
            // statusCode keeps its earlier value.
            statusCode = runner.m();
            RegisterPagingRow(rowWriter, context, "offset");
        }
        /// <summary>
        /// When propertyrepeatelement has entries and the writer is active, each of those paths is
        /// used. With idlist entries, each path is instead expanded once per id. In every other
        /// case, the repeatelement entries are used.
        /// </summary>
        private ItemList<string> BuildRepeatPaths(ActionContext context) {
            ItemList<string> paths = new ItemList<string>();
            if (context.DQ("propertyrepeatelement") > 0 && rowWriter.IsActive()) {
                for (int i = 0; i < context.DQ("propertyrepeatelement"); i++) {
                    string path = context.Rc("propertyrepeatelement", i);
                    if (context.DQ("idlist") > 0) {
                        for (int j = 0; j < context.DQ("idlist"); j++) {
                            string id = context.Rc("idlist", j);
                            // For each id, StringHelper.bR receives the path, a prefix to match
                            // and "/json/" plus the id. The prefix is "/json/contacts" or
                            // "/json/deals" for those paths, and plain "/json" for any other path,
                            // so the specific prefixes are tested first.
                            if (path.StartsWith("/json/contacts")) {
                                paths.Add(StringHelper.bR(path, "/json/contacts", "/json/" + id));
                            } else if (path.StartsWith("/json/deals")) {
                                paths.Add(StringHelper.bR(path, "/json/deals", "/json/" + id));
                            } else {
                                paths.Add(StringHelper.bR(path, "/json", "/json/" + id));
                            }
                        }
                    } else {
                        paths.Add(path);
                    }
                }
            } else {
                for (int i = 0; i < context.DQ("repeatelement"); i++) {
                    paths.Add(context.Rc("repeatelement", i));
                }
            }
            return paths;
        }
        /// <summary>
        /// Stores the offset value as childpagingrow only when reader.e() is 0 and the offset entry
        /// exists, is not empty and is not "0". The has-more entry must also exist and pass
        /// StringHelper.ob with false.
        /// </summary>
        private static void RegisterPagingRow(JsonRowReader reader, ActionContext context, string offsetName) {
            if (reader.e() == 0
                && reader.k().ContainsKey(offsetName)
                && !StringHelper.Qj(reader.k().C(offsetName).w(0))
                && !StringHelper.oE(reader.k().C(offsetName).w(0), "0")
                && reader.k().ContainsKey("has-more")
                && StringHelper.ob(reader.k().C("has-more").w(0), false)) {
                context.RJ("childpagingrow", reader.k().C(offsetName).w(0));
                context.WI();
            }
        }
        public int GetStatusCode() {
            return statusCode;
        }
        public string GetContinuationToken() {
            // Always returns an empty string.
            return "";
        }
        /// <summary>
        /// Sends with the given method, and an exception stored by OnDataChunk during the send is
        /// rethrown. Without one, rowWriter.X runs after the send. runner.s is called in finally on
        /// every path.
        /// </summary>
        public void SendAndHandleErrors(HttpRequestRunner runner, string method) {
            try {
                runner.X(method);
                if (pendingError != null) {
                    throw pendingError;
                }
                rowWriter.X();
            } catch (ApiException error) {
                // Exceptions for which ErrorHelper.A holds, and those with an empty message from
                // StringHelper.kP, are rethrown unchanged.
                if (ErrorHelper.A(error)) {
                    throw;
                }
                string message = StringHelper.kP(error);
                if (StringHelper.Qj(message)) {
                    throw;
                }
                int status = runner.m();
                // A 401 whose message contains "expire" becomes an OAUTH-source error with code
                // 196613.
                if (status == 401 && StringHelper.bt(message, "expire", true)) {
                    throw ErrorHelper.q(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.OAUTH, 196613, message));
                }
                // For a 403 containing "This oauth-token", the message is passed to TextHelper.F
                // with the index of "does not have proper permissions!" and then prefixed with
                // "The authorized token "; without that phrase the text stays as it is. A GET that
                // returns 404 goes through ErrorHelper.m, and every other status reaches the
                // wrapped error below.
                if (status == 403 && message.Contains("This oauth-token")) {
                    if (StringHelper.bt(message, "does not have proper permissions!", false)) {
                        message = TextHelper.F(message, message.IndexOf("does not have proper permissions!"));
                        message = "The authorized token " + message;
                    }
                } else if (method.Equals("GET") && status == 404) {
                    throw ErrorHelper.m(new EvdeFen.Sql.ErrorRecord(0, message));
                }
                throw ErrorHelper.wR(error, new EvdeFen.Sql.ErrorRecord(0, message));
            } finally {
                runner.s();
            }
        }
        public void OnBegin(int code, string text) {
        }
        public void OnWarning(string text, int code, string detail) {
        }
        public void OnEnd(int code, string text) {
        }
        public void OnCount(int count) {
        }
        public void OnNote(int code, string text) {
        }
        /// <summary>
        /// Only the content-type header is passed on, to rowWriter.q.
        /// </summary>
        public void OnResponseHeader(string name, string value) {
            if (StringHelper.oE(name, "content-type")) {
                rowWriter.q(value);
            }
        }
        public void OnMarker(int code, string name, string value) {
        }
        public void OnFlags(string text, bool[] flags) {
        }
        public void OnBinary(byte[] data, string first, string second, string third, bool[] flags) {
        }
        public void OnText(string text) {
        }
        public void OnDetail(string first, string second, string third, string fourth, string fifth, bool flag) {
        }
        public void OnIndex(int index) {
        }
        public void OnNamed(string name, int code, string text) {
        }
        /// <summary>
        /// Only chunks of kind 1 are handled, and none after the first failure; each chunk goes
        /// through bodyBuffer to the writer. An ApiException is stored instead of thrown, so it
        /// surfaces from SendAndHandleErrors after the runner returns.
        /// </summary>
        public void OnDataChunk(int kind, long offset, int length, byte[] data) {
            if (kind == 1 && pendingError == null) {
                try {
                    this.bodyBuffer.Y(data);
                    rowWriter.t(this.bodyBuffer.X());
                } catch (ApiException error) {
                    pendingError = error;
                }
            }
        }
        private ApiException pendingError = null;
        private PagedQueryExecutor.PropertyRowWriter rowWriter = null;
        private BodyBuffer bodyBuffer = new BodyBuffer();
        public PagedQueryExecutor() {
        }
        /// <summary>
        /// JSON row reader that, when active, adds extra columns as string values stream in. In
        /// name/value mode it joins properties name and value entries into
        /// properties_&lt;name&gt;_value columns. Otherwise it carries dealId, companyId and the
        /// contact vid into rows. Every value then goes on to base.hJ whether or not it was used
        /// here.
        /// </summary>
        public sealed class PropertyRowWriter : JsonRowReader, IJsonEventSink, IRowSource {
            private string dealId;
            private string companyId;
            private bool active = false;
            private bool nameValueMode = false;
            private string contactVid = "";
            private string propertyColumn = "";
            /// <summary>
            /// Each remembered dealId or companyId is written once; the flag is cleared when a new
            /// id is read.
            /// </summary>
            private bool dealIdWritten = false;
            private bool companyIdWritten = false;
            public PropertyRowWriter(ActionContext context) : base(context) {
            }
            public void OnStringValue(string text) {
                if (active) {
                    string path = aiy.ToString();
                    if (nameValueMode) {
                        // A name entry whose aiw text is email sets propertyColumn to
                        // properties_email_value, and the next value entry with non-empty text is
                        // added to that column. propertyColumn keeps the last name seen until
                        // another name arrives.
                        if (path.Equals("/json/contacts/properties/name") || path.Equals("/json/deals/properties/name")) {
                            propertyColumn = "properties_" + aiw.ToString() + "_value";
                        }
                        if ((path.Equals("/json/contacts/properties/value") || path.Equals("/json/deals/properties/value")) && !StringHelper.Qj(propertyColumn)) {
                            string value = aiw.ToString();
                            if (!StringHelper.Qj(value)) {
                                this.AppendValue(G, propertyColumn, value);
                            }
                        }
                    } else {
                        // While aji holds, pending dealId and companyId values are written to row
                        // G before the checks below.
                        if (aji) {
                            if (!dealIdWritten && !StringHelper.Qj(dealId)) {
                                this.AppendValue(G, "dealId", dealId);
                                dealIdWritten = true;
                            }
                            if (!companyIdWritten && !StringHelper.Qj(companyId)) {
                                this.AppendValue(G, "companyId", companyId);
                                companyIdWritten = true;
                            }
                        }
                        // Outside aji, a path ending in /vid is reduced by StringHelper.bR calls
                        // with "/vid", "/json/" and "/json". The text is kept as contactVid when
                        // the result is empty, passes TextHelper.r against "contacts", or passes
                        // StringHelper.kz.
                        if (!aji && path.EndsWith("/vid")) {
                            path = StringHelper.bR(path, "/vid", "");
                            path = StringHelper.bR(path, "/json/", "");
                            path = StringHelper.bR(path, "/json", "");
                            if (StringHelper.Qj(path) || TextHelper.r(path, "contacts") || StringHelper.kz(path)) {
                                contactVid = aiw.ToString();
                            }
                        } else if (!aji) {
                            if (path.EndsWith("/dealId")) {
                                dealIdWritten = false;
                                dealId = aiw.ToString();
                            }
                            if (path.EndsWith("/companyId")) {
                                companyIdWritten = false;
                                companyId = aiw.ToString();
                            }
                        } else if (path.EndsWith("/selected")) {
                            this.AppendValue(G, "propertyname", this.ExtractPropertyName(path));
                            this.AppendValue(G, "vid", contactVid);
                        }
                    }
                }
                base.hJ(text);
            }
            /// <summary>
            /// Looks up the column index for columnName in aiu, and a new name gets aiu.e() as its
            /// index. The row is extended with row.L when the index is past row.C(). A cell holding
            /// a ValueList gets the value added to it; any other cell is given to row.r with the
            /// index.
            /// </summary>
            private void AppendValue(ValueList row, string columnName, string value) {
                object existing = aiu.k(columnName);
                int index;
                if (existing == null) {
                    index = aiu.e();
                    aiu.o(columnName, index);
                } else {
                    index = (int)existing;
                }
                if (index >= row.C()) {
                    row.L(index + 1);
                }
                ValueList values = row.H(index) as ValueList;
                if (values != null) {
                    values.Add(value);
                } else {
                    row.r(value, index);
                }
            }
            private string ExtractPropertyName(string path) {
                // 12 is the length of "/properties/", so start is the first character after it,
                // and 0 when that text is absent. end is the position of "/versions", or the last
                // index when that is absent.
                int start = path.IndexOf("/properties/") >= 0 ? path.IndexOf("/properties/") + 12 : 0;
                int end = path.IndexOf("/versions") >= 0 ? path.IndexOf("/versions") : path.Length - 1;
                return TextHelper.q(path, start, end);
            }
            public void SetActive(bool value) {
                active = value;
            }
            public bool IsActive() {
                return active;
            }
            public void SetNameValueMode(bool value) {
                nameValueMode = value;
            }
        }
    }
}
