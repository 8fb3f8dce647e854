/*
 * Sends one HTTP request described by the operation context and turns the response into rows, for
 * either the classic XML API or the JSON REST API, chosen by the 'classic' input. qT sets up both
 * parsers, sends the request, and feeds streamed body chunks from T into the active parser, while
 * J passes the Content-Type header along. The parsers receive this object through g, and B either
 * gathers error text into errorMessage or counts rows and writes the 'rows@next' paging marker. qT
 * sets hasError and isRestError before a parse so that B takes the right branch, and it checks B's
 * findings afterwards.
 */
using System;

namespace bp220M
{
    internal class ApiRequestRunner : IOperation, IRowHandler, IResponseListener, IStatusListener, vd
    {
        private XmlResponseParser classicParser = null;
        private JsonResponseParser jsonParser = null;
        /// <summary>
        /// -1 means no cap on rows; every limit test below also passes when limit is -1.
        /// </summary>
        private int limit = -1;

        private int rowCount = 0;
        private int resultsSoFar = 0;
        private int skippedCount = 0;
        /// <summary>
        /// Stays true until the classic page is found full; while true, every counted classic row
        /// reaches context.Hr().
        /// </summary>
        private bool pagePending = true;
        /// <summary>
        /// Set by B for classic error codes 10004 and 10007; qT then lets a Failure Ack pass when
        /// the query is sliced.
        /// </summary>
        private bool ignorableError = false;
        private TextBuilder errorMessage = new TextBuilder();
        private bool hasError = false;
        private bool isClassic = false;
        /// <summary>
        /// Holds 11002 after such a row is seen, so the next full classic page writes a 'rows@next'
        /// marker; it goes back to -1 once the marker is written.
        /// </summary>
        private int lastErrorCode = -1;
        /// <summary>
        /// -1 until known: classic mode sets it in qT, and JSON mode reads it from the parser on
        /// the first row.
        /// </summary>
        private int pageSize = -1;
        /// <summary>
        /// While true, classic rows are discarded until the row whose transactionid matches the
        /// 'previousId' input has passed.
        /// </summary>
        private bool seekingPrevious = true;
        /// <summary>
        /// An eH caught in T while the body streams; qT rethrows it after the request returns.
        /// </summary>
        private System.Exception streamError = null;
        private Utf8Buffer chunk = new Utf8Buffer();
        private bool isRestError = false;
        private Utf8Buffer responseData = new Utf8Buffer();

        /// <summary>
        /// Per-row callback with exclusive paths. When hasError is set, the row is error content
        /// and becomes message text. Error code 10002 throws at once, and 11002 is only remembered.
        /// Any other row is counted as data.
        /// </summary>
        public void B(OperationContext context)
        {
            string transactionId = null;
            string previousId = null;
            string nextId = null;
            int errorCode = -1;
            string shortMessage = null;
            string longMessage = null;

            if (hasError)
            {
                if (isRestError)
                {
                    // REST errors prefer the 'error'/'error_description' pair; 'name'/'message' is
                    // used only when Ad.dw holds for 'error'. Either way the text is appended as
                    // 'first => second'.
                    if (!Ad.dw(context.HJ().HF("error")))
                    {
                        errorMessage.DH(context.HJ().HF("error"));
                        errorMessage.DH(" => ");
                        errorMessage.DH(context.HJ().HF("error_description"));
                    }
                    else if (!Ad.dw(context.HJ().HF("name")))
                    {
                        errorMessage.DH(context.HJ().HF("name"));
                        errorMessage.DH(" => ");
                        errorMessage.DH(context.HJ().HF("message"));
                    }
                }
                else
                {
                    errorCode = Ad.sJ(context.HJ().HF("errorcode"), -1);
                    // 10004 and 10007 mark errors that qT may disregard for sliced queries; the
                    // message is still built.
                    if (errorCode == 10004 || errorCode == 10007)
                    {
                        ignorableError = true;
                    }
                    shortMessage = Ad.sb(context.HJ().HF("shortmessage"), "");
                    longMessage = Ad.sb(context.HJ().HF("longmessage"), "");
                    // Only the first classic error row writes a message; later Errors rows leave
                    // it unchanged.
                    if (errorMessage.w() == 0)
                    {
                        // The middle piece is '. ' when the text so far does not end in '.',
                        // otherwise a single space. For example, short 'Invalid date' and long
                        // 'Use ISO format' give 'Invalid date. Use ISO format'.
                        errorMessage.DH((!shortMessage.Equals("") ? shortMessage : "")).DH((errorMessage.w() > 0 && errorMessage.R(errorMessage.w() - 1) != '.' ? ". " : " ")).DH((!longMessage.Equals("") ? longMessage : ""));
                    }
                }
            }
            else if (Ad.sJ(context.HJ().HF("errorcode"), -1) == 10002)
            {
                shortMessage = Ad.sb(context.HJ().HF("shortmessage"), "");
                longMessage = Ad.sb(context.HJ().HF("longmessage"), "");
                if (errorMessage.w() == 0)
                {
                    errorMessage.DH((!shortMessage.Equals("") ? shortMessage : "")).DH((errorMessage.w() > 0 && errorMessage.R(errorMessage.w() - 1) != '.' ? ". " : " ")).DH((!longMessage.Equals("") ? longMessage : ""));
                }
                // Code 10002 ends the whole request with a '500' error even though hasError is
                // false.
                throw new Kg("500", errorMessage.ToString());
            }
            else if (Ad.sJ(context.HJ().HF("errorcode"), -1) == 11002)
            {
                // The row is not counted; the stored code makes the next full classic page emit
                // its marker.
                lastErrorCode = Ad.sJ(context.HJ().HF("errorcode"), -1);
            }
            else
            {
                // Counted first; the seeking branch undoes the count for skipped rows.
                rowCount++;

                if (isClassic)
                {
                    transactionId = null;
                    previousId = context.Hm("previousId");
                    if (Ad.dw(previousId))
                    {
                        seekingPrevious = false;
                    }
                    if (!Ad.dw(context.HJ().HF("transactionid")))
                    {
                        transactionId = context.HJ().HF("transactionid");
                    }

                    if (seekingPrevious)
                    {
                        if (Ad.su(previousId, transactionId))
                        {
                            seekingPrevious = false;
                        }
                        // This also runs for the matching row itself, because seekingPrevious was
                        // cleared just above, so kept rows start with the one after previousId.
                        rowCount--;
                        skippedCount++;
                    }
                    else
                    {
                        // Skipped rows count toward the page only for a 100-row page; a shorter
                        // page trimmed by the limit counts just the kept rows.
                        if (pageSize != 100) skippedCount = 0;
                        // Example: with pageSize 100 and 3 skipped rows, the 97th kept row gives
                        // 97 + 3 == 100, so the page is full if resultsSoFar + 97 stays within the
                        // limit.
                        if (rowCount + skippedCount == pageSize && (rowCount + resultsSoFar <= limit || limit == -1))
                        {
                            pagePending = false;
                            if (lastErrorCode == 11002 && (rowCount + resultsSoFar < limit || limit == -1))
                            {
                                lastErrorCode = -1;
                                // Marker format is total|timestamp|transactionId|skipped; for
                                // example, resultsSoFar 100 with 97 kept and 3 skipped gives
                                // '197|<timestamp>|<id>|3'.
                                context.sn("rows@next", (rowCount + resultsSoFar) + "|" + context.HJ().HF("timestamp") + "|" + transactionId + "|" + skippedCount);
                            }
                            context.Hr();
                        }
                        // Once pagePending is cleared, later classic rows in this response no
                        // longer reach context.Hr().
                        if (pagePending)
                        {
                            context.Hr();
                        }
                    }
                }
                else
                {
                    if (pageSize == -1)
                    {
                        // Taken from jsonParser on the first JSON row and kept for the rest of the
                        // response.
                        pageSize = jsonParser.J().mP();
                    }
                    // Unlike the classic test, this limit check is strict: with limit 200 and
                    // resultsSoFar 100, a 100-row page gives 200, which is not below 200, so no
                    // marker is written.
                    if (rowCount == pageSize && (rowCount + resultsSoFar < limit || limit == -1))
                    {
                        // '__next_id__' comes from the paging path mapped in qT; '__next_link__'
                        // is the fallback.
                        nextId = context.HJ().mo("__next_id__", 0) ?? context.HJ().mo("__next_link__", 0);
                        if (!Ad.dw(nextId))
                        {
                            // The REST marker is "total|nextId" (or "total|next link"). It is written
                            // only when the page is full and next_id or a next link is present.
                            context.sn("rows@next", (rowCount + resultsSoFar) + "|" + nextId);
                        }
                    }
                    // Every JSON row reaches context.Hr(), whether the page is full or not.
                    context.Hr();
                }
            }
        }

        /// <summary>
        /// Builds the client and parsers, sends the request, and then parses the captured body.
        /// Error detection relies on flags set before each parse so that B takes its error branch.
        /// </summary>
        public void qT(OperationContext context)
        {
            HttpRequestSettings settings = new HttpRequestSettings(context.HD());
            HttpRequestClient client = new HttpRequestClient(settings);
            settings.nF("application/json");

            client.B(this);
            // Classic mode depends only on Ad.dw of the 'classic' input, not on its value.
            isClassic = !Ad.dw(context.Hm("classic"));
            string requestType = context.Hm("requesttype");

            jsonParser = new JsonResponseParser(context);
            jsonParser.t(true);
            jsonParser.g(this);

            classicParser = new XmlResponseParser(context);
            classicParser.N(true);
            classicParser.g(this);

            // limit and page information
            if (!Ad.dw(context.Hm("limit"))) { limit = int.Parse(context.Hm("limit")); }
            // As with limit above, int.Parse throws on non-numeric text.
            if (!Ad.dw(context.Hm("resultsSoFar"))) { resultsSoFar = int.Parse(context.Hm("resultsSoFar")); }

            string repeatXpath = context.Hm("repeatElementXpath");
            // turn off the data aggregation and Next_Page stuff when using the Classic API
            if (isClassic)
            {
                vbm<string> repeatElements = new vbm<string>();
                repeatElements.Add(repeatXpath);
                // The Errors element is also repeated, so classic error rows reach B.
                repeatElements.Add("/Envelope/Body/TransactionSearchResponse/Errors");
                if (limit == -1)
                {
                    pageSize = 100;
                }
                else
                {
                    // Example: limit 250 and resultsSoFar 200 give 50; with no limit the page is
                    // 100.
                    pageSize = (limit - resultsSoFar < 100 ? limit - resultsSoFar : 100);
                }
                classicParser.t(null, repeatElements, true);
            }
            else
            {
                // aggregated elements
                OrderedMap aggregates = new OrderedMap();
                // aggregatexpaths and aggregatenames are paired by index.
                for (int index = 0; index < context.Hs("aggregatexpaths"); index++)
                    aggregates.b(context.sJ("aggregatexpaths", index), context.sJ("aggregatenames", index));
                jsonParser.h(aggregates);

                // paging from next_id
                OrderedMap pagingPaths = new OrderedMap();
                // Maps the response's next_id to '__next_id__', which B reads when a page is full.
                pagingPaths.b("/json/next_id", "__next_id__");
                jsonParser.c(true);

                vbm<string> subRepeatElements = new vbm<string>();
                for (int index = 0; index < context.Hs("subrepeatelements"); index++)
                    subRepeatElements.Add(context.sJ("subrepeatelements", index));
                jsonParser.O(subRepeatElements);
                jsonParser.M(pagingPaths, repeatXpath, true);
            }

            string responseText = "";
            try
            {
                // A requesttype outside these four cases sends no request.
                switch (requestType)
                {
                    case "GET":
                        settings.nj("Bearer " + context.Hm("accesstoken"));
                        client.d();
                        break;
                    case "POST":
                        client.w(context.Hm("postdata"));
                        // Classic POSTs carry no bearer header; GET, DELETE and PUT always do.
                        if (!isClassic)
                            settings.nj("Bearer " + context.Hm("accesstoken"));
                        client.c();
                        break;
                    case "DELETE":
                        settings.nj("Bearer " + context.Hm("accesstoken"));
                        client.m();
                        break;
                    case "PUT":
                        settings.nj("Bearer " + context.Hm("accesstoken"));
                        client.e();
                        break;
                }
            }
            catch (eH ex)
            {
                // re-throw empty responses and any SOAP-ENV:Faults
                responseText = responseData.h();
                // Empty bodies and SOAP faults are rethrown unchanged.
                if (Ad.dw(responseText) || responseText.Contains("SOAP-ENV:Fault"))
                {
                    throw ex;
                }

                // HTTP 404 is returned instead of 200 with an error if there are no records to pull
                if (client.s() == 404 && responseText.Contains("Requested resource ID was not found"))
                {
                    // Not-found responses are kept as errors without throwing; the parse below
                    // sends the body through B's classic error branch, since isRestError stays
                    // false.
                    hasError = true;      // This is handled in the Errors Callback
                }
                else
                {
                    hasError = true;
                    isRestError = true;

                    // hasError and isRestError are set first so that this parse reaches B's REST
                    // branch and fills errorMessage, which the thrown error carries.
                    jsonParser.Q(responseText, "/json");
                    throw ErrorMessageCatalog.K("500", errorMessage.ToString(), new object[0]);
                }
            }
            finally
            {
                // Runs on every path, including the rethrows above.
                client.v();
            }

            // A 200 answer is read too, for its Ack: a classic Failure comes back with status 200.
            if (Ad.dw(responseText)) responseText = responseData.h();

            // An error caught during streaming surfaces here, after the finally block has run.
            if (streamError != null) throw (eH)streamError;

            if (responseText.Contains("The transaction id is not valid"))
            {
                // This case is exempted from the throw at the end of qT.
                hasError = true;
            }

            // all errors are now handled in callbacks
            if (isClassic)
            {
                classicParser.b();
            }
            else
            {
                jsonParser.d();
            }


            // handle XML error on 200
            if (responseText.Contains("<Ack xmlns=\"urn:ebay:apis:eBLBaseComponents\">Failure</Ack><"))
            {
                hasError = true;

                vbm<string> errorPaths = new vbm<string>();
                errorPaths.Add("/Envelope/Body/TransactionSearchResponse/Errors");
                errorPaths.Add("/Envelope/Body/GetTransactionDetailsResponse/Errors");
                errorPaths.Add("/Envelope/Body/GetBalanceResponse/Errors");
                // Parsing the text again with only the Errors paths sends each error through B,
                // which builds errorMessage and may set ignorableError.
                classicParser.k(responseText, null, errorPaths, true);

                // Check if NextPage execution is set to true
                bool querySliced = Ad.sm(context.Hm("_querysliced"), false);

                // If the current execution query slice isnt the last one we can ignore this error as
                // its ok for this API to find no results on a request. We disregard this response but still 
                // iterate through the params until we find one that returns results for a better perf.
                if (!querySliced || !ignorableError)
                {
                    // An invalid transaction id never throws here, whether the query is sliced or
                    // not.
                    if (!errorMessage.ToString().Contains("The transaction id is not valid"))
                    {
                        throw ErrorMessageCatalog.K("500", errorMessage.ToString(), new object[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Reports hasError to the caller after the run.
        /// </summary>
        public bool M()
        {
            bool result = hasError;
            return result;
        }

        public string qX()
        {
            string result = null;
            return result;
        }

        public void W(vbm<ScriptItem> items)
        {
        }

        public void o(int code, string text)
        {
        }

        public void y(string name, int code, string text)
        {
        }

        public void H(int code, string text)
        {
        }

        public void y(int code)
        {
        }

        public void D(int code, string text)
        {
        }

        public void J(string name, string value)
        {
            // Only Content-Type is used, and it is forwarded to the active parser; other headers
            // are ignored.
            if (Ad.su(name, "Content-Type"))
            {
                if (isClassic)
                {
                    classicParser.i(value);
                }
                else
                {
                    jsonParser.M(value);
                }
            }
        }

        public void I(int code, string text, string detail)
        {
        }

        public void n(string name, bool[] flags)
        {
        }

        public void l(string first, string second, string third, string fourth, string fifth, bool flag)
        {
        }

        public void T(byte[] data, string name, string type, string path, bool[] flags)
        {
        }

        public void I(string text)
        {
        }

        public void o(int code)
        {
        }

        public void o(string name, int code, string text)
        {
        }

        public void T(int kind, long position, int length, byte[] data)
        {
            // Only kind 1 is handled; other kinds are dropped.
            if (kind == 1)
            {
                try
                {
                    // chunk is passed to responseData before this call's data goes into chunk, so
                    // responseData receives chunk as the previous callback left it, and only while
                    // responseData.j() is below 1024.
                    if (responseData.j() < 1024)
                        responseData.O(chunk);
                    chunk.w(data);
                    if (isClassic)
                    {
                        classicParser.v(chunk.h());
                    }
                    else
                    {
                        jsonParser.U(chunk.h());
                    }

                }
                catch (eH ex)
                {
                    // Stored rather than thrown from the callback; qT rethrows it after the
                    // request.
                    streamError = ex;
                }
            }
        }
    }
}
