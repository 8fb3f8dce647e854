/*
 * Turns a parsed SQL SELECT into a Graph request for this connector and runs it, with Yh as the
 * entry point. Yh fills RequestParams in a fixed order: the next-page URL, the selected columns,
 * the criteria from BuildCriteria, the target and format, then offset and limits.
 * SelectRequestType then picks CurrentRequest from the RelationType context value and hands off to
 * one Handle method per relation. TargetId is shared state: BuildCriteria and the target[=] check
 * in Yh set it, and ValidateTarget and most handlers read it, so the criteria must be built before
 * any handler runs. SetQueryInfo records table details before FetchPage makes the call, and Yp
 * adds each returned row to Results.
 */
namespace FacebookConnector
{
using System;
using System.Data;


using FacebookConnector;
using EvdeFen.Sql;

/// <summary>
/// Context, Connection, Query, RequestParams, Options, Columns, TargetId, CurrentRequest, Extras
/// and Results are not declared here but inherited from ConnectorBase. Every Handle method returns
/// nothing and works only by changing RequestParams, CurrentRequest, TargetId or Extras, or by
/// throwing.
/// </summary>
internal class FacebookQuery : ConnectorBase, IQueryRequest, IResultPager
{
  /// <summary>
  /// Returns an empty value.
  /// </summary>
  /// <returns>Returns an empty string</returns>
	public string GetBlankValue()
	{
			string str = "";

			return str;
	}

  /// <summary>
  /// Executes the SELECT request.
  /// </summary>
  /// <param name="request">The select request.</param>
	public void Yh(SelectRequest request)
	{
			// The incoming request goes to Initialize before any other step. After that the
			// request itself is read again only for defaultid and in ApplySubRepeatPath.
			Initialize(request);

			if (FacebookConnectionUtil.q(Connection))
			{
				FacebookConnectionUtil.e(Context, Connection, RequestParams);
			}

			// Runs before the columns and criteria are added, so the URL of a continuation page is
			// already in RequestParams when the later steps add theirs.
			ApplyNextPageUrl(RequestParams);
			// Read once here and passed only to SelectRequestType, where HandleNewsfeed uses it.
			// HandlePosts reads the same connection property again on its own.
			string authenticateAsPage = Connection.GetConnectionProperty("AuthenticateAsPage");

			LoadColumns();

			SqlStatement statement = Query.GetStatement();
			// Walks the columns that LoadColumns just loaded, so LoadColumns must stay ahead of
			// this loop.
			for (int ci = 0; ci < Columns.F(); ++ci)
			{
				RequestParams.fU(Columns.D(ci));
			}

			// A defaultid is written under ID before BuildCriteria runs. BuildCriteria writes ID
			// again when the query has an id = criterion, so that write comes later in the
			// sequence.
			if (!StringHelper.qP(request.fJ("defaultid")))
			{
				RequestParams.Vf("ID", request.fJ("defaultid"));
			}

			// Overrides must be taken from Context here, before the PseudoColumns copy below reads
			// it.
			Overrides = Context.fl();

			// Check for PseudoColumns
			if (!StringHelper.qP(Connection.GetConnectionProperty("PseudoColumns")) && Connection.GetConnectionProperty("PseudoColumns").Equals("*=*"))
			{
				// Only the exact PseudoColumns value *=* triggers this copy. Any other value,
				// including *=* with different case or spacing, skips it.
				ConnectorBase.CopyParameters(Overrides, Context, RequestParams);
			}
            // Returns the criteria as a map keyed by column and operator, such as id[=] or
            // datestart[>=]. Every later step and handler consults this map, and the loop inside
            // BuildCriteria may already set TargetId.
            ParameterMap<string, string> sortedColumns = BuildCriteria();
            if (sortedColumns.ContainsKey("target[=]"))
            {
                // TargetId is set here so that the Id removal just below and ValidateTarget both
                // see the target.
                TargetId = sortedColumns.i("target[=]");
            }
            // With a target, an Id is looked up among the target's rows.
            if (!StringHelper.qP(TargetId) && Columns.T("Target"))
            {
                // Only the map entry is removed, and the ID written by BuildCriteria stays.
                // Handlers such as HandleAds then no longer find id[=], so they do not switch to
                // GraphGetEntityRequest and instead rely on the target.
                sortedColumns.Remove("id[=]");
            }

            // Check for Required Target
            ValidateTarget();

			// Target is written from TargetId before the handlers run. Handlers that add Target
			// "me" do so only when TargetId fails the qP test, so they never compete with this
			// value.
			ApplyTargetAndFormat();

            // An offset criterion is picked out of the WHERE clause and passed on as Offset,
            // independently of the limit logic below.
            string offset = CriteriaHelper.FF(Query.GetStatement().GetCriteria(), "offset");
            if (!StringHelper.qP(offset))
			{
                RequestParams.Vf("Offset", offset);
			}
				
			// Check for the enhanced SQL flag
			if (statement.GetCriteria() == null || !Connection.hX("supportenhancedsql", true))
			{
				// Check for limit
				ApplySelectLimit();
				// RowLimit is read right after ApplySelectLimit. A value of 0 or below writes no
				// Limit at all.
				if (RowLimit > 0)
				{
					ApplyLimit(Context.fJ("RelationType"), RowLimit);
				}
			}
			// Check for Pagesize
			if (!StringHelper.qP(Connection.GetConnectionProperty("Pagesize")))
			{
				// Pagesize goes through the same ApplyLimit guard, after the row-limit step above
				// has had its turn.
				ApplyLimit(Context.fJ("RelationType"), Connection.hm("Pagesize", 0));
			}

			// The relation handlers run after all the generic parameters exist, because some of
			// them edit what is already there. For example, HandlePosts rewrites fields and
			// several handlers override Target or RelationType.
			SelectRequestType(authenticateAsPage, sortedColumns);
			// Options is passed as the ResultContext from which ApplySubRepeatPath reads
			// per-column values.
			ApplySubRepeatPath(request, sortedColumns, RequestParams, Options);			

			// Execute Call
			SetQueryInfo();
			try
			{
			  // Table names are compared lowercased, so AdInsights and ADINSIGHTSByAge both take
			  // the RunAsyncOrSync path. SelectRequestType applies the same prefix test to choose
			  // HandleAdInsights.
			  if (Query.GetSelect().GetTableName().ToLower().StartsWith("adinsights"))
              {
                  this.RunAsyncOrSync(sortedColumns, this);
              }
              else
              {
                  this.ApplyThrottleHeaders(this);
              }
			  
				// Both branches above end in this single FetchPage call, which uses the criteria
				// map and Options.
				this.FetchPage(sortedColumns, Options, false);
			}
			catch (QueryException ex)
			{
				// The caught QueryException is thrown again wrapped in a new QueryException. Other
				// exception types pass through untouched.
				throw new QueryException(ex);
			}
	}

  /// <summary>
  /// Adds the given row to the results.
  /// </summary>
  /// <param name="row">The row to add to the results.</param>
	public void Yp(DataRow row) {
			// The cast requires every row passed in to be a RowAdapter. Any other DataRow type
			// throws InvalidCastException before anything is added to Results.
			ResultRecord record = ((RowAdapter)row).fZ();
			Results.Add(record);
	}

  /// <summary>
  /// Identifies the URL to retrieve the next page when applicable.
  /// </summary>
		protected internal void ApplyNextPageUrl(DataRow parameters)
		{
			// rows@next in Context carries the next-page link. When it fails the qP test, nothing
			// is written and the first page is requested.
			if (!StringHelper.qP(Context.fJ("rows@next")))
			{
				string url = Context.fJ("rows@next");
                // Only element 0 of the cU result for "|" goes into URL, so any text after the
                // first '|' is not part of the request URL.
                parameters.Vf("URL", StringHelper.cU(url, "|")[0]);  // don't parse out the ON clause from join
			}
		}

        /// <summary>
        /// Expands a SubRepeatPath that contains a col.&lt;name&gt; reference. If Options holds
        /// values for that column, one indexed SubRepeatPath is written per value. Otherwise a
        /// single path is written using the value resolved from the criteria. For example,
        /// /items/col.parentid/children with values A and B yields two paths, with col.parentid
        /// replaced by each value after ToSnakeCase.
        /// </summary>
        static void ApplySubRepeatPath(SelectRequest request, ParameterMap<string, string> sortedColumns, DataRow requestParams, ResultContext context)
		{
			string subrepeatxpath = request.fJ("SubRepeatPath");
			// Paths without "col." are left alone, and no SubRepeatPath is written for them.
			if (!StringHelper.qP(subrepeatxpath) && subrepeatxpath.IndexOf("col.") > -1)
			{
				// Adding 4 skips the four characters of "col.", so columnRef starts with the
				// column name itself.
				string columnRef = TextHelper.C(subrepeatxpath, subrepeatxpath.IndexOf("col.") + 4);
				// Using > 0 rather than >= 0 means a '/' sitting right at the start of the
				// remainder does not trim columnRef.
				if (columnRef.IndexOf('/') > 0)
				{
					columnRef = TextHelper.p(columnRef, 0, columnRef.IndexOf('/'));
				}
				// A null or empty list falls through to the single-value branch below.
				StringList<string> values = context.PQ(columnRef);
				if (values != null && values.Vl() > 0)
				{
                    for (int i = 0; i < values.Vl(); ++i)
                    {
                        string val = values.BO(i);
                        string escapedVal = ConnectorBase.ToSnakeCase(val);
                        string value = subrepeatxpath.Replace("col." + columnRef, escapedVal);
                        // The loop index i keeps the paths in the same order as the column values,
                        // starting at 0.
                        requestParams.Jf("SubRepeatPath", value, i);
                    }
				}
				else
				{
                    // Without per-column values, the reference is resolved through
                    // ResolveParameter from the criteria map and the request, then snake-cased and
                    // substituted once.
                    string escapedVal = ConnectorBase.ToSnakeCase(ConnectorBase.ResolveParameter(columnRef, sortedColumns, request.ff()));
					subrepeatxpath = subrepeatxpath.Replace("col." + columnRef, escapedVal);
					requestParams.Vf("SubRepeatPath", subrepeatxpath);
				}
			}
		}

		/// <summary>
		/// Checks the access token first and the target second, so when both are missing the token
		/// error is the one thrown. A target is demanded only when the targetrequired context value
		/// is exactly the lowercase string "true".
		/// </summary>
		void ValidateTarget()
		{
			// Defaults to "", which never equals "true", so a missing targetrequired setting means
			// no target is required.
			string targetRequired = "";
			if (!StringHelper.qP(Context.fJ("targetrequired")))
			{
				targetRequired = Context.fJ("targetrequired");
			}

			// Check for OAuthAccessToken
			if (StringHelper.qP(FacebookConnectionUtil.N(Connection)))
			{
				throw ErrorMessages.CreateException("OperationException", "The OAuth Access Token must be specified to perform this operation.");
			}

			// Check for Target
			if (targetRequired.Equals("true") && StringHelper.qP(TargetId))
			{
				throw ErrorMessages.CreateException("OperationException", "A target must be specified to perform this operation.");
			}
		}

        /// <summary>
        /// Builds the criteria map with Options.C and then walks its keys. Time columns become
        /// Fromdatetime or ToDateTime, id = becomes ID, and target = sets TargetId. Finally it
        /// writes Fields and returns the same map to Yh.
        /// </summary>
        ParameterMap<string, string> BuildCriteria()
		{
            ParameterMap<string, string> sortedColumns = Options.C(Query.GetStatement(), Parameters, Columns, false);

			// Add Criteria
			KeyIterator iter = sortedColumns.b();
			while (iter.Rs())
			{
				string column = (string)iter.Rt();
				string columnValue = sortedColumns.i(column);
				// A key such as createdtime[<=] is cut at its '[' and ']' positions into the
				// column part and the operator part, which the comparisons below test as
				// createdtime and <=.
				string columnName = TextHelper.p(column, 0, column.IndexOf('['));
				string columnCriteriaOperator = TextHelper.p(column, column.IndexOf('[') + 1, column.IndexOf(']'));

				// All four time columns share one mapping, so updatedtime[>] and starttime[>] both
				// feed the same Fromdatetime parameter.
				if (columnName.Equals("updatedtime") || columnName.Equals("createdtime") || columnName.Equals("starttime") || columnName.Equals("endtime"))
				{
					string timeValue = "";
					// For example, starttime[>=] maps to Fromdatetime and endtime[<] maps to
					// ToDateTime.
					if (columnCriteriaOperator.Equals(">") || columnCriteriaOperator.Equals(">="))
					{
						timeValue = "Fromdatetime";
					}
					else if (columnCriteriaOperator.Equals("<") || columnCriteriaOperator.Equals("<="))
					{
						timeValue = "ToDateTime";
					}
					RequestParams.Vf(timeValue, columnValue);
				}
				else if (columnName.Equals("id") && columnCriteriaOperator.Equals("="))
				{
					RequestParams.Vf("ID", columnValue);
				}
				else if (columnName.Equals("target") && columnCriteriaOperator.Equals("="))
				{
					// This is where TargetId is first set from target = in the WHERE clause. Yh
					// sets it from the same key again right after this method returns.
					TargetId = columnValue;
				}
			}

			// Fields is derived from the statement, the columns, the criteria map and the Context
			// value, and is written after the loop. HandlePosts later edits this list under the
			// key fields.
			RequestParams.Vf("Fields", Options.K(Query.GetStatement(), Columns, sortedColumns, Context.ff()));
			return sortedColumns;
		}

		/// <summary>
		/// Records the table name and the connectionobject property in the Context dictionary
		/// before the call is made. It also copies every column's aggregate xpath into
		/// RequestParams.
		/// </summary>
		void SetQueryInfo ()
		{
            DataRow dic = Context.fl();
			dic.Vf("query:table", Query.GetStatement().GetTableName());
			dic.Vf("connectionobject", Connection.GetConnectionProperty("connectionobject"));

            for(int i = 0; i < Columns.F(); i++)
            {
                // Only columns with an other:aggregatexpath attribute are written. Each one writes
                // its xpath and its internal column name as a pair under the '#'-suffixed keys,
                // once per such column.
                if (!StringHelper.qP(Columns.cP(i, "other:aggregatexpath")))
                {
                    RequestParams.Vf("RelativeAggregateXPaths#", Columns.cP(i, "other:aggregatexpath"));
                    RequestParams.Vf("RelativeAggregateXPathName#", Columns.cP(i, "other:internalcolumnname"));
                }
            }
		}

        /// <summary>
        /// Writes Target and AggregateFormat ahead of the relation handlers.
        /// </summary>
        void ApplyTargetAndFormat()
		{
			// Target
			if (!StringHelper.qP(TargetId))
			{
				RequestParams.Vf("Target", TargetId);
			}

			// AggregateFormat
			string aggregateFormat = "xml";
			if (!StringHelper.qP(Connection.GetConnectionProperty("AggregateFormat")))
			{
				// The AggregateFormat property is lowercased, so JSON becomes json. Without the
				// property the value stays at the default xml.
				aggregateFormat = Connection.GetConnectionProperty("AggregateFormat").ToLower();
			}
			RequestParams.Vf("AggregateFormat", aggregateFormat);
		}

        /// <summary>
        /// Picks CurrentRequest and adjusts RequestParams according to the RelationType context
        /// value. It starts from either GraphGetEntityRequest or GraphConnectionRequest, and most
        /// handlers may then swap it. When RelationType is missing, qualifiedName stays "", no
        /// handler matches, and only the final fallback can apply.
        /// </summary>
        void SelectRequestType(string authenticateAsPage, ParameterMap<string, string> sortedColumns)
		{
			// RelationType
			string qualifiedName = "";
			if (!StringHelper.qP(Context.fJ("RelationType")))
			{
				qualifiedName = Context.fJ("RelationType");
			}

			// Check whether this is a search operation
			if (!StringHelper.qP(Context.fJ("operationname")) && Context.fJ("operationname").Equals("facebookSearch"))
			{
				// The facebookSearch operation starts from an entity request. All other operations
				// start from a connection request.
				CurrentRequest = new GraphGetEntityRequest();
			}
			else
			{
				CurrentRequest = new GraphConnectionRequest();
			}

				// adaccounts - Relation between the user and the ad accounts this user has access to.
				if (qualifiedName.Equals("adaccounts"))
				{
					HandleAdAccounts(sortedColumns);
				}
				// authorized_adaccounts - Relation between the user and the ad accounts the user has been granted some partial permission. 
				else if (qualifiedName.Equals("authorized_adaccounts"))
				{
                        HandleAuthorizedAdAccounts(sortedColumns);
                }
				// adcreatives - Relation between the ad account and the ad creatives associated with it.
				else if (qualifiedName.Equals("adcreatives"))
				{
                        HandleAdCreatives(sortedColumns);
                }
				// adreportruns - Report runs that have been initiated
				else if (qualifiedName.Equals("adreportruns"))
				{
					HandleAdReportRuns(sortedColumns);
				}
				// adreportschedules - Scheduled report runs that have been initiated
				else if (qualifiedName.Equals("adreportschedules"))
				{
					HandleAdReportSchedules(sortedColumns);
				}
				// ads - Relation between the ad account and the ads associated with it.
				else if (qualifiedName.Equals("ads"))
				{
                    HandleAds(sortedColumns);
				}
				// adsets - Relation between the ad account and the adsets associated with it.
				else if (qualifiedName.Equals("adsets"))
				{
                    HandleAdSets(sortedColumns);
				}
				// adlabels - Relation between the ad accound and the labels used to organize objects with it.
				else if (qualifiedName.Equals("adlabels"))
				{
					HandleAdLabels(sortedColumns);
				}
				// campaigns - Relation between the ad account and the campaigns associated with it.
				else if (qualifiedName.Equals("campaigns"))
				{
                    HandleCampaigns(sortedColumns);
                }
				// comments - Relation between a post or other type of object and its comments.
				else if (qualifiedName.Equals("comments"))
				{
                    HandleComments(sortedColumns);
                }
				// events - Relation between a user or page and the events he/she/it hosts.
				else if (qualifiedName.Equals("events"))
				{
					HandleEvents(sortedColumns);
				}
				// groups - Relation between a user or page and the groups he/she/it belongs to.
				else if (qualifiedName.Equals("groups"))
				{
					HandleGroups(sortedColumns);
				}
				// feed - Relation between page and the feed posts published on the page's own timeline.
				else if (qualifiedName.Equals("feed"))
				{
					HandleFeed(sortedColumns);
				}
				// inbox - Relation between a user/page and the conversations in their inbox.
				else if (qualifiedName.Equals("inbox"))
				{
                    HandleInbox(sortedColumns);
                }
				// insights - Relation between a page or application and any insights on it.
				else if (qualifiedName.Equals("insights"))
				{
                    // insights is split by table name. Tables starting with adinsights use the
                    // report path, and the rest use HandleInsights.
                    if (Query.GetStatement().GetTableName().ToLower().StartsWith("adinsights"))
					{
						HandleAdInsights(sortedColumns);
					}
					else
					{
                        HandleInsights(sortedColumns);
                    }
				}
				// leads - The leads for a lead ad
				else if (qualifiedName.Equals("leads"))
				{
					HandleLeads(sortedColumns);
				}
				// likes - Relation between users and all the things they've liked.
				else if (qualifiedName.Equals("likes"))
				{
					HandleLikes(sortedColumns);
				}
				// messages - Relation between a conversation and its messages.
				else if (qualifiedName.Equals("messages"))
				{
                    HandleMessages(sortedColumns);
                }
				// newsfeed - Relation between a user and their newsfeed.
				else if (qualifiedName.Equals("newsfeed"))
				{
					HandleNewsfeed(authenticateAsPage, sortedColumns);
				}
				// outbox - Relation between a user/page and the conversations in their outbox.
				else if (qualifiedName.Equals("outbox"))
				{
					HandleOutbox(sortedColumns);
				}
				// pages - Relation between an instagram location and its pages.
				else if (qualifiedName.Equals("pages"))
				{
					HandlePages(sortedColumns);
				}
				// photos - Relation between a page and its photos.
				else if (qualifiedName.Equals("photos"))
				{
					HandlePhotos(sortedColumns);
				}
				// places - Relation between a page and all its check-in places,
				// or relation between user and all their check-in places
				else if (qualifiedName.Equals("places"))
				{
					HandlePlaces(sortedColumns);
				}
				// posts - Relation between a page/user/group and published posts.
				else if (qualifiedName.Equals("posts"))
				{
					HandlePosts(sortedColumns);
				}
				// stats - Relation between a URL and some attributes about each URL (Link Stats).
				else if (qualifiedName.Equals("stats"))
				{
					HandleStats(sortedColumns);
				}
				// ratings - Relation between a page and page ratings.
				else if (qualifiedName.Equals("ratings"))
				{
					HandleRatings(sortedColumns);
				}
				// users - Relation between a user and friends or family members.
				else if (qualifiedName.Equals("users"))
				{
                    HandleUsers(sortedColumns);
                }
				else if (CurrentRequest is GraphConnectionRequest && sortedColumns.ContainsKey("id[=]") && !sortedColumns.ContainsKey("target[=]"))
				{
					CurrentRequest = new GraphGetEntityRequest();
				}
		}

        /// <summary>
        /// Writes Limit only while the guard on the "limit" entry passes, so the first successful
        /// call in a query decides the value. Comments are capped at 1000 and posts at 100 in their
        /// own branches, and any other relation takes any positive value. A limitValue of 0 or
        /// below writes nothing.
        /// </summary>
        void ApplyLimit(string qualifiedName, int limitValue)
		{
			if (StringHelper.qP(RequestParams.fg("limit")))
			{
				// COMMENTS
				if (qualifiedName.Equals("comments") && limitValue <= 1000)
				{
					RequestParams.Vf("Limit", "" + limitValue);
				}
				// POSTS
				else if (qualifiedName.Equals("posts") && limitValue <= 100)
				{
					RequestParams.Vf("Limit", "" + limitValue);
				}
				// ALL OTHERS
				else if (limitValue > 0)
				{
					RequestParams.Vf("Limit", "" + limitValue);
				}
			}
		}

        void HandleAdAccounts(ParameterMap<string, string> sortedColumns)
		{
			// An id = criterion switches to a single-entity request.
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}

			// Check for Relation type
			if (StringHelper.qP(RequestParams.fg("target")) || RequestParams.fg("target").Equals("me"))
			{
				RequestParams.Vf("relationtype", "owned_ad_accounts");
			}
		}

        void HandleAuthorizedAdAccounts(ParameterMap<string, string> sortedColumns)
		{
            // Throws only when TargetId and the oauthclientid property both fail the qP test.
            // Otherwise the client id stands in as the target.
            if (StringHelper.qP(TargetId) && StringHelper.qP(Connection.GetConnectionProperty("oauthclientid")))
			{
                throw ErrorMessages.CreateException("OperationException", "A target must be specified to perform this operation.", "authorizedadaccounts");
			}

			if (StringHelper.qP(TargetId))
			{
				// The fallback also updates TargetId, so later reads in this query see the client
				// id.
				TargetId = Connection.GetConnectionProperty("oauthclientid");
				RequestParams.Vf("target", TargetId);
			}

			// A business value in the WHERE clause is passed on as its own parameter.
			string business = CriteriaHelper.FF(Query.GetStatement().GetCriteria(), "business");
			if (!StringHelper.qP(business))
			{
				RequestParams.Vf("business", business);
			}
		}

        void HandleAdCreatives(ParameterMap<string, string> sortedColumns)
		{
			// Either an id = criterion or a TargetId is required. The id takes precedence and
			// makes this a single-entity request.
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}
			else if (StringHelper.qP(TargetId))
			{
				throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "acreatives");
			}

			// The name adcreatives matches neither special branch in ApplyLimit, so 200 is written
			// whenever the limit guard still passes.
			ApplyLimit("adcreatives", 200);
		}

        void HandleAdSets(ParameterMap<string, string> sortedColumns)
		{
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}
			else if (StringHelper.qP(TargetId))
			{
				throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "adsets");
			}			
		}

        void HandleAdReportRuns(ParameterMap<string, string> sortedColumns)
		{
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}
			else 
			{
				// A scheduledreportid = criterion takes precedence over any existing TargetId and
				// replaces it. The runs are then fetched under that scheduled report.
				if (sortedColumns.ContainsKey("scheduledreportid[=]"))
				{
					TargetId = sortedColumns.i("scheduledreportid[=]");
					RequestParams.Vf("target", TargetId);
				}
				else if (!StringHelper.qP(TargetId))
				{
					RequestParams.Vf("target", TargetId);
				}
				else
				{
					throw ErrorMessages.CreateException("OperationException", "You must specify a ScheduledReportId to retrieve scheduled report runs.");
				}
			}
		}

        void HandleAdReportSchedules(ParameterMap<string, string> sortedColumns)
		{
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}
			else if (!StringHelper.qP(TargetId))
			{
				RequestParams.Vf("target", TargetId);
			}
			else
			{
				throw ErrorMessages.CreateException("OperationException", "You must specify an AdAccountId to retrieve scheduled reports.");
			}
		}
		
		void HandleAds(ParameterMap<string, string> sortedColumns)
		{
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "ads");
			}

            // In addition to the Fromdatetime written by BuildCriteria, updatedtime with > or >=
            // is also passed as UpdatedSince. Operators < and <= are ignored here.
            KeyIterator iter = sortedColumns.b();
			while (iter.Rs())
			{
				string column = (string)iter.Rt();
				string columnValue = sortedColumns.i(column);
				string columnName = TextHelper.p(column, 0, column.IndexOf('['));
				string columnCriteriaOperator = TextHelper.p(column, column.IndexOf('[') + 1, column.IndexOf(']'));

				if (columnName.Equals("updatedtime") && (columnCriteriaOperator.Equals(">") || columnCriteriaOperator.Equals(">=")))
				{
					RequestParams.Vf("UpdatedSince", columnValue);
				}
			}
		}

		void HandleAdLabels(ParameterMap<string, string> sortedColumns)
		{
            if (sortedColumns.ContainsKey("id[=]"))
            {
                CurrentRequest = new GraphGetEntityRequest();
            }
            else if (StringHelper.qP(TargetId))
            {
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "adlabels");
            }

            // Works the same way as the updatedtime handling in HandleAds, writing UpdatedSince
            // only for > and >=.
            KeyIterator iter = sortedColumns.b();
            while (iter.Rs())
            {
                string column = (string)iter.Rt();
                string columnValue = sortedColumns.i(column);
                string columnName = TextHelper.p(column, 0, column.IndexOf('['));
                string columnCriteriaOperator = TextHelper.p(column, column.IndexOf('[') + 1, column.IndexOf(']'));

                if (columnName.Equals("updatedtime") && (columnCriteriaOperator.Equals(">") || columnCriteriaOperator.Equals(">=")))
                {
                    RequestParams.Vf("UpdatedSince", columnValue);
                }
            }
		}
		
		
		/// <summary>
		/// Requires TargetId and builds a GraphReportRequest for insights. It validates the chosen
		/// breakdowns, records the extended attributes, and turns the date criteria into
		/// TimeInterval or DatePreset. It also builds ExtraUrlParameters, an effective-status
		/// Filter, Breakdowns, ActionBreakdowns, TimeIncrement, Level and ActionAttributionWindows.
		/// </summary>
		void HandleAdInsights(ParameterMap<string, string> sortedColumns)
		{
			if (!StringHelper.qP(TargetId))
			{
	            CurrentRequest = new GraphReportRequest();
	            ParameterMap<string, StringList<string>> dicColumnValues = Options.F(Query.GetStatement(), Columns);
	            // Either list may be null. In that case its joined string stays "" and it adds
	            // nothing to the validation list.
	            StringList<string> breakdowns = dicColumnValues.i("breakdowns");
	            StringList<string> action_breakdowns = dicColumnValues.i("action_breakdowns");
	            string strBreakdowns = "";
	            string strActionBreakdowns = "";
	            // Breakdowns and action breakdowns are validated together as one combination, even
	            // though they are sent as two separate parameters.
	            StringList<string> breakdownsList = new StringList<string>();
	            
	            if (breakdowns != null)
	            {
	            	using (StringEnumerator<string> breakdownIter = breakdowns.L())
	            	{
	            		while (breakdownIter.MoveNext())
	            		{
	            			string breakdown = breakdownIter.Current;
	            			breakdownsList.Add(breakdown);
	            			// Values are joined with commas and no spaces, so age then gender
	            			// gives age,gender.
	            			strBreakdowns += (strBreakdowns.Length > 0 ? "," + breakdown : breakdown);
	            		}
	            	}
	            }
	            if (action_breakdowns != null)
	            {
	            	using (StringEnumerator<string> actionBreakdownIter = action_breakdowns.L())
	            	{
	            		while (actionBreakdownIter.MoveNext())
	            		{
	            			string action_breakdown = actionBreakdownIter.Current;
	            			breakdownsList.Add(action_breakdown);
	            	 		strActionBreakdowns += (strActionBreakdowns.Length > 0 ? "," + action_breakdown : action_breakdown);
	            		}
	            	}
	            }
	            // Validation runs before any date or filter parameter is written, so an invalid
	            // combination throws with RequestParams only partly filled.
	            ValidateBreakdowns(breakdownsList);
				
				ApplyInsightAttributes(sortedColumns);
	
	            // Setup Date Range
	            string dateFrom = "";
	            string dateTo = "";
	            // A strict > start wins over >= when both exist. Likewise, < wins over <= for the
	            // end date.
	            if (sortedColumns.ContainsKey("datestart[>]"))
	            {
	            	dateFrom = sortedColumns.i("datestart[>]");
	            }
	            else if (sortedColumns.ContainsKey("datestart[>=]"))
	            {
	            	dateFrom = sortedColumns.i("datestart[>=]");
	            }
	
	            if (sortedColumns.ContainsKey("dateend[<]"))
	            {
	            	dateTo = sortedColumns.i("dateend[<]");
	            }
	            else if (sortedColumns.ContainsKey("dateend[<=]"))
	            {
	            	dateTo = sortedColumns.i("dateend[<=]");
	            }

	            if (!StringHelper.qP(dateFrom))
	            {
	            	try
	            	{
		            	DateRangeParser since = new DateRangeParser();
		                since = since.N(dateFrom, false, true);
		                
		                // When there is no end criterion, the end comes from DateRangeParser.H()
		                // instead of the start value.
		                DateRangeParser until = !StringHelper.qP(dateTo) ? since.N(dateTo, false, true) : DateRangeParser.H();
		                
		            	// Both ends are formatted as yyyy-MM-dd inside single-quoted JSON-like
		            	// text of the form {'since':'…', 'until':'…'}.
		            	string timeInterval = "{'since':'" + since.hl("yyyy-MM-dd") + "', 'until':'" + until.hl("yyyy-MM-dd") + "'}";
		            	RequestParams.Vf("TimeInterval", timeInterval);
	            	}
	            	catch (Exception ex)
	            	{
	            		// A parse failure keeps only the message, rethrown as a QueryException.
	            		throw new QueryException(ex.Message);
	            	}
	            }
	            else if (sortedColumns.ContainsKey("datepreset[=]"))
	            {
	            	RequestParams.Vf("DatePreset", sortedColumns.i("datepreset[=]"));
	            }

	            string strExtraURLParams = "";
	            
	            // Setup ExtraURLParams
	            strExtraURLParams += Options.x(Query.GetStatement(), Columns);
	            strExtraURLParams += Options.y(Query.GetStatement(), Parameters, Columns);
	            if (sortedColumns.ContainsKey("defaultsummary[=]"))
	            {
	            	// An '&' is inserted only when earlier parts already exist. A defaultsummary
	            	// value that fails hk, with false as the fallback, is sent as
	            	// default_summary=false.
	            	strExtraURLParams += (StringHelper.qP(strExtraURLParams) ? "" : "&") + "default_summary=" + (StringHelper.hk(sortedColumns.i("defaultsummary[=]"), false) ? "true" : "false");
	            }
	            
	            StringJoiner sbFilters = new StringJoiner();

	            // Check for AdEffectiveStatus filter
	            if (sortedColumns.ContainsKey("adeffectivestatus[=]"))
	            {
	              	string[] adeffectivestatus = StringHelper.cW(sortedColumns.i("adeffectivestatus[=]"), true);
	            	foreach (string val in adeffectivestatus)
	            	{
	            		if (sbFilters.D() > 0)
	            		{
	            			sbFilters.RO(",");
	            		}
	            		// Each value is uppercased and single-quoted. For example, active and
	            		// paused become 'ACTIVE','PAUSED'.
	            		sbFilters.RO("'" + val.ToUpper() + "'");
	            	}
	            }
	            else
	            {
	            	StringList<string> tmpValues = Options.PQ("adeffectivestatus");
	            	if (tmpValues != null && tmpValues.Vl() > 0)
	            	{
	            		using (StringEnumerator<string> valueIter = tmpValues.L())
	            		{
	            			while (valueIter.MoveNext())
	            			{
	            				string val = valueIter.Current;
			            		if (sbFilters.D() > 0)
			            		{
			            			sbFilters.RO(",");
			            		}
			            		sbFilters.RO("'" + val.ToUpper() + "'");
	            			}
	            		}
	            	}
	            }

	            if (sbFilters.D() > 0)
	            {
	            	// With those values the parameter becomes
	            	// [{'field':'ad.effective_status','operator':'IN','value':['ACTIVE','PAUSED']}].
	            	// No Filter is written when the list is empty.
	            	string filters = "[{'field':'ad.effective_status','operator':'IN','value':[" + sbFilters + "]}]";
	            	RequestParams.Vf("Filter", filters);
	            }

	            // These three parameters are written even when they hold "".
	            RequestParams.Vf("ActionBreakdowns", strActionBreakdowns);
	            RequestParams.Vf("Breakdowns", strBreakdowns);
	            RequestParams.Vf("ExtraUrlParameters", strExtraURLParams);

	            if (sortedColumns.ContainsKey("timeincrement[=]"))
	            {
	            	RequestParams.Vf("TimeIncrement", sortedColumns.i("timeincrement[=]"));
                }

                if (sortedColumns.ContainsKey("level[=]"))
	            {
	            	RequestParams.Vf("Level", sortedColumns.i("level[=]"));
	            }
                // An explicit actionattributionwindows criterion is used as given. Otherwise the
                // windows are derived from which Action columns the SELECT lists.
                string windows = sortedColumns.i("actionattributionwindows[=]");
                if (StringHelper.qP(windows))
                {
                    StringJoiner actions = new StringJoiner();
                    SqlCollectionEnum<SqlColumn> columns = Query.GetSelect().GetColumns().GetEnumerator();
                    while (columns.MoveNext())
                    {
                        SqlColumn column = columns.Current;
                        // Columns such as Action1dClick or Action28dView map to window names like
                        // 1d_click or 28d_view. The names are joined with commas in the order the
                        // columns appear in the SELECT.
                        if (StringHelper.ch("Action1dClick", column.GetColumnName()) && actions.H("1d_click") == -1)
                            actions.RO(actions.D() != 0 ? "," : "").RO("1d_click");
                        else if (StringHelper.ch("Action1dView", column.GetColumnName()) && actions.H("1d_view") == -1)
                            actions.RO(actions.D() != 0 ? "," : "").RO("1d_view");
                        else if (StringHelper.ch("Action7dClick", column.GetColumnName()) && actions.H("7d_click") == -1)
                            actions.RO(actions.D() != 0 ? "," : "").RO("7d_click");
                        else if (StringHelper.ch("Action7dView", column.GetColumnName()) && actions.H("7d_view") == -1)
                            actions.RO(actions.D() != 0 ? "," : "").RO("7d_view");
                        else if (StringHelper.ch("Action28dClick", column.GetColumnName()) && actions.H("28d_click") == -1)
                            actions.RO(actions.D() != 0 ? "," : "").RO("28d_click");
                        else if (StringHelper.ch("Action28dView", column.GetColumnName()) && actions.H("28d_view") == -1)
                            actions.RO(actions.D() != 0 ? "," : "").RO("28d_view");
                    }
                    windows = actions.ToString();
                }
                // When neither the criterion nor any Action column supplies a window,
                // ActionAttributionWindows is not written at all.
                if (!StringHelper.qP(windows))
                {
                    RequestParams.Vf("ActionAttributionWindows", windows);
                }
			}
			else
			{
				// Target is Required
                throw ErrorMessages.CreateException("OperationException", "A target must be specified to perform this operation.", "reportstats");
			}
		}

		/// <summary>
		/// Accepts an empty list, since no breakdown means none is requested. Otherwise the list
		/// must match one entry of InsightBreakdownCombinations exactly. Invalid combinations throw
		/// unless the IgnoreValidationException connection property yields true.
		/// </summary>
		void ValidateBreakdowns(StringList<string> breakdownList)
		{
			bool valid = false;
			bool allowAnyCombo = Connection.hX("IgnoreValidationException", false);

			// user selected nothing, so let them do it since Facebook defaults to "all"
			if (breakdownList.Vl() == 0) valid = true;

			if (!valid)
			{
				foreach (string series in GraphResponsePaths.InsightBreakdownCombinations)
				{
					string[] seriesItems = StringHelper.cW(series, true);
					
					// A series can match only if it has the same number of items as the list, and
					// then every item must be present. Order does not matter, so gender plus age
					// matches a series listing age and gender.
					if (breakdownList.Vl() == seriesItems.Length)
					{
						valid = true;
						foreach (string seriesItem in seriesItems)
						{
							if (!breakdownList.Contains(seriesItem))
							{
								valid = false;
								break;
							}
						}
						
						if (valid)
						{
							break;
						}
					}
				}
			}

			if (!valid && !allowAnyCombo)
			{
				throw ErrorMessages.CreateException("OperationException", "Only certain breakdown columns may be selected togther. To see a list of the breakdowns that may be selected at the same time, see: https://developers.facebook.com/docs/marketing-api/insights/breakdowns/");
			}
		}

		/// <summary>
		/// Copies insight criteria into Extras under fixed names. The first three keys are
		/// lowercase and the rest are mixed case, and consumers look them up by exactly these
		/// names.
		/// </summary>
		void ApplyInsightAttributes(ParameterMap<string, string> sortedColumns)
		{
			// Check for DatePreset Extended Column Attribute
			if (sortedColumns.ContainsKey("datepreset[=]"))
			{
				Extras.F("datepreset", sortedColumns.i("datepreset[=]"));
			}
			// Check for TimeIncrement Extended Column Attribute
			if (sortedColumns.ContainsKey("timeincrement[=]"))
			{
				Extras.F("timeincrement", sortedColumns.i("timeincrement[=]"));
			}
			// Check for Level Extended Column Attribute
			if (sortedColumns.ContainsKey("level[=]"))
			{
				Extras.F("level", sortedColumns.i("level[=]"));
			}
            // Check for ActionAttributionWindows
            if (sortedColumns.ContainsKey("actionattributionwindows[=]"))
			{
            	Extras.F("ActionAttributionWindows", sortedColumns.i("actionattributionwindows[=]"));
			}
            // Check for ActionCollection
            if (sortedColumns.ContainsKey("actioncollection[=]"))
			{
            	Extras.F("ActionCollection", sortedColumns.i("actioncollection[=]"));
			}
            // Check for UseAsync
            if (sortedColumns.ContainsKey("useasync[=]"))
			{
            	Extras.F("UseAsync", sortedColumns.i("useasync[=]"));
			}
            // Check for DefaultSummary
            if (sortedColumns.ContainsKey("defaultsummary[=]"))
			{
            	Extras.F("DefaultSummary", sortedColumns.i("defaultsummary[=]"));
			}
		}

        void HandleCampaigns(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				// Campaigns need either an id = criterion for a single entity or a TargetId.
				// Without either, the method throws.
				CurrentRequest = new GraphGetEntityRequest();
            }
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "campaigns");
			}
		}

        void HandleComments(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "comments");
			}
			
			// Passes the comments cap of 1000 to ApplyLimit, whose comments branch accepts values
			// up to that figure.
			ApplyLimit("comments", 1000);
		}

        void HandleEvents(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
			else if (StringHelper.qP(TargetId))
			{
				// With neither id nor target, the relation falls back to Target me, but only when
				// the N check on Connection passes. Otherwise it throws.
				if (!StringHelper.qP(FacebookConnectionUtil.N(Connection)))
				{
					RequestParams.Vf("Target", "me");
				}
				else
				{
                    throw ErrorMessages.CreateException("OperationException", "Either an Id, or Target must be specified or an access token must be set in the connection string to retrieve {0}.", "events");
				}
			}
		}

        void HandleGroups(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
			else if (StringHelper.qP(TargetId))
			{
				// Follows the same fallback as HandleEvents: an id, then a target, then me, then
				// an error.
				if (!StringHelper.qP(FacebookConnectionUtil.N(Connection)))
				{
					RequestParams.Vf("Target", "me");
				}
				else
				{
                    throw ErrorMessages.CreateException("OperationException", "Either an Id, or Target must be specified or an access token must be set in the connection string to retrieve {0}.", "groups");
				}
			}
		}

        void HandleFeed(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (!StringHelper.qP(TargetId))
			{
				// do nothing, since a target is set
			}
			else if (!StringHelper.qP(FacebookConnectionUtil.N(Connection)))
			{
				RequestParams.Vf("Target", "me");
			}
			else
			{
                throw ErrorMessages.CreateException("OperationException", "Either a target must be specified or an access token must be set in the connection string to retrieve {0}.");
			}
		}

        void HandleInbox(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
		}

        void HandleInsights(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				// Unlike most handlers, an id here selects GraphInsightsRequest rather than
				// GraphGetEntityRequest.
				CurrentRequest = new GraphInsightsRequest();
			}
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "insights");
			}
		}


		void HandleLeads(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "leads");
			}

			// Start_Time & End_Time filters
			string strExtraParams = "";
			
            // The criteria map is rebuilt from the statement instead of using the sortedColumns
            // parameter. This means an id[=] removed in Yh does not affect this loop.
            ParameterMap<string, string> sortedColumns2 = Options.C(Query.GetStatement(), Parameters, Columns, false);
			// Add Criteria
			KeyIterator iter = sortedColumns2.b();
			while (iter.Rs())
			{
				string column = (string)iter.Rt();
				string columnValue = sortedColumns2.i(column);
				string columnName = TextHelper.p(column, 0, column.IndexOf('['));
				string columnCriteriaOperator = TextHelper.p(column, column.IndexOf('[') + 1, column.IndexOf(']'));

				if (TextHelper.o(columnName, "createdtime"))
				{
					if (columnCriteriaOperator.Equals(">") || columnCriteriaOperator.Equals(">="))
					{
						// Both bounds are appended with a leading '&', so a range gives
						// &start_time=…&end_time=… built from the hX(...).mq() form of each value.
						strExtraParams += "&start_time=" + StringHelper.hX(columnValue, null).mq();
					}
					if (columnCriteriaOperator.Equals("<") || columnCriteriaOperator.Equals("<="))
					{
						strExtraParams += "&end_time=" + StringHelper.hX(columnValue, null).mq();
					}
				}
			}
			
			// The string is written even when no createdtime criterion exists, in which case the
			// value is "".
			RequestParams.Vf("ExtraUrlParameters", strExtraParams);
		}

		void HandleLikes(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (!StringHelper.qP(TargetId))
			{
				// do nothing, since a target is set
			}
			else if (!StringHelper.qP(FacebookConnectionUtil.N(Connection)))
			{
				RequestParams.Vf("Target", "me");
			}
			else
			{
                throw ErrorMessages.CreateException("OperationException", "Either a target must be specified or an access token must be set in the connection string to retrieve {0}.");
			}
		}

        void HandleMessages(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "messages");
			}
		}

        void HandleNewsfeed(string authenticateAsPage, ParameterMap<string, string> sortedColumns)
		{
			// AsPage
			if (!StringHelper.qP(authenticateAsPage))
			{
				RequestParams.Vf("RelationType", "feed");
			}
		}

        void HandleOutbox(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
            }
		}

        void HandlePages(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("parentid[=]") && !sortedColumns.ContainsKey("id[=]"))
			{
				RequestParams.Vf("Target", sortedColumns.i("parentid[=]"));
				RequestParams.Vf("RelationType", "global_brand_children");
				CurrentRequest = new GraphConnectionRequest();
			}
			else if (sortedColumns.ContainsKey("id[=]"))
			{
				RequestParams.Vf("ID", sortedColumns.i("id[=]"));
			}
			else if (!sortedColumns.Contains("target[=]") && StringHelper.qP(TargetId))
			{
				RequestParams.Vf("RelationType", "accounts");
				CurrentRequest = new GraphConnectionRequest();
	        }
		}

        void HandlePhotos(ParameterMap<string, string> sortedColumns)
		{
			// Photos always use a connection request. A target lists its photos, and without a
			// target the relation is photos/uploaded.
			CurrentRequest = new GraphConnectionRequest();

			// Check 'Where' filter
			if (!StringHelper.qP(TargetId))
			{
				RequestParams.Vf("Target", TargetId);
				RequestParams.Vf("RelationType", "photos");
			}
			else
			{
				RequestParams.Vf("RelationType", "photos/uploaded");
			}
		}

        void HandlePlaces(ParameterMap<string, string> sortedColumns)
		{
			// Places only copies an id = criterion into ID and never changes the request type.
			if (sortedColumns.ContainsKey("id[=]"))
			{
				RequestParams.Vf("ID", sortedColumns.i("id[=]"));
			}
		}

        void HandleStats(ParameterMap<string, string> sortedColumns)
		{
			if (sortedColumns.ContainsKey("id[=]"))
			{
				CurrentRequest = new GraphGetEntityRequest();
			}
			else if (StringHelper.qP(TargetId))
			{
                throw ErrorMessages.CreateException("OperationException", "Either an Id or a target must be specified to retrieve {0}.", "stats");
			}
		}

        void HandlePosts(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (sortedColumns.ContainsKey("id[=]"))
			{
				// For a single post looked up by id, attachment is dropped from the fields list.
				// The list is then rebuilt with ", " between the remaining names.
				CurrentRequest = new GraphGetEntityRequest();

				// if attachment was selected, then remove it from fields
				string strColumns = RequestParams.fg("fields");
            	if (strColumns.Contains("attachment"))
            	{
            		string[] columns = StringHelper.cW(strColumns, true);
            		StringJoiner sbColumns = new StringJoiner();
            		foreach (string column in columns)
            		{
            			if (column.Equals("attachment"))
            			{
            				continue;
            			}
            			sbColumns.RO((sbColumns.D() > 0 ? ", " : "") + column);
            		}

            		RequestParams.Vf("fields", sbColumns.ToString());
            	}
            }
			else
			{
				if (StringHelper.qP(TargetId))
				{
					// With no target but a passing N check, posts are read from me. A set
					// AuthenticateAsPage switches the relation to published_posts.
					if (!StringHelper.qP(FacebookConnectionUtil.N(Connection)))
					{
						RequestParams.Vf("Target", "me");
						if (!StringHelper.qP(Connection.GetConnectionProperty("AuthenticateAsPage")))
						{
							RequestParams.Vf("RelationType", "published_posts");
						}
					}
					else
					{
                    	throw ErrorMessages.CreateException("OperationException", "Either an Id, or Target must be specified or an access token must be set in the connection string to retrieve {0}.", "users");
					}
				}

				// TargetId itself is not changed by the me fallback above, so this test also
				// covers that case. When the target is me, likes.summary(true).limit(5) is removed
				// from fields in the same way as attachment.
				if (StringHelper.qP(TargetId) || TargetId.Equals("me"))
				{
            		string strColumns = RequestParams.fg("fields");
            		if (strColumns.Contains("likes.summary(true).limit(5)"))
            		{
            			string[] columns = StringHelper.cW(strColumns, true);
            			StringJoiner sbColumns = new StringJoiner();
            			foreach (string column in columns)
            			{
            				if (column.Equals("likes.summary(true).limit(5)"))
            				{
            					continue;
            				}
            				sbColumns.RO((sbColumns.D() > 0 ? ", " : "") + column);
            			}

            			RequestParams.Vf("fields", sbColumns.ToString());
            		}
            	}
			}

			// Passes the posts cap of 100, so a limit already written earlier in the query stays
			// in place.
			ApplyLimit("posts", 100);
		}

        void HandleRatings(ParameterMap<string, string> sortedColumns)
		{
			// Ratings check the target[=] criterion itself rather than TargetId, so a target that
			// comes only from another source is not enough.
			if (sortedColumns.ContainsKey("target[=]"))
			{
				CurrentRequest = new GraphConnectionRequest();
			}
			else
			{
                throw ErrorMessages.CreateException("OperationException", "A target must be specified to perform this operation.", "ratings");
			}
		}

        void HandleUsers(ParameterMap<string, string> sortedColumns)
		{
			// Check 'Where' filter
			if (!sortedColumns.ContainsKey("id[=]"))
			{
				RequestParams.Vf("ID", "me");
			}
		}
	}
}
