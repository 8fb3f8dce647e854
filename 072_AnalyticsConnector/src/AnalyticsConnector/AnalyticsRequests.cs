/*
 * Builds and sends Google Analytics API requests for the connector's tables. Each request class
 * implements IAnalyticsCommand: its Execute reads inputs from the IExecutionContext, builds a URL
 * (and, for reports, a JSON body) and passes them to the inherited Run or ExecuteRequest. Goals
 * and profiles either send the context's nextlink as the URL or build a Management API path with
 * ~all wildcards. Property lists and web properties use the Admin API URL, with filters taken from
 * the GaQueryBuilder stored in the context's state store; metadata and reports use the Data API.
 * ReportRequestBase writes separator-split values into indexed JSON paths, and LocalizedMessages
 * maps English message keys to Japanese text through one shared Instance.
 */
using System;

using System.Data.Common;
using System.Data.SqlTypes;


namespace AnalyticsConnector {
    /// <summary>
    /// Lists goals. It follows a paging link when there is one; otherwise it builds a path from the
    /// account, web property and profile ids.
    /// </summary>
    internal class GoalsRequest : AnalyticsBase, IAnalyticsCommand {
        public string GetRequestBody() {
            String body = "";
            return body;
        }
    public void Execute(IExecutionContext context) {
        // A nextlink that fails the fS check is sent unchanged as the whole URL, and the id inputs
        // are then ignored.
        String nextLink = context.mI("nextlink");
        bool noNextLink = ConnectionStringParser2.fS(nextLink);
        if (!noNextLink) {
            Run(context, nextLink, "");
        } else {
        String accountId = context.mI("accountid");
        String webPropertyId = context.mI("webpropertyid");
        String profileId = context.mI("profileid");
        // Each id that passes the fS check becomes ~all. For example, accountId 123, a web
        // property id that passes fS and profileId 456 give a URL ending in
        // accounts/123/webproperties/~all/profiles/456/goals/.
        String url = AnalyticsBase.ManagementApiUrl + "accounts/" + (ConnectionStringParser2.fS(accountId) ? "~all" : accountId) + "/webproperties/" + (ConnectionStringParser2.fS(webPropertyId) ? "~all" : webPropertyId) + "/profiles/" + (ConnectionStringParser2.fS(profileId) ? "~all" : profileId) + "/goals/";
        Run(context, url, "");
        }
    }
    }
///<summary>
///Holds the Japanese translations of the provider's messages.
///</summary>
    internal class LocalizedMessages : ConnectorBase {
  /// <summary>
  /// Keyed by the English message text, so callers look messages up by the same string they would
  /// show untranslated.
  /// </summary>
  private KeyValueMap < String, String > messages= null;
  ///<summary>
  ///Fills the table of translated messages.
  ///</summary>
  protected internal LocalizedMessages() : base() {
    messages = new KeyValueMap < String, String > ();
    messages.t("You must provide the OAuth access token. Refer to the help documentation to obtain the access token.", "OAuthアクセストークンを提供する必要があります。アクセストークンの取得方法については、ヘルプドキュメントを参照してください。");
    messages.t("The response from Google Analytics was null or empty.", "Google Analyticsからの応答はnullまたはemptyです。");
    messages.t("Service is null. Ensure the Service input is set in the schema file.", "サービスはnullです。Service入力がスキーマファイルに設定されていることを確認してください。");
    messages.t("The date value [{0}] could not be parsed.", "日付値[{0}]の解析でエラーがありました。");
    messages.t("You must specify a profile Id to retrieve data from a Google Analytics profile.", "Google Analyticsプロファイルからデータを取得するには、プロファイルIDを指定する必要があります。");
    messages.t("No start date specified.", "開始日は指定されていません。");
    messages.t("No end date specified.", "終了日は指定されていません。");
    messages.t("No metrics specified.", "メトリックは指定されていません。");
    messages.t("An output folder was not specified. If the OutputFolder input is not set, the Location connection property will be used.", "出力フォルダを指定する必要があります。OutputFolder入力が設定されていない場合、Location接続プロパティが使用されます。");
    messages.t("The table name is null or empty.", "テーブル名はnullまたはemptyです。");
    messages.t("An error occurred when writing to the file: {0}", "このファイルの書き込み中にエラーが発生しました：{0}");
    messages.t("No profiles found for specified profile '{0}'", "指定したプロファイル'{0}'に一致するプロファイルが見つかりませんでした。");
    messages.t("No operation specified", "操作は指定されていません。");
    messages.t("The PageSize specified in the connection is not set to a valid integer.", "接続に指定されたPageSizeは有効な値ではありません。");
    messages.t("Only one value can be set for StartDate.", "StartDateに1つの値のみが設定できます。");
    messages.t("Only one value can be set for EndDate.", "EndDateに1つの値のみが設定できます。");
    messages.t("At least one metric must be specified in the query.", "クエリに少なくとも1つのメトリックを指定する必要があります。");
    messages.t("At most ten metrics can be specified in the query.", "クエリに指定できるメトリックの最大数は10つです。");
    messages.t("At most {0} dimensions can be specified in the query.", "クエリに指定できるディメンションの最大数は{0}つです。");
    messages.t("Unrecognized column {0}.", "認識されていない{0}列です。");
    messages.t("Value for UseDefaultMetrics connection property is not set to a valid boolean.", "UseDefaultMetrics接続プロパティに設定されている値は有効なブール値ではありません。");
    messages.t("Value for UseDefaultDimensions connection property is not set to a valid boolean.", "UseDefaultDimensions接続プロパティに設定されている値は有効なブール値ではありません。");
    messages.t("Unknown operation: {0}", "不明な操作：{0}");
    messages.t("The operator '{0}' is not supported for Dimensions.", "ディメンションは演算子'{0}'をサポートしません。");
    messages.t("The operator '{0}' is not supported for Metrics.", "メトリックは演算子'{0}'をサポートしません。");
    messages.t("Unrecognized operator in WHERE clause: '{0}'.", "WHERE句に認識されていない演算子'{0}'があります。");
    messages.t("Only 'equals' is supported for [{0}] in the WHERE clause.", "WHERE句に、[{0}]に対して'equals'のみがサポートされています。");
    messages.t("The SQL could not be parsed: {0}", "SQLの解析で内部エラーがありました：{0}");
    messages.t("Connection failed: {0}", "接続に失敗しました：{0}");
    messages.t("(TBD)The validity time must small than 3600 in second.", "(TBD)The validity time must small than 3600 in second.");
    messages.t("The column [{0}] is not supported for filtering in the Management API.", "The column [{0}] is not supported for filtering in the Management API.");
    messages.t("ORDER BY is not supported by the Management API.", "ORDER BY is not supported by the Management API.");
    messages.t("Invalid filter operator [{0}] for internal column [{1}].  Only '=' is supported for this field.", "Invalid filter operator [{0}] for internal column [{1}].  Only '=' is supported for this field.");
    messages.t("Invalid filter operator for dimension column [{0}].", "Invalid filter operator for dimension column [{0}].");
    messages.t("Invalid filter operator for metric column [{0}].", "Invalid filter operator for metric column [{0}].");
  }
  ///<summary>
  ///Returns the resource string for the specified resource key.
  ///</summary>
  public String Localize(String locale, String key) {
    String result = key;
    // A translation is used only when the locale equals MessageCatalog.V and the looked-up text
    // fails the fS check; in every other case the key itself is returned.
    if (locale.Equals(MessageCatalog.V)) {
      String translated = messages.n(key);
      if (!ConnectionStringParser2.fS(translated)) {
        result = translated;
      }
    }
    return result;
  }
  ///<summary>
  ///Returns an exception for the specified resource key.
  ///</summary>
  public static ApiException CreateException(String locale, String key, params Object[] args) {
    // Passes the shared Instance to MessageCatalog.J so the exception text can be taken from this
    // table.
    return MessageCatalog.J(Instance, locale, key, args);
  }
  ///<summary>
  ///The shared instance holding the translated messages.
  ///</summary>
  public static LocalizedMessages Instance = new LocalizedMessages();
  }
///<summary>
///This selector handles the property link tables.
///</summary>
    internal class PropertyListRequest : AnalyticsBase, IAnalyticsCommand {
        public string GetRequestBody() {
            string body = null;
            return body;
        }
    /// <summary>
    /// Builds either a single-item path from the name filter or a child-collection path under a
    /// parent property, then adds paging values for lists.
    /// </summary>
    public void Execute(IExecutionContext context) {
     string url = AnalyticsBase.AdminApiUrl;
     CriteriaTrace query = new CriteriaTrace();
     bool isSingleItem = false;
     String operation = context.mI("operation");
    
      // The operation is passed to StringSlicer.a with 15, the length of "googleanalytics"; the
      // result becomes the collection segment of the path.
      operation = StringSlicer.a(operation, "googleanalytics".Length);
     
      this.stateStore = (StateStore)context.mJ("statestore");
      GaQueryBuilder attrBuilder = (GaQueryBuilder)stateStore.Is("attrBuilder");
      KeyValueMap < String, ColumnFilter > filters= attrBuilder.GetFilterMap();
      // With no filters at all, the request fails before any URL is built. The message depends on
      // whether the operation accepts only a parent.
      if (filters.t() == 0) {
        if (ConnectionStringParser2.yi(operation, "GoogleAdsLinks") || ConnectionStringParser2.yi(operation, "FirebaseLinks"))
        {
             throw new ApiException("", "Attribute 'Parent' is required to query the table.");
        } else {
			 throw new ApiException("", "Attribute 'Parent' or 'Name' are required to query the table.");
        }
      }
      // Because this is an else-if chain, a name filter wins over a parent filter when both are
      // present.
      if(filters.ContainsKey("name"))
      {
            url = url + filters.n("name").GetComparisonValue();
            isSingleItem = true;
            allowNotFound = true;
      }
      else if(filters.ContainsKey("parent"))
      {
           String parent = filters.n("parent").GetComparisonValue();
           if(parent.Contains("properties/") == false)
           {
               // A bare id is given the prefix. For example, parent 123 with operation
               // FirebaseLinks puts properties/123/FirebaseLinks into the query builder.
               parent = "properties/" + parent;
           }

           query.sY(parent + "/" + operation);
          allowNotFound = true;
      }

      
      if(isSingleItem == false)
      {      
          if(!ConnectionStringParser2.fS(context.mI("maxresults")))
          {
            // The "?" is added only when a parent path is already in the builder, so the paging
            // values follow the path as a query string.
            if (!(query.B() <= 0)) query.sY("?");
            query.sY("pageSize=" + ConnectionStringParser2.fQ(context.mI("maxresults")));
          }

          if(!ConnectionStringParser2.fS(context.mI("nextPageToken")))
          {
            // The token is joined with "&" after a page size, or introduced with "?" when it
            // follows the path directly.
            if (!(query.B() <= 0)) query.sY(ConnectionStringParser2.fS(context.mI("maxresults")) ? "?" : "&");
            query.sY("pageToken=" + ConnectionStringParser2.fQ(context.mI("nextPageToken")));
          }
      }
      
      // No "?" is added here, because the builder already holds the path and its own separators.
      if(query.B() > 0)
        url = url + query.ToString();
      
      // The operation is passed as the last argument only for list requests; single items pass an
      // empty string.
      Run(context, url, isSingleItem ? "" : operation);
     }
  ///<summary>
  ///The statestore containing attribute and filter builders.
  ///</summary>
  private StateStore stateStore = null;
    public PropertyListRequest() : base() {
    }
  }
///<summary>
///This selector handles the metadata of a property.
///</summary>
    internal class MetadataRequest : AnalyticsBase, IAnalyticsCommand {
        public string GetRequestBody() {
            String body = null;
            return body;
        }
    public void Execute(IExecutionContext context) {
     String url = AnalyticsBase.DataApiUrl;
     // "0" is used when propertyId passes the fS check.
     String propertyId = "0";
     if (!ConnectionStringParser2.fS(context.mI("propertyid"))) {
        propertyId = context.mI("propertyid");
     }
     if (!propertyId.Contains("properties")) {
        // For example, 1234 becomes properties/1234, so the URL is DataApiUrl followed by
        // properties/1234/metadata.
        propertyId = "properties/"+propertyId;
     }
     url = url + propertyId + "/metadata";
     Run(context, url, "");
    }
    }
///<summary>
///This selector handles the profiles of the Management API.
///</summary>
    internal class ProfilesRequest : AnalyticsBase, IAnalyticsCommand {
        public string GetRequestBody() {
            String body = "";
            return body;
        }
    public void Execute(IExecutionContext context) {
        String nextLink = context.mI("nextlink");
        bool noNextLink = ConnectionStringParser2.fS(nextLink);
        if (!noNextLink) {
            Run(context, nextLink, "");
        } else {
        String accountId = context.mI("accountid");
        String webPropertyId = context.mI("webpropertyid");
        String url = AnalyticsBase.ManagementApiUrl + "accounts/" + (ConnectionStringParser2.fS(accountId) ? "~all" : accountId) + "/webproperties/" + (ConnectionStringParser2.fS(webPropertyId) ? "~all" : webPropertyId) + "/profiles/";
        CriteriaTrace query = new CriteriaTrace();
        bool noMaxResults = ConnectionStringParser2.fS(context.mI("maxresults"));
        if (!noMaxResults) {
          query.sY("max-results=1000");
        }
        if(query.B() > 0)
          url = url + "?" + query.ToString();

        Run(context, url, "");
        }
    }
    }
///<summary>
///This selector handles the built-in "Google_AnalyticsProperties" table.
///</summary>
    internal class WebPropertiesRequest : AnalyticsBase, IAnalyticsCommand {
        public string GetRequestBody() {
            String body = null;
            return body;
        }
    /// <summary>
    /// Fetches one property by id, or lists properties under an account through a filter query
    /// parameter.
    /// </summary>
    public void Execute(IExecutionContext context) {
     String url = AnalyticsBase.AdminApiUrl;
     CriteriaTrace query = new CriteriaTrace();
     bool isSingleItem = false;
      this.stateStore = (StateStore)context.mJ("statestore");
      GaQueryBuilder attrBuilder = (GaQueryBuilder)stateStore.Is("attrBuilder");
      KeyValueMap < String, ColumnFilter > filters= attrBuilder.GetFilterMap();
      if (filters.t() == 0) {
        throw new ApiException("", "Attribute 'Parent' or 'ID' are required to query the table.");
      }
      if(filters.ContainsKey("id"))
      {
            // The id is lower-cased before the prefix check, so a value such as Properties/9 is
            // not prefixed again.
            String id = filters.n("id").GetComparisonValue().ToLower();
            if(id.Contains("properties") == false)
            {
              id = "properties/" + id;
            }

            url = url + id;
            isSingleItem = true;
            allowNotFound = true;
      }
      else if(filters.ContainsKey("parent"))
      {
           url = url + "properties";
          String parent = filters.n("parent").GetComparisonValue().ToLower();
          if(parent.Contains("accounts/") == false)
          {
              parent = "accounts/" + parent;
          }

          // These two appends form a single parameter. For example, parent 5 becomes
          // filter=parent:accounts/5.
          query.sY("filter=");
          query.sY("parent:" + parent);
          allowNotFound = true;
      }

      
      if(isSingleItem == false)
      {      
          if(!ConnectionStringParser2.fS(context.mI("maxresults")))
          {
            // Later parameters are joined with "&" only when something is already in the builder;
            // this builder holds only query parameters, and the "?" is added at the end.
            if (!(query.B() <= 0)) query.sY("&");
            query.sY("pageSize=" + ConnectionStringParser2.fQ(context.mI("maxresults")));
          }

          if(!ConnectionStringParser2.fS(context.mI("nextPageToken")))
          {
            if (!(query.B() <= 0)) query.sY("&");
            query.sY("pageToken=" + ConnectionStringParser2.fQ(context.mI("nextPageToken")));
          }
      }
      
      // For example, a parent of 5 with maxresults set gives AdminApiUrl followed by
      // properties?filter=parent:accounts/5&pageSize= and the fQ form of maxresults.
      if(query.B() > 0)
        url = url + "?" + query.ToString();
      
      Run(context, url, isSingleItem ? "" : "properties");
     }
  ///<summary>
  ///The statestore containing attribute and filter builders.
  ///</summary>
  private StateStore stateStore = null;
    public WebPropertiesRequest() : base() {
    }
  }
///<summary>
///The base class of the report requests, building their JSON body.
///</summary>
    internal class ReportRequestBase : AnalyticsBase {
        /// <summary>
        /// When the separator passes the fS check, the whole value is written at path. Otherwise
        /// the value is split with yc, and each element that fails fS is written at path, with "*"
        /// replaced through Ri by fP of the element's position.
        /// </summary>
        protected internal void AddParameterValues(JsonParameterBuilder builder, String path, String value, String separator, int valueType) {
    String [] values;

    if (ConnectionStringParser2.fS(separator)) {
      builder.H(path, value, valueType);
    } else {
        values = ConnectionStringParser2.yc(value, separator);

        for (int index = 0; index < values.Length; ++index) {
          // Any path ending in "date", compared case-insensitively, sends its elements through
          // FormatDateValue.
          bool isDate = path.ToLower().EndsWith("date");
          // Skipped elements still use up their position, because the index counts every split
          // element.
          if (!ConnectionStringParser2.fS(values[index])) {
            builder.H(ConnectionStringParser2.Ri(path, "*", ConnectionStringParser2.fP(index)), isDate ? FormatDateValue(values[index]) : values[index], valueType);
          }
        }
    }
  }
        protected internal void AddMappedParameterValues(JsonParameterBuilder builder, String path, String mappedPath, String value, String separator, int valueType, KeyValueMap < String, String > mapping) {
    String [] values;

    if (ConnectionStringParser2.fS(separator)) {
      builder.H(path, value, valueType);
    } else {
        values = ConnectionStringParser2.yc(value, separator);

        for (int index = 0; index < values.Length; ++index) {
          bool isDate = path.ToLower().EndsWith("date");
          if (!ConnectionStringParser2.fS(values[index])) {
            builder.H(ConnectionStringParser2.Ri(path, "*", ConnectionStringParser2.fP(index)), isDate ? FormatDateValue(values[index]) : values[index], valueType);
          }

          // The mapping lookup uses the lower-cased element and runs even for elements skipped
          // above, so a mapped value may be written where the plain value was not.
          if(mapping.ContainsKey(values[index].ToLower()))
          {
            builder.H(ConnectionStringParser2.Ri(mappedPath, "*", ConnectionStringParser2.fP(index)), mapping.n(values[index].ToLower()), valueType);
          }
        }
    }
  }
        protected internal void AddParameter(JsonParameterBuilder builder, String path, String value, String separator) {
    // Both wrappers fix the value type to DateRangeDefaults<DefaultRange>.ahz.
    AddParameterValues(builder, path, value, separator, DateRangeDefaults<DefaultRange>.ahz);
  }
        protected internal void AddMappedParameter(JsonParameterBuilder builder, String path, String mappedPath, String value, String separator, KeyValueMap < String, String > mapping) {
    AddMappedParameterValues(builder, path, mappedPath, value, separator, DateRangeDefaults<DefaultRange>.ahz, mapping);
  }
        protected internal String FormatDateValue(String value) {
    // Relative date keywords pass through unchanged; for example, today, yesterday and 7DaysAgo
    // (matched on its lower-cased form) are not parsed.
    if (ConnectionStringParser2.yi(value, "today") || ConnectionStringParser2.yi(value, "yesterday") || value.ToLower().Contains("daysago")){ 
        return value;
    } else {
      // Any other value goes through DateTimeValue.F and is then formatted by LU with the pattern
      // yyyy-MM-dd.
      return DateTimeValue.F(value).LU("yyyy-MM-dd");
    }
  }
  ///<summary>
  ///The JSON body of the request.
  ///</summary>
  protected internal JsonParameterBuilder queryBody = new JsonParameterBuilder();
  ///<summary>
  ///Statically holds a string.
  ///</summary>
  public static String ApiV3BaseUrl = "https://www.googleapis.com/analytics/v3/data/ga";
  ///<summary>
  ///Statically holds a string.
  ///</summary>
  public static String BatchGetUrl = "https://analyticsreporting.googleapis.com/v4/reports:batchGet";
  ///<summary>
  ///Statically holds a string.
  ///</summary>
  public static String UserActivitySearchUrl = "https://analyticsreporting.googleapis.com/v4/userActivity:search";
  ///<summary>
  ///Statically holds an URL.
  ///</summary>
  public static String RunReportUrl = "https://analyticsdata.googleapis.com/v1beta/{0}:runReport";
  ///<summary>
  ///Statically holds a string.
  ///</summary>
  public static String RunRealtimeReportUrl = "https://analyticsdata.googleapis.com/v1beta/{0}:runRealtimeReport";
    public ReportRequestBase() : base() {
    }
  }
///<summary>
///This selector handles report queries of a property.
///</summary>
    internal class ReportsRequest : ReportRequestBase, IAnalyticsCommand {
        public string GetRequestBody() {
            String body = null;
            return body;
        }
    /// <summary>
    /// Builds the JSON body (sort order, metrics, dimensions, limit) for the property set in the
    /// context, then sends it with ExecuteRequest.
    /// </summary>
    public void Execute(IExecutionContext context) {
     String url = ReportRequestBase.RunRealtimeReportUrl;
     CriteriaTrace query = new CriteriaTrace();
      if (!ConnectionStringParser2.fS(context.mI("propertyid")))
      {
          // xg fills the URL template with properties/ followed by the property id.
          url = ConnectionStringParser2.xg(url, "properties/" + context.mI("propertyid"));
      }
      else
      {
         throw LocalizedMessages.CreateException("ReportingListException", "To retrieve data from Google Analytics Reports, either set PropertyId connection property or specify PropertyId in WHERE clause.");
      }
      if (!ConnectionStringParser2.fS(context.mI("sort")))
      {
        // The first part only chooses between dimension and metric ordering; the remaining parts
        // are field names. For example, dimensions,-date,country gives orderBys at fP(0) for date
        // with desc true and at fP(1) for country with desc false.
        String[] sortParts = ConnectionStringParser2.yc(context.mI("sort"), ",");
        bool isDimensionSort = ConnectionStringParser2.yi(sortParts[0], "dimensions");
        for (int index = 1; index < sortParts.Length; ++index)
       {
          // A leading "-" marks a descending sort and is removed from the field name.
          bool isDescending = sortParts[index].StartsWith("-");
          String descending = isDescending ? "true" : "false";
          String fieldName = isDescending ? sortParts[index].Substring(1) : sortParts[index];
          if(!isDimensionSort)
          {
            // index - 1 is used because the first sort part holds no field, so the first field is
            // written at position zero.
            AddParameter(queryBody, ConnectionStringParser2.Ri("/json/orderBys[*]/metric/metricName", "*", ConnectionStringParser2.fP(index - 1)), fieldName, "");
          }
          else
          {
            AddParameter(queryBody, ConnectionStringParser2.Ri("/json/orderBys[*]/dimension/dimensionName", "*", ConnectionStringParser2.fP(index - 1)), fieldName, "");
          }
          AddParameter(queryBody, ConnectionStringParser2.Ri("/json/orderBys[*]/desc", "*", ConnectionStringParser2.fP(index - 1)), descending, "");
        }
      }
      // Metrics are required; the comma-separated list is written into indexed metric entries.
      if (!ConnectionStringParser2.fS(context.mI("metrics"))) 
      {
        AddParameter(queryBody, "/json/metrics[*]/name", context.mI("metrics"), ",");
      } else {
	    String key = "500";
        // Failing here stops the request before any body is sent.
        throw new global::ApiException(key, new string[] {"Metrics"});
      }

      // Dimensions are optional and are written the same way as metrics when present.
      if (!ConnectionStringParser2.fS(context.mI("dimensions"))) 
        AddParameter(queryBody, "/json/dimensions[*]/name", context.mI("dimensions"), ",");

      if (!ConnectionStringParser2.fS(context.mI("maxresults"))) 
        AddParameter(queryBody, "/json/limit", context.mI("maxresults"), ",");

     // The body is serialised from queryBody, which also holds anything added by earlier calls on
     // this instance.
     this.ExecuteRequest(context, url, queryBody.ToString(), "");
     }
    public ReportsRequest() : base() {
    }
  }
}
