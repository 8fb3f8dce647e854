/*
 * Runs a HubSpot select in two phases: it first lists object ids, with their last-updated
 * timestamps where present, page by page, then fetches the records by id and writes each one with
 * its columns remapped to the table's column order. Execute fills the shared request row and
 * drives a BatchExecutor, which calls back into RunBatch, whose mode field ("getids" or "getbyid")
 * picks the phase. HandleRow receives each fetched row. Progress survives between calls in the
 * "rows@next" state, written as "IdList=..." with an optional "NextPage=...;" prefix and
 * ";TimestampList=..." suffix, so a later Execute resumes from the remaining ids instead of
 * listing again. Contacts take their vids straight from the translated query URL and skip the
 * listing.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	partial class ResultWriter : IDefinitionReader, BatchCallback
	{
		private LookupDictionary<string, string> propertyPaths;
		private string limitParameter;
		private HubSpotEndpoints.EndpointKind endpointKind;
		private HubSpotEndpoints.EndpointKind objectKind;
		/// <summary>
		/// Ids still to fetch; the id at index 0 is the one currently being fetched.
		/// RemoveProcessedIds removes ids from the front.
		/// </summary>
		private ItemList<string> pendingIds = new ItemList<string>();
		/// <summary>
		/// Kept parallel to pendingIds; entry 0 is copied into LastUpdatedTime of each written row.
		/// </summary>
		private ItemList<string> pendingTimestamps = new ItemList<string>();
		private JoinBuilder urlBuilder = new JoinBuilder();
		private string resumeState = "";
		private string nextState = "";
		private string pagingParameter = "";
		private string idField = "id";
		/// <summary>
		/// For non-Contacts objects, HandleRow saves an IdList resume state once this many rows
		/// have been written.
		/// </summary>
		private static int PageRowLimit = 50;
		private static int DefaultBatchSize = 100;
		/// <summary>
		/// ContactHistory fetches 25 vids per lookup request instead of 100.
		/// </summary>
		private static int HistoryBatchSize = 25;
		private int rowCount = 0;
		private int paramIndex = 0;
		private int rowLimit = 0;
		private int batchSize = DefaultBatchSize;
		/// <summary>
		/// A value above zero turns on filtering of listed ids by lastUpdatedTime with
		/// timestampOperator.
		/// </summary>
		private long minimumTimestamp = -1;
		private bool pagedByToken = false;
		private bool hasMoreIds = true;
		/// <summary>
		/// Reset at each RunBatch so that non-Contacts objects count one row per by-id request.
		/// </summary>
		private bool rowCounted = false;
		private ConnectionProperties columnIndexes = new ConnectionProperties();
		private ActionContext context = null;
		private ResultRow request = null;
		protected internal LookupDictionary<string, string> propertyNames = new LookupDictionary<string, string>();
		private int pageSize = -1;
		private int limitParamIndex = -1;
		private string mode = "";
		private PropertyGroup propertyGroup = new PropertyGroup();
		private ConnectionProperties outputColumns = null;
		private EvdeFen.Sql.ComparisonType timestampOperator;
		private EvdeFen.Sql.SqlQueryStatement selectStatement;

		public void Execute(HubSpotEndpoints.EndpointKind kind, ActionContext actionContext, ResultRow row, string tableName, PropertyGroup group, long timestamp)
		{
			EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)actionContext.GetObject("query");
			propertyGroup = group;
			endpointKind = kind;
			objectKind = HubSpotEndpoints.MapObjectType(endpointKind);
			context = actionContext;
			request = row;
			this.minimumTimestamp = timestamp;
			string rootPath = HubSpotEndpoints.GetJsonRootPath(objectKind);
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)actionContext.GetObject("connection");
			BatchExecutor executor = new BatchExecutor(connection, this);
			selectStatement = parser.GetSelect();
			rowLimit = selectStatement.GetLimit();
			// The LIMIT is kept only with no WHERE, no ORDER BY and a kind other than
			// ContactHistory; zero means RunBatch applies no limit while listing ids.
			if (!(selectStatement.GetCriteria() == null && selectStatement.GetOrderBy().Size() <= 0 && endpointKind != HubSpotEndpoints.EndpointKind.ContactHistory)) {
				rowLimit = 0;
			}
			SqlCriteria criteria = selectStatement.GetCriteria() as SqlCriteria;
			if (criteria != null) {
				timestampOperator = criteria.GetOperator();
			}
			if (objectKind == HubSpotEndpoints.EndpointKind.Contacts) {
				request.Remove("aggregatexpaths");
				request.Remove("aggregatenames");
			}
			// columnIndexes maps each lowercased column name to its position. A non-aggregate
			// column with a relative xpath also gets a second key built from the path, with
			// slashes turned into underscores, unless that key equals the column name or is
			// already taken.
			EvdeFen.Sql.ColumnInfo[] columns = ColumnLookup.GetColumns(connection, selectStatement.GetTableName());
			for (int index = 0; index < columns.Length; index++) {
				string columnName = columns[index].GetColumnName().ToLower();
				columnIndexes.Put(columnName, index);
				if (StringHelper.ToBoolean(columns[index].GetExtraInfo("other:isaggregate"), false)) {
					if (objectKind == HubSpotEndpoints.EndpointKind.Contacts) {
						request.Append("aggregatexpaths", rootPath + columns[index].GetExtraInfo("other:relativexpath"));
						request.Append("aggregatenames", columns[index].GetColumnName());
					}
				} else if (!StringHelper.IsNullOrEmpty(columns[index].GetExtraInfo("other:relativexpath"))) {
					string pathName = columns[index].GetExtraInfo("other:relativexpath").ToLower();
					pathName = TextHelper.Substring(pathName, 1);
					pathName = pathName.Replace("/", "_");
					if (!(StringHelper.EqualsIgnoreCase(columnName, pathName) || columnIndexes.ContainsKey(pathName))) {
						columnIndexes.Put(pathName, index);
					}
				}
			}
			// Names the JSON field that carries the object id in listing responses, read by
			// RunBatch.
			idField = GetIdField(kind);
			resumeState = context.GetState("rows@next");
			string nextPage = "";
			CrmRequestBuilder builder = new CrmRequestBuilder();
			builder.SetMapper(ColumnLookup.GetTableMetadata(actionContext, parser.GetStatement().GetTableName()));
			bool showListMemberships = ((DataConnection)connection).GetBoolProperty("ShowListMemberships", true);
			builder.SetPrimaryQuery(showListMemberships);
			EvdeFen.Sql.SqlQueryStatement statement = parser.GetSelect();
			builder.SetStatement(statement);
			((QueryTranslator)builder).SetAlias(tableName);
			builder.BuildSelect(statement);
			string url = ((QueryTranslator)builder).GetOutput();
			if (endpointKind == HubSpotEndpoints.EndpointKind.ContactHistory) {
				request.Set("setusesink", "false");
				batchSize = HistoryBatchSize;
			}
			if (endpointKind == HubSpotEndpoints.EndpointKind.Contacts) {
				tableName = parser.GetStatement().GetTableName();
				// Takes the vids from the query string, so "...?vid=1&vid=2" becomes "vid=1vid=2",
				// which yields the ids 1 and 2.
				string query = TextHelper.Substring(url, url.IndexOf('?') + 1).Replace("&", "");
				pendingIds = StringHelper.ToItemList(StringHelper.SplitOn(query, true, "vid="));
			} else if (StringHelper.IsNullOrEmpty(resumeState)) {
				HubSpotEndpoints.EndpointKind idKind = HubSpotEndpoints.NormalizeObjectType(endpointKind);
				string idRootPath = HubSpotEndpoints.GetJsonRootPath(idKind);
				pagingParameter = HubSpotEndpoints.GetPagingParameter(idKind);
				request.Set("url", url);
				request.Set("repeatelement", idRootPath);
				// New parameters are appended after the existing ones, and paramIndex marks the
				// slot RunBatch later overwrites with the paging offset.
				paramIndex = request.Count("paramnames");
				limitParameter = HubSpotEndpoints.GetLimitParameter(idKind);
				if (!StringHelper.IsNullOrEmpty(limitParameter)) {
					pageSize = HubSpotEndpoints.GetPageSize(idKind);
					// A LIMIT smaller than the endpoint page size shrinks the first page. For
					// example, LIMIT 20 with a page size of 100 requests 20.
					if (rowLimit > 0 && rowLimit < pageSize) {
						pageSize = rowLimit;
					}
					limitParamIndex = paramIndex;
					request.SetAt("paramnames", limitParameter, paramIndex);
					request.SetAt("paramvalues", "" + pageSize, paramIndex++);
				}
				mode = "getids";
				// Each Run invokes RunBatch in "getids" mode, which clears hasMoreIds when listing
				// is done.
				while (this.hasMoreIds) {
					executor.Run(false);
				}
				// rowCount counted listed ids; it is reset so that HandleRow can reuse it to count
				// written rows.
				rowCount = 0;
			} else {
				// 9, 7 and 15 are the lengths of "NextPage=", "IdList=" and ";TimestampList=". For
				// example, "NextPage=abc;IdList=5,6;TimestampList=100,200" gives the page token
				// "abc", the ids 5 and 6, and the timestamps 100 and 200.
				if (resumeState.StartsWith("NextPage=")) {
					nextPage = TextHelper.Substring(resumeState, 9, resumeState.IndexOf(';'));
					resumeState = TextHelper.Substring(resumeState, resumeState.IndexOf(';') + 1);
				}
				string idList = TextHelper.Substring(resumeState, 7);
				if (idList.IndexOf(";TimestampList=") > 0) {
					string[] timestamps = StringHelper.Split(TextHelper.Substring(idList, idList.IndexOf(";TimestampList") + 15), true, ',');
					pendingTimestamps = StringHelper.ToItemList(timestamps);
					idList = TextHelper.Substring(idList, 0, idList.IndexOf(";TimestampList"));
				}
				string[] ids = StringHelper.Split(idList, true, ',');
				pendingIds = StringHelper.ToItemList(ids);
			}
			// The listing parameters are cleared so that the by-id requests start without them.
			request.Remove("paramnames");
			request.Remove("paramvalues");
			if (StringHelper.IsNullOrEmpty(connection.GetConnectionProperty("oauthaccesstoken"))) {
				throw ErrorHelper.CreateException(ErrorFactory3.CreateErrorBuilder("All queries against HubSpot must be authenticated. Please consult the help for information on how to authenticate to HubSpot.", new object[0]).WithCode(0x30003).WithSource(ErrorSource.OAUTH).Build());
			}
			PagedRequestBuilder.ApplyFormSubmissionMode(tableName, (DataConnection)connection, request, builder.GetUnsupportedItems());
			if (builder.GetMapper()) {
				request.Set("paramnames#", "showListMemberships");
				request.Set("paramvalues#", "true");
			}
			AddStaticColumns(rootPath, ColumnLookup.GetColumns(connection, tableName));
			pagingParameter = HubSpotEndpoints.GetPagingParameter(objectKind);
			request.Set("repeatelement", rootPath);
			// A saved page token continues the paged endpoint directly, and its rows flow through
			// HandleRow.
			if (!StringHelper.IsNullOrEmpty(nextPage)) {
				pagedByToken = true;
				request.Set("paramnames", pagingParameter);
				request.Set("paramvalues", nextPage);
				request.Set("url", HubSpotEndpoints.GetEndpointUrl(objectKind));
				context.Execute(new PagedQueryExecutor(), request, this);
			} else {
				// Each pass fetches by id until HandleRow stores a resume state or the ids run
				// out. A pass that ends without a state drops the ids it covered and the first
				// timestamp.
				while (StringHelper.IsNullOrEmpty(nextState)) {
					if (pendingIds.Count() == 0) {
						break;
					}
					mode = "getbyid";
					try {
						executor.Run();
						if (nextState.Equals("")) {
							RemoveProcessedIds();
							if (pendingTimestamps.Count() > 0) {
								pendingTimestamps.RemoveAt(0);
							}
						}
					} catch (System.Exception ex) {
						throw ErrorHelper.WrapException(ex, ErrorSource.DATA_SOURCE);
					}
					// The last recorded API error is rethrown after the batch.
					ItemList<ApiException> errors = executor.GetErrors();
					if (errors.Count() > 0) {
						throw ErrorHelper.FromApiException(errors.Get(errors.Count() - 1));
					}
				}
			}
		}

		/// <summary>
		/// The JSON id field per endpoint kind: "vid" for every contact kind, "dealid", "companyid"
		/// and "objectid" for deals, companies and tickets, and "id" otherwise.
		/// </summary>
		private string GetIdField(HubSpotEndpoints.EndpointKind kind)
		{
			string field = "id";
			if (kind == HubSpotEndpoints.EndpointKind.RecentContacts || kind == HubSpotEndpoints.EndpointKind.AllContacts || kind == HubSpotEndpoints.EndpointKind.Contacts || kind == HubSpotEndpoints.EndpointKind.ListContacts || kind == HubSpotEndpoints.EndpointKind.RecentlyModifiedContacts || kind == HubSpotEndpoints.EndpointKind.ContactsBySearch || kind == HubSpotEndpoints.EndpointKind.ContactHistory) {
				field = "vid";
			} else if (kind == HubSpotEndpoints.EndpointKind.Deals) {
				field = "dealid";
			} else if (kind == HubSpotEndpoints.EndpointKind.Companies) {
				field = "companyid";
			} else if (kind == HubSpotEndpoints.EndpointKind.Tickets) {
				field = "objectid";
			}
			return field;
		}

		/// <summary>
		/// Appends, after any existing entries, each column that has a relative xpath as a static
		/// name paired with its full path under rootPath.
		/// </summary>
		private void AddStaticColumns(string rootPath, EvdeFen.Sql.ColumnInfo[] columns)
		{
			int index = request.Count("staticnames");
			foreach (EvdeFen.Sql.ColumnInfo column in columns) {
				string path = column.GetExtraInfo("other:relativexpath");
				if (!StringHelper.IsNullOrEmpty(path)) {
					request.SetAt("staticnames", column.GetColumnName(), index);
					request.SetAt("staticxpaths", rootPath + path, index++);
				}
			}
		}

		/// <summary>
		/// Single-object kinds put the first pending id in the path. Contacts join up to batchSize
		/// vids, so ids 7 and 8 give "&lt;endpoint&gt;?vid=7&amp;vid=8". Any other kind gets an
		/// empty URL.
		/// </summary>
		private string BuildLookupUrl(HubSpotEndpoints.EndpointKind kind, ItemList<string> ids)
		{
			string url = "";
			if (kind == HubSpotEndpoints.EndpointKind.CompanyById || kind == HubSpotEndpoints.EndpointKind.DealById || kind == HubSpotEndpoints.EndpointKind.TicketById || kind == HubSpotEndpoints.EndpointKind.ContactListById) {
				url = HubSpotEndpoints.GetEndpointUrl(kind) + "/" + ids.Get(0) + "?";
			} else if (kind == HubSpotEndpoints.EndpointKind.Contacts) {
				urlBuilder.SetLength(0);
				for (int index = 0; index < ids.Count() && index < batchSize; index++) {
					if (urlBuilder.Length() == 0) {
						urlBuilder.Append(HubSpotEndpoints.GetEndpointUrl(kind)).Append("?");
					} else {
						urlBuilder.Append("&");
					}
					urlBuilder.Append("vid=" + ids.Get(index));
					if (endpointKind == HubSpotEndpoints.EndpointKind.ContactHistory) {
						request.Set("idlist#", ids.Get(index));
					}
				}
				url = urlBuilder.ToString();
			}
			return url;
		}

		/// <summary>
		/// Comma-joins the items from start onward, so (1, [a,b,c]) gives "b,c".
		/// </summary>
		private string JoinFrom(int start, ItemList<string> items)
		{
			JoinBuilder builder = new JoinBuilder();
			while (start < items.Count()) {
				builder.Append((builder.Length() > 0 ? "," : "") + items.Get(start));
				start++;
			}
			return builder.ToString();
		}

		public void HandleRow(ResultRow row)
		{
			context.GetResult().SetHasData(true);
			if (pendingTimestamps.Count() > 0) {
				row.Set("LastUpdatedTime", pendingTimestamps.Get(0));
			}
			ConnectionProperties rowColumns = (ConnectionProperties)row.GetColumns();
			MapEntryEnumerator keys = rowColumns.GetKeys();
			ValueList rowValues = (ValueList)row.GetValues();
			ValueList values = null;
			// Contacts rows keep their own column map and values. Other rows are copied by key
			// into a list ordered by columnIndexes, and any column the row lacks stays null.
			if (objectKind == HubSpotEndpoints.EndpointKind.Contacts) {
				columnIndexes = rowColumns;
				values = rowValues;
			} else {
				values = new ValueList(columnIndexes.Count());
				for (int index = 0; index < columnIndexes.Count(); index++) {
					values.Add(null);
				}
				while (keys.HasNext()) {
					object key = keys.Next();
					if (columnIndexes.ContainsKey(key)) {
						int source = (int)rowColumns.Get(key);
						int target = (int)columnIndexes.Get(key);
						values.Set(target, rowValues.Get(source));
					}
				}
			}
			context.GetResult().SetValues(values);
			context.GetResult().SetColumns(columnIndexes);
			// Non-Contacts objects count once per request because one object comes back per id;
			// Contacts count every row.
			if (!rowCounted || objectKind == HubSpotEndpoints.EndpointKind.Contacts) {
				rowCount++;
				rowCounted = true;
			}
			bool hasMore = StringHelper.ToBoolean(row.Get("has-more"), false);
			if (!hasMore) {
				hasMore = StringHelper.ToBoolean(row.Get("hasmore"), false);
			}
			// A resume state is decided at most once per Execute. With more pages or a token in
			// use, the state holds the remaining ids after the current one, prefixed by the next
			// page token when there is one.
			if (nextState.Equals("")) {
				if (hasMore || pagedByToken) {
					if (StringHelper.IsNullOrEmpty(resumeState)) {
						resumeState = "IdList=" + this.JoinFrom(1, pendingIds);
					}
					if (hasMore && !StringHelper.IsNullOrEmpty(row.Get(pagingParameter))) {
						nextState = "NextPage=" + row.Get(pagingParameter) + ";" + resumeState;
					} else {
						nextState = resumeState;
					}
				} else if ((rowCount == PageRowLimit && objectKind != HubSpotEndpoints.EndpointKind.Contacts) || (rowCount == batchSize && objectKind == HubSpotEndpoints.EndpointKind.Contacts && pendingIds.Count() > 0)) {
					RemoveProcessedIds();
					if (pendingTimestamps.Count() > 0) {
						pendingTimestamps.RemoveAt(0);
					}
					nextState = "IdList=" + this.JoinFrom(0, pendingIds) + (pendingTimestamps.Count() > 0 ? ";TimestampList=" + this.JoinFrom(0, pendingTimestamps) : "");
				}
			}
			if (!StringHelper.IsNullOrEmpty(nextState)) {
				context.SetState("rows@next", nextState);
			}
			if (endpointKind == HubSpotEndpoints.EndpointKind.ContactHistory) {
				MapHistoryProperties(row);
			}
			if (outputColumns == null) {
				outputColumns = new ConnectionProperties();
				ColumnLookup.BuildOutputMap((ConnectionProperties)context.GetResult().GetColumns(), propertyGroup, selectStatement, outputColumns);
			}
			ColumnLookup.ApplyOutputMap((ConnectionProperties)context.GetResult().GetColumns(), (ValueList)context.GetResult().GetValues(), outputColumns);
			context.WriteRow();
		}

		private void MapHistoryProperties(ResultRow row)
		{
			if (propertyPaths == null) {
				propertyPaths = new LookupDictionary<string, string>();
				for (int index = 0; index < request.Count("staticxpaths"); index++) {
					string name = request.GetAt("staticnames", index);
					string path = request.GetAt("staticxpaths", index);
					path = StringHelper.ReplaceAll(path, "/json/*/", "");
					propertyPaths.Put(name.ToLower(), path.ToLower());
				}
				ColumnLookup.MapStaticPaths(columnIndexes, propertyPaths);
			}
			PagedRequestBuilder.MapPropertyNames(row, propertyNames);
		}

		/// <summary>
		/// Contacts drop up to one batch of vids from the front; other kinds drop only the single
		/// id just fetched.
		/// </summary>
		private void RemoveProcessedIds()
		{
			if (objectKind == HubSpotEndpoints.EndpointKind.Contacts) {
				for (int removed = 0; pendingIds.Count() > 0 && removed < batchSize; removed++) {
					pendingIds.RemoveAt(0);
				}
			} else {
				pendingIds.RemoveAt(0);
			}
		}

		public void RunBatch()
		{
			rowCounted = false;
			if (mode.Equals("getids")) {
				ResultRow[] rows = context.ExecuteAll(new PagedQueryExecutor(), request, context.GetSettings());
				foreach (ResultRow item in rows) {
					long updated = StringHelper.ToLong(item.Get("lastUpdatedTime"), -1);
					if (this.minimumTimestamp > 0) {
						// With a minimum timestamp set, listing stops at the first id that fails
						// the > or >= test against it.
						if ((timestampOperator == EvdeFen.Sql.ComparisonType.BIGGER && updated > minimumTimestamp) || (timestampOperator == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL && updated >= minimumTimestamp)) {
							pendingIds.Add(item.Get(idField));
							pendingTimestamps.Add("" + updated);
							rowCount++;
						} else {
							hasMoreIds = false;
							break;
						}
					} else {
						pendingIds.Add(item.Get(idField));
						if (updated != -1) {
							pendingTimestamps.Add("" + updated);
						}
						rowCount++;
					}
				}
				string hasMore = "";
				if (rows.Length > 0) {
					hasMore = rows[rows.Length - 1].Get("has-more");
					if (StringHelper.IsNullOrEmpty(hasMore)) {
						hasMore = rows[rows.Length - 1].Get("hasmore");
					}
				}
				// Listing ends on an empty page, a missing or false has-more flag, a reached row
				// limit or a missing offset.
				if (rows.Length == 0 || StringHelper.IsNullOrEmpty(hasMore) || TextHelper.EqualsIgnoreCase(hasMore, "false") || (rowLimit > 0 && rowCount >= rowLimit)) {
					this.hasMoreIds = false;
				} else {
					string offset = rows[rows.Length - 1].Get("offset");
					if (!StringHelper.IsNullOrEmpty(offset)) {
						request.SetAt("paramnames", pagingParameter, paramIndex);
						request.SetAt("paramvalues", offset, paramIndex);
						if (pageSize != -1 && limitParamIndex != -1) {
							// The last page shrinks to what the limit still needs. For example, a
							// limit of 120 and a page size of 100 leave 20 after the first page,
							// so the next page requests 20.
							int remaining = rowLimit - rowCount;
							if (remaining > 0 && remaining < pageSize) {
								pageSize = remaining;
							}
							request.SetAt("paramnames", limitParameter, limitParamIndex);
							request.SetAt("paramvalues", "" + pageSize, limitParamIndex);
						}
					} else {
						this.hasMoreIds = false;
					}
				}
			} else if (mode.Equals("getbyid")) {
				request.Set("url", BuildLookupUrl(objectKind, pendingIds));
				string limitName = HubSpotEndpoints.GetLimitParameter(objectKind);
				if (!StringHelper.IsNullOrEmpty(limitName)) {
					int size = HubSpotEndpoints.GetPageSize(objectKind);
					// Slot 0 is reused for the limit because Execute cleared the parameter lists
					// before this phase.
					request.SetAt("paramnames", limitName, 0);
					request.SetAt("paramvalues", "" + size, 0);
				}
				if (endpointKind == HubSpotEndpoints.EndpointKind.ContactHistory) {
					request.Set("setusesink", "true");
					request.Set("paramnames#", "propertyMode");
					request.Set("paramvalues#", "value_and_history");
				}
				context.Execute(new PagedQueryExecutor(), request, this);
			}
		}

		/// <summary>
		/// Returns null; rows leave through HandleRow and context.WriteRow instead.
		/// </summary>
		public ItemList<ResultRow> GetRows()
		{
			ItemList<ResultRow> rows = null;
			return rows;
		}
	}
}
