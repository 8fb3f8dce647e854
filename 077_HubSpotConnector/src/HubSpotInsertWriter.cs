/*
 * Turns a parsed INSERT into HubSpot write requests and maps the API's answers back to one result
 * row per input row. PrepareRequest runs first: it loads metadata, validates columns, and builds
 * the URL, body and data path. SendBatch then fills the JSON inputs through WriteInputs,
 * WriteColumnValue and AddAssociation, and FinishBatch writes the collected rows. Answers arrive
 * through CollectResponse, ProcessResult and HandleRecordError, which match them against the
 * staged values in BatchValuesByIndex; BuildResults turns any entries still left there into result
 * rows. Most steps branch on the table kind: list membership, association (plain or expanded),
 * properties, objects-API, and the dgv == HubSpotQueries.r case that needs lead associations.
 */
using System;

namespace HubSpotConnector
{
 /// <summary>
 /// Insert handler for HubSpot tables. Several fields (associationIndex, isStaticTable,
 /// errorValues, mirroredValues) carry state from PrepareRequest and SendBatch into the per-record
 /// and per-response callbacks, so one instance serves one statement.
 /// </summary>
 internal class HubSpotInsertWriter : DataObjectHandler
 {
  /// <summary>
  /// Set from the first error row that takes the non-validation path in HandleRecordError and
  /// merged once with mirroredValues; later error rows leave it as is.
  /// </summary>
  private ConnectionProperties errorValues;

  /// <summary>
  /// UPSERT statements are handed to a separate UpsertObjectHandler through context.Oa; every other
  /// statement type keeps the default routing.
  /// </summary>
  public override void RouteStatement(ActionContext context)
  {
   EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)context.OU("query");
   if (EvdeFen.Sql.StatementType.UPSERT == parser.GetStatementType())
   {
    context.Oa(new UpsertObjectHandler());
   }
   else
   {
    base.RouteStatement(context);
   }
  }

  /// <summary>
  /// ConfigureAssociations runs only after the base preparation has finished.
  /// </summary>
  public override void AfterPrepare(ActionContext context)
  {
   base.AfterPrepare(context);
   ConfigureAssociations();
  }

  /// <summary>
  /// Must run before SendBatch. It fills dgx, D, isStaticTable, mirroredValues and, for list
  /// membership, CurrentListId, and SendBatch and the response handlers read these.
  /// </summary>
  public override void PrepareRequest()
  {
   // Metadata has to be loaded before the INSERT columns are checked against table b.
   this.LoadTableAndMetadata();
   EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = base.B.GetInsert().GetColumns();
   // An INSERT with no explicit column list skips the required-column check here; SendBatch checks
   // again against the reader's columns.
   if (columns.Size() > 0)
   {
    this.ValidateInsertColumns(columns, ((ConnectorBase)this).b);
   }
   ((ConnectorBase)this).t.Dispatch();
   dgx = ((ConnectorBase)this).t.GetOutput();
   ((ConnectorBase)this).F.B(this.BuildRequestBody());
   this.D = GetDataPath();
   // Static tables take the separate validation-error path in HandleRecordError.
   isStaticTable = StringHelper.oE(dgw.GetExtraInfo("other:hubspottabletype"), "static");
   // Only table types listed in MirrorTableTypes copy mirrored values; the match is passed true,
   // as in the other bY calls.
   if (StringHelper.bY(MirrorTableTypes, dgw.GetExtraInfo("other:hubspottabletype"), true))
   {
    this.CopyMirroredValues();
   }
   // List membership writes use "put", and the list id is taken from the request location.
   if (IsListMembershipTable)
   {
    ((ConnectorBase)this).K = "put";
    try
    {
     // Takes index 3 of the "/"-split value of new Nm(dgx).L(), so "a/b/c/42/x" gives "42". Any
     // exception, such as too few pieces, is caught, and CurrentListId keeps its earlier value.
     CurrentListId = StringHelper.bN(new Nm(dgx).L(), true, "/")[3];
    }
    catch (Exception)
    {
    }
   }
  }

  /// <summary>
  /// Collects, for each INSERT column whose metadata has other:mirror = "true", the literal value
  /// of that column in every VALUES row. HandleRecordError later merges these values into error
  /// rows.
  /// </summary>
  protected internal void CopyMirroredValues()
  {
   EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = base.B.GetStatement().GetColumns();
   EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression[]> rows = ((EvdeFen.Sql.SqlInsertStatement)(object)base.B.GetStatement()).GetValues();
   for (int columnIndex = 0; columnIndex < columns.Size(); columnIndex++)
   {
    string columnName = columns.Get(columnIndex).GetColumnName();
    // Column metadata is looked up once per column and reused for all rows.
    EvdeFen.Sql.ColumnInfo column = ColumnLookup.i(columnName, ((ConnectorBase)this).b);
    for (int rowIndex = 0; rowIndex < rows.Size(); rowIndex++)
    {
     EvdeFen.Sql.SqlExpression[] values = rows.Get(rowIndex);
     if (StringHelper.oE(column.GetExtraInfo("other:mirror"), "true"))
     {
      // values[columnIndex] relies on every VALUES row listing its expressions in the same order
      // as the column list.
      this.mirroredValues.o(columnName, values[columnIndex].Evaluate().GetValueAsString((string)null));
     }
    }
   }
  }

  /// <summary>
  /// Runs once per batch of reader rows. It validates the columns, rebuilds the URL in direct-query
  /// mode, chooses the HTTP method and response paths, and then writes the inputs.
  /// </summary>
  public override void SendBatch(DataReader reader)
  {
   ColumnMap columnMap = new ColumnMap(reader, base.B, (EvdeFen.Sql.IDataConnection)((ConnectorBase)this).n);
   RequestClient request;
   // Required-column checks run only when the reader has columns, using the column infos that
   // ColumnMap resolved.
   if (reader.hE() > 0)
   {
    this.ValidateRequiredColumns(columnMap.buk, ((ConnectorBase)this).b);
   }
   request = new RequestClient();
   ((HubSpotQueryBuilder)(object)((ConnectorBase)this).t).SetDirectQuery(true);
   ((ConnectorBase)this).t.Dispatch();
   dgx = ((ConnectorBase)this).t.GetOutput();
   ((ConnectorBase)this).K = IsListMembershipTable ? "put" : "post";
   e.KK("url", dgx);
   e.KK("requestType", ((ConnectorBase)this).K);
   // The two F.V paths registered here are the success and error paths of the response. RepeatPath
   // keeps the success one, and SetResultStatus compares each response's _repeatPath against it.
   if (IsListMembershipTable)
   {
    ((ConnectorBase)this).F.V("/json/recordsIdsAdded");
    ((ConnectorBase)this).F.V("/json/recordIdsMissing");
    this.RepeatPath = "/json/recordsIdsAdded";
   }
   else
   {
    ((ConnectorBase)this).F.V("/json/results");
    ((ConnectorBase)this).F.V("/json/errors");
    this.RepeatPath = "/json/results";
   }

   e.KK("PushRepeatPath", "true");
   // T is the list of writable columns. BuildResults later copies values for these columns into
   // failure rows.
   T = GetWritableColumns(((ConnectorBase)this).b);
   WriteInputs(reader, columnMap, request, this);
   // Cleared once the inputs are written; HandleRecordError casts dgz back to RestRequestHandler,
   // so it must be set again before those errors arrive.
   dgz = null;
  }

  /// <summary>
  /// Hands the accumulated K rows and the writable columns T to WriteRows.
  /// </summary>
  public override void FinishBatch()
  {
   this.WriteRows(base.C, K, T);
  }

  /// <summary>
  /// Row-by-row input writing applies to ordinary tables and to expanded association tables. Plain
  /// association tables and list membership go through ExecuteBatchWrite with n.fT() instead of the
  /// reader.
  /// </summary>
  protected internal override void WriteInputs(DataReader reader, ColumnMap columnMap, RequestClient request, IDefinitionReader handler)
  {
   // BatchRowIndex restarts at 0 for each call. It drives both the position inside inputs and the
   // trace id.
   BatchRowIndex = 0;
   if ((!IsAssociationTable || ExpandAssociations) && !IsListMembershipTable)
   {
    while (reader.hf())
    {
     // Property rows are only type-checked. The trace-id field is written only for other tables
     // when TrackWriteTrace is on.
     if (IsPropertiesTable)
     {
      ValidatePropertyTypes(reader);
     }
     else if (TrackWriteTrace)
     {
      // The modulo keeps the index inside one request. With BatchSize 100, row 130 goes to
      // /json/inputs[30]. The trace id is the running row index, and BuildResults and
      // AddRecordResult use it to find the result again.
      request.C(string.Concat("/json/inputs[", BatchRowIndex % BatchSize, "]/objectWriteTraceId"), StringHelper.jm(BatchRowIndex), JsonFieldTypes<RequestMethod>.K);
     }

     AddRowToBatch(reader, columnMap, request, handler);
    }
   }
   else
   {
    ExecuteBatchWrite(((ConnectorBase)this).n.fT(), columnMap, request, handler);
   }
  }

  /// <summary>
  /// Pending rows are always turned into results first. When there is an error, the rows are also
  /// written out and K is emptied before the error is thrown again.
  /// </summary>
  protected internal override void HandleFailure(ApiException error)
  {
   FlushPending(error);
   if (error != null)
   {
    this.FinishBatch();
    K.Clear();
    throw error;
   }
  }

  /// <summary>
  /// associationIndex counts associations within one input record, so it is reset before each
  /// record's columns are written.
  /// </summary>
  protected internal override void BeginRecordWrite(RequestClient request, DataReader reader, ColumnMap columnMap, int index)
  {
   associationIndex = 0;
   base.BeginRecordWrite(request, reader, columnMap, index);
  }

  /// <summary>
  /// Columns carrying other:leadAssociationId in the HubSpotQueries.r case become associations of
  /// input [index] rather than properties. For list membership, only the ObjectId column is
  /// written, as the bare array element /json[index], and every other column is dropped.
  /// </summary>
  protected internal override void WriteColumnValue(RequestClient request, EvdeFen.Sql.ColumnInfo column, string value, int index)
  {
   string associationTypeId = column.GetExtraInfo("other:leadAssociationId");
   string inputPath;
   if (StringHelper.oE(dgv, HubSpotQueries.r) && !StringHelper.Qj(associationTypeId))
   {
    inputPath = string.Concat("/json/inputs[", index, "]");
    this.AddAssociation(request, inputPath, associationTypeId, value);
   }
   else if (IsListMembershipTable)
   {
    if (StringHelper.oE(column.GetColumnName(), "ObjectId"))
    {
     request.C(string.Concat("/json[", index, "]"), value, JsonFieldTypes<RequestMethod>.K);
    }
   }
   else
   {
    base.WriteColumnValue(request, column, value, index);
   }
  }

  /// <summary>
  /// Appends one association under basePath at the current associationIndex and then advances the
  /// index. For example, basePath "/json/inputs[2]" with index 0 writes
  /// /json/inputs[2]/associations[0]/types[0]/associationCategory = "HUBSPOT_DEFINED", the type id,
  /// and /to/id = targetId.
  /// </summary>
  private void AddAssociation(RequestClient request, string basePath, string associationTypeId, string targetId)
  {
   basePath = string.Concat(new object[] { basePath, "/associations[", associationIndex, "]" });
   request.C(basePath + "/types[0]/associationCategory", "HUBSPOT_DEFINED", JsonFieldTypes<RequestMethod>.K);
   request.C(basePath + "/types[0]/associationTypeId", associationTypeId, JsonFieldTypes<RequestMethod>.r);
   request.C(basePath + "/to/id", targetId, JsonFieldTypes<RequestMethod>.r);
   associationIndex++;
  }

  /// <summary>
  /// Validation errors on static tables are passed back to the request handler in dgz, together
  /// with a mode worked out from the error text. All other errors are enriched before the base
  /// handling.
  /// </summary>
  public override void HandleRecordError(ResultRow row)
  {
   RestRequestHandler requestHandler = (RestRequestHandler)(object)dgz;
   InsertValidator.InsertMode mode;
   if (isStaticTable && StringHelper.oE(row.Oc("category"), "VALIDATION_ERROR"))
   {
    mode = this.GetInsertMode(row);
    requestHandler.ConfigureRequest(row, mode);
   }
   else
   {
    // The first error row seeds errorValues from row.Wb(), and the mirrored values are merged in
    // only at that point.
    if (errorValues == null)
    {
     errorValues = (ConnectionProperties)(object)row.Wb();
     ColumnLookup.rp(errorValues, this.mirroredValues);
    }

    // Each error row's values are mapped through the other:internalname metadata of table b and
    // then combined with its row.WD() values and the mirrored values.
    ColumnLookup.A((ConnectionProperties)(object)row.Wb(), ((ConnectorBase)this).b, "other:internalname");
    ColumnLookup.F((ConnectionProperties)(object)row.Wb(), (ValueList)(object)row.WD(), this.mirroredValues);
    base.HandleRecordError(row);
   }
  }

  /// <summary>
  /// Decides per response row whether it is queued in dha for result building. A list-membership
  /// row with recordIdsMissing calls rys.p(dgu, 0) instead. A row with neither field only sets Y,
  /// and association tables only set Y.
  /// </summary>
  public override void CollectResponse(ResultRow row)
  {
   if (IsListMembershipTable)
   {
    if (!StringHelper.Qj(row.Oc("recordIdsMissing")))
    {
     rys.p(dgu, 0);
    }
    else if (!StringHelper.Qj(row.Oc("recordsIdsAdded")))
    {
     // Adds the ObjectId and ListId columns to the row before it is queued, so that result rows
     // for added members carry both keys.
     row.KK("ObjectId", row.Oc("recordsIdsAdded"));
     row.KK("ListId", CurrentListId);
     dha.Add(row);
    }
    else
    {
     Y = true;
    }
   }
   else if (IsAssociationTable)
   {
    Y = true;
   }
   else
   {
    dha.Add(row);
   }
  }

  /// <summary>
  /// Association responses have to be matched back to the staged association values, in paired form
  /// when ExpandAssociations is on. Every other response goes straight to ProcessResponseRecord.
  /// </summary>
  public override void ProcessResult(ResultRow row)
  {
   if (IsAssociationTable && ExpandAssociations)
   {
    MatchPairedResults(row);
   }
   else if (IsAssociationTable)
   {
    MatchAssociationResults(row);
   }
   else
   {
    ProcessResponseRecord(row, K);
   }
  }

  /// <summary>
  /// BuildResults reports the entries still left in BatchValuesByIndex; clearing afterwards stops
  /// them from being reported twice.
  /// </summary>
  protected internal override void FlushPending(ApiException error)
  {
   this.BuildResults(error, K);
   BatchValuesByIndex.Clear();
  }

  /// <summary>
  /// Finds the staged association that a response row belongs to. A success on /json/results must
  /// match both the from-id and the to-id; that entry is removed and the search stops. Errors can
  /// match several entries: an invalid type matches by the part of context.type after "_to_", and
  /// OBJECT_NOT_FOUND matches by which side's id the context names. Each matched error entry is set
  /// to null rather than removed, so the loop skips it later.
  /// </summary>
  protected internal virtual void MatchAssociationResults(ResultRow row)
  {
   string id = row.Oc("id");
   string associationId = row.Oc("associationid");
   MapEntryEnumerator keys = StringHelper.ed<int, LookupDictionary<string, string>>(BatchValuesByIndex);
   while (keys.SU())
   {
    int index = (int)keys.Sf();
    LookupDictionary<string, string> values = BatchValuesByIndex.C(index);
    if (values == null)
    {
     continue;
    }

    ResultRow result = RecordFactory.V();
    string[] keyParts = this.BuildAssociationKeys(dgw, values, ExpandAssociations);
    string fromId = keyParts[0];
    string toId = keyParts[1];
    string type = keyParts[2];
    if (StringHelper.oE(row.Oc("_repeatpath"), "/json/results") && StringHelper.oE(fromId, id) && StringHelper.oE(toId, associationId))
    {
     FillAssociationRow(result, row, fromId, toId, type, null, null);
     ProcessResponseRecord(result, K);
     BatchValuesByIndex.t(index);
     break;
    }

    // For example, context.type "contact_to_deal" splits on "_to_" to give "deal", and this is
    // compared with the staged Type.
    if (StringHelper.oE(row.Oc("category"), "VALIDATION_ERROR") && StringHelper.bt(row.Oc("message"), "is not a valid association type", true) && StringHelper.oE(StringHelper.ml(row.Oc("context.type"), "_to_")[1], type))
    {
     FillAssociationRow(result, row, fromId, toId, type, null, null);
     ProcessResponseRecord(result, K);
     BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
    }
    else if (StringHelper.oE(row.Oc("category"), "OBJECT_NOT_FOUND"))
    {
     string contextId = row.Oc("context.id");
     string objectType = row.Oc("context.objectType");
     // The missing object is on the from side when context.objectType equals the table's
     // other:objecttypesingular; otherwise it is tested against the staged type, with case
     // ignored.
     if (StringHelper.oE(dgw.GetExtraInfo("other:objecttypesingular"), objectType) && StringHelper.oE(contextId, fromId))
     {
      FillAssociationRow(result, row, fromId, toId, type, null, null);
      ProcessResponseRecord(result, K);
      BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
     }
     else if (StringHelper.bb(type, objectType, true) && StringHelper.oE(contextId, toId))
     {
      FillAssociationRow(result, row, fromId, toId, type, null, null);
      ProcessResponseRecord(result, K);
      BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
     }
    }
   }
  }

  /// <summary>
  /// Works like MatchAssociationResults for expanded associations. Each key is "table=id=prefix",
  /// so after the split on "=" index 1 is the id compared with the response, and index 0 is the
  /// table name checked against context.objectType.
  /// </summary>
  protected internal virtual void MatchPairedResults(ResultRow row)
  {
   string id = row.Oc("id");
   string associationId = row.Oc("associationid");
   MapEntryEnumerator keys = StringHelper.ed<int, LookupDictionary<string, string>>(BatchValuesByIndex);
   while (keys.SU())
   {
    int index = (int)keys.Sf();
    LookupDictionary<string, string> values = BatchValuesByIndex.C(index);
    if (values == null)
    {
     continue;
    }

    ResultRow result = RecordFactory.V();
    string[] keyParts = this.BuildAssociationKeys(dgw, values, ExpandAssociations);
    string fromPart = keyParts[0];
    string toPart = keyParts[1];
    // For example, "contacts=17=Contact" gives ["contacts", "17", "Contact"]; FillAssociationRow
    // then writes ContactId = 17.
    string[] fromKey = StringHelper.ml(fromPart, "=");
    string[] toKey = StringHelper.ml(toPart, "=");
    if (StringHelper.oE(row.Oc("_repeatpath"), "/json/results") && StringHelper.oE(fromKey[1], id) && StringHelper.oE(toKey[1], associationId))
    {
     FillAssociationRow(result, row, "", "", "", fromKey, toKey);
     ProcessResponseRecord(result, K);
     BatchValuesByIndex.t(index);
     break;
    }

    if (StringHelper.oE(row.Oc("category"), "OBJECT_NOT_FOUND"))
    {
     string contextId = row.Oc("context.id");
     string objectType = row.Oc("context.objectType");
     if (StringHelper.oE(fromKey[0], objectType) && StringHelper.oE(fromKey[1], contextId))
     {
      FillAssociationRow(result, row, "", "", "", fromKey, toKey);
      ProcessResponseRecord(result, K);
      BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
     }
     else if (StringHelper.bb(toKey[0], objectType, true) && StringHelper.oE(toKey[1], contextId))
     {
      FillAssociationRow(result, row, "", "", "", fromKey, toKey);
      ProcessResponseRecord(result, K);
      BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
     }
    }
   }
  }

  /// <summary>
  /// Association rows are kept as they are. Other rows get a fresh result with status set and are
  /// tied back to their staged values by Name, ObjectId, Id, or by objectWriteTraceId when
  /// TrackWriteTrace is on.
  /// </summary>
  protected internal override void AddRecordResult(ResultRow row, RowCollection<ResultRow> results)
  {
   ResultRow result;
   if (IsAssociationTable)
   {
    results.Add((object)row);
   }
   else
   {
    result = RecordFactory.V();
    SetResultStatus(result, row);
    if (IsPropertiesTable)
    {
     result.KK("Name", row.Oc("Name"));
     ApplyBatchResults(results, result, "Name", row.Oc("Name"));
    }
    else if (IsListMembershipTable)
    {
     result.KK("ListId", CurrentListId);
     result.KK("ObjectId", row.Oc("recordsIdsAdded"));
     ApplyBatchResults(results, result, "ObjectId", row.Oc("recordsIdsAdded"));
    }
    else
    {
     result.KK("Id", row.Oc("Id"));
     if (!TrackWriteTrace)
     {
      ApplyBatchResults(results, result, "Id", null);
     }
     else
     {
      ApplyBatchResults(null, result, "objectWriteTraceId", row.Oc("objectWriteTraceId"));
     }
    }
   }
  }

  /// <summary>
  /// Handles error responses whose context lists several keys separated by commas. For example,
  /// context.name "a,b" yields two Name results, each a copy of the status fields. List-membership
  /// errors produce a result only when recordIdsMissing is present.
  /// </summary>
  protected internal override void AddContextResults(ResultRow row, RowCollection<ResultRow> results)
  {
   ResultRow result;
   if (IsAssociationTable)
   {
    results.Add((object)row);
   }
   else
   {
    result = RecordFactory.V();
    SetResultStatus(result, row);
    if (IsPropertiesTable)
    {
     string[] names = StringHelper.ml(row.Oc("context.name"), ",");
     foreach (string name in names)
     {
      ResultRow nameResult = RecordFactory.V();
      StringHelper.qC(result, nameResult, false);
      nameResult.KK("Name", name);
      ApplyBatchResults(results, nameResult, "Name", name);
     }
    }
    else if (IsObjectsApiTable)
    {
     string[] traceIds = StringHelper.ml(row.Oc("context.objectWriteTraceId"), ",");
     foreach (string traceId in traceIds)
     {
      ApplyBatchResults(null, result, "objectWriteTraceId", traceId);
     }
    }
    else if (IsListMembershipTable)
    {
     if (!StringHelper.Qj(row.Oc("recordIdsMissing")))
     {
      result.KK("ObjectId", row.Oc("recordIdsMissing"));
      result.KK("ListId", CurrentListId);
      ApplyBatchResults(results, result, "ObjectId", row.Oc("recordIdsMissing"));
     }
    }
   }
  }

  /// <summary>
  /// Checks the INSERT column list before the request is built. In the HubSpotQueries.r case, at
  /// least one column must carry other:leadAssociationId. After that, every column of table marked
  /// other:insertRequired must appear by exact name, and all missing names are reported together in
  /// one error.
  /// </summary>
  protected internal void ValidateInsertColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, PropertyGroup table)
  {
   if (StringHelper.oE(dgv, HubSpotQueries.r))
   {
    bool hasAssociation = false;
    foreach (EvdeFen.Sql.SqlColumn column in columns)
    {
     string columnName = column.GetColumnName();
     EvdeFen.Sql.ColumnInfo columnInfo = ColumnLookup.X(dgv, columnName, table);
     string associationTypeId = columnInfo.GetExtraInfo("other:leadAssociationId");
     if (!StringHelper.Qj(associationTypeId))
     {
      hasAssociation = true;
      break;
     }
    }

    if (!hasAssociation)
    {
     throw ErrorFactory2.CreateFormatError("To create a Lead, you must associate it with a primary Company or a primary Contact. A required column is missing from the INSERT statement. Please refer our documentation for more details.", new object[0]);
    }
   }

   JoinBuilder missingColumns = new JoinBuilder();
   for (int i = 0; i < table.r(); i++)
   {
    EvdeFen.Sql.ColumnInfo required = table.C(i);
    bool isRequired = StringHelper.ob(required.GetExtraInfo("other:insertRequired"), false);
    if (isRequired)
    {
     bool found = false;
     for (int j = 0; j < columns.Size(); j++)
     {
      EvdeFen.Sql.SqlColumn column = columns.Get(j);
      if (StringHelper.oE(column.GetColumnName(), required.GetColumnName()))
      {
       found = true;
       break;
      }
     }

     if (!found)
     {
      missingColumns.Tf(required.GetColumnName()).Tf(", ");
     }
    }
   }

   if (missingColumns.r() > 0)
   {
    string missing = missingColumns.ToString();
    // Each name is followed by ", ", so Length-2 is where the trailing separator starts. For
    // example, "Email, Name, " becomes "Email, Name".
    missing = TextHelper.q(missing, 0, missing.Length - 2);
    string message = "The following columns are required when inserting into {0} table, but were not found: {1}.";
    object[] args = new object[2];
    args[0] = dgv;
    args[1] = missing;
    throw ErrorFactory2.CreateFormatError(message, args);
   }
  }

  /// <summary>
  /// Runs the same two checks as ValidateInsertColumns, but over the column infos resolved from the
  /// reader in SendBatch rather than over the parsed INSERT columns.
  /// </summary>
  protected internal void ValidateRequiredColumns(EvdeFen.Sql.ColumnInfo[] columns, PropertyGroup table)
  {
   if (StringHelper.oE(dgv, HubSpotQueries.r))
   {
    bool hasAssociation = false;
    foreach (EvdeFen.Sql.ColumnInfo column in columns)
    {
     string associationTypeId = column.GetExtraInfo("other:leadAssociationId");
     if (!StringHelper.Qj(associationTypeId))
     {
      hasAssociation = true;
      break;
     }
    }

    if (!hasAssociation)
    {
     throw ErrorFactory2.CreateFormatError("To create a Lead, you must associate it with a primary Company or a primary Contact. A required column is missing from the INSERT statement. Please refer our documentation for more details.", new object[0]);
    }
   }

   JoinBuilder missingColumns = new JoinBuilder();
   for (int i = 0; i < table.r(); i++)
   {
    EvdeFen.Sql.ColumnInfo required = table.C(i);
    bool isRequired = StringHelper.ob(required.GetExtraInfo("other:insertRequired"), false);
    if (isRequired)
    {
     bool found = false;
     foreach (EvdeFen.Sql.ColumnInfo column in columns)
     {
      if (StringHelper.oE(column.GetColumnName(), required.GetColumnName()))
      {
       found = true;
       break;
      }
     }

     if (!found)
     {
      missingColumns.Tf(required.GetColumnName()).Tf(", ");
     }
    }
   }

   if (missingColumns.r() > 0)
   {
    string missing = missingColumns.ToString();
    missing = TextHelper.q(missing, 0, missing.Length - 2);
    string message = "The following columns are required when inserting into {0} table, but were not found: {1}.";
    object[] args = new object[2];
    args[0] = dgv;
    args[1] = missing;
    throw ErrorFactory2.CreateFormatError(message, args);
   }
  }

  /// <summary>
  /// Checks each property row's "type" and "fieldtype" values against the allowed lists
  /// HubSpotQueries.T and HubSpotQueries.x. The first value not in its list throws error 393220,
  /// whose message lists the allowed values.
  /// </summary>
  private void ValidatePropertyTypes(DataReader reader)
  {
   int typeIndex = reader.IE("type");
   int fieldTypeIndex = reader.IE("fieldtype");
   object[] args;
   if (!StringHelper.bY(HubSpotQueries.T, reader.IR(typeIndex), true))
   {
    string message = "Please specify one of the supported types: [{0}] for the attribute {1}";
    args = new object[2];
    args[0] = StringHelper.mu(", ", HubSpotQueries.T);
    args[1] = "Type";
    throw ErrorHelper.t(ErrorFactory2.CreateErrorBuilder(message, args).WithCode(393220).WithSource(EvdeFen.Sql.ErrorSource.SQL).Build());
   }

   if (!StringHelper.bY(HubSpotQueries.x, reader.IR(fieldTypeIndex), true))
   {
    string message = "Please specify one of the supported types: [{0}] for the attribute {1}";
    args = new object[2];
    args[0] = StringHelper.mu(", ", HubSpotQueries.x);
    args[1] = "FieldType";
    throw ErrorHelper.t(ErrorFactory2.CreateErrorBuilder(message, args).WithCode(393220).WithSource(EvdeFen.Sql.ErrorSource.SQL).Build());
   }
  }

  /// <summary>
  /// Creates a result for every staged entry still in BatchValuesByIndex, skipping null ones, which
  /// have already been answered. Without an error these count as failures with code 500, except for
  /// list membership, where they count as successes.
  /// </summary>
  protected internal override void BuildResults(ApiException error, RowCollection<ResultRow> results)
  {
   MapEntryEnumerator keys = StringHelper.ed<int, LookupDictionary<string, string>>(BatchValuesByIndex);
   while (keys.SU())
   {
    int index = (int)keys.Sf();
    LookupDictionary<string, string> values = BatchValuesByIndex.C(index);
    if (values == null)
    {
     continue;
    }

    ResultRow result = dgu.WK();
    if (IsListMembershipTable && error == null)
    {
     result.KK("Success", "true");
     result.KK("AffectedRows", "1");
    }
    else
    {
     result.KK("Success", "false");
     // With no error the code is "500". An error that ErrorHelper.JJ accepts gives "404", and any
     // other error uses ErrorHelper.JY.
     result.KK("ErrorStatusCode", error == null ? "500" : ErrorHelper.JJ(error) ? "404" : ErrorHelper.JY(error));
     result.KK("ErrorMessage", error == null ? "Failed to insert row." : StringHelper.kP(error));
     result.KK("AffectedRows", "0");
    }

    if (IsAssociationTable)
    {
     this.SetAssociationResult(values, result);
     results.Add((object)result);
    }
    else if (TrackWriteTrace)
    {
     // With trace tracking on, the result is stored under its trace id instead of being added, so
     // it can later be paired with the response that carries the same objectWriteTraceId.
     ResultsByTraceId.t(StringHelper.jo(values.C("objectWriteTraceId")), result);
    }
    else
    {
     // Failure rows repeat the values sent for every writable column, so callers can tell which
     // input failed.
     for (int i = 0; i < T.Length; i++)
     {
      string columnName = T[i].GetColumnName();
      result.KK(columnName, values.C(columnName));
     }

     results.Add((object)result);
    }
   }
  }

  /// <summary>
  /// Builds the matching keys for one staged association. Without expansion the keys are Id,
  /// AssociationId and Type. With expansion they are two "table=id=prefix" strings and the third
  /// slot stays null. For example, internal name "contacts_to_companies" and associatedTable
  /// "Contact|Company" read ContactId and CompanyId and give "contacts=ContactId value=Contact".
  /// </summary>
  protected internal virtual string[] BuildAssociationKeys(EvdeFen.Sql.TableInfo table, LookupDictionary<string, string> values, bool expand)
  {
   string[] keys = new string[3];
   if (expand)
   {
    string[] tableNames = StringHelper.ml(HubSpotBatchConnector.GetInternalTableName(table), "_to_");
    string[] associatedTables = StringHelper.ml(table.GetExtraInfo("other:associatedTable"), "|");
    // The names are those of the id columns: a self-association gets suffixes 1 and 2, and "__c" is stripped.
    if (StringHelper.oE(associatedTables[0], associatedTables[1]))
    {
     associatedTables[0] += "1";
     associatedTables[1] += "2";
    }

    associatedTables[0] = StringHelper.bR(associatedTables[0], "__c", "");
    associatedTables[1] = StringHelper.bR(associatedTables[1], "__c", "");
    string[] parts = new string[3];
    parts[0] = tableNames[0];
    parts[1] = values.C(associatedTables[0] + "Id");
    parts[2] = associatedTables[0];
    keys[0] = StringHelper.mu("=", parts);
    parts = new string[3];
    parts[0] = tableNames[1];
    parts[1] = values.C(associatedTables[1] + "Id");
    parts[2] = associatedTables[1];
    keys[1] = StringHelper.mu("=", parts);
   }
   else
   {
    keys[0] = values.C("Id");
    keys[1] = values.C("AssociationId");
    keys[2] = values.C("Type");
   }

   return keys;
  }

  /// <summary>
  /// Writes the status and then the key columns. Expanded rows use the prefix-based id columns from
  /// the split keys; plain rows use AssociationId, Id and Type. The response can be null, in which
  /// case SetResultStatus writes no status.
  /// </summary>
  private void FillAssociationRow(ResultRow result, ResultRow response, string id, string associationId, string type, string[] fromKey, string[] toKey)
  {
   SetResultStatus(result, response);
   if (ExpandAssociations)
   {
    result.KK(fromKey[2] + "Id", fromKey[1]);
    result.KK(toKey[2] + "Id", toKey[1]);
   }
   else
   {
    result.KK("AssociationId", associationId);
    result.KK("Id", id);
    result.KK("Type", type);
   }
  }

  /// <summary>
  /// A response counts as a success only when its _repeatPath equals the success path saved in
  /// SendBatch. List membership fills in "500" or a generic message when category or message is
  /// empty.
  /// </summary>
  protected internal void SetResultStatus(ResultRow result, ResultRow response)
  {
   if (response != null)
   {
    string repeatPath = response.Oc("_repeatPath");
    if (StringHelper.oE(repeatPath, this.RepeatPath))
    {
     result.KK("Success", "true");
     result.KK("AffectedRows", "1");
    }
    else
    {
     result.KK("Success", "false");
     result.KK("AffectedRows", "0");
     result.KK("ErrorStatusCode", IsListMembershipTable && StringHelper.Qj(response.Oc("category")) ? "500" : response.Oc("category"));
     result.KK("ErrorMessage", IsListMembershipTable && StringHelper.Qj(response.Oc("message")) ? "Failed to insert row." : response.Oc("message"));
    }

    if (IsAssociationTable)
    {
     result.KK("_repeatPath", repeatPath);
    }
   }
  }

  /// <summary>
  /// In the HubSpotQueries.r case, the body built from the query is placed at "/json/". It is
  /// wrapped together with an associations array made from the criteria values of columns that
  /// carry other:leadAssociationId.
  /// </summary>
  private string BuildRequestBody()
  {
   string body = ((HubSpotQueryBuilder)(object)((ConnectorBase)this).t).BuildJsonBody();
   if (StringHelper.oE(dgv, HubSpotQueries.r))
   {
    RequestClient request = new RequestClient();
    request.o(true);
    LookupDictionary<string, FilterEntry> criteria = ((ConnectorBase)this).t.GetCriteria();
    MapEntryEnumerator keys = criteria.C();
    while (keys.SU())
    {
     FilterEntry entry = criteria.C((string)keys.Sf());
     EvdeFen.Sql.ColumnInfo column = entry.GetColumn();
     string associationTypeId = column.GetExtraInfo("other:leadAssociationId");
     if (!StringHelper.Qj(associationTypeId))
     {
      this.AddAssociation(request, "/json", associationTypeId, entry.GetValue());
     }
    }

    request.C("/json/", body);
    body = request.ToString();
   }

   return body;
  }

  protected internal virtual void SetAssociationResult(LookupDictionary<string, string> values, ResultRow result)
  {
   string[] keys = this.BuildAssociationKeys(dgw, values, ExpandAssociations);
   if (ExpandAssociations)
   {
    string fromPart = keys[0];
    string toPart = keys[1];
    string[] fromKey = StringHelper.ml(fromPart, "=");
    string[] toKey = StringHelper.ml(toPart, "=");
    FillAssociationRow(result, null, "", "", "", fromKey, toKey);
   }
   else
   {
    string id = keys[0];
    string associationId = keys[1];
    string type = keys[2];
    FillAssociationRow(result, null, id, associationId, type, null, null);
   }
  }

  /// <summary>
  /// Chooses the JSON path from which response records are read: /json/results for associations,
  /// /json/list for list tables, and the root otherwise.
  /// </summary>
  private string GetDataPath()
  {
   string path;
   if (IsAssociationTable)
   {
    path = "/json/results";
   }
   else if (IsListTable)
   {
    path = "/json/list";
   }
   else
   {
    path = "/json";
   }

   return path;
  }

  /// <summary>
  /// The message is checked first, so an error whose message mentions "required properties" gives
  /// MissingColumns even when its code also contains INVALID_OPTION.
  /// </summary>
  private InsertValidator.InsertMode GetInsertMode(ResultRow row)
  {
   InsertValidator.InsertMode mode;
   if (StringHelper.bt(row.Oc("message"), "required properties", true))
   {
    mode = InsertValidator.InsertMode.MissingColumns;
   }
   else if (StringHelper.bt(row.Oc("errors.0.code"), "INVALID_OPTION", true))
   {
    mode = InsertValidator.InsertMode.InvalidOptions;
   }
   else
   {
    mode = InsertValidator.InsertMode.Unknown;
   }

   return mode;
  }

  /// <summary>
  /// Mirrored column values from the INSERT, keyed by column name. CopyMirroredValues fills them,
  /// and HandleRecordError reads them.
  /// </summary>
  private ConnectionProperties mirroredValues = new ConnectionProperties();
  /// <summary>
  /// Set in PrepareRequest when the table's other:hubspottabletype is "static".
  /// </summary>
  private bool isStaticTable = false;
  /// <summary>
  /// Position of the next association inside the current input. BeginRecordWrite resets it, and
  /// AddAssociation advances it.
  /// </summary>
  private int associationIndex = 0;
  public HubSpotInsertWriter()
  {
  }
  /// <summary>
  /// Table types whose mirrored column values are copied in PrepareRequest.
  /// </summary>
  private static string[] MirrorTableTypes = new string[] { "PipelineStages" };

 }

}
