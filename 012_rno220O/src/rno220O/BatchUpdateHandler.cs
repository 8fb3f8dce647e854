/*
 * Runs UPDATE statements against the online accounting service's tables, either as one update
 * driven by the WHERE criteria or as an UPDATE fed by a sub-select whose source rows are sent in
 * batches of ten. br checks the connection settings and builds the batch URL. For a sub-select it
 * fills the shared parameter set F for each source row through T, keeps a snapshot of it in
 * pendingRows and collects its id into idList, and SendBatch turns these into an id query and a
 * post body that PostBatch sends. Rows coming back reach bh, which keeps or marks them in b, and
 * br then trims b to the changed line keys. HandlerResolver maps operation names to handler
 * objects, ProviderRegistry sets provider-wide options and registers operation types, and
 * TableCapabilities reports bulk support for every table.
 */
namespace rno220O {
  using EvdeFen.Sql;
  using EvdeFen.Sql.Metadata;
  using System;
  using System.Runtime;

  /// <summary>
  /// Acts both as the handler for the update request and as the receiver for rows returned by the
  /// handlers it calls, so results flow back into b through bh.
  /// </summary>
  internal class BatchUpdateHandler : TableOperationBase, IRequestHandler, IRowReceiver {
    private XZt<int, bool> rowStates = null;

    /// <summary>
    /// Entry point for the update. w(context) runs first because the parameter set F read below is
    /// used right after it.
    /// </summary>
    public void br(OperationContext context) {
      w(context);
      // A missing or empty companyid stops the update with a 500 error before anything else is
      // read.
      if (dK.jV(base.F.jW("companyid"))) {
        throw VVa.T("500", "The CompanyID must be specified in order to communicate with QuickBooks Online.");
      }
      
      tableName = W.GetStatement().GetTableName();
      // The statement counts as a sub-select update only when the UPDATE carries a SELECT, and
      // that choice picks the batched path below.
      isSubSelect = (W.GetUpdate().GetSelect() != null);
      subSelectTableName = (isSubSelect) ? W.GetUpdate().GetSelect().GetTableName() : "";
      cso = R.My();

      // UseSandbox compared with "true" picks the sandbox or production host, and realmId plus
      // "/batch" is appended to form the batch endpoint.
      batchUrl = ((dK.Tl(base.F.jW("UseSandbox"), "true")) ? "https://sandbox-quickbooks.api.intuit.com/v3/company/" : "https://quickbooks.api.intuit.com/v3/company/") + base.F.jW("realmId") + "/batch";

      entityName = dK.xl(base.F.jW("entityname"), "EntityName is required for this operation.");
      
      if (isSubSelect) {
        rowStates = new XZt<int, bool>();
        batchNumber = 1;
        operationName = "qbippUpdateObject";

        // For line items the key column becomes LineId, and the parent object id is looked up
        // among the mapped sub-select columns.
        if (dK.Tl(n, "IPPLineItem")) {
          base.c = "LineId";
          csn = true;
          String attributeValue = "";
          try {
            mS subSelectTable = cso.H(new SqlTable(subSelectTableName));
            SubSelectColumnMap vui = new SubSelectColumnMap(subSelectTable, W.GetUpdate().GetSelect().GetColumns(), W.GetUpdate().GetColumns(), new SqlTable(W.GetUpdate().GetTableName()), R);

            // Stops at the first mapped column named after the parent id (prefix i plus "id") and
            // takes its value from vui.d at the same index.
            for (int i = 0; i < vui.T.Length; i++) {
              ColumnInfo col = vui.u[i];
              if (dK.Tl(col.GetColumnName(), base.i + "id")) {
                attributeValue = vui.d[i]; 
                break;
              }
            }

            
            NamedValueSet[] batchRows = C(csj, subSelectTable, attributeValue, vui);

            idQuery = "Select * from " + entityName.ToLower() + " Where Id IN (";
            Int32 count = 0;

            foreach (NamedValueSet row in batchRows) {
              // Each row gets a fresh set that receives a copy of F after T has run, so every
              // queued row keeps its own parameters.
              NamedValueSet backupF = context.jh();
              // Every value of the key column in the row is recorded in lineKeys, which the final
              // filter in br uses to decide which returned rows to keep.
              for (int i = 0; i < row.je(base.c); i++) {
                lineKeys.Add(row.FI(base.c, i));
              }
              // d is replaced for each row so columns gathered for an earlier row are not written
              // again.
              d = new SqlCollection<SqlColumn>();
              k(row);
              base.F.Fj("id", row.jW(base.i + "id"));
              base.F.Fj("isBatchOperation", "false");
              // Ids are prefixed with a comma and SendBatch removes the first one: ids 5 and 7
              // give ",'5','7'" and then "Id IN ('5','7')".
              idList += ",'" + EscapeQueryValue(base.F.jW("id")) + "'";
              count++;

              updateBuilder = new UpdateParameterWriter(d, true);
              T();
              // Joins every Lineid value and drops the leading comma, so values 1 and 3 give
              // "1,3", stored under the row's id for bh to split again.
              String idLines = "";
              for (int i = 0; i < base.F.je("Lineid"); i++)
              {
                idLines = idLines + "," + base.F.FI("Lineid", i);
              }
              if (!dK.jV(idLines))
              {
                idLines = SubstringHelpers.G(idLines, 1, idLines.Length);
              }
              lineIdsById.J(base.F.jW("id"), idLines);
              dK.UX(base.F, backupF, false);
              pendingRows.Add(backupF);
              
              // After ten rows the batch is sent and the counter restarts. Any remainder is sent
              // after the loop with isLast set.
              if (count == 10) {
                SendBatch(context, false);
                count = 0;
              }
            }

            if (count > 0) {
              SendBatch(context, true);
            }



          } catch (System.Exception e) {
            // The error text is written to the console unless it is "null", and the original
            // exception is rethrown.
            if (!dK.Tl(dK.KZ(e), "null")) {
              Console.Out.WriteLine(dK.KZ(e));
            }
            throw;
          }

        } else {

        
          try {
            mS subSelectTable = cso.H(new SqlTable(subSelectTableName));
            // backupF holds F as it was before the loop. Each source row clears F and refills it
            // from this copy, so values from one row never leak into the next.
            NamedValueSet backupF = context.jh();
            dK.UX(base.F, backupF, false);
            idQuery = "Select * from " + entityName.ToLower() + " Where Id IN (";
            Int32 count = 0;
            while (subSelectTable.bN()) {

              NamedValueSet row = context.jh();
              base.F.jz(null);

              dK.UX(backupF, base.F, false);

              string attributeValue = "";
              // Every non-empty column of the source row becomes a parameter. Only the Id column
              // adds to idList and the counter, so rows without an Id do not count toward the
              // batch of ten.
              foreach (string attribute in subSelectTable.bq()) {
                attributeValue = subSelectTable.MK(subSelectTable.MP(attribute));



                if (!dK.jV(attributeValue)) {

                  base.F.Fj(attribute, attributeValue);
                  if (dK.Tl(attribute, "Id")) {
                    idList += ",'" + EscapeQueryValue(attributeValue) + "'";
                    count++;
                  }
                }
              }

              // idList holds every id collected for the current batch, so this fails only while
              // the batch has no id yet.
              if (dK.jV(idList)) {
                throw VVa.T("500", "Id must be specified to execute an update.");
              }

              updateBuilder = new UpdateParameterWriter();
              updateBuilder.D(csk);
              T();

              // Copies F after T into the row queued for the batch body.
              dK.UX(base.F, row, false);
              pendingRows.Add(row);

              if (count == 10) {
                
                SendBatch(context, false);
                count = 0;
              }
            }
            if (count > 0) {
              SendBatch(context, true);
            }


          } catch (System.Exception e) {
            if (!dK.Tl(dK.KZ(e), "null")) {
              Console.Out.WriteLine(dK.KZ(e));
            }
            throw;
          }


        }
      } else {
        // Single update: the id comes from the WHERE criteria. For a line item with both parent id
        // and line id the two are joined, e.g. 42 and 3 give "42|3".
        if (n.Equals("IPPTransaction") || n.Equals("IPPEntity") || n.Equals("IPPLineItem")) {
          operationName = "qbippUpdateObject";
          String id = mp.wM(W.GetStatement().GetCriteria(), "id");
          String objectId = mp.wM(W.GetStatement().GetCriteria(), base.i + "id");
          String lineId = mp.wM(W.GetStatement().GetCriteria(), base.u);
          if (n.Equals("IPPLineItem") && !dK.jV(lineId) && !dK.jV(objectId)) {
            id = objectId + "|" + lineId;
            lineKeys.Add(lineId);
          }

          base.F.Fj("id", id);

          updateBuilder = new UpdateParameterWriter();
          updateBuilder.D(csk);
          T();
        }
        // b is emptied so it holds only rows returned by this call. The handler comes from
        // operationName, which is still empty for other object types, so B then throws.
        base.b.Clear();
        base.F.Fj("isNormalUpdate", "true");
        ((RequestContext) context).MF(TableOperationBase.csi.B(operationName), base.F, this);
      }
      // Returned rows are filtered to the changed line keys. The first row is kept only when no
      // line key was given or it holds none.
      if (!dK.jV(base.c)) {
        // The key is lowercased before it is read from the result rows.
        base.c = base.c.ToLower();
        for (int i = 0; i < base.b.S(); i++) {
          NamedValueSet weD = base.b.u(i);
          if (!dK.jV(weD.jW(base.c))) {
            if (!lineKeys.Contains(weD.jW(base.c))) {
              if (i > 0 || lineKeys.S() > 0) {
                base.b.E(i);
                // Stepping i back after a removal keeps the next row from being skipped.
                i--;
              }
            }
          } else {
            // Rows without a key value are dropped, except the first one.
            if (i > 0) {
              base.b.E(i);
              i--;
            }
          }
        }
      }
      // The sub-select path ends through a(...) with both table names, while the single update
      // ends through o(false).
      if (isSubSelect) {
        a(context, tableName, subSelectTableName);
      } else {
        o(false);
      }
    }

    /// <summary>
    /// Clears the property parameters, then configures the writer with the table's columns, the
    /// CountryCode property and csk, and writes the statement's values into F. operationName must
    /// already be set, or T throws after all of this.
    /// </summary>
    public void T() {
      base.F.jz("propertyvalue");
      base.F.jz("propertytype");
      base.F.jz("property");
      updateBuilder.u(TableOperationBase.x(csj, tableName));

      updateBuilder.w(base.R.GetConnectionProperty("CountryCode"));
      updateBuilder.D(csk);
      updateBuilder.u(W, base.F, csj, isSubSelect);
      // includecolumns holds the value a(...) returns for "*" on this table.
      string includeColumns = a(csj, this, "*", tableName);
      base.F.Fj("includecolumns", includeColumns);
      base.F.Fj("isUpdate", "true");
      if (dK.jV(operationName)) {
        throw VVa.T("500", "The ObjectType must be IPPTransaction, IPPEntity, or IPPLineItem");
      } 
    }

    public String bt() {
      String text = "";
      return text;
    }

    /// <summary>
    /// In a sub-select with a key column, a row is kept and marked successful only if its lineid is
    /// in the list stored for its parent id. For example, "1,3" stored under 42 keeps lineid 3 and
    /// drops lineid 2. Rows without a key value are kept with AffectedRows only, and other updates
    /// keep every row.
    /// </summary>
    public void bh(NamedValueSet row) {
      if (isSubSelect && !dK.jV(base.c)) {
        if (!dK.jV(row.jW(base.c)) && Array.IndexOf(lineIdsById.u(row.jW(base.i + "id")).Split(','), row.jW("lineid")) >= 0) {
          row.Fj("Success", "true");
          row.Fj("AffectedRows", "1");
          base.b.Add(row);
        } else if (dK.jV(row.jW(base.c))) {
          row.Fj("AffectedRows", "1");
          base.b.Add(row);
        }
        
      } else {
        base.b.Add(row);
      }
    }

    /// <summary>
    /// The post body and URL travel in F with isBatchOperation set to true. The new
    /// UpdateObjectHandler gets this object as receiver, so its rows come back through bh.
    /// </summary>
    private void PostBatch(string url, OperationContext context) {
      String rows = batchPostData;
      base.F.Fj("postDataBatch", rows);
      base.F.Fj("batchUrl", url);
      base.F.Fj("isBatchOperation", "true");
      context.MF(new UpdateObjectHandler(), base.F, this);

    }

    /// <summary>
    /// Returns qbippUpdateObject for the three supported object types and leaves other operations
    /// unchanged. Transactions and entities need an id, from F in a sub-select or from the criteria
    /// otherwise.
    /// </summary>
    private string ResolveOperation(string operation) {
      if (n.Equals("IPPTransaction") || n.Equals("IPPEntity")) {
        operation = "qbippUpdateObject";
        String objectId = isSubSelect ? base.F.jW("id") : mp.wM(W.GetStatement().GetCriteria(), "id");
        if (dK.jV(objectId)) {
          throw VVa.T("500", "Id must be specified to execute an update.");
        }
      } else if (n.Equals("IPPLineItem")) {
        operation = "qbippUpdateObject";
        String entityType = base.F.jW("entityname");
        // For line items the id is read from the column named after entityname plus "id". The
        // lineid comes from the criteria only outside a sub-select.
        base.F.Fj("id", ((isSubSelect) ? base.F.jW(entityType + "id") : mp.wM(W.GetStatement().GetCriteria(), entityType + "id")));
        if (!isSubSelect) {
          base.F.Fj("lineid", mp.wM(W.GetStatement().GetCriteria(), "lineid"));
        }
        base.F.Fj("updateelement", base.F.jW("linekey"));
      }
      return operation;
    }

    /// <summary>
    /// Removes the leading comma from idList and closes the IN list. For example, ",'5','7'" on
    /// entity Invoice gives "Select * from invoice Where Id IN ('5','7')".
    /// </summary>
    private void SendBatch(OperationContext context, bool isLast) {
      idList = SubstringHelpers.G(idList, 1, idList.Length);
      idQuery = idQuery + idList + ")";
      string[] activeTables = new string[] { "Accounts", "Customers", "items", "Employees", "Departments", "Class", "PaymentMethods" };
      // For these tables the query also asks for Active true or false, so inactive records are
      // matched as well.
      if (dK.TQ(activeTables, tableName)) {
        idQuery += " AND Active IN (true, false)";
      }
      try {
        base.F.Fj("query", idQuery);
        base.F.Fj("isBatchOperation", "false");
        operationName = ResolveOperation(operationName);
        base.F.Fj("operationName", operationName);
      } catch (Exception) {

      }

    
      // The body is built from every row queued in pendingRows. When it comes back empty nothing
      // is posted.
      batchPostData = new UpdateObjectHandler().k(context, pendingRows, base.F);
      
      if (!dK.jV(batchPostData)) {
        PostBatch(batchUrl, context);
        a(context, tableName, subSelectTableName);
      }
      // The query, id list and queue are reset only between batches. After the last batch they
      // keep their final contents.
      if (!isLast) {
        idQuery = "Select * from " + entityName.ToLower() + " Where Id IN (";
        idList = "";
        pendingRows.Clear();
      }
    }

    /// <summary>
    /// Single quotes are escaped with a backslash, so O'Neil becomes O\'Neil. A null value is
    /// returned as is.
    /// </summary>
    private static string EscapeQueryValue(string value) {
      return value == null ? value : value.Replace("'", "\\'");
    }

    private string operationName = "";
    private UpdateParameterWriter updateBuilder = null;
    private string tableName = "";
    private bool isSubSelect = false;
    /// <summary>
    /// Line keys touched by this update. The final filter in br keeps only returned rows whose key
    /// is in this list.
    /// </summary>
    private XhG<string> lineKeys = new XhG<string>();
    private TextBufferBase batchRequest = new TextBufferBase("<IntuitBatchRequest xmlns=\"http://schema.intuit.com/finance/v3\">\n");
    private int requestIndex = 1;
    private bool batchStarted = false;
    private string batchUrl = "";
    private string subSelectTableName = "";

    /// <summary>
    /// Post body built by SendBatch for the current batch and read by PostBatch.
    /// </summary>
    private string batchPostData = "";
    private string idQuery = "";
    private string idList = "";

    private string entityName = "";
    private int batchNumber = 1;
    /// <summary>
    /// Snapshots of F, one per source row, waiting to be sent in the next batch.
    /// </summary>
    private XhG<NamedValueSet> pendingRows = new XhG<NamedValueSet>();

    /// <summary>
    /// Maps each parent id to the comma-joined line ids updated under it. bh splits these lists
    /// again to accept returned rows.
    /// </summary>
    private XZt<string, string> lineIdsById = new XZt<string, string>();
  }

  /// <summary>
  /// Returns a new handler for an exact operation name. Names without the qbipp prefix, or not
  /// listed, raise OperationException.
  /// </summary>
  internal class HandlerResolver {
    public IRequestHandler B(string operationName) {
      IRequestHandler detailResolver = null;

      if (operationName.StartsWith("qbipp")) {
        if (operationName.Equals("qbippAddObject")) {
          detailResolver = new AddObjectHandler();
        } else if (operationName.Equals("qbippAuth")) {
          detailResolver = new AuthHandler();
        } else if (operationName.Equals("qbippDeleteObject")) {
          detailResolver = new DeleteObjectHandler();
        } else if (operationName.Equals("qbippDisconnect")) {
          detailResolver = new DisconnectHandler();
        } else if (operationName.Equals("qbippGetObject")) {
          detailResolver = new GetObjectHandler();
        } else if (operationName.Equals("qbippGetUserAuthorizationURL")) {
          detailResolver = new AuthorizationUrlHandler();
        } else if (operationName.Equals("qbippUpdateObject")) {
          detailResolver = new UpdateObjectHandler();
        } else if (operationName.Equals("qbippUploadAttachment")) {
          detailResolver = new UploadAttachmentHandler();
        } else if (operationName.Equals("qbippDownloadAttachment")) {
          detailResolver = new DownloadAttachmentHandler();
        } else if (operationName.Equals("qbippDownloadPDF")) {
          detailResolver = new DownloadPdfHandler();
        } else if (operationName.Equals("qbippVoidInvoice")) {
          detailResolver = new VoidInvoiceHandler();
        } else if (operationName.Equals("qbippSendInvoice")) {
          detailResolver = new SendInvoiceHandler();
        } 
      } 
      if (detailResolver == null)
        throw new OperationException("Unable to resolve an operation for " + operationName + ".");
      return detailResolver;
    }
  }

  internal class ProviderRegistry {
    /// <summary>
    /// Maps each registered operation name to the type that runs it. The static constructor fills
    /// it.
    /// </summary>
    public static XZt<string, Type> f = new XZt<string, Type>();

    public static XZt<string, Type> I = null;

    public static DbOptionBuilder ctj = new DbOptionBuilder();

    /// <summary>
    /// Runs once before the first use of the class and sets the provider options and operation
    /// types.
    /// </summary>
    static ProviderRegistry() {

      // Date-time values are parsed with a time-zone offset, or as a plain date.
      ctj.Config(DbOptions.DATE_TIME_PARSER_FORMAT,
        "yyyy-MM-dd'T'HH:mm:sszzz",
        "yyyy-MM-dd"
      );

      ctj.Config(DbOptions.UseOAuth, "*");
      ctj.Config(DbOptions.IsBulkModeSupport, true);
      ctj.Config(DbOptions.HasEmbeddedOAuthToken, true);
      ctj.Config(DbOptions.ListingReports,
        "CreateAccountListReport.MIROREL",
        "CreateAPAgingDetailReport.MIROREL",
        "CreateAPAgingSummaryReport.MIROREL",
        "CreateARAgingDetailReport.MIROREL",
        "CreateARAgingSummaryReport.MIROREL",
        "CreateBalanceSheetSummaryReport.MIROREL",
        "CreateCustomerBalanceDetailReport.MIROREL",
        "CreateCustomerBalanceReport.MIROREL",
        "CreateCustomerIncomeReport.MIROREL",
        "CreateCustomerSalesReport.MIROREL",
        "CreateExpensesByVendorReport.MIROREL",
        "CreateGeneralLedgerDetailReport.MIROREL",
        "CreateInventoryValuationSummaryReport.MIROREL",
        "CreateJournalReport.MIROREL",
        "CreateProfitAndLossDetailReport.MIROREL",
        "CreateProfitAndLossSummaryReport.MIROREL",
        "CreateSalesByClassReport.MIROREL",
        "CreateSalesByDepartmentReport.MIROREL",
        "CreateSalesByProductReport.MIROREL",
        "CreateStatementOfCashFlowReport.MIROREL",
        "CreateTransactionListReport.MIROREL",
        "CreateTrialBalanceReport.MIROREL",
        "CreateVendorBalanceDetailReport.MIROREL",
        "CreateVendorBalanceReport.MIROREL",
        "CreateTransactionListWithSplitsReport.MIROREL"
        );

      ctj.Config(DbOptions.ReplicationReferenceColumns, "MetaData_LastUpdatedTime");

      ctj.Config(DbOptions.ReplicationExporterOnlyTables,
        "CompanyInfo",
        "Preferences"
      );
      ctj.Config(DbOptions.ReplicationSupportDeleted, true);
      ctj.Config(DbOptions.ReplicationGetDeletedBuffer, false);
      ctj.Config(DbOptions.ReplicationAllowedHostname,
        "COUNT"
      );
      ctj.Config(DbOptions.QueryEvaluation, typeof(Vum));
      ctj.Config(DbOptions.QuerySlicer, typeof(VuK));
      ctj.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
      ctj.Config(DbOptions.ClientPagingMode, true);
      ctj.Config(DbOptions.RequiredConnectionProperties, "CompanyId");
      ctj.Config(DbOptions.TransactionSupport, "SupportGetDeleted=SupportGetDeleted");
      ctj.Config(DbOptions.CustomizedCapabilities, typeof(TableCapabilities));

      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINEADD", typeof(Vud));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINECREATEREPORTSCHEMA", typeof(Vuh));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINEDELETE", typeof(VuC));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.GETDELETED", typeof(Vuu));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINEEXECUTEREPORT", typeof(Vuo));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINESEARCH", typeof(SearchOperation));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINETESTCONNECTION", typeof(TestConnectionHandler));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINEUPDATE", typeof(BatchUpdateHandler));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINEEXECUTESTOREDPROCEDURE", typeof(Vuq));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.ONLINEEXECUTEOAUTHOP", typeof(Vul));

      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.GETDELETEDASVIEW", typeof(VuV));

      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.LISTTABLES", typeof(TableLister));
      f.J("MELMETRO.QUICKBOOKSONLINEADOOPS.LISTCOLUMNS", typeof(ColumnLister));
    }

    /// <summary>
    /// Builds the same chain of wrappers around TableDataAccess in both cases. EnhancedQuery adds
    /// one more layer, uXq, between Ru and NN.
    /// </summary>
    public static IDataAccess V(IDataConnection connection, DataAccessOptions options) {
      if (options == DataAccessOptions.EnhancedQuery) {
        return new Ru(connection, new uXq(connection, new NN(connection, new XJo(connection, new TableDataAccess(connection, null)))));
      } else {
        return new Ru(connection, new NN(connection, new XJo(connection, new TableDataAccess(connection, null))));
      }
    }
  }

  internal class TableCapabilities : ITableCapabilities {

    /// <summary>
    /// Returns the same three bulk capabilities whatever catalog, schema or table is asked for.
    /// </summary>
    public string[] rW(string catalog, string schema, string tableName) {
      return new String[] { "BULK_INSERT", "BULK_DELETE", "BULK_UPDATE" };
    }

	}
}
