/*
 * Builds the request state for SQL write statements and named procedures sent to a REST table API.
 * ConnectionInitializer.Configure copies connection properties into a shared ConnectionInfo. It
 * normalizes the instance URL, settles an Auto authentication scheme, and sets up SSO, OAuth or
 * plain credentials before writing the table, authorize and token URLs. IMetadataBase keeps the
 * per-call fields. Its Initialize must run first, because it takes the state from the method
 * context and calls Configure, and every later step reads the fields it fills. Each operation
 * class puts url, jsonPath and requesttype into that state and hands it to a request sink; insert
 * and delete then emit their rows through WriteResults.
 */
using System;
using EvdeFen.Sql;

namespace App.Data
{
    // A class for initializing a connection.
    internal class ConnectionInitializer
    {
        // Sets the connection properties of the underlying connection.
        public static void Configure(IListingContext method, ConnectionInfo state)
        {
            // The cast assumes the context holds a NativeDataConnection under the key connection;
            // any other type fails here, before any property is read.
            NativeDataConnection conn = (NativeDataConnection)method.EZ("connection");

            TypeMapper.x(state, conn);

            // The scheme is captured before normalization, may be replaced below only when it
            // equals Auto, and is written to state once it is settled.
            string authScheme = conn.GetConnectionProperty("authscheme");
            string url;

            if (!KeywordValidator.GC(conn.GetConnectionProperty("url")))
            {
                url = conn.GetConnectionProperty("url");
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                {
                    url = "https://" + url;
                }
                // Only one trailing slash is removed, so abc// becomes abc/.
                if (url.EndsWith("/"))
                {
                    url = url.Substring(0, url.Length - 1);
                }
                // InstanceUrl is read back by RetrieveUserToken to build the navpage.do request.
                state.Bl("InstanceUrl", url);
            }
            else
            {
                // Without url, Instance is required and must be a bare name rather than a full
                // address; the host is then formed from it with https and a fixed domain suffix.
                string instance = conn.GetConnectionProperty("Instance");
                if (KeywordValidator.GC(instance))
                {
                    throw ErrorFactory2.CreateException("500", "Parameter {0} is required in the connection string", "url");
                }
                else if (instance.StartsWith("http://") || instance.StartsWith("https://"))
                {
                    throw ErrorFactory2.CreateException("500", "Instance connection string option is of an invalid format. See documentation at: 'Connection String Options -> Instance' for more information");
                }
                url = "https://" + instance + ".service-now.com";
				state.Bl("InstanceUrl", url);
            }

            // Auto is settled from which properties are present. The SSO-or-Basic branch is taken
            // by the user and password checks, or when operationname is one of the three OAuth
            // procedure names. Inside it, the tests run in order, so SSOProperties outranks
            // SSOLoginUrl, and Basic is the fallback.
            if (KeywordValidator.Oi(authScheme, "Auto"))
            {
                if (KeywordValidator.GC(conn.GetConnectionProperty("user")) || KeywordValidator.GC(conn.GetConnectionProperty("password")) || KeywordValidator.gr(new string[] { "GetOAuthAccessToken", "GetOAuthAuthorizationURL", "RefreshOAuthAccessToken" }, method.EC("operationname"), true))
                {
                    if (!KeywordValidator.GC(conn.GetConnectionProperty("SSOProperties")))
                    {
                        authScheme = "OneLogin";
                    }
                    else if (!KeywordValidator.GC(conn.GetConnectionProperty("SSOLoginUrl")))
                    {
                        if (!KeywordValidator.GC(conn.GetConnectionProperty("SSOLoginUrl")))
                        {
                            authScheme = "PingFederate";
                        }
                        else
                        {
                            authScheme = "Okta";
                        }
                    }
                    else
                    {
                        authScheme = "Basic";
                    }
                }
                else if ((!KeywordValidator.GC(conn.GetConnectionProperty("oauthclientid")) && !KeywordValidator.GC(conn.GetConnectionProperty("oauthclientsecret"))) || !KeywordValidator.GC(conn.GetConnectionProperty("oauthgranttype")))
                {
                    authScheme = "OAuth";
                }
            }
            
            // Written before the SSO and OAuth handling so that the SSO flow and the later
            // requests see the settled scheme.
            state.Bl("authscheme", authScheme);
            // SSO is on for the listed provider names, compared with the true flag, or when the
            // usesso connection flag is set; the final boolean is stored as text near the end of
            // Configure.
            bool useSSO = KeywordValidator.gr(new string[] { "OneLogin", "OKTA", "ADFS", "PingFederate" }, authScheme, true);
            if (!useSSO)
            {
                useSSO = conn.qR("usesso", false);
            }
            if (useSSO)
            {
                try
                {
                    // Every pair parsed from SSOProperties is copied into state, then the
                    // individual SSO properties follow. An exception anywhere in this block is
                    // caught and ignored, which leaves whatever was copied so far.
                    UserInputCollection ssoConfig = TypeMapper.b(conn.GetConnectionProperty("SSOProperties"));
                    KeyEnumerator myEnum = ssoConfig.g();
                    while (myEnum.uZ())
                    {
                        String propKey = (String)myEnum.uI();
                        String propValue = (String)ssoConfig.w((object)propKey);
                        state.Bl(propKey, propValue);
                    } 
                    state.Bl("usesso", conn.GetConnectionProperty("usesso"));
                    state.Bl("SSOProvider", conn.GetConnectionProperty("SSOProvider"));
                    state.Bl("SSOLoginUrl", conn.GetConnectionProperty("SSOLoginUrl"));
                    state.Bl("SSOUser", conn.GetConnectionProperty("SSOUser"));
                    state.Bl("SSOPassword", conn.GetConnectionProperty("SSOPassword"));
                    state.Bl("user", conn.GetConnectionProperty("user"));
                    state.Bl("password", KeywordValidator.ON(conn.GetConnectionProperty("password"), "OnStart"));
                    // ACSUrl receives the same normalized url that every other endpoint here is
                    // built from.
                    state.Bl("ACSUrl", url);
                }
                catch (Exception) { }
                // The session names are appended to any existing lists rather than replacing them.
                // With no earlier value the fallback is empty, giving ,JSESSIONID,X-UserToken.
                string sp = KeywordValidator.ON(state.uO("sensitiveurlparams"), "");
                state.Bl("sensitiveurlparams", sp + ",JSESSIONID,X-UserToken");
                string sa = KeywordValidator.ON(state.uO("sensitiveresponseattributes"), "");
                state.Bl("sensitiveresponseattributes", sa + ",JSESSIONID,g_ck");
                string jsession = conn.GetConnectionProperty("_jsessionid");
                string usertoken = conn.GetConnectionProperty("_usertoken");
                // When both _jsessionid and _usertoken pass the check, they are sent directly as
                // the X-UserToken header and the JSESSIONID cookie, and the SSO flow is skipped.
                if (!KeywordValidator.GC(jsession) && !KeywordValidator.GC(usertoken))
                {
                    state.BG("header:name", "X-UserToken");
                    state.BG("header:value", usertoken);
                    state.BG("cookiename", "JSESSIONID");
                    state.BG("cookievalue", jsession);
                }
                else
                {
                    // Otherwise the SSO flow runs. If it set startSSOFlow, RetrieveUserToken
                    // stores the token under X-UserToken, and the header value is then read from
                    // the cache object taken here.
                    Uhy cacheMisc = conn.gs();
                    SsoFlow ssoMethod = new SsoFlow(method, conn, state);
                    ssoMethod.RunSsoFlow();
                    if (KeywordValidator.Os(state.uO("startSSOFlow"), false))
                    {
                        ConnectionInitializer.RetrieveUserToken(conn, state);
                    }
                    string uTokenInState = ((string)iAs.c(cacheMisc, "X-UserToken"));
                    state.BG("header:name", "X-UserToken");
                    state.BG("header:value", uTokenInState);
                }
            }else if(KeywordValidator.gr(new string[]
				{
					"OAuth",
					"OAuthPassword"
				},
				authScheme,
				true))
			{
				// OAuth and OAuthPassword share this branch. grant_type is fixed to password for
				// OAuthPassword, or copied from oauthgranttype for OAuth when that property is
				// given.
				iAb.P(conn, state,
					null,
					null);

				if(KeywordValidator.Oi(authScheme, "OAuthPassword"))
				{
					state.Bl("grant_type", "password");

				}else if(!KeywordValidator.GC(conn.GetConnectionProperty("oauthgranttype")) &&
					KeywordValidator.Oi(authScheme, "OAuth"))
				{
					state.Bl("grant_type",
						conn.GetConnectionProperty("oauthgranttype"));

				}
				// Unless initiateoauth is OFF, the grant type decides what happens next. password
				// requires credentials through ApplyCredentials, CODE rejects a user name or
				// password, and any other value throws.
				if(!KeywordValidator.Oi(conn.GetConnectionProperty("initiateoauth"), "OFF"))
				{
					if(KeywordValidator.Oi(state.uO("grant_type"), "password"))
					{
						ConnectionInitializer.ApplyCredentials(state, conn);
					}else if(KeywordValidator.Oi(state.uO("grant_type"), "CODE"))
					{
						if(!KeywordValidator.GC(conn.GetConnectionProperty("Username")) || !KeywordValidator.GC(conn.GetConnectionProperty("password")))
						{
							throw ErrorFactory2.CreateException("500", "Username and Password connection properties are not allowed when using OAuthGrantType=CODE.");
						}
					}else
					{
						throw ErrorFactory2.CreateException("500", "The only valid oauth grant type modes are 'code' and 'password'");
					}
				}

			}else
			{
				// Any other scheme, Basic or an Auto that stayed unresolved, uses plain user name
				// and password.
				ConnectionInitializer.ApplyCredentials(state, conn);
			}
			state.Bl("usesso", "" + useSSO);
			state.Bl("BaseUrl", url + "/api/now/v1/table/");
			state.Bl("authorize_url", url + "/oauth_auth.do");
			state.Bl("access_token_url", url + "/oauth_token.do");
            // DisplayValue is copied only when it passes the check; otherwise Initialize falls
            // back to "false" when it reads it.
            if (!KeywordValidator.GC(conn.GetConnectionProperty("DisplayValue")))
            {
                state.Bl("DisplayValue", conn.GetConnectionProperty("DisplayValue"));
            }
            // These are copied as-is, even when the property is absent, and are parsed later by
            // their readers, such as PageSize in Initialize.
            state.Bl("PageSize", conn.GetConnectionProperty("PageSize"));
            state.Bl("UseDisplayTableNames", conn.GetConnectionProperty("UseDisplayTableNames"));
            state.Bl("ShowDescriptions", conn.GetConnectionProperty("ShowDescriptions"));
            state.Bl("IncludeSystemTables", conn.GetConnectionProperty("IncludeSystemTables"));
            state.Bl("IncludeDatabaseViews", conn.GetConnectionProperty("IncludeDatabaseViews"));
            state.Bl("GetColumnsMetadata", conn.GetConnectionProperty("GetColumnsMetadata"));
        }

        /// <summary>
        /// Throws when both user and Username fail the check, or when password does. Otherwise the
        /// name is stored under both Username and user, with user taking precedence over Username,
        /// and password is copied when it passes the check.
        /// </summary>
        private static void ApplyCredentials(ConnectionInfo state, NativeDataConnection conn)
        {
            if (KeywordValidator.GC(conn.GetConnectionProperty("user")) && KeywordValidator.GC(conn.GetConnectionProperty("Username")) || KeywordValidator.GC(conn.GetConnectionProperty("password")))
				{
					throw ErrorFactory2.CreateException("500", "Username and Password must be provided to setup a connection.");
				}
				if(!KeywordValidator.GC(conn.GetConnectionProperty("user")))
				{
					state.Bl("Username",
						conn.GetConnectionProperty("user"));

					state.Bl("user",
						conn.GetConnectionProperty("user"));
				}else if(!KeywordValidator.GC(conn.GetConnectionProperty("Username")))
				{
					state.Bl("Username",
						conn.GetConnectionProperty("Username"));

					state.Bl("user", conn.GetConnectionProperty("Username"));
				}
				if(!KeywordValidator.GC(conn.GetConnectionProperty("password")))
				{
					state.Bl("password",
						conn.GetConnectionProperty("password"));
				}
        }

        /// <summary>
        /// Loads the navpage.do page under InstanceUrl and takes the user token from its page text.
        /// It also copies the response cookies into state and into the cache's Cookies collection,
        /// and stores the token under X-UserToken, where Configure reads it back.
        /// </summary>
        private static void RetrieveUserToken(NativeDataConnection conn, ConnectionInfo state)
        {
            Uhy cacheMisc = conn.gs();
            UserInputCollection cookiesInRespMisc = (UserInputCollection)iAs.c(cacheMisc, "Cookies");
            hG navReq = new hG(state, conn.GetLogger());
            navReq.Vt(state.uO("InstanceUrl") + "/navpage.do");
            Ud navResp = new Ud(navReq);
            string resp = new hF().t(navResp);
            // The marker text must be present, or the SSO error is thrown before any cookie or
            // token is stored.
            if (!resp.Contains("var g_ck = '"))
            {
                throw SsoErrors.Q("SSO", "Couldn't retrieve X-UserToken from ServiceNow!");
            }
            // The token is the text between the marker and the next single quote. For a page
            // containing var g_ck = 'abc123'; the token is abc123.
            string uToken = resp.Substring(resp.IndexOf("var g_ck = '") + "var g_ck = '".Length);
            uToken = uToken.Substring(0, uToken.IndexOf("'"));
            UserInputCollection cookiesInState = (UserInputCollection)navResp.h();
            KeyEnumerator cookieKeySet = cookiesInState.g();
            while (cookieKeySet.uZ())
            {
                String cookieKey = (String)cookieKeySet.uI();
                String cookieValue = (String)cookiesInState.w((object)cookieKey);
                state.BG("cookiename", cookieKey);
                // State receives each cookie value cut at its first semicolon, so xyz; Path=/
                // becomes xyz. The cache keeps the full value.
                state.BG("cookievalue", cookieValue.Substring(0, cookieValue.IndexOf(";")));
                cookiesInRespMisc.w((object)cookieKey, (object)cookieValue);
            }
            iAs.t(cacheMisc, "X-UserToken", uToken);
            iAs.t(cacheMisc, "Cookies", cookiesInRespMisc);
        }
    }

    // A class for initializing an update/insert
    // statement.
    internal partial class IMetadataBase
    {
        /// <summary>
        /// Per-call fields set by Initialize and InitializeStatement; results collects the rows
        /// delivered by HandleRecord callbacks, and WriteResults later emits them.
        /// </summary>
        protected internal ConnectionInfo RequestParams = null;
        protected internal NativeDataConnection ConnectionInfo2 = null;
        protected internal IListingContext ResultSink = null;
        protected internal SqlParser QueryInfo = null;
        protected internal QueryTranslator NameResolver = null;
        protected internal SchemaList<ConnectionInfo> results = new SchemaList<ConnectionInfo>();
        protected internal SqlStatement TableInfo3;
        protected internal TableInfo2 ColumnSource;
        protected internal ConnectionMode displayValueMode;
        protected internal string displayValueColumnName;
        protected internal bool useDisplayTableNames;
        protected internal bool excludeReferenceLink;
        protected internal bool validateUpdates;
        /// <summary>
        /// When true, BuildPostData loads each column's allowed values and checks every non-null
        /// value against them.
        /// </summary>
        private bool enforceColumnValues;
        /// <summary>
        /// Taken from PageSize with a fallback of 10000; it sets the translator's maximum rows and
        /// the step between page tokens.
        /// </summary>
        private int pageSize;
        /// <summary>
        /// Rebuilt by each BuildPostData call and read by WriteResults to confirm that updated
        /// values came back unchanged.
        /// </summary>
        private SchemaList<ColumnValue> updatedColumns;
        /// <summary>
        /// Must run before anything else on this object. The state is taken from the method before
        /// Configure writes into it, and the display and paging settings are read only after
        /// Configure has copied them.
        /// </summary>
        protected internal void Initialize(IListingContext method)
        {
            ResultSink = method;
            ConnectionInfo2 = (NativeDataConnection)method.EZ("connection");
            QueryInfo = (SqlParser)ResultSink.EZ("query");
            RequestParams = method.uA();
            KeywordValidator.qq(method.uW(),
                RequestParams,
                false);
            KeywordValidator.gp(RequestParams,
                new string[]
                {
                    "/json/error/message",
                    "/json/error/detail"
                }, new string[] { "" });
            // Configure has to come before the reads below, because DisplayValue and PageSize are
            // read from RequestParams, where Configure places them.
            ConnectionInitializer.Configure(method, RequestParams);
            displayValueMode = IMetadataBase.ParseDisplayValue(KeywordValidator.ON(RequestParams.uO("DisplayValue"), "false"));
            // A column name format is read here with the fallback {0}_display_value.
            displayValueColumnName = KeywordValidator.ON(ConnectionInfo2.GetConnectionProperty("DisplayValueColumnName"), "{0}_display_value");
            excludeReferenceLink = KeywordValidator.Os(ConnectionInfo2.GetConnectionProperty("ExcludeReferenceLink"), false);
            validateUpdates = KeywordValidator.Os(ConnectionInfo2.GetConnectionProperty("ValidateUpdates"), true);
            useDisplayTableNames = KeywordValidator.Os(ConnectionInfo2.GetConnectionProperty("UseDisplayTableNames"), false);
            enforceColumnValues = KeywordValidator.Os(ConnectionInfo2.GetConnectionProperty("EnforceColumnValues"), false);
            pageSize = KeywordValidator.OC(RequestParams.uO("PageSize"), 10000);
        }
        /// <summary>
        /// Adds a check that the statement exists and matches the expected type, then registers the
        /// table under its lower-cased name and sets paging: max rows from pageSize, row limit from
        /// LIMIT, and offset from rows@next with a fallback of 0.
        /// </summary>
        protected internal void InitializeStatement(IListingContext method, StatementType st)
        {
            Initialize(method);
            if (QueryInfo == null)
            {
                throw ErrorFactory2.CreateException("500", "The SQL statement must not be empty.");
            }
            if (QueryInfo.GetStatementType() != st)
            {
                throw ErrorFactory2.CreateException("500", "The SQL statement '{0}' is not supported.", QueryInfo.GetOriginal());
            }

            TableInfo3 = QueryInfo.GetStatement();
            ColumnSource = TypeMapper.P(ConnectionInfo2, TableInfo3.GetTableName());
            NameResolver = new QueryTranslator(TableInfo3);
            NameResolver.RegisterTable(TableInfo3.GetTableName().ToLower(), ColumnSource);
            NameResolver.SetMaxRows(pageSize);
            // GetLimit yields 0 when the statement has no usable LIMIT.
            NameResolver.SetRowLimit(GetLimit(TableInfo3));

            NameResolver.SetRowOffset(KeywordValidator.OC(ResultSink.EC("rows@next"), 0));
        }
        /// <summary>
        /// Stores the start offsets of every page after the first, once per cached context, and
        /// returns early if a list already exists. A LIMIT caps count first. With pageSize 10000
        /// and count 25000 the list is 10000 and 20000; with LIMIT 15000 it is just 10000. A count
        /// of at most one page stores an empty list.
        /// </summary>
        protected internal void CacheTokenList(SqlStatement stmt, int count)
        {
            Uhy cacheMisc = TypeMapper.Kx(ResultSink);
            PageTokenList cachedTokenList = (PageTokenList)cacheMisc.OB("tokenlist");
            if (cachedTokenList != null)
            {
                return;
            }
            int limit = GetLimit(stmt);
            if (limit > 0)
            {
                count = Math.Min(limit, count);
            }
            PageTokenList tokenList = new PageTokenList();
            for (int i = pageSize; i < count; i += pageSize)
            {
                tokenList.L("" + i);
            }
            cacheMisc.AA("tokenlist", tokenList);
        }

        /// <summary>
        /// Only query and get-deleted statements carry a limit. Any other statement, no limit, or a
        /// failed evaluation returns 0, which callers treat as no limit through their limit &gt; 0
        /// test.
        /// </summary>
        private static int GetLimit(SqlStatement stmt)
        {
            int limit = 0;
            SqlExpression limitVal = null;
            if (stmt is SqlQueryStatement)
            {
                limitVal = ((SqlQueryStatement)stmt).GetLimitExpr();
            }
            else if (stmt is SqlGetDeletedStatement)
            {
                limitVal = ((SqlGetDeletedStatement)stmt).GetLimitExpr();
            }
            if (limitVal != null)
            {
                try
                {
                    limit = limitVal.Evaluate().GetValueAsInt(0);
                }
                catch (Exception) { }
            }
            return limit;
        }
        // Given the DisplayValue setting
        // returns the matching mode.
        protected internal static ConnectionMode ParseDisplayValue(string id)
        {
            string sId = id.ToLower();
            if (KeywordValidator.Oi(sId, "true"))
            {
                return ConnectionMode.Replace;
            }else if (KeywordValidator.Oi(sId, "false"))
            {
                return ConnectionMode.LeaveEmpty;
            }else if (KeywordValidator.Oi(sId, "all"))
            {
                return ConnectionMode.Add;
            }
            return ConnectionMode.ReplaceChoicesOnly;
        }

        // Convert a value to a different string format
        protected internal string FormatValue(string columnValue, ColumnInfo columnInfo)
        {
            string value = columnValue;
            if (columnInfo.GetDataType() == DataTypeEnum.DT_BOOLEAN)
            {
                value = KeywordValidator.Os(value, false) ? "true" : "false";
            }else if (KeywordValidator.Oi(columnInfo.GetExtraInfo("other:internaldatatype"), "glide_time"))
            {
                value = DateTimeParameter.J(value, true, false).Z().qs("");
            }else if (KeywordValidator.Oi(columnInfo.GetExtraInfo("other:internaldatatype"), "glide_duration"))
            {
                // A duration is built on a 1970-01-01 00:00:00 base, changed by d.x with the
                // numeric form of the value, and then formatted as a full date and time.
                DateTimeParameter d = DateTimeParameter.J("1970-01-01 00:00:00", true);
                d.x(KeywordValidator.vt(value));
                value = d.Z().qs("yyyy-MM-dd HH:mm:ss");
            }else if (columnInfo.GetDataType() == DataTypeEnum.DT_DATETIME)
            {
                value = DateTimeParameter.J(value, true, false).Z().qs("yyyy-MM-dd HH:mm:ss");
            }else if (columnInfo.GetDataType() == DataTypeEnum.DT_DATE)
            {
                value = DateTimeParameter.J(value, true, false).qs("yyyy-MM-dd");
            }
            return value;
        }

        /// <summary>
        /// Maps between internal and display prefixes: with display names sys_user becomes
        /// system_user, and without them system_user becomes sys_user. Other names, and null, pass
        /// through unchanged.
        /// </summary>
        public static string ConvertSystemTableName(
            String tableName,
            bool isDisplayNames)
        {
            return
               (tableName == null) ? null :
               (isDisplayNames && tableName.StartsWith("sys_")) ?
                  "system_" + tableName.Substring(4) :
               (!isDisplayNames && tableName.StartsWith("system_")) ?
                  "sys_" + tableName.Substring(7) :
                  tableName;
        }

        /// <summary>
        /// True for the listed view names, compared with the true flag, or when a dollar sign
        /// appears at index 2 or later; ab$c matches, a$b does not.
        /// </summary>
        public bool IsInternalView(string tableName)
        {
            return KeywordValidator.gr(new string[]
            {
                "v_cluster_nodes",
                "v_expression_cache",
                "v_file_load_order",
                "v_iostats",
                "v_metadata_delete_order",
                "v_metadata_descendant",
                "v_metadata_parent",
                "v_mysql_proclist",
                "v_mysql_status",
                "v_mysql_variables",
                "v_private_cache",
                "v_shared_cache",
                "v_sql_debug",
            }, tableName, true) ||
              tableName.IndexOf('$') >= 2;
        }

        protected internal string BuildPostData(string tableName)
        {
            // Build the JSON document from the column values
            TF document = new TF();
            // The list is reset on each call, so WriteResults validates only the columns of the
            // latest statement.
            updatedColumns = new SchemaList<ColumnValue>();
            SqlCollection<SqlColumn> columns = QueryInfo.GetStatement().GetColumns();
            TableInfo2 tableInfo = TypeMapper.w(ResultSink, tableName);

            // Load the allowed values of the record's columns
            ChoiceListLoader orig = null;
            if (enforceColumnValues)
            {
                // Choice values are loaded for the internal table name, because ResolveTableName
                // with false maps the name back to its internal form.
                orig = new ChoiceListLoader(ResultSink, ResolveTableName(tableName, false));
                orig.Load();
            }

            foreach (SqlColumn column in columns)
            {
                ColumnInfo columnInfo = tableInfo.c(column.GetColumnName());
                SqlValue value = column.GetValueExpr().Evaluate();
                string internalName = KeywordValidator.GC(columnInfo.GetExtraInfo("other:internalname")) ? columnInfo.GetColumnName() : columnInfo.GetExtraInfo("other:internalname");
                EvdeFen.Sql.SqlValueType type = value.GetValueType();
                
                // Read-only columns and sys_id are left out of the document and of updatedColumns,
                // so they are never sent or validated.
                if (columnInfo.GetIsReadonly() || KeywordValidator.Oi(internalName, "sys_id"))
                {
                    continue;
                }
                
                // The JSON type comes from the column's data type unless other:aggregate passes
                // the check, in which case the type name aggregate is used. Time and duration
                // columns are then forced to iM<Tb>.T.
                string attr = KeywordValidator.GC(columnInfo.GetExtraInfo("other:aggregate")) ? DateTimeConstants.L(columnInfo.GetDataType()) : "aggregate";
                int jsonType = TypeMapper.YC(attr, iM<Tb>.T);
                
                string internaldatatype = columnInfo.GetExtraInfo("other:internaldatatype");
                if (KeywordValidator.Oi(internaldatatype, "glide_time") || KeywordValidator.Oi(internaldatatype, "glide_duration"))
                {
                    jsonType = iM<Tb>.T;
                }
                
                // An other:xpath value replaces the internal name as the JSON key, and the key is
                // lower-cased either way, e.g. /json/short_description.
                if (!KeywordValidator.GC(columnInfo.GetExtraInfo("other:xpath")))
                {
                    internalName = columnInfo.GetExtraInfo("other:xpath");
                }
                internalName = internalName.ToLower();
                
                // SQL NULL is sent as an empty string and skips choice validation; every other
                // value goes through FormatValue first.
                String newValue = type == SqlValueType.NULL ? "" : FormatValue(value.GetValueAsString(""), columnInfo);
                
                if (orig != null && type != SqlValueType.NULL)
                {
                    orig.ValidateChoice(columnInfo.GetColumnName(), internalName, newValue);
                }

                updatedColumns.Add(new ColumnValue(newValue, columnInfo));
                document.e("/json/" + internalName, newValue, jsonType);
            }
            return document.ToString();
        }
        /// <summary>
        /// The affected row count is 1 for DELETE and otherwise the number of collected results.
        /// For an UPDATE with validateUpdates on, each sent value is compared with the response
        /// field under the column name or its _value form, and any mismatch throws.
        /// </summary>
        public void WriteResults()
        {
            ResultSink.uq().ul(true);
            // The header row is emitted by us() before the loop, and each result row is emitted
            // after its own attributes and values are set.
            int count = QueryInfo.GetStatementType() == StatementType.DELETE ? 1 : results.Bl();
            ResultSink.Vu("@affectedrows", "" + count);
            ResultSink.us();
            for (ColumnEnumerator<ConnectionInfo> rowEnum = results.c(); rowEnum.MoveNext(); )
            {
                ConnectionInfo jsonResult = rowEnum.Current;
                if (QueryInfo.GetStatementType() == StatementType.UPDATE && validateUpdates)
                {
                    for (ColumnEnumerator<ColumnValue> tupleEnum = updatedColumns.c(); tupleEnum.MoveNext(); )
                    {
                        ColumnValue tuple = tupleEnum.Current;
                        ColumnInfo columnInfo = tuple.GetColumn();
                        String refValueToValidate = tuple.GetValue();
                        String column = columnInfo.GetColumnName();
                        String valueInResp = null;
                        if (jsonResult.uV(column) == 1)
                        { // for regular columns
                            valueInResp = jsonResult.uO(column);
                        }
                        //for reference columns
                        else if (jsonResult.uV("" + column + "_value") == 1)
                        {
                            valueInResp = jsonResult.uO("" + column + "_value");
                        }
                        if (columnInfo.GetDataType() == DataTypeEnum.DT_TIME)
                        {
                            valueInResp = DateTimeParameter.S(refValueToValidate).qs("");
                        }
                        if (!KeywordValidator.Oi(valueInResp, refValueToValidate))
                        {
                            throw ErrorFactory2.CreateException("500", "Some of your columns were not updated! " +
                                     "The specified columns may be read-only or restricted due to access policies!");
                        }
                    }
                }
                ResultSink.uq().uG(jsonResult.uG());
                ResultSink.uq().uE(jsonResult.uE());
                ResultSink.us();
            }
        }

        // Converts a table name to database-compliant format.
        // This is not same as escaping a string.
        public string ResolveTableName(String tableName, Boolean isDisplayNames)
        {
            if (tableName == null)
            {
                return null;
            }
            if (isDisplayNames && useDisplayTableNames)
            {
                try
                {
                    EvdeFen.Sql.TableInfo[] tables = ConnectionInfo2.GetTables(null, null, null);
                    foreach (EvdeFen.Sql.TableInfo t in tables)
                    {
                        String internalName = t.GetExtraInfo("other:internalname");
                        if (KeywordValidator.Oi(tableName, internalName))
                        {
                            return t.GetTableName();
                        }
                    }
                }
                catch (Exception) { }
            }
            else if (!isDisplayNames)
            {
                String internalName = TypeMapper.e(ConnectionInfo2, tableName, true).GetExtraInfo("other:internalname");
                if (!KeywordValidator.GC(internalName))
                {
                    tableName = internalName;
                }
                return ConvertSystemTableName(tableName, false);
            }
            return tableName;
        }
        
        /// <summary>
        /// Reverse of ParseDisplayValue, except that ReplaceChoicesOnly also maps to false, so that
        /// mode does not round-trip.
        /// </summary>
        protected internal static string DisplayValueToString(ConnectionMode id)
        {
            if (id == ConnectionMode.Replace)
            {
                return "true";
            }else if (id == ConnectionMode.Add)
            {
                return "all";
            }
            return "false";
        }
        /// <summary>
        /// Pairs the string sent for a column with its ColumnInfo, so WriteResults can compare it
        /// with the response.
        /// </summary>
        internal sealed class ColumnValue
        {
            private string value;
            private ColumnInfo column;
            public ColumnValue(String value, ColumnInfo column)
            {
                this.value = value;
                this.column = column;
            }
            public String GetValue()
            {
                return this.value;
            }
            public ColumnInfo GetColumn()
            {
                return this.column;
            }
        }
    }

    internal class DeleteOperation : IMetadataBase, IRecordSink
    {
        public void AK(IListingContext method)
        {
			Initialize(method);
			if(QueryInfo == null)
			{
				throw ErrorFactory2.CreateException("500", 
					"The SQL statement must not be empty.");
			}
			if (QueryInfo.GetStatementType() != StatementType.DELETE)
			{
				throw ErrorFactory2.CreateException("500", "The SQL statement '{0}' is not supported.", QueryInfo.GetOriginal());
			}
			// The lower-cased name is mapped to its internal form before it goes into the path.
			String tableName = ResolveTableName(QueryInfo.GetDelete().GetTableName().ToLower(), false);
			String url = RequestParams.uO("BaseUrl") + 
				tableName + '/' + 
				TypeMapper.YN(QueryInfo.GetDelete().GetCriteria(), "sys_id");
			RequestParams.Bl("url", url);
			RequestParams.Bl("jsonPath", "/json/result");
			RequestParams.Bl("requesttype", "DELETE");
			ResultSink.Vp((IRecordSink)new ServiceNowRequest(ResultSink), RequestParams);

			this.WriteResults();
        }


        public string GetSqlText()
        {
            return null;
        }
    }

    internal class StoredProcedureOperation : IMetadataBase, IRecordSink
    {
        /// <summary>
        /// Dispatches on operationName to the sink for that named procedure, always with the state
        /// that Initialize prepared. A name that matches none of the branches sends nothing.
        /// </summary>
        public void AK(IListingContext method)
        {
			Initialize(method);
			String constraintId = method.EC("operationName");
			NativeDataConnection conn = (NativeDataConnection)method.EZ("connection");
			conn.Y(method.EC("constraintType"), constraintId);
            if (KeywordValidator.Oi("GetOAuthAccessToken", constraintId))
            {
                method.Vp((IRecordSink)new iAe(), RequestParams);
            }
            else if (KeywordValidator.Oi("RefreshOAuthAccessToken", constraintId))
            {
                // The refresh call overrides the scheme with none before its request is sent.
                RequestParams.Bl("authScheme", "none");
                method.Vp((IRecordSink)new iAV(), RequestParams);
            }
            else if (KeywordValidator.Oi("GetOAuthAuthorizationUrl", constraintId))
            {
                method.Vp((IRecordSink)new iAF(), RequestParams);
            }
            else if (KeywordValidator.Oi("AddToCart", constraintId))
            {
                method.Vp((IRecordSink)new AddToCartOperation(), RequestParams);
            }
            else if (KeywordValidator.Oi("SubmitOrder", constraintId))
            {
                method.Vp((IRecordSink)new SubmitOrderOperation(), RequestParams);
            }
            else if (KeywordValidator.Oi("CreateSchema", constraintId))
            {
                method.Vp((IRecordSink)new FileImportOperation(), RequestParams);
            }
            else if (KeywordValidator.Oi("DownloadAttachment", constraintId))
            {
                method.Vp((IRecordSink)new DownloadAttachmentOperation(), RequestParams);
            }
            else if (KeywordValidator.Oi("UploadAttachment", constraintId))
            {
                method.Vp((IRecordSink)new UploadAttachmentOperation(), RequestParams);
            }
        }


        public string GetSqlText()
        {
            return null;
        }
    }

    // Reads the deleted records of a table from the audit log.
    internal class GetDeletedOperation : IMetadataBase, IRecordSink, IReadCallback
    {
        private String tableName = "";
        private Ty writer;

        public string GetSqlText()
        {
            return null;
        }

        public void AK(IListingContext method)
        {
			this.InitializeStatement(method, StatementType.GETDELETED);
			writer = new Ty(method);
			// The table name is mapped to its internal form and lower-cased; HandleRecord uses it
			// as the root path when parsing each payload.
			tableName = ResolveTableName(TableInfo3.GetTableName(), false).ToLower();
			String url = RequestParams.uO("BaseUrl") + 
				"sys_audit_delete" + NameResolver.BuildDeletedQuery(QueryInfo.GetGetDeleted(), tableName);
			RequestParams.Bl("url", url);
			RequestParams.Bl("jsonPath", "/json/result");
			RequestParams.Bl("requesttype", "GET");
			ServiceNowRequest method2 = new ServiceNowRequest(ResultSink);
			method.HC((IRecordSink)method2, RequestParams, (IReadCallback)this);
			// Runs after the read, so the total count reported by the request is available for
			// paging.
			this.CacheTokenList(TableInfo3, method2.GetTotalCount());
        }

        /// <summary>
        /// The payload field's position is looked up in the record's attributes and its text is
        /// taken from the values at that position. A new writer then parses the payload under
        /// /tableName and emits it as a row with every column selected.
        /// </summary>
        public void HandleRecord(ConnectionInfo jsonResult)
        {
			UserInputCollection jsonAttrs = (UserInputCollection)jsonResult.uG();
			RecordValues jsonValues = (RecordValues)jsonResult.uE();
			object payloadIndex = jsonAttrs.w((object)"payload");
			String payload = (String)jsonValues.i((int)payloadIndex);
			ResultSink.uq().ul(false);
            ResultSink.uq().uF("*");

            writer = new Ty(ResultSink);
			writer.S(payload, "/" + tableName);
        }
    }


    internal class InsertOperation : IMetadataBase, IRecordSink, IReadCallback
    {
        /// <summary>
        /// Posts a JSON body built from the INSERT's column values to the table's endpoint. Each
        /// returned record is collected by HandleRecord and then emitted by WriteResults, which
        /// also reports the number of collected rows as the affected count.
        /// </summary>
        public void AK(IListingContext method)
        {
            Initialize(method);
            if (QueryInfo == null)
            {
                throw ErrorFactory2.CreateException("500", "The SQL statement must not be empty.");
            }
            if (QueryInfo.GetStatementType() != StatementType.INSERT)
            {
                throw ErrorFactory2.CreateException("500", "The SQL statement '{0}' is not supported.", QueryInfo.GetOriginal());
            }
            String tableName = QueryInfo.GetInsert().GetTableName().ToLower();
            String url = RequestParams.uO("BaseUrl") + ResolveTableName(tableName, false);
            RequestParams.Bl("url", url);
            RequestParams.Bl("jsonPath", "/json/result");
            // BuildPostData receives the name before resolution, and resolves it itself only for
            // choice validation; the url uses the resolved internal name.
            RequestParams.Bl("postdata", BuildPostData(tableName));
            RequestParams.Bl("requesttype", "POST");
            method.HC((IRecordSink)new ServiceNowRequest(ResultSink), RequestParams, (IReadCallback)this);
            this.WriteResults();
        }

        public string GetSqlText()
        {
            return null;
        }

        /// <summary>
        /// Only collects the row here; output waits until WriteResults runs after the request
        /// finishes.
        /// </summary>
        public void HandleRecord(ConnectionInfo jsonResult)
        {
            results.Add(jsonResult);
        }
    }
}
