using System;

using EvdeFen.Sql;

namespace FacebookConnector {
	internal class FacebookOAuth: ConnectorBase, IQueryRequest, IResultPager, IResponseListener {

		internal string accessToken = "";

		public string GetAuthScheme() {
			string myExpires = "";
			return myExpires;
		}

		public void Yh(SelectRequest request) {
			Initialize(request);
			Context = request;

			RequestParams.Vf("auth_type", request.fJ("AuthType"));

			if ( !StringHelper.qP(request.fJ("callbackurl"))) {
				RequestParams.Vf("callback_url", request.fJ("callbackurl"));
			}
			if ( !StringHelper.qP(request.fJ("Scope"))) {
				 RequestParams.Vf("Scope", request.fJ("Scope"));
			} else if ( !StringHelper.qP(Connection.GetConnectionProperty("Scope"))) {
				RequestParams.Vf("Scope", Connection.GetConnectionProperty("Scope"));
			} else if ( StringHelper.qP(Connection.GetConnectionProperty("oauthclientid")) && StringHelper.qP(Connection.GetConnectionProperty("oauthclientsecret"))) {
				if ( StringHelper.ch((String)RequestParams.fg( "authmode"), "app")) {
					// App OAuth
					RequestParams.Vf("Scope", "public_profile,email,read_insights,ads_read,business_management,pages_show_list,pages_read_engagement");
					RequestParams.Vf("oauthparam:scope", "public_profile,email,read_insights,ads_read,business_management,pages_show_list,pages_read_engagement");
				}
				if (StringHelper.qP(request.fJ("CallbackUrl"))) {
					// override callback with localhost
					RequestParams.Vf("State", "http://localhost:33333");
				} else {
					RequestParams.Vf("State", request.fJ("CallbackUrl"));
				}
				RequestParams.Vf("callback_url", "https://auth.vendor.example/oauth/");
				RequestParams.Vf("CallbackUrl", "https://auth.vendor.example/oauth/");
			} else {
				if ( StringHelper.ch(Connection.GetCatalogName(), "Facebook")) {
					// Facebook
					RequestParams.Vf("Scope", "user_birthday,user_photos,user_videos,user_likes,user_hometown,user_location,user_tagged_places,read_insights,publish_pages,business_management,instagram_basic,instagram_manage_insights");
				} else {
					// Marketing
					RequestParams.Vf("Scope", "read_insights,pages_manage_ads,pages_manage_metadata,pages_read_engagement,ads_read,business_management");
				}
				if ( !StringHelper.qP(request.fJ("CallbackUrl")) ) {
					RequestParams.Vf("callback_url", request.fJ("CallbackUrl"));
				}
			}

			try {
				if ( !StringHelper.qP(RequestParams.fg("Verifier"))) {
					string oauthverifier = StringHelper.EY((String)RequestParams.fg("Verifier")); 
					RequestParams.Vf("Verifier", oauthverifier);
				} else if ( !StringHelper.qP(Connection.GetConnectionProperty("oauthverifier"))) {
					string oauthverifier = StringHelper.EY((String)RequestParams.fg("oauthverifier")); 
					RequestParams.Vf("oauthverifier", oauthverifier);
				}
			} catch (Exception) { }

			RequestParams.Vf("OAuthVersion", "2.0");
			RequestParams.Vf("OAuthAccessTokenUrl", "https://graph.facebook.com/v" + (String)RequestParams.fg("version") + "/oauth/access_token");
			RequestParams.Vf("OAuthAuthorizationUrl", "https://www.facebook.com/v" + (String)RequestParams.fg("version") + "/dialog/oauth");

			if ( !StringHelper.qP(request.fJ("scope"))) {
				RequestParams.Vf("oauthparam:scope", request.fJ("scope"));	
			} else if (StringHelper.ch((String)RequestParams.fg("authmode"), "app") && !StringHelper.qP(RequestParams.fg("Scope"))){
				RequestParams.Vf("oauthparam:scope", RequestParams.fg("Scope"));
			}

			if ( !StringHelper.qP(request.fJ("state"))) {
				RequestParams.Vf("oauthparam:state", request.fJ("state"));
			}

			// Check if we have the access tokens - no need to regenerate...
			if ( !StringHelper.qP(RequestParams.fg("AccessToken"))) {
				// already have the tokens...
				request.Bl("ExpiresIn", Connection.GetConnectionProperty("_persist_oauthexpiresin"));
				request.Bl("oauthaccesstoken", (String)RequestParams.fg("AccessToken"));
				request.fg();
			} else {
				try {
					SendRequest(new AccessTokenFetcher(), RequestParams, this);
				} catch (Exception e) {
					if ( e is ConnectorAuthException ) {
						throw new QueryException(StringHelper.ad(e));
					} else {
						throw new QueryException(e);
					}
				}

				AuthContext oauthResponse = AuthContext.ad(RequestParams);

				// automatically extend access token
				int expires = 0;
				if ( oauthResponse.ek().ContainsKey("expires")) {
					expires = int.Parse((String)oauthResponse.ek().v("expires"));
				}
				bool extendToken = StringHelper.hk(Context.fJ("Extend_Access_Token"), true);
				if (extendToken && expires < 86400) { // if the expiration date is less than a day, the access token will be extended
					if (!StringHelper.qP(oauthResponse.el()) && !StringHelper.qP(oauthResponse.eO())) {
						HttpRequest nr = new HttpRequest(RequestParams);

						nr.nP("application/x-www-form-urlencoded");

						nr.QX("https://graph.facebook.com/v" + (String)RequestParams.fg("version") + "/oauth/access_token");

						HttpPost postData = new HttpPost(nr);
						postData.k(String.Format("fb_exchange_token={0}&grant_type=fb_exchange_token&client_id={1}&client_secret={2}&redirect_uri={3}", StringHelper.qc(accessToken), StringHelper.qc(oauthResponse.el()), StringHelper.qc(oauthResponse.eO()), StringHelper.qc(oauthResponse.eP())));
						String postedResults = new HttpClient().a(postData);

						AsyncRequest sendTokenShim = new AsyncRequest(Context);
						sendTokenShim.a(this);

						sendTokenShim.j(postedResults, new NameValueCollection(), "/json", true);

						// We need to manually set 60 days expiration after extending since it is not returned in the response
						Context.Bl("ExpiresIn", "" + (60*24*60*60));
					}
				}

				// Update the expiration time stamp that we generate in the dll if the access token expires time is in this response

				NameValueCollection exp = oauthResponse.ek();
				if (exp != null && exp.K() > 0) {
					for (KeyIterator iter = exp.L(); iter.Rs(); ) {
						String expiresTimeStamp = (String)iter.Rt();
						if (expiresTimeStamp.Equals("expires")) {
							request.Bl("ExpiresIn", (String)exp.v(expiresTimeStamp));
						}
					}
				}

				Context.fg();
			}
		}

		public void AddResult(SelectRequest request) {
			Context.Bl("OAuthAccessToken", request.fR().fg("access_token"));
			Context.Bl("oauthrefreshtoken", request.fR().fg("access_token")); // no refresh token until access token expires
		}

		public void Yp(DataRow row) {
			accessToken = row.fg("oauthaccesstoken");	// need access token to exchange for long access token
		}

		public void HandleResponse(StringList<DataRow> rows) { }
	}



	internal class FacebookAuthorizer: ConnectorBase, IQueryRequest {

		public string GetAuthScheme() {
			string myExpires = "";
			return myExpires;
		}

		public void Yh(SelectRequest request) {
			Configure(request, false);

			if ( !StringHelper.qP(request.fJ("callbackurl"))) { 
				RequestParams.Vf("callback_url", request.fJ("callbackurl"));	
			} 
			if ( !StringHelper.qP(request.fJ("Scope"))) {
				 RequestParams.Vf("Scope", request.fJ("Scope"));
			} else if ( !StringHelper.qP(Connection.GetConnectionProperty("Scope"))) {
				RequestParams.Vf("Scope", Connection.GetConnectionProperty("Scope"));
			} else if ( StringHelper.qP(Connection.GetConnectionProperty("oauthclientid")) && StringHelper.qP(Connection.GetConnectionProperty("oauthclientsecret"))) {
				if (StringHelper.qP(request.fJ("CallbackUrl"))) {
					// override callback with localhost
					RequestParams.Vf("State", "http://localhost:33333");
				} else {
					RequestParams.Vf("State", request.fJ("CallbackUrl"));
				}
				RequestParams.Vf("CallbackUrl", "https://auth.vendor.example/oauth/");
				RequestParams.Vf("oauthparam:scope", "public_profile,email,read_insights,ads_read,business_management,pages_show_list,pages_read_engagement");
			} else if ( StringHelper.ch(Connection.GetCatalogName(), "Facebook")) {
				// Facebook
				RequestParams.Vf("Scope", "user_birthday,user_photos,user_videos,user_likes,user_hometown,user_location,user_tagged_places,read_insights,publish_pages,business_management,instagram_basic,instagram_manage_insights");
			} else {
				// Marketing
				RequestParams.Vf("Scope", "read_insights,pages_manage_ads,pages_manage_metadata,pages_read_engagement,ads_read,business_management");
			}				

			RequestParams.Vf("auth_type", request.fJ("AuthType"));

			RequestParams.Vf("OAuthVersion", "2.0");
			RequestParams.Vf("OAuthAuthorizationUrl", "https://www.facebook.com/v" + (String)RequestParams.fg("version") + "/dialog/oauth");

			RequestParams.Vf("param:scope", (String)RequestParams.fg("Scope"));
			if ( !StringHelper.qP(request.fJ("Scope"))) {
				RequestParams.Vf("oauthparam:scope", (String)RequestParams.fg("Scope"));
			}

			if ( !StringHelper.qP(request.fJ("AuthType"))) {
				RequestParams.Vf("oauthparam:auth_type", (String)RequestParams.fg("AuthType"));
			}
			
			try {
				Context.BA(new AuthorizationRequest(), RequestParams);
			} catch(Exception e) {
				throw new QueryException(e);
			}
		}
	}



	internal class FacebookInsertOperation: ConnectorBase, IQueryRequest, IResultPager {

		public string GetAuthScheme() {
			string myExpires = "";
			return myExpires;
		}

		public void Yh(SelectRequest request) {
			Initialize(request);

			if (FacebookConnectionUtil.q(Connection)) {
				FacebookConnectionUtil.e(Context, Connection, RequestParams);
			}

			LoadColumns();
			ValidateInsert(Context, Connection);
			RequestParams.Vf("Target", TargetId);

			// can omit the Target on a schedule request
			if ( "adreportschedules".Equals( request.fJ("relationtype") ) ) {
				RequestParams.Vf("target", CriteriaHelper.FY(Query.GetStatement().GetColumns(), "accountid"));
			} else if ( "feed".Equals(request.fJ("relationtype")) && StringHelper.qP(TargetId)) {
				RequestParams.Vf("Target", "me");
			}

			if (TryBuildFields()) {
				// make server call
				try {
					SendRequest(new GraphInsertRequest(), RequestParams, this);
				} catch(QueryException e) {
					throw new QueryException(e);
				}
			}
			Fetch(true);
		}

		private void ValidateInsert(SelectRequest request, ApiConnection connection) {
			// check for critical columns being empty
			bool target_required = false;
			if ( !StringHelper.qP(request.fJ("targetrequired")) ) {
				target_required = StringHelper.hk(request.fJ("targetrequired"), false);
			}
			string target = FacebookConnectionUtil.y((IDataConnection) Connection, Query.GetStatement());
			if (StringHelper.qP(target) && !StringHelper.qP(request.fJ("defaulttarget")) ) {
				target = request.fJ("defaulttarget");
			}

			// check for missing authtoken
			if (StringHelper.qP(FacebookConnectionUtil.N((IDataConnection) connection))) {
				throw ErrorMessages.CreateException("InsertOperationException", "The OAuth Access Token must be specified to perform this operation.", new object[0]);
			}
			// check if target is empty
			if ( target_required && StringHelper.qP(target)) {
				throw ErrorMessages.CreateException("InsertOperationException", "A target must be specified to perform this operation.", new object[0]);
			}
			// check if empty target is allowed
			if ( "adreportschedules".Equals( request.fJ("relationtype") ) ) {
				if (StringHelper.qP(CriteriaHelper.FY(Query.GetStatement().GetColumns(), "accountid"))) {
					throw ErrorMessages.CreateException("InsertOperationException", "You must specify an AdAccountId to schedule a report.", new object[0]);
				}
			}
		}

		public void Yp(DataRow row) {
			ResultRecord record = ((RowAdapter) row).fZ();
			Results.Add(record);
		}
	}



	/// <summary>
	/// Utility class for caching. Share the cached Page/User Id -> Access Tokens between the Page and User entities.
	/// Page/User access tokens are used by many entities, such as the app_insights, user_info, app_roles, etc. 
	/// </summary>
	internal class FacebookRequestPreparer: ApiRequestBase {

		private long idAge = 0;
		private ParameterMap<String, String> pIdToAccessToken = new ParameterMap<String, String>();
		private ParameterMap<String, String> IdToAccessToken = new ParameterMap<String, String>();


		public FacebookRequestPreparer() {}

		public void ApplyAccessToken(SelectRequest request, DataRow row) {
			SqlParser stmt = (SqlParser) request.ft("query");
			String target = null;
			String id = null;

			// even if the query is specified for example, Pages User Insights would use the cached Pages access token
			if (stmt != null && ( stmt.GetStatementType() == StatementType.UPDATE || stmt.GetStatementType() == StatementType.INSERT )) {
				target = CriteriaHelper.FY(stmt.GetStatement().GetColumns(), "target");
				if (!StringHelper.qP(target)) {
					// if they're updating a row and specifying the target column, then it could be a PageId or UserId
					id = CriteriaHelper.FY(stmt.GetStatement().GetColumns(), "id");
				}
			}
			// if the query has a placeholder AccessToken attached, check the cache for the correct id
			if (stmt != null && StringHelper.qP(target) && ( stmt.GetStatementType() == StatementType.UPDATE || stmt.GetStatementType() == StatementType.DELETE || stmt.GetStatementType() == StatementType.SELECT) ) {
				target = CriteriaHelper.FF(stmt.GetStatement().GetCriteria(), "target");
				if (!StringHelper.qP(target)) {
					id = CriteriaHelper.FF(stmt.GetStatement().GetCriteria(), "id");
				}
			}

			// update the like users cache
			RefreshAccountCache(request, row);

			// get access token for the entity given
			if (!StringHelper.qP(target)) {
				id = target;
			}
			if ( !StringHelper.qP(id) ) {
				if(pIdToAccessToken.ContainsKey(id.ToLower()) ) {
					// found exact match
					row.Vf("AccessToken", pIdToAccessToken.i(id.ToLower()));
				} else {
					if (id.IndexOf('_') > -1) {
						// strip Id from _2341234_12341234
						id = TextHelper.p(id, 0, id.IndexOf('_'));
					}
					if (IdToAccessToken.ContainsKey(id)) {
						// found token for Id... or stripped Id
						row.Vf("AccessToken", IdToAccessToken.i(id));
					}
				}
			}
		}

		private void RefreshAccountCache(SelectRequest request, DataRow row) {
			// even if the data is random, unrelated to the above, we need to have this cached
			// updates the cached values per row, effects the above as well
			String oldOrNew = GetTokenAge(idAge);
			if (oldOrNew.Equals("old")) {
				// get it, then make sure they are at the beginning in case they're deleted
				String target = row.fg("Target");
				String relationType = row.fg("RelationType");
				String url = row.fg("URL");
				String fields = row.fg("Fields");
				String limit = row.fg("Limit");

				row.Vf("Fields", "username,id,access_token");
				row.Vf("RelationType", "accounts");
				row.Vf("Target", "me");
				row.Vf("Limit", "50");

				// count the time in minutes
				idAge = (long) (TimeSpan.FromTicks(DateTime.UtcNow.AddHours(1).Ticks - new DateTime(1970,1,1).Ticks).TotalMinutes);

				bool next = true;
				while (next == true) {
					DataRow[] accounts = ((ConnectionAccess) request).BU(new GraphConnectionRequest(), row);

					String nextLink = "";
					for ( int i = 0; i < accounts.Length; i++ ) {
						DataRow account = accounts[i];
						String id = account.fg("username");			// could be an empty id
						String accessToken = account.fg("access_token");
						String numberId = account.fg("id");

						if (!StringHelper.qP(id)) { // it is possible that an account id will be empty
							id = id.ToLower();
							pIdToAccessToken.F(id, accessToken);
						}

						// always insert the numberId
						IdToAccessToken.F(numberId, accessToken);

						if (!StringHelper.qP(account.fg("Nextpage"))) {
							nextLink = account.fg("Nextpage");	
						}
					}
					if (nextLink.Equals("")) {
						next = false;
					} else {
						row.Vf("URL", nextLink);	
					}
				}

				// and back again
				row.Vf("Fields", fields);
				row.Vf("Target", target);
				row.Vf("RelationType", relationType);
				row.Vf("URL", url);
				row.Vf("Limit", limit);
			}
		}

		/// <summary>
		/// Helper method to check if age is <= the given time in minutes
		/// </summary>
		public static String GetTokenAge(long age) {
			String stale = "old";
			if (age == 0) {
				return stale;
			}

			long minutesSinceEpoch = (long) (TimeSpan.FromTicks(DateTime.UtcNow.Ticks - new DateTime(1970,1,1).Ticks).TotalMinutes);

			// test if age is too old
			if (age - minutesSinceEpoch <= 5) { // the cache expires within the next 5 minutes
				stale = "old";
			} else {
				stale = "new";
			}

			return stale;
		}
		public void Release() {
			IdToAccessToken = null;
			pIdToAccessToken = null;
		}
	}


	internal class FacebookPagesQueryRewriter: QueryRewriterBase {

		public EvdeFen.Sql.SQLQuery[] Split(ApiConnection connection, EvdeFen.Sql.SQLQuery query) {
			EvdeFen.Sql.SQLQuery[] queriesFromMulti = SplitQuery(query);
			return queriesFromMulti;
		}

		private EvdeFen.Sql.SQLQuery[] SplitQuery(SQLQuery query) {
			EvdeFen.Sql.SQLQuery[] queriesFromMulti = null;
			EvdeFen.Sql.SqlParser newParserringo = query.GetQuery();

			if (newParserringo.GetStatementType() == StatementType.SELECT) {
				String tableName = query.GetQuery().GetStatement().GetTableName();

				if ( StringHelper.ch(tableName, "Pages") ) {
					// look for FacebookPageId
					queriesFromMulti = SplitByColumn(query, tableName, "id");
				} else {
					// look for target in Insights, AppRoles, etc
					queriesFromMulti = SplitByColumn(query, tableName, "target");
				}
			}

			return queriesFromMulti;
		}

		/// <summary>
		/// Creates a SqlParser for each criteria found under the given columnname (FacebookPageId).
		/// </summary>
		private static EvdeFen.Sql.SQLQuery[] SplitByColumn(EvdeFen.Sql.SQLQuery query, String tableName, String columnName) {
			EvdeFen.Sql.SQLQuery[] queriesFromMulti = null;

			SqlQueryStatement stmt = query.GetQuery().GetSelect();

			if (stmt.GetCriteria() != null) {
				// Find the given ColumnName in the SQL (FacebookPageId)
				StringList<String> criteriaValues = new StringList<String>();
				CriteriaHelper.a(stmt.GetCriteria(), criteriaValues, columnName);

				// If the column is found in the SQL
				if (criteriaValues.Vl() > 0) {
					queriesFromMulti = new EvdeFen.Sql.SQLQuery[criteriaValues.Vl()];

					StringJoiner rangeT = new StringJoiner();
					for (int i = 0; i < criteriaValues.Vl(); ++i) {
						// fix the SQL statement by changing the cache criteria (FacebookPageId IN (criteriaValues[i])) to FacebookPageId = criteriaValue[i]
						FacebookTargetCriteriaModifier replaceCriteria = new FacebookTargetCriteriaModifier(columnName, criteriaValues.BO(i));
						EvdeFen.Sql.SqlParser copyParser = (EvdeFen.Sql.SqlParser) query.GetQuery().Clone();
						try {
							replaceCriteria.Modify(copyParser);
						} catch (Exception err) {
							throw new LookupException("500", StringHelper.ad(err));
						}

						// makes the temporary SqlParser's special member fields initialize
						queriesFromMulti[i] = new EvdeFen.Sql.SQLQuery(copyParser, 1);
						rangeT.D(0);
					}
				}
			}

			return queriesFromMulti;
		}
	}



	/// <summary>
	/// A SqlModifier to replace any In comparisons with the column name string (FacebookPageId) with a SqlCriteria which has a RHS of the value of the corresponding criteria value string (1220368103).
	/// One SqlParser is created for each value in the IN (). (value1, value2) => "WHERE FacebookPageId IN (value1)", "WHERE FacebookPageId IN (value2)"
	/// </summary>
	internal sealed class FacebookTargetCriteriaModifier : SqlModifier {
		private String targetColumn = null;  // columnname we are looking for
		private String targetValue = null; // id we're going to replace the _FacebookPageId back to

		/// <summary>
		/// Setup modifier Constructor
		/// </summary>
		public FacebookTargetCriteriaModifier(String columnName, String val) {
			targetColumn = columnName;
			targetValue = val;
		}

		/// <summary>
		/// Finds "_FacebookPageId IN (1220368103, 1220638103)" and returns a copy with "FacebookPageId = 1220368103" or "FacebookPageId = 1220638103" 
		/// </summary>
		protected override SqlConditionNode Visit(SqlConditionNode node) {
			SqlConditionNode copyConditionPQWE;

			if (node is SqlCriteria) {
				SqlCriteria otherCriteria = (SqlCriteria) node;
				ComparisonType op = otherCriteria.GetOperator();
				String columnName = null; // FacebookPageId
				SqlExpression newOtherInRight;

				if (otherCriteria.GetLeft() is SqlGeneralColumn && !(otherCriteria.GetRight() is SqlExpressionList)) {
					// State SqlParser where left is userNameColumn IN(right)
					columnName = ((SqlGeneralColumn)otherCriteria.GetLeft()).GetColumnName();
					newOtherInRight = otherCriteria.GetRight();
				} else if (otherCriteria.GetRight() is SqlGeneralColumn && !(otherCriteria.GetLeft() is SqlExpressionList)) {
					// State SqlParser where IN(left) is the other way around
					columnName = ((SqlGeneralColumn)otherCriteria.GetRight()).GetColumnName();
					newOtherInRight = otherCriteria.GetLeft();
				} else if (otherCriteria.GetLeft() is SqlGeneralColumn && otherCriteria.GetRight() is SqlExpressionList) {
					// get the users from the IN (), convert them to =. Select InsightsJoin only
					columnName = ((SqlGeneralColumn) otherCriteria.GetLeft()).GetColumnName();
					StringList<String> names = new StringList<String>();
					CriteriaHelper.W(otherCriteria, names, columnName, -1);
				}

				// Covert the user in the IN () into =, if one is found in the modifier replace it with = Us
				if (op == ComparisonType.IN && StringHelper.ch(columnName, targetColumn)) {
					// success, copy original SqlParser with modifications
					copyConditionPQWE = SqlParser.Parse("select * from t where [" + targetColumn + "]='" + (targetValue ?? "").Replace("'", "''") + '\'').GetSelect().GetCriteria();
				} else {
					// make a copy of the object with no modifications
					copyConditionPQWE = base.Visit(node);
				}
			} else {
				// make a copy of the limit with no modifications
				copyConditionPQWE = base.Visit(node);
			}

			return copyConditionPQWE;
		}
	}



	internal class FacebookTokenRefresher: ConnectorBase, IQueryRequest {

		public string GetAuthScheme() {
			String msg = null;
			return msg;
		}

		public void Yh(SelectRequest request) {
			Initialize(request);

			RequestParams.Vf("AccessToken", request.fJ("oauthrefreshtoken"));
			RequestParams.Vf("Version", StringHelper.hm(Connection.GetConnectionProperty("version"), "11.0"));

			new TestConnectionOperation().ValidateConnection(request, RequestParams);
			request.Bl("oauthrefreshtoken", request.fJ("oauthrefreshtoken"));
			request.Bl("oauthaccesstoken", request.fJ("oauthrefreshtoken"));
			request.Bl("expiresin", "" + (60*24*60*60)); // manually set 60 days - this might not always be true
			request.fg();
		}
	}



	/// <summary>
	/// API Requests for to retrieve data from the Facebook API.
	/// Used by Facebook and Marketing to create Insights reposonse row.
	/// </summary>
	internal class FacebookInsightsReader: ConnectorBase, IQueryRequest, IResultPager {

		// Map of the internal column names from the dynamically defined insights schemas
		private ParameterMap<String, String> internalColumnNames = new ParameterMap<String, String>();

		public string GetAuthScheme() {
			string myExpires = "";
			return myExpires;
		}

		public void Yh(SelectRequest request) {
			Initialize(request);

			if ( FacebookConnectionUtil.q(Connection)) {
				FacebookConnectionUtil.e(Context, Connection, RequestParams);
			}

			LoadColumns();

			for (int i = 0; i < Columns.F(); ++i) {
				string q = Columns.D(i);

				// allow insight subclass tables to select via query
				if ( !TextHelper.o( q, "ToDateTime") && !TextHelper.o(q, "Fromdatetime") ) {
					RequestParams.fU( q);
				}
			}

			// save internal columns
			for (int i = 0; i < Columns.F(); ++i) {
				EvdeFen.Sql.ColumnInfo info = Columns.v(i);

				string intName = info.GetExtraInfo("other:internalname");
				if ( !StringHelper.qP(intName)) {
					internalColumnNames.F(intName, info.GetColumnName());
				}
			}

			Overrides = Context.fl();

			// add any pseudo columns - right now its just app insights pseudocolumns that are added via the xml
			if (!StringHelper.qP(Connection.GetConnectionProperty("PseudoColumns")) && Connection.GetConnectionProperty("PseudoColumns").Equals("*=*")) {
				ConnectorBase.CopyParameters(Overrides, Context, RequestParams);
			}

			ValidateAppCredentials(Context, Connection);
			// get FacebookPageId's from criteria
			ParameterMap<String, String> accounts = Options.C(Query.GetStatement(), Parameters, Columns, false);

			ApplyCriteria(Connection, RequestParams, accounts, request);
			
			if ( StringHelper.qP(RequestParams.fg("ToDateTime")) && StringHelper.qP(RequestParams.fg("Fromdatetime"))) {
				DateRangeParser tonow = DateRangeParser.H();
				RequestParams.Vf("ToDateTime", "" + tonow.mq());
				// the facebook api sends 30-31 days worth of data..the setting date range from data.
				tonow.C( -30);	// 30 days past...ala postman pulling.
				RequestParams.Vf("Fromdatetime", "" + tonow.mq());
			}

			// fix columns
			String name = CriteriaHelper.FF(Query.GetStatement().GetCriteria(), "insightname");
			if ( !StringHelper.qP(name) ) {
				RequestParams.Vf("insightname", name.ToLower());
				if (StringHelper.ch(name, "POST_REACTIONS_BY_TYPE_TOTAL")) {
					// Type Total needs this period
					RequestParams.Vf("Period", "lifetime");
				}
			} else {
				RequestParams.Vf("InsightName", request.fJ("insightname"));
			}

			StringList<String> names = Options.PQ("insightname");
			if (names.Vl() > 0) {
				StringJoiner tmpA = new StringJoiner();
				using (StringEnumerator<String> iter = names.L()) {
					while (iter.MoveNext()) {
						String titleA = iter.Current;
						tmpA.RO((tmpA.D() > 0 ? "," : "") + titleA.ToLower()); 
					}
				}
				RequestParams.Vf("InsightName", tmpA.ToString());
			}

			CurrentRequest = new GraphInsightsRequest();

			try {
				ApplyThrottleHeaders(this);
				FetchPage(accounts, Options, false); // add rows to getquerydata functionality
			} catch (QueryException e) {
				throw new QueryException(e);
			}
		}

		protected internal override void Fetch(bool fetchAll) {
			BuildRows();
		}

		protected internal override void FetchPage(ParameterMap<string, string> criteria, ResultContext context, bool fetchAll) {
			BuildRows();
		}

		private void ValidateAppCredentials(SelectRequest request, ApiConnection connection) {
			if (!StringHelper.qP(request.fJ("IsApp")) && StringHelper.hk(request.fJ("IsApp"), false) ) {
				if ( StringHelper.qP("client_id") || StringHelper.qP("client_secret")) {
					throw ErrorMessages.CreateException("RetrieveInsightsException", "You must be using your own Facebook App to create and retrieve App Insights. Specify the OAuthClientId and OAuthClientSecret connection properties.", new object[0]);
				}
			}
		}

		private void ApplyCriteria(ApiConnection connection, DataRow row, ParameterMap<string, string> criteria, SelectRequest request) {
			string period = request.fJ("period");
			KeyIterator aTmp;

			string maxPeriod = period;
			if ( StringHelper.qP(maxPeriod) ) {
				maxPeriod = CriteriaHelper.FF(Query.GetStatement().GetCriteria(), "period");
			}

			RequestParams.Vf("Period", maxPeriod);

			// get url/target
			RequestParams.Vf("Target", TargetId);

			for(aTmp = criteria.b(); aTmp.Rs(); ) {
				String currentString = (String)aTmp.Rt();
				String thing = criteria.i(currentString);
				String matched = TextHelper.p(currentString, 0, currentString.IndexOf('['));
				String sign = TextHelper.p(currentString, currentString.IndexOf('[') + 1, currentString.IndexOf(']'));

				if ( sign.Equals("=") ) {
					// pass the url and id to the other queries (the columns whose = the request takes; the answer gives the others)
					if ( !Columns.T(matched) || Array.IndexOf(StringHelper.cW(Columns.i(matched).GetExtraInfo("other:supportedfilters"), true), "=") >= 0 ) Extras.F(matched, thing);

					if ( TextHelper.o(matched, "InsightName") ) {
						// app insights lowercase only
						thing = thing.ToLower();
					}

					RequestParams.Vf(matched, thing);
				} else if ( TextHelper.o(matched, "ToDateTime")) {
					RequestParams.Vf(matched, thing);
				} else if ( TextHelper.o(matched, "Fromdatetime")) {
					RequestParams.Vf(matched, thing);
				} else if ( TextHelper.o(matched, "endtime") && sign.Equals("<")) {
					DateRangeParser dateEndTime = DateRangeParser.j( thing);
					dateEndTime.C(1);
					RequestParams.Vf("ToDateTime", dateEndTime.hl(""));
				} else if ( TextHelper.o(matched, "endtime") && sign.Equals("<=")) {
					DateRangeParser dateEndTime = DateRangeParser.j( thing);
					dateEndTime.C(2);
					RequestParams.Vf("ToDateTime", dateEndTime.hl(""));
				} else if ( TextHelper.o(matched, "endtime") && (sign.Equals(">") || sign.Equals(">="))) {
					RequestParams.Vf( "Fromdatetime", thing);
				}
			}
		}

		/// <summary>
		/// Go through the response rows in an array format and combine them together into a by date/value format.
		/// </summary>
		private void BuildRows() {
			int i2 = 0;

			bool remove = StringHelper.hk(Context.fJ("removeunderscores"), false); // if uppercase with underscores is broken up into columns, remove the underscores
			for (int j = 0; j < Results.K(); ++j) {
				ResultRecord record = (ResultRecord) Results.C(j);

				String[] relatedColumnName = Overrides.fW();
				for (int k = 0; k < relatedColumnName.Length; ++k) {
					// transfer the override column values over...
					Context.Bl(relatedColumnName[k], Overrides.fg(relatedColumnName[k]));
				}

				if ( !StringHelper.qP(TargetId)) {
					Context.Bl("Target", TargetId);
				}
				if ( !StringHelper.qP(record.v("description"))) {
					Context.Bl("Description", record.v("description"));
				}

				ArrayCursor valueNames = record.p("values_value_*");
				if (valueNames.K() > 0) {
					for (int m = 0; m < valueNames.K(); ++m) {
						// iterate over all of the "valuevalues_value_*"
						String valueName = (string) valueNames.G(m);
						if ( internalColumnNames.ContainsKey( valueName) ) {
							// matching columns get assigned to the data
							Context.Bl(internalColumnNames.i(valueName), record.v(valueName));
						} else {
							String valueNameDecoded = valueName.Substring(13);
							if ( !StringHelper.qP(valueNameDecoded)) {
								if ( remove ) {
									valueNameDecoded = StringHelper.yE(valueNameDecoded, "_", "");
								}
								// use default name value (can contain spaces and existed in previous versions of this dll)
								Context.Bl(valueNameDecoded, record.v(valueName));
							}
						}
					}
				}

				// overwrite the value_end_time from the response with 1 day less so that it matches what the UI is returning (pulled from FB graph API)
				// the UI displays time values with 'end' being 7am of end_time and 'start' being 7am of the previous day, when in reality they should be exactly 24 hours apart.
				if ( !StringHelper.qP(record.v("values_end_time"))) {
					String endTime   = record.v("values_end_time").Substring(0, 10);
					DateRangeParser   dateEndTime = DateRangeParser.S(endTime, "yyyy-MM-dd");
					dateEndTime.C(-1);
					Context.Bl("EndTime", dateEndTime.hl(""));
				}
				if (record.T("time") == 1){
					Context.Bl("Time", record.v("time"));
				}
				if (record.T("values_value") == 1){
					Context.Bl("Value", record.v("values_value"));
				}
				if ( record.T("name") == 1) {
					Context.Bl("insightname",record.v("name").ToUpper());
				}
				for (KeyIterator iter = Extras.b(); iter.Rs(); ) {
					String key = (string) iter.Rt();
					Context.Bl( key, Extras.i(key));
				}

				++i2;

				Context.Bl("RowNumber", "" + i2);

				// add nextpage link as an another column...needed for iterating
				String nextLink = record.v("Nextpage");
				if ( !StringHelper.qP(nextLink) && nextLink.StartsWith("TargetList=") ) {
					Context.Bl("rows@next", nextLink);
				}

				Context.fg();

				if ( i2 >= RowLimit && RowLimit > 0 ) {
					break;
				}
			}
		}

		public void Yp(DataRow row) {
			ResultRecord record = ((RowAdapter) row).fZ();
			Results.Add(record);
		}
	}
}
