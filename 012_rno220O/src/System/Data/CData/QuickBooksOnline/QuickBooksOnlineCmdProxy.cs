/*
 * Handles four kinds of request: deletes, OAuth steps, reports and pass-through calls. Each
 * RetrieveData fills Parameters from defaults, request inputs, connection settings or the parsed
 * SQL, then hands it to a handler through request.Execute. DeleteOperation either deletes one
 * record named in the WHERE clause, or reads rows from a cached table and turns each row into an
 * item of a batch request that is posted every ten items. Items that fail become error rows, and
 * FillPlaceHolderRow numbers the other rows around them. RowBatchIDComparer sorts those rows by
 * BatchNumber, and ReportOperation turns WHERE conditions into report filter parameters before it
 * runs ReportHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace System.Data.CData.QuickBooksOnline
{
    #region DeleteOperation
    /// <summary>
    /// Keeps state for one RetrieveData call: batchItemId counts every source row, failedBatches
    /// marks which of those positions failed, batchNumber numbers result rows, and batchRequest
    /// collects the XML body of the batch being built.
    /// </summary>
    internal class DeleteOperation : OperationBase, IOperation, INotificationErrors
    {
        /// <summary>
        /// Keyed by batchItemId and only ever given true; FillPlaceHolderRow reads it to skip
        /// numbers already taken by error rows. It is created only for SELECT-based deletes and set
        /// to null again once they finish.
        /// </summary>
        private ValueMap<int, bool> failedBatches; //Batch item ids whose request failed.
        private bool isSelectDelete = false; //Indicates whether the rows to delete come from a SELECT, i.e. delete from <table> select * from <other table>.
        /// <summary>
        /// AppendBatchItem adds items and the closing tag to this buffer. SendBatch sets it to null
        /// after reading it, so a new buffer must be created before the next item is appended.
        /// </summary>
        private TextBuffer batchRequest = new TextBuffer("<IntuitBatchRequest xmlns=\"http://schema.intuit.com/finance/v3\">\n"); //The batch request body.
        /// <summary>
        /// Both the line-item update path and FillPlaceHolderRow advance this counter, so the two
        /// share one numbering sequence starting at 1.
        /// </summary>
        private int batchNumber = 1; //This is the batch number of the result rows.
        /// <summary>
        /// 1-based position of the current source row; it becomes the BatchNumber of an error row
        /// and the key stored in failedBatches.
        /// </summary>
        private int batchItemId = 1; //This is the overall ID of the batch request item.
        private bool hasFailures = false; //Indicates if there is an unsuccessful result with its BatchNumber.
        /// <summary>
        /// When set, FillPlaceHolderRow adds nothing, because the update path writes its own result
        /// rows.
        /// </summary>
        private bool isUpdateDelete = false; // Indicates that line items are deleted through an update request.
        private string keyColumn = ""; // Key column name without underscores.

        /// <summary>
        /// Deletes the requested rows. Rows taken from a SELECT are sent in batches of up to ten items.
        /// </summary>
        public void RetrieveData(RequestCommand request)
        {
            // Must run first, because every check below reads Parameters.
            Setup(request);

            // Stops before any request is sent when no company id is configured.
            if (Utils.IsNullOrEmpty(Parameters.Get("companyid")))
            {
                throw Errors.Create("500", "The CompanyID must be specified in order to communicate with QuickBooks Online.");
            }

            string serviceCommand = string.Empty;

            // Picks the sandbox host only when UseSandbox equals "true" in any case, then appends
            // realmId and "/batch". Only SELECT-based deletes use this URL.
            string batchURL = (Utils.EqualsIgnoreCase(Parameters.Get("UseSandbox"), "true") ? "https://sandbox-quickbooks.api.intuit.com/v3/company/" : "https://quickbooks.api.intuit.com/v3/company/") + Parameters.Get("realmId") + "/batch";

            SqlParser query = (SqlParser)request.GetObject("query");
            string insertedTableName = query.GetStatement().GetTableName();
            // A DELETE that carries a SELECT switches to batch mode, where each row read from the
            // SELECT's table describes one record to delete.
            isSelectDelete = query.GetDelete().GetSelect() != null;
            string selectTableName = isSelectDelete ? query.GetDelete().GetSelect().GetTableName() : "";

            if (!Utils.IsNullOrEmpty(KeyColumnName))
            {
                // Underscores are removed, e.g. Line_Id becomes LineId, and the stripped name is
                // then used as a parameter and output key.
                keyColumn = Utils.Replace(KeyColumnName, "_", "");
            }

            if (isSelectDelete)
            {
                Cache = Connection.GetCache();
                failedBatches = new ValueMap<int, bool>();
                try
                {
                    // The source rows are read from the connection cache by the SELECT's table
                    // name.
                    TableReader reader = Cache.ReadTable(new SqlTable(selectTableName));
                    string parameters = "";

                    int batchNumberWithinBatch = 1;

                    // Snapshot of the starting parameters. Each row starts again from this
                    // snapshot, so values set for one row, such as isDelete or id, do not carry
                    // over into the next row.
                    NameValues savedParams = request.CreateValues();
                    Utils.CopyValues(Parameters, savedParams, false);

                    while (reader.Read())
                    {
                        Parameters.Clear(null); //clear out old values
                        Utils.CopyValues(savedParams, Parameters, false);
                        String columnValue = "";
                        // Each non-empty column becomes a parameter under its column name; an
                        // empty value leaves the snapshot's value in place.
                        foreach (string key in reader.GetColumnNames())
                        {
                            columnValue = reader.GetValue(reader.GetIndex(key));
                            if (!Utils.IsNullOrEmpty(columnValue))
                            {
                                Parameters.Set(key, columnValue);
                            }
                        }

                        // serviceCommand is passed back in, so an ObjectType that matches no
                        // branch keeps the previous row's command.
                        serviceCommand = FindServiceCommand(serviceCommand);

                        //Line items are deleted through an update.
                        if (Utils.EqualsIgnoreCase(serviceCommand, "qbippUpdateObject"))
                        {
                            // A line-item delete runs at once instead of being batched. Its result
                            // row is written here with the next batchNumber and keyed by
                            // entityname plus "id", e.g. Invoiceid for entityname Invoice.
                            Parameters.Set("isDelete", "true");
                            isUpdateDelete = true;
                            request.Execute(OperationBase.Handlers.Get(serviceCommand), Parameters, this);
                            NameValues row = request.CreateValues();
                            row.Set(Parameters.Get("entityname") + "id", Parameters.Get("id"));
                            row.Set(keyColumn, Parameters.Get(keyColumn));
                            row.Set("BatchNumber", Utils.IntToString(batchNumber++));
                            row.Set("Success", "true");
                            row.Set("ErrorStatusCode", null);
                            row.Set("ErrorMessage", null);
                            row.Set("ErrorDescription", null);
                            row.Set("AffectedRows", "1");
                            Results.Add(row);
                        }
                        else
                        {
                            // When the row already has a sync token, the item body is built here
                            // from the XML-encoded Id and SyncToken. Otherwise BatchDeleteHandler
                            // builds the item body from the request and parameters.
                            string syncToken = Parameters.Get("synctoken");
                            if (!Utils.IsNullOrEmpty(syncToken))
                            {
                                parameters = "<" + Parameters.Get("entityname") + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n  <Id>" + Utils.XmlEncode(Parameters.Get("id")) + "</Id>\r\n  <SyncToken>" + Utils.XmlEncode(Parameters.Get("synctoken")) + "</SyncToken>\r\n</" + Parameters.Get("entityname") + ">\r\n";
                            }
                            else
                            {
                                parameters = new BatchDeleteHandler().BuildItemRequest(request, Parameters);
                            }

                            // A body containing ErrorBatchDelete is read as a failure message
                            // split on dots. For example, "ErrorBatchDelete[404].Not found.No such
                            // id" gives status 404, message "Not found" and description "No such
                            // id". With fewer than three parts, the whole text goes into
                            // ErrorMessage.
                            if (parameters.Contains("ErrorBatchDelete"))
                            {
                                string[] response = Utils.Split(parameters, ".");
                                NameValues error = request.CreateValues();
                                hasFailures = true;

                                if (response.Length >= 3)
                                {
                                    if (response[0].Contains("[") || response[0].Contains("]"))
                                    {
                                        error.Set("ErrorStatusCode", Utils.Split(Utils.Split(response[0], "[")[1], "]")[0]);
                                    }
                                    else
                                    {
                                        error.Set("ErrorStatusCode", null);
                                    }

                                    error.Set("ErrorMessage", response[1]);
                                    error.Set("ErrorDescription", response[2]);
                                }
                                else
                                {
                                    error.Set("ErrorStatusCode", null);
                                    error.Set("ErrorMessage", parameters);
                                    error.Set("ErrorDescription", null);
                                }

                                error.Set("Success", "false");
                                error.Set("AffectedRows", "0");
                                // The error row takes the row's position as its BatchNumber, and
                                // that position is marked failed so placeholder numbering skips
                                // it.
                                error.Set("BatchNumber", Utils.IntToString(this.batchItemId));
                                this.failedBatches.Put(this.batchItemId, true);
                                Results.Add(error);
                            }
                            else
                            {
                                    // The counter is the bId of the item being added. Items 1 to 9
                                    // are appended and the counter advances; the tenth item closes
                                    // and sends the batch, so each full request carries bid1 to
                                    // bid10. Failed rows do not advance the counter.
                                    if (batchNumberWithinBatch == 10)
                                    {
                                        //Append item requests
                                        this.AppendBatchItem(parameters, batchNumberWithinBatch, false); //Just add the last item's request.
                                        this.AppendBatchItem(parameters, batchNumberWithinBatch, true);//Add the closing tag at the end.
                                        this.SendBatch(batchURL, request);
                                        batchNumberWithinBatch = 1; //Reset the counter for next batch.
                                        // SendBatch has already set the buffer to null, so a new
                                        // root element is needed before the next row appends to
                                        // it.
                                        batchRequest = null;
                                        batchRequest = new TextBuffer("<IntuitBatchRequest xmlns=\"http://schema.intuit.com/finance/v3\">\n"); //Reset the batch request body
                                    }
                                    else
                                    {
                                        this.AppendBatchItem(parameters, batchNumberWithinBatch, false);
                                        batchNumberWithinBatch++;
                                    }

                            }

                        }

                        this.batchItemId++; //Increment the Batch ID regardless if it's a success or a failure.
                    }

                    // Send the last batch that has less than 10 batch item requests.
                    if (batchNumberWithinBatch > 1 && batchNumberWithinBatch <= 10)
                    {
                        // After the loop the counter is one past the last bId, so any value above
                        // 1 means items are still waiting. For example, 23 successful rows send
                        // two full batches and then bid1 to bid3 here. The body passed in is
                        // ignored when only the closing tag is added.
                        this.AppendBatchItem(parameters, batchNumberWithinBatch, true);//Add the closing tag at the end.
                        this.SendBatch(batchURL, request);
                    }

                    if (hasFailures)
                    {
                        // Error rows are added at the moment of failure, so sorting by numeric
                        // BatchNumber puts them in order among the rows numbered elsewhere.
                        // Without failures, the sort is skipped.
                        Results.Sort(new RowBatchIDComparer());
                    }

                    FillPlaceHolderRows(request, insertedTableName, selectTableName);

                    if (failedBatches != null)
                    {
                        failedBatches = null;
                    }
                }
                catch (Exception ex)
                {
                    // The message goes to standard output, and the same exception is then
                    // rethrown.
                    Console.Out.WriteLine(Utils.GetMessage(ex));
                    throw;
                }
            }
            else
            {
                // Single delete: the id comes from the WHERE clause. An ObjectType outside the
                // three handled kinds leaves the command empty and fails here.
                serviceCommand = FindServiceCommand(serviceCommand);
                if (Utils.IsNullOrEmpty(serviceCommand))
                {
                    throw Errors.Create("500", "The ObjectType must be IPPTransaction, IPPEntity, or IPPLineItem");
                }

                Results.Clear();

                string idVal = Metadata.GetCriteriaValue(query.GetStatement().GetCriteria(), "Id"); //Some QBO API URLs have "Id" in the URL
                if (!Utils.IsNullOrEmpty(idVal))
                {
                    Parameters.Set("Id", idVal);
                }

                Parameters.Set("isDelete", "true");
                request.Execute(OperationBase.Handlers.Get(serviceCommand), Parameters, this);
                // Two rows are committed: first one with @affectedrows set to 1, then one with the
                // id. For line items, that second row carries the parent id and the key column
                // value instead.
                request.SetOutput("@affectedrows", "1");
                request.CommitRow();
                if (Utils.EqualsIgnoreCase(serviceCommand, "qbippUpdateObject"))
                {
                    request.SetOutput(Parameters.Get("entityname") + "id", Parameters.Get("id"));
                    request.SetOutput(keyColumn, Parameters.Get(keyColumn));
                }
                else
                {
                    request.SetOutput("id", Parameters.Get("id"));
                }

                request.CommitRow();
            }

        }

        #region Helper Methods
        /// <summary>
        /// This method is responsible for finding QBO API service commands. 
        /// If the delete is on a Transaction or Entity resource table, qbippDeleteObject 
        /// is invoked with the id. 
        /// Else if it's on a LineItem resource table, qbippUpdateObject is invoked with the element to delete.
        /// </summary>
        /// <param name="serviceCommand"></param>
        /// <returns></returns>
        private string FindServiceCommand(string serviceCommand)
        {
            string entityname;
            // ObjectType chooses the command; any other value returns the argument unchanged, so
            // the empty string from a first call means no match.
            if (ObjectType.Equals("IPPTransaction") || ObjectType.Equals("IPPEntity"))
            {
                serviceCommand = "qbippDeleteObject";
                // In batch mode the id comes from the current row's parameters, otherwise from an
                // id criterion; in both cases an empty id stops the delete.
                string delID = (isSelectDelete ? Parameters.Get("id") : Metadata.GetCriteriaValue(Query.GetStatement().GetCriteria(), "id"));
                if (Utils.IsNullOrEmpty(delID))
                {
                    throw Errors.Create("500", "Id must be specified to execute a delete.");
                }
                
            }
            else if (ObjectType.Equals("IPPLineItem")) //IPPLineItem
            {
                serviceCommand = "qbippUpdateObject";
                entityname = Parameters.Get("entityname");
                // The parent record id is read from the entityname-plus-"id" parameter or
                // criterion, e.g. Invoiceid, and stored as id. The line to remove is named through
                // deleteelement, copied from linekey.
                Parameters.Set("id", isSelectDelete ? Parameters.Get(entityname + "id") : Metadata.GetCriteriaValue(Query.GetStatement().GetCriteria(), entityname + "id"));
                if (!isSelectDelete)
                {
                    // Only a single delete reads lineid from the WHERE clause; in batch mode it
                    // keeps whatever the row's columns set.
                    Parameters.Set("lineid", Metadata.GetCriteriaValue(Query.GetStatement().GetCriteria(), "lineid"));
                }

                Parameters.Set("deleteelement", Parameters.Get("linekey"));
            }

            string returnValue = serviceCommand;
            return returnValue;
        }

        /// <summary>
        /// Add an intuit batch delete item request or the end tag to the request body.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="batchItemCount"></param>
        /// <param name="end"></param>
        private void AppendBatchItem(string request, int batchItemCount, bool end)
        {
            // Each item is wrapped with operation delete and a bId of "bid" plus the counter, e.g.
            // bid3. A call with end set only appends the closing root tag and ignores the item
            // body.
            if (!end) { //add item request
                batchRequest.Append("<BatchItemRequest bId=\"bid").Append(Utils.IntToString(batchItemCount)).Append("\" operation=\"delete\">\n").Append(request).Append("</BatchItemRequest>\n");
            }
            if (end)
            {
                batchRequest.Append("</IntuitBatchRequest>");
            }
        }

        /// <summary>
        /// Send the batch request body to the batch URL.
        /// </summary>
        /// <param name="batchURL"></param>
        /// <param name="msgWriter"></param>
        private void SendBatch(string batchURL, RequestCommand msgWriter)
        {
            // The batch handler receives the body, the URL and the batch flag through Parameters.
            Parameters.Set("postDataBatch", batchRequest.ToString());
            Parameters.Set("batchUrl", batchURL);
            Parameters.Set("isBatchOperation", "true");
            // Because the buffer is set to null right after ToString, the caller must install a
            // new buffer before appending again.
            batchRequest = null; //Clear out old contents.
            msgWriter.Execute(new BatchDeleteHandler(), Parameters, this);
        }

        #endregion

        /// <summary>
        /// Returns an empty header.
        /// </summary>
        public string PreProcess()
        {
            string header = "";

            return header;
        }

        /// <summary>
        /// Numbers a placeholder row and adds it to the results.
        /// </summary>
        /// <param name="row">The single placeholder row</param>
        public void FillPlaceHolderRow(NameValues row)
        {
            // Placeholder rows are added only for SELECT-based deletes without line-item updates,
            // since update deletes already wrote their own rows.
            if (this.isSelectDelete && !isUpdateDelete)
            {
                // Positions marked failed already have error rows, so their numbers are skipped.
                // With item 3 failed, successive calls number rows 1, 2, 4 and 5.
                while (failedBatches.ContainsKey(batchNumber) && failedBatches.Get(batchNumber))//skip the numbers of failed items
                {
                    this.batchNumber++;
                }
                row.Set("BatchNumber", Utils.IntToString(batchNumber++));
                row.Set("AffectedRows", "1");
                Results.Add(row);
            }
        }

    }

    /// <summary>
    /// Sorts result rows by BatchNumber parsed as an integer, so 9 comes before 10, which a plain
    /// string comparison would reverse.
    /// </summary>
    internal sealed class RowBatchIDComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            int returnValue;
            try
            {
                int xvalue = int.Parse(((NameValues)x).Get("BatchNumber"));
                int yvalue = int.Parse(((NameValues)y).Get("BatchNumber"));

                if (yvalue < xvalue)
                {
                    returnValue = 1;
                }
                else if (yvalue > xvalue)
                {
                    returnValue = -1;
                }
                else
                {
                    returnValue = 0;
                }
            }catch(ProviderException e)
            {
                Console.Out.WriteLine(Utils.GetMessage(e));
                returnValue = 0;
            }

            return returnValue;
        }
    }
    #endregion

    #region OAuthOperation
    /// <summary>
    /// Runs the handler named by the operationname input, after building parameters and adding
    /// client_secret to the sensitive parameter list.
    /// </summary>
    internal class OAuthOperation : OperationBase, IOperation
    {
        /// <summary>
        /// Prepares the OAuth parameters for the accounting scope and runs the requested operation
        /// unless a custom base URL is set.
        /// </summary>
        public void RetrieveData(RequestCommand request)
        {
            ReqCmd = request;
            string operationName = request.GetInput("operationname");
            
            // Parameters are built in this order: defaults, then request inputs, then connection
            // settings.
            Parameters = request.CreateValues();
            Utils.ApplyDefaults(Parameters, DefaultSettings.Names, DefaultSettings.Values);
            Utils.CopyValues(request.GetInputs(), Parameters, false);
            ConnectionSettings.Apply(Parameters, (ProviderConnection)request.GetObject("connection"));

            // An empty scope falls back to the accounting scope.
            if (Utils.IsNullOrEmpty(Parameters.Get("scope")))
            {
                Parameters.Set("scope", "com.intuit.quickbooks.accounting");
            }

            Results.Clear();

            // Runs before Execute, so the sensitive list is already in Parameters when the handler
            // reads them.
            AddSensitiveParameters();

            // When a CustomBaseURL is set, no handler runs and Results stays empty.
            if (Utils.IsNullOrEmpty(Parameters.Get("CustomBaseURL")))
            {
                ((RequestExecutor)request).Execute(OperationBase.Handlers.Get(operationName), Parameters);
            }
        }

        /// <summary>
        /// Marks the client secret as a sensitive parameter.
        /// </summary>
        private void AddSensitiveParameters()
        {
            // Appends client_secret to any existing comma-separated list: an empty list gives
            // "client_secret", and "code" gives "code,client_secret".
            string sensitiveParams = Utils.DefaultIfEmpty(Parameters.Get("sensitiveurlparams"), "");
            if (sensitiveParams.Length > 0)
            {
                sensitiveParams += ",";
            }
            sensitiveParams += "client_secret";
            Parameters.Set("encodingsensitivepostdata", "true");
            Parameters.Set("sensitiveurlparams", sensitiveParams);
        }

            /// <summary>
            /// Returns an empty header.
            /// </summary>
        public string PreProcess()
        {
            string header = "";

            return header;
        }
    }
    #endregion

    #region ReportOperation
    /// <summary>
    /// Builds report parameters from table metadata, request inputs and the WHERE clause, then runs
    /// ReportHandler with PushType set to rows.
    /// </summary>
    internal class ReportOperation : OperationBase, IOperation
    {
        private string insertedTable;
        private TableInfo tableInfo;
        private bool hasDatemacro;
        /// <summary>
        /// Values taken from WHERE conditions, keyed by lowercased column name; in
        /// AddSpecialFilters they override request inputs of the same name.
        /// </summary>
        private ValueMap<string, string> filterValues = new ValueMap<string, string>();
        /// <summary>
        /// Raw date text from duedate and reportdate range conditions; RetrieveData later reformats
        /// it as yyyy-MM-dd.
        /// </summary>
        private string StartDueDate = "";
        private string EndDueDate = "";
        private string ReportDate = "";

        public void RetrieveData(RequestCommand request)
        {
            Parameters = request.CreateValues();

            // BuildWhere reads the AccountType input through ReqCmd, so ReqCmd must be set first.
            ReqCmd = request;
            Utils.ApplyDefaults(Parameters, DefaultSettings.Names, DefaultSettings.Values);
            Connection = (ProviderConnection)request.GetObject("connection");
            ConnectionSettings.Apply(Parameters, Connection);

            string StartCreateDate = "";
            string EndCreateDate = "";
            string StartDate = "";
            string EndDate = "";
            string StartModDate = "";
            string EndModDate = "";

            Query = (SqlParser)request.GetObject("query");
            insertedTable = Query.GetStatement().GetTableName();

            columns = Metadata.GetSchema(request, insertedTable, true);

            //Copy the table's extra information into the parameters.
            for (int index = 0; index < columns.ListExtraInfoNames().Length; index++)
            {
                // Each extra-info name loses its "other:" prefix, e.g. other:reporttype becomes
                // the parameter reporttype.
                Parameters.Set(Utils.Replace(columns.ListExtraInfoNames()[index], "other:", ""),
                     columns.GetExtraInfo(columns.ListExtraInfoNames()[index]));
            }

            // ParseCriteria and isFilter both use tableInfo inside BuildWhere, so it must be
            // loaded before BuildWhere runs.
            tableInfo = OperationBase.GetTableInfo(ReqCmd, insertedTable);
            SqlConditionNode criteria = Query.GetStatement().GetCriteria();

            // Must run before AddSpecialFilters, which reads the filterValues and date fields this
            // call fills.
            BuildWhere(criteria);

            string[] specialFilters = { "Account", "AccountType", "AccountingMethod", "AgingMethod", "AgingPeriod", "APPaid", "ARPaid", "BothAmount", "Class", "Cleared", "Columns",
            "CreateDateMacro", "Customer", "DateMacro", "Department", "DueDateMacro", "Employee", "EndCreateDate", "EndDate", "EndDueDate", "EndModDate",
                "GroupBy","Item","Locale","Memo","NumPeriods","Pastdue","PaymentMethod","Printed","ReportDate","ShipVia","SortBy","SortOrder","SourceAccount",
                "SourceAccountType","StartCreateDate","StartDate","StartDueDate","StartModDate","SummarizeColumnsBy","Term","TransactionType","Vendor","JournalCode"
        };

            // Every listed name is written to Parameters, taking the WHERE value when there is one
            // and the request input otherwise, even when neither has a value.
            AddSpecialFilters(request, specialFilters);

            // An explicit reporttype input wins over the table's other:reporttype extra info.
            Parameters.Set("reporttype", request.GetInput("reporttype") == null ? columns.GetExtraInfo("other:reporttype") : request.GetInput("reporttype"));
            Parameters.Set("PushType", "rows");


            // datemacro counts as the only date filter when its criterion has a value and neither
            // startdate nor enddate does.
            if (!Utils.IsNullOrEmpty(Metadata.GetCriteriaValue(this.Query.GetStatement().GetCriteria(), "datemacro")) && Utils.IsNullOrEmpty(Metadata.GetCriteriaValue(this.Query.GetStatement().GetCriteria(), "startdate")) && Utils.IsNullOrEmpty(Metadata.GetCriteriaValue(this.Query.GetStatement().GetCriteria(), "enddate")))
            {//if datemacro is the only date filter
                hasDatemacro = true;
            }

            if (!Utils.IsNullOrEmpty(EndCreateDate))
            {
                Parameters.Set("EndCreateDate", DateUtils.Parse(EndCreateDate, false, true).Format("yyyy-MM-dd"));
            }
            if (!Utils.IsNullOrEmpty(EndDate) && !hasDatemacro)
            {
                Parameters.Set("EndDate", DateUtils.Parse(EndDate, false, true).Format("yyyy-MM-dd"));
            }
            // AddSpecialFilters has set EndDueDate to the marker "true"; here the raw date from
            // BuildWhere replaces it in yyyy-MM-dd form.
            if (!Utils.IsNullOrEmpty(EndDueDate))
            {
                Parameters.Set("EndDueDate", DateUtils.Parse(EndDueDate, false, true).Format("yyyy-MM-dd"));
            }
            if (!Utils.IsNullOrEmpty(EndModDate))
            {
                Parameters.Set("EndModDate", DateUtils.Parse(EndModDate, false, true).Format("yyyy-MM-dd"));
            }
            if (!Utils.IsNullOrEmpty(StartCreateDate))
            {
                Parameters.Set("StartCreateDate", DateUtils.Parse(StartCreateDate, false, true).Format("yyyy-MM-dd"));
            }
            if (!Utils.IsNullOrEmpty(StartDate) && !hasDatemacro)
            {
                Parameters.Set("StartDate", DateUtils.Parse(StartDate, false, true).Format("yyyy-MM-dd"));
            }
            // The same replacement happens for StartDueDate: the "true" marker gives way to the
            // parsed lower bound.
            if (!Utils.IsNullOrEmpty(StartDueDate))
            {
                Parameters.Set("StartDueDate", DateUtils.Parse(StartDueDate, false, true).Format("yyyy-MM-dd"));
            }
            if (!Utils.IsNullOrEmpty(StartModDate))
            {
                Parameters.Set("StartModDate", DateUtils.Parse(StartModDate, false, true).Format("yyyy-MM-dd"));
            }
            // ReportDate is written only when an upper-bound condition on reportdate filled the
            // field.
            if (!Utils.IsNullOrEmpty(ReportDate))
            {
                Parameters.Set("ReportDate", DateUtils.Parse(ReportDate, false, true).Format("yyyy-MM-dd"));
            }
            if (!Utils.IsNullOrEmpty(request.GetInput("Indentation")))
            {
                Parameters.Set("Indentation", request.GetInput("Indentation"));
            }
            // When the table defines a column list in metadata, it is passed as columns.
            if (!Utils.IsNullOrEmpty(columns.GetExtraInfo("other:columns")))
            {
                Parameters.Set("columns", columns.GetExtraInfo("other:columns"));
            }

            ((RequestExecutor)request).Execute(new ReportHandler(), Parameters);
        }

        private void AddSpecialFilters(RequestCommand request, string[] specialFilters)
        {
            foreach (string key in specialFilters)
            {
                // Keys are lowercased for the lookup, so WHERE values that BuildWhere stored under
                // lowercased names override the input of the same name.
                string value = request.GetInput(key);
                if (filterValues.ContainsKey(key.ToLower()))
                {
                    value = filterValues.Get(key.ToLower());
                }
                Parameters.Set(key, value);
            }
        }

        private void BuildWhere(SqlConditionNode criteria)
        {
                // Walks the condition tree recursively, left then right, so every leaf comparison
                // is examined however the conditions are combined.
                if (criteria is SqlCondition)
                {
                    SqlCondition sqlCondition = (SqlCondition)criteria;
                    BuildWhere(sqlCondition.GetLeft());
                    BuildWhere(sqlCondition.GetRight());

                }
                else //must be criteria - expression
                { 
                if (criteria is SqlCriteria)
                {
                    SqlCriteria criteriaExpression = (SqlCriteria)criteria;
                    ComparisonType comparisonOperator = criteriaExpression.GetOperator();

                    StringValue columnName = new StringValue();
                    StringValue columnValue = new StringValue();
                    // ParseCriteria fills columnName and columnValue from the leaf, using
                    // tableInfo.
                    Metadata.ParseCriteria(criteriaExpression, columnName, columnValue, tableInfo, comparisonOperator, null);

                    //Only filter columns are passed as parameters.
                    if (isFilter(columnName.Value))
                    {
                        // Equality stores the value. AccountType also accepts not-equal: that
                        // stores the list of all other types, built by checkIfNotFilterAccount
                        // from the request's AccountType input.
                        if (comparisonOperator == ComparisonType.EQUAL || (comparisonOperator == ComparisonType.NOT_EQUAL && Utils.EqualsIgnoreCase(columnName.Value, "AccountType")))
                        {
                            if (Utils.EqualsIgnoreCase(columnName.Value , "AccountType"))
                            {
                                filterValues.Put(columnName.Value.ToLower(), checkIfNotFilterAccount(ReqCmd.GetInput(columnName.Value), comparisonOperator));
                            }
                            else
                            {
                                filterValues.Put(columnName.Value.ToLower(), columnValue.ToValueString());
                            }
                            
                        }
                        else if ((comparisonOperator == ComparisonType.BIGGER || comparisonOperator == ComparisonType.BIGGER_EQUAL) && Utils.EqualsIgnoreCase(columnName.Value, "duedate"))
                        {
                            // A lower bound on duedate stores the "true" marker and keeps the raw
                            // value in StartDueDate. A lower bound on any other filter column
                            // falls through to the SupportEnhancedSQL check.
                            filterValues.Put("startduedate", "true");
                            StartDueDate = columnValue.Value;
                        }
                        else if ((comparisonOperator == ComparisonType.SMALLER || comparisonOperator == ComparisonType.SMALLER_EQUAL))
                        {
                            // Upper bounds map duedate to EndDueDate and reportdate to ReportDate;
                            // an upper bound on any other filter column is ignored without an
                            // error.
                            if (Utils.EqualsIgnoreCase(columnName.Value, "duedate"))
                            {
                                filterValues.Put("endduedate", "true");
                                EndDueDate = columnValue.Value;
                            }
                            else if(Utils.EqualsIgnoreCase(columnName.Value, "reportdate"))
                            {
                                filterValues.Put("reportdate", "true");
                                ReportDate = columnValue.Value;
                            }
                        } //other operators are only allowed with SupportEnhancedSQL.
                        else if (!this.Connection.GetBoolean("SupportEnhancedSQL", false))
                        {
                            // Any other operator on a filter column throws unless the connection
                            // sets SupportEnhancedSQL; with that setting, the condition is
                            // skipped.
                            throw Errors.Create("", "The {0} operator is not supported for the column {1} of {2} table.", SqlCriteria.GetOperatorAsString(comparisonOperator), columnName.Value, insertedTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a NOT_EQUAL filter, returns all account types except the given one.
        /// Otherwise returns the given account type.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string checkIfNotFilterAccount(string input, ComparisonType type)
        {
            string returnValue;
            if (type == ComparisonType.NOT_EQUAL)
            {
                String globalValue = "Bank,OtherCurrentAsset,OtherAsset,FixedAsset,AccountsReceivable,AccountsPayable,CreditCard,OtherCurrentLiability,LongTermLiability,Equity,Income,CostOfGoodsSold,Expense,OtherIncome,OtherExpense,NonPosting";

                // The given type is cut from the full list together with its neighbouring comma.
                // Bank, the first entry, drops "Bank,", while Equity drops ",Equity". A type not
                // found in the list is returned as given.
                if (globalValue.Contains(input))
                {
                    if (globalValue.StartsWith(input))
                    {
                        globalValue = Utils.Replace(globalValue, input + ",", "");
                    }
                    else
                    {
                        globalValue = Utils.Replace(globalValue, "," + input, "");
                    }
                    globalValue = Utils.Normalize(globalValue);

                    returnValue = globalValue;
                }
                else
                {
                    returnValue = input;
                }
            }
            else
            {
                returnValue = input;
            }
            return returnValue;
        }

        /// <summary>
        /// Indicates whether the column may be used as a filter.
        /// </summary>
        /// <param name="columnName">The column name to search in the table information</param>
        /// 
        /// <returns></returns>
        private bool isFilter(String columnName)
        {
            // A column counts as a filter unless its other:isNotAFilter extra info is true;
            // missing info counts as false.
            bool returnValue = !Utils.ToBoolean(tableInfo.GetColumn(columnName).GetExtraInfo("other:isNotAFilter"), false);
            return returnValue;
            }

        public string PreProcess()
        {
            // This header is null, unlike the empty string returned by the other operations.
            string header = null;

            return header;
        }
    }
    #endregion


    #region PassThroughOperation
    /// <summary>
    /// Runs the handler named by the operationname input after building parameters from defaults,
    /// request inputs and connection settings, and clears earlier results first.
    /// </summary>
    internal class PassThroughOperation : OperationBase, IOperation
    {
        public void RetrieveData(RequestCommand request)
        {
                        ReqCmd = request;
            Parameters = request.CreateValues();
            Utils.ApplyDefaults(Parameters, DefaultSettings.Names, DefaultSettings.Values);
            Utils.CopyValues(request.GetInputs(), Parameters, false);
            ConnectionSettings.Apply(Parameters, (ProviderConnection)request.GetObject("connection"));
            String operationName = request.GetInput("operationname");

            Results.Clear();
            ((RequestExecutor)request).Execute(OperationBase.Handlers.Get(operationName), Parameters);
        }

        public string PreProcess()
        {
            string header = "";

            return header;
        }
    }
    #endregion
}
