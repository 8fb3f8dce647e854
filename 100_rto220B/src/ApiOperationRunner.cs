using System;
using System.Collections.Generic;
using System.Text;

using EvdeFen.Sql;

namespace rto220B {
  /// <summary>
  /// Maps a SQL query or stored procedure call onto a Twitter API operation, or reads a live stream
  /// page by page, keeping the open stream in the state store between calls.
  /// </summary>
  internal class ApiOperationRunner : OperationDispatcherBase, ITwitterOperation, IOperationRowHandler {
    #region Functionality

    //Entry method that handles the api call.
    public void tD(OperationContext sST) {
      // Must run before any b(...) or cpb lookup below, since those read the inputs this call sets
      // up.
      f(sST, true);

      //Get a parsed representation of the query.
      B = (SqlParser)sST.WJ("query");

      string strUserId = ConnectionProperties.e(cpb);
      string strScreenName = ConnectionProperties.n(cpb);
      bool bUseAppOnlyAuthentication = false;

      // An unset property leaves app-only authentication off. Otherwise an unparsable value also
      // falls back to false.
      if (!TextHelpers.lk(cpb.GetConnectionProperty("useapponlyauthentication")))
        bUseAppOnlyAuthentication = TextHelpers.vx(cpb.GetConnectionProperty("useapponlyauthentication"), false);

      string operation = b("operationname");
      // Registers the constraint type against the raw operation name, before ResolveOperation may
      // change it.
      cpb.g(b("constraintType"), operation);

      //Most operations require some form of authentication, though if no connection properties to do so are set, return an error.
      if (!operation.Equals("twitterAuth") && !operation.Equals("twitterGetUserAuthorizationURL") && ((TextHelpers.lk(strUserId) || TextHelpers.lk(strScreenName)) && !bUseAppOnlyAuthentication || (!TextHelpers.lk(strUserId) && bUseAppOnlyAuthentication)))
        throw ErrorMessages.b("Operation", "Authentication is required in all requests to Twitter. Please set the OAuth connection properties.");

      // A DevEnvironment value means the Premium Search API. That path needs both SearchTerms and
      // IsPremiumTwitter, so the query fails early instead of at the API.
      if (!TextHelpers.lk(b("DevEnvironment"))) {
        if (TextHelpers.lk(b("SearchTerms")))
          throw ErrorMessages.b("500", "SearchTerms must be specified.");

        if (!TextHelpers.vx(cpb.GetConnectionProperty("IsPremiumTwitter"), false))
          throw ErrorMessages.b("500", "IsPremiumTwitter property should be set to True in order to query Premium Search API.");
      }

      u = t.Wc();

      // A '*' anywhere in the pseudocolumns input asks for every pseudocolumn to be copied into
      // the output row template.
      if (!TextHelpers.lk(t.WD("pseudocolumns")) && t.WD("pseudocolumns").IndexOf('*') != -1)
        ConnectionProperties.b(u, t);

      if (B.IsStoredProcedure()) {
        f(operation);
      }
      else {
        SqlStatement statement = B.GetStatement();
        SqlTable table = statement.GetTable();
        // Column metadata is loaded before operation resolution, because streaming and the filter
        // code both build on this.columns.
        this.columns = StatementHelpers.a(cpb, table.GetCatalog(), table.GetSchema(), table.GetName());

        //Correct the operation name if necessary.
        operation = ResolveOperation(sST, strUserId, strScreenName, operation);

        // Streaming skips filters and the normal execute path. Each call returns one page from the
        // stream held in the state store.
        if (isStreaming) {
          ReadStream();
          return;
        }

        statementType = B.GetStatementType();

        //Append filter so that the query can use API parameters to filter results.
        AddFilters(operation);

        //Execute query
        ExecuteQuery();
      }
    }

    private ColumnInfo[] columns;

    protected internal StreamRowReader c;

    protected internal SqlParser B;

    private StatementType statementType = StatementType.UNKNOWN;

    private bool isStreaming = false;

    private bool expandRetweetText = false;

    int streamTimeout = 0;
    int streamReadDuration = 0;
    int streamPageSize;

    string follow;
    string track;
    string language;
    string locations;

    private void ReadStream() {
      // Missing or unparsable settings fall back to 0, 0 and 50. A zero timeout means the read is
      // bounded by streamreadduration.
      streamTimeout = TextHelpers.vY(base.S.WA("streamtimeout"), 0);
      streamReadDuration = TextHelpers.vY(base.S.WA("streamreadduration"), 0);
      streamPageSize = TextHelpers.vY(base.S.WA("streampagesize"), 50);

      follow = TextHelpers.vD(b("Follow"), null);
      track = TextHelpers.vD(b("Track"), null);
      language = TextHelpers.vD(b("Language"), null);
      locations = TextHelpers.vD(b("Locations"), null);

      BuildColumnMappings(new dcU<string>(), new OrderedNameMap());

      base.S.Jo("timeout", "0");
      base.S.Jo("streamtype", "public");

      // A negative timeout is treated as 0. A positive timeout forces one object per page so each
      // row comes back before the timeout ends.
      if (streamTimeout <= 0)
        streamTimeout = 0;
      else {
        //Request one JSON object at a time.
        base.S.Jo("streampagesize", "1");
        streamPageSize = 1;
      }

      try {
        PageState statestore = (PageState)t.WJ("statestore");
        StreamPageState iterator = (StreamPageState)(object)statestore.qv("iterator");

        // A stored iterator with no rows@next means the caller is not asking for the next page, so
        // nothing is read.
        if (iterator != null && TextHelpers.lk(base.S.WA("rows@next")))
          return;

        // Later calls reuse the stored connection and read the next page only while it still has
        // data.
        if (iterator != null) {
          if (iterator.y.WZ()) {
            this.c = iterator.y;
            R();
          }
        }
        else {
          w.f(true);
          OrderedNameMap parameters = w.u(B.GetStatement(), new TableColumns(columns));
          dce keys = parameters.n();
          // Each parameter is pushed as a paired name#/value# entry, so the two appends must stay
          // together and in this order.
          while (keys.IF()) {
            string key = (string)keys.Iv();
            string value = (string)parameters.j(key);
            base.S.Jo("parameter:name#", key);
            base.S.Jo("parameter:value#", value);
          }

          int limit = B.GetSelect().GetLimit();

          if (limit > 0) {
            base.S.Jo("limit", limit.ToString());
          }

          // This is written after the forced page size above, so the reduced timeout value is the
          // one sent.
          base.S.Jo("streamtimeout", streamTimeout.ToString());

          base.S.Jo("usehttpkeepalive", "false");

          //Open the connection (first call)
          this.c = t.lG(new StatusStreamingOperation(), base.S);

          // The connection read limit is streamreadduration when there is no timeout, and
          // streamtimeout otherwise.
          if (streamTimeout == 0) {
            this.c.Ih(streamReadDuration);
          }
          else {
            this.c.Ih(streamTimeout);
          }

          this.c.ID(1);

          iterator = new StreamPageState();
          iterator.y = c;
          // The open connection is kept in the state store so later calls can continue from it
          // through the branch above.
          statestore.NF("iterator", iterator);

          R();
        }
      }
      catch (ProviderException ex) {
        PageState statestore = (PageState)t.WJ("statestore");
        statestore.qF("iterator");
        if (TextHelpers.JA(ex).ToLower().Contains("timeout")) {
          if (this.c != null)
            this.c.Ih();
          this.c = null;
        }
        else {
          throw ex;
        }
      }
    }

    /// <summary>
    /// Returns the operation name the filters are keyed on. It may also retarget the call through
    /// cpc or seed API parameters. Streaming returns an empty name and sets isStreaming.
    /// </summary>
    private String ResolveOperation(OperationContext sST, string strUserId, string strScreenName, string strOperationName) {

      if (strOperationName.Equals("twitterStatusStreaming")) {
        isStreaming = true;
        return "";
      }

      // Operation Requirements Tree.
      if (strOperationName.Equals("twitterStatusHomeTimeline")) {
        expandRetweetText = true;
        if (!TextHelpers.lk(b("id")))
          cpc = "twitterStatusShow";
        else if (!TextHelpers.lk(b("user_id")) || !TextHelpers.lk(b("screen_name")))
          cpc = "twitterStatusUserTimeline";
        else if (!TextHelpers.lk(b("from_user_screen_name"))) {
          base.S.Jo("screen_name", b("from_user_screen_name"));
          cpc = "twitterStatusUserTimeline";
        }
        else if (!TextHelpers.lk(b("from_user_id"))) {
          base.S.Jo("user_id", b("from_user_id"));
          cpc = "twitterStatusUserTimeline";
        }
        else if (!TextHelpers.lk(b("list_id")) || (!TextHelpers.lk(b("slug")) && (!TextHelpers.lk(b("owner_user_id")) || !TextHelpers.lk(b("owner_screen_name")))))
          cpc = "twitterListStatuses";
        else if (!TextHelpers.lk(b("searchterms")))
          cpc = "twitterSearch";
        else if (!TextHelpers.lk(ConnectionProperties.y(cpb))) {
          base.S.Jo("searchterms", ConnectionProperties.y(cpb));
          cpc = "twitterSearch";
        }
        else if (TextHelpers.lk(strUserId) || TextHelpers.lk(strScreenName))
          throw ErrorMessages.b("Operation", "You must specify the SearchTerms, User, or List fields to retrieve Tweets with application-only authentication.");
      }
      else if (strOperationName.Equals("twitterStatusUpdate")) {
        if (!TextHelpers.lk(b("id")))
          cpc = "twitterStatusRetweet";
        else if (!TextHelpers.lk(b("retweetid"))) {
          base.S.Jo("id", b("retweetid"));
          cpc = "twitterStatusRetweet";
        }
      }
      else if (strOperationName.Equals("twitterDirectMessageSent") || strOperationName.Equals("twitterDirectMessageList")) {
        if (!TextHelpers.lk(b("id")))
          cpc = "twitterDirectMessageGet";
      }
      else if (strOperationName.Equals("twitterStatusRetweetsOfMe")) {
        if (!TextHelpers.lk(b("id")))
          cpc = "twitterStatusRetweetsId";
      }
      else if (strOperationName.Equals("twitterUserLookup")) {
        // With no lookup field set, the call defaults to one fixed screen name so the API still
        // gets a valid target.
        if (TextHelpers.lk(b("user_id")) && TextHelpers.lk(b("screen_name")) && TextHelpers.lk(b("id")) && TextHelpers.lk(b("searchterms")))
          base.S.Jo("screen_name", "twitter");
        else if (!TextHelpers.lk(b("id")))
          base.S.Jo("user_id", b("id"));
        else if (!TextHelpers.lk(b("searchterms")))
          cpc = "twitterUserSearch";
        else if (!TextHelpers.lk(ConnectionProperties.y(cpb))) {
          base.S.Jo("searchterms", ConnectionProperties.y(cpb));
          cpc = "twitterUserSearch";
        }
      }
      else if (strOperationName.Equals("twitterListAll")) {
        if (!TextHelpers.lk(b("id")) || (!TextHelpers.lk(b("slug")) && (!TextHelpers.lk(b("owner_user_id")) || !TextHelpers.lk(b("owner_screen_name")))))
          cpc = "twitterListShow";
        else if (!TextHelpers.lk(b("member_id")) || !TextHelpers.lk(b("member_screen_name")))
          cpc = "twitterListMemberships";
        else if ((TextHelpers.lk(b("subscriber_id")) || TextHelpers.lk(b("subscriber_screen_name"))) && (TextHelpers.lk(strUserId) || TextHelpers.lk(strScreenName)))
          throw ErrorMessages.b("Operation", "You must specify the Subscriber, Member, Owner, or ListId fields to retrieve Lists with application-only authentication.");
      }
      else if (strOperationName.Equals("twitterUserFollowers") || strOperationName.Equals("twitterUserFollowing") || strOperationName.Equals("twitterUserFollow")) {
        if (!TextHelpers.lk(b("Following_User_Id")))
          base.S.Jo("user_id", b("Following_User_Id"));
        else if (!TextHelpers.lk(b("Followers_Of_User_Id")))
          base.S.Jo("user_id", b("Followers_Of_User_Id"));
        else if (!TextHelpers.lk(b("Following_Screen_Name")))
          base.S.Jo("screen_name", b("Following_Screen_Name"));
        else if (!TextHelpers.lk(b("Followers_Of_Screen_Name")))
          base.S.Jo("screen_name", b("Followers_Of_Screen_Name"));
        else if (TextHelpers.lk(strUserId) || TextHelpers.lk(strScreenName))
          throw ErrorMessages.b("Operation", "Either a screen name or user Id must be specified to call this operation with app-only authentication.");
      }
      else if (strOperationName.Equals("twitterUserUnfollow")) {
        if (!TextHelpers.lk(b("id")))
          base.S.Jo("user_id", b("id"));
      }

      // These tables read the signed-in user's own data, so user credentials are required even
      // when app-only authentication is on.
      if (strOperationName.Equals("twitterStatusMentions") || strOperationName.Equals("twitterFavoritesGet") || strOperationName.Equals("twitterDirectMessageSent") || strOperationName.Equals("twitterDirectMessageList") || strOperationName.Equals("twitterStatusRetweetsOfMe"))
        if (TextHelpers.lk(strUserId) || TextHelpers.lk(strScreenName))
          throw ErrorMessages.b("Operation", "You must use user authentication to interact with this table.");

      // Only the returned name changes here, not cpc, so filters are keyed as a single-status
      // lookup while the call target stays the same.
      if (strOperationName.Equals("twitterFavoritesGet"))
        if (!TextHelpers.lk(b("id")))
          strOperationName = "twitterStatusShow";

      if ((strOperationName.Equals("twitterListMembers") || strOperationName.Equals("twitterListSubscribers")) && TextHelpers.lk(b("list_id")))
        base.S.Jo("list_id", "2031945");

      return strOperationName;
    }

    protected virtual internal void f(string strOperationName) {
      if (strOperationName.Equals("UploadMedia"))
        t.lx(new UploadMediaOperation(), base.S);
      else {
        // Results and credentials are cleared before dispatch so rows and user or password values
        // from a previous call don't carry over.
        base.V.Clear();
        base.S.Jo("user", "");
        base.S.Jo("password", "");
        ((IOperationRunner)(object)t).Dp(((OperationDispatcherBase)this).f(cpc), base.S, this, t.Wc());
        L();
      }
    }

    private void ExecuteQuery() {
      dcU<string> primaryKeys = new dcU<string>();

      OrderedNameMap columnTypes = new OrderedNameMap();

      NamedValueItem sysResults = t.Wc();
      sysResults.Jo("query:table", B.GetStatement().GetTableName());
      sysResults.Jo("sysresults", "TRUE");
      sysResults.Jo("connectionobject", cpb.GetConnectionProperty("connectionobject"));

      BuildColumnMappings(primaryKeys, columnTypes);

      // Aggregate columns come back as XML fragments, which the aggregatexpaths entries rely on.
      base.S.Jo("aggregateformat", "XML");

      base.V.Clear();

      base.S.Jo("user", "");
      base.S.Jo("password", "");

      base.S.Jo("ispremiumtwitter", cpb.GetConnectionProperty("ispremiumtwitter"));

      ((IOperationRunner)(object)t).Dp(((OperationDispatcherBase)this).f(cpc), base.S, this, t.Wc());

      b(columnTypes, primaryKeys);
    }

    private void BuildColumnMappings(dcU<string> primaryKeys, OrderedNameMap columnTypes) {
      TextBuilder metrics = new TextBuilder();

      for (int i = 0; i < this.columns.Length; i++) {
        string xpath = this.columns[i].GetExtraInfo("other:relativexpath");

        if (!TextHelpers.lk(xpath)) {
          if (TextHelpers.vx(this.columns[i].GetExtraInfo("other:isaggregate"), false)) {
            base.S.Jo("aggregatexpaths#", xpath);
            base.S.Jo("aggregatenames#", this.columns[i].GetColumnName());
          }
          else {
            base.S.Jo("elementmapxpaths#", xpath);
            base.S.Jo("elementmapnames#", this.columns[i].GetColumnName());
          }
        }

        string colName = this.columns[i].GetColumnName();

        if (!TextHelpers.lk(this.columns[i].GetExtraInfo("other:outputname"))) {
          colName = this.columns[i].GetExtraInfo("other:outputname");
        }

        bool IsPseudoColumn = TextHelpers.vx(this.columns[i].GetExtraInfo("IsPseudoColumn"), false);

        // Outside DevEnvironment no column types are registered, so result typing is left to the
        // default handling.
        if (!IsPseudoColumn)
          if (TextHelpers.lk(b("DevEnvironment")))
            columnTypes.P(colName.ToLower(), this.columns[i]);

        if (!TextHelpers.lk(this.columns[i].GetExtraInfo("other:reflectvalue")) && TextHelpers.vx(this.columns[i].GetExtraInfo("other:reflectvalue"), false)) {
          primaryKeys.Add(this.columns[i].GetColumnName());
        }

        if (TextHelpers.vx(this.columns[i].GetExtraInfo("other:metric"), false)) {
          // Builds a comma-separated list, for example "a" and then "a,b", with no leading comma.
          metrics.Il((metrics.V() == 0 ? colName : ("," + colName)));
        }

        //Set the column's default value when no value was given.
        if (!TextHelpers.lk(this.columns[i].GetExtraInfo("other:default")) && TextHelpers.lk(base.S.WA(colName)))
          base.S.Jo(colName, this.columns[i].GetExtraInfo("other:default"));
      }

      base.S.Jo("metrics", metrics.ToString());
    }

    //Process and add any filters to the operation parameters.
    private void AddFilters(string strOperationName) {
      OrderedNameMap parameters = w.u(B.GetStatement(), new TableColumns(columns));
      dce keys = parameters.n();
      while (keys.IF()) {
        string parameter = (string)keys.Iv();
        String strValue = (string)parameters.j(parameter);
        // Keys have the form column[op]. For example, "id[>=]" gives the column "id" and the
        // operator ">=".
        String strColumn = dqa.y(parameter, 0, parameter.IndexOf('['));
        String strBinaryOp = dqa.y(parameter, parameter.IndexOf('[') + 1, parameter.IndexOf(']'));

        if (strColumn.Equals("entity_ids")) {
          base.S.Jo("entityId", strValue);
        }

        if (strColumn.Equals("id")) {
          // A lower bound on id maps to min_id (only ">": since_id leaves its id out) and an upper bound
          // to max_id. Equality sets neither; every id filter is also stored under the operation name.
          if (strBinaryOp.Equals(">"))
            base.S.Jo("min_id", strValue);
          else if (strBinaryOp.Equals("<") || strBinaryOp.Equals("<="))
            base.S.Jo("max_id", strValue);

          base.S.Jo(strOperationName, strValue);
        }
        else if (parameter.Contains("[")) {
          base.S.Jo(strColumn, strValue);
        }
      }
      // An explicit accountId input takes precedence over any value already present.
      base.S.Jo("accountId", TextHelpers.vD(b("accountId"), base.S.WA("accountId")));
    }
    #endregion
    #region Callbacks

    //Transforms a row of data after it is received incrementally from the stream.
    public void tc(NamedValueItem o) {

      // Rebuilds the text as the retweet prefix up to and including the first ':', then a space,
      // then the full original text. If there is no ':', the prefix is empty.
      if (expandRetweetText) {
        //Append the full text of the retweeted status.
        if (!TextHelpers.lk(o.WA("retweeted_status_full_text"))) {
          string full_text = o.WA("full_text");
          full_text = dqa.y(full_text, 0, full_text.IndexOf(":") + 1) + " " + o.WA("retweeted_status_full_text");
          o.Jo("full_text", full_text);
        }
      }

      //On manipulation statements, return the affected row to the result set.
      if (statementType == StatementType.INSERT || statementType == StatementType.UPDATE || statementType == StatementType.DELETE) {
        t.lA("@affectedrows", "1");
        t.Wx();
      }

      base.V.Add(o);
    }

    /// <summary>
    /// Emits at most streamPageSize rows per call. Each row carries a rows@next token and the
    /// stream filters so the caller can ask for the next page.
    /// </summary>
    public void R() {
      int count = 0;
      while (this.c.WZ() && count < streamPageSize) {
        count++;
        NamedValueItem output = (NamedValueItem)this.c.ID();
        output.Jo("rows@next", (TextHelpers.S() + "|" + TextHelpers.S()));
        output.Jo("track", track);
        output.Jo("follow", follow);
        output.Jo("language", language);
        output.Jo("locations", locations);
        this.c.Ws(t);
      }
    }

    public String tp() {
      StringBuilder xmlSchema = new StringBuilder();

      string description = "Executes a call against the Twitter API.";
      string entity_ids = "JSON serialized object containing IDs of entities to fetch. The entire SELECT statement will be ignored. This can be specified as part of ExtraParameters.";

      xmlSchema.Append("<mirorel:info" +
                      "       desc='" + description + "'>");
      xmlSchema.Append("<input name='EntityIds'              desc='" + entity_ids + "' />");
      xmlSchema.Append("<input name='SearchTerms'            desc='Keywords to search for. Case-insensitive keyword-based search of the Tweet text.' />");
      xmlSchema.Append("<input name='*'                      desc='(Up to 443) Specify a parameter with the same case-sensitive name as the parameters listed here.' />");
      xmlSchema.Append("<input name='Id'                     desc='Explicit filter that identifies the resource associated with an entity.' />");
      xmlSchema.Append("<input name='SinceId'                desc='Implicit filter that specifies a user, status, or object after which a resource should be returned. The resource associated with the passed ID (SinceId) will not be returned, but the resource one action beyond it will (e.g. the next status from a list of statuses).' />");
      xmlSchema.Append("<input name='MaxId'                  desc='Implicit filter that specifies the upper bound of a range. If a SinceId is passed, returned resources ascend in order. Otherwise resources will descend in order from MaxId to the most recently returned resource.' />");

      xmlSchema.Append("<output name='EntityIds'             desc='JSON serialized object containing IDs of entities that were fetched.' />");
      xmlSchema.Append("<output name='datetime_epoch'        desc='The unix epoch at which the API call terminated.' />");
      xmlSchema.Append("<output name='limit'                 desc='The number of results that are allowed per API call.' />");
      xmlSchema.Append("<output name='usageRemaining'        desc='The number of remaining API calls that are allowed within the current 15 minute (window) cycle.' />");
      xmlSchema.Append("<output name='windowResetTimeUnix'   desc='The unix timestamp at which the current window resets.' />");
      xmlSchema.Append("<output name='windowWaitSeconds'     desc='The current number of seconds to wait before continuing calls to a limited API call. This construct is discussed further in REST API Limits.' />");
      xmlSchema.Append("<output name='wait'                  desc='This column, if set, is the number of milliseconds the driver waited in order when an API call is limited. The driver will do this for a maximum of 15 minutes at a time (enough time for a window to pass) to allow queries to be run unattended.' />");
      xmlSchema.Append("<output name='downloadPercent'       desc='When downloading media, this is the percentage of media that has been downloaded thus far.' />");
      xmlSchema.Append("<output name='uploadPercent'         desc='When uploading media, this is the percentage of media that has been uploaded thus far.' />");
      xmlSchema.Append("<output name='downloadTimeRemaining' desc='The approximate amount of time remaining (in seconds) until a media file is finished downloading.' />");
      xmlSchema.Append("<output name='uploadTimeRemaining'   desc='The approximate amount of time remaining (in seconds) until a media file is finished uploading.' />");
      xmlSchema.Append("<output name='downloadPath'          desc='The temporary file that a call to GetMedia stored media at before completion.' />");
      xmlSchema.Append("<output name='uploadPath'            desc='The file being read before media was uploaded via Twitter.UploadMedia().' />");
      xmlSchema.Append("<output name='downloadedBytes'       desc='The number of bytes that have been downloaded thus far.' />");
      xmlSchema.Append("<output name='approximateFileSize'   desc='The approximate size of the media in bytes.' />");
      xmlSchema.Append("<output name='uploadedBytes'         desc='The number of bytes that have been uploaded thus far.' />");
      xmlSchema.Append("<output name='totalFileSize'         desc='The size of the file to be uploaded in bytes.' />");
      xmlSchema.Append("<output name='*'                     desc='Every column from the standard Twitter schema is potentialy available as output if it is included in the ResultColumns connection property.' />");

      xmlSchema.Append("</mirorel:info>");

      return xmlSchema.ToString();
    }

    #endregion
  }
}
