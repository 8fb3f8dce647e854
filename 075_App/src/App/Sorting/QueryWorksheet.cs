/*
 * Queries one worksheet and emits its rows by one of two paths, chosen on whether visapilink is
 * given. Without it, QueryListFeed builds a list-feed URL, sets up a ResponseWriter with this
 * object passed to it, and sends the request through k; WriteBlock feeds incoming data into buffer
 * and writer, and ProcessQueryEntry adjusts each parsed entry. With visapilink and a query,
 * QueryVisualizationApi fetches the visualization reply and turns its loose JSON into strict JSON.
 * It then loads that JSON into a QueryClient and emits one record per table row.
 */
using System.Data.CData.GoogleSearch;
using System.Diagnostics;

namespace App.Sorting
{
    internal class QueryWorksheet : SheetsServiceBase, IRequestHandler, IRowProcessor, IResultHandler, IWriterSink
    {
        // Fields
        public static  string QueryActionName = "sheetquery";
        /// <summary>
        /// Loaded in QueryVisualizationApi and read by ReadJsonValue; while it is null,
        /// ReadJsonValue catches the resulting exception and returns "".
        /// </summary>
        private QueryClient jsonClient;
        /// <summary>
        /// Created in QueryListFeed just before the request, so WriteBlock has somewhere to append
        /// incoming data.
        /// </summary>
        private ResponseBuffer buffer = null;
        private ResponseWriter writer = null;
        /// <summary>
        /// WriteBlock stores a GoogleSheetsException here instead of throwing it. QueryListFeed
        /// rethrows it once the request returns, and only the last one stored survives.
        /// </summary>
        private GoogleSheetsException pendingError = null;

        // Methods
        public  void Process(RequestContext context)
        {
            if (FeatureChecker.B())
            {
                FeatureChecker.kL(context, null);
            }
            ahm = context;
             string query = context.ES("query");
             string visApiLink = context.ES("visapilink");
             string authorization = this.X(context, SheetsServiceBase.e);
            if (FeatureChecker.tG(visApiLink))
            {
                this.QueryListFeed(context, query, authorization);
            }
            else
            {
                if (!FeatureChecker.tG(query))
                {
                    this.QueryVisualizationApi(context, visApiLink, query, authorization);
                }
                else
                {
                    throw ErrorFactory.h("QueryException", "The query string must be specified while visapilink is specified.", new object[0]);
                }
            }
        }

        private  void QueryListFeed(RequestContext context, string query, string authorization)
        {
             string name = context.ES("name");
             string sheetName = FeatureChecker.gC(context.ES("sheetname"), "sheet1");
             string reverse = context.ES("reverse").ToLower();
             string orderBy = context.ES("orderby");
             string maxResults = context.ES("maxresults");
             string start = FeatureChecker.gC(context.ES("start"), "1");
             string id = context.ES("id");
             string rowId = FeatureChecker.gC(context.ES("rowid"), "");
             string listFeed = context.ES("listfeed");
             string feedLink = context.ES("feedlink");
             string url = "";
            // URL precedence: listfeed as given, then rowid used as a complete URL, then id with
            // "/worksheets/" swapped for "/list/" plus "/private/full" (".../worksheets/KEY/SHEET"
            // becomes ".../list/KEY/SHEET/private/full"), then a lookup through L.
            if (!FeatureChecker.tG(listFeed))
            {
                url = listFeed;
            }
            else
            {
                if (!FeatureChecker.tG(rowId))
                {
                    url = rowId;
                }
                else
                {
                    if (!FeatureChecker.tG(id))
                    {
                        url = id.Replace("/worksheets/", "/list/") + "/private/full";
                    }
                    else
                    {
                        // The lookup runs only when sheetname is given together with name or
                        // feedlink; every other combination falls to the exception that lists the
                        // accepted inputs.
                        if (!(FeatureChecker.tG(sheetName) || (FeatureChecker.tG(name) && FeatureChecker.tG(feedLink))))
                        {
                            url = this.L(context, authorization);
                            if (FeatureChecker.tG(url))
                            {
                                throw ErrorFactory.h("QueryException", "The specified spreadsheet or worksheet cannot be found.", new object[0]);
                            }
                        }
                        else
                        {
                            throw ErrorFactory.h("QueryException", "You must specify (a) listfeed, (b) row Id, (c) Id, (d) both the name and sheetname, or (e) sheetname and feedlink.", new object[0]);
                        }
                    }
                }
            }

            // Paging, ordering and the sq filter are added only when no rowid is given, and a
            // rowid URL is requested unchanged. For start "1", reverse "false" and a query, the
            // URL gains ?start-index=1&reverse=false&sq= followed by tq of the query.
            if (FeatureChecker.tG(rowId))
            {
                url = url + "?start-index=" + FeatureChecker.tq(start) + "&reverse=" + FeatureChecker.tq(reverse);
                if (!FeatureChecker.tG(orderBy))
                {
                    url = url + "&orderby=" + FeatureChecker.tq(orderBy);
                }
                if (!FeatureChecker.tG(maxResults))
                {
                    url = url + "&max-results=" + FeatureChecker.tq(maxResults);
                }
                if (!FeatureChecker.tG(query))
                {
                    url = url + "&sq=" + FeatureChecker.tq(query);
                }
            }

            this.writer = new ResponseWriter(context);
            this.writer.C(this);
            this.writer.X(true);
            this.writer.m(true);
             HeaderCollection paths = new HeaderCollection();
             string rootPrefix;
            // Entry paths are rooted at /feed when no rowid is given and at the document root
            // otherwise; rowid is read again from the context here rather than taken from rowId.
            if (FeatureChecker.tG(context.ES("rowid")))
            {
                rootPrefix = "/feed";
            }
            else
            {
                rootPrefix = "";
            }
             string root = rootPrefix;
            paths.V(root + "/entry@etag", "etag");
            paths.V(root + "/entry/link@href", "rowlink");
            paths.V(root + "/entry/id", "rowid");
            this.writer.j(paths, root + "/entry", true);
            this.writer.V(true);
            this.buffer = new ResponseBuffer();
            // WriteBlock uses buffer and writer, so both are set up before the request is sent
            // here.
            k(HttpMethods.Q, null, authorization, url, "3.0", this);
            // A stored error stops the method before writer.G, so G runs only after a request with
            // no captured error.
            if (this.pendingError != null)
            {
                throw this.pendingError;
            }

            this.writer.G();
        }

        public  void HandleResultSet(EntryList<FeedEntry> results)
        {
        }

        /// <summary>
        /// Called with the context holding the current entry. A value under the unnamed ""
        /// attribute is copied to ggl:rowid and then cleared with EH. Every gsx: name in
        /// xml:repeatelementorder is added to ggl:columnorder from just past its colon, so
        /// "gsx:age" gives offset 4 and adds "age". Ei is called last, after the entry has been
        /// changed.
        /// </summary>
        public  void ProcessQueryEntry(RequestContext context)
        {
             FeedEntry entry = context.Eo();
            if (!FeatureChecker.tG(entry.EG("")))
            {
                entry.vJ("ggl:rowid", entry.EG(""));
                entry.EH("");
            }

             int index = 0;
            while (index < entry.Ea("xml:repeatelementorder"))
            {
                 string column;
                if (entry.vo("xml:repeatelementorder", index).StartsWith("gsx:"))
                {
                    column = entry.vo("xml:repeatelementorder", index);
                    entry.vR("ggl:columnorder", StringHelper.D(column, column.IndexOf(":") + 1));
                }
                index += 1;
            }

            context.Ei();
        }

        private  void QueryVisualizationApi(RequestContext context, string visApiLink, string query, string authorization)
        {
             // visApiLink must already carry a query string, since the query is appended with
             // "&tq=".
             string requestUrl = visApiLink + "&tq=" + FeatureChecker.tq(query);
             string response = this.r(HttpMethods.Q, null, authorization, requestUrl);
            if (!FeatureChecker.tG(response))
            {
                // response is reassigned before the try, so the error text built in the catch
                // holds this cut text rather than the raw reply. ToStrictJson runs outside the
                // try, so its exceptions are not rewrapped.
                response = StringHelper.I(response, 39, response.Length - 2);
                 string json = this.ToStrictJson(response);
                try
                {
                    this.jsonClient = new QueryClient();
                    this.jsonClient.t(true);
                    this.jsonClient.U("CacheContent=true");
                    this.jsonClient.U("ReturnRawString=false");
                    this.jsonClient.e(json);
                     string status = this.ReadJsonValue("/json/", "status");
                    if (StringHelper.N(status, "error"))
                    {
                         string message = this.ReadJsonValue("/json/errors/[1]/", "message");
                         string detail = this.ReadJsonValue("/json/errors/[1]/", "detailed_message");
                        throw new GoogleApiException(message + ": " + detail);
                    }
                    this.jsonClient.r("/json/table/cols/");
                     TextBuilder columnBuilder = new TextBuilder();
                     int columnCount = this.jsonClient.i();
                     string[] columnLabels = new string[columnCount];
                     int column = 0;
                    while (column < columnCount)
                    {
                        // Spaces are removed from labels, which become attribute names: "First
                        // Name" is set as gsx:FirstName.
                        columnLabels[column] = this.ReadJsonValue("/json/table/cols/[" + (column + 1) + "]/", "label").Replace(" ", "");
                        columnBuilder.bb(this.ReadJsonValue("/json/table/cols/[" + (column + 1) + "]/", "id") + ":" + columnLabels[column] + ", ");
                        column += 1;
                    }
                     // The last two characters, the trailing ", ", are dropped, so "A:Name, B:Age,
                     // " becomes "A:Name, B:Age"; an empty builder gives length 0.
                     string columnIds = StringHelper.Y(columnBuilder, 0, (columnBuilder.t() > 0) ? (columnBuilder.t() - 2) : 0);
                    this.jsonClient.r("/json/table/rows/");
                     int rowCount = this.jsonClient.i();
                    for (int row = 0; row < rowCount; row = row + 1)
                    {
                         TextBuilder contentBuilder = new TextBuilder();
                        for (int cell = 0; cell < columnLabels.Length; cell += 1)
                        {
                             // The formatted value f is preferred. When f is not given, including
                             // when ReadJsonValue fails and returns "", the raw value v is used.
                             string cellValue = this.ReadJsonValue("/json/table/rows/[" + (row + 1) + "]/c/[" + (cell + 1) + "]/", "f");
                            if (FeatureChecker.tG(cellValue))
                            {
                                cellValue = this.ReadJsonValue("/json/table/rows/[" + (row + 1) + "]/c/[" + (cell + 1) + "]/", "v");
                            }
                            // content lists only cells that have a value, but a gsx: attribute is
                            // set for every column, empty ones included.
                            if (!FeatureChecker.tG(cellValue))
                            {
                                contentBuilder.bb(columnLabels[cell] + ":" + cellValue + ", ");
                            }
                            context.uG("gsx:" + columnLabels[cell], cellValue);
                        }
                        context.uG("columnids", columnIds);
                        context.uG("content", StringHelper.Y(contentBuilder, 0, (contentBuilder.t() > 0) ? (contentBuilder.t() - 2) : 0));
                        this.t("Google worksheet query result " + (row + 1), null);
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure in the try, including the status error raised above, is
                    // rewrapped with the trimmed response on a new line.
                    throw new GoogleApiException(ex.Message + "\r\n" + response);
                }
            }
        }

        public  void BeginRow(int level, string name)
        {
        }

        public  void WriteAttribute(string name, int level, string value)
        {
        }

        public  void WriteNamedValue(int level, string name)
        {
        }

        public  void EndSection(int level)
        {
        }

        public  void WriteMarkup(int level, string markup)
        {
        }

        public  void WriteProperty(string name, string value)
        {
        }

        public  void WriteFlags(string name, bool[] flags)
        {
        }

        public  void WriteBinary(byte[] data, string name, string type, string encoding, bool[] flags)
        {
        }

        public  void WriteText(string text)
        {
        }

        public  void WriteLink(string name, string href, string rel, string type, string title, bool closed)
        {
        }

        public  void CloseElement(int level)
        {
        }

        public  void WriteCounted(string name, int count, string value)
        {
        }

        public  void OpenElement(int level, string name, string value)
        {
        }

        /// <summary>
        /// Only kind 1 is handled, and other kinds are ignored. Each block is appended to buffer,
        /// and buffer.D() is then handed to writer.h. A GoogleSheetsException is parked in
        /// pendingError for QueryListFeed to rethrow, while any other exception propagates.
        /// </summary>
        public  void WriteBlock(int kind, long position, int length, byte[] data)
        {
            if (kind == 1)
            {
                try
                {
                    this.buffer.A(data);
                    this.writer.h(this.buffer.D());
                }
                catch (GoogleSheetsException ex)
                {
                    this.pendingError = ex;
                }
            }
        }

        public  string GetDescription()
        {
             return "";
        }

        /// <summary>
        /// Reads the value at path + property. A missing path or any other failure yields "", so
        /// callers cannot tell a missing value from an empty one; callers pass a full path on every
        /// call.
        /// </summary>
        private  string ReadJsonValue(string path, string property)
        {
             string value = "";
            try
            {
                this.jsonClient.r(path + property);
                value = this.jsonClient.J();
            }
            catch (System.Exception)
            {
            }

             string result = value;
            return result;
        }

        /// <summary>
        /// Rewrites the loose visualization JSON: single quotes become double quotes, and "[,"
        /// becomes "["",", so an omitted first array element becomes an empty string. The text is
        /// cut at "," by gL, the pieces are rejoined with ",", and AppendJsonPart quotes any bare
        /// key in each piece.
        /// </summary>
        private  string ToStrictJson(string text)
        {
             TextBuilder builder = new TextBuilder();
             string[] parts = FeatureChecker.gL(text.Replace("'", "\"").Replace("[,", "[\"\","), ",");
            this.AppendJsonPart(builder, parts[0]);
             int index = 1;
            while (index < parts.Length)
            {
                builder.bb(",");
                this.AppendJsonPart(builder, parts[index]);
                index += 1;
            }

             string result = builder.ToString();
            return result;
        }

        /// <summary>
        /// Text before the first colon counts as a key when that colon is past position 0 and no
        /// double quote comes before it. Leading { } [ ] characters are kept, the rest of the key
        /// is quoted, and the text after the colon goes through a recursive call, so "{c:{v:1}"
        /// becomes {"c":{"v":1}. If every character before the colon is a bracket, nothing is
        /// appended for the piece.
        /// </summary>
        private  void AppendJsonPart(TextBuilder builder, string part)
        {
            if (FeatureChecker.tG(part))
            {
                return;
            }

             int colon = part.IndexOf(":");
             int quote = part.IndexOf("\"");
            if ((colon > 0) && ((quote < 0) || (quote > colon)))
            {
                 int position = 0;
                while (position < colon)
                {
                    if (!this.IsStructuralChar(part[position]))
                    {
                        builder.bb(StringHelper.I(part, 0, position)).bb("\"").bb(StringHelper.I(part, position, colon)).bb("\"").bb(":");
                        this.AppendJsonPart(builder, StringHelper.D(part, colon + 1));
                        break;
                    }

                    position += 1;
                }
            }
            else
            {
                // A piece with no colon, or with a quote before its colon as in "\"12:30\"", has
                // no key to quote and is copied unchanged.
                builder.bb(part);
            }
        }

        private  bool IsStructuralChar(char value)
        {
             bool result;
             char current = value;
            switch (current)

            {
            case '{':
                {
                    result = true;
                    break;
                }

            case '}':
                {
                    result = true;
                    break;
                }

            case '[':
                {
                    result = true;
                    break;
                }

            case ']':
                {
                    result = true;
                    break;
                }

            default:
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
    }
}
