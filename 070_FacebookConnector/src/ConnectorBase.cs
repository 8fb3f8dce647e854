using System;
using System.Collections;
using System.Data;
using EvdeFen;
using EvdeFen.Sql;
using System.Collections.Specialized;

namespace FacebookConnector
{
	/// <summary>
	/// Abstract class.
	/// </summary>	
	internal abstract class ConnectorBase
	{ 
		/// <summary>
		/// The results of the last request.
		/// </summary>
        protected internal ArrayCursor Results = new ArrayCursor();
		/// <summary>
		/// The <code>DataRow</code> <code>Hashtable</code> to store parameters for sending to the back-end service call.
		/// </summary>
		protected internal DataRow RequestParams = null;
		/// <summary>
		/// The connection to get the credentials and parameters required to connect.
		/// </summary>
		protected internal ApiConnection Connection = null;
		/// <summary>
		/// Reference to the <code>EvdeFen.Sql.SqlParser</code> that is currently being used.
		/// </summary>
		protected internal EvdeFen.Sql.SqlParser Query = null;
		/// <summary>
		/// Extra values written to every output row.
		/// </summary>
		protected internal ParameterMap<string, string> Extras = new ParameterMap<string, string>();
		/// <summary>
		/// Reference to the parameters that have been defined via a stored procedure.
		/// </summary>
		protected internal EvdeFen.Sql.QueryParameterCollection Parameters = null;
		/// <summary>
		/// Hashtable used to keep track of the extra columns written to the output.
		/// </summary>
		protected internal DataRow Overrides = null;
		/// <summary>
		/// The request currently used.
		/// </summary>
		protected internal IQueryRequest CurrentRequest = null;
		/// <summary>
		/// Usage percentage at which requests wait.
		/// </summary>
		private double throttleMaxPercent = 95;
		/// <summary>
		/// Number of times to retry a web request.
		/// </summary>
		private int maxRequestRetries = 5;
		/// <summary>
		/// Reference to the <code>SelectRequest</code> that is currently being used.
		/// </summary>
        protected internal SelectRequest Context = null;
		/// <summary>
		/// Wait time before trying a web request again.
		/// </summary>
		private int retryWaitTime = 0;
        /// <summary>
        /// Wait time (in seconds) while the usage is too high.
        /// </summary>
        private int throttleSeconds = 10;
        /// <summary>
        /// The target for the web request.
        /// </summary>
        protected internal String TargetId = "";
        /// <summary>
        /// Any searchterms used as a filter.
        /// </summary>
        protected internal String SearchTerms = "";
        /// <summary>
        /// Stop requesting data if the maximum number of rows is reached.
        /// </summary>
        protected internal Int32 RowLimit = 0;
        /// <summary>
		/// Options of the current query.
		/// </summary>
        protected internal ResultContext Options;     
        protected internal static String[] DefaultFields = new String[] { "Target", "Period", "FromDateTime", "ToDateTime", "offset", "Mailbox", "Distance", "TaggedUser", "LocationUser" };
        /// <summary>
        /// Hashtable to store the throttle data used.
        /// </summary>
        private static ParameterMap<string, ConnectorBase.ThrottleState> throttleStates = new ParameterMap<string, ConnectorBase.ThrottleState>();
        /// <summary>
        /// Column metadata of the table in the statement.
        /// </summary>
        protected internal ColumnMap Columns = null;

		protected ConnectorBase()
		{			
		}
		
        /// <summary>
        /// Setup the parameters for this session.
        /// </summary>
        /// <param name="request">The request that holds the data used during the command execution.</param>
        protected internal void Initialize(SelectRequest request)
		{
            Configure(request, true);
		}

        /// <summary>
        /// Setup the parameters for this session.
        /// </summary>
        /// <param name="request">The request that holds the data used during the command execution.</param>
        protected internal void Configure(SelectRequest request, bool showFeedback)
        {
            Context = request;
            this.Options = new ResultContext();			
			this.Connection = ((ApiConnection) (request.ft("connection")));
			Query = (EvdeFen.Sql.SqlParser) request.ft("query");
			Parameters = (EvdeFen.Sql.QueryParameterCollection) request.ft("parameters");
			RequestParams = request.fl();
            StringHelper.ym(request.ff(), RequestParams, false);
            this.throttleSeconds = this.Connection.hm("ThrottleSeconds",this.throttleSeconds);
            throttleMaxPercent = StringHelper.C(this.Connection.GetConnectionProperty("ThrottleMaxPercent"), throttleMaxPercent, StringHelper.aqf);
            StringHelper.L(RequestParams, GraphResponsePaths.ErrorMessagePaths, GraphResponsePaths.ErrorCodePaths, GraphResponsePaths.ErrorCodeAliasPaths, GraphResponsePaths.RetryableErrorCodes, "EQUALS", null, null, "json");
            FacebookConnectionUtil.L(request, RequestParams);
            SearchTerms = FacebookConnectionUtil.b(Connection, Query != null ? Query.GetStatement() : null);
            TargetId = StringHelper.hm(request.fJ("Target"), FacebookConnectionUtil.y(Connection, Query != null ? Query.GetStatement() : null));

            this.Options.PB(StringHelper.hk(RequestParams.fg("SupportEnhancedSQL"), true));            
            this.maxRequestRetries = this.Connection.hm("MaximumRequestRetries", this.maxRequestRetries);
            this.retryWaitTime = this.Connection.hm("RetryWaitTime", this.retryWaitTime);            
        }

        /// <summary>
        /// Execute the request, waiting first while the usage recorded for the throttle header is too high.
        /// </summary>
        /// <param name="request">The <code>IQueryRequest</code></param>
        /// <param name="parameters">Any parameters to set on the URL.</param>
        /// <param name="pager">Reference to internal session state for the request.</param>
        /// <param name="throttleHeader">The response value that holds the usage.</param>
        protected internal void ExecuteWithThrottle(IQueryRequest request, DataRow parameters, IResultPager pager, string throttleHeader)
        {
            FacebookConnectionUtil.N(Context, Connection, parameters);
            ConnectorBase.ThrottleState state = null;      
            String key = Connection.GetConnectionProperty("oauthaccesstoken")+"_"+throttleHeader;        
            if (throttleStates.Contains(key))
            {
                state = throttleStates.i(key);
                if (state.UsagePercent >= throttleMaxPercent)
                {
                    while (DateRangeParser.H().mq() - state.LastChecked.mq() < throttleSeconds)
                        System.Threading.Thread.Sleep(1000);
                }
                state.LastChecked = DateRangeParser.H();
            }
            else
            {
                state = new ConnectorBase.ThrottleState();
                state.LastChecked = DateRangeParser.H();
                throttleStates.F(key, state);
            }            

            SendRequest(request, parameters, pager);
            if (Results.K() > 0)
            {
                ResultRecord record = (ResultRecord)Results.C(0);
                string usage = record.v(throttleHeader);
                if (!StringHelper.qP(usage))
                {
                    state.UsagePercent = StringHelper.C(usage, 0.0, StringHelper.aqf) * 100;
                }
            }
        }


		/// <summary>
		/// Execute the given request.
		/// </summary>
        /// <param name="request">The <code>IQueryRequest</code></param>
        /// <param name="parameters">Any parameters to set on the URL.</param>
        /// <param name="pager">Reference to internal session state for the request.</param>
        protected internal void SendRequest(IQueryRequest request, DataRow parameters, IResultPager pager)
		{
            if(this.Results == null)
                Results = new ArrayCursor();
            else
                Results.Clear();
 
			FacebookConnectionUtil.N(Context, Connection, parameters);
            if (Context != null)
                ((ConnectionAccess)Context).hW(request, parameters, pager, Context.fl());
 
		}

        /// <summary>
        /// Use the limit of the select command as the row limit, if it has been specified.
        /// </summary>
        protected internal void ApplySelectLimit()
        {
            if(Options.M() && Query.GetSelect().GetLimit() > 0)
            {
                RowLimit = Query.GetSelect().GetLimit();
            }
        }
        /// <summary>
        /// Load the column metadata of the table in the statement.
        /// </summary>
        public void LoadColumns() 
        {            
            SqlStatement statement = Query.GetStatement();
            SqlTable table = statement.GetTable();

            EvdeFen.Sql.ColumnInfo[] columnInfos = CriteriaHelper.F(this.Connection, table.GetCatalog(), table.GetSchema(), table.GetName());

            Columns = new ColumnMap(columnInfos);
        }


        /// <summary>
        /// Add the values of the statement's columns to the request parameters.
        /// </summary>
        /// <returns>False if a video was uploaded, else true.</returns>
        protected internal bool TryBuildFields()
        {
            bool flag = false;
            string target = CriteriaHelper.FY(this.Query.GetStatement().GetColumns(), "target");
            foreach (SqlColumn colm in this.Query.GetStatement().GetColumns())
            {
                if (!(colm is SqlGeneralColumn) || !Columns.T(colm.GetColumnName()))
                    continue;

                EvdeFen.Sql.ColumnInfo ci = Columns.i(colm.GetColumnName());
                string lowerName = ci.GetColumnName().ToLower();
                if (!ci.GetIsReadonly() && !lowerName.Equals("target") && !lowerName.Equals("accountid") && !lowerName.Equals("id"))
                {
                    String cName = ci.GetColumnName();
                    String cValV = ci.GetExtraInfo("other:internalcolumnname");
                    String cVal = colm.GetValueExpr().Evaluate().GetValueAsString(null);
                     if (cVal != null)
                    {
                        RequestParams.Vf("FieldType#", ScriptDataTypes.v(ci.GetDataType()));
                        //if image and column picture... go to url -> PostPhoto
                        if (StringHelper.ch(Columns.x(0), "Posts"))
                        {                            
                            if (StringHelper.ch(cName, "Link") && (this.Query.GetStatementType() == EvdeFen.Sql.StatementType.INSERT) && StringHelper.hk(this.Connection.GetConnectionProperty("UploadLinkedMedia"), false) && !flag )
                            {
                                //Download and upload the image
                                String mediaId = UploadMedia(cVal);
                                if (!StringHelper.qP(mediaId))
                                {
                                    //A video was posted on its own, so stop here.
                                    if (StringHelper.ch(mediaId, "video"))
                                    {
                                        return false;
                                    }

                                    if (!StringHelper.ch("notlocalmedia", mediaId))
                                    {
                                        cValV = "attached_media";
                                        cVal = "[{\"media_fbid\":\"" + mediaId + "\"}]";
                                        flag = true;

                                        if (StringHelper.qP(target))
                                            RequestParams.Vf("Target", "me");
                                    }
                                }
                            }
                            else if (StringHelper.ch(cName, "ObjectId") && !flag)
                            {
                                //Simple upload, use the file id as the object id and attach it to the post
                                cValV = "attached_media";
                                cVal = "[{\"media_fbid\":\"" + cVal + "\"}]";
                                flag = true;
                            }
                            else if (!flag && (StringHelper.ch(cName, "Link") || StringHelper.ch(cName, "Name") || StringHelper.ch(cName, "Description") || StringHelper.ch(cName, "Picture")))
                                cValV = cName.ToLower();
                        }

                        // Need this in other to know if we should use a feed post or if picture has been defined.
                        RequestParams.VR("FieldName", cValV);
                        RequestParams.VR("Fieldvalue", cVal);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Upload the media found at the given location.
        /// </summary>
        /// <param name="location">The location of the media.</param>
        /// <returns>"notlocalmedia", "video" or the id of the uploaded photo.</returns>
        private String UploadMedia(String location)
        {
            String result = "";
            String mediaType = UploadRequest.H(location);
            
            if(StringHelper.ch("notlocalmedia", mediaType))
                return "notlocalmedia";

            DataRow uploadParams = Context.fl();
            StringHelper.ym(RequestParams, uploadParams, false);
            uploadParams.Vf("Source", location);
            uploadParams.Vf("MediaType", mediaType);
           
            if (StringHelper.ch(mediaType, "videos"))
            {
                //here videos uses the message.
                foreach (SqlColumn colm in this.Query.GetStatement().GetColumns())
                { 
                    if (!(colm is SqlGeneralColumn))
                        continue;                    

                    //store the fields populated by the select here.
                    if(StringHelper.ch(colm.GetColumnName(), "message"))
                    {
                        uploadParams.Vf("Title", colm.GetValueExpr().Evaluate().GetValueAsString(null));
                    }
                    else if(StringHelper.ch(colm.GetColumnName(),"description"))
                    {
                        uploadParams.Vf("Description", colm.GetValueExpr().Evaluate().GetValueAsString(null));
                    }
                    else if(StringHelper.ch(colm.GetColumnName(),"caption"))
                    {
                        uploadParams.Vf("Caption", colm.GetValueExpr().Evaluate().GetValueAsString(null));
                    }
                    else if(StringHelper.ch(colm.GetColumnName(),"target"))
                    {
                        uploadParams.Vf("Target", colm.GetValueExpr().Evaluate().GetValueAsString(null));
                    }
                }

                
                UploadRequest uploadRequest = new UploadRequest();
                Context.BA(uploadRequest, uploadParams);
                result = "video";
            }   
            else
            {
                uploadParams.Vf("published", false + "");
                DataRow[] uploaded = Context.BU(new UploadRequest(), uploadParams);
                String id = "";
                if (uploaded.Length > 0)
                    id = ((DataRow)uploaded[0]).fg("Id");

                result = id;
            }
            return result;
        }

        /// <summary>
		/// Write the results to the output.
		/// </summary>
        protected internal virtual void Fetch(Boolean rowcount)
        {
            FetchPage(null, null, rowcount);
        }

        /// <summary>
		/// Write the results to the output, row by row.
		/// </summary>
        protected internal virtual void FetchPage(ParameterMap<string, string> columnAttributes, ResultContext resultContext, Boolean rowcount)
        {
            int recordID = 0;
            if (!StringHelper.qP(Context.fJ("rows@next")) && Context.fJ("rows@next").IndexOf("|") > 0)
            {
                recordID = int.Parse(StringHelper.cU(Context.fJ("rows@next"), "|")[1]);
            }

            DateRangeParser parser = new DateRangeParser();
            String fromDate = Context.fJ("fromdatetime") == null ? RequestParams.fg("fromdatetime") : Context.fJ("fromdatetime");
            String toDate = Context.fJ("todatetime") == null ? RequestParams.fg("todatetime") : Context.fJ("todatetime");
            DateRangeParser from = null;
            DateRangeParser to = null;
             
           if (!StringHelper.qP(TargetId))
                Extras.F("target", TargetId);
            if (!StringHelper.qP(SearchTerms))
                Extras.F("searchterms", SearchTerms);

            if (!StringHelper.qP(fromDate))
                from = parser.N(fromDate, false, true);
            if (!StringHelper.qP(toDate))
                to = parser.N(toDate, false, true);
 

#region "Parse rowcount and native types"

            //get the extra columns for parsing in
            String[] extraColumns = new String[1];
            extraColumns[0] = "";
            if (Overrides != null)
                extraColumns = Overrides.fW();

            if (rowcount)
            {
                Context.Bl("@affectedrows", Results.K() + "");
                Context.fg();
            }
            //loop through each row
            for (int rowIndex = 0; rowIndex < Results.K(); rowIndex++)
            {
                ResultRecord record = (ResultRecord)Results.C(rowIndex);

                //add each action type as a column
                int actionCount = record.T("actions_action_type");
                for (int actionIndex = 0; actionIndex < actionCount; actionIndex++)
                {
                    String type = record.C("actions_action_type", actionIndex + 1);
                    String value = record.C("actions_value", actionIndex + 1);

                    record.VQ(StringHelper.Eq(type), value);
                }
              
                
                //map the internal column names to the output columns
                for (int columnIndex = 0; columnIndex < Columns.F(); columnIndex++)
                {
                        string desc = Columns.cP(columnIndex,"other:internalcolumnname");
                        if(!StringHelper.qP(desc))
                        {

                            if (desc.IndexOf("col.") > -1)
                            {
                                string suffix = "";
                                string prefix = desc.IndexOf("col.") == 0 ? "" : TextHelper.p(desc, 0, desc.IndexOf("col."));
                                string name = TextHelper.C(desc, desc.IndexOf("col.") + 4);
                                if (name.IndexOf('_') > -1)
                                {
                                    suffix = TextHelper.C(name, name.IndexOf('_'));
                                    name = TextHelper.p(name, 0, name.IndexOf('_'));
                                }

                                if(resultContext != null && resultContext.PQ(name).Vl() > 0)
                                {
                                    StringList<string> values = resultContext.PQ(name);
                                    using (StringEnumerator<string> valueEnum = values.L())
                                    {
                                        while(valueEnum.MoveNext())
                                        {
                                            String value = valueEnum.Current;
                                            String candidate = prefix + ConnectorBase.ToSnakeCase(value) + suffix;
                                            if (!StringHelper.qP(record.v(candidate)))
                                            {
                                                desc = candidate;
                                                record.VQ(name, value);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (columnAttributes != null)    
                                {
                                        desc = prefix + ConnectorBase.ToSnakeCase(ResolveParameter(name,columnAttributes,RequestParams)) + suffix;
                                }

                            }

                            string cellValue = record.v(desc);
                            if ((Columns.o(columnIndex) == 6 || Columns.o(columnIndex) == 5) && 
                                !(StringHelper.qP(cellValue)) && StringHelper.qx(cellValue))
                            {
                                DateRangeParser date = DateRangeParser.q(StringHelper.hU(cellValue, 0),true);
                                cellValue = date.a()+" "+date.T();
                            }
                            else if( Columns.o(columnIndex) == 17)
                            {
                                DateRangeParser date = DateRangeParser.q(StringHelper.hU(cellValue, 0),true);
                                cellValue = date.hl("");
                            }
                                
                            record.VQ(Columns.D(columnIndex), cellValue);
                        }
                }

#region "Add extra columns to Output (Return the info to the user)"
                //add the extra columns to the datastore.
                if (Overrides != null)
                {
                    for (int extraIndex = 0; extraIndex < extraColumns.Length; extraIndex++)
                        Context.Bl(extraColumns[extraIndex], Overrides.fg(extraColumns[extraIndex]));
                }
#endregion

#endregion

                ResultRecord row = ((RowAdapter)Context.fR()).fZ();
                row.C(record.F());
                recordID++;

                if (!StringHelper.qP(row.C("Nextpage", 1)))
                {
                    bool more = false;
                    
                    if (RowLimit <= 0 || RowLimit-recordID > 0)
                        more = true;
                    else
                        more = false;

                    if (more)
                    {
                        Context.Bl("rows@next", row.C("Nextpage",1) + "|" + recordID);
                    }
                }
                
                KeyIterator keys = Extras.b();
                while (keys.Rs())
                {
                    string key = (string)keys.Rt();
                    Context.Bl(key, Extras.i(key));
                }

                Context.fg();
                
                if(recordID >= RowLimit && RowLimit > 0)
                    break;
            }
        }

		/// <summary>
		/// Copy the default fields that are set on the request into both parameter collections.
		/// </summary>
        /// <param name="target">The first parameters to fill.</param>
		/// <param name="request">The request that holds the values.</param>
		/// <param name="copy">The second parameters to fill.</param>		
		public static void CopyParameters(DataRow target, SelectRequest request, DataRow copy)
		{
			for(int index = 0; index < DefaultFields.Length; index++)
			{
                string field = DefaultFields[index];
                if (!StringHelper.qP(request.fJ(field)))
                {
                    target.Vf(field, request.fJ(field));
                    copy.Vf(field, request.fJ(field));
                }
            }
		}
        /// <summary>
        /// Run the request, either directly or as an asynchronous report that is polled
        /// until it is completed and then read.
        /// </summary>        
        /// <param name="criteria">The values of the query criteria.</param>
        /// <param name="pager">Reference to internal session state for the request.</param>
        protected internal void RunAsyncOrSync(ParameterMap<string,string> criteria, IResultPager pager)
        {            
            Boolean useAsync = false;
            if (criteria.ContainsKey("useasync[=]"))
            {
                useAsync = StringHelper.hk(criteria.i("useasync[=]"),useAsync);
            }

            if(!useAsync)
            {
                this.ApplyThrottleHeaders(pager);
            }
            else
            {
                FacebookConnectionUtil.N(Context, this.Connection, RequestParams);   
                if (!StringHelper.qP(Context.fJ("rows@next")))
                {
                    RequestParams.Vf("method", "GET");
                    SendRequest(new GraphConnectionRequest(), RequestParams,pager);
                }
                else
                {                
                    IQueryRequest previousRequest = CurrentRequest;

                    RequestParams.Vf("method", "POST");
                    SendRequest(CurrentRequest, RequestParams,pager);

                    RequestParams.Vf("method", "GET");

                    // Get the ID, don't worry about if none was returned, the URL method will handle it.
                    ResultRecord record = (ResultRecord)Results.C(0);

                    string id = record.v("report_run_id");

                    RequestParams.Vf("relationtype", "");

                    // Now poll until done
                    int percent = 0;
                    String status = "";
                    Int64 start = DateRangeParser.H().mq();
                    int timeout = this.Connection.hm("AsyncTimeout",300);
                    Int64 finish = start + timeout;

                    // Use a different request for checking the status so the results don't
                    // get messed up in the call above.
                    CurrentRequest = new GraphGetEntityRequest();

                    string field = RequestParams.fg("Fields");
                    string fromdate = RequestParams.fg("Fromdatetime");
                    string todate = RequestParams.fg("ToDateTime");
                    string extra = RequestParams.fg("ExtraUrlParameters");

                    RequestParams.Vf("ID", id);
                    RequestParams.Vf("Fields", null);
                    RequestParams.Vf("Fromdatetime", null);
                    RequestParams.Vf("ToDateTime", null);                    
                    RequestParams.Vf("ExtraUrlParameters", null);

                    while (true)
                    {
                        // Clear out old results
                        Results.Clear();
                        SendRequest(CurrentRequest, RequestParams,pager);
                        record = (ResultRecord)Results.C(0);
                                        
                        if (!StringHelper.qP(record.v("async_percent_completion")))
                        {
                            percent = StringHelper.qF(record.v("async_percent_completion"));
                        }
                        if (!StringHelper.qP(record.v("async_status")))
                        {
                            status = record.v("async_status");
                        }

                        if( percent == 100 && status.Contains("Completed"))
                        {
                            break;
                        }
                        else 
                        {                        
                            if(status.Contains("Skipped") || status.Contains("Failed"))
                            {
                                throw new LookupException("AsyncFailed", ("Async task failed: " + status));
                            }

                            try 
                            {
		                        System.Threading.Thread.Sleep(5000);
	                        } 
                            catch (Exception ) 
                            {

	                        }
                            // Check for timeout
                            start = DateRangeParser.H().mq();
                            if (start >= finish)
                            {
                                throw new LookupException("Timeout", "Timed out waiting for a response from the Asynchronous service.");
                            }
                        }
                    }

                    // now call the async server to get the results.
                    String previousTarget = RequestParams.fg("Target");
                    RequestParams.Vf("Target",id);
                    RequestParams.Vf("RelationType","insights");
                    CurrentRequest = new GraphConnectionRequest();
                    Results.Clear();                    
                    RequestParams.fU("ExtraUrlParameters"); 
                    SendRequest(CurrentRequest, RequestParams,pager);

                    //reset the current request.
                    CurrentRequest = previousRequest;

                    RequestParams.Vf("ID","");
                    RequestParams.Vf("method", "GET");
                    RequestParams.Vf("Target", previousTarget);
                    RequestParams.Vf("Fields",field);
                    RequestParams.Vf("Fromdatetime",fromdate);
                    RequestParams.Vf("ToDateTime",todate);
                    RequestParams.Vf("ExtraUrlParameters",extra);
                }
            }
        }

        protected internal void ApplyThrottleHeaders(IResultPager pager)
        {
            // Ad Account : Make the BUC call so the throttle %% stays as close as possible to whats required.
            if (this.Query.GetStatement().GetTableName().ToLower().StartsWith("adinsights"))
            {                   
                this.ExecuteWithThrottle(CurrentRequest, RequestParams, pager, "x-fb-ads-insights-throttle");
            }
            else if ((this.Query.GetStatement().GetTableName().ToLower().StartsWith("ad")
                && !this.Query.GetStatement().GetTableName().ToLower().StartsWith("adscheduled"))
                || this.Query.GetStatement().GetTableName().ToLower().Equals("campaigns"))
            {
                this.ExecuteWithThrottle(CurrentRequest, RequestParams, pager, "x-ad-account-usage");
            }
            else
            {
                SendRequest(CurrentRequest, RequestParams, pager);
            }
        }
        /// <summary>
        /// Convert a camel case name to lower case words separated by underscores.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static String ToSnakeCase(String name)
        {
            if (StringHelper.qP(name))
                return "";

            string lower = name.ToLower();
            StringJoiner builder = new StringJoiner(name.Length);
            int lastUnderscore = -1;
            bool digitSeen = false;
            for (int index = 0; index < name.Length; index++)
            {
                char ch = name[index];
                if (index > 0 && (ch >= 'A' && ch <= 'Z' || (!digitSeen && (digitSeen = ch >= '0' && ch <= '9')) && lastUnderscore < index - 1))
                {
                    builder.RO("_");
                    lastUnderscore = index;
                }
                builder.RO(lower[index]);
            }

            return builder.ToString();
        }
        /// <summary>
        /// Get the value of the parameter from the criteria, else its default.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="criteria"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static String ResolveParameter(string name, ParameterMap<string,string> criteria, DataRow parameters)
        {            
            string value = "";

            if (criteria.ContainsKey(name.ToLower() + "[=]"))
            {
                value = criteria.i(name.ToLower() +"[=]");
            }
            else 
            {
                value = parameters.fg(name + "default");
            }
            
            return value;
        }



        /// <summary>
        /// Throttle usage recorded for an access token and a usage header.
        /// </summary>
        internal sealed class ThrottleState
        {
            public DateRangeParser LastChecked = null;
            public double UsagePercent = 0;
        }
	}
}
