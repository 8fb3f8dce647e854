/*
 * Request handlers that call a company-scoped REST API over HTTP, plus an XML event handler that
 * turns its replies into node trees. UpdateObjectHandler first reroutes itself through
 * RecordCounterOperation. When called back, it either reads one entity by Id and posts an update
 * built from the returned nodes, or runs a query and builds one batch item per returned node.
 * UploadAttachmentHandler sends a file and its metadata as a multipart body, then copies fields of
 * the JSON reply into the context through its row callback. VoidInvoiceHandler posts a small JSON
 * body, and XmlNodeExtractor collects elements below a given root and element path into nested
 * XmlTreeNode lists that the update handler reads.
 */
namespace rno220O {
    /// <summary>
    /// URL:  /v3/company/{realmId}/{entity}/{entityId}
    /// </summary>
    internal class UpdateObjectHandler : ServiceOperationBase, IRequestHandler {
        /// <summary>
        /// Runs only when the caller flags the call as coming from the record counter; otherwise it
        /// hands itself, wrapped in RecordCounterOperation, back to the context and returns without sending anything.
        /// </summary>
        public void br(OperationContext context) {
            ServiceOperationBase.HttpExchange request;
            bool fromRecordCounter = dK.To(context.jd("FROMRECORDCOUNTER"), false);
            if (!fromRecordCounter) {
                context.qO(new RecordCounterOperation(this), context.jj());
            } else {
                // U holds the context for J, which reads every input through it, so it must be set
                // before J runs.
                U = context;
                request = new ServiceOperationBase.HttpExchange(context.jj());
                // isBatch is read here and later used by E to skip the query GET and post a
                // prepared batch instead.
                isBatch = dK.Tl(context.jd("isBatchOperation"), "true");
                try {
                    // The query path E runs only when the isNormalUpdate and IsInsert checks both
                    // come out false and the isDelete check passes; otherwise J updates one entity
                    // by its Id.
                    bool byQuery = !dK.To(U.jd("isNormalUpdate"), false) && !dK.To(U.jd("IsInsert"), false) && dK.jV(U.jd("isDelete"));
                    if (!byQuery) {
                        this.J(request);
                    } else {
                        // E receives no record list, so every node found by the query is paired
                        // with the context's current record.
                        E(request, context, null, context.jj());
                    }
                } finally {
                    // V is called on the request whether or not the update throws.
                    request.V();
                }
            }
        }

        public void J(ServiceOperationBase.HttpExchange request) {
            string response = "";
            // C is set to the current record before H(true) and the request calls that follow.
            this.C = U.jj();
            H(true);
            NamedValueMap queryParams = new NamedValueMap();
            // The production host is the default and CustomBaseURL replaces it when given; the
            // sandbox host, when usesandbox is on, overrides both.
            string baseUrl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
            if (!dK.jV(U.jd("usesandbox")) && dK.To(U.jd("usesandbox"), false)) {
                baseUrl = "https://sandbox-quickbooks.api.intuit.com";
            }
            string entityName = dK.xl(U.jd("entityname"), "EntityName is required for this operation.");
            string id = dK.xl(U.jd("id"), "Id is required for this operation.");
            // One line's update names it "<entity Id>|<line Id>": the entity is read by its Id, the inputs go into that line.
            updateLine = id.Contains("|") ? new string[] { dK.TB(U.jd("linekey"), "Line"), id.Substring(id.IndexOf('|') + 1) } : null;
            // For an id of "42|3", updateLine gets the line key and "3", while "42" is written
            // back to the record's id field and used for the GET.
            U.jj().Fj("id", id = id.Split('|')[0]);
            // The entity name is lower-cased and only the Id goes through dK.jp, so an Invoice
            // with Id 42 is read from .../invoice/42.
            string url = baseUrl + "/v3/company/" + dK.jd(U.jd("realmid")) + "/" + entityName.ToLower() + "/" + dK.jp(id);
            // The same queryParams map serves both the GET and the later POST, so minorversion is
            // sent on both.
            queryParams.B("minorversion", dK.TB(U.jd("minorversion"), "8"));
            try {
                response = u(request, "GET", url, queryParams, U.jd("qbedition"), "", I);
            } catch (System.Exception ex) {
                // Any failure of the GET is rethrown as OperationException carrying the text of the original
                // exception.
                throw new OperationException(dK.KZ(ex));
            }
            XmlNodeExtractor extractor = new XmlNodeExtractor(U);
            // Nodes are gathered from elements under /IntuitResponse/<entityName>, so an empty
            // node list means the Id matched no entity.
            extractor.o("/IntuitResponse", entityName, response);
            if (extractor.C().S() < 1) {
                throw new OperationException("Unable to locate a match for the specified " + entityName + " Id.");
            }
            // The update is posted to the entity collection URL, without the Id.
            url = baseUrl + "/v3/company/" + dK.jd(U.jd("realmid")) + "/" + entityName.ToLower();
            string postData = "";
            // The deleteelement and lineid checks decide which builder forms the body. R rebuilds
            // it from the extracted nodes, while Q also uses the lineid and linekey inputs; both
            // results are wrapped in the entity element with the v3 namespace.
            if (dK.jV(U.jd("deleteelement")) || dK.jV(U.jd("lineid"))) {
                postData = "<" + entityName + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n" + R(extractor, (NodeList<XmlTreeNode>)null, false) + "</" + entityName + ">\r\n";
                request.p.hF("application/xml");
                S.mS("application/xml");
            } else {
                postData = "<" + entityName + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n" + Q(extractor, U.jd("lineid"), U.jd("linekey")) + "</" + entityName + ">\r\n";
                request.p.hF("application/xml");
                S.mS("application/xml");
            }
            // The request object that served the GET is reused for the POST, so a is called on it
            // first.
            request.a();
            response = u(request, "POST", url, queryParams, U.jd("qbedition"), postData, I);
            // The POST reply is read from /IntuitResponse/<entityName>, and pushonaggregate and
            // linekey are passed to the reader only when given.
            ChangeResponseReader pusher = new ChangeResponseReader(U);
            if (!dK.jV(U.jd("pushonaggregate"))) {
                pusher.H(U.jd("pushonaggregate"));
            }
            if (!dK.jV(U.jd("linekey"))) {
                pusher.L(U.jd("linekey"));
            }
            pusher.J("/IntuitResponse", entityName, response);
        }

        public string E(ServiceOperationBase.HttpExchange request, OperationContext context, XhG<NamedValueSet> records, NamedValueSet record) {
            U = context;
            this.C = record;
            string response = "";
            string query = "";
            // E sets U and C itself because k calls it directly, not through br.
            u(true, true);
            NamedValueMap queryParams = new NamedValueMap();
            string baseUrl = dK.jV(this.C.jW("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : this.C.jW("CustomBaseURL");
            if (!dK.jV(this.C.jW("usesandbox")) && dK.To(this.C.jW("usesandbox"), false)) {
                baseUrl = "https://sandbox-quickbooks.api.intuit.com";
            }
            string entityName = dK.xl(this.C.jW("entityname"), "EntityName is required for this operation.");
            // requestUrl starts as the query endpoint. After a successful query it becomes the
            // entity collection URL, and in batch mode it is the record's batchUrl.
            requestUrl = baseUrl + "/v3/company/" + dK.jd(this.C.jW("realmid")) + "/query";
            query = dK.jl(this.C.jW("query"));
            queryParams.B("query", query);
            queryParams.B("minorversion", dK.TB(this.C.jW("minorversion"), "8"));
            try {
                // In batch mode no query is sent and response stays empty.
                if (!isBatch) {
                    response = u(request, "GET", requestUrl, queryParams, this.C.jW("qbedition"), "", I);
                }
            } catch (System.Exception ex) {
                // A failed query is rethrown as OperationException; in batch mode the query is never sent.
                if (!isBatch) {
                    throw new OperationException(dK.KZ(ex));
                }
            }
            if (!isBatch) {
                XmlNodeExtractor extractor = new XmlNodeExtractor(context);
                extractor.o("/IntuitResponse", "QueryResponse", response);
                requestUrl = baseUrl + "/v3/company/" + dK.jd(this.C.jW("realmid")) + "/" + entityName.ToLower();
                itemXml = "";
                // total is the number of top-level nodes, one per entity the query returned.
                int total = extractor.C().S();
                foreach (XmlTreeNode node in extractor.C()) {
                    // When a record list is given, the record whose Id equals node.R.J(0).s
                    // becomes C. With no list or no match, C keeps its previous record.
                    ListEnumerator<NamedValueSet> enumerator = records != null ? records.D() : null;
                    try {
                        while (enumerator != null && enumerator.MoveNext()) {
                            NamedValueSet candidate = enumerator.Current;
                            if (dK.Tl(node.R.J(0).s, candidate.jW("Id"))) {
                                this.C = candidate;
                                break;
                            }
                        }
                    } finally {
                        if (enumerator != null) {
                            ((System.IDisposable)enumerator).Dispose();
                        }
                    }
                    if (dK.jV(this.C.jW("deleteelement")) || dK.jV(this.C.jW("lineid"))) {
                        // On the R path the node's own children are passed directly with no
                        // extractor, while the Q path still takes the whole extractor.
                        itemXml = "<" + entityName + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n" + R((XmlNodeExtractor)null, node.R, true) + "</" + entityName + ">\r\n";
                    } else {
                        itemXml = "<" + entityName + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n" + Q(extractor, this.C.jW("lineid"), this.C.jW("linekey")) + "</" + entityName + ">\r\n";
                    }
                    // itemCount is a field kept across calls on this instance. When it reaches
                    // total, G(true) closes the batch and E returns the batch XML without posting.
                    itemCount++;
                    if (itemCount == total) {
                        this.G(true);
                        return batchXml.ToString();
                    }
                    this.G(false);
                }
                // An empty query result ends the call with an empty string and no POST.
                if (total == 0) {
                    return "";
                }
            } else {
                // Batch mode posts a body taken from the record's postDataBatch to its batchUrl.
                requestUrl = this.C.jW("batchUrl");
                itemXml = this.C.jW("postDataBatch");
            }
            request.p.hF("application/xml");
            S.mS("application/xml");
            request.a();
            response = u(request, "POST", requestUrl, queryParams, this.C.jW("qbedition"), itemXml, I);
            ChangeResponseReader pusher = new ChangeResponseReader(context);
            if (!dK.jV(this.C.jW("pushonaggregate"))) {
                pusher.H(this.C.jW("pushonaggregate"));
            }
            if (!dK.jV(this.C.jW("linekey"))) {
                pusher.L(this.C.jW("linekey"));
            }
            // Replies to the batch post are read per BatchItemResponse element.
            pusher.J("/IntuitResponse/BatchItemResponse", entityName, response);
            return "";
        }

        public string bt() {
            return "";
        }

        protected internal override int hb() {
            int result = 0;
            return result;
        }

        public string k(OperationContext context, XhG<NamedValueSet> records, NamedValueSet record) {
            // k builds a fresh request from the given record and runs the query path without the
            // FROMRECORDCOUNTER step.
            return E(new ServiceOperationBase.HttpExchange(record), context, records, record);
        }

        /// <summary>
        /// Each call appends one BatchItemRequest with operation update and a bId built from
        /// itemCount, which E has already incremented, so the first item uses count 1. The last
        /// call also closes the root element.
        /// </summary>
        private void G(bool isLast) {
            if (!isLast) {
                batchXml.Uy("<BatchItemRequest bId=\"bid").Uy(dK.jb(itemCount)).Uy("\" operation=\"update\">\n").Uy(itemXml).Uy("</BatchItemRequest>\n");
            }
            if (isLast) {
                batchXml.Uy("<BatchItemRequest bId=\"bid").Uy(dK.jb(itemCount)).Uy("\" operation=\"update\">\n").Uy(itemXml).Uy("</BatchItemRequest>\n");
                batchXml.Uy("</IntuitBatchRequest>");
            }
            // itemXml is emptied after each append.
            itemXml = "";
        }

        private bool isBatch = false;
        private string requestUrl = "";
        /// <summary>
        /// Starts with the opening IntuitBatchRequest element; G appends the items, and only
        /// G(true) adds the closing tag.
        /// </summary>
        private TextBufferBase batchXml = new TextBufferBase("<IntuitBatchRequest xmlns=\"http://schema.intuit.com/finance/v3\">\n");
        private int itemCount = 0;
        private string itemXml = "";
    }

    /// <summary>
    /// URL:  /v3/company/{realmId}/upload
    /// </summary>
    internal class UploadAttachmentHandler : ServiceOperationBase, IRequestHandler, IResponseRowHandler {
        public void br(OperationContext context) {
            U = context;
            // The connection stored in the context under "connection" receives the constraintTypes
            // and operationname inputs before any request is built.
            aC connection = (aC)context.jh("connection");
            connection.R(U.jd("constraintTypes"), U.jd("operationname"));
            H(true);
            string baseUrl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
            if (!dK.jV(U.jd("usesandbox")) && dK.To(U.jd("usesandbox"), false)) {
                baseUrl = "https://sandbox-quickbooks.api.intuit.com";
            }
            string realmId = U.jd("realmid");
            baseUrl += "/v3/company/";
            string url = baseUrl + realmId + "/upload";
            bool fromData = false;
            string source = U.jd("FilePath");
            string fileName = U.jd("FileName");
            // FilePath takes precedence. Without it, FileData supplies the content and FileName is
            // required, otherwise a CodedException with code 500 is raised.
            if (dK.jV(source)) {
                fromData = true;
                source = U.jd("FileData");
                if (dK.jV(fileName)) {
                    throw new CodedException("500", "File must be set with either a FilePath or (FileData & Filename).");
                }
            }
            string contentType = U.jd("ContentType");
            string category = U.jd("Category");
            string latitude = U.jd("Latitude");
            string longitude = U.jd("Longitude");
            string placeName = U.jd("PlaceName");
            string note = U.jd("Note");
            string tag = U.jd("Tag");
            string entityRefValue = U.jd("AttachableRef_EntityRef_Value");
            string entityRefType = U.jd("AttachableRef_EntityRef_Type");
            byte[] content;
            if (fromData) {
                content = dK.Kc(source);
            } else {
                LocalFile file = new LocalFile(source);
                // For a file path, the name sent comes from the LocalFile and replaces any
                // FileName input.
                fileName = file.a();
                LocalFileReader reader = null;
                try {
                    reader = new LocalFileReader(file);
                } catch (System.IO.FileNotFoundException) {
                }
                // The buffer is sized from the file length cast to int and filled by a single read
                // call.
                content = new byte[(int)file.o()];
                try {
                    reader.u(content);
                } catch (System.IO.IOException) {
                }
            }
            string boundary = dK.gD("{0}:N", new string[] { "WUlKV_AtI1-uGU0dtt-ebGl0zL9pZudYnaI8t2g" });
            string multipartContentType = "multipart/form-data; boundary=" + boundary;
            ByteBuffer body = new ByteBuffer();
            // {0} and {1} are filled in later with the boundary and the part name. Each user value
            // is XML-escaped, and Size is the byte length of the content.
            string metadata = "\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\nContent-Type: application/xml; charset=UTF-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Attachable xmlns=\"http://schema.intuit.com/finance/v3\"><FileName>"
                + System.Security.SecurityElement.Escape(fileName) + "</FileName><Size>" + content.Length + "</Size><ContentType>" + System.Security.SecurityElement.Escape(contentType)
                + "</ContentType><Category>" + System.Security.SecurityElement.Escape(category) + "</Category><Lat>" + System.Security.SecurityElement.Escape(latitude) + "</Lat><Long>" + System.Security.SecurityElement.Escape(longitude)
                + "</Long> <PlaceName>" + System.Security.SecurityElement.Escape(placeName) + "</PlaceName><Note>" + System.Security.SecurityElement.Escape(note) + "</Note><Tag>" + System.Security.SecurityElement.Escape(tag) + "</Tag>";
            // AttachableRef is written only when both the entity reference value and type are
            // given.
            if (!dK.jV(entityRefValue) && !dK.jV(entityRefType)) {
                metadata = metadata + "<AttachableRef><EntityRef type=\"" + System.Security.SecurityElement.Escape(entityRefType) + "\">" + System.Security.SecurityElement.Escape(entityRefValue) + "</EntityRef></AttachableRef>";
            }
            metadata += "</Attachable>";
            string metadataPart = dK.gD(metadata, new string[] { boundary, "file_metadata_0" });
            byte[] metadataBytes = System.Text.Encoding.UTF8.GetBytes(metadataPart);
            string fileHeader = dK.gD("\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\";\r\nContent-Type: {3}\r\n\r\n", new string[] { boundary, "file_content_0", fileName, contentType });
            byte[] fileHeaderBytes = System.Text.Encoding.UTF8.GetBytes(fileHeader);
            // The body goes in this order: file part header, raw file bytes, metadata part, then
            // the closing boundary. Each part opens with CRLF and --boundary.
            body.k(fileHeaderBytes, 0, fileHeaderBytes.Length);
            body.k(content, 0, content.Length);
            body.k(metadataBytes, 0, metadataBytes.Length);
            string closing = "\r\n--" + boundary + "--\r\n";
            byte[] closingBytes = System.Text.Encoding.UTF8.GetBytes(closing);
            body.k(closingBytes, 0, closingBytes.Length);
            byte[] payload = body.G();
            ServiceOperationBase.HttpExchange request = new ServiceOperationBase.HttpExchange(U.jj());
            request.p.Lr(url);
            request.p.hF(multipartContentType);
            request.E.S(payload);
            if (I) {
                string authorization = OAuthAuthorizer.H(S, "POST", url);
                request.p.T("Authorization", authorization);
            }
            request.p.p("application/json");
            request.E.m();
            string responseText = request.w();
            // The reply is parsed as JSON with this handler as the row callback. e fills
            // responseValues while the reader runs, so the copy loop below sees values only after
            // these reader calls return.
            ResponseRowReader responseParser = new ResponseRowReader(context);
            responseParser.C(this);
            responseParser.f(false);
            responseParser.by("json");
            responseParser.T(responseText, "/json");
            responseParser.u(request.E.H());
            // Each ResponseFields name is written to the context with the value at the same index;
            // any field e never set is written as null.
            for (int index = 0; index < ResponseFields.Length; index++) {
                U.qh(ResponseFields[index], responseValues[index]);
            }
            context.jP();
        }

        public string bt() {
            return null;
        }

        public void e(OperationContext context) {
            NamedValueSet row = context.jU();
            for (int index = 0; index < ResponseFields.Length; index++) {
                // Row columns carry a prefix, so Id is read from attachableresponse_attachable_Id;
                // responseValues stays index-aligned with ResponseFields.
                responseValues[index] = row.jW("attachableresponse_attachable_" + ResponseFields[index]);
            }
        }

        public void g(XhG<NamedValueSet> rows) {
        }

        private string[] responseValues = new string[ResponseFields.Length];
        private static string[] ResponseFields = new string[] {"Id", "AttachableRef_EntityRef_Value", "AttachableRef_EntityRef_Type", "AttachableRef_IncludeOnSend", "ContentType", "Category", "Latitude", "Longitude", "PlaceName", "Note", "Tag", "FileAccessUri", "FileName", "Metadata_CreateTime", "Metadata_LastUpdatedTime", "Size", "SyncToken", "TempDownloadUri", "Sparse", "Domain"};
    }

    /// <summary>
    /// URL:  /v3/company/{realmId}/invoice?operation=void
    /// </summary>
    internal class VoidInvoiceHandler : ServiceOperationBase, IRequestHandler {
        public void br(OperationContext context) {
            U = context;
            ServiceOperationBase.HttpExchange request = new ServiceOperationBase.HttpExchange(U.jj());
            try {
                // Here the sandbox host is chosen first and CustomBaseURL replaces it when given,
                // the reverse of the precedence in the update and upload handlers.
                string url = dK.To(U.jd("usesandbox"), false) ? "https://sandbox-quickbooks.api.intuit.com" : "https://quickbooks.api.intuit.com";
                url = dK.jV(U.jd("CustomBaseURL")) ? url : U.jd("CustomBaseURL");
                url = url + "/v3/company/" + U.jd("realmid") + "/invoice?operation=void";
                request.p.hF("application/json");
                H(true);
                JsonPathBuilder json = new JsonPathBuilder();
                // SyncToken and Id are always included, BillEmail only when given.
                json.u("JSON/SyncToken", U.jd("SyncToken"), uB<JsonBuilderValueKind>.aim);
                json.u("JSON/Id", U.jd("InvoiceId"), uB<JsonBuilderValueKind>.aim);
                bool noEmail = dK.jV(U.jd("BillEmail"));
                if (!noEmail) {
                    json.u("JSON/BillEmail", U.jd("BillEmail"), uB<JsonBuilderValueKind>.aim);
                }
                // The status becomes Success only after l returns; an exception from l leaves it
                // unset, and V still runs in the finally block.
                l(request, "POST", url, new NamedValueMap(), U.jd("qbedition"), json.ToString(), true, "application/json");
                U.qh("status", "Success");
                U.jP();
            } finally {
                request.V();
            }
        }

        public string bt() {
            return "";
        }
    }

    /// <summary>
    /// Extracts the elements of an XML response into a tree of nodes.
    /// </summary>
    internal class XmlNodeExtractor : ServiceOperationBase, IXmlEventHandler {
        /// <summary>
        /// nodes holds one top-level XmlTreeNode for each element directly under
        /// rootPath/elementName; deeper elements hang from these through their R lists.
        /// </summary>
        private XmlEventParser parser = new XmlEventParser();
        private NodeList<XmlTreeNode> nodes = new NodeList<XmlTreeNode>();
        private string rootPath = "";
        private string elementName = "";
        private string currentElement = "";
        /// <summary>
        /// currentPath is the slash-joined path of local names down to the element being read, and
        /// text is the character data collected since the last end tag.
        /// </summary>
        private string currentPath = "";
        private string text = "";
        /// <summary>
        /// error holds an exception raised inside a callback until o rethrows it after parsing.
        /// </summary>
        private System.Exception error = null;

        public XmlNodeExtractor(OperationContext context) {
            U = context;
        }

        public void o(string root, string element, string xml) {
            rootPath = root;
            elementName = element;
            // The handler and parser settings are applied on each call, but nodes is not cleared,
            // so a second o call on the same instance adds to the same list.
            parser.tM(this);
            parser.tb(false);
            parser.tF(true);
            parser.ts(xml);
            // Errors raised inside parser callbacks are stored and rethrown only after parsing
            // ends; an CodedException error is rethrown as is, any other is wrapped.
            if (error != null) {
                if (error is CodedException) {
                    throw (CodedException)error;
                }
                throw new CodedException("xml", dK.KZ(error));
            }
        }

        public void rb(string value) {
            try {
                // Text chunks for one element accumulate until M clears them, and the whole text
                // so far is stored again on each chunk, so character data split across several
                // callbacks ends up whole.
                if (error == null && text != null) {
                    text += value;
                    if (nodes.S() > 0) {
                        // SetText gets the element path and searches down for the node whose path
                        // matches currentPath.
                        SetText(nodes, rootPath + "/" + elementName, dK.jT(text));
                    }
                }
            } catch (System.Exception ex) {
                error = ex;
            }
        }

        public void rN(string value) {
        }

        public void rq(string value) {
        }

        public void rv(int index, string value) {
        }

        public void rr(string value, string[] values) {
        }

        public void rF(string value) {
        }

        public void rA(string value) {
        }

        public void rd(string value) {
        }

        public void rl(string name, string value) {
        }

        public void rM(string name, string value) {
        }

        public void b(string uri, string localName, string name, bool empty) {
            // currentPath uses local names with any prefix removed, while currentElement keeps the
            // qualified name.
            currentPath = currentPath + "/" + LocalName(name);
            string refName = parser.tO("refName");
            string refType = parser.tO("refType");
            currentElement = name;
            // Only elements strictly below rootPath/elementName are kept. With root
            // /IntuitResponse and element Invoice, the Invoice element itself is skipped and
            // /IntuitResponse/Invoice/Line/Amount is kept.
            if (currentPath.StartsWith(rootPath + "/" + elementName + "/")) {
                XmlTreeNode node = new XmlTreeNode(currentElement, "", refName, refType);
                node.D = x(currentElement);
                int prefixLength = (rootPath + "/" + elementName + "/").Length;
                // node.u is derived from the path after that prefix, Line/Amount in the example,
                // passed through dK.XK with "/" and "_".
                node.u = dK.XK(SubstringHelpers.Y(currentPath, prefixLength), "/", "_");
                // Each attribute becomes a child XmlTreeNode in node.B, with its name in T and its
                // value in s.
                for (int index = 0; index < parser.B(); index++) {
                    XmlTreeNode attribute = new XmlTreeNode();
                    attribute.T = parser.tA(index);
                    attribute.s = parser.tI(index);
                    node.B.Add(attribute);
                }
                // An element one level below the prefix becomes a new top-level node, and deeper
                // elements go to AddChild.
                if (currentPath.Equals(rootPath + "/" + elementName + "/" + currentElement)) {
                    nodes.Add(node);
                } else {
                    AddChild(nodes, rootPath + "/" + elementName, node);
                }
            }
        }

        public void M(string uri, string localName, string name, bool empty) {
            // The last segment is dropped before the checks, so currentPath below names the parent
            // of the closing element.
            if (currentPath.Length > 0 && currentPath.LastIndexOf("/") > -1) {
                currentPath = SubstringHelpers.G(currentPath, 0, currentPath.LastIndexOf("/"));
            }
            // A RestResponse ErrorDesc is turned into an CodedException error holding the text read so far.
            if (currentPath.Equals("/RestResponse/Error") && name.Equals("ErrorDesc")) {
                error = new CodedException("500", text);
            }
            text = "";
        }

        private void AddChild(NodeList<XmlTreeNode> list, string path, XmlTreeNode node) {
            if (list.S() > 0) {
                XmlTreeNode last = list.H();
                // A new element as deep as the last node at this level becomes its sibling. One
                // lying under that node's path makes the search descend into its children, and any
                // other is added at this level. With last node Line at .../Invoice/Line, an
                // element at .../Invoice/Line/Amount descends into Line's children.
                if (currentPath.LastIndexOf("/") == (path + "/" + last.T).LastIndexOf("/")) {
                    list.Add(node);
                } else if (currentPath.StartsWith(path + "/" + last.T)) {
                    AddChild(last.R, path + "/" + last.T, node);
                } else {
                    list.Add(node);
                }
            } else {
                list.Add(node);
            }
        }

        private void SetText(NodeList<XmlTreeNode> list, string path, string value) {
            // Follows the last node at each level downward until its path equals currentPath, so
            // the text goes to the most recently started element on that path.
            XmlTreeNode last = list.H();
            path = path + "/" + last.T;
            if (currentPath.Equals(path)) {
                last.s = value;
            } else {
                this.SetText(last.R, path, value);
            }
        }

        private string LocalName(string name) {
            // Strips a namespace prefix, so ns:Invoice becomes Invoice.
            if (name.IndexOf(":") != -1) {
                return SubstringHelpers.Y(name, name.IndexOf(":") + 1);
            }
            return name;
        }

        public NodeList<XmlTreeNode> C() {
            return nodes;
        }
    }
}
