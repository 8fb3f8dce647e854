/*
 * Sends one request to an Analytics API and turns the JSON response into rows on the execution
 * context. ExecuteRequest reads the inputs and sets an Authorization value of "Bearer " plus the
 * token. It sets up a JsonResponseReader for the GA4 or Universal schema, then sends through
 * HttpRequestSender. OnResponseData passes responseBuffer.d() to the reader. HandleError either
 * raises API errors or routes the record to the report, metadata or management emitters. Header
 * lists are instance state that header records fill before row records read them by position.
 * FinishResponse emits buffered GA4 rows and then throws any exception kept in pendingException.
 */
using System;
using System.Data.Common;

using System.Net;
using System.Security;

using System.CodeDom.Compiler;


namespace AnalyticsConnector
{
	internal class AnalyticsBase : ResponseListener, IResultHandler, IErrorHandler
	{

	  /// <summary>
	  /// Each base URL ends with a slash, so callers append a resource path such as "accounts" or a
	  /// resource name directly.
	  /// </summary>
	  public static string ManagementApiUrl = "https://www.googleapis.com/analytics/v3/management/";
	  public static string AdminApiUrl = "https://analyticsadmin.googleapis.com/v1alpha/";
	  public static string DataApiUrl = "https://analyticsdata.googleapis.com/v1beta/";

	  public static string NamespaceDeclaration = "<ns prefix='ga' name='http://www.vendor.example/ns?AnalyticsOps/v1/' />";

	  /// <summary>
	  /// Compared through yi with mI("schema"): GA4 selects ConfigureGa4Reader, buffered rows and
	  /// ProcessRecord; any other value takes the Universal reader and the v3/v4 record handlers.
	  /// </summary>
	  public static string UniversalSchema = "UniversalAnalytics";
	  public static string Ga4Schema = "GoogleAnalytics4";

	  /// <summary>
	  /// Taken from the state store in ExecuteRequest; HandleError reads its hasDynamicFilter for a
	  /// PropertiesList operation, so that path needs a state store holding "attrBuilder".
	  /// </summary>
	  private GaQueryBuilder queryBuilder;
	  protected internal JsonResponseReader responseReader;
	  /// <summary>
	  /// An exception held back until FinishResponse, so rows already produced are emitted before
	  /// it is thrown.
	  /// </summary>
	  private ApiException pendingException;
	  /// <summary>
	  /// Assigned in FinishResponse before responseReader.C(); AddColumnHeader branches on it to
	  /// choose between the Universal and GA4 header lists.
	  /// </summary>
	  private string schemaName;

	  /// <summary>
	  /// Filled from the selectdimensioncolumns and selectmetriccolumns inputs for the reporting
	  /// service only; SetColumnValue and ProcessV3Record add values of columns that are not in
	  /// these lists to the combined dimensions/metrics strings.
	  /// </summary>
	  private ItemList<string> selectedDimensions = new ItemList<string>();
	  private ItemList<string> selectedMetrics = new ItemList<string>();
	  /// <summary>
	  /// columnNames and columnTypes are parallel: entry i of each describes the value at position
	  /// i of a Universal row's value array, in the order the headers arrived.
	  /// </summary>
	  private ItemList<string> columnNames = new ItemList<string>();
	  /// <summary>
	  /// GA4 header names in arrival order; EmitGa4Row names the value at position i of a row's
	  /// dimension or metric array with entry i here.
	  /// </summary>
	  private ItemList<string> dimensionNames = new ItemList<string>();
	  private ItemList<string> metricNames = new ItemList<string>();
	  private ItemList<string> columnTypes = new ItemList<string>();
	  private KeyValueMap<string, string> columnKinds = new KeyValueMap<string, string>();
	  /// <summary>
	  /// Created only for the GA4 reporting service; row records are collected here and emitted in
	  /// FinishResponse after responseReader.C(), and EmitGa4Rows does nothing while it is null.
	  /// </summary>
	  private ObjectList<JsonRecord> ga4Rows = null;
	  private string apiVersion = "";

	  private StateStore stateStore = null;

	  /// <summary>
	  /// When true, a non-server ApiException whose F() text contains "404 Not Found" is rethrown
	  /// as NotFoundException.
	  /// </summary>
	  protected internal bool allowNotFound = false;

	  /// <summary>
	  /// Set from the ignorePermissionsException input (default false); when true, a "403
	  /// Forbidden" error ends the request through FinishResponse instead of failing.
	  /// </summary>
	  protected internal bool ignorePermissionDenied = false;

	  /// <summary>
	  /// Set by OnHttpError for a status of 400 or more; after that, response chunks still go into
	  /// responseBuffer but are no longer given to the reader, so the catch block can parse the
	  /// error body as a whole.
	  /// </summary>
	  private bool httpErrorOccurred = false;

	  private ResponseBuffer responseBuffer = new ResponseBuffer();

	  public AnalyticsBase()
	  {

	  }
	  /// <summary>
	  /// resultPath only matters for the GA4 schema, where ConfigureGa4Reader uses it as the JSON
	  /// collection name.
	  /// </summary>
	  public void Run(IExecutionContext context, string url, string resultPath)
	  {
		this.ExecuteRequest(context, url, "", resultPath);
	  }
	  /// <summary>
	  /// The steps run in order: the inputs and state store are read, the request is built, the
	  /// reader is configured before sending because the response callbacks use responseReader, and
	  /// FinishResponse runs after sender.s() in the finally block.
	  /// </summary>
	  public void ExecuteRequest(IExecutionContext context, string url, string body, string resultPath)
	  {
		  string accessToken = context.mI("oauthaccesstoken");
		  ignorePermissionDenied = ConnectionStringParser2.Z(context.mI("ignorePermissionsException"), false);
		  apiVersion = context.mI("ApiVersion");
		  stateStore = (StateStore) context.mJ("statestore");
		  bool flag = stateStore != null;
		  if (flag)
		  {
			  queryBuilder = (GaQueryBuilder) stateStore.Is("attrBuilder");
		  }
		  // The token check fails before any request object is built; apiVersion, stateStore and
		  // queryBuilder are already set at this point.
		  flag = !ConnectionStringParser2.fS(accessToken);
		  if (!flag)
		  {
			  throw LocalizedMessages.CreateException("AnalyticsCoreException", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
		  }
		  string authorization = "Bearer " + accessToken;
		  HttpRequestBuilder request = new HttpRequestBuilder(context.mm());
		  request.Ec("application/json; charset=utf-8");
		  request.af(url);
		  request.Q("Authorization", authorization);

		  HttpRequestSender sender = new HttpRequestSender(request);
		  sender.T(this);

		  // apiVersion is assigned above, before this branch, because ConfigureUniversalReader
		  // uses it to choose the v4 paths.
		  flag = !ConnectionStringParser2.yi(context.mI("schema"), Ga4Schema);
		  if (!flag)
		  {
			  ConfigureGa4Reader(context, resultPath);
		  }
		  else
		  {
			  ConfigureUniversalReader(context);
		  }

		  try
		  {
				  // c(body) and v() are used only when yi holds for the "reporting" service and fS
				  // is false for body; every other case goes through y().
				  flag = !ConnectionStringParser2.yi(context.mI("service"), "reporting") || ConnectionStringParser2.fS(body);
				  if (!flag)
				  {
					  sender.c(body);
					  sender.v();
				  }
				  else
				  {
					  sender.y();
				  }
		  }
		  catch (ApiException ex)
		  {

			  // The buffered body is read before the error is classified, because both the
			  // property-denied check and the error-field parse below need it.
			  string response = responseBuffer.d();

			  // Maps the JSON error object to record fields; HandleError reads errorcode and
			  // errormessage from the resulting record.
			  JsonFieldMap errorFields = new JsonFieldMap();
			  errorFields.a("/json/error/code", "errorcode");
			  errorFields.a("/json/error/message", "errormessage");
			  errorFields.a("/json/error/status", "errorstatus");
			  errorFields.a("/json/error/errors/reason", "errorreason");

			  // A ServerResponseException either becomes the "Invalid response" error, or falls
			  // through to the parse below when its body has the property-denied text, or is
			  // rethrown.
			  flag = !(ex is ServerResponseException);
			  if (!flag)
			  {
				  string message = ConnectionStringParser2.dg(ex);
				  flag = !ConnectionStringParser2.RH(message, "", false) && !ConnectionStringParser2.RH(message,"", false);
				  if (!flag)
				  {
					  throw new ServerResponseException(ex.a(), "Operation failed. Invalid response returned from server.");
				  }
				  flag = !response.Contains("This property is denied access to the API. Contact Google Analytics API Support for more information.");
				  if (!flag)
				  {

				  }
				  else
				  {
					throw ex;
				  }
			  }
			  else
			  {
				// For other ApiExceptions, a 404 becomes NotFoundException only with
				// allowNotFound, and a 403 ends normally only with ignorePermissionDenied. That
				// return still runs sender.s() in finally and skips the later FinishResponse, so
				// FinishResponse runs once. Any other error falls through to the parse below.
				flag = !ex.F().Contains("404 Not Found") || !allowNotFound;
				if (!flag)
				{
					throw new NotFoundException("404 Not Found");
				}
				flag = !ex.F().Contains("403 Forbidden") || !ignorePermissionDenied;
				if (!flag)
				{
					FinishResponse(context);
					return;
				}
			  }
			  // The error body goes through the same reader with errorFields rooted at "/json", so
			  // HandleError can raise a more specific exception; ex itself is kept for
			  // FinishResponse only when fS holds for the body.
			  responseReader.n(response, errorFields, "/json", true);
			  flag = !ConnectionStringParser2.fS(response);
			  if (!flag)
			  {
				pendingException = ex;
			  }
		  }
		  finally
		  {
			  // Runs on every path out of the try, including the early return and each rethrow.
			  sender.s();
		  }
		  FinishResponse(context);
	  }

	  /// <summary>
	  /// Sets which JSON paths the reader handles, by service. Reporting takes the row count,
	  /// dimension and metric headers and rows, and fills the selected-column lists. Metadata takes
	  /// the dimensions and metrics arrays. Any other service takes the collectionName array and
	  /// maps nextPageToken. "/json/error/" is always included, and a null service throws before
	  /// any path is added.
	  /// </summary>
	  public void ConfigureGa4Reader(IExecutionContext context, string collectionName)
	  {
		  responseReader = new JsonResponseReader(context);
		  responseReader.K(this);
		  ObjectList<string> paths = new ObjectList<string>();

		  JsonFieldMap fields = new JsonFieldMap();
		  string service = context.mI("service");
		  string dimensionColumns = context.mI("selectdimensioncolumns");
		  string metricColumns = context.mI("selectmetriccolumns");
		  bool flag = !(service == null);
		  if (!flag)
		  {
			  throw LocalizedMessages.CreateException("AnalyticsCoreException", "Service is null. Ensure the Service input is set in the schema file.");
		  }
		  paths.Add("/json/error/");
		  flag = !service.ToLower().Equals("reporting");
		  if (!flag)
		  {
			  flag = ConnectionStringParser2.fS(dimensionColumns);
			  if (!flag)
			  {
				  string[] columns = ConnectionStringParser2.Rf(dimensionColumns, true, ",");
				  foreach (string column in columns)
				  {
					  selectedDimensions.Add(column);
				  }
			  }
			  flag = ConnectionStringParser2.fS(metricColumns);
			  if (!flag)
			  {
				  string[] columns = ConnectionStringParser2.Rf(metricColumns, true, ",");
				  foreach (string column in columns)
				  {
					  selectedMetrics.Add(column);
				  }
			  }
			  paths.Add("/json/rowCount");
			  paths.Add("/json/dimensionHeaders/");
			  paths.Add("/json/dimensionHeaders/name");
			  paths.Add("/json/metricHeaders/");
			  paths.Add("/json/rows");
			  // Only the reporting service creates the row buffer, which is what ProcessRecord
			  // adds "rows" records to.
			  ga4Rows = new ObjectList<JsonRecord>();
		  }
		  else
		  {
			  flag = !service.ToLower().Equals("metadata");
			  if (!flag)
			  {
				  paths.Add("/json/dimensions/");
				  paths.Add("/json/metrics/");
			  }
			  else
			  {
				  string root = "/json/";
				  // For example, collectionName "accounts" gives the record path
				  // "/json/accounts/".
				  paths.Add(root + collectionName + "/");

				  fields.a(root + "nextPageToken", "nextPageToken");
			  }
		  }

		  responseReader.y(false);
		  responseReader.d(true);
		  responseReader.g(false);
		  responseReader.H(fields, paths, true);
	  }

	  /// <summary>
	  /// Universal schema setup. Reporting with apiVersion v4 takes the report headers, data rows
	  /// and session activities, with the page token as nextlink and the sampling fields. Other
	  /// reporting versions take columnHeaders and rows with nextLink. Non-reporting services take
	  /// the items array with nextLink. The "/json/error/errors/" path is always included, and a
	  /// null service throws.
	  /// </summary>
	  public void ConfigureUniversalReader(IExecutionContext context)
	  {
		  responseReader = new JsonResponseReader(context);
		  responseReader.K(this);
		  ObjectList<string> paths = new ObjectList<string>();

		  JsonFieldMap fields = new JsonFieldMap();
		  string service = context.mI("service");
		  string dimensionColumns = context.mI("selectdimensioncolumns");
		  string metricColumns = context.mI("selectmetriccolumns");
		  bool flag = !(service == null);
		  if (!flag)
		  {
			  throw LocalizedMessages.CreateException("AnalyticsCoreException", "Service is null. Ensure the Service input is set in the schema file.");
		  }
		  paths.Add("/json/error/errors/");
		  flag = !service.ToLower().Equals("reporting");
		  if (!flag)
		  {
			  flag = ConnectionStringParser2.fS(dimensionColumns);
			  if (!flag)
			  {
				  string[] columns = ConnectionStringParser2.Rf(dimensionColumns, true, ",");
				  foreach (string column in columns)
				  {
					  selectedDimensions.Add(column);
				  }
			  }
			  flag = ConnectionStringParser2.fS(metricColumns);
			  if (!flag)
			  {
				  string[] columns = ConnectionStringParser2.Rf(metricColumns, true, ",");
				  foreach (string column in columns)
				  {
					  selectedMetrics.Add(column);
				  }
			  }
			  flag = !ConnectionStringParser2.yi(apiVersion, "v4");
			  if (!flag)
			  {
				  paths.Add("/json/reports/columnHeader/dimensions");
				  paths.Add("/json/reports/columnHeader/metricHeader/metricHeaderEntries");
				  paths.Add("/json/reports/data/rows");
				  paths.Add("/json/sessions/activities");

				  // Storing the v4 page token under "nextlink" lets the row emitters copy it into
				  // each row the same way as the v3 nextLink.
				  fields.a("/json/reports/nextPageToken", "nextlink");

				  JsonFieldMap samplingFields = new JsonFieldMap();
				  samplingFields.a("/json/reports/data/samplesReadCounts", "samplesReadCounts");
				  samplingFields.a("/json/reports/data/samplingSpaceSizes", "samplingSpaceSizes");

				  // The sampling arrays are passed to responseReader.n in a separate map;
				  // EmitV4Row reads samplesReadCounts and samplingSpaceSizes from each record
				  // under these names.
				  responseReader.n(samplingFields);
			  }
			  else
			  {
				  paths.Add("/json/columnHeaders/");
			  paths.Add("/json/rows/");
			  fields.a("/json/nextLink", "nextlink");
			  }
		  }
		  else
		  {
			  paths.Add("/json/items/");
			  fields.a("/json/nextLink", "nextlink");
		  }


		  responseReader.y(false);
		  responseReader.d(true);
		  responseReader.g(false);
		  responseReader.H(fields, paths, true);

	  }

	  /// <summary>
	  /// GA4 rows are emitted only after responseReader.C(), and the kept exception is thrown last,
	  /// so rows read before an error are still emitted.
	  /// </summary>
	  private void FinishResponse(IExecutionContext context)
	  {
		  schemaName = context.mI("schema");
		  responseReader.C();
		  bool flag = !ConnectionStringParser2.yi(schemaName, Ga4Schema);
		  if (!flag)
		  {
			  EmitGa4Rows(context);
		  }
		  flag = pendingException == null;
		  if (!flag)
		  {
			  throw pendingException;
		  }
	  }

	  /// <summary>
	  /// Flattens a field whose parts appear as keys that start with name plus "_". Each key
	  /// matched by mG(name + "_*") is handled recursively. At a leaf, each value for which fS is
	  /// false is appended, separated by ", ". Unless valuesOnly is set, each value is prefixed
	  /// with the last element of yc(name, "_") and a colon.
	  /// </summary>
	  private void AppendNestedValues(JsonRecord record, string name, CriteriaTrace builder, bool valuesOnly)
	  {
		  string[] children = record.mG(name + "_*");
		  string[] nameParts = ConnectionStringParser2.yc(name, "_");
		  bool flag = children.Length <= 0;
		  if (!flag)
		  {
			  for (int index = 0; index < children.Length; index++)
			  {
				  AppendNestedValues(record, children[index], builder, valuesOnly);
			  }
		  }
		  else
		  {
			  int count = record.mw(name);
			  for (int index = 0; index < count; index++)
			  {
				  string value = record.EJ(name, index);
				  flag = ConnectionStringParser2.fS(value);
				  if (!flag)
				  {
					  flag = builder.B() <= 0;
					  if (!flag)
					  {
						  builder.sY(", ");
					  }
					  flag = valuesOnly;
					  if (!flag)
					  {
						  builder.sY(nameParts[nameParts.Length - 1]).sY(":");
					  }
					  builder.sY(record.EJ(name, index));
				  }
			  }
		  }
	  }

	  /// <summary>
	  /// When fS is false for errormessage, the record becomes an exception. A 403 with errorReason
	  /// dailyLimitExceeded is the quota error, rate-limit reasons give a "429"
	  /// ServerResponseException, and every other case is an ApiException with the server message.
	  /// Otherwise the record is copied by RQ into context.mx(), and that copy is routed by service
	  /// and operation.
	  /// </summary>
	  public void HandleError(IExecutionContext context)
	  {
		  JsonRecord record = context.ms();
		  bool flag = ConnectionStringParser2.fS(record.mP("errormessage"));
		  if (!flag)
		  {
			  flag = !record.mP("errorcode").Equals("403");
			  if (!flag)
			  {
				  string reason = record.mP("errorReason");
				  flag = ConnectionStringParser2.fS(reason);
				  if (!flag)
				  {
					  flag = !reason.Equals("dailyLimitExceeded");
					  if (!flag)
					  {
						  throw new ApiException("AnalyticsCoreException", "You have used up your daily quota. Request an increase of the maximum quota amount from Google Analytics API.");
					  }
					  // A 429 is thrown when errorReason is userRateLimitExceeded, or when fS is
					  // false for the "reason" field and it is rateLimitExceeded or quotaExceeded;
					  // any other 403 reaches the generic ApiException.
					  flag = !reason.Equals("userRateLimitExceeded") && (ConnectionStringParser2.fS(record.mP("reason")) || !record.mP("reason").Equals("rateLimitExceeded") && !record.mP("reason").Equals("quotaExceeded"));
					  if (!flag)
					  {
						  throw new ServerResponseException("429", record.mP("errormessage"));
					  }
				  }
				  throw new ApiException("AnalyticsCoreException", record.mP("errormessage"));
			  }
			  throw new ApiException("AnalyticsCoreException", record.mP("errormessage"));
		  }
		  string service = context.mI("service");

		  JsonRecord output = context.mx();
		  ConnectionStringParser2.RQ(record, output, false);
		  record.mR("*");

		  // A reporting record whose operation is UserActivity skips ProcessReportRecord and
		  // reaches EmitManagementRecord; no operation name below matches it, so collectionName
		  // stays "".
		  flag = !service.ToLower().Equals("reporting") || ConnectionStringParser2.RH(record.mP("operation"), "UserActivity", false);
		  if (!flag)
		  {
			  this.ProcessReportRecord(context, output);
		  }
		  else
		  {
			  flag = !service.ToLower().Equals("metadata");
			  if (!flag)
			  {
				  EmitMetadataRecord(context, output);
			  }
			  else
			  {
				  string collectionName = "";
				  // With a dynamic filter, a PropertiesList record only feeds ApplyPropertyFilter
				  // and no row is emitted for it.
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "PropertiesList", false);
				  if (!flag)
				  {
					  flag = !queryBuilder.hasDynamicFilter;
					  if (!flag)
					  {
						  this.ApplyPropertyFilter(queryBuilder, output);
						  return;
					  }
					  collectionName = "properties";
				  }
				  // These are separate ifs, so the last operation that matches sets
				  // collectionName; EmitManagementRecord uses it to derive the parent column.
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "userLinks", false);
				  if (!flag)
				  {
					  collectionName = "userLinks";
				  }
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "googleAdsLinks", false);
				  if (!flag)
				  {
					  collectionName = "googleAdsLinks";
				  }
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "firebaseLinks", false);
				  if (!flag)
				  {
					  collectionName = "firebaseLinks";
				  }
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "webDataStreams", false);
				  if (!flag)
				  {
					  collectionName = "webDataStreams";
				  }
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "androidAppDataStreams", false);
				  if (!flag)
				  {
					  collectionName = "androidAppDataStreams";
				  }
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "iosAppDataStreams", false);
				  if (!flag)
				  {
					  collectionName = "iosAppDataStreams";
				  }
				  flag = !ConnectionStringParser2.RH(record.mP("operation"), "AccountSummaries", false);
				  if (!flag)
				  {
					  collectionName = "AccountSummaries";
				  }
				  EmitManagementRecord(context, output, collectionName);
			  }
		  }
	  }

	  /// <summary>
	  /// GA4 records go to ProcessRecord; for the Universal schema, apiVersion "v3" selects
	  /// ProcessV3Record and any other value selects ProcessV4Record.
	  /// </summary>
	  private void ProcessReportRecord(IExecutionContext context, JsonRecord record)
	  {
		  bool flag = !ConnectionStringParser2.yi(context.mI("schema"), Ga4Schema);
		  if (!flag)
		  {
			  ProcessRecord(context, record);
		  }
		  else
		  {
			  flag = !ConnectionStringParser2.yi(apiVersion, "v3");
			  if (!flag)
			  {
				  ProcessV3Record(context, record);
			  }
			  else
			  {
				  ProcessV4Record(context, record);
			  }
		  }
	  }

	  /// <summary>
	  /// Dispatches on json:repeatelementname. Header names are registered by kind, "rows" records
	  /// are only buffered for FinishResponse, and a rowCount record drives paging through
	  /// UpdateRowCount.
	  /// </summary>
	  public void ProcessRecord(IExecutionContext context, JsonRecord record)
	  {
		  string elementName = record.mP("json:repeatelementname");
		  bool flag = !ConnectionStringParser2.yi(elementName, "dimensionheaders");
		  if (!flag)
		  {
			  AddColumnHeader(record.mP("name"), "dimension");
		  }
		  else
		  {
			  flag = !ConnectionStringParser2.yi(elementName, "metricHeaders");
			  if (!flag)
			  {
				  AddColumnHeader(record.mP("name"), "metric");
			  }
			  else
			  {
				  flag = !ConnectionStringParser2.yi(elementName, "rows");
				  if (!flag)
				  {
					  ga4Rows.Add(record);
				  }
				  else
				  {
					  flag = !ConnectionStringParser2.yi(elementName, "rowCount");
					  if (!flag)
					  {
						  UpdateRowCount(context, record.mP("_"));
					  }
				  }
			  }
		  }
	  }

	  private void EmitGa4Rows(IExecutionContext context)
	  {
		  bool flag = ga4Rows == null;
		  if (!flag)
		  {
			  for (int index = 0; index < ga4Rows.Ex(); index++)
			  {
				  EmitGa4Row(context, ga4Rows.VY(index));
			  }
		  }
	  }

	  /// <summary>
	  /// currentCount is the stored _currentRowCount (M with default 0) plus ga4Rows.Ex(), and
	  /// totalCount is fT of the server's rowCount. When totalCount exceeds currentCount, the new
	  /// count is stored and the PageProvider's LP gets currentCount and ga4Rows.Ex() joined by
	  /// "|". Otherwise nothing is stored or passed to LP.
	  /// </summary>
	  private void UpdateRowCount(IExecutionContext context, string rowCount)
	  {
		  EvdeFenConnection connection = (EvdeFenConnection) context.mJ("connection");
		  EvdeFen.Sql.SqlParser query = (EvdeFen.Sql.SqlParser) context.mJ("query");
		  // Every page is read: LIMIT is applied to the rows read (the engine's row filter).
		  int limit = 0;
		  int offset = ConnectionStringParser2.fT(context.mI("offset"));
		  int currentCount = ConnectionStringParser2.M(connection.GetConnectionProperty("_currentRowCount"), 0) + ga4Rows.Ex();
		  int totalCount = ConnectionStringParser2.fT(rowCount);
		  bool flag = limit <= 0 || currentCount < limit;
		  if (!flag)
		  {
			  return;
		  }
		  flag = totalCount <= currentCount;
		  if (!flag)
		  {
			  connection.SetConnectionProperty("_currentRowCount", "" + currentCount);
			  PageProvider pageProvider = (PageProvider) context.mJ("PAGEPROVIDER");

			  pageProvider.LP("" + currentCount + "|" + ga4Rows.Ex());
		  }
	  }

	  /// <summary>
	  /// A record with a columnType is a header: its lowered name loses a "ga:" prefix and is added
	  /// with its lowered kind to the parallel lists. Any other record is a row whose "_" values
	  /// are matched by position to those lists. The row gets the per-column values, the combined
	  /// strings, the input dates and nextlink.
	  /// </summary>
	  private void ProcessV3Record(IExecutionContext context, JsonRecord record)
	  {
		  bool flag = record.mP("columnType") == null;
		  if (!flag)
		  {
			  string name = record.mP("name").ToLower();
			  flag = !name.StartsWith("ga:");
			  if (!flag)
			  {
				  columnNames.Add(StringSlicer.d(name, 3, name.Length));
			  }
			  else
			  {
				  columnNames.Add(name);
			  }
			  columnTypes.Add(record.mP("columnType").ToLower());
		  }
		  else
		  {
			  KeyValueMap<string, string> values = new KeyValueMap<string, string>();
			  for (int index = 0; index < record.mw("_"); index++)
			  {
				  string column = columnNames.W(index);
				  string columnType = columnTypes.W(index);
				  string value = record.EJ("_", index);

				  flag = !column.ToLower().Equals("date");
				  if (!flag)
				  {
					  // A date value shorter than 8 characters throws; otherwise it is rebuilt
					  // from the StringSlicer.d slices 0–4, 4–6 and 6–8 joined by hyphens.
					  flag = value.Length >= 8;
					  if (!flag)
					  {
						  throw LocalizedMessages.CreateException("AnalyticsCoreException", "The date value [{0}] could not be parsed.", value);
					  }
					  value = StringSlicer.d(value, 0, 4) + "-" + StringSlicer.d(value, 4, 6) + "-" + StringSlicer.d(value, 6, 8);
				  }
				  // Dimension values of unselected columns are appended to the combined
				  // "dimensions" string, quoted when they contain a comma, and the same is done
				  // for metrics. For example, unselected values US and Paris, TX give US,"Paris,
				  // TX". Selected columns and other kinds are stored under their own name.
				  flag = !columnType.Equals("dimension") || selectedDimensions.Contains(column);
				  if (!flag)
				  {
					  flag = !value.Contains(",");
					  if (!flag)
					  {
						  value = "\"" + value + "\"";
					  }
					  string existing = values.n("dimensions");
					  string combined = existing == null ? value : existing + "," + value;
					  values.t("dimensions", combined);
				  }
				  else
				  {
					  flag = !columnType.Equals("metric") || selectedMetrics.Contains(column);
					  if (!flag)
					  {
						  flag = !value.Contains(",");
						  if (!flag)
						  {
							  value = "\"" + value + "\"";
						  }
						  string existing = values.n("metrics");
						  string combined = existing == null ? value : existing + "," + value;
						  values.t("metrics", combined);
					  }
					  else
					  {
						  values.t(column, value);
					  }
				  }
			  }
			  // A column whose value only went into a combined string has no entry of its own in
			  // values.
			  for (int columnIndex = 0; columnIndex < columnNames.l(); columnIndex++)
			  {
				  context.Vx(columnNames.W(columnIndex), values.n(columnNames.W(columnIndex)));
			  }
			  flag = !values.ContainsKey("dimensions");
			  if (!flag)
			  {
				  context.Vx("dimensions", values.n("dimensions"));
			  }
			  flag = !values.ContainsKey("metrics");
			  if (!flag)
			  {
				  context.Vx("metrics", values.n("metrics"));
			  }
			  context.Vx("startdate", context.mI("startdate"));
			  context.Vx("enddate", context.mI("enddate"));
			  context.Vx("nextlink", record.mP("nextlink"));
			  context.mU();
		  }
	  }

	  /// <summary>
	  /// The v4 dimensions header lists every name in its "_" array and each metricHeaderEntries
	  /// record adds one metric; every other element, including session activities, is emitted as a
	  /// data row.
	  /// </summary>
	  private void ProcessV4Record(IExecutionContext context, JsonRecord record)
	  {
		  string elementName = record.mP("json:repeatelementname");
		  bool flag = !ConnectionStringParser2.yi(elementName, "dimensions");
		  if (!flag)
		  {
			  for (int index = 0; index < record.mw("_"); index++)
			  {
				  AddColumnHeader(record.EJ("_", index), "dimension");
			  }
		  }
		  else
		  {
			  flag = !ConnectionStringParser2.yi(elementName, "metricHeaderEntries");
			  if (!flag)
			  {
				  AddColumnHeader(record.mP("name"), "metric");
			  }
			  else
			  {
				  EmitV4Row(context, record);
			  }
		  }
	  }

	  /// <summary>
	  /// Values are named by position: metric i uses metricNames at i and dimension i uses
	  /// dimensionNames at i. After each dimension, startdate and enddate are set again from
	  /// context.Vk, with the index from GetDateRangeIndex, which is non-zero only for a dateRange
	  /// dimension.
	  /// </summary>
	  private void EmitGa4Row(IExecutionContext context, JsonRecord record)
	  {
		  CriteriaTrace dimensions = new CriteriaTrace();
		  CriteriaTrace metrics = new CriteriaTrace();
		  int metricCount = record.mw("metricvalues_value");
		  for (int index = 0; index < metricCount; index++)
		  {
			  SetColumnValue(context, metricNames.W(index), record.EJ("metricvalues_value", index), metrics);
		  }
		  int dimensionCount = record.mw("dimensionvalues_value");
		  for (int index = 0; index < dimensionCount; index++)
		  {
			  string value = record.EJ("dimensionvalues_value", index);
			  SetColumnValue(context, dimensionNames.W(index), value, dimensions);
			  context.Vx("startdate", context.Vk("startdate", GetDateRangeIndex(dimensionNames.W(index), value)));

			  context.Vx("enddate", context.Vk("enddate", GetDateRangeIndex(dimensionNames.W(index), value)));
		  }

		  bool flag = dimensions.B() <= 0;
		  if (!flag)
		  {
			  context.Vx("dimensions", dimensions.ToString());
		  }
		  flag = metrics.B() <= 0;
		  if (!flag)
		  {
			  context.Vx("metrics", metrics.ToString());
		  }
		  context.Vx("samplesReadCounts", JoinArrayValues("samplesReadCounts", record));
		  context.Vx("samplingSpaceSizes", JoinArrayValues("samplingSpaceSizes", record));
		  context.Vx("cohortstartdates", context.mI("cohortstartdates"));
		  context.Vx("cohortenddates", context.mI("cohortenddates"));
		  context.Vx("nextlink", record.mP("nextlink"));
		  context.mU();
	  }

	  /// <summary>
	  /// With two date ranges, metrics_values holds both ranges one after the other, so metricCount
	  /// is halved and range r reads index + r × metricCount. For example, 3 metrics and 2 ranges
	  /// give 6 values, and range 1 reads positions 3 to 5. Metric i takes its name from
	  /// columnNames at dimensionCount + i, after the dimension headers. One row is emitted per
	  /// range.
	  /// </summary>
	  private void EmitV4Row(IExecutionContext context, JsonRecord record)
	  {
		  CriteriaTrace dimensions = new CriteriaTrace();
		  CriteriaTrace metrics = new CriteriaTrace();
		  int dimensionCount = record.mw("dimensions");
		  for (int index = 0; index < dimensionCount; index++)
		  {
			  SetColumnValue(context, columnNames.W(index), record.EJ("dimensions", index), dimensions);
		  }
		  int rangeCount = context.mo("endDate");
		  int metricCount = record.mw("metrics_values");
		  bool flag = !(rangeCount == 2);
		  if (!flag)
		  {
			  metricCount /= 2;
		  }
		  for (int range = 0; range < rangeCount; range++)
		  {
			  // A row emitted leaves the next one empty: the second range's row gets the dimensions again.
			  for (int index = 0; range > 0 && index < dimensionCount; index++)
			  {
				  // A fresh CriteriaTrace sets the dimension columns again without adding them a
				  // second time to the dimensions string.
				  SetColumnValue(context, columnNames.W(index), record.EJ("dimensions", index), new CriteriaTrace());
			  }
			  for (int index = 0; index < metricCount; index++)
			  {
				  int valueIndex = range == 0 ? index : index + metricCount;
				  SetColumnValue(context, columnNames.W(index + dimensionCount), record.EJ("metrics_values", valueIndex), metrics);
			  }
			  flag = dimensions.B() <= 0;
			  if (!flag)
			  {
				  context.Vx("dimensions", dimensions.ToString());
			  }
			  flag = metrics.B() <= 0;
			  if (!flag)
			  {
				  context.Vx("metrics", metrics.ToString());
			  }
			  context.Vx("samplesReadCounts", JoinArrayValues("samplesReadCounts", record));
			  context.Vx("samplingSpaceSizes", JoinArrayValues("samplingSpaceSizes", record));
			  context.Vx("startdate", context.Vk("startdate", range));
			  context.Vx("enddate", context.Vk("enddate", range));
			  context.Vx("cohortstartdates", context.mI("cohortstartdates"));
			  context.Vx("cohortenddates", context.mI("cohortenddates"));
			  context.Vx("nextlink", record.mP("nextlink"));
			  flag = ConnectionStringParser2.fS(context.mm().mP("profileid"));
			  if (!flag)
			  {
				  context.Vx("profile", ConnectionStringParser2.yc(context.mm().mP("profileid"), ":")[1]);
			  }
			  context.mU();
		  }
	  }

	  /// <summary>
	  /// Keys that start with "_" are skipped, and others are cut at their first underscore. The
	  /// "name" values are joined with commas into a filter through AddFilter, and a nextPageToken
	  /// value is passed to SetPendingSegment.
	  /// </summary>
	  private void ApplyPropertyFilter(GaQueryBuilder builder, JsonRecord record)
	  {
		  string[] keys = record.mG("*");
		  for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++)
		  {
			  string key = keys[keyIndex];
			  bool flag = !key.StartsWith("_");
			  if (!flag)
			  {
			  }
			  else
			  {
				  string name;
				  flag = !key.Contains("_");
				  if (!flag)
				  {
					  name = StringSlicer.d(key, 0, key.IndexOf("_"));
				  }
				  else
				  {
					  name = key;
				  }
				  flag = !ConnectionStringParser2.yi(name, "name");
				  if (!flag)
				  {
					  string values = "";
					  for (int index = 0; index < record.mw(name); index++)
					  {
						  flag = values.Equals("");
						  if (!flag)
						  {
							  values += ",";
						  }
						  values += record.EJ(name, index);
					  }
					  builder.AddFilter(name, values, true);
				  }
				  flag = !ConnectionStringParser2.yi(name, "nextPageToken");
				  if (!flag)
				  {
					  builder.SetPendingSegment(record.mP(name));
				  }
			  }
		  }
	  }
	/// <summary>
	/// Copies each field whose key does not start with "_" to the row. A "type" value is mapped
	/// through ReportSchemaGenerator.MapDataType and marks the row as a Metric. Afterwards, when fS
	/// holds for the type read through context.ms(), the row defaults to String/Dimension, and
	/// customdefinition likewise defaults to "false".
	/// </summary>
	private void EmitMetadataRecord(IExecutionContext context, JsonRecord record)
	  {
		  string[] keys = record.mG("*");
		  for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++)
		  {
			  string key = keys[keyIndex];
			  bool flag = !key.StartsWith("_");
			  if (!flag)
			  {
			  }
			  else
			  {
				  string name = key;
				  string value = record.mP(name);
				  flag = !ConnectionStringParser2.yi(name, "type");
				  if (!flag)
				  {
					  value = ReportSchemaGenerator.MapDataType(value);
					  context.Vx("fieldtype", "Metric");
				  }
				  context.Vx(name, value);
			  }
		  }
		  bool missing = !ConnectionStringParser2.fS(context.ms().mP("type"));
		  if (!missing)
		  {
			  context.Vx("type", "String");
			  context.Vx("fieldtype", "Dimension");
		  }
		  missing = !ConnectionStringParser2.fS(context.ms().mP("customdefinition"));
		  if (!missing)
		  {
			  context.Vx("customdefinition", "false");
		  }
		  context.mU();
	  }

	  /// <summary>
	  /// Builds one row from a management record, with keys cut at their first underscore.
	  /// childLink and parentLink take their "_href" value, fields with "_" children are flattened
	  /// by AppendNestedValues (values only when fS holds for collectionName), and other arrays are
	  /// joined with commas. For a named collection, the name column also yields a parent column.
	  /// </summary>
	  private void EmitManagementRecord(IExecutionContext context, JsonRecord record, string collectionName)
	  {
		  string[] keys = record.mG("*");

		  for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++)
		  {
			  string key = keys[keyIndex];
			  bool flag = !key.StartsWith("_");
			  if (!flag)
			  {
			  }
			  else
			  {
				  string name;
				  flag = !key.Contains("_");
				  if (!flag)
				  {
					  name = StringSlicer.d(key, 0, key.IndexOf("_"));
				  }
				  else
				  {
					  name = key;
				  }
				  string value = "";
				  flag = !name.ToLower().Equals("childlink") && !name.ToLower().Equals("parentlink");
				  if (!flag)
				  {
					  value = record.mP(name + "_href");
				  }
				  else
				  {
					  flag = record.mG(name + "_*").Length <= 0;
					  if (!flag)
					  {
						  CriteriaTrace builder = new CriteriaTrace();
						  AppendNestedValues(record, name, builder, ConnectionStringParser2.fS(collectionName));
						  value = builder.ToString();
					  }
					  else
					  {
						  // In the properties collection, a name item that contains "properties/"
						  // is cut after that text through StringSlicer.a.
						  flag = !ConnectionStringParser2.yi(collectionName, "properties") || !ConnectionStringParser2.yi(name, "name");
						  if (!flag)
						  {
							  for (int index = 0; index < record.mw(name); index++)
							  {
								  flag = value.Equals("");
								  if (!flag)
								  {
									  value += ",";
								  }
								  string item = record.EJ(name, index);
								  flag = item.IndexOf("properties/") <= -1;
								  if (!flag)
								  {
									  item = StringSlicer.a(item, item.IndexOf("properties/") + "properties/".Length);

									  // The column is then emitted as Id, so the parent check
									  // below, which tests for "name", does not run for it.
									  name = "Id";
								  }
								  value += item;
							  }
						  }
						  else
						  {
							  for (int index = 0; index < record.mw(name); index++)
							  {
								  flag = value.Equals("");
								  if (!flag)
								  {
									  value += ",";
								  }
								  value += record.EJ(name, index);
							  }
						  }
					  }
				  }
				  context.Vx(name, value);

				  flag = ConnectionStringParser2.fS(collectionName);
				  if (!flag)
				  {
					  flag = !name.ToLower().Equals("name");
					  if (!flag)
					  {
						  // parentEnd is one before the position of the collection name in the
						  // value; when that name is absent or at the very start, no parent is
						  // set.
						  int parentEnd = value.IndexOf(collectionName) - 1;
						  flag = parentEnd < 0;
						  if (!flag)
						  {
							  context.Vx("parent", StringSlicer.d(value, 0, parentEnd));
						  }
					  }
				  }
			  }
		  }
		  context.mU();
	  }

	  /// <summary>
	  /// For the Universal schema, the lowered name loses a "ga:" prefix and goes to columnNames
	  /// with its kind in columnTypes. For other schemas, the name goes to dimensionNames when yi
	  /// holds for "dimension", and to metricNames otherwise. columnKinds records the kind for the
	  /// name in every case.
	  /// </summary>
	  private void AddColumnHeader(string name, string kind)
	  {
		  columnKinds.t(name, kind);
		  bool flag = !ConnectionStringParser2.yi(schemaName, UniversalSchema);
		  if (!flag)
		  {
			  flag = !name.StartsWith("ga:");
			  if (!flag)
			  {
				  columnNames.Add(StringSlicer.d(name, 3, name.Length).ToLower());
			  }
			  else
			  {
				  columnNames.Add(name.ToLower());
			  }
			  columnTypes.Add(kind);
		  }
		  else
		  {
			  flag = !ConnectionStringParser2.yi(kind, "dimension");
			  if (!flag)
			  {
				  dimensionNames.Add(name);
			  }
			  else
			  {
				  metricNames.Add(name);
			  }
		  }
		  flag = !ConnectionStringParser2.yi(kind, "metrics") || selectedMetrics.Contains(name);
		  if (!flag)
		  {
			  columnKinds.t(name, kind);
		  }
		  else
		  {
			  flag = selectedDimensions.Contains(name);
			  if (!flag)
			  {
				  columnKinds.t(name, kind);
			  }
		  }
	  }

	  /// <summary>
	  /// For a date column, "(other)" becomes null, a value shorter than 8 characters throws, and
	  /// any other value is rebuilt with hyphens. Values of columns in neither selection list are
	  /// also appended to builder, comma-separated. Every value is set on the row under its column
	  /// name.
	  /// </summary>
	  private void SetColumnValue(IExecutionContext context, string column, string value, CriteriaTrace builder)
	  {
		  bool flag = !column.ToLower().Equals("date");
		  if (!flag)
		  {
			  flag = !value.Equals("(other)");
			  if (!flag)
			  {
				  value = null;
			  }
			  else
			  {
				  flag = value.Length >= 8;
				  if (!flag)
				  {
					  throw LocalizedMessages.CreateException("AnalyticsCoreException", "The date value [{0}] could not be parsed.", value);
				  }
				  value = StringSlicer.d(value, 0, 4) + "-" + StringSlicer.d(value, 4, 6) + "-" + StringSlicer.d(value, 6, 8);
			  }
		  }
		  flag = selectedDimensions.Contains(column.ToLower()) || selectedMetrics.Contains(column.ToLower());
		  if (!flag)
		  {
			  flag = builder.B() <= 0;
			  if (!flag)
			  {
				  builder.sY(",");
			  }
			  builder.sY(value);
		  }
		  context.Vx(column, value);
	  }

	  /// <summary>
	  /// Only a dateRange column yields an index from fT of its value; every other column uses
	  /// range 0.
	  /// </summary>
	  private int GetDateRangeIndex(string column, string value)
	  {
		  int result;
		  bool flag = !column.ToLower().Equals("daterange");
		  if (!flag)
		  {
			  result = ConnectionStringParser2.fT(value);
		  }
		  else
		  {
			  result = 0;
		  }
		  return result;
	  }

	  /// <summary>
	  /// Puts ", " between values but none after the last; when mw reports no items for the field,
	  /// the result is "".
	  /// </summary>
	  private string JoinArrayValues(string name, JsonRecord record)
	  {
		  string joined = "";
		  for (int index = 0; index < record.mw(name); index++)
		  {
			  joined += record.EJ(name, index);
			  joined = index < record.mw(name) - 1 ? joined + ", " : joined;
		  }
		  string result = joined;
		  return result;
	  }
	  /// <summary>
	  /// Of the listener callbacks, only OnResponseHeader, OnHttpError and OnResponseData change
	  /// state; the others have empty bodies.
	  /// </summary>
	  public void OnRowsLoaded(ObjectList<JsonRecord> rows)
	  {
	  }
	  public void OnProgress(int code, string message)
	  {
	  }
	  public void OnRequestError(string url, int code, string message)
	  {
	  }
	  public void OnWarning(int code, string message)
	  {
	  }
	  public void OnRetry(int attempt)
	  {
	  }
	  public void OnNotice(int code, string message)
	  {
	  }
	  /// <summary>
	  /// The Content-Type value goes to responseReader.h, so the reader must exist before sending,
	  /// which ExecuteRequest ensures.
	  /// </summary>
	  public void OnResponseHeader(string name, string value)
	  {
		  bool flag = !name.ToLower().Equals("content-type");
		  if (!flag)
		  {
			  responseReader.h(value);
		  }
	  }
	  public void OnResponseInfo(int code, string name, string value)
	  {
	  }
	  public void OnFlagsReceived(string name, bool[] flags)
	  {
	  }
	  public void OnRequestDetails(string method, string url, string host, string path, string query, bool secure)
	  {
	  }
	  public void OnBinaryReceived(byte[] data, string name, string contentType, string encoding, bool[] flags)
	  {
	  }
	  public void OnTextReceived(string text)
	  {
	  }
	  public void OnStatusReceived(int status)
	  {
	  }
	  public void OnHttpError(string statusLine, int statusCode, string reason)
	  {
		  bool flag = statusCode < 400;
		  if (!flag)
		  {
			  httpErrorOccurred = true;
		  }
	  }
	  /// <summary>
	  /// Only kind 1 chunks are handled. Each chunk goes to responseBuffer.M, and unless an HTTP
	  /// error was flagged, the reader gets responseBuffer.d(). An ApiException raised there is
	  /// kept in pendingException instead of leaving the callback.
	  /// </summary>
	  public void OnResponseData(int kind, long length, int count, byte[] data)
	  {
		  bool flag = !(kind == 1);
		  if (!flag)
		  {
			  try
			  {
				  responseBuffer.M(data);
				  flag = httpErrorOccurred;
				  if (!flag)
				  {
					  responseReader.W(responseBuffer.d());
				  }
			  }
			  catch (ApiException ex)
			  {
				  pendingException = ex;
			  }
		  }
	  }
	}

}
