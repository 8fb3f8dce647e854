/*
 * Lists drive items for the queried table and turns each JSON row into an output row. aI builds
 * the request URL from GetDrivePath or GetRelativePath and the WHERE criteria, writes the request
 * settings into ckg, and runs a JsonRequest through ckh.mT with this object as the row taker. ckh
 * then calls aj once for each row. aj forwards the first next link to the page provider, drops
 * rows already seen, renames duplicate schema names and emits the row with ckh.Ge. aI must run
 * first, because it sets pageProvider, the flags and the tracker that aj relies on.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Http;
using EvdeFen.XPath;
using EvdeFen;

namespace fx220L {
  internal class DriveItemListOperation : WorkbookListOperation, IOperation, IRowTaker {
    /// <summary>
    /// The JSON paths and column names are written into ckg before the request runs, so aj receives
    /// rows whose columns already carry the mapped names.
    /// </summary>
    public void aI(OperationContext context) {
      x(context);
      string nextPage = ckg.GV("rows@next");
      pageProvider = (IPageTokenSink)context.Gc("PageProvider");
      if ((object)pageProvider is QueryPageProvider) {
        ((QueryPageProvider)(object)pageProvider).r(true);
      }

      if (cki != null) {
        // The name is lower-cased because the later table checks use case-sensitive Equals against
        // "worksheets", "workbooks" and "drives".
        tableName = cki.GetStatement().GetTableName().ToLower();
      } else {
        tableName = "";
      }

      listingWorkbooks = bh.GF(tableName, "workbooks");
      listingSharedDocuments = bh.GU(ckg.GV("ListingSharedDocuments"), false);
      this.retrievePersonalDrive = bh.GU(ckg.GV("RetrievePersonalDrive"), false);
      workbookId = ckg.GV("workbook");
      pEs criteria = new pEs();
      // When this instance's tracker has a TR() of zero, the tracker stored in the context under
      // "driveidtracker" takes its place. A later personal-drive pass can then see the drive ids
      // added by an earlier pass on the same context.
      if (driveIdTracker.TR() == 0 && context.Gc("driveidtracker") != null) {
        driveIdTracker = (AYU<string>)context.Gc("driveidtracker");
      }

      if (ckx) {
        criteria = ckk.d();
        EvdeFen.Sql.ColumnInfo[] columns = ckj.o();
        // A REALNAME value may hold several comma-separated names. Each name adds its own pair:
        // /json/value/<name> as the element path and the column name as the element name.
        foreach (EvdeFen.Sql.ColumnInfo column in columns) {
          if (!bh.GX(column.GetExtraInfo("OTHER:REALNAME"))) {
            string[] realNames = bh.iX(column.GetExtraInfo("OTHER:REALNAME"), true, ",");
            foreach (string realName in realNames) {
              ckg.Tc("elementpath", "/json/value/" + realName);
              ckg.Tc("elementname", column.GetColumnName());
            }
          }
        }
      } else {
        ckg.TG("isSchemaCall", "true");
      }

      // The base is C(null) only when ckx is set, there is no siteid criterion and the table is
      // not "drives". Every other case uses XAZ.A. The relative path from GetRelativePath is
      // appended to either base.
      string url = (ckx && !criteria.ContainsKey((object)"siteid") && !bh.GF(tableName, "drives") ? C((string)null) : XAZ.A) + GetRelativePath(tableName, criteria);
      // The worksheets path contains a {0} placeholder for the workbook id. It is filled from the
      // workbookid criterion first, then from the connection's workbook setting. Using the setting
      // also sets useConnectionWorkbook, so aj adds a WorkbookId column. When neither source gives
      // an id, the operation fails.
      if (tableName.Equals("worksheets")) {
        if (criteria.ContainsKey((object)"workbookid")) {
          url = bh.Ub(url, new string[] { bh.yT(criteria.cG("workbookid")) });
        } else if (!bh.GX(workbookId)) {
          url = bh.Ub(url, new string[] { workbookId });
          useConnectionWorkbook = true;
        } else {
          throw OperationErrors.r("500", "[{0}] column is required in the WHERE clause in order to perform this operation", new object[] { "WorkbookId" });
        }
      }

      // When a rows@next value is present, it replaces the built URL as the request URL.
      string requestUrl = bh.GX(nextPage) ? url : nextPage;
      ckg.TG("tableName", tableName);
      ckg.TG("usevectoritem", "true");
      ckg.TG("requesttype", "GET");
      ckg.TG("url", requestUrl);
      ckg.TG("repeatElementXPath", "/json/value");
      if (!ckx) {
        // In the first branch the response is read as a list under /json/value. In the second it
        // is read as one object at /json. In both cases name and id are mapped to BaseSchemaName
        // and DriveId in slots 0 and 1.
        if (bh.GX(ckg.GV("Drive")) && bh.GX(ckg.GV("User")) && !bh.GX(ckg.GV("SharepointURL")) && !this.retrievePersonalDrive) {
          ckg.mG("elementpath", "/json/value/name", 0);
          ckg.mG("elementname", "BaseSchemaName", 0);
          ckg.mG("elementpath", "/json/value/id", 1);
          ckg.mG("elementname", "DriveId", 1);
        } else {
          ckg.TG("repeatElementXPath", "/json");
          ckg.mG("elementpath", "/json/name", 0);
          ckg.mG("elementname", "BaseSchemaName", 0);
          ckg.mG("elementpath", "/json/id", 1);
          ckg.mG("elementname", "DriveId", 1);
        }
      }

      // ExcelOnline is put in the map before any row arrives. A drive with that name is then
      // renamed in aj and does not clash with the default schema row added after the request.
      schemaNameCounts.p("ExcelOnline", 0);
      try {
        ckh.mT((IOperation)new JsonRequest(), ckg, (IRowTaker)this);
      }
      catch (ProviderException ex) {
        // Zh and bA errors pass through unchanged. Other provider errors are rethrown as 500,
        // unless bh.z matches the access-denied text. In that case the rows already taken are kept
        // and the method continues.
        if ((object)ex is Zh || (object)ex is bA) {
          throw;
        }

        string message = bh.Wr(ex);
        if (!bh.z(message, "[accessDenied] Access denied", true)) {
          throw new ProviderException("500", bh.Wr(ex));
        }
      }

      // The ExcelOnline default schema row comes after all drive rows and is skipped for
      // personal-drive passes.
      if (!ckx && !skipDefaultSchemaRow && !this.retrievePersonalDrive) {
        ckh.Bj("BaseSchemaName", "ExcelOnline");
        ckh.Bj("BaseCatalogName", "EvdeFen");
        ckh.Ge();
      }
    }

    /// <summary>
    /// ckh calls this once for each response row. Rows that return early produce no output at all.
    /// </summary>
    public void aj(ValueRow row) {
      // Only the first row carrying a nextLink is forwarded. firstPage is never set back to true
      // here, so one instance reports at most one next link.
      if (firstPage && !bh.GX(row.GV("nextLink"))) {
        pageProvider.Ie(row.GV("nextLink"));
        firstPage = false;
      }

      if (listingWorkbooks && t(row, listingSharedDocuments)) {
        return;
      }

      // The personal-drive pass skips any drive id the tracker already holds. The tracker is
      // filled just below for every row that gets this far.
      if (this.retrievePersonalDrive && driveIdTracker.Contains(row.GV("driveid"))) {
        return;
      }

      driveIdTracker.Add(row.GV("driveid"));
      // The column layout is taken from the first row only, and the mirror mapping into columnMap
      // is built once.
      if (this.rowColumns == null) {
        this.rowColumns = (pEs)(object)row.Gk();
        if (ckx) {
          hf.w(this.rowColumns, ckj, cki.GetStatement(), columnMap, "OTHER:MIRRORTOOUTPUT");
        }
      }

      if (!ckx) {
        string schemaName = row.GV("BaseSchemaName");
        // A name already in the map, or equal to ExcelOnline, gets "_" plus a number appended. The
        // loop raises the number, starting from the stored count, until the name is not a key. For
        // example, a second drive named Docs is emitted as Docs_1 and a third as Docs_2. Each name
        // is then recorded, so later duplicates continue from there.
        if (bh.GF(schemaName, "ExcelOnline") || schemaNameCounts.ContainsKey((object)schemaName)) {
          string uniqueName = schemaName;
          int suffix = schemaNameCounts.ContainsKey((object)schemaName) ? schemaNameCounts.t(schemaName) : 0;
          while (schemaNameCounts.ContainsKey((object)uniqueName)) {
            suffix++;
            uniqueName = schemaName + "_" + suffix;
          }

          schemaNameCounts.p(schemaName, suffix);
          if (!bh.Gr(uniqueName, schemaName)) {
            schemaNameCounts.p(uniqueName, 0);
          }

          ckh.Bj("BaseSchemaName", uniqueName);
        } else {
          schemaNameCounts.p(schemaName, 0);
        }
      }

      if (useConnectionWorkbook) {
        ckh.Bj("WorkbookId", workbookId);
      }

      // IsUsersOneDrive and OnlyListSharedDocs become schema extra info, which
      // SheetTableListOperation reads to choose its drive and its workbook sources.
      if (this.retrievePersonalDrive) {
        ckh.Bj("IsUsersOneDrive", "True");
        ckh.Bj("OnlyListSharedDocs", "True");
      } else if (bh.GX(ckg.GV("Drive")) && bh.GX(ckg.GV("SharepointURL")) && !cky) {
        ckh.Bj("IsUsersOneDrive", "True");
      }

      if (!ckx) {
        ckh.Bj("BaseCatalogName", "EvdeFen");
      }

      pEm values = (pEm)(object)row.Gz();
      hf.d(this.rowColumns, values, columnMap);
      ckh.Ge();
    }

    /// <summary>
    /// Tables that WorksheetOperationBase.s() does not contain get the drive path itself. A known
    /// table with no branch below yields null.
    /// </summary>
    private string GetRelativePath(string table, pEs criteria) {
      pEs knownTables = WorksheetOperationBase.s();
      if (!knownTables.ContainsKey((object)table)) {
        return GetDrivePath(ckx);
      }

      // The allowexternal query is appended only to the sharedWithMe paths, and only when h is
      // set.
      string query = h ? "?allowexternal=true" : "";
      if (table.Equals("workbooks")) {
        if (listingSharedDocuments) {
          return "/sharedWithMe" + query;
        }

        return "/root/search(q='.xls')";
      }

      if (table.Equals("shareddocuments")) {
        return "/sharedWithMe" + query;
      }

      if (table.Equals("worksheets")) {
        return "/items/{0}/workbook/worksheets/";
      }

      if (table.Equals("drives")) {
        if (criteria.ContainsKey((object)"siteid")) {
          return "sites/" + criteria.cG("siteid") + "/drives";
        }

        return GetDrivePath(true);
      }

      return null;
    }

    /// <summary>
    /// Sources are tried in a fixed order: the personal drive, then User, Drive, SharepointURL,
    /// then client-credential or service-principal authentication. The "drives" or "me/drive"
    /// fallback is used only when none of these applies.
    /// </summary>
    private string GetDrivePath(bool listAllDrives) {
      if (this.retrievePersonalDrive) {
        return "me/drive";
      }

      if (!bh.GX(ckg.GV("User"))) {
        return "users/" + ckg.GV("User") + "/drive";
      }

      if (!bh.GX(ckg.GV("Drive"))) {
        return "drives/" + ckg.GV("Drive");
      }

      if (!bh.GX(ckg.GV("SharepointURL"))) {
        AYU<string> siteParts = WorksheetOperationBase.Q(ckg.GV("SharepointURL"));
        // A SharepointURL that splits into more than two parts produces the
        // sites/<part1>:<part2>:/drives form. Otherwise only part 1 is used.
        if (siteParts.TR() > 2) {
          return "sites/" + siteParts.BG(1) + ":" + siteParts.BG(2) + ":/drives";
        }

        return "sites/" + siteParts.BG(1) + "/drives";
      }

      if (bh.GF(this.N.GetConnectionProperty("oauthgranttype"), "CLIENT") || bh.GF(this.N.GetConnectionProperty("authscheme"), "azureServicePrincipal")) {
        string clientId = this.N.GetConnectionProperty("oauthclientid");
        return bh.GX(clientId) ? "drive" : this.N.GetConnectionProperty("OAuthClientId") + "/drive";
      }

      // listAllDrives is true for the drives table and for schema calls, where ckx is false.
      return listAllDrives ? "drives" : "me/drive";
    }

    public string au() {
      string result = null;
      return result;
    }

    private string tableName;
    private IPageTokenSink pageProvider;
    private string workbookId;
    private pEs columnMap = new pEs();
    private pEs rowColumns = null;
    private bool firstPage = true;
    private bool listingWorkbooks = false;
    private bool listingSharedDocuments = false;
    private bool useConnectionWorkbook = false;
    private bool skipDefaultSchemaRow = false;
    /// <summary>
    /// Maps each schema name already emitted to the last numeric suffix used for it.
    /// </summary>
    private AZm<string, int> schemaNameCounts = new AZm<string, int>();
    /// <summary>
    /// Set from RetrievePersonalDrive. It switches the path to me/drive, turns on the drive-id
    /// skipping and suppresses the default schema row.
    /// </summary>
    private bool retrievePersonalDrive = false;
  }
}
