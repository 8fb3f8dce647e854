/*
 * Turns one SQL statement against a view into calls on the remote API and shapes what comes back.
 * ExecuteRequest reads the view's column metadata into vm and works out the tenant and the
 * resource id from the statement. It then chooses read, write or delete handlers by the Action
 * setting and by the API kind in base.S. For inserts and updates it fills the request paths
 * through BuildRequestBody and the per-table preparers before base.K.dX is called. FinishResponse,
 * the IResultWriter member, relies on fields ExecuteRequest leaves behind (postExecuted,
 * queryComplete, the page counters and the line position counter), so an instance carries the
 * state of one statement and ExecuteRequest has to run first.
 */
using System;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Caching
{
	internal partial class XeroRequestExecutor : RequestBase, IRequestHandler, IResultWriter
	{
	
		/// <summary>
		/// The Id of the resource, taken from the query
		/// </summary>
		protected internal string resourceSubType = "";

		/// <summary>
		/// The type of action to be performed
		/// </summary>
		protected internal string action;

		/// <summary>
		/// The TenancyId to use, set by the caller, if not specified in the Request from the View
		/// </summary>
		private string tenantId;

		/// <summary>
		/// The line item number taken from the Id
		/// </summary>
		protected internal string resourceId = "";

		/// <summary>
		/// The path appended to the response root when posting
		/// </summary>
		protected internal string resourcePathSuffix = "";

		/// <summary>
		/// The handler that runs the request
		/// </summary>
		protected internal IRequestHandler Request;

		/// <summary>
		/// The element within the return object that the results are stored in
		/// </summary>
		protected internal string repeatElement;

		/// <summary>
		/// The element within the return object the the sub-results are stored in
		/// </summary>
		protected internal string repeatElementAlt;

		/// <summary>
		/// The root of the response object
		/// </summary>
		private string responseRoot;

		/// <summary>
		/// The metadata from the View about the query
		/// </summary>
		private ColumnMap vm;

		/// <summary>
		/// The column holding the line item id
		/// </summary>
		protected internal string Variablepath = "";

		/// <summary>
		/// The name of the key column
		/// </summary>
		protected internal string idResourceURL = "";

		/// <summary>
		/// the position of the current row within its resource
		/// </summary>
		protected internal int singleResourceIdNum = 1;

		/// <summary>
		/// previous resourceID sent to feed
		/// </summary>
		protected internal string resourceIdBef = "";

		/// <summary>
		/// variables to be parsed from the view for invoice sub reports
		/// </summary>
		protected internal ItemList<string> invoiceColumnList = new ItemList<string>();
		/// <summary>
		/// Lowercased names of array columns whose xPath does not start with repeatElementAlt,
		/// filled by CacheColumnMetadata. SetResponsePaths maps these columns to the
		/// xmlArrayResponse keys, and BuildRequestBody writes their values, split by
		/// StringHelper.KW on ',', as indexed elements a[0]/b, a[1]/b and so on.
		/// </summary>
		protected internal ItemList<string> invColumns = new ItemList<string>();

		/// <summary>
		/// a list of columns that should be required
		/// </summary>
		protected internal ItemList<string> requiredColList = new ItemList<string>();

		/// <summary>
		/// the number of pages to return, unlimited if set to -1
		/// </summary>
		protected internal int customPageSize = -1;

		/// <summary>
		/// the number of pages to skip
		/// </summary>
		protected internal int customPageNum = 0;

		/// <summary>
		/// the current number of queries that have been done to the Xero API
		/// </summary>
		protected internal int totalQueriesDone = 0;

		/// <summary>
		/// if 'true' a write has been done
		/// </summary>
		protected internal bool postExecuted = false;

		/// <summary>
		/// if 'true' the results have already been gathered
		/// </summary>
		protected internal bool queryComplete = false;

		/// <summary>
		/// if 'true' a History table is being queried
		/// </summary>
		protected internal bool historyTable = false;

		/// <summary>
		/// if 'true' a single resource is expected to be returned
		/// </summary>
		protected internal bool singleResource = false;

		/// <summary>
		/// if 'true' a row read before an UPDATE or DELETE meets its whole WHERE
		/// </summary>
		private bool whereMet = false;

		/// <summary>
		/// query variables passed to Xero
		/// </summary>
		protected internal KeyIndex<string, string> queryProperties = new KeyIndex<string, string>();
	
		/// <summary>
		/// The connection to the Data Source has been established, the
		/// view has been built and validated.
		/// </summary>
		public void ExecuteRequest(IRequestContext context)
		{
		  h(context);

		  // Where should we expect to find the results, in the Response object
		  this.action = M.BF("Action");
		  this.repeatElement = StringHelper.hv(M.BF("RepeatElement"), "");
		  this.repeatElementAlt = StringHelper.hv(M.BF("SubRepeatElement"), "");

		  // The Files, Assets and Projects kinds set historyTable. It selects '/' as responseRoot
		  // and the ReadHandler, WriteHandler and DeleteHandler family below instead of the Xml
		  // ones. Accounting history tables are a separate case, marked later by historyBool.
		  this.historyTable = (base.S == RequestBase.Oy.Files || base.S == RequestBase.Oy.Assets || base.S == RequestBase.Oy.Projects);

		  if (historyTable)
		  {
			  this.responseRoot = "/";
		  }
		  else
		  {
			  this.responseRoot = "/Response";
		  }

		  // applies rows@next to the paginated connection to the API
		  string tableName = M.BF("Resource");
		  // rows@next comes back in the form FinishResponse writes: totalQueriesDone, then '|',
		  // then the next page token. The count part restores totalQueriesDone so the page limit
		  // spans calls. The token is passed as 'offset' for Journals and as 'page' for every
		  // other resource.
		  if (!StringHelper.yu(M.BF("rows@next")))
		  {
			  string[] v = StringHelper.MQ(M.BF("rows@next"), "|");
			  if (StringHelper.hs(tableName, "Journals"))
			  {
				  this.totalQueriesDone = StringHelper.hQ(v[0], 0);
				  M.QB("offset", v[1]);
			  }
			  else
			  {
				  this.totalQueriesDone = StringHelper.hQ(v[0], 0);
				  M.QB("page", v[1]);
			  }
		  }

		  // encapsulates the original Query Provided by the user
		  SqlStatement sqlStmt = base.l.GetStatement();

		  SqlTable table = sqlStmt.GetTable();

		  // Loads the view metadata
		  ColumnInfo[] columns = ExpressionEvaluator.S((IDataConnection) base.s, table.GetCatalog(), table.GetSchema(), table.GetName());
		  // vm holds the view's column metadata. getObjectId, CacheColumnMetadata,
		  // SetResponsePaths, MarkLineItemIds, GetXeroPath and BuildRequestBody all index it, so
		  // it must be built before any of them runs.
		  this.vm = new ColumnMap(columns);

		  idResourceURL = getObjectId();

		  // CacheColumnMetadata reads repeatElement and repeatElementAlt as they stand now, before
		  // the singular variants may replace them further down. The required, line item and array
		  // column lists are therefore keyed to the plural paths.
		  this.CacheColumnMetadata();
	
		  M.QB("XeroKeyAttr", idResourceURL);
		  IDataConnection conn = (IDataConnection) context.BQ("connection");
	
		  // loads the filters into the object
		  if (sqlStmt is SqlQueryStatement && ConnectionHelper.e(conn, table.GetName()))
		  {
			  // For SELECTs on tables that ConnectionHelper.e accepts, the id is taken from the
			  // parsed query's criteria for the column ConnectionHelper.m names. The later lookups
			  // by 'Id' and by idResourceURL run only when StringHelper.yu holds for what this
			  // leaves in resourceSubType.
			  SqlParser query = (SqlParser) context.BQ("query");
			  this.resourceSubType = ExpressionEvaluator.S(query.GetStatement().GetCriteria(), ConnectionHelper.m(conn, table.GetName()));
		  }
		  // The tenant comes from the WHERE of a SELECT, UPDATE or DELETE. For an INSERT, the
		  // column loop stops at the first tenantid column that has a value expression and whose
		  // evaluated string fails the StringHelper.yu check, so any later tenantid column is
		  // ignored.
		  if (sqlStmt is SqlQueryStatement || sqlStmt is SqlUpdateStatement || sqlStmt is SqlDeleteStatement)
		  {
			  this.tenantId = ExpressionEvaluator.S(sqlStmt.GetCriteria(), "TenantId");
		  }
		  else if (sqlStmt is SqlXsertStatement)
		  {
			  using (SqlCollectionEnum<SqlColumn> cEnum = sqlStmt.GetColumns().GetEnumerator())
			  {
				  while (cEnum.MoveNext())
				  {
					  SqlColumn column = cEnum.Current;
					  if (StringHelper.hs(column.GetColumnName(), "tenantid") && column.GetValueExpr() != null)
					  {
						  string tID = column.GetValueExpr().Evaluate().GetValueAsString("");
						  if (!StringHelper.yu(tID))
						  {
							  this.tenantId = tID;
							  break;
						  }
					  }
				  }
			  }
		  }
		  // A tenant that TenantValidator.A rejects ends the statement with an error before any
		  // request is sent. An accepted tenant is passed on as 'TenantId' and is also passed to
		  // each response in FinishResponse.
		  if (!StringHelper.yu(this.tenantId))
		  {
			  if (!TenantValidator.A(this.tenantId))
			  {
				  throw new XeroException("Xero", "Provided TenantId value '" + this.tenantId + "' is not valid, check the Tenants view.");
			  }
			  M.QB("TenantId", this.tenantId);
		  }
	
		  // changes the way the call is made for History tables, so History URLs are called correctly
		  bool historyBool = false;
		  // For an Accounting table whose name StringHelper.hs pairs with 'History', tableName
		  // becomes the 'History' setting, and 'History' plus that name is passed as the Resource.
		  // historyBool then picks the history handlers, demands an id further down and turns off
		  // the invoice discount step.
		  if (base.S == RequestBase.Oy.Accounting && StringHelper.hs(tableName, "History"))
		  {
			  historyBool = true;
			  tableName = M.BF("History");
			  M.QB("Resource", "History" + tableName);
		  }
	
		  // Finds the resource Id in the query
		  if (StringHelper.yu(resourceSubType))
		  {
			  // The id is sought first in an 'Id' column of the statement, then in the key column
			  // from getObjectId. singleResource records whether either lookup produced one, and
			  // it later steers paging and the singular repeat elements.
			  resourceSubType = SqlColumnReader.N(sqlStmt, "Id");
		  }
		  if (StringHelper.yu(resourceSubType))
		  {
			  resourceSubType = SqlColumnReader.N(sqlStmt, idResourceURL);
		  }
		  // sets this variable used mainly for pagination
		  singleResource = !StringHelper.yu(resourceSubType);
		  // changes the Id field name to 'ObjectId' in certain circumstances
		  if (StringHelper.yu(resourceSubType) && base.S == RequestBase.Oy.Files && tableName.Equals("Associations"))
		  {
			  // Files Associations without an id fall back to ObjectId, prefixed with '/'.
			  // singleResource was already set above, so an id found here does not change it.
			  resourceSubType = SqlColumnReader.N(sqlStmt, "ObjectId");
			  if (!StringHelper.yu(resourceSubType))
			  {
				  resourceSubType = "/" + resourceSubType;
			  }
		  }
		  // Small check to make sure that the POST, does not pass a non existent field onto Xero
		  if (base.S == RequestBase.Oy.Accounting && tableName.Equals("ContactGroups") && sqlStmt is SqlXsertStatement)
		  {
			  // A ContactGroups insert drops any id so that the Post branch takes its INSERT path.
			  // It still sets singleResource to true so the singular repeat elements apply.
			  resourceSubType = null;
			  singleResource = true;
		  }
		  // Project tasks and time entries live under a project. ProjectId 'p1' with TaskId 't9'
		  // gives resourceSubType 'p1/t9' and singleResource true. ProjectId 'p1' alone gives 'p1'
		  // and a list read, because singleResource holds only when the id contains '/'. Table
		  // names are compared case-sensitively here.
		  if (base.S == RequestBase.Oy.Projects && !(sqlStmt is SqlXsertStatement))
		  {
			  string projectId = SqlColumnReader.N(sqlStmt, "ProjectId");
			  string taskOrTimeId;
			  if (tableName.Equals("tasks"))
			  {
				  taskOrTimeId = "TaskId";
			  }
			  else if (tableName.Equals("time"))
			  {
				  taskOrTimeId = "TimeEntryId";
			  }
			  else
			  {
				  taskOrTimeId = null;
			  }
			  if (taskOrTimeId != null)
			  {
				  string subTaskOrTimeId = SqlColumnReader.N(sqlStmt, taskOrTimeId);
				  // Without a ProjectId, the only id accepted is one that already contains '/';
				  // anything else ends with an error.
				  if (StringHelper.yu(projectId) && (resourceSubType ?? "").IndexOf('/') < 0)
				  {
					  throw new XeroException("Xero", "The " + tableName + " of a project need ProjectId = '...' outside an OR.");
				  }
				  if (!StringHelper.yu(projectId) && !StringHelper.yu(subTaskOrTimeId))
				  {
					  resourceSubType = projectId + "/" + subTaskOrTimeId;
				  }
				  else if (!StringHelper.yu(projectId) && StringHelper.yu(resourceSubType))
				  {
					  resourceSubType = projectId;
				  }
				  singleResource = resourceSubType != null && resourceSubType.Contains("/");
			  }
		  }
	
		  // Project users are always read as a list, whatever id the statement names.
		  if (base.S == RequestBase.Oy.Projects && tableName.Equals("projectsusers"))
		  {
			  resourceSubType = null;
			  singleResource = false;
		  }
	
		  // History reads and adds have to name one record, because the history URL is built per record; history
		  // records are not changed or deleted.
		  if (historyBool && (StringHelper.yu(resourceSubType) || !(this.action.Equals("Get") || this.action.Equals("Post"))))
		  {
			  throw new XeroException("Xero", StringHelper.yu(resourceSubType) ? "A " + idResourceURL + " is required when using this history table" : "A history table is only read or added to.");
		  }
	
		  // A JSON service creates one object, sent and answered in its single form.
		  if (historyTable && sqlStmt is SqlXsertStatement)
		  {
			  singleResource = true;
		  }

		  // For a single resource, the Singular* settings replace the repeat elements, and the
		  // replacements are passed back into M. This way SetResponsePaths and the handlers see
		  // the same paths.
		  if (singleResource)
		  {
			  repeatElement = StringHelper.hv(M.BF("SingularRepeatElement"), repeatElement);
			  repeatElementAlt = StringHelper.hv(M.BF("SingularSubRepeatElement"), repeatElementAlt);
			  // The read handler takes its rows at the message's paths.
			  M.QB("RepeatElement", repeatElement);
			  M.QB("SubRepeatElement", repeatElementAlt);
		  }
	
		  if (!StringHelper.yu(repeatElementAlt) && !StringHelper.yu(resourceSubType))
		  {
			  // changes the resourceId to match and correct URL format
			  if (resourceSubType.Contains("|"))
			  {
				  int seperatorLoc = resourceSubType.IndexOf("|");
				  resourceId = StringSlices.T(resourceSubType, 0, seperatorLoc);
				  resourceSubType = StringSlices.T(resourceSubType, seperatorLoc + 1);
			  }
		  }
		  else if (historyBool && !StringHelper.yu(resourceSubType))
		  {
			  // A history id containing '/' keeps only what follows its first '/'.
			  if (resourceSubType.Contains("/"))
			  {
				  int seperatorLoc = resourceSubType.IndexOf("/");
				  resourceSubType = StringSlices.T(resourceSubType, seperatorLoc + 1);
			  }
		  }
	
		  // Get picks its reader by kind: the Xml reader for non-history kinds, the history reader
		  // for Accounting history tables, and the plain reader otherwise. The same three-way
		  // choice recurs for the writes.
		  if (this.action.Equals("Get"))
		  {
			  if (!historyTable)
			  {
				  Request = new XmlReadHandler();
			  }
			  else if (historyBool)
			  {
				  Request = new HistoryReadHandler();
			  }
			  else
			  {
				  Request = new ReadHandler();
			  }
			  // Only Accounting and Payroll resources flagged SupportsWhere have the statement's
			  // filter passed on as 'where', with 'isOrClause' taken from base.n.m().
			  bool supportsWhere = (base.S == RequestBase.Oy.Accounting || base.S == RequestBase.Oy.Payroll) && StringHelper.hN(M.BF("SupportsWhere"), false);
			  bool hasSpecialFilter = StringHelper.hN(M.BF("HasSpecialFilter"), false);
			  // A read by id passes 'ResourceId'. In every branch below, base.n.K runs on the
			  // SELECT with vm and M. A XeroException passes through unchanged, and any other
			  // exception is wrapped in one carrying ExceptionFormatter.l's message.
			  if (!StringHelper.yu(resourceSubType))
			  {
				  M.QB("ResourceId", resourceSubType);
				  // The other conditions of a read by id are applied to the rows it gives.
				  {
					  try {
						  base.n.K((SqlStatement) base.l.GetSelect(), vm, M);
					  }
					  catch (XeroException) {
						  throw;
					  }
					  catch (System.Exception ex) {
						  throw new XeroException("Xero", ExceptionFormatter.l(ex), ex);
					  }
				  }
			  }
			  else if (supportsWhere)
			  {
				  // 'updateddateutc' is passed empty before base.n.K runs. The returned filter
				  // string is passed as 'where' only when it fails the StringHelper.yu check.
				  M.QB("updateddateutc", "");
				  string where = "";
				  try {
					  where = base.n.K((SqlStatement) base.l.GetSelect(), vm, M);
					  M.QB("isOrClause", "" + base.n.m());
				  }
				  catch (XeroException) {
					  throw;
				  }
				  catch (System.Exception ex) {
					  throw new XeroException("Xero", ExceptionFormatter.l(ex), ex);
				  }
				  if (!StringHelper.yu(where))
				  {
					  M.QB("where", where);
				  }
			  }
			  else if (base.S == RequestBase.Oy.Accounting || base.S == RequestBase.Oy.Payroll)
			  {
				  // Accounting and Payroll resources without SupportsWhere pass 'modifiedafter'
				  // and 'createddateutc' empty before base.n.K runs. The string that call returns
				  // is not kept.
				  M.QB("modifiedafter", "");
				  M.QB("createddateutc", "");
				  try {
					  base.n.K((SqlStatement) base.l.GetSelect(), vm, M);
				  }
				  catch (XeroException) {
					  throw;
				  }
				  catch (System.Exception ex) {
					  throw new XeroException("Xero", ExceptionFormatter.l(ex), ex);
				  }
			  }
			  else
			  {
				  try {
					  base.n.K((SqlStatement) base.l.GetSelect(), vm, M);
				  }
				  catch (XeroException) {
					  throw;
				  }
				  catch (System.Exception ex) {
					  throw new XeroException("Xero", ExceptionFormatter.l(ex), ex);
				  }
			  }
			  if (!StringHelper.yu(M.BF("OutputOffset")))
			  {
				  // OutputOffset sets customPageNum. FinishResponse reaches base.K.BC only once
				  // totalQueriesDone exceeds this value, and it also counts the value into the
				  // page limit.
				  customPageNum = StringHelper.hQ(M.BF("OutputOffset"), -1);
			  }
			  // A LIMIT becomes customPageSize only for non-history kinds and only when base.n.x()
			  // holds; otherwise customPageSize stays -1 and FinishResponse applies no page limit.
			  // With LIMIT 2 and OutputOffset 1, FinishResponse stops once totalQueriesDone
			  // reaches 3.
			  if (!historyTable && base.n.x() && base.l.GetSelect().GetLimit() > 0)
			  {
				  customPageSize = base.l.GetSelect().GetLimit();
			  }
			  // SetResponsePaths runs after repeatElement is final, because it prefixes relative
			  // paths with that value.
			  SetResponsePaths(M);
			  // An Assets list with no id and no AssetStatusValue is read three times, once per
			  // status. queryComplete is set first so FinishResponse takes its queryComplete
			  // branch. Request is then cleared so the final base.K.PQ call after the action
			  // branches is skipped.
			  if (base.S == RequestBase.Oy.Assets && tableName.Equals("Assets") && StringHelper.yu(resourceSubType) && StringHelper.yu(M.BF("AssetStatusValue")))
			  {
				  queryComplete = true;
				  M.QB("AssetStatusValue", "Registered");
				  base.K.PQ(Request, M, (IResultWriter) this);
				  M.QB("AssetStatusValue", "Draft");
				  base.K.PQ(Request, M, (IResultWriter) this);
				  M.QB("AssetStatusValue", "Disposed");
				  base.K.PQ(Request, M, (IResultWriter) this);
				  Request = null;
			  }
		  }
		  else if (this.action.Equals("Post"))
		  {
			  // A Post that names an id writes to that record. Associations and history records
			  // stay INSERTs; anything else becomes an UPDATE. Setting action to 'Merge' does not
			  // enter the Merge branch below. It changes how BuildRequestBody treats null values
			  // and line numbering, and how the action check in FinishResponse behaves.
			  if (!StringHelper.yu(resourceSubType))
			  {
				  M.QB(idResourceURL, resourceSubType);
				  // An association, and a history record under the record it tells of, are always added.
				  if ((base.S == RequestBase.Oy.Files && tableName.Equals("Associations")) || historyBool)
				  {
					  M.QB("ResourceId", resourceSubType);
					  M.QB("Operation", "INSERT");
				  }
				  else
				  {
					  M.QB("ResourceId", resourceSubType);
					  M.QB("Operation", "UPDATE");
					  this.action = "Merge";
				  }
			  }
			  else
			  {
				  M.QB("Operation", "INSERT");
				  // A project's tasks and time entries are created under their project.
				  if (base.S == RequestBase.Oy.Projects && (tableName.Equals("tasks") || tableName.Equals("time")))
				  {
					  // A new task or time entry is posted under its project, so a missing
					  // ProjectId ends with an error.
					  M.QB("ResourceId", SqlColumnReader.N(sqlStmt, "ProjectId") ?? throw new XeroException("Xero", "A new row of " + tableName + " needs its ProjectId."));
				  }
			  }
	
			  IRequestHandler writeRequest;
			  if (!historyTable)
			  {
				  writeRequest = new XmlWriteHandler();
			  }
			  else if (historyBool)
			  {
				  writeRequest = new HistoryWriteHandler();
			  }
			  else
			  {
				  writeRequest = new WriteHandler();
			  }
	
			  // BuildRequestBody runs before the per-table preparers because they read and rewrite
			  // the xmlRequestPath and xmlRequestPathValue entries it produces on M.
			  try {
				  BuildRequestBody(M, base.l.GetInsert().GetColumns());
			  }
			  catch (XeroException) {
				  throw;
			  }
			  catch (System.Exception ex) {
				  throw new XeroException("Xero", ExceptionFormatter.l(ex), ex);
			  }
			  // Accounting writes get table-specific adjustments. Invoice discounts are skipped
			  // for history tables. MarkLineItemIds runs for every Accounting write so that
			  // FinishResponse can recognise the line items just sent.
			  if (base.S == RequestBase.Oy.Accounting)
			  {
				  if (tableName.Equals("ContactGroups"))
				  {
					  PrepareContactGroupInsert(M, base.l.GetInsert().GetColumns());
				  }
				  else if (tableName.Equals("Invoices") && (!historyBool))
				  {
					  PrepareInvoiceDiscounts(M, base.l.GetInsert().GetColumns(), resourceId);
				  }
				  MarkLineItemIds(M);
			  }
	
			  // Only the first returned message is read. Its responseXML, when present, is copied
			  // into M before the read handler runs.
			  IRequestMessage[] r = base.K.dX(writeRequest, M);
	
			  if (!StringHelper.yu(r[0].BF("responseXML")))
			  {
				  M.QB("responseXML", r[0].BF("responseXML"));
			  }
			  SetResponsePaths(M);
			  // postExecuted makes FinishResponse report one affected row. A read handler is then
			  // set so the final base.K.PQ call still runs after the write.
			  postExecuted = true;
			  if (!historyTable)
			  {
				  Request = new XmlReadHandler();
			  }
			  else if (historyBool)
			  {
				  Request = new HistoryReadHandler();
			  }
			  else
			  {
				  Request = new ReadHandler();
			  }
		  }
		  else if (this.action.Equals("Merge"))
		  {
			  M.QB("Operation", "UPDATE");
			  // An UPDATE needs an id found among the statement's conditions; without one it ends
			  // with an error naming the key column.
			  if (!StringHelper.yu(resourceSubType))
			  {
				  M.QB(idResourceURL, resourceSubType);
				  M.QB("ResourceId", resourceSubType);
			  }
			  else
			  {
				  throw new XeroException("Xero", "An UPDATE takes its " + idResourceURL + " only from '=' outside an OR.");
			  }
			  IRequestHandler writeRequest;
			  if (!historyTable)
			  {
				  writeRequest = new XmlWriteHandler();
			  }
			  else
			  {
				  writeRequest = new WriteHandler();
			  }
			  try {
				  BuildRequestBody(M, base.l.GetUpdate().GetColumns());
			  }
			  catch (XeroException) {
				  throw;
			  }
			  catch (System.Exception ex) {
				  throw new XeroException("Xero", ExceptionFormatter.l(ex), ex);
			  }
			  // whereMet is set only by BuildRequestBody's read of the existing row. When no row
			  // read matched the full WHERE, the method returns here: nothing is written and no
			  // handler runs.
			  if (!whereMet)
			  {
				  return;
			  }
			  if (base.S == RequestBase.Oy.Accounting)
			  {
				  if (tableName.Equals("Accounts"))
				  {
					  PrepareAccountStatus(M, base.l.GetUpdate().GetColumns());
				  }
				  else if (tableName.Equals("ContactGroups"))
				  {
					  PrepareContactGroupUpdate(M, base.l.GetUpdate().GetColumns());
					  // For ContactGroups, only a row whose resourceId is '1' goes on to be
					  // written. Any other line position, such as the '2' in '2|abc', returns with
					  // nothing sent.
					  if (!resourceId.Equals("1"))
					  {
						  return;
					  }
				  }
				  else if (tableName.Equals("Invoices"))
				  {
					  PrepareInvoiceDiscounts(M, base.l.GetUpdate().GetColumns(), resourceId);
				  }
			  }

			  // for Project updates, only the Status may be set
			  if (base.S == RequestBase.Oy.Projects)
			  {
				  if (tableName.Equals("projects"))
				  {
					  PrepareProjectStatus(M, base.l.GetUpdate().GetColumns());
				  }
			  }

			  // As in the Post branch, only the first returned message's responseXML is copied,
			  // postExecuted is set and a reader runs afterwards.
			  IRequestMessage[] r = base.K.dX(writeRequest, M);
		 
			  if (!StringHelper.yu(r[0].BF("responseXML")))
			  {
				  M.QB("responseXML", r[0].BF("responseXML"));
			  }
			  postExecuted = true;
			  SetResponsePaths(M);

			  if (!historyTable)
			  {
				  Request = new XmlReadHandler();
			  }
			  else
			  {
				  Request = new ReadHandler();
			  }
		  }
		  else if (this.action.Equals("Delete"))
		  {
			  M.QB("Operation", "DELETE");
			  // A DELETE also needs an id. BuildRequestBody is still called because its read of
			  // the existing row sets whereMet, the only condition that lets the delete go ahead.
			  if (!StringHelper.yu(resourceSubType))
			  {
				  M.QB(idResourceURL, resourceSubType);
				  M.QB("ResourceId", resourceSubType);
			  }
			  else
			  {
				  throw new XeroException("Xero", "A DELETE takes its " + idResourceURL + " only from '=' outside an OR.");
			  }
			  try {
				  BuildRequestBody(M, base.l.GetDelete().GetColumns());
			  }
			  catch (System.Exception ex) {
				  throw new XeroException("Xero", ExceptionFormatter.l(ex));
			  }
			  if (!whereMet)
			  {
				  return;
			  }
			  // Deleting from ContactGroups removes one contact from its group. resourceId holds
			  // the line position that, together with the group id, names the row to look up. Any
			  // failure is reported with the group id in the message.
			  if (base.S == RequestBase.Oy.Accounting && tableName.Equals("ContactGroups"))
			  {
				  try {
					  PrepareContactGroupDelete(M, resourceSubType, resourceId);
				  }
				  catch (System.Exception ex) {
					  throw new XeroException("Xero", "Could not get contact ID for ContactGroup ID: " + StringHelper.mx(ex));
				  }
			  }
			  // Unlike Post and Merge, no write is sent here through base.K.dX. The delete handler
			  // becomes the Request that base.K.PQ runs at the end.
			  postExecuted = true;
			  if (!historyTable)
			  {
				  Request = new XmlDeleteHandler();
			  }
			  else
			  {
				  Request = new DeleteHandler();
			  }
		  }
		  else
		  {
			  throw new InvalidActionException("Only Get, Post, Merge, and Delete are valid actions.");
		  }
		  // Request is null only after the Assets three-status read, which has already run its
		  // requests.
		  if (Request != null)
		  {
			  base.K.PQ(Request, M, (IResultWriter) this);
		  }
	  }

	  /// <summary>
	  /// Used to allow the setting of elements in Xero Updates which affect 1 item in a list
	  /// </summary>
	  /// <param name="cmd"></param>
	  private void MarkLineItemIds(IRequestMessage cmd)
	  {
		  // Finds the first column flagged xeroLineItemId and keeps its xpath in idCheck and its
		  // name in Variablepath. Each request path containing '[' is compared with its first
		  // bracket pair removed, so 'a[2]/b' counts as 'a/b'. When that path ends with idCheck,
		  // its value is stored in queryProperties as both key and value. FinishResponse later
		  // skips rows whose Variablepath value is among them.
		  string idCheck = "";
		  int i = 0;
		  while (i < vm.A())
		  {
			  if (StringHelper.hN(vm.IF(i, "other:xeroLineItemId"), false))
			  {
				  idCheck = vm.IF(i, "other:xpath");
				  Variablepath = vm.T(i);
				  break;
			  }
			  i++;
		  }
		  if (!StringHelper.yu(idCheck))
		  {
			  for (i = 0; i < cmd.BW("xmlRequestPath"); i++)
			  {
				  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
				  int k = xmlRequestPath.IndexOf('[');
				  if (k == -1)
				  {
					  continue;
				  }
				  int j = xmlRequestPath.IndexOf(']');
				  string strippedPath = StringSlices.T(xmlRequestPath, 0, k) + StringSlices.T(xmlRequestPath, j + 1);
				  string b = cmd.Qa("xmlRequestPathValue", i);
				  if (!strippedPath.EndsWith(idCheck))
				  {
					  continue;
				  }
				  queryProperties.c(b, b);
			  }
		  }
	  }
	
	  /// <summary>
	  /// Splits the inserted columns, tenantid aside, into the group id, contact columns
	  /// (contact_contactid* or contactaggregate*) and any others. Contact columns need the group
	  /// id and may not be mixed with other columns. With no contact column present, the method
	  /// changes nothing.
	  /// </summary>
	  private void PrepareContactGroupInsert(IRequestMessage cmd, SqlCollection<SqlColumn> cols)
	  {
		  bool contactIdSet = false;
		  bool contactIDColIsSet = false;
		  bool otherColsSet = false;
		  using (SqlCollectionEnum<SqlColumn> colsEnum = cols.GetEnumerator())
		  {
			  while (colsEnum.MoveNext())
			  {
				  SqlColumn col = colsEnum.Current;
				  string lowerCaseCol = col.GetColumnName().ToLower();
				  if (lowerCaseCol.Equals("tenantid"))
				  {
					  continue;
				  }
				  if (lowerCaseCol.Equals("contactgroupid"))
				  {
					  contactIdSet = true;
				  }
				  else if (lowerCaseCol.StartsWith("contact_contactid"))
				  {
					  contactIDColIsSet = true;
				  }
				  else if (lowerCaseCol.StartsWith("contactaggregate"))
				  {
					  contactIDColIsSet = true;
				  }
				  else {
					  otherColsSet = true;
				  }
			  }
		  }
		  if (contactIDColIsSet && !contactIdSet)
		  {
			  throw new XeroException("Xero", "ContactGroupID must be provided when inserting contacts into a group");
		  }
		  if (contactIDColIsSet && otherColsSet)
		  {
			  throw new XeroException("Xero", "Xero does does not allow contacts to be inserted with other fields. Please insert just the fields starting with [Contact_].");
		  }
		  if (contactIDColIsSet)
		  {
			  // Take columns and find Contact Id columns, Others will be ignored
			  string contactGroupId = null;
			  ItemList<string> contactIdsToAdd = new ItemList<string>();
			  // The group id and every ContactID value are gathered in path order from the request
			  // paths that BuildRequestBody produced.
			  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
			  {
				  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
				  string xmlRequestPathValue = cmd.Qa("xmlRequestPathValue", i);
				  if (xmlRequestPath.EndsWith("ContactGroupID"))
				  {
					  contactGroupId = xmlRequestPathValue;
				  }
				  else if (xmlRequestPath.EndsWith("ContactID"))
				  {
					  contactIdsToAdd.Add(xmlRequestPathValue);
				  }
			  }
			  if (StringHelper.yu(contactGroupId))
			  {
				  throw new XeroException("Xero", "ContactGroupID cannot be NULL or empty when inserting contacts.");
			  }
			  // Both path lists are then passed to cmd.Bu, and the contacts are sent as one
			  // aggregate. Each id, passed through StringHelper.bb, goes inside
			  // <Contact><ContactID>…</ContactID></Contact>, and any aggregate BuildRequestBody
			  // already set is appended after them.
			  cmd.Bu("xmlRequestPath");
			  cmd.Bu("xmlRequestPathValue");

			  // Convert all contact ids into an aggregate
			  XmlBuilder innerContents = new XmlBuilder();
			  for (int i = 0; i < contactIdsToAdd.QW(); i++)
			  {
				  innerContents.kd("<Contact><ContactID>");
				  innerContents.kd(StringHelper.bb(contactIdsToAdd.dd(i)));
				  innerContents.kd("</ContactID></Contact>");
			  }
			  string existingContents = cmd.BF("xmlRequestAggregateValue");
			  if (!StringHelper.yu(existingContents))
			  {
				  innerContents.kd(existingContents);
			  }
			  cmd.QB("xmlRequestAggregateValue", innerContents.ToString());
			  cmd.QB("xmlRequestAggregatePath", "/Contacts");
			  cmd.QB("Operation", "INSERT");
			  // The request is re-pointed at the group's Contacts resource with the group id as
			  // ResourceId, and Operation is forced to INSERT.
			  cmd.QB("Resource", "ContactGroups#Contacts");
			  cmd.QB("ResourceId", contactGroupId);
		  }
	  }
	
	  /// <summary>
	  /// Rejects any contact column, then keeps only the group id, Name and Status values from the
	  /// request paths and passes them back at fixed paths. j counts only the values kept: with
	  /// Name and Status but no id, Name goes to index 0 and Status to index 1. A later path with
	  /// the same suffix overrides an earlier one.
	  /// </summary>
	  private void PrepareContactGroupUpdate(IRequestMessage cmd, SqlCollection<SqlColumn> cols)
	  {
		  using (SqlCollectionEnum<SqlColumn> colsEnum = cols.GetEnumerator())
		  {
			  while (colsEnum.MoveNext())
			  {
				  SqlColumn col = colsEnum.Current;
				  if (col.GetColumnName().ToLower().StartsWith("contact_contactid"))
				  {
					  throw new XeroException("Xero", "Contacts already within a group cannot be updated, please delete them and re-insert them");
				  }
			  }
		  }
		  string contactGroupId = null;
		  string contactGroupName = null;
		  string contactGroupStatus = null;
		  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
		  {
			  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
			  string xmlRequestPathValue = cmd.Qa("xmlRequestPathValue", i);
			  if (xmlRequestPath.EndsWith("ContactGroupID"))
			  {
				  contactGroupId = xmlRequestPathValue;
			  }
			  else if (xmlRequestPath.EndsWith("Name"))
			  {
				  contactGroupName = xmlRequestPathValue;
			  }
			  else if (xmlRequestPath.EndsWith("Status"))
			  {
				  contactGroupStatus = xmlRequestPathValue;
			  }
		  }
		  cmd.Bu("xmlRequestPath");
		  cmd.Bu("xmlRequestPathValue");
		  int j = 0;

		  if (!StringHelper.yu(contactGroupId))
		  {
			  cmd.PB("xmlRequestPath", "/ContactGroups/ContactGroup/ContactGroupID", j);
			  cmd.PB("xmlRequestPathValue", contactGroupId, j++);
		  }
		  if (!StringHelper.yu(contactGroupName))
		  {
			  cmd.PB("xmlRequestPath", "/ContactGroups/ContactGroup/Name", j);
			  cmd.PB("xmlRequestPathValue", contactGroupName, j++);
		  }
		  if (!StringHelper.yu(contactGroupStatus))
		  {
			  cmd.PB("xmlRequestPath", "/ContactGroups/ContactGroup/Status", j);
			  cmd.PB("xmlRequestPathValue", contactGroupStatus, j++);
		  }
		  // ResourceId is passed as resourceSubType, which is the group id left after any '|'
		  // split in ExecuteRequest.
		  cmd.QB("ResourceId", resourceSubType);
	  }
	  
	  /// <summary>
	  /// Looks up the contact behind a ContactGroups row named 'idNumber|contactGroupId', the same
	  /// form FinishResponse builds for Id. It then points the request at the group's Contacts with
	  /// that contact as DeleteContactId. Both parts go through EscapeSqlLiteral before they are
	  /// placed in the quoted literal.
	  /// </summary>
	  private void PrepareContactGroupDelete(IRequestMessage cmd, string contactGroupId, string idNumber)
	  {
		  string contactGroupIdsQuery = "SELECT Contact_ContactId FROM ContactGroups WHERE Id = '{0}|{1}'";
		  string qry = StringHelper.MW(contactGroupIdsQuery, new string[] { EscapeSqlLiteral(idNumber), EscapeSqlLiteral(contactGroupId) });
		  SqlCommandWrapper t = base.s.IZ().LX(base.s, 1, qry);
		  IResultSet resultSet = t.PX(cqt);
		  try
		  {
			  // Only the first row is read. No row, or a first row without a contact, ends with an
			  // error, and the finally block closes the result set in every case.
			  bool hasNext = resultSet.Next();
			  if (!hasNext)
			  {
				  throw new XeroException("Xero", "ContactGroup ID '" + idNumber + "|" + contactGroupId + "' does not exist");
			  }
			  string contactId = (string) resultSet.GetValue(0);
			  if (StringHelper.yu(contactId))
			  {
				  throw new XeroException("Xero", "ContactGroup ID '" + idNumber + "|" + contactGroupId + "' does not refer to a contact");
			  }
			  cmd.QB("Resource", "ContactGroups#Contacts");
			  cmd.QB("ResourceId", contactGroupId);
			  cmd.QB("DeleteContactId", contactId);
		  }
		  finally
		  {
			  resultSet.Close();
		  }
	  }

	  /// <summary>
	  /// Doubles each single quote so the value fits inside a '...' literal; for example, a'b
	  /// becomes a''b. Null stays null.
	  /// </summary>
	  private static string EscapeSqlLiteral(string value)
	  {
		  return value == null ? null : value.Replace("'", "''");
	  }
	  
	  /// <summary>
	  /// Status can only be changed on its own. When the UPDATE has no Status column, request paths
	  /// ending '/Status' are given an empty path through cmd.PB. When it does have one, any other
	  /// column is an error, and every path except AccountID and Status is given an empty path the
	  /// same way. Path endings are compared case-sensitively.
	  /// </summary>
	  private void PrepareAccountStatus(IRequestMessage cmd, SqlCollection<SqlColumn> cols)
	  {
		  bool statusSet = false;
		  using (SqlCollectionEnum<SqlColumn> colsEnum = cols.GetEnumerator())
		  {
			  while (colsEnum.MoveNext())
			  {
				  SqlColumn col = colsEnum.Current;
				  if (StringHelper.hs(col.GetColumnName(), "Status"))
				  {
					  statusSet = true;
				  }
			  }
		  }
		  if (!statusSet)
		  {
			  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
			  {
				  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
				  if (xmlRequestPath.EndsWith("/Status"))
				  {
					  cmd.PB("xmlRequestPath", "", i);
				  }
			  }
		  }
		  else
		  {
			  if (cols.Size() > 1)
			  {
				  throw new XeroException("Xero", "Xero does not allow Accounts.Status to be set with other fields. Please update only the Status field.");
			  }
			  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
			  {
				  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
				  if (!(xmlRequestPath.EndsWith("/AccountID") || xmlRequestPath.EndsWith("/Status")))
				  {
					  cmd.PB("xmlRequestPath", "", i);
				  }
			  }
		  }
	  }
	  
	  /// <summary>
	  /// Applies the same rule as PrepareAccountStatus to projects, matching the lowercase path
	  /// endings '/status' and '/projectId'.
	  /// </summary>
	  private void PrepareProjectStatus(IRequestMessage cmd, SqlCollection<SqlColumn> cols)
	  {
		  bool statusSet = false;
		  using (SqlCollectionEnum<SqlColumn> colsEnum = cols.GetEnumerator())
		  {
			  while (colsEnum.MoveNext())
			  {
				  SqlColumn col = colsEnum.Current;
				  if (StringHelper.hs(col.GetColumnName(), "Status"))
				  {
					  statusSet = true;
				  }
			  }
		  }
		  if (!statusSet)
		  {
			  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
			  {
				  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
				  if (xmlRequestPath.EndsWith("/status"))
				  {
					  cmd.PB("xmlRequestPath", "", i);
				  }
			  }
		  }
		  else
		  {
			  if (cols.Size() > 1)
			  {
				  throw new XeroException("Xero", "Xero does not allow Projects.Status to be set with other fields. Please update only the Status field.");
			  }
			  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
			  {
				  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
				  if (!(xmlRequestPath.EndsWith("/projectId") || xmlRequestPath.EndsWith("/status")))
				  {
					  cmd.PB("xmlRequestPath", "", i);
				  }
			  }
		  }
	  }
	  
	  /// <summary>
	  /// Keeps at most one of LineAmount, DiscountRate and DiscountAmount per line item in the
	  /// request paths. The statement's non-null columns are checked first, and setting more than
	  /// one of the three is an error.
	  /// </summary>
	  private void PrepareInvoiceDiscounts(IRequestMessage cmd, SqlCollection<SqlColumn> cols, string lineItemNumber)
	  {
		  int maxLinteItemSetNum = StringHelper.hQ(lineItemNumber, -1);
		  int discountTestCount = 0;
		  bool setDiscountRate = false;
		  bool setDiscountAmount = false;
		  bool setLineAmount = false;
		  using (SqlCollectionEnum<SqlColumn> colsEnum = cols.GetEnumerator())
		  {
			  while (colsEnum.MoveNext())
			  {
				  SqlColumn col = colsEnum.Current;
				  SqlValueType type = col.GetValueExpr().Evaluate().GetValueType();
				  if (type == SqlValueType.NULL)
				  {
					  continue;
				  }
				  if (StringHelper.hs(col.GetColumnName(), "LineItem_DiscountRate"))
				  {
					  setDiscountRate = true;
					  discountTestCount++;
					  continue;
				  }
				  if (StringHelper.hs(col.GetColumnName(), "LineItem_DiscountAmount"))
				  {
					  setDiscountAmount = true;
					  discountTestCount++;
					  continue;
				  }
				  if (StringHelper.hs(col.GetColumnName(), "LineItem_LineAmount"))
				  {
					  setLineAmount = true;
					  discountTestCount++;
					  continue;
				  }
			  }
		  }
		  if (discountTestCount > 1)
		  {
			  throw new XeroException("Xero", "Can only set one of LineItem_DiscountAmount, LineItem_DiscountRate or LineItem_LineAmount");
		  }
	
		  int maxLineItemNumObserved = 0;
		  KeyIndex<string, int> seenXPathToLocation = new KeyIndex<string, int>();
		  // lineItemBasePath is taken from repeatElementAlt starting at index 9, and only request
		  // paths starting with it are treated as line item paths. The number between each path's
		  // first '[' and ']' is the line index. maxLineItemNumObserved ends one above the highest
		  // index seen, so indexes 0 and 2 give 3. Each path's position is kept so its entry can
		  // be emptied by position.
		  string lineItemBasePath = StringSlices.T(repeatElementAlt, 9);
		  for (int i = 0; i < cmd.BW("xmlRequestPath"); i++)
		  {
			  string xmlRequestPath = cmd.Qa("xmlRequestPath", i);
			  if (!xmlRequestPath.StartsWith(lineItemBasePath))
			  {
				  continue;
			  }
			  int firstPos = xmlRequestPath.IndexOf('[');
			  int secondPos = xmlRequestPath.IndexOf(']');
			  int lineItemIndex = StringHelper.hQ(StringSlices.T(xmlRequestPath, firstPos + 1, secondPos), -1);
			  if (lineItemIndex + 1 > maxLineItemNumObserved)
			  {
				  maxLineItemNumObserved = lineItemIndex + 1;
			  }
			  seenXPathToLocation.c(xmlRequestPath, i);
		  }

		  for (int i2 = 0; i2 < maxLineItemNumObserved; i2++)
		  {
			  string lineAmountField = lineItemBasePath + "[" + i2 + "]/LineAmount";
			  string discountRateField = lineItemBasePath + "[" + i2 + "]/DiscountRate";
			  string discountAmountField = lineItemBasePath + "[" + i2 + "]/DiscountAmount";

			  int lineAmountLoc = seenXPathToLocation.ContainsKey(lineAmountField) ? seenXPathToLocation.N(lineAmountField) : -1;
			  int discountRateLoc = seenXPathToLocation.ContainsKey(discountRateField) ? seenXPathToLocation.N(discountRateField) : -1;
			  int discountAmountLoc = seenXPathToLocation.ContainsKey(discountAmountField) ? seenXPathToLocation.N(discountAmountField) : -1;
	
			  // The line the statement targets, where i2 + 1 equals the parsed lineItemNumber,
			  // keeps the field the statement set and drops the other two. For example,
			  // lineItemNumber '2' targets i2 = 1.
			  if (i2 + 1 == maxLinteItemSetNum)
			  {
				  if (setLineAmount)
				  {
					  if (discountAmountLoc > -1)
					  {
						  cmd.PB("xmlRequestPath", "", discountAmountLoc);
					  }
					  if (discountRateLoc > -1)
					  {
						  cmd.PB("xmlRequestPath", "", discountRateLoc);
					  }
				  }
				  else if (setDiscountAmount)
				  {
					  if (lineAmountLoc > -1)
					  {
						  cmd.PB("xmlRequestPath", "", lineAmountLoc);
					  }
					  if (discountRateLoc > -1)
					  {
						  cmd.PB("xmlRequestPath", "", discountRateLoc);
					  }
				  }
				  else if (setDiscountRate)
				  {
					  if (lineAmountLoc > -1)
					  {
						  cmd.PB("xmlRequestPath", "", lineAmountLoc);
					  }
					  if (discountAmountLoc > -1)
					  {
						  cmd.PB("xmlRequestPath", "", discountAmountLoc);
					  }
				  }
				  continue;
			  }
			  // Every other line keeps one existing field by precedence: DiscountAmount over the
			  // other two, then DiscountRate over LineAmount. A line holding all three keeps only
			  // DiscountAmount, and one holding LineAmount and DiscountRate keeps DiscountRate.
			  if (discountAmountLoc > -1)
			  {
				  if (lineAmountLoc > -1)
				  {
					  cmd.PB("xmlRequestPath", "", lineAmountLoc);
				  }
				  if (discountRateLoc > -1)
				  {
					  cmd.PB("xmlRequestPath", "", discountRateLoc);
				  }
			  }
			  else if (discountRateLoc > -1 && lineAmountLoc > -1)
			  {
				  cmd.PB("xmlRequestPath", "", lineAmountLoc);
			  }
		  }
	  }
	
	  /// <summary>
	  /// Handles each response after a handler run. It rewrites write results, then filters by key,
	  /// page window, line item and line position, and reaches base.K.BC only when every check
	  /// passes.
	  /// </summary>
	  public void FinishResponse(IRequestMessage response)
	  {
		  ResponseBuilder builder = (ResponseBuilder) (object) response;
		  builder.h().Bu();
	
		  // After a write, the response is copied into tmp, a single '@affectedrows' of '1' goes
		  // through base.K, and the copy is restored onto base.K.Bk(). Resetting postExecuted
		  // limits this to the first call after the write.
		  if (postExecuted)
		  {
			  IRequestMessage tmp = base.K.BW();
			  tmp.BX(response.Bn());
			  StringHelper.KZ(response, tmp, true);
			  base.K.Bk().Bu("*");
			  base.K.dW("@affectedrows", "1");
			  base.K.BC();
			  postExecuted = false;
			  response = base.K.Bk();
			  response.BX(tmp.Bn());
			  StringHelper.KZ(tmp, response, true);
		  }

		  // For the Assets three-status read, every name in the response is copied through
		  // base.K.dW, and response is switched to base.K.Bk().
		  if (queryComplete)
		  {
			  base.K.Bk().BX(false);
			  string[] names = response.Bt();
			  foreach (string name in names)
			  {
				  base.K.dW(name, response.BF(name));
			  }
			  response = base.K.Bk();
		  }
	
		  // When there is a key column and StringHelper.yu holds for the response's value in it,
		  // the call returns before anything is counted.
		  if (!StringHelper.yu(idResourceURL) && StringHelper.yu(response.BF(idResourceURL)))
		  {
			  return;
		  }
		  // The page window ends once totalQueriesDone reaches customPageSize + customPageNum.
		  // With LIMIT 2 and OutputOffset 1, the fourth call returns here after three have been
		  // counted. A customPageSize of -1 never stops.
		  if (customPageSize >= 0 && (totalQueriesDone >= customPageSize + customPageNum))
		  {
			  return;
		  }
		  totalQueriesDone++;
		  string nextPageVal = response.BF("nextPage");
		  if (!StringHelper.yu(nextPageVal))
		  {
			  // A next page token is handed on as rows@next in the form 'count|token', which
			  // ExecuteRequest parses. This happens only while the window has room or no limit is
			  // set, and only when the read is not for a single resource.
			  if ((totalQueriesDone < customPageSize + customPageNum || customPageSize < 0) && !singleResource)
			  {
				  response.QB("rows@next", totalQueriesDone + "|" + nextPageVal);
			  }
		  }
		  if (!StringHelper.yu(this.tenantId))
		  {
			  response.QB("TenantId", this.tenantId);
		  }
		  // With a sub repeat element, consecutive rows with the same parent key are numbered.
		  // Parent 'abc' gives Ids '1|abc' and '2|abc', and a new parent resets the count to 1.
		  // ExecuteRequest later divides this Id at '|' into resourceId and parent id.
		  if (!StringHelper.yu(repeatElementAlt))
		  {
			  string id = StringHelper.hv(response.BF(idResourceURL), "");
			  if (id.Equals(resourceIdBef))
			  {
				  singleResourceIdNum += 1;
			  }
			  else
			  {
				  singleResourceIdNum = 1;
				  this.resourceIdBef = id;
			  }
			  response.QB("Id", singleResourceIdNum + "|" + resourceIdBef);
		  }
		  // Rows whose line item value is among those MarkLineItemIds stored from the request
		  // return here.
		  if (!StringHelper.yu(Variablepath))
		  {
			  string value = response.BF(Variablepath);
			  if (queryProperties.ContainsKey(value))
			  {
				  return;
			  }
		  }
		  // A Get that named a line position keeps only that line: resourceId '2' lets '2|abc'
		  // through and returns for '1|abc'.
		  if (StringSlices.N(action, "Get") && !StringHelper.yu(resourceId) && StringHelper.hQ(resourceId, 1) != singleResourceIdNum)
		  {
			  return;
		  }
	
		  // The first customPageNum calls are counted but do not reach base.K.BC; this is how
		  // OutputOffset skips. With OutputOffset 2, the third call is the first to reach it.
		  if (totalQueriesDone > customPageNum)
		  {
			  base.K.BC();
		  }
	  }
	
	  /// <summary>
	  /// Sets the paths in the response where each column of the view is found.
	  /// </summary>
	  /// <param name="cmd"></param>
	  private void SetResponsePaths(IRequestMessage cmd)
	  {
		  // For each view column with an xPath, a relative xPath is prefixed with repeatElement,
		  // so 'Name' under '/R/Item' becomes '/R/Item/Name'; an absolute one is used as is.
		  // Columns in invColumns go to the xmlArrayResponse keys and all others to xmlResponse. A
		  // column without an xPath maps to repeatElement plus its name, except the Id column,
		  // which gets no path here because FinishResponse sets its value.
		  for (int i = 0; i < vm.A(); i++)
		  {
			  string columnName = StringHelper.hv(vm.T(i), "");
				  
			  string xeroPath = StringHelper.hv(vm.IF(i, "other:xPath"), "");
			  string formatting = StringHelper.hv(vm.IF(i, "other:valueformat"), "");
			  if (!StringHelper.yu(xeroPath))
			  {
				  cmd.QB("valueFormat#", formatting);
				  if (!xeroPath.StartsWith("/"))
				  {
					  xeroPath = this.repeatElement + "/" + xeroPath;
				  }
				  if (!invColumns.Contains(columnName.ToLower()))
				  {
					  cmd.QB("xmlResponsePath#", xeroPath);
					  cmd.QB("xmlResponseAttrName#", columnName);
				  }
				  else
				  {
					  cmd.QB("xmlArrayResponsePath#", xeroPath);
					  cmd.QB("xmlArrayResponseAttrName#", columnName);
				  }
			  }
			  else if (!StringHelper.hs(columnName, "Id"))
			  {
				  cmd.QB("valueFormat#", formatting);
				  cmd.QB("xmlResponsePath#", this.repeatElement + "/" + columnName);
				  cmd.QB("xmlResponseAttrName#", columnName);
			  }
		  }
	  }

	  /// <summary>
	  /// Returns the name of the column keyed 'xeroId' in the view, or else the first key column.
	  /// </summary>
	  /// <returns></returns>
	  private string getObjectId()
	  {
		  // Returns an empty string when neither loop finds a column.
		  string r = "";
		  for (int i = 0; i < vm.A(); i++)
		  {
			  if (StringHelper.hN(vm.IF(i, "other:xeroId"), false))
			  {
				  r = vm.T(i);
				  return r;
			  }
		  }
		  for (int i = 0; i < vm.A(); i++)
		  {
			  if (vm.Yv(i))
			  {
				  r = vm.T(i);
				  return r;
			  }
		  }
		  return r;
	  }

	  /// <summary>
	  /// Builds the request paths and values for a write. When an id is known, it first reads the
	  /// existing row from the same view, sets whereMet and seeds the paths with that row's stored
	  /// values. The statement's own columns then overwrite or extend those values. Line item
	  /// columns carry a '#n' line suffix, which at the end becomes an indexed path or part of an
	  /// aggregate body. The results are passed to cmd as xmlRequestPath and xmlRequestPathValue
	  /// pairs, plus an optional aggregate.
	  /// </summary>
	  private void BuildRequestBody(IRequestMessage cmd, SqlCollection<SqlColumn> cols)
	  {
		  // Paths from GetXeroPath are measured from originalRepeatElement, which for an
		  // Accounting Post is responseRoot plus '/' plus resourcePathSuffix.
		  string originalRepeatElement = this.responseRoot;
		  string idColumnName = "";
		  string lineItemPath = "";
		  // Line numbers are shifted past the existing lines when no resourceId is set and the
		  // write is either a Post or a Merge that comes from an INSERT statement, that is, a Post
		  // that named a record.
		  bool renumberLineItems = StringHelper.yu(resourceId) && (StringSlices.N(this.action, "Post") || StringSlices.N(this.action, "Merge") && base.l.GetStatementType() == StatementType.INSERT);
		  if (base.S == RequestBase.Oy.Accounting && this.action.Equals("Post"))
		  {
			  originalRepeatElement = originalRepeatElement + "/" + resourcePathSuffix;
		  }
		  // seenColumns maps each lowercased view column name to its vm index. idColumnName is the
		  // last column flagged xeroId, and it names the column used in the existing-row SELECT.
		  KeyIndex<string, int> seenColumns = new KeyIndex<string, int>();
		  for (int i = 0; i < vm.A(); i++)
		  {
			  seenColumns.c(vm.T(i).ToLower(), i);
			  if (StringHelper.hN(vm.IF(i, "other:xeroId"), false))
			  {
				  idColumnName = vm.T(i);
			  }
		  }
		  ItemList<string> reqColPaths = new ItemList<string>();
		  ItemList<string> reqColValues = new ItemList<string>();
		  string bodyContentAggregate = null;
		  string bodyContentAggregatePath = null;
		  // queryingResourceId defaults to '1' and is otherwise set from the Id of the last row
		  // read.
		  string queryingResourceId = "1";
		  int lineItemOffset = 0;
		  // A history record added under its record carries nothing of what is stored.
		  if (!StringHelper.yu(resourceSubType) && !(StringHelper.hs(cmd.BF("Operation"), "INSERT") && !StringHelper.yu(cmd.BF("History"))))
		  {
			  // lineItemPath is the sub repeat element below originalRepeatElement, or empty when
			  // there is none. Only columns whose path starts with it get a line suffix.
			  lineItemPath = StringHelper.yu(repeatElementAlt) ? "" : StringSlices.T(repeatElementAlt, originalRepeatElement.Length);
			  string selectQuery = "SELECT * FROM {0} WHERE {1}='{2}'";
			  // The row is read from the statement's own view, whose columns its WHERE names.
			  selectQuery = StringHelper.MW(selectQuery, new string[] { "[" + base.l.GetStatement().GetTable().GetName() + "]", idColumnName, EscapeSqlLiteral(resourceSubType) });
			  // The tenant is added to the SELECT as a second condition, quoted through
			  // EscapeSqlLiteral like the id.
			  if (!StringHelper.yu(tenantId))
			  {
				  selectQuery = selectQuery + " AND TenantId='" + EscapeSqlLiteral(tenantId) + "'";
			  }
			  SqlCommandWrapper t = base.s.IZ().LX(base.s, 1, selectQuery);
			  IResultSet resultSet = t.PX(cqt);
			  try
			  {
				  ColumnInfo[] md = resultSet.GetMetadata();
				  // An UPDATE or DELETE writes only where a row read meets its whole WHERE (the tenant is a header).
				  SqlConditionNode where = RowFilter.Without(base.l.GetStatement().GetCriteria(), c => c.GetLeft() is SqlColumn && StringHelper.hs(((SqlColumn) c.GetLeft()).GetColumnName(), "TenantId"));
				  while (resultSet.Next())
				  {
					  // whereMet stays true once any row read meets the WHERE with its TenantId
					  // conditions removed. When nothing is left after removal, the row counts as
					  // met, and a column the read does not return is tested as null.
					  whereMet |= where == null || RowFilter.Matches(where, name => { int k = Array.FindIndex(md, c => StringHelper.hs(c.GetColumnName(), name)); return k < 0 ? null : resultSet.GetValue(k); });
					  // The row's Id column gives the line position; for '3|abc',
					  // queryingResourceId takes the part before '|'. Setting i to the column
					  // count ends the scan once the Id column is reached.
					  for (int i = 0; i < resultSet.GetColumnCount(); i++)
					  {
						  if (StringHelper.hs(md[i].GetColumnName(), "Id"))
						  {
							  string data = resultSet.GetValue(i).ToString();
							  if (data.Contains("|"))
							  {
								  int sepPos = data.IndexOf("|");
								  queryingResourceId = StringSlices.T(data, 0, sepPos);
							  }
							  i = resultSet.GetColumnCount();
						  }
					  }
					  // Each stored value in a view column that is not null and fails the
					  // StringHelper.yu check seeds the paths. Line item columns get '#' plus
					  // queryingResourceId so they line up with the statement's line item columns.
					  for (int i = 0; i < resultSet.GetColumnCount(); i++)
					  {
						  string columnNameRaw = md[i].GetColumnName();
						  object tmpVal = resultSet.GetValue(i);
						  bool valueInSqlStatement = (tmpVal != null && !StringHelper.yu("" + tmpVal));
						  if (valueInSqlStatement && seenColumns.ContainsKey(columnNameRaw.ToLower()))
						  {
							  int curPath = seenColumns.N(columnNameRaw.ToLower());
							  string columnXeroPath = GetXeroPath(curPath, originalRepeatElement);
							  if (invoiceColumnList.Contains(columnNameRaw.ToLower()) && columnXeroPath.StartsWith(lineItemPath))
							  {
								  reqColPaths.Add(columnNameRaw.ToLower() + "#" + queryingResourceId);
							  }
							  else
							  {
								  reqColPaths.Add(columnNameRaw.ToLower());
							  }
								  
							  // Stored values are converted by the type code from vm.m: code 3 is
							  // lowercased, codes 5 and 6 are reformatted as
							  // yyyy-MM-dd'T'HH:mm:ss, and others keep their string form.
							  int type = vm.m(columnNameRaw);
							  if (type == 3)
							  {
								  reqColValues.Add(resultSet.GetValue(i).ToString().ToLower());
							  }
							  else if (type == 5 || type == 6)
							  {
								  DateValue datetime = DateValue.G(resultSet.GetValue(i).ToString(), false, true);
								  reqColValues.Add(datetime.LW("yyyy-MM-dd'T'HH:mm:ss"));
							  }
							  else
							  {
								  reqColValues.Add("" + resultSet.GetValue(i));
							  }
						  }
					  }
				  }
			  }
			  finally
			  {
				  resultSet.Close();
			  }
			  if (renumberLineItems)
			  {
				  resourceId = StringHelper.yK(StringHelper.hQ(queryingResourceId, 1) + 1);
				  lineItemOffset = StringHelper.hQ(queryingResourceId, 0);
			  }
		  }
		  // The statement's columns replace stored values at the same lowercased path and are
		  // appended otherwise.
		  for (int i = 0; i < cols.Size(); i++)
		  {
			  SqlColumn col = cols.Get(i);
			  string columnName = col.GetColumnName();
			  string columnNameRaw = columnName;
			  // ignore TenantId as it is just needed for the connection string
			  if (StringHelper.hs(columnName, "tenantid"))
			  {
				  continue;
			  }
			  if (seenColumns.ContainsKey(columnNameRaw.ToLower()))
			  {
				  int curPath = seenColumns.N(columnNameRaw.ToLower());
				  // An insertAggregate column is kept whole as the aggregate body, together with
				  // its xpath, and never becomes a path of its own.
				  bool isAggregate = StringHelper.hN(vm.IF(curPath, "other:insertAggregate"), false);
				  if (isAggregate)
				  {
					  bodyContentAggregate = col.EvaluateValue().GetValueAsString((string) null);
					  bodyContentAggregatePath = vm.IF(curPath, "other:xpath");
					  continue;
				  }
				  string columnXeroPath = GetXeroPath(curPath, originalRepeatElement);
				  // A line item column gets '#' plus resourceId, with '1' as the fallback in
				  // StringHelper.hv.
				  if (invoiceColumnList.Contains(columnNameRaw.ToLower()) && columnXeroPath.StartsWith(lineItemPath))
				  {
					  columnNameRaw = columnNameRaw + "#" + StringHelper.hv(resourceId, "1");
				  }
			  }
			  string data;
			  try
			  {
				  string colName = columnName;
				  // A name already carrying '#n' is looked up by the part before '#', and when
				  // renumbering, n is shifted by lineItemOffset.
				  if (colName.Contains("#"))
				  {
					  int sepPos = colName.IndexOf('#');
					  colName = StringSlices.T(colName, 0, sepPos);
					  if (renumberLineItems)
					  {
						  int qNum = StringHelper.hQ(StringSlices.T(columnName, sepPos + 1), 0);
						  columnNameRaw = colName + "#" + (qNum + lineItemOffset);
					  }
				  }
				  bool isDate = vm.m(colName) == 5;
				  bool treatDateAsDateTime = StringHelper.hN(vm.IF(colName, "other:dateasdatetime"), false);
				  bool isArray = StringHelper.hN(vm.IF(colName, "other:isarray"), false);
				  SqlValue sqlValue = col.EvaluateValue();
				  // A NULL value becomes null. A date column (type code 5) flagged dateasdatetime
				  // is written as yyyy-MM-dd followed by T00:00:00, and a date column that is not
				  // an array as yyyy-MM-dd. Everything else keeps its string form.
				  if (sqlValue.GetValueType() == SqlValueType.NULL)
				  {
					  data = null;
				  }
				  else if (isDate && treatDateAsDateTime)
				  {
					  data = sqlValue.GetValueAsDate((DateValue) null, CultureInfo.CurrentCulture).LW("yyyy-MM-dd");
					  data = data + "T00:00:00";
				  }
				  else if ((!isArray) && isDate)
				  {
					  data = sqlValue.GetValueAsDate((DateValue) null, CultureInfo.CurrentCulture).LW("yyyy-MM-dd");
				  }
				  else
				  {
					  data = sqlValue.GetValueAsString((string) null);
				  }
			  }
			  catch (System.Exception e)
			  {
				  throw new XeroException("", ExceptionFormatter.l(e));
			  }
			  // A Post leaves null columns out. For a Merge on a non-history kind, a null column
			  // whose vm.q code is 16 is sent as an empty string, and any other matching view
			  // column is left out. On history kinds, and for columns not in the view, the null is
			  // kept and later sent as an empty value.
			  if (data == null && action.Equals("Post"))
			  {
				  continue;
			  }
			  if (data == null && action.Equals("Merge"))
			  {
				  bool writeOnly = true;
				  if (!historyTable)
				  {
					  for (int j = 0; j < vm.A(); j++)
					  {
						  if (vm.T(j).ToLower().Equals(columnName.ToLower()))
						  {
							  if (vm.q(j) == 16)
							  {
								  data = "";
							  }
							  else
							  {
								  writeOnly = false;
							  }
						  }
					  }
				  }
				  if (!writeOnly)
				  {
					  continue;
				  }
			  }
			  int pathLoc = reqColPaths.IndexOf(columnNameRaw.ToLower());
			  if (pathLoc >= 0)
			  {
				  reqColValues.l(pathLoc, data);
			  }
			  else
			  {
				  reqColPaths.Add(columnNameRaw.ToLower());
				  reqColValues.Add(data);
			  }
		  }
		  if (StringSlices.N(action, "Post") && bodyContentAggregate == null)
		  {
			  using (ItemEnumerator<string> enu = this.requiredColList.Qu())
			  {
				  while (enu.MoveNext())
				  {
					  string curCol = enu.Current;
					  if (!(reqColPaths.Contains(curCol.ToLower()) || reqColPaths.Contains(curCol.ToLower() + "#" + 1)))
					  {
						  throw new XeroException("XeroADO", "Missing required column: " + curCol);
					  }
				  }
			  }
		  }
		  // With an aggregate but no xpath for it, the aggregate path is derived from
		  // repeatElementAlt, between originalRepeatElement's length and its last '/'. A trailing
		  // '/' is trimmed from the repeatElementAlt field itself first.
		  bool isAggregatePresent = !StringHelper.yu(bodyContentAggregate);
		  if (isAggregatePresent)
		  {
			  if (StringHelper.yu(bodyContentAggregatePath))
			  {
				  if (repeatElementAlt.EndsWith("/"))
				  {
					  repeatElementAlt = StringSlices.T(repeatElementAlt, 0, repeatElementAlt.Length - 1);
				  }
				  bodyContentAggregatePath = StringSlices.T(repeatElementAlt, originalRepeatElement.Length, repeatElementAlt.LastIndexOf('/'));
			  }
		  }
		  // With an id and an aggregate, line item entries are not sent as paths. When
		  // renumbering, each 'name#n' entry moves into XmlNode n, with the aggregate path removed
		  // from its path, and these nodes are placed before the aggregate body. Otherwise all '#'
		  // entries are dropped.
		  if (!StringHelper.yu(resourceSubType) && isAggregatePresent)
		  {
			  if (renumberLineItems)
			  {
				  ItemList<XmlNode> brokenApartContent = new ItemList<XmlNode>();
				  XmlBuilder ic = new XmlBuilder();
				  int removalCount = 0;
				  int max = reqColPaths.QW();
				  // removalCount goes negative as entries are removed, so i + removalCount stays
				  // on the next unread entry of the shrinking lists while i still runs to the
				  // original count.
				  for (int i = 0; i < max; i++)
				  {
					  string curXPath = reqColPaths.dd(i + removalCount);
					  int pos = curXPath.IndexOf("#");
					  if (pos != -1)
					  {
						  int sequenceNum = StringHelper.hQ(StringSlices.T(curXPath, pos + 1), 1) - 1;
						  while (brokenApartContent.QW() <= sequenceNum)
						  {
							  brokenApartContent.Add(null);
						  }
						  if (brokenApartContent.dd(sequenceNum) == null)
						  {
							  brokenApartContent.l(sequenceNum, new XmlNode());
							  brokenApartContent.dd(sequenceNum).N(false);
						  }
						  string cleanPath = StringSlices.T(curXPath, 0, pos);
						  if (seenColumns.ContainsKey(cleanPath))
						  {
							  int knownPos = seenColumns.N(cleanPath);
							  string xeroPath = GetXeroPath(knownPos, originalRepeatElement).Replace(bodyContentAggregatePath, "");
							  if (!xeroPath.StartsWith("/"))
							  {
								  xeroPath = "/" + xeroPath;
							  }
							  brokenApartContent.dd(sequenceNum).N(xeroPath, reqColValues.dd(i + removalCount));
							  reqColPaths.RemoveAt(i + removalCount);
							  reqColValues.RemoveAt(i + removalCount);
							  removalCount--;
						  }
					  }
				  }
				  using (ItemEnumerator<XmlNode> enu = brokenApartContent.Qu())
				  {
					  while (enu.MoveNext())
					  {
						  XmlNode curIt = enu.Current;
						  if (curIt != null)
						  {
							  ic.kd(curIt.ToString());
						  }
					  }
				  }
				  ic.kd(bodyContentAggregate);
				  bodyContentAggregate = ic.ToString();
			  }
			  else
			  {
				  int removalCount = 0;
				  int max = reqColPaths.QW();
				  for (int i = 0; i < max; i++)
				  {
					  string curXPath = reqColPaths.dd(i + removalCount);
					  if (curXPath.Contains("#"))
					  {
						  reqColPaths.RemoveAt(i + removalCount);
						  reqColValues.RemoveAt(i + removalCount);
						  removalCount--;
					  }
				  }
			  }
		  }
		  // The record's own id is always written at the key column's path, whatever the other
		  // columns hold.
		  if (!StringHelper.yu(resourceSubType) && seenColumns.ContainsKey(idResourceURL.ToLower()))
		  {
			  int curPath = seenColumns.N(idResourceURL.ToLower());
			  string columnXeroPath = GetXeroPath(curPath, originalRepeatElement);
			  cmd.QB("xmlRequestPath#", columnXeroPath);
			  cmd.QB("xmlRequestPathValue#", resourceSubType);
		  }
	
		  if (isAggregatePresent)
		  {
			  if (StringHelper.yu(bodyContentAggregatePath))
			  {
				  if (repeatElementAlt.EndsWith("/"))
				  {
					  repeatElementAlt = StringSlices.T(repeatElementAlt, 0, repeatElementAlt.Length - 1);
				  }
				  bodyContentAggregatePath = StringSlices.T(repeatElementAlt, originalRepeatElement.Length, repeatElementAlt.LastIndexOf('/'));
			  }
			  cmd.QB("xmlRequestAggregatePath", bodyContentAggregatePath);
			  cmd.QB("xmlRequestAggregateValue", bodyContentAggregate);
		  }
		  // Each remaining path is written. Read-only columns are skipped, line item entries go to
		  // indexed paths, and array columns get one indexed path per split value, base[0]/x,
		  // base[1]/x. A null value is sent as an empty string.
		  using (ItemEnumerator<string> enu2 = reqColPaths.Qu())
		  {
			  while (enu2.MoveNext())
			  {
				  string columnPath = enu2.Current;
				  string cp = columnPath;
				  string dataValue = reqColValues.dd(reqColPaths.IndexOf(columnPath)) == null ? "" : reqColValues.dd(reqColPaths.IndexOf(columnPath));
				  int currentSection = 0;
				  int pos = cp.IndexOf("#");
				  if (pos >= 0)
				  {
					  currentSection = StringHelper.hQ(StringSlices.T(cp, pos + 1), 0);
					  cp = StringSlices.T(cp, 0, pos);
				  }
				  if (seenColumns.ContainsKey(cp.ToLower()))
				  {
					  int curPath = seenColumns.N(cp.ToLower());
					  int colType = vm.Y(curPath).GetDataType();
					  bool isReadOnly = vm.Y(curPath).GetIsReadonly();
					  if (isReadOnly)
					  {
						  // Cannot update readonly fields in Xero
						  continue;
					  }
					  string columnXeroPath = GetXeroPath(curPath, originalRepeatElement);
		
					  // other:Category is read as 'element=value': the element goes beside the
					  // column's path and receives the text after the last '='.
					  string s = StringHelper.hv(vm.IF(curPath, "other:Category"), "");
					  if (!StringHelper.yu(s))
					  {
						  string categoryPath = StringSlices.T(columnXeroPath, 0, columnXeroPath.LastIndexOf("/"));
						  int a = s.LastIndexOf("=");
						  string b = StringSlices.T(s, a + 1);
						  s = StringSlices.T(s, 0, a);
						  categoryPath = categoryPath + "/" + s;
		
						  cmd.QB("xmlRequestPath#", categoryPath);
						  cmd.QB("xmlRequestPathValue#", b);
					  }
					  // Sets invoice sub-report fields
					  if (currentSection > 0)
					  {
						  // Line numbers map to zero-based indexes, so 'field#2' is written under
						  // checkVf[1]. Sending line items together with an aggregate is an error.
						  if (bodyContentAggregate != null)
						  {
							  throw new XeroException("Xero", "Cannot provide both insert aggregate and line item values");
						  }
						  string checkVf = StringSlices.T(repeatElementAlt, originalRepeatElement.Length);
						  if (columnXeroPath.StartsWith(checkVf))
						  {
							  string cpInvoice = StringSlices.T(columnXeroPath, checkVf.Length + 1);
							  cmd.QB("xmlRequestPath#", checkVf + "[" + (currentSection - 1) + "]/" + cpInvoice);
							  if (colType == 3)
							  {
								  cmd.QB("xmlRequestPathValue#", dataValue.ToLower());
							  }
							  else if (colType == 6)
							  {
								  string pathValue = DateValue.G(dataValue, false, true).LW("yyyy-MM-dd'T'HH:mm:ss");
								  cmd.QB("xmlRequestPathValue#", pathValue);
							  }
							  else
							  {
								  cmd.QB("xmlRequestPathValue#", dataValue);
							  }
						  }
					  }
					  // Sets report array fields
					  else
					  {
						  if (invColumns.Contains(columnPath.ToLower()))
						  {
							  int p1 = columnXeroPath.LastIndexOf("/");
							  string a = StringSlices.T(columnXeroPath, 0, p1);
							  string b = StringSlices.T(columnXeroPath, p1 + 1);
							  string[] valSplit = StringHelper.KW(dataValue, true, ",");
							  for (int j = 0; j < valSplit.Length; j++)
							  {
								  string pathValue = a + "[" + j + "]/" + b;
								  cmd.QB("xmlRequestPath#", pathValue);
								  cmd.QB("xmlRequestPathValue#", valSplit[j]);
							  }
						  }
						  else
						  {
							  cmd.QB("xmlRequestPath#", columnXeroPath);
							  if (colType == 3)
							  {
								  cmd.QB("xmlRequestPathValue#", dataValue.ToLower());
							  }
							  else if (colType == 6)
							  {
								  string pathValue = DateValue.G(dataValue, false, true).LW("yyyy-MM-dd'T'HH:mm:ss");
								  cmd.QB("xmlRequestPathValue#", pathValue);
							  }
							  else
							  {
								  cmd.QB("xmlRequestPathValue#", dataValue);
							  }
						  }
					  }
				  }
			  }
		  }
	  }
	  
	  /// <summary>
	  /// Returns a column's path relative to curRep. An absolute xPath is cut at curRep's length. A
	  /// relative xPath, or the column name when there is no xPath, is appended to repeatElement
	  /// cut the same way.
	  /// </summary>
	  private string GetXeroPath(int location, string curRep)
	  {
		  string columnXeroPath = StringHelper.hv(vm.IF(location, "other:xPath"), "");
		  string columnNameRaw = StringHelper.hv(vm.T(location), "");
		  if (StringHelper.yu(columnXeroPath))
		  {
			  columnXeroPath = StringSlices.T(repeatElement, curRep.Length) + "/" + columnNameRaw;
		  }
		  else if (columnXeroPath.StartsWith("/"))
		  {
			  columnXeroPath = StringSlices.T(columnXeroPath, curRep.Length);
		  }
		  else
		  {
			  columnXeroPath = StringSlices.T(repeatElement, curRep.Length) + "/" + columnXeroPath;
		  }
		  return columnXeroPath;
	  }
	  
	  //cache the meta data of the view columns
	  private void CacheColumnMetadata()
	  {
		  // Collects the required columns and splits array columns that have an xPath into two
		  // lists. Columns whose full path starts with repeatElementAlt go to invoiceColumnList
		  // and are treated as line item fields; the rest go to invColumns as split arrays.
		  // Relative xPaths are prefixed with repeatElement first.
		  for (int i = 0; i < vm.A(); i++)
		  {
			  bool isArray = StringHelper.hN(vm.IF(i, "other:isarray"), false);
			  bool isRequired = StringHelper.hN(vm.IF(i, "Required"), false);
			  string columnNameRaw = vm.T(i);
			  if (isRequired)
			  {
				  requiredColList.Add(columnNameRaw);
			  }
			  if (isArray && !StringHelper.yu(vm.IF(i, "other:xPath")))
			  {
				  string invPath = StringHelper.hv(vm.IF(i, "other:xPath"), "");
				  if (!invPath.StartsWith("/"))
				  {
					  invPath = this.repeatElement + "/" + invPath;
				  }
				  if ((!StringHelper.yu(invPath)) && (!StringHelper.yu(repeatElementAlt)) && invPath.StartsWith(repeatElementAlt))
				  {
					  invoiceColumnList.Add(columnNameRaw.ToLower());
				  }
				  else
				  {
					  invColumns.Add(columnNameRaw.ToLower());
				  }
			  }
		  }
	  }
	
	  public string DefaultValue()
	  {
		  string value = "";
		  return value;
	  }
	}
}
