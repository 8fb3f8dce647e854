/*
 * Builds table, view and column metadata for a MailChimp connector, and finds parent ids that
 * nested tables need. Each reader or resolver passes itself to executionContext.Ro as the
 * IResponseHandler, so the rows a request returns come back through its HandleRow.
 * RecordIdResolver maps an input name such as listid to a resource path. For a nested resource it
 * first gets the parent id from a fresh resolver, then sets lookup keys on the shared parameters,
 * makes the call, and puts xpath, resource and method back. ColumnsSchemaReader picks its column
 * source from the table name: bundled .rsd files, the connection's own column lists, or the list's
 * merge fields. It buffers merge fields in pendingRequests and writes them after the fixed
 * columns. TablesSchemaReader and ViewsSchemaReader write their fixed rows first, then per-list
 * rows from HandleRow, using catalog and schema names stored before the request.
 */
using System;

namespace MailChimpConnector
{
  /// <summary>
  /// Resolves the id of the first record of a parent resource so a table that needs that id as an
  /// input can still be read when the caller left it unset. Records from the lookup request arrive
  /// through HandleRow.
  /// </summary>
  internal class RecordIdResolver : IResponseHandler
  {
    /// <summary>
    /// Rows delivered to HandleRow during one lookup. FetchFirstId reads the first entry and then
    /// clears the set, so the same instance can serve a later lookup.
    /// </summary>
    private LowerNameSet records = new LowerNameSet();

    /// <summary>
    /// Returns the first id found for inputName, or an empty string when the lookup yields no rows.
    /// The parameters object is shared with the caller and is changed. A parent id it resolves is
    /// written back under its input name. fields, count, aggregates, aggregatexpaths and
    /// multiitemresponse keep the lookup's values after return. xpath, resource and method are
    /// restored, and columns and columnxpaths are set to empty.
    /// </summary>
    public string FetchFirstId(ExecutionContext executionContext, RequestParameters parameters, string inputName, string idName, string tableName, string logName, FilterDictionary<string, FilterCondition> filters)
    {
      string result = "";
      // Lowercased so that ListId or LISTID match the lowercase names below. Any name the chain
      // does not match reaches the surveyid test at the end, which throws.
      inputName = inputName.ToLower();
      string path = "";
      string itemsPath = "";
      // Saved here because xpath is overwritten for the lookup and written back after the call.
      string xpath = parameters.gg("xpath");
      if (inputName.Equals("listid"))
      {
        // A top-level resource whose path and items element share one name, so fields becomes
        // lists.id.
        path = "lists";
        itemsPath = "lists";
      }
      else
      {
        if (inputName.Equals("emailid"))
        {
          // Emails sit under one automation, so a workflow id is needed first. Unlike the list and
          // campaign cases below, only the parameters are checked here, not the filters.
          string workflowId = "";
          if (parameters.gg("workflowid") == null)
          {
            // A separate resolver is used for the parent, and its result is stored back so later
            // steps reuse it instead of looking it up again.
            workflowId = new RecordIdResolver().FetchFirstId(executionContext, parameters, "workflowid", "workflow_id", tableName, logName, filters);
            parameters.og("workflowid", workflowId);
          }
          else
            workflowId = parameters.gg("workflowid");
          itemsPath = "emails";
          // With a workflow id of 42 the path becomes automations/42/emails, and items are read
          // from emails.
          path = "automations/{workflow_id}/emails".Replace("{workflow_id}", workflowId);
        }
        else
        {
          if (inputName.Equals("campaignid"))
          {
            itemsPath = "campaigns";
            path = "campaigns";
          }
          else
          {
            if (inputName.Equals("workflowid"))
            {
              itemsPath = "automations";
              path = "automations";
            }
            else
            {
              if (inputName.Equals("conversationid"))
              {
                itemsPath = "conversations";
                path = "conversations";
              }
              else
              {
                if (inputName.Equals("folderid"))
                {
                  itemsPath = "folders";
                  // The items element, folders, differs from the path, which is nested under
                  // file-manager.
                  path = "file-manager/folders";
                }
                else
                {
                  if (inputName.Equals("categoryid"))
                  {
                    string listId = "";
                    // A list id present in either the parameters or a listid filter counts as set.
                    // Only when both lack one is the first list looked up.
                    if (parameters.gg("listid") == null && !filters.ContainsKey("listid"))
                    {
                      listId = new RecordIdResolver().FetchFirstId(executionContext, parameters, "listid", "list_id", tableName, logName, filters);
                      parameters.og("listid", listId);
                    }
                    else
                      listId = parameters.gg("listid") == null ? filters.w("listid").A() : parameters.gg("listid");
                    itemsPath = "categories";
                    // The category path is built as /lists/<listId>/interest-categories, while
                    // each item is read from the categories element.
                    path = "/lists/{list_id}/interest-categories".Replace("{list_id}", listId);
                  }
                  else
                  {
                    if (inputName.Equals("urlid"))
                    {
                      string campaignId = "";
                      if (parameters.gg("campaignid") == null && !filters.ContainsKey("campaignid"))
                      {
                        // Click details belong to one campaign, so when no campaign id is given
                        // the first campaign found is used and stored under campaignid.
                        campaignId = new RecordIdResolver().FetchFirstId(executionContext, parameters, "campaignid", "campaign_id", tableName, logName, filters);
                        parameters.og("campaignid", campaignId);
                      }
                      else
                        campaignId = parameters.gg("campaignid") == null ? filters.w("campaignid").A() : parameters.gg("campaignid");
                      itemsPath = "urls_clicked";
                      // For campaign id 9 the path becomes reports/9/click-details, with items
                      // read from urls_clicked.
                      path = "reports/{campaign_id}/click-details".Replace("{campaign_id}", campaignId);
                    }
                    else
                    {
                      if (inputName.Equals("memberid"))
                      {
                        string listId = "";
                        if (parameters.gg("listid") == null && !filters.ContainsKey("listid"))
                        {
                          listId = new RecordIdResolver().FetchFirstId(executionContext, parameters, "listid", "list_id", tableName, logName, filters);
                          parameters.og("listid", listId);
                        }
                        else
                          listId = parameters.gg("listid") == null ? filters.w("listid").A() : parameters.gg("listid");
                        itemsPath = "members";
                        // Members are read per list, so the list id resolved just above is placed
                        // in lists/<listId>/members.
                        path = "lists/{list_id}/members".Replace("{list_id}", listId);
                      }
                      else
                      {
                        if (inputName.Equals("segmentid"))
                        {
                          string listId = "";
                          if (parameters.gg("listid") == null && !filters.ContainsKey("listid"))
                          {
                            listId = new RecordIdResolver().FetchFirstId(executionContext, parameters, "listid", "list_id", tableName, logName, filters);
                            parameters.og("listid", listId);
                          }
                          else
                            listId = parameters.gg("listid") == null ? filters.w("listid").A() : parameters.gg("listid");
                          itemsPath = "segments";
                          // Segments follow the same rule as members: the list id comes from the
                          // parameters, then a filter, then a lookup.
                          path = "lists/{list_id}/segments".Replace("{list_id}", listId);
                        }
                        else
                        {
                          // Any input name not matched above, other than surveyid, throws and
                          // names the input the user must set for tableName.
                          if (!inputName.Equals("surveyid"))
                            throw new MailChimpException("MailChimp Error", "The " + inputName + " input must be set to retrieve data from [" + tableName + "].");
                          itemsPath = "surveys";
                          path = "reporting/surveys";
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Only resource, method and xpath are saved. The other keys set below stay changed on the
      // shared parameters after the lookup.
      string resource = parameters.gg("resource");
      string method = parameters.gg("method");
      parameters.og("resource", path);
      parameters.og("method", "GET");
      // Requests only the id of each item, such as lists.id, with count set to 1.
      parameters.og("fields", itemsPath + ".id");
      parameters.og("count", "1");
      parameters.og("columns", "id");
      parameters.og("columnxpaths", "id");
      parameters.og("aggregates", "");
      parameters.og("aggregatexpaths", "");
      // Rows are read from the items element, for example emails for automations/<id>/emails.
      parameters.og("xpath", itemsPath);
      parameters.og("multiitemresponse", "true");
      // Passing this instance as the handler is what fills records. The check below sees only rows
      // added during this call, because records is cleared before every return.
      executionContext.Ro((IRequest) new SelectRecordsOperation(), parameters, (IResponseHandler) this);
      parameters.og("xpath", xpath);
      parameters.og("resource", resource);
      parameters.og("method", method);
      parameters.og("columns", "");
      parameters.og("columnxpaths", "");
      // When x() on records is above zero, the id of the entry at position 0 becomes the result.
      // Otherwise the result stays empty.
      if (this.records.x() > 0)
      {
        result = ((RequestParameters) this.records.j(0)).gg("id");
      }
      else
      {
        // Without a log name nothing is written, and the empty result is returned with no error.
        if (!StringUtil.oN(logName))
        {
          LogFileWriter logger = LogFileWriter.N(logName);
          int level = 3;
          // For listid with no lists found, the message reads: No records found for path: [lists].
          // The listid input must be set to retrieve data from [<table>].
          string[] strArray = new string[7]{ "No records found for path: [", path, "].  The ", inputName, " input must be set to retrieve data from [", tableName, "]." };
          string message = string.Concat(strArray);
          logger.m(level, message);
        }
      }
      // Cleared so a later call on this instance cannot return an id from this lookup.
      this.records.Clear();
      return result;
    }

    public void HandleRow(RequestParameters parameters)
    {
      // Whole rows are kept, though FetchFirstId reads only their id.
      this.records.Add((object) parameters);
    }
  }

  /// <summary>
  /// Writes one metadata row per column of the requested table, each built from the name and value
  /// pairs passed to nM before a gu call. Transactional tables and listmembers come from .rsd
  /// files, and ListMergeFields tables from the connection's ListMergeFields columns. Tag views get
  /// fixed entries. Any other named table gets the ListMembers columns plus the merge fields of the
  /// list matched by name.
  /// </summary>
  internal class ColumnsSchemaReader : MailChimpRequestBase, IRequest, IResponseHandler
  {

    public void Execute(ExecutionContext executionContext)
    {
      Initialize(executionContext);
      string tableName = this.request.gg("tablename");
      string listId = "";
      // When a connectionobject property is set, it is copied into the request.
      string connProperty = connection.GetConnectionProperty("connectionobject");
      if (!StringUtil.oN(connProperty))
        this.request.og("connectionobject", connProperty);
      try
      {
        // Transactional tables are matched only when a transactional API key is set. Without one,
        // those names fall to the else branch below.
        if (!StringUtil.oN(connection.GetConnectionProperty("transactionalapikey")) && (StringUtil.Yb(tableName, "TransactionalMessages") || StringUtil.Yb(tableName, "TransactionalMessageContent")))
        {
          if (StringUtil.Yb(tableName, "TransactionalMessages"))
            AddTransactionalColumns("TransactionalMessages");
          else if (StringUtil.Yb(tableName, "TransactionalMessageContent"))
            AddTransactionalColumns("TransactionalMessageContent");
        }
        else
        {
          // Tag views get three fixed columns and need no request.
          if (StringUtil.G(tableName, "listmembertags_", true))
            AddListMemberTagColumns();
          else if (tableName.ToLower().StartsWith("listmergefields"))
          {
            foreach (EvdeFen.Sql.ColumnInfo column in connection.GetColumns((string) null, (string) null, "ListMergeFields"))
            {
              string columnName = column.GetColumnName();
              // ListId is written with IsKey false whatever the source column says. All other
              // columns keep their own IsKey.
              bool isListId = columnName.ToLower().Equals("listid");
              this.context.nM("ColumnName", columnName);
              this.context.nM("IsKey", isListId ? "false" : Convert.ToString(column.GetIsKey()));
              this.context.nM("IsReadOnly", Convert.ToString(column.GetIsReadonly()));
              this.context.nM("DataTypeName", DbTypeNames.j(column.GetDataType()) ?? "");
              this.context.nM("IsDbGenerated", Convert.ToString(column.GetIsDbGenerated()));
              this.context.nM("IsNullable", Convert.ToString(column.GetIsNullable()));
              this.context.nM("Description", column.GetDescription() ?? "");
              this.context.nM("other:internalname", column.GetExtraInfo("other:internalname"));
              this.context.nM("other:aggregate", column.GetExtraInfo("other:aggregate"));
              this.context.nM("other:jsonpath", column.GetExtraInfo("other:jsonpath"));
              // Column size 255 is set for ListId and for key columns whose type name is string.
              // Other columns get no size.
              if (isListId || column.GetIsKey() && StringUtil.Yb(DbTypeNames.j(column.GetDataType()), "string"))
                this.context.nM("columnsize", "255");
              this.context.gu();
            }
          }
          else if (StringUtil.Yb(tableName, "listmembers"))
          {
            SchemaFileReader scriptReader = new SchemaFileReader(connection, null);
            // Rows come from listmembers.rsd. The loop starts at index 1, so the row at index 0 is
            // not written as a column.
            UniqueList<RequestParameters> rows = scriptReader.b(scriptReader.S(tableName + ".rsd"));
            for (int rowIndex = 1; rowIndex < rows.oM(); ++rowIndex)
            {
              RequestParameters row = rows.nT(rowIndex);
              this.context.nM("ColumnName", row.gg("info:name"));
              this.context.nM("IsKey", row.gg("info:iskey"));
              this.context.nM("Type", row.gg("info:type"));
              this.context.nM("Required", row.gg("info:required"));
              this.context.nM("References", row.gg("info:references"));
              this.context.nM("IsReadOnly", row.gg("info:isreadonly"));
              this.context.nM("DataTypeName", row.gg("info:datatype"));
              this.context.nM("IsNullable", row.gg("info:isnullable"));
              this.context.nM("Scale", row.gg("info:scale"));
              this.context.nM("ColumnSize", row.gg("info:columnsize"));
              this.context.nM("Precision", row.gg("info:precision"));
              this.context.nM("Description", row.gg("info:description"));
              this.context.nM("other:internalname", row.gg("other:internalname"));
              this.context.nM("other:aggregate", row.gg("other:aggregate"));
              this.context.nM("other:jsonpath", row.gg("other:jsonpath"));
              // Columns with other:value entries get them joined by commas. Three values a, b and
              // c become a,b,c, with no comma after the last one.
              if (row.gJ("other:value") > 0)
              {
                int num = row.gJ("other:value");
                StringAccumulator values = new StringAccumulator();
                for (int index = 0; index < num; ++index)
                {
                  values.JT(row.oH("other:value", index));
                  if (index != num - 1)
                    values.JT(",");
                }
                this.context.nM("Values", values.ToString());
              }
              this.context.gu();
            }
            // Read before the stored list id, so the finally step below runs whether or not custom
            // fields are added.
            bool includeCustomFields = connection.CV("IncludeCustomFields", false);
            try
            {
              // The value must cast to string. The finally step for listid runs even when the read
              // or the cast throws.
              listId = (string) StateStore.t(connection, "listid");
            }
            finally
            {
              StateStore.YC(executionContext).KL("listid");
            }
            if (includeCustomFields)
              this.AddCustomFieldColumns(executionContext, listId);
          }
          else
          {
            EvdeFen.Sql.TableInfo[] tables = connection.GetTables((string) null, (string) null, (string) null);
            // An empty table name writes no columns and makes no request.
            if (!StringUtil.oN(tableName))
            {
              foreach (EvdeFen.Sql.TableInfo tableInfo in tables)
              {
                string name = tableInfo.GetTableName();
                // The first table for which StringHelper.b returns true supplies the ListId whose
                // merge fields are read.
                if (StringHelper.b(name, tableName))
                {
                  listId = tableInfo.GetExtraInfo("ListId");
                  break;
                }
              }
              // When no table matches, listId stays empty and the not-found error is raised. The
              // catch below wraps it.
              if (listId.Equals(""))
                throw new MailChimpException("ListColumnsException", StringUtil.xN("Table [{0}] not found.", new string[1]{ tableName }));
              this.request.og("resource", StringUtil.xN("lists/{0}/merge-fields", new string[1]{ listId }));
              // Up to 1000 merge fields are requested. AddListMemberColumns throws once l() on
              // pendingRequests reaches 1000.
              this.request.og("count", "1000");
              this.request.og("method", "GET");
              this.request.og("fields", "merge_fields.name,merge_fields.type,merge_fields.required,merge_fields.tag");
              this.request.og("columns", "name,type,required,tag");
              this.request.og("columnxpaths", "name,type,required,tag");
              this.request.og("aggregates", "");
              this.request.og("aggregatexpaths", "");
              this.request.og("xpath", "merge_fields");
              this.request.og("multiitemresponse", "true");
              // Each merge field is collected in pendingRequests through HandleRow before the
              // columns are written.
              executionContext.Ro((IRequest) new SelectRecordsOperation(), this.request, (IResponseHandler) this);
              // Runs after the request, so the buffered merge fields exist when they are written
              // after the fixed columns.
              this.AddListMemberColumns();
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Every failure in the branches above, including the not-found error, is rethrown as a
        // MailChimpException with an empty code and a message built by ErrorFormatter.S.
        throw new MailChimpException("", ErrorFormatter.S(ex));
      }
    }

    /// <summary>
    /// Adds one column per merge field of listId, or six for an address field. With no list id, the
    /// first list found is used and its id is passed to StateStore.j under listid.
    /// </summary>
    private void AddCustomFieldColumns(ExecutionContext executionContext, string listId)
    {
      if (StringUtil.oN(listId))
      {
        // The lists defaults go into the shared request, then count is narrowed to 1 so only one
        // list is asked for.
        MailChimpRequestBase.SetListsDefaults(this.request);
        this.request.og("count", "1");
        RequestParameters[] lists = executionContext.nF((IRequest) new SelectRecordsOperation(), this.request);
        if (lists.Length > 0)
        {
          listId = lists[0].gg("id");
          StateStore.j(connection, "listid", listId);
        }
      }
      // The same request object is reused, so each key the merge-field query depends on is
      // overwritten here.
      this.request.og("count", "1000");
      this.request.og("resource", "lists/" + listId + "/merge-fields");
      this.request.og("fields", "merge_fields.tag,merge_fields.name,merge_fields.type");
      this.request.og("xpath", "merge_fields");
      this.request.og("columns", "tag,name,type");
      this.request.og("columnxpaths", "tag,name,type");
      this.request.og("aggregates", "");
      this.request.og("aggregatexpaths", "");
      RequestParameters[] fields = executionContext.nF((IRequest) new SelectRecordsOperation(), this.request);
      // A list without merge fields adds no columns.
      if (fields.Length <= 0)
        return;
      foreach (RequestParameters field in fields)
      {
        // An address merge field expands into six columns, one per part. With tag ADDR the City
        // column gets jsonpath merge_fields/ADDR/city and internal name ADDR/city.
        if (StringUtil.Yb(field.gg("type"), "address"))
        {
          this.AddColumn("Address1", "false", "true", "", "merge_fields/" + field.gg("tag") + "/addr1", field.gg("tag") + "/addr1", "");
          this.AddColumn("Address2", "false", "true", "", "merge_fields/" + field.gg("tag") + "/addr2", field.gg("tag") + "/addr2", "");
          this.AddColumn("City", "false", "true", "", "merge_fields/" + field.gg("tag") + "/city", field.gg("tag") + "/city", "");
          this.AddColumn("Country", "false", "true", "", "merge_fields/" + field.gg("tag") + "/country", field.gg("tag") + "/country", "");
          this.AddColumn("State", "false", "true", "", "merge_fields/" + field.gg("tag") + "/state", field.gg("tag") + "/state", "");
          this.AddColumn("Zip", "false", "true", "", "merge_fields/" + field.gg("tag") + "/zip", field.gg("tag") + "/zip", "");
        }
        else
          this.AddColumn(StringUtil.tn(field.gg("name"), " ", ""), "false", "true", "", "merge_fields/" + field.gg("tag"), field.gg("tag"), "");
      }
    }

    private void AddListMemberTagColumns()
    {
      // Id is the only key column. ListMemberId reads the id of the member that carries the tag.
      this.AddColumn("Id", "true", "true", "string", "tags.id", "tags.id", "The unique ID of the tag.");
      this.AddColumn("Name", "false", "true", "string", "tags.name", "tags.name", "Name of the tag.");
      this.AddColumn("ListMemberId", "false", "true", "string", "id", "id", "ID of the ListMember this tag is attached to.");
    }

    /// <summary>
    /// Writes one column row. ColumnSize 255 is added only for a key whose data type is string, so
    /// among the tag columns only Id gets it. Merge-field columns pass no key flag and never get
    /// it.
    /// </summary>
    private void AddColumn(string colName, string iskey, string isreadonly, string dataType, string jsonpath, string internalName, string desc)
    {
      this.context.nM("ColumnName", colName);
      this.context.nM("IsKey", iskey);
      this.context.nM("IsReadOnly", isreadonly);
      this.context.nM("DataTypeName", dataType);
      this.context.nM("Description", desc);
      this.context.nM("other:internalname", internalName);
      this.context.nM("other:jsonpath", jsonpath);

      if (StringUtil.Yb(iskey, "true") && StringUtil.Yb(dataType, "string"))
        this.context.nM("ColumnSize", "255");

      this.context.gu();
    }

    private void AddListMemberColumns()
    {
      // Maps each lowercase name already used to a count, so custom fields cannot repeat a fixed
      // column name.
      ColumnValueMap columnNames = new ColumnValueMap();
      EvdeFen.Sql.ColumnInfo[] columns = connection.GetColumns((string) null, (string) null, "ListMembers");
      // The limit is checked before any column of this table is written.
      if (this.pendingRequests.l() >= 1000)
        throw new MailChimpException("MailChimpError", "The current version of the provider only supports 1000 custom fields per table. Contact support if you need access more than 1000 custom fields.");
      foreach (EvdeFen.Sql.ColumnInfo column in columns)
      {
        string columnName = column.GetColumnName();
        bool isListId = columnName.ToLower().Equals("listid");
        this.context.nM("ColumnName", columnName);
        this.context.nM("IsKey", isListId ? "false" : Convert.ToString(column.GetIsKey()));
        this.context.nM("IsReadOnly", Convert.ToString(column.GetIsReadonly()));
        this.context.nM("DataTypeName", DbTypeNames.j(column.GetDataType()) ?? "");
        this.context.nM("IsDbGenerated", Convert.ToString(column.GetIsDbGenerated()));
        this.context.nM("IsNullable", Convert.ToString(column.GetIsNullable()));
        this.context.nM("Description", column.GetDescription() ?? "");
        this.context.nM("other:internalname", column.GetExtraInfo("other:internalname") ?? "");
        this.context.nM("other:aggregate", column.GetExtraInfo("other:aggregate"));
        this.context.nM("other:jsonpath", column.GetExtraInfo("other:jsonpath"));
        if (isListId || column.GetIsKey() && StringUtil.Yb(DbTypeNames.j(column.GetDataType()), "string"))
          this.context.nM("columnsize", "255");
        // Each fixed name is recorded with count 1, so a custom field named email, next to the
        // fixed Email column, gets the suffix 1.
        columnNames.e(columnName.ToLower(), (object) 1);
        this.context.gu();
      }
      // Buffered merge fields become custom columns after the fixed ones. All are writable,
      // nullable and not keys.
      foreach (RequestParameters field in this.pendingRequests)
      {
        string fieldName = field.gg("Name");
        // A type of number maps to Double and date to Date; any other type, null included, maps to
        // String.
        string dataType = this.ToDataTypeName(field.gg("Type"));
        string uniqueName = this.MakeUniqueName(fieldName, columnNames);
        this.context.nM("ColumnName", uniqueName);
        this.context.nM("IsKey", "false");
        this.context.nM("IsReadOnly", "false");
        this.context.nM("DataTypeName", dataType);
        this.context.nM("IsDbGenerated", "false");
        this.context.nM("IsNullable", "true");
        this.context.nM("Description", "The " + fieldName + " custom field.");
        this.context.nM("other:internalname", StringUtil.qq(fieldName));
        // Only address fields are flagged True for other:aggregate; all others get False.
        this.context.nM("other:aggregate", field.gg("Type").ToLower().Equals("address") ? "True" : "False");
        this.context.nM("other:jsonpath", "merge_fields/" + field.gg("Tag"));
        this.context.gu();
      }
    }

    /// <summary>
    /// Appends a counter to repeated names, ignoring case but keeping the casing of source. The
    /// first Phone stays Phone and stores 1; the second becomes Phone1 and stores 2; the third
    /// becomes Phone2.
    /// </summary>
    private string MakeUniqueName(string source, ColumnValueMap columnNames)
    {
      int num = 0;
      string lower = source.ToLower();
      string format = source + "{0}";
      if (columnNames.ContainsKey(lower))
        num = (int) columnNames.S(lower);
      string suffix = num == 0 ? "" : Convert.ToString(num);
      string uniqueName = StringUtil.xN(format, new string[1]{ suffix });
      columnNames.e(lower, (object) (num + 1));
      return uniqueName;
    }

    /// <summary>
    /// Compares in lowercase, so Number and NUMBER also give Double.
    /// </summary>
    private string ToDataTypeName(string from)
    {
      string dataType;
      if (from == null)
      {
        dataType = "String";
      }
      else
      {
        string lower = from.ToLower();
        if (lower.Equals("number"))
          dataType = "Double";
        else if (lower.Equals("date"))
        {
          dataType = "Date";
        }
        else
        {
          dataType = "String";
        }
      }
      return dataType;
    }

    /// <summary>
    /// Returns null on every call.
    /// </summary>
    public string GetNullValue()
    {
      return null;
    }

    /// <summary>
    /// Buffers each merge-field row from the request in Execute. AddListMemberColumns reads them
    /// after the fixed columns are written.
    /// </summary>
    public void HandleRow(RequestParameters parameters)
    {
      this.pendingRequests.Add((object) parameters);
    }

    /// <summary>
    /// Reads &lt;table&gt;internal.rsd, for example transactionalmessagesinternal.rsd, and writes a
    /// row for each entry whose info:type is data or input. Any exception stops the loop and is
    /// discarded, so Execute gets no error from here; rows written before it stay.
    /// </summary>
    private void AddTransactionalColumns(string tableName)
    {
      if (StringUtil.oN(tableName))
        return;
      try
      {
        SchemaFileReader scriptReader = new SchemaFileReader(connection, null);
        UniqueList<RequestParameters> rows = scriptReader.b(scriptReader.S(tableName.ToLower() + "internal.rsd"));
        StringEnumerator<RequestParameters> enumerator = rows.j();
        try
        {
          while (enumerator.MoveNext())
          {
            RequestParameters row = enumerator.Current;
            string columnType = row.gg("info:type");
            if (columnType != null && (StringHelper.b(columnType, "data") || StringHelper.b(columnType, "input")))
            {
              this.context.nM("TableName", tableName);
              this.context.nM("BaseSchemaName", connection.GetSchemaName());
              this.context.nM("BaseCatalogName", connection.GetCatalogName());
              this.context.nM("IsKey", StringUtil.YY(row.gg("info:iskey"), false).ToString());
              this.context.nM("IsReadOnly", StringUtil.YY(row.gg("info:isreadonly"), false).ToString());
              this.context.nM("IsRequired", StringUtil.YY(row.gg("info:required"), false).ToString());
              this.context.nM("ColumnName", row.gg("info:name"));
              this.context.nM("DataTypeName", row.gg("info:datatype"));
              // Entries of type input are flagged as pseudo columns; data entries get False.
              this.context.nM("IsPseudoColumn", StringUtil.Yb(row.gg("info:type"), "input").ToString());
              this.context.nM("Description", StringUtil.Yj(row.gg("info:description"), ""));
              // ColumnSize is written only when q gives a value above -1, the fallback passed in
              // for a missing size.
              if (StringUtil.q(row.gg("info:columnsize"), -1) > -1)
                this.context.nM("ColumnSize", StringUtil.q(row.gg("info:columnsize"), -1).ToString());
              // Each name gY returns for other:* is written with its value from the row.
              string[] otherNames = row.gY("other:*");
              for (int index = 0; index < otherNames.Length; ++index)
              {
                string otherName = otherNames[index];
                this.context.nM(otherName, row.gg(otherName));
              }
              this.context.gu();
            }
          }
        }
        finally
        {
          ((IDisposable) enumerator)?.Dispose();
        }
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Lists the tables: the fixed ListMembers table, then, through HandleRow, ListMembers_ and
  /// ListMergeFields_ tables for each list.
  /// </summary>
  internal class TablesSchemaReader : MailChimpRequestBase, IRequest, IResponseHandler
  {
    /// <summary>
    /// Stored in Execute before the lists request, so HandleRow can add them to every per-list row.
    /// </summary>
    private string catalogName;
    private string schemaName;

    public void Execute(ExecutionContext executionContext)
    {
      Initialize(executionContext);
      // When CriteriaHelper.vW returns false, nothing is written, not even ListMembers.
      if (!CriteriaHelper.vW(executionContext))
        return;
      this.catalogName = connection.GetCatalogName();
      this.schemaName = connection.GetSchemaName();
      // The generic ListMembers row comes first, with its resource template
      // lists/{list_id}/members left unfilled.
      this.AddTableRow("ListMembers", "lists/{list_id}/members", "Individuals who are currently or have been previously suscribed to this list, including members who have bounced or unsubscribed.", "members");
      MailChimpRequestBase.SetListsDefaults(this.request);
      try
      {
        // Each list returned adds two rows through HandleRow.
        executionContext.Ro((IRequest) new SelectRecordsOperation(), this.request, (IResponseHandler) this);
      }
      catch (MailChimpException ex)
      {
        // An error whose text StringUtil.k matches against the DataCenter-required message is
        // dropped. The result then holds only the ListMembers row. Any other MailChimpException is
        // rethrown.
        bool flag = StringUtil.k(StringUtil.RS(ex), "Connection Property: DataCenter is required", true);
        if (!flag)
          throw ex;
      }
    }

    public string GetNullValue()
    {
      return null;
    }

    /// <summary>
    /// A list named My News with id 7f adds ListMembers_MyNews and ListMergeFields_MyNews, both of
    /// type TABLE with ListID 7f. Spaces are removed, but other characters are kept.
    /// </summary>
    public void HandleRow(RequestParameters parameters)
    {
      string listId = parameters.gg("id");
      this.context.gJ().gM("*");
      this.context.nM("TableName", "ListMembers_" + parameters.gg("name").Replace(" ", ""));
      this.context.nM("ListID", listId);
      this.context.nM("BaseSchemaName", this.schemaName);
      this.context.nM("BaseCatalogName", this.catalogName);
      this.context.nM("TableType", "TABLE");
      this.context.gu();
      this.context.nM("TableName", "ListMergeFields_" + parameters.gg("name").Replace(" ", ""));
      this.context.nM("ListID", listId);
      this.context.nM("BaseSchemaName", this.schemaName);
      this.context.nM("BaseCatalogName", this.catalogName);
      this.context.nM("TableType", "TABLE");
      this.context.gu();
    }

    /// <summary>
    /// Unlike the per-list rows, rows written here carry Description, resource and xpath but no
    /// ListID.
    /// </summary>
    public void AddTableRow(string tableName, string path, string desc, string xpath)
    {
      this.context.nM("BaseCatalogName", this.catalogName);
      this.context.nM("BaseSchemaName", this.schemaName);
      this.context.nM("TableName", tableName);
      this.context.nM("TableType", "TABLE");
      this.context.nM("Description", desc);
      this.context.nM("resource", path);
      this.context.nM("xpath", xpath);
      this.context.gu();
    }
  }

  /// <summary>
  /// Lists views: two transactional views when a transactional key is set, then one ListMemberTags_
  /// view per list when an API key or OAuth access token is present.
  /// </summary>
  internal class ViewsSchemaReader : MailChimpRequestBase, IRequest, IResponseHandler
  {
    private string catalogName;
    private string schemaName;

    public void Execute(ExecutionContext executionContext)
    {
      Initialize(executionContext);
      if (!CriteriaHelper.vL(executionContext))
        return;
      this.catalogName = connection.GetCatalogName();
      this.schemaName = connection.GetSchemaName();
      MailChimpRequestBase.SetListsDefaults(this.request);
      // The two transactional views depend only on the transactional key, so they are written even
      // when no API key exists.
      if (!StringUtil.oN(connection.GetConnectionProperty("transactionalapikey")))
      {
        this.context.nM("BaseCatalogName", this.catalogName);
        this.context.nM("BaseSchemaName", this.schemaName);
        this.context.nM("TableName", "TransactionalMessages");
        this.context.nM("TableType", "VIEW");
        this.context.nM("Description", "Get Transactional Messages sent. Simple Select will return the last two months messages.");
        this.context.nM("resource", "messages/search");
        this.context.nM("xpath", "/");
        this.context.gu();
        this.context.nM("BaseCatalogName", this.catalogName);
        this.context.nM("BaseSchemaName", this.schemaName);
        this.context.nM("TableName", "TransactionalMessageContent");
        this.context.nM("TableType", "VIEW");
        this.context.nM("Description", "Get Transactional Message Content");
        this.context.nM("resource", "messages/content");
        this.context.nM("xpath", "/");
        this.context.gu();
      }
      // With neither apikey nor oauthaccesstoken set, the lists request is skipped and only the
      // transactional views, if any, are listed. Errors from the request are not caught here.
      if (StringUtil.oN(connection.GetConnectionProperty("apikey")) && StringUtil.oN(connection.GetConnectionProperty("oauthaccesstoken")))
        return;
      executionContext.Ro((IRequest) new SelectRecordsOperation(), this.request, (IResponseHandler) this);
    }

    public string GetNullValue()
    {
      return null;
    }

    /// <summary>
    /// A list named Weekly Digest gives the view ListMemberTags_WeeklyDigest with the list's id.
    /// That prefix is the one ColumnsSchemaReader tests with G to write tag columns.
    /// </summary>
    public void HandleRow(RequestParameters parameters)
    {
      this.context.gJ().gM("*");
      this.context.nM("TableName", "ListMemberTags_" + parameters.gg("name").Replace(" ", ""));
      this.context.nM("ListID", parameters.gg("id"));
      this.context.nM("BaseSchemaName", this.schemaName);
      this.context.nM("BaseCatalogName", this.catalogName);
      this.context.nM("TableType", "VIEW");
      this.context.gu();
    }
  }
}
