/*
 * Implements request commands for an OData-style data connector: paging query results through a
 * stored iterator, sending updates either one criteria-based request at a time or as a multipart
 * batch, getting OAuth tokens and authorization URLs (with Azure AD, managed identity, SAML and
 * JWT certificate variants), fetching a CSRF token plus session cookies, and querying navigation
 * associations. Each command gets its connection, state store and parameters from the
 * IRequestContext it is given. Commands that derive from FeedQueryBase must call Initialize before
 * reading Connection, Parameters or Context. The CSRF fetcher stores the token and cookies as
 * connection properties, and the batch update reads them back when it builds SAP-style request
 * headers.
 */
namespace App.Cryptography {
    internal class PagedRequestHandler : ICommand  {
        public void Execute(IRequestContext context) {
            // The "connection" and "statestore" objects must already be in the context; the hard
            // casts throw if either is missing or of another type.
            DataConnection connection = (DataConnection) context.GetObject("connection");
            StateStore stateStore = (StateStore) context.GetObject("statestore");
            // The state under "ITERATOR" outlives a single call, so later page requests on the
            // same state store keep reading the same open iterator.
            IteratorState iteratorState = (IteratorState) stateStore.Get("ITERATOR");
            // Page size comes from the PageSize connection property and defaults to 1000 when it
            // is not set or not numeric.
            int pageSize = FeatureFlags.ToInt(connection.GetConnectionProperty("PageSize"), 1000);
            string next = context.GetInput("rows@next");
            // Continue paging when no iterator is stored yet or when the caller sends back a
            // "rows@next" token that ReadPage issued. When a stored iterator exists but the token
            // is absent or foreign, the else branch runs instead.
            bool flag = iteratorState == null || (next != null && next.StartsWith("ITERATOR:"));
            ResponseParameters parameters;
            IteratorState newState;
            if (flag)
            {
                // Inside this branch a null state means a first request, so a new iterator is
                // opened; otherwise the stored one resumes where the last page stopped.
                flag = iteratorState == null;
                if (!flag)
                {
                    ReadPage(iteratorState.Iterator, context, pageSize);
                }
                else
                {
                    parameters = context.CreateParameters();
                    FeatureFlags.CopyParameters(context.GetInputParameters(), parameters, false);
                    // The incoming paging token is cleared on the copied parameters so the query
                    // layer does not treat this first fetch as a continuation request.
                    parameters.Set("rows@next", (string) null);
                    newState = new IteratorState();
                    newState.Iterator = context.OpenIterator(new ODataQueryBuilder(), parameters);
                    // The buffer holds five pages ahead; with the default page size of 1000 that
                    // is 5000 rows.
                    newState.Iterator.SetBufferSize(pageSize * 5);
                    newState.Iterator.SetPrefetchCount(1);
                    // The iterator timeout comes from the Timeout connection property and defaults
                    // to 120.
                    newState.Iterator.SetTimeout(FeatureFlags.ToInt(connection.GetConnectionProperty("Timeout"), 120));
                    // The state is stored before the first page is read, so a failure inside
                    // ReadPage can find it and remove it.
                    stateStore.Put("ITERATOR", newState);
                    ReadPage(newState.Iterator, context, pageSize);
                }
            }
            else
            {
                // A stored iterator that does not match the request is closed, and the query runs
                // once as a plain unpaged invocation with the original inputs.
                iteratorState.Iterator.Close();
                context.Invoke(new ODataQueryBuilder(), context.GetInputParameters());
            }
        }

        public string GetName() {
            return null;
        }

        /// <summary>
        /// Pushes at most pageSize rows from the iterator as output rows. When the page fills, the
        /// last row is tagged with a new "ITERATOR:" token so the caller can ask for the next page.
        /// </summary>
        private static void ReadPage(ResultIterator iterator, IRequestContext context, int pageSize)
        {
            int count;
            ResponseParameters row;
            StateStore stateStore;
            
            try
            {
                count = 0;
                // Stops at the page limit even when the iterator has more rows; those rows stay
                // buffered for the next request.
                while (iterator.HasNext() && count < pageSize)
                {
                    count++;
                    row = iterator.Next();
                    // The token goes only on the row that fills the page, and only when the source
                    // has not already given that row its own "rows@next". With pageSize 1000 that
                    // is row 1000. The check does not look at whether more rows follow, so a page
                    // that ends exactly at the last row still carries a token.
                    bool flag = count == pageSize && FeatureFlags.IsNullOrEmpty(row.Get("rows@next"));
                    if (flag)
                    {
                        row.Set("rows@next", "ITERATOR:" + FeatureFlags.NewGuid());
                    }
                    // An error row is turned into an error on the output instead of being copied,
                    // and it still counts toward the page size.
                    flag = row.IsError();
                    if (flag)
                    {
                        context.GetOutput().IsError(true);
                        context.GetOutput().ErrorCode(row.ErrorCode());
                        context.GetOutput().ErrorDescription(row.ErrorDescription());
                    }
                    else
                    {
                        FeatureFlags.CopyParameters(row, context.GetOutput(), false);
                    }
                    // Each row, error or not, is pushed on its own as one output record.
                    context.PushOutput();
                }
            }
            catch (MirorelException)
            {
                // On a connector error the iterator is closed and its state dropped so the next
                // request opens a fresh one rather than reusing a broken iterator. The bare throw
                // keeps the original stack trace.
                iterator.Close();
                stateStore = (StateStore) context.GetObject("statestore");
                stateStore.Remove("ITERATOR");
                
                throw;
            }
        }
    }
    /// <summary>
    /// Runs UPDATE statements against the OData service, either as one request by criteria or, for
    /// UPDATE ... SELECT, as one multipart batch with one operation per source row.
    /// </summary>
    internal class BatchUpdateHandler : FeedQueryBase, ICommand
    {
        public string GetName2()
        {
            return "";
        }
        public void Execute(IRequestContext context)
        {
            // Initialize must run first because UpdateEntity and BatchUpdate read Connection,
            // Parameters and the other base-class fields it sets up.
            this.Initialize(context);
            this.UpdateEntity(context);
        }
        public void UpdateEntity(IRequestContext context)
        {
            EvdeFen.Sql.SqlParser sqlParser = (EvdeFen.Sql.SqlParser)context.GetObject("query");
            // The criteria path is taken only when an UPDATE exists and has no SELECT source;
            // every other case goes to BatchUpdate.
            bool flag = sqlParser.GetUpdate() == null || sqlParser.GetUpdate().GetSelect() != null;
            if (!flag)
            {
                try
                {
                    // The UpdateHTTPMethod connection property takes precedence over the
                    // instance's HttpMethod. When both are empty, no "httpmethod" parameter is set
                    // and the request uses whatever default UpdateByCriteria applies.
                    flag = FeatureFlags.IsNullOrEmpty(this.Connection.GetConnectionProperty("UpdateHTTPMethod"));
                    if (!flag)
                    {
                        this.Parameters.Set("httpmethod", this.Connection.GetConnectionProperty("UpdateHTTPMethod"));
                    }
                    else
                    {
                        flag = FeatureFlags.IsNullOrEmpty(this.HttpMethod);
                        if (!flag)
                        {
                            this.Parameters.Set("httpmethod", this.HttpMethod);
                        }
                    }
                    UpdateByCriteria(context, this.ColumnInfos, new UpdateResponseHandler(), this.ServiceRoot, "", this.EntityPath, "update", sqlParser.GetUpdate().GetCriteria());
                    return;
                }
                catch (MirorelException ex)
                {
                    // Errors whose message contains one of these four "not found" or "malformed
                    // id" texts are rethrown as ODataRequestException carrying the same message;
                    // any other connector error is rethrown unchanged.
                    flag = !FeatureFlags.GetMessage(ex).Contains("Resource not found for the segment") && !FeatureFlags.GetMessage(ex).Contains("The specified entity does not exist.") && !FeatureFlags.GetMessage(ex).Contains("Resource could not be discovered.") && !FeatureFlags.GetMessage(ex).Contains("Id is malformed.");
                    if (flag)
                    {
                        throw ex;
                    }
                    throw new ODataRequestException(FeatureFlags.GetMessage(ex));
                }
            }
            this.BatchUpdate(context);
        }
        /// <summary>
        /// Builds an OData $batch body in which each row of the UPDATE's SELECT source becomes one
        /// HTTP update request, sends it through InvokeBatch, and hands the responses to
        /// ProcessBatchResponse.
        /// </summary>
        private void BatchUpdate(IRequestContext context)
        {
            // string.Concat on a bool produces "True" or "False".
            this.Parameters.Set("useidurl", string.Concat(this.UseIdUrl));
            EvdeFen.Sql.SqlParser sqlParser = (EvdeFen.Sql.SqlParser)context.GetObject("query");
            // When HTTPTestFile is set, the batch and changeset ids are fixed strings instead of
            // new GUIDs, so the body text is the same on every run.
            bool useTestIds = !FeatureFlags.IsNullOrEmpty(this.Connection.GetConnectionProperty("HTTPTestFile"));
            string batchId = useTestIds ? "guid" : FeatureFlags.NewGuid();
            TextBuilder body = new TextBuilder();
            // In single-changeset mode the batch and changeset headers are written once here.
            // Otherwise each row writes its own pair inside the loop.
            if (this.SingleChangeSet)
            {
                body.Append("--batch_").Append(batchId).Append("\r\n");
            }
            string changeSetId = useTestIds ? "guid" : FeatureFlags.NewGuid();
            if (this.SingleChangeSet)
            {
                body.Append("Content-Type: multipart/mixed; boundary=changeset_").Append(changeSetId).Append("\r\n\r\n");
            }
            EvdeFen.Sql.TableInfo tableInfo = FeedQueryBase.GetTableInfo(this.Connection, context, this.Parameters, sqlParser.GetStatement().GetTable().GetSchema(), sqlParser.GetStatement().GetTableName(), true);
            string name = sqlParser.GetUpdate().GetSelect().GetTable().GetName();
            string tableName = tableInfo.GetTableName();
            string extraInfo = tableInfo.GetExtraInfo("other:TableHref");
            string host = StringHelper.SubstringFrom(extraInfo, extraInfo.IndexOf("://") + 3);
            bool flag = host.Contains("/");
            if (flag)
            {
                host = StringHelper.Substring(host, 0, host.IndexOf("/"));
            }
            double version = this.GetODataVersion();
            string contentType = this.GetContentType(tableInfo);
            NamedDictionary<string, ColumnMeta> columnMeta = new NamedDictionary<string, ColumnMeta>();
            NamedDictionary<string, string> keyColumns = new NamedDictionary<string, string>();
            EntityKeyContext keyContext = new EntityKeyContext();
            // Fills columnMeta, keyColumns and keyContext for the target table; the URL, key and
            // body builders below depend on all three.
            this.LoadColumnMetadata(tableName, context, columnMeta, keyColumns, keyContext);
            global::DataConnection localConnection = this.Connection.CreateLocalConnection();
            ResultSet rows = null;
            EntityReader reader = null;
            try
            {
                // The SELECT source is read through a local connection, which is also passed to
                // ProcessBatchResponse at the end.
                rows = localConnection.SelectTable(new EvdeFen.Sql.SqlTable(name));
                reader = new EntityReader(rows, sqlParser.GetUpdate().GetSelect().GetColumns(), sqlParser.GetUpdate().GetColumns(), sqlParser.GetUpdate().GetTable(), (EvdeFen.Sql.IDataConnection)this.Connection);
            }
            catch (System.Exception ex)
            {
                // Any failure while opening the source rows or building the reader is reported as
                // a DataAccessException with a formatted message.
                throw new DataAccessException(ExceptionFormatter.Format(ex));
            }
            // Collects one identifier entry per row in the same order as the request parts, for
            // ProcessBatchResponse to use.
            PageInfo entries = new PageInfo();
            flag = !FeatureFlags.IsNullOrEmpty(this.HttpMethod);
            if (!flag)
            {
                // With no method given, OData 3.0 and later use PATCH and older versions use PUT.
                // For example, version 2.0 gives PUT.
                this.HttpMethod = (!(this.GetODataVersion() >= 3.0)) ? "PUT" : "PATCH";
            }
            flag = FeatureFlags.IsNullOrEmpty(this.Connection.GetConnectionProperty("UpdateHTTPMethod"));
            if (!flag)
            {
                // An UpdateHTTPMethod connection property overrides both the default and any
                // preset method, and it is uppercased. The result stays in HttpMethod on this
                // instance.
                this.HttpMethod = FeatureFlags.ToUpper(this.Connection.GetConnectionProperty("UpdateHTTPMethod"));
            }
            int etagOrdinal = -1;
            // With no source rows the loop is skipped and the body holds only the closing
            // boundaries. In multi-changeset mode that is just "--batch_<id>--".
            flag = rows.RowCount() > 0;
            if (flag)
            {
                int i = 0;
                while (rows.Read())
                {
                    // The etag column is looked up only on the first row, and its ordinal is
                    // reused for every later row.
                    flag = i == 0 && rows.GetOrdinal("etag") > -1;
                    if (flag)
                    {
                        etagOrdinal = rows.GetOrdinal("etag");
                    }
                    string hdr = "";
                    flag = etagOrdinal > -1;
                    if (flag)
                    {
                        hdr = rows.GetValue(etagOrdinal);
                    }
                    // An etag is normalized even when none was read, so later code always receives
                    // the normalized form.
                    hdr = this.NormalizeETag(hdr);
                    ResponseParameters rowParameters = FeedQueryBase.CreateRowParameters(this.Context, rows, reader);
                    string entityUrl = this.BuildRequestUrl(columnMeta, tableInfo, this.GetODataVersion(), false, rowParameters, "");
                    flag = this.SingleChangeSet;
                    if (!flag)
                    {
                        // In multi-changeset mode every row gets its own changeset id. With test
                        // ids these are "guid_1", "guid_2" and so on, following the row index.
                        changeSetId = useTestIds ? ("guid_" + (i + 1)) : FeatureFlags.NewGuid();
                        body.Append("--batch_").Append(batchId).Append("\r\n");
                        body.Append("Content-Type: multipart/mixed; boundary=changeset_").Append(changeSetId).Append("\r\n\r\n");
                    }
                    
                    // Each inner request is one application/http part inside the current
                    // changeset.
                    body.Append("--changeset_").Append(changeSetId).Append("\r\n");
                    body.Append("Content-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n");
                    // Content-ID starts at 1 for the first row and increases by one per row, so
                    // each inner request can be matched to its place in the batch.
                    body.Append(this.HttpMethod).Append(" ").Append(entityUrl).Append(this.GetUrlSuffix()).Append(" HTTP/1.1\r\nHost: ").Append(host).Append("\r\nAccept-Encoding: gzip, deflate\r\nContent-Type: ").Append(contentType).Append("\r\nContent-ID: ").Append(i + 1).Append("\r\n");
                    // The cookie and CSRF token come from connection properties that
                    // CsrfTokenFetcher stores after a successful fetch.
                    flag = this.UseSapHeaders;
                    if (flag)
                    {
                        body.Append("Cookie: ").Append(this.Connection.GetConnectionProperty("_sapcookie")).Append("\r\n");
                        body.Append("X-CSRF-Token: ").Append(this.Connection.GetConnectionProperty("_sapcsrftoken")).Append("\r\n");
                    }
                    flag = contentType.Equals("application/atom+xml");
                    if (flag)
                    {
                        body.Append("accept: application/atom+xml,application/atomsvc+xml,application/xml\r\n");
                    }
                    else
                    {
                        body.Append("accept: application/json\r\n");
                    }
                    flag = this.SendIfMatch;
                    if (flag)
                    {
                        // With If-Match enabled, a row that has an etag sends it; a row without
                        // one sends "*", which matches any current version.
                        body.Append((!FeatureFlags.IsNullOrEmpty(hdr)) ? ("If-Match: " + hdr + "\r\n") : "If-Match: *\r\n");
                    }
                    flag = this.UseIdUrl;
                    JsonDictionary entry;
                    // When UseIdUrl is set, a row is identified by its entity URL. Otherwise it is
                    // identified by its key column values, read from the lowercased column names,
                    // and a key whose column is missing or whose value is null is left out.
                    if (flag)
                    {
                        entry = new JsonDictionary();
                        flag = entityUrl != null;
                        if (flag)
                        {
                            entry.Put("Id", entityUrl);
                        }
                        entries.Add(entry);
                    }
                    else
                    {
                        entry = new JsonDictionary();
                        KeyEnumerator keys = keyColumns.Keys();
                        while (keys.HasNext())
                        {
                            string key = (string)keys.Next();
                            string column = keyColumns.Get(key);
                            flag = rows.GetOrdinal(column.ToLower()) > -1;
                            if (flag)
                            {
                                string value = rows.GetValue(rows.GetOrdinal(column.ToLower()));
                                flag = value != null;
                                if (flag)
                                {
                                    entry.Put(column, value);
                                }
                            }
                        }
                        entries.Add(entry);
                    }
                    string entityBody = this.BuildEntityBody(rows, contentType, version, keyContext, columnMeta, keyColumns, reader, "", "update");
                    // XML bodies get an XML declaration in front, added before the length is
                    // computed so Content-Length includes it.
                    flag = !FeatureFlags.IsNullOrEmpty(entityBody) && contentType.Contains("xml");
                    if (flag)
                    {
                        entityBody = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\r\n" + entityBody;
                    }
                    // Content-Length counts the bytes of the encoded body, not its characters, so
                    // multibyte characters are counted correctly.
                    body.Append("Content-Length: ").Append(FeatureFlags.GetBytes(entityBody).Length).Append("\r\n");
                    body.Append("\r\n").Append(entityBody).Append("\r\n\r\n");
                    flag = this.SingleChangeSet;
                    if (!flag)
                    {
                        // In multi-changeset mode each row's changeset is closed right after its
                        // one request.
                        body.Append("--changeset_").Append(changeSetId).Append("--\r\n\r\n");
                    }
                    i++;
                }
                // After all rows are read, any reader column whose value contains "#temp" after
                // its first character is treated as a temporary table name and dropped; a failed
                // drop becomes a DataAccessException.
                for (int j = 0; j < reader.Columns.Length; j++)
                {
                    string tempTable = rows.GetValue(reader.Ordinals[j]);
                    flag = tempTable != null && tempTable.ToLower().IndexOf("#temp") > 0;
                    if (flag)
                    {
                        try
                        {
                            TempTableCleaner.Drop(this.Connection.CreateLocalConnection(), tempTable);
                        }
                        catch (System.Exception ex)
                        {
                            throw new DataAccessException(ex);
                        }
                    }
                }
            }
            // The shared changeset is closed once, after every row's request has been written.
            flag = this.SingleChangeSet;
            if (flag)
            {
                body.Append("--changeset_").Append(changeSetId).Append("--\r\n\r\n");
            }
            body.Append("--batch_").Append(batchId).Append("--\r\n");
            this.Parameters.Set("batchid", batchId);
            this.Parameters.Set("postdata", body.ToString());
            // In multi-changeset mode processing always continues on error. In single-changeset
            // mode the ContinueOnError connection property decides.
            this.Parameters.Set("continueonerror", this.SingleChangeSet ? this.Connection.GetConnectionProperty("ContinueOnError") : "true");
            this.ApplyHeaders(this.Parameters);
            this.Parameters.Set("parentType", "Singleton");
            // Sends the whole body as one batch request and returns the parsed parts, which are
            // passed along with the per-row entries.
            ResponseParameters[] responses = context.InvokeBatch(new ResponseHandler(), this.Parameters);
            this.ProcessBatchResponse(context, localConnection, keyColumns, responses, this.UseIdUrl, entries);
        }
        /// <summary>
        /// Column definitions passed to UpdateByCriteria on the single-request path.
        /// </summary>
        internal NamedDictionary<string, EvdeFen.Sql.ColumnInfo> ColumnInfos = new NamedDictionary<string, EvdeFen.Sql.ColumnInfo>();
        protected internal string EntityPath = "";
        protected internal string ServiceRoot = "";
        /// <summary>
        /// Preferred HTTP method for updates. BatchUpdate can overwrite it with a default or with
        /// the UpdateHTTPMethod property, and the new value then stays on this instance.
        /// </summary>
        protected internal string HttpMethod = "";
    }
    /// <summary>
    /// Plain holder for OAuth request choices. Every field except Parameters is set by the
    /// constructor, and Parameters stays null until assigned.
    /// </summary>
    internal class OAuthRequestOptions
    {
        public ItemList<string> Parameters = null;
        public bool UseCallback = false;
        public bool IsCdataApp = false;
        public bool IsTrusted = false;
        public string Scope = "";
        public string Verifier = "";
        public string AuthMode = "";
        public string Prompt = "";
        public OAuthRequestOptions(bool useCallback, bool isCdataApp, string scope, string verifier, string authMode, string prompt, bool isTrusted)
        {
            this.UseCallback = useCallback;
            this.Scope = scope;
            this.IsCdataApp = isCdataApp;
            this.Verifier = verifier;
            this.AuthMode = authMode;
            this.Prompt = prompt;
            this.IsTrusted = isTrusted;
        }
    }
    /// <summary>
    /// Shared OAuth access-token flow. Authorize checks the auth scheme and grant type, fills the
    /// parameters to match, and asks a token request object for the token.
    /// </summary>
    internal class AuthorizationHandlerBase : ICommand
    {
        public void Authorize(IRequestContext context, AzureAuthenticator authenticator)
        {
            // The authenticator supplies the starting OAuth parameters and also the token URL,
            // scope, redirect URL and resource endpoint used below.
            ResponseParameters parameters = authenticator.CreateOAuthOptions(context);
            EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)context.GetObject("connection");
            string resource = this.BuildResource(dataConnection, authenticator);
            string authScheme = dataConnection.GetConnectionProperty("authscheme");
            // The AzureMSI scheme, in any letter case, skips the OAuth flow entirely: it passes
            // the resource to the managed-identity token handler and returns.
            bool flag = !FeatureFlags.EqualsIgnoreCase(authScheme, "AzureMSI");
            if (!flag)
            {
                parameters.Set("Resource", resource);
                context.Invoke(new ManagedIdentityTokenHandler(), parameters);
                return;
            }
            // AzureServicePrincipal cannot run without a tenant, so it fails early with code
            // "500".
            flag = !FeatureFlags.EqualsIgnoreCase("AzureServicePrincipal", authScheme) || !FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty(ConnectionPropertyNames.AzureTenant));
            if (!flag)
            {
                throw new MirorelException("500", "When connecting with AzureServicePrincipal Authentication, the " + ConnectionPropertyNames.AzureTenant + " must be specified!");
            }
            string grantType = parameters.Get("GrantType");
            string prompt = parameters.Get("prompt");
            flag = !FeatureFlags.IsNullOrEmpty(prompt);
            if (!flag)
            {
                // An empty prompt defaults to "select_account"; the value is always sent
                // lowercased as "param:prompt".
                prompt = "select_account";
            }
            parameters.Set("param:prompt", prompt.ToLower());
            flag = !FeatureFlags.IsNullOrEmpty(grantType);
            if (!flag)
            {
                // A grant type set on the parameters wins; otherwise the OAuthGrantType connection
                // property is used.
                grantType = dataConnection.GetConnectionProperty("OAuthGrantType");
            }
            flag = FeatureFlags.EqualsIgnoreCase(grantType, "CLIENT") && FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty(ConnectionPropertyNames.AzureTenant));
            if (flag)
            {
                throw new MirorelException("", "When using CLIENT OAuthGrantType, the " + ConnectionPropertyNames.AzureTenant + " must be specified!");
            }
            ConnectionPropertyNames tokenRequest = new ConnectionPropertyNames(resource, parameters);
            // Token URL and scope from the authenticator are applied when the grant type is empty
            // or anything other than CLIENT, SAML_1 or password.
            flag = (FeatureFlags.IsNullOrEmpty(grantType) || (!FeatureFlags.EqualsIgnoreCase(grantType, "CLIENT") && !FeatureFlags.EqualsIgnoreCase(grantType, "SAML_1") && !FeatureFlags.EqualsIgnoreCase(grantType, "password")));
            if (flag)
            {
                ((OAuthClientBase)tokenRequest).TokenUrl = authenticator.GetTokenUrl();
                tokenRequest.Scope = authenticator.GetScope();
            }
            else
            {
                // For SAML_1 and password grants with no client id on either the parameters or the
                // connection, the authenticator's redirect URL is placed in the oauthclientid
                // slot.
                flag = (FeatureFlags.EqualsIgnoreCase(grantType, "SAML_1") || FeatureFlags.EqualsIgnoreCase(grantType, "password")) && FeatureFlags.IsNullOrEmpty(parameters.Get("oauthclientid")) && FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty("oauthclientid"));
                if (flag)
                {
                    parameters.Set("oauthclientid", authenticator.GetRedirectUrl());
                }
            }
            // The "iscdataapp" parameter wins. When it is absent, "UseCDataCallback" decides, and
            // false is the default.
            tokenRequest.IsCdataApp = FeatureFlags.ToBool(parameters.Get("iscdataapp"), FeatureFlags.ToBool(parameters.Get("UseCDataCallback"), false));
            flag = FeatureFlags.EqualsIgnoreCase(grantType, "SAML_1");
            if (flag)
            {
                // For SAML_1, user and password come from the parameters first and from the
                // connection properties only when the parameters lack them.
                flag = (FeatureFlags.IsNullOrEmpty(parameters.Get("user")) && !FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty("user")));
                if (flag)
                {
                    parameters.Set("user", dataConnection.GetConnectionProperty("user"));
                }
                flag = (FeatureFlags.IsNullOrEmpty(parameters.Get("password")) && !FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty("password")));
                if (flag)
                {
                    parameters.Set("password", dataConnection.GetConnectionProperty("password"));
                }
                string assertion = SamlGrantHelper.GetAssertion(parameters, parameters, dataConnection);
                flag = FeatureFlags.IsNullOrEmpty(assertion);
                if (flag)
                {
                    throw new MirorelException("WSTrustAuth", "Failed to get ws-trust assertion.");
                }
                // The WS-Trust assertion is sent encoded, as the verifier for the token request.
                parameters.Set("verifier", FeatureFlags.EncodeValue(assertion));
            }
            // JWT client-assertion parameters are added when the scheme is OAUTHJWT, or when it is
            // one of the five listed schemes and an oauthjwtcert is configured.
            flag = (!FeatureFlags.EqualsIgnoreCase(authScheme, "OAUTHJWT") && (!FeatureFlags.ContainsIgnoreCase(new string[]
            {
                "AzureServicePrincipal",
                "AzureAd",
                "oauth",
                "auto",
                "AzureADOpenID"
            }, authScheme) || FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty("oauthjwtcert"))));
            if (!flag)
            {
                ApplyJwtParameters(dataConnection, parameters);
            }
            // Parameters are complete at this point; the token request object performs the actual
            // token call.
            tokenRequest.RequestAccessToken(context, parameters);
        }
        /// <summary>
        /// Fills in the parameters for a certificate-signed JWT client assertion: signing
        /// algorithm, x5t header, nbf, jti and sub claims, issuer, audience, client id and grant
        /// type.
        /// </summary>
        private static void ApplyJwtParameters(EvdeFen.Sql.IDataConnection connection, ResponseParameters parameters)
        {
            // OAuthJWTIssuer, when set, is the issuer; otherwise the OAuth client id is. The same
            // value is used as the sub claim and as client_id.
            string issuer = FeatureFlags.Coalesce(connection.GetConnectionProperty("OAuthJWTIssuer"), connection.GetConnectionProperty("oauthclientid"));
            string authScheme = connection.GetConnectionProperty("authscheme");
            parameters.Set("jwt_signature_algorithm", "RS256");
            parameters.Set("jwt_extraHeaderParams", "x5t");
            parameters.Set("jwt_extraHeaderParamsValue", AzureAuthenticator.CreateJwtAssertion(connection));
            // Extra claims go into parallel indexed lists, where slot 0 is nbf set to the current
            // Unix time, slot 1 is jti set to a new GUID, and slot 2 is sub. Names and values must
            // share the same index.
            parameters.SetAt("jwt_extraClaimParams", "nbf", 0);
            parameters.SetAt("jwt_extraClaimParamsValue", DateTimeValue.Now().ToUnixTime().ToString(), 0);
            parameters.SetAt("jwt_extraClaimParams", "jti", 1);
            parameters.SetAt("jwt_extraClaimParamsValue", FeatureFlags.NewGuid(), 1);
            parameters.SetAt("jwt_extraClaimParams", "sub", 2);
            parameters.SetAt("jwt_extraClaimParamsValue", issuer, 2);
            parameters.Set("jwt_assertion_name", "client_assertion");
            // The certificate subject defaults to "*" when OAuthJWTSubject is not set.
            parameters.Set("jwt_cert_subject", FeatureFlags.Coalesce(connection.GetConnectionProperty("OAuthJWTSubject"), "*"));
            parameters.Set("jwt_issuer", issuer);
            parameters.Set("param:client_id", issuer);
            parameters.Set("param:client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");
            string grantType = FeatureFlags.Coalesce(parameters.Get("GrantType"), connection.GetConnectionProperty("oauthgranttype"));
            // client_credentials is used when the grant type is CLIENT or the scheme is
            // AzureServicePrincipal or OAuthJWT. Otherwise only the "code" grant sets a grant type
            // here, and it requires a callback URL to use as redirect_uri.
            bool flag = !FeatureFlags.EqualsIgnoreCase(grantType, "CLIENT") && !FeatureFlags.ContainsIgnoreCase(new string[]
            {
                "AzureServicePrincipal",
                "OAuthJWT"
            }, authScheme);
            if (!flag)
            {
                parameters.Set("param:grant_type", "client_credentials");
            }
            else
            {
                flag = FeatureFlags.EqualsIgnoreCase(grantType, "code");
                if (flag)
                {
                    string callbackUrl = connection.GetConnectionProperty("CallbackUrl");
                    flag = FeatureFlags.IsNullOrEmpty(callbackUrl);
                    if (flag)
                    {
                        throw new MirorelException("300", "When connecting with Azure AD Certificate Authentication and CODE grant type, the Callback Url must be specified!");
                    }
                    parameters.Set("param:redirect_uri", connection.GetConnectionProperty("CallbackUrl"));
                    parameters.Set("param:grant_type", "authorization_code");
                }
            }
            // A tenant is required for every certificate grant and is checked after the grant
            // type; it becomes part of the token endpoint used as the JWT audience.
            string tenant = connection.GetConnectionProperty(ConnectionPropertyNames.AzureTenant);
            flag = FeatureFlags.IsNullOrEmpty(tenant);
            if (flag)
            {
                throw new MirorelException("300", "When connecting with Azure AD Certificate Authentication, the AzureTenant must be specified!");
            }
            parameters.Set("jwt_audience", "https://login.microsoftonline.com/" + tenant + "/oauth2/token");
        }

        /// <summary>
        /// Default resource is the authenticator's auth endpoint; subclasses can override to target
        /// another resource.
        /// </summary>
        public virtual string BuildResource(EvdeFen.Sql.IDataConnection connection, AzureAuthenticator authenticator)
        {
            string text = authenticator.GetAuthEndpoint();
            return text;
        }

        /// <summary>
        /// Does nothing in the base class. Subclasses that re-list ICommand supply the Execute that
        /// interface calls reach.
        /// </summary>
        public virtual void Execute(IRequestContext context)
        {
        }
        public string GetName()
        {
            return "";
        }
    }
    /// <summary>
    /// Runs the access-token flow with an authenticator created for the "AccessToken" step. Because
    /// this class re-implements ICommand, calls through the interface reach this Execute rather
    /// than the empty base one.
    /// </summary>
    internal class AccessTokenAuthHandler : AuthorizationHandlerBase, ICommand
    {
        public void Execute(IRequestContext context)
        {
            this.Authorize(context, new OAuthCallbackAuthenticator("AccessToken"));
        }
    }
    /// <summary>
    /// Shared flow for building an OAuth authorization URL; simpler than the token flow because it
    /// only looks at the CLIENT grant type and the prompt.
    /// </summary>
    internal class AuthUrlHandlerBase : ICommand
    {
        public void ConfigureAuth(IRequestContext context, AzureAuthenticator authenticator)
        {
            ResponseParameters parameters = authenticator.CreateOAuthOptions(context);
            EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)context.GetObject("connection");
            ConnectionPropertyNames urlRequest = new ConnectionPropertyNames(this.BuildResource(dataConnection, authenticator), parameters);
            
            // Only the OAuthGrantType connection property is consulted here, not a GrantType
            // parameter. A CLIENT grant, in any letter case, skips setting the token URL and
            // scope.
            bool flag = !FeatureFlags.IsNullOrEmpty(dataConnection.GetConnectionProperty("OAuthGrantType")) && FeatureFlags.EqualsIgnoreCase(dataConnection.GetConnectionProperty("OAuthGrantType"), "CLIENT");
            if (!flag)
            {
                ((OAuthClientBase)urlRequest).TokenUrl = authenticator.GetTokenUrl();
                urlRequest.Scope = authenticator.GetScope();
            }
            urlRequest.IsCdataApp = FeatureFlags.ToBool(parameters.Get("iscdataapp"), FeatureFlags.ToBool(parameters.Get("UseCDataCallback"), false));
            string prompt = parameters.Get("prompt");
            flag = !FeatureFlags.IsNullOrEmpty(prompt);
            if (!flag)
            {
                prompt = "select_account";
            }
            // Same prompt rule as the token flow: "select_account" when empty, always lowercased.
            parameters.Set("param:prompt", prompt.ToLower());
            urlRequest.RequestAuthUrl(context, parameters);
        }
        public virtual string BuildResource(EvdeFen.Sql.IDataConnection connection, AzureAuthenticator authenticator)
        {
            string text = authenticator.GetAuthEndpoint();
            return text;
        }

        public virtual void Execute(IRequestContext context)
        {
        }
        public string GetName()
        {
            return "";
        }
    }
    /// <summary>
    /// Runs the authorization-URL flow with an authenticator created for the "AuthURL" step.
    /// </summary>
    internal class AuthUrlHandler : AuthUrlHandlerBase, ICommand
    {
        public void Execute(IRequestContext context)
        {
            this.ConfigureAuth(context, new OAuthCallbackAuthenticator("AuthURL"));
        }
    }
    /// <summary>
    /// Generic, non-Azure-AD OAuth settings: reads OAuth connection properties into fields, copies
    /// them into Parameters, checks them, and then calls the AfterTokenRequest hook that subclasses
    /// fill in.
    /// </summary>
    internal class OAuthSettingsBase : FeedQueryBase {
        protected internal virtual void LoadSettings() {
          
            this.OAuthVersion = this.Connection.GetConnectionProperty("OAuthVersion");
            this.AuthorizationUrl = this.Connection.GetConnectionProperty("OAuthAuthorizationUrl");
            this.AccessTokenUrl = this.Connection.GetConnectionProperty("OAuthAccessTokenUrl");
            this.RequestTokenUrl = this.Connection.GetConnectionProperty("OAuthRequestTokenUrl");
            this.RefreshTokenUrl = this.Connection.GetConnectionProperty("OAuthRefreshTokenURL");
            // AzureResource takes precedence, and AzureADResource is used only when it is empty.
            string connectionProperty = this.Connection.GetConnectionProperty("AzureResource");
            bool flag = !FeatureFlags.IsNullOrEmpty(connectionProperty);
            if (!flag)
            {
                connectionProperty = this.Connection.GetConnectionProperty("AzureADResource");
            }
            this.AzureResource = connectionProperty;
            string connectionProperty2 = this.Connection.GetConnectionProperty("AzureTenant");
            flag = !FeatureFlags.IsNullOrEmpty(connectionProperty2);
            if (!flag)
            {
                connectionProperty2 = this.Connection.GetConnectionProperty("AzureADTenant");
            }
            flag = FeatureFlags.IsNullOrEmpty(connectionProperty2);
            if (!flag)
            {
                this.AzureTenant = this.Connection.GetConnectionProperty("AzureADTenant");
            }
            
            // A grant type already on the parameters wins over the connection property;
            // ExecuteOAuth can still replace it with a request input.
            this.GrantType = FeatureFlags.Coalesce(this.Parameters.Get("OAuthGrantType"), this.Connection.GetConnectionProperty("OAuthGrantType"));
            this.ClientId = this.Connection.GetConnectionProperty("oauthclientid");
            this.ClientSecret = this.Connection.GetConnectionProperty("oauthclientsecret");
            // CallbackUrl is assigned only when the property is set, so it otherwise keeps its
            // earlier value, null by default.
            flag = FeatureFlags.IsNullOrEmpty(this.Connection.GetConnectionProperty("CallbackUrl"));
            if (!flag)
            {
                this.CallbackUrl = this.Connection.GetConnectionProperty("CallbackUrl");
            }
            
        }
            
        /// <summary>
        /// Copies the loaded settings into Parameters. It depends on LoadSettings having run first,
        /// and ExecuteOAuth calls the two in that order.
        /// </summary>
        protected internal void ApplyParameters() {
            this.Parameters.Set("version", this.OAuthVersion);
            this.Parameters.Set("OAuthAuthorizationUrl", this.AuthorizationUrl);
            this.Parameters.Set("OAuthAccessTokenUrl", this.AccessTokenUrl);
            bool flag = FeatureFlags.IsNullOrEmpty(this.AzureResource);
            // The resource parameter is sent only when a resource was configured.
            if (!flag)
            {
                this.Parameters.Set("param:resource", this.AzureResource);
                flag = FeatureFlags.IsNullOrEmpty(this.AzureTenant);
                if (!flag)
                {
                    this.Parameters.Set("version", this.AzureTenant);
                }
            }
            this.Parameters.Set("callbackurl", this.CallbackUrl);
            this.Parameters.Set("oauthversion", this.OAuthVersion);
        }
        protected internal void ExecuteOAuth(IRequestContext context) {
            this.LoadSettings();
            this.ApplyParameters();
            // The connection's scope is copied only when the parameters have none and the
            // connection has one.
            bool flag = !FeatureFlags.IsNullOrEmpty(this.Parameters.Get("scope")) || FeatureFlags.IsNullOrEmpty(this.Connection.GetConnectionProperty("scope"));
            if (!flag)
            {
                this.Parameters.Set("scope", this.Connection.GetConnectionProperty("scope"));
            }
            // A "granttype" request input overrides the grant type from settings, and the chosen
            // value is always written to the parameters.
            flag = FeatureFlags.IsNullOrEmpty(context.GetInput("granttype"));
            if (!flag)
            {
                this.GrantType = context.GetInput("granttype");
            }
            this.Parameters.Set("granttype", this.GrantType);
            flag = FeatureFlags.IsNullOrEmpty(this.OAuthVersion);
            if (!flag)
            {
                // OAuth 1.0 needs a request-token URL; the check applies only when the version is
                // exactly "1.0".
                flag = !this.OAuthVersion.Equals("1.0") || !FeatureFlags.IsNullOrEmpty(this.RequestTokenUrl);
                if (!flag)
                {
                    throw OperationErrorFactory.Create("GetOAuthAccessToken", "The OAuthRequestTokenURL must be specified when using OAuth version 1.0.", new object[0]);
                }
            }
            flag = !FeatureFlags.IsNullOrEmpty(this.AccessTokenUrl);
            if (!flag)
            {
                throw OperationErrorFactory.Create("GetOAuthAccessToken", "The OAuthAccessTokenURL must be specified.", new object[0]);
            }
            // For the REFRESH grant, matched case-sensitively, a configured refresh URL replaces
            // the access-token URL.
            flag = !"REFRESH".Equals(this.GrantType) || FeatureFlags.IsNullOrEmpty(this.RefreshTokenUrl);
            if (!flag)
            {
                this.Parameters.Set("OAuthAccessTokenUrl", this.RefreshTokenUrl);
            }
            // Client id and secret are both required unless the grant type is PASSWORD in any
            // letter case.
            flag = FeatureFlags.EqualsIgnoreCase(this.GrantType, "PASSWORD") || (!FeatureFlags.IsNullOrEmpty(this.ClientId) && !FeatureFlags.IsNullOrEmpty(this.ClientSecret));
            if (!flag)
            {
                throw OperationErrorFactory.Create("GetOAuthAccessToken", "The OAuthClientId and OAuthClientSecret values must be specified.", new object[0]);
            }
            flag = FeatureFlags.IsNullOrEmpty(context.GetInput("authmode"));
            if (!flag)
            {
                string text = context.GetInput("authmode");
                // Any authmode input equal to "web" in any letter case becomes "Web". Any other
                // non-empty value becomes "App", and an empty input sets nothing.
                flag = !text.ToLower().Equals("web");
                if (!flag)
                {
                    this.Parameters.Set("authmode", "Web");
                }
                else
                {
                    this.Parameters.Set("authmode", "App");
                }
            }
            // The AuthToken, AuthSecret and CallbackUrl inputs are passed through only when
            // present, and they replace values of the same names.
            flag = FeatureFlags.IsNullOrEmpty(this.Context.GetInput("AuthToken"));
            if (!flag)
            {
                this.Parameters.Set("AuthToken", this.Context.GetInput("AuthToken"));
            }
            flag = FeatureFlags.IsNullOrEmpty(this.Context.GetInput("AuthSecret"));
            if (!flag)
            {
                this.Parameters.Set("AuthSecret", this.Context.GetInput("AuthSecret"));
            }
            flag = FeatureFlags.IsNullOrEmpty(this.Context.GetInput("CallbackUrl"));
            if (!flag)
            {
                this.Parameters.Set("CallbackUrl", this.Context.GetInput("CallbackUrl"));
            }
            // The hook runs last, after all checks pass, so a subclass sees the finished
            // parameters.
            this.AfterTokenRequest();
        }
        /// <summary>
        /// Empty by default; subclasses use it to send the finished parameters to their requester.
        /// </summary>
        protected internal virtual void AfterTokenRequest () {}
        public string AzureResource = null;
        public string AzureTenant = null;
        public string CallbackUrl = null;
        public string ClientId = null;
        public string ClientSecret = null;
        public string GrantType = null;
        public string OAuthVersion = null;
        public string AuthorizationUrl = null;
        public string AccessTokenUrl = null;
        public string RequestTokenUrl = null;
        public string RefreshTokenUrl = null;

    }
    /// <summary>
    /// Gets an access token, using the Azure AD flow when AuthScheme is AzureAD in any letter case
    /// and the generic OAuth path otherwise.
    /// </summary>
    internal class OAuthAccessTokenHandler : OAuthSettingsBase, ICommand
    {
        public string GetName()
        {
            return "";
        }
        public void Execute(IRequestContext context)
        {
            this.Initialize(context);
            bool flag = !FeatureFlags.EqualsIgnoreCase(this.Connection.GetConnectionProperty("AuthScheme"), "AzureAD");
            if (!flag)
            {
                new AccessTokenAuthHandler().Execute(context);
            }
            else
            {
                this.ExecuteOAuth(context);
            }
        }
        protected internal override void AfterTokenRequest()
        {
            // On the generic path, the completed parameters go to the access-token requester.
            this.Context.Invoke(new AccessTokenRequester(), this.Parameters);
        }
    }
    /// <summary>
    /// Gets an authorization URL, using the Azure AD flow when AuthScheme is AzureAD in any letter
    /// case and the generic OAuth path otherwise.
    /// </summary>
    internal class OAuthRequestTokenHandler : OAuthSettingsBase, ICommand
    {
        public string GetName()
        {
            return "";
        }
        public void Execute(IRequestContext context)
        {
            this.Initialize(context);
            bool flag = !FeatureFlags.EqualsIgnoreCase(this.Connection.GetConnectionProperty("AuthScheme"), "AzureAD");
            if (!flag)
            {
                new AuthUrlHandler().Execute(context);
            }
            else
            {
                this.ExecuteOAuth(context);
            }
        }
        protected internal override void AfterTokenRequest () {
            // On the generic path, the completed parameters go to the authorization-URL requester.
            this.Context.Invoke(new AuthUrlRequester(), this.Parameters);
        }
    }
    /// <summary>
    /// Sends a token "Fetch" request and stores the returned CSRF token and session cookies on the
    /// connection for later requests.
    /// </summary>
    internal class CsrfTokenFetcher : FeedQueryBase, ICommand
    {
        public string GetName()
        {
            return "";
        }
        public void Execute(IRequestContext context)
        {
            string tokenLine = "";
            string hdr = "";
            string cookies = "";
            string url = context.GetInput("url");
            // The token header name defaults to "X-CSRF-Token" and can be replaced by the
            // "tokenheader" input.
            string tokenHeader = FeatureFlags.IsNullOrEmpty(context.GetInput("tokenheader")) ? "X-CSRF-Token" : context.GetInput("tokenheader");
            ((InputParameters)context.GetInputParameters()).SetPassThrough(true);
            DataConnection connection = (DataConnection)context.GetObject("connection");
            this.Initialize(context);
            bool flag = !FeatureFlags.IsNullOrEmpty(url);
            if (!flag)
            {
                // The "url" input wins; otherwise the connection's url property is used.
                url = connection.GetConnectionProperty("url");
            }
            // Blanks the first configured header named exactly "X-CSRF-Token" so an old token is
            // not sent with the fetch. The match is case-sensitive and does not use a custom
            // tokenheader name.
            for (int i = 0; i < this.Parameters.Count("header:name"); i++)
            {
                flag = this.Parameters.GetAt("header:name", i).Equals("X-CSRF-Token");
                if (flag)
                {
                    this.Parameters.SetAt("header:name", null, i);
                    this.Parameters.SetAt("header:value", null, i);
                    break;
                }
            }
            HttpRequestBuilder request = new HttpRequestBuilder(this.Parameters);
            request.SetUrl(url);
            request.AddHeader(tokenHeader, "Fetch");
            // Asks for the JSESSIONID cookie so the session cookie comes back with the token.
            request.Cookies().Add("JSESSIONID");
            HttpRequestSender sender = new HttpRequestSender(request);
            sender.Send();
            JsonDictionary headers = sender.ResponseHeaders();
            JsonDictionary responseCookies = sender.ResponseCookies();
            KeyEnumerator keys = headers.Keys();
            while (keys.HasNext())
            {
                string headerName = (string)keys.Next();
                // Takes the first response header whose name starts with the token header name,
                // compared case-insensitively.
                flag = headerName.ToLower().StartsWith(tokenHeader.ToLower());
                if (flag)
                {
                    tokenLine = tokenHeader + ": " + headers.Get(headerName).ToString();
                    hdr = headers.Get(headerName).ToString();
                    break;
                }
            }
            keys = responseCookies.Keys();
            while (keys.HasNext())
            {
                string cookieName = (string)keys.Next();
                string cookieValue = responseCookies.Get(cookieName).ToString();
                // Keeps only each cookie's value and drops its attributes. For example "abc;
                // Path=/" becomes "abc", and cookies are joined as "a=1; b=2".
                int num = cookieValue.IndexOf(";");
                flag = num > -1;
                if (flag)
                {
                    cookieValue = StringHelper.Substring(cookieValue, 0, num);
                }
                flag = !FeatureFlags.IsNullOrEmpty(cookies);
                if (flag)
                {
                    cookies += "; ";
                }
                cookies = cookies + cookieName + "=" + cookieValue;
            }
            SqlHelper.ApplyCookies(cookies, this.Parameters);
            // The fetch fails only when neither a token nor any cookie came back.
            flag = (FeatureFlags.IsNullOrEmpty(tokenLine) && FeatureFlags.IsNullOrEmpty(cookies));
            if (flag)
            {
                context.SetOutput("success", "False");
            }
            else
            {
                context.SetOutput("success", "True");
                context.SetOutput("", tokenLine);
                context.SetOutput("", cookies);
                // The bare token value and the cookie string are stored where BatchUpdate reads
                // them for its Cookie and X-CSRF-Token headers.
                connection.SetConnectionProperty("_sapcsrftoken", hdr);
                connection.SetConnectionProperty("_sapcookie", cookies);
            }
            context.PushOutput();
        }
    }
    /// <summary>
    /// Queries a navigation association: it builds the source entity URL from a table and key
    /// value, and pushes one output row for each response the handler reports.
    /// </summary>
    internal class ODataAssociationHandler : FeedQueryBase, ICommand, IColumnSink
    {
        public string GetName()
        {
            return "";
        }

        public void Execute(IRequestContext context)
        {
            this.Initialize(context);
            this.ConfigureRequest(context);
        }
        public void ConfigureRequest(IRequestContext context)
        {
            string fromTable = this.Context.GetInput("fromtable");
            // The key type comes from the first column of fromtable marked as a key; with no key
            // column it stays empty.
            EvdeFen.Sql.ColumnInfo[] columnInfos = SqlHelper.GetColumns((EvdeFen.Sql.IDataConnection)this.Connection, fromTable);
            string keyType = "";
            bool flag = !FeatureFlags.IsNullOrEmpty(this.ServiceUrl);
            if (!flag)
            {
                // Falls back to the "url" parameter when no service URL is set.
                this.ServiceUrl = this.Parameters.Get("url");
            }
            string entitySetUrl = FeedQueryBase.GetEntitySetUrl(this.ServiceUrl, fromTable, context, this.UseGmt);
            for (int i = 0; i < columnInfos.Length; i++)
            {
                flag = columnInfos[i].GetIsKey();
                if (flag)
                {
                    keyType = columnInfos[i].GetExtraInfo("other:internaldatatype");
                    break;
                }
            }
            bool convertToGmt = this.Connection.GetBooleanProperty("convertdatetimetogmt", false) ? this.Connection.GetBooleanProperty("convertdatetimetogmt", false) : this.Connection.GetBooleanProperty("ConvertToGMT", false);
            double version = this.GetODataVersion();
            // The version is sent with a dot as the decimal separator, so a culture that formats
            // 4.0 as "4,0" still sends "4.0".
            this.Parameters.Set("odataversion", this.GetODataVersion().ToString().Replace(',', '.'));
            // A "UrlId" input is used as the source id verbatim. Otherwise the id is the entity
            // set URL followed by the formatted key in parentheses and a trailing "/".
            bool hasUrlId = !FeatureFlags.IsNullOrEmpty(context.GetInput("UrlId"));
            if (hasUrlId)
            {
                this.Parameters.Set("sourceid", context.GetInput("UrlId"));
            }
            else
            {
                this.Parameters.Set("sourceid", entitySetUrl + "(" + this.BuildEntityUrl(keyType, context.GetInput("fromid"), version, "", convertToGmt, this.GetDateTimeFormat(), this.GetDateFormat(), this.GetTimeFormat(), "", true) + ")/");
            }
            this.Parameters.Set("destinationentityset", context.GetInput("navigationproperty"));
            // This object is passed as the sink, so the handler calls OnComplete for each
            // response.
            context.InvokeWithSink(new AssociationRequestHandler(), this.Parameters, this);
        }

        /// <summary>
        /// Passes every argument unchanged and in the same order to KeyFormatter.Format.
        /// </summary>
        public string BuildEntityUrl(string keyType, string keyValue, double version, string prefix, bool convertToGmt, string dateTimeFormat, string dateFormat, string timeFormat, string suffix, bool quoteStrings)
        {
            return KeyFormatter.Format(keyType, keyValue, version, prefix, convertToGmt, dateTimeFormat, dateFormat, timeFormat, suffix, quoteStrings);
        }
        /// <summary>
        /// Pushes the current output as one record each time the association handler reports a
        /// response.
        /// </summary>
        public void OnComplete(ResponseParameters response)
        {
            this.Context.PushOutput();
        }
        protected internal bool UseGmt = false;
    }
}
