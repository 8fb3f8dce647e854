/*
 * Sends one HTTP request to the API for an OperationContext and hands the reply to one of two
 * parsers. GF builds the RequestSettings and HttpExchange, passes itself to the exchange through
 * request.p(this), creates either a HomeJsonParser or a JsonRowReader depending on
 * useJsonHomeParser, then picks the request method from the requesttype property. Byte chunks
 * reaching F(int, long, int, byte[]) are written to attachmentStream and, while responseBuffer.H()
 * is below 1024, to responseBuffer; IsNotFound reads that buffer. Character chunks reaching r go
 * to whichever parser GF created. Once the request is done, GF rethrows any error F stored and
 * otherwise finishes the chosen parser.
 */
using EvdeFen.Data;
using System;
using EvdeFen.Sql;

namespace bs220P
{
    /// <summary>
    /// Smartsheet EvdeFen Driver methods For The Home Object, the Root of our ADO.NET Object Model.
    /// </summary>
    internal class ApiCallOperation : eD, RB, RV, VO
    {
        /// <summary>
        /// GF sets this and r reads it, so characters always go to the parser GF created; the other
        /// parser field stays null.
        /// </summary>
        private bool useJsonHomeParser = false;
        /// <summary>
        /// GF replaces it before any request runs, because F writes every handled chunk into it.
        /// </summary>
        private AttachmentContent attachmentStream = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiCallOperation"/> class.
        /// </summary>
        public ApiCallOperation() : base() { }

        /// <summary>
        /// Execute a query that returns a json home object containing information about the entire API.
        /// </summary>
        /// <param name="c">The connection object</param>
        public void GF(OperationContext c)
        {
            // This has to come before the request methods below, since F writes into this stream.
            attachmentStream = new AttachmentContent("UTF8", this);
            RequestSettings hr = new RequestSettings(c.PP());
            request = new HttpExchange(hr);
            // The exchange gets this object, whose callbacks in the Parsing region receive the
            // reply, before any request method is called.
            request.p(this);
            // g is the class constant "application/json".
            hr.Rp(g);
            String postData;
            // The string "Bearer " plus the accesstoken property goes to hr.q only when WK.hq
            // returns false for that property.
            bool flag = WK.hq(c.Pt("accesstoken"));
            if (!flag) hr.q("Bearer " + c.Pt("accesstoken"));
            // postData is kept because the POST branch below passes it to request.j a second time.
            postData = c.Pt("postdata");
            flag = WK.hq(postData);
            if (!flag) request.j(postData);

            // The flag defaults to false, so a missing or unparsable value selects the JsonRowReader branch,
            // not the HomeJsonParser parser.
            useJsonHomeParser = WK.hB(c.Pt("useJsonHomeParser"), false);
            flag = !useJsonHomeParser;
            if (!flag)
            {
                homeParser = new HomeJsonParser(c);
                homeParser.q("");
            }
            else
            {
                jsonReader = new JsonRowReader(c);
                jsonReader.O(false);
                // A true isinfo property adds JsonRowReader.aga to the reader's settings.
                flag = !WK.hB(c.Pt("isinfo"), false);
                if (!flag) jsonReader.W(JsonRowReader.aga);
                jsonReader.D(true);
                jsonReader.C(true);
                // Aggregate paths and names are paired by position; see GetAggregateMap.
                jsonReader.I(this.GetAggregateMap(c, "aggregatexpaths", "aggregatenames"));
                jsonReader.M(true);
                jsonReader.V("application/json;charset=UTF-8");
                flag = WK.hq(c.Pt("subJsonPath"));
                if (!flag) jsonReader.s(c.Pt("subJsonPath"));
                // This checks only for null, unlike the other optional properties, which go
                // through WK.hq.
                flag = c.Pt("jsonpath") == null;
                // The jsonpath property is split on ';' before WK.sY, and the element map pairs
                // the elementmap:path and elementmap:name entries.
                if (!flag) jsonReader.q(this.GetAggregateMap(c, "elementmap:path", "elementmap:name"), WK.sY(WK.jP(c.Pt("jsonpath"), ";")), true);
            }

            String requestType;
            bool parseResponse = true;

            requestType = c.Pt("requesttype");
            // When GetDataByCSV matches "true", no request is sent, but the error check and the
            // parse step below still run.
            flag = !WK.hf(c.Pt("GetDataByCSV"), "true");
            if (!flag)
            {
                //do nothing
            }
            else
            {
                // For GET, a ProviderException counts as an empty result when IsNotFound holds
                // (status 404 and "Not Found" in the buffered body), so parseResponse turns false
                // and nothing is parsed. Any other ProviderException is rethrown. request.O() runs
                // in every case.
                flag = !requestType.Equals("GET");
                if (!flag)
                {
                    try { request.q(); }
                    catch (ProviderException ex) { flag = !IsNotFound(); if (!flag) parseResponse = false; else throw ex; /* continue processing */ }
                    finally { request.O(); }
                }
                else
                {
                    flag = !requestType.Equals("POST");
                    // For POST, postData is passed to request.j again before request.a().
                    if (!flag) { request.j(postData); request.a(); }
                    else
                    {
                        flag = !requestType.Equals("DELETE");
                        if (!flag)
                        {
                            // For DELETE, a not-found reply becomes RYL("A row with that key was
                            // not found") and is not treated as an empty result.
                            try { request.f(); }
                            catch (ProviderException ex) { flag = !IsNotFound(); if (!flag) throw new RYL("A row with that key was not found"); else throw ex; }
                            finally { request.O(); }
                        }
                        else
                        {
                            flag = !requestType.Equals("PUT");
                            if (!flag)
                            {
                                // PUT handles a not-found reply the same way DELETE does.
                                try { request.N(); }
                                catch (ProviderException ex) { flag = !IsNotFound(); if (!flag) throw new RYL("A row with that key was not found"); else throw ex; }
                                finally { request.O(); }
                            }
                            else
                            {
                                flag = !requestType.Equals("FileUpload");
                                // For FileUpload, the SQL column values supply name, filepath and
                                // contentencoded. name is required. filepath is used before
                                // contentencoded, and if both are missing a 500 error naming both
                                // is thrown. Any other requesttype sends nothing and goes straight
                                // to the checks below.
                                if (!flag)
                                {
                                    byte[] data = null;
                                    Rzh<string, string> attributes = GetColumnValues(c);
                                    flag = WK.hq(attributes.U("name"));
                                    if (!flag)
                                    {
                                        flag = WK.hq(attributes.U("filepath"));
                                        if (!flag)
                                            request.q("file", attributes.U("name"), Mh.C(c, attributes.U("filepath"), 2));
                                        else
                                        {
                                            flag = WK.hq(attributes.U("contentencoded"));
                                            if (!flag)
                                            {
                                                data = WK.sh(attributes.U("contentencoded"));
                                                request.q("file", attributes.U("name"), data);
                                            }
                                            else
                                                throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", "FilePath or ContentEncoded");
                                        }
                                        // The upload is sent only after the file part has been
                                        // added, and request.O() runs even if the upload fails.
                                        try { request.Q("upload"); }
                                        finally { request.O(); }
                                    }
                                    else
                                        throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", "Name");
                                }
                            }
                        }
                    }
                }
            }

            // Only F sets error, when writing a chunk fails. It is rethrown here so that a failure
            // inside the callback reaches the caller.
            flag = error == null;
            if (!flag) throw new ProviderException("", WK.sO(error));

            // parseResponse is false only after a GET that ended in a not-found reply.
            flag = !parseResponse;
            if (!flag)
            {
                flag = !useJsonHomeParser;
                // Finishes the parser GF created above. This is the other place, after r, that
                // depends on useJsonHomeParser.
                if (!flag) homeParser.B(); else jsonReader.l();
            }
        }
        /// <summary>
        /// Reads the SqlParser stored under "query" and maps each column name, lowercased, to the
        /// string form of its evaluated value expression's original value. For example, a column
        /// Name = 'a.txt' is stored under "name".
        /// </summary>
        private Rzh<string, string> GetColumnValues(OperationContext c)
        {
            SqlParser sp = (SqlParser)c.PJ("query");
            SqlCollection<SqlColumn> cols = sp.GetStatement().GetColumns();

            var attributes = new Rzh<string, string>();
            using (var e = cols.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var c1 = e.Current;
                    attributes.n(c1.GetColumnName().ToLower(), c1.GetValueExpr().Evaluate().GetOriginalValue().ToString());
                }
            }
            return attributes;
        }
        /// <summary>
        /// Returns true only when request.U() equals 404 and the text from responseBuffer.p() is
        /// non-null and contains "Not Found". It depends on F having filled responseBuffer.
        /// </summary>
        private bool IsNotFound() { String errorMessage = responseBuffer.p(); return request.U() == 404 && errorMessage != null && errorMessage.Contains("Not Found"); }
        /// <summary>
        /// Pairs entry i of the first indexed property with entry i of the second, for as many
        /// entries as c.PX reports for the first. For example, two aggregatexpaths entries take
        /// entries 0 and 1 of aggregatenames as their names.
        /// </summary>
        private CxL GetAggregateMap(OperationContext c, String xPopFieldName, String nameFieldName)
        {
            CxL aggFieldMap = new CxL();
            for (int i = 0; i < c.PX(xPopFieldName); i++)
            {
                aggFieldMap.B(c.Xu(xPopFieldName, i), c.Xu(nameFieldName, i));
            }
            return aggFieldMap;
        }
        /// <summary>
        /// Getter for NextState property.
        /// </summary>
        /// <returns>
        /// Always null.
        /// </returns>
        public string GQ() { return null; }

        #region Parsing

        /// <summary>
        /// These callbacks do nothing. Only F and r below act on received data.
        /// </summary>
        public void L(int depth, String value) { }
        public void o(string depth, int value, String text) { }
        public void P(int depth, String value) { }
        public void o(int depth) { }
        public void J(int depth, String text) { }
        public void u(String value, String text) { }
        public void b(int depth, String value, String text)
        {
        }
        public void h(string text, bool[] state) { }
        public void y(string ptext, String attr_name, String attr_value, String text, String evdefen, bool state) { }
        public void F(byte[] data, String ptext, String pattr_name, String pattr_value, bool[] state) { }
        public void b(String text) { }
        public void L(int text) { }
        public void L(String eln, int attrPos, String attrVal) { }
        public void F(int bcount, long coffset, int SizeLoaded, byte[] b)
        {   // written to grab Attachments
            // Only chunks with bcount equal to 1 are handled; all others are ignored.
            if (bcount == 1)
            {
                try
                {
                    // responseBuffer takes a chunk only while responseBuffer.H() is below 1024,
                    // but attachmentStream takes every handled chunk. A failure is stored in error
                    // instead of being thrown, and GF rethrows it after the request.
                    if (responseBuffer.H() < 1024) responseBuffer.s(b);
                    attachmentStream.W(b, 0, b.Length);
                }
                catch (System.Exception e) { error = e; }
            }
        }
        // rather than use a stream reader, we get the loaded chars here
        public void r(char[] charb, int start, int length)
        {
            // Uses the same flag GF used to choose a parser, so the parser called here is never
            // the null one.
            if (!useJsonHomeParser) jsonReader.g(charb, start, length);
            else homeParser.S(charb, start, length);
        }
        #endregion
        public static readonly String g = "application/json", ddz = "text/csv";
        private JsonRowReader jsonReader = null;
        private JsonEventParser homeParser = null;
        private HttpExchange request = null;
        private System.Exception error = null;
        /// <summary>
        /// IsNotFound reads this buffer through responseBuffer.p().
        /// </summary>
        private ByteBuffer responseBuffer = new ByteBuffer();
    }
}
