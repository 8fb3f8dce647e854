/*
 * Lists the worksheets of the Excel workbooks in one schema as tables, with the user-defined
 * tables from the DefineTables property reported before them. aI reads the schema's DriveId,
 * IsUsersOneDrive and OnlyListSharedDocs extra info. It then collects workbooks from the
 * WorkBookID property, from a paged '.xls' search, or from the sharedWithMe list. For each
 * workbook it requests the worksheets and builds SheetEntry objects. FetchWorkbooks and aj share
 * nextLink, firstPage, lastRequestedLink and workbookRows across pages. Workbooks shared from
 * another tenant go through a tenant-id lookup against login.microsoftonline.com, cached in the
 * connection state store. ReportTables then emits one row for each table through ckh.Ge.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Http;
using EvdeFen.XPath;
using EvdeFen;

namespace fx220L {
  internal class SheetTableListOperation : WorksheetOperationBase, IOperation, IRowTaker {
    public string au() {
      string result = null;
      return result;
    }

    /// <summary>
    /// The work happens in three steps: collect the workbook rows, fetch each workbook's worksheets
    /// into SheetEntry objects, then report the defined tables and the sheets together.
    /// </summary>
    public void aI(OperationContext context) {
      if (!hf.aQ(context)) {
        return;
      }

      x(context);
      catalogName = this.N.GetCatalogName();
      schemaName = ckg.GV("schemaname");
      if (bh.GX(schemaName)) {
        schemaName = this.N.GetSchemaName();
      }

      // The ExcelOnline default schema has no tables, so nothing is listed for it.
      if (bh.GF(schemaName, "ExcelOnline")) {
        return;
      }

      string driveId = null;
      try {
        tableSchema = hf.l(context, catalogName, schemaName);
        // driveId is read from the schema only when the schema is not flagged IsUsersOneDrive and
        // Drive or SharepointURL passes the check. Otherwise it stays null and C(null) forms the
        // base URL.
        if (tableSchema != null && !bh.GU(tableSchema.GetExtraInfo("IsUsersOneDrive"), false) && !(bh.GX(ckg.GV("Drive")) && bh.GX(ckg.GV("SharepointURL")))) {
          driveId = tableSchema.GetExtraInfo("DriveId");
        }
      }
      catch (System.Exception ex) {
        throw new ProviderException("ExcelOnlineTableMetadata", bh.Wr(ex), ex.InnerException);
      }

      ckg.TG("requesttype", "GET");
      string idField = "id";
      string searchUrl = C(driveId) + "/root/search(q='.xls')";
      ckg.TG("url", searchUrl);
      ckg.TG("repeatElementXPath", "/json/value");
      bool useSimpleNames = bh.GU(this.N.GetConnectionProperty("UseSimpleNames"), false);
      AZm<string, SheetTableListOperation.DefinedTable> definedTables = this.ParseDefinedTables();
      pET<ValueRow> workbooks = new pET<ValueRow>();
      // A schema flagged OnlyListSharedDocs skips the drive's own workbooks and uses only the
      // shared list below.
      if (tableSchema == null || !bh.GU(tableSchema.GetExtraInfo("OnlyListSharedDocs"), false)) {
        CollectWorkbooks(workbooks, false);
      }

      // The shared-with-me pass runs only for the user's own drive schema and when ckw is set. Its
      // rows land in the same workbooks list.
      if (ckw && tableSchema != null && bh.GU(tableSchema.GetExtraInfo("IsUsersOneDrive"), false)) {
        string query = h ? "?allowexternal=true" : "";
        ckg.TG("url", XAZ.A + "me/drive/sharedWithMe" + query);
        CollectWorkbooks(workbooks, true);
      }

      pET<SheetTableListOperation.SheetEntry> sheets = new pET<SheetTableListOperation.SheetEntry>();
      JsonRequest parser = new JsonRequest();
      foreach (ValueRow workbook in workbooks) {
        ckg.TG("repeatElementXPath", "/json/value");
        string workbookDriveId = driveId;
        string tenantId = null;
        if (ckw) {
          // A shared item keeps its drive and id under remoteItem, so both the drive used in the
          // URL and the id field switch for that workbook.
          if (workbook.GV("remoteItem_parentReference_driveId") != null) {
            workbookDriveId = workbook.GV("remoteItem_parentReference_driveId");
            idField = "remoteItem_id";
            if (h) {
              tenantId = this.ResolveExternalTenant(workbook);
            }
          }
          else {
            idField = "id";
          }
        }

        ckg.TG("url", C(workbookDriveId) + "/items/" + workbook.GV(idField) + "/workbook/worksheets");
        ValueRow[] worksheets;
        try {
          worksheets = ckh.BD((IOperation)parser, ckg);
        }
        catch (System.Exception ex) {
          string message = bh.Wr(ex);
          bool ignorable = parser.l != null && WorksheetOperationBase.l(message, parser.l.x(), ckg, ignorableErrors);
          bool external = !bh.GX(tenantId);
          if (ignorable || external) {
            continue;
          }

          throw new ProviderException("500", message + " WorksheetId:" + workbook.GV("id"));
        }

        foreach (ValueRow worksheet in worksheets) {
          // The .xlsx and .xlsm extensions are removed, so Budget.xlsx with sheet Q1 becomes the
          // table name Budget_Q1 in ReportTables.
          string workbookName = bh.ik(workbook.GV("name"), ".xlsx", "");
          workbookName = bh.ik(workbookName, ".xlsm", "");
          SheetTableListOperation.SheetEntry sheet = new SheetTableListOperation.SheetEntry();
          sheet.WorkbookId = workbook.GV(idField);
          sheet.WorkbookName = workbookName;
          sheet.SheetName = worksheet.GV("name");
          // Braces in the sheet id are percent-encoded as %7B and %7D before the id is stored.
          sheet.SheetId = worksheet.GV("id").Replace("{", "%7B").Replace("}", "%7D");
          sheet.DriveId = workbookDriveId;
          sheet.TenantId = tenantId;
          sheets.Add((object)sheet);
        }
      }

      this.ReportTables(useSimpleNames, sheets, definedTables);
    }

    /// <summary>
    /// Works out which tenant owns a shared workbook from its SharePoint site URL. A tenant id that
    /// is non-empty and differs from the user's is stored as externalTenantId, followed by a call
    /// to p. In all other cases externalToken is cleared and null is returned.
    /// </summary>
    private string ResolveExternalTenant(ValueRow workbook) {
      string siteUrl = workbook.GV("remoteItem_sharepointIds_siteUrl");
      string tenantDomain = GetTenantDomain(siteUrl);
      string tenantId = GetFileTenantId(tenantDomain);
      string userTenantId = this.GetUserTenantId();
      if (!bh.GF(tenantId, userTenantId) && !bh.GX(tenantId)) {
        ckg.TG("externalTenantId", tenantId);
        this.p(ckg, null);
        return tenantId;
      }

      ckg.TG("externalToken", (string)null);
      return null;
    }

    /// <summary>
    /// The user's tenant id is cached in the state store under userTenantId. It is looked up from
    /// the root site URL only when the cache has no value.
    /// </summary>
    private string GetUserTenantId() {
      string tenantId = (string)hf.XL((ConnectionValues)ckh.Gc("StateStore"), "userTenantId");
      if (bh.GX(tenantId)) {
        string rootSiteUrl = GetRootSiteUrl();
        string tenantDomain = GetTenantDomain(rootSiteUrl);
        tenantId = this.LookupTenantId(tenantDomain);
        hf.FP((ConnectionValues)ckh.Gc("StateStore"), "userTenantId", tenantId);
      }

      return tenantId;
    }

    /// <summary>
    /// Lookups are cached per tenant domain in the fileTenantData map in the state store, so each
    /// domain is requested once per stored map.
    /// </summary>
    private string GetFileTenantId(string tenantDomain) {
      ConnectionValues stateStore = hf.aN(ckh);
      pEs tenants = (pEs)hf.XL(stateStore, "fileTenantData");
      if (tenants == null) {
        tenants = new pEs();
      }

      string tenantId;
      if (!tenants.ContainsKey((object)tenantDomain)) {
        tenantId = this.LookupTenantId(tenantDomain);
        tenants.y(tenantDomain, tenantId);
        hf.FP(stateStore, "fileTenantData", tenants);
      }
      else {
        tenantId = (string)tenants.cG(tenantDomain);
      }

      return tenantId;
    }

    /// <summary>
    /// Sends a GET to sites/root with the token from ckg and returns /json/webUrl. Any failure
    /// while parsing the response gives null.
    /// </summary>
    private string GetRootSiteUrl() {
      AG request = hf.at((DataConnectionBase)ckh.Gc("connection"));
      request.Iq(XAZ.A + "sites/root");
      request.VY("application/json");
      request.Vf("Bearer " + ckg.GV("token"));
      AD client = new AD(request);
      string response = null;
      try {
        response = new Aj().P(client, "GET");
      }
      catch (ProviderException ex) {
        throw new ProviderException("500", bh.Wr(ex));
      }
      finally {
        client.v();
      }

      G reader = new G();
      reader.F("StringProcessingOptions=3");
      string webUrl = null;
      try {
        reader.w(response);
        reader.v("/json/webUrl");
        webUrl = reader.e();
      }
      catch (System.Exception) {
      }

      return webUrl;
    }

    private string GetTenantDomain(string siteUrl) {
      string tenant = null;
      if (!bh.GX(siteUrl) && siteUrl.Length > 8) {
        string host = pEl.r(siteUrl, "https://".Length);
        string[] hostParts = bh.iX(host, true, ".sharepoint.com");
        if (hostParts != null && hostParts.Length > 0) {
          tenant = hostParts[0];
          string[] nameParts = bh.iX(tenant, true, "-my");
          if (nameParts != null && nameParts.Length > 0) {
            tenant = nameParts[0];
          }
        }
      }

      if (!bh.GX(tenant)) {
        tenant = tenant + ".onmicrosoft.com";
      }

      return tenant;
    }

    /// <summary>
    /// Reads the issuer from the tenant's OpenID configuration and returns its third "/"-separated
    /// part. Network or parse failures are swallowed and give null.
    /// </summary>
    private string LookupTenantId(string tenantDomain) {
      AG request = hf.at((DataConnectionBase)ckh.Gc("connection"));
      request.Iq("https://login.microsoftonline.com/" + tenantDomain + "/.well-known/openid-configuration");
      request.VY("application/json");
      AD client = new AD(request);
      string response = null;
      try {
        response = new Aj().P(client, "GET");
      }
      catch (System.Exception) {
      }
      finally {
        client.v();
      }

      G reader = new G();
      reader.F("StringProcessingOptions=3");
      string tenantId = null;
      try {
        reader.w(response);
        reader.v("/json/issuer");
        string issuer = reader.e();
        string[] issuerParts = bh.iX(issuer, true, "/");
        if (issuerParts != null && issuerParts.Length > 2) {
          tenantId = issuerParts[2];
        }
      }
      catch (System.Exception) {
      }

      return tenantId;
    }

    /// <summary>
    /// A WorkBookID property turns each comma-separated id into a stub row whose id and name are
    /// both that id. In that case no search or shared-list request is made.
    /// </summary>
    private void CollectWorkbooks(pET<ValueRow> workbooks, bool sharedWithMe) {
      if (!bh.GX(this.N.GetConnectionProperty("WorkBookID"))) {
        string[] workbookIds = bh.UT(this.N.GetConnectionProperty("WorkBookID"), ",");
        foreach (string workbookId in workbookIds) {
          ValueRow workbook = ckh.GR();
          workbook.TG("id", workbookId);
          workbook.TG("name", workbookId);
          workbooks.Add((object)workbook);
        }
      }
      else {
        foreach (ValueRow workbook in FetchWorkbooks(sharedWithMe)) {
          workbooks.Add((object)workbook);
        }
      }
    }

    /// <summary>
    /// Runs the request in ckg and follows next links until none is left. The loop also stops when
    /// a link equals the one just requested, so a repeating link cannot loop forever. firstPage is
    /// reset before each page so that aj can capture that page's link.
    /// </summary>
    private pET<ValueRow> FetchWorkbooks(bool sharedWithMe) {
      string workbookFilter = this.N.GetConnectionProperty("Workbook");
      workbookRows = new pET<ValueRow>();
      ((IRequestRunner)(object)ckh).mT((IOperation)new JsonRequest(), ckg, (IRowTaker)this);
      while (this.nextLink != null && !bh.GF(lastRequestedLink, this.nextLink)) {
        ckg.TG("url", this.nextLink);
        lastRequestedLink = this.nextLink;
        firstPage = true;
        ((IRequestRunner)(object)ckh).mT((IOperation)new JsonRequest(), ckg, (IRowTaker)this);
      }

      pET<ValueRow> result = new pET<ValueRow>();
      // Workbook filter entries match either the name or the id (remoteItem_id for shared items).
      // matches is keyed by id, so a workbook hit by several entries appears once.
      if (!bh.GX(workbookFilter)) {
        pEs matches = new pEs();
        string[] wantedWorkbooks = bh.UT(workbookFilter, ",");
        foreach (ValueRow workbook in workbookRows) {
          string name = workbook.GV("name");
          string id = workbook.GV(sharedWithMe ? "remoteItem_id" : "id");
          foreach (string wanted in wantedWorkbooks) {
            if (bh.GF(wanted, name) || bh.GF(wanted, id)) {
              matches.y(id, workbook);
            }
          }
        }

        pED keys = matches.n();
        while (keys.cS()) {
          result.Add((object)(ValueRow)matches.cG(keys.cf()));
        }
      }
      else {
        result = workbookRows;
      }

      // The collected list passes through x, together with the shared flag, before it is returned.
      x(result, sharedWithMe);
      return result;
    }

    /// <summary>
    /// Each defined table is reported first, bound to the first sheet whose WorkbookName_SheetName
    /// or WorkbookId_SheetName equals its Name. An unmatched definition is still reported, with
    /// only its table name set. Every sheet is then reported under its own name after that.
    /// </summary>
    protected internal void ReportTables(bool useSimpleNames, pET<SheetTableListOperation.SheetEntry> sheets, AZm<string, SheetTableListOperation.DefinedTable> definedTables) {
      if (definedTables.U() > 0) {
        pED tableNames = definedTables.b();
        while (tableNames.cS()) {
          bool found = false;
          string tableName = (string)tableNames.cf();
          SheetTableListOperation.DefinedTable definedTable = definedTables.t(tableName);
          foreach (SheetTableListOperation.SheetEntry sheet in sheets) {
            if (bh.GF(definedTable.Name, sheet.WorkbookName + "_" + sheet.SheetName) || bh.GF(definedTable.Name, sheet.WorkbookId + "_" + sheet.SheetName)) {
              found = true;
              SheetTableListOperation.SheetEntry userDefined = new SheetTableListOperation.SheetEntry(tableName, sheet.WorkbookId, sheet.WorkbookName, sheet.SheetName, sheet.SheetId, definedTable.Range, true);
              userDefined.DriveId = sheet.DriveId;
              userDefined.TenantId = sheet.TenantId;
              ReportTable(useSimpleNames, userDefined);
              break;
            }
          }

          if (!found) {
            ReportTable(useSimpleNames, new SheetTableListOperation.SheetEntry(tableName));
          }
        }
      }

      foreach (SheetTableListOperation.SheetEntry sheet in sheets) {
        // The plain name of a sheet is the workbook name and the sheet name joined by "_".
        sheet.TableName = sheet.WorkbookName + "_" + sheet.SheetName;
        ReportTable(useSimpleNames, sheet);
      }
    }

    /// <summary>
    /// The table name passes through A with usedTableNames and useSimpleNames before it is emitted.
    /// Every row also carries the catalog and schema captured in aI.
    /// </summary>
    protected internal void ReportTable(bool useSimpleNames, SheetTableListOperation.SheetEntry sheet) {
      ckh.Bj("TableName", this.A(sheet.TableName, usedTableNames, useSimpleNames));
      ckh.Bj("BaseCatalogName", catalogName);
      ckh.Bj("BaseSchemaName", schemaName);
      ckh.Bj("other:SheetName", sheet.SheetName);
      ckh.Bj("other:SheetId", sheet.SheetId);
      ckh.Bj("other:WorkbookId", sheet.WorkbookId);
      ckh.Bj("other:Range", sheet.Range);
      ckh.Bj("other:IsUserDefine", bh.yh(sheet.IsUserDefined));
      ckh.Bj("other:DriveId", sheet.DriveId);
      // SharedDocument is the text form of whether a DriveId is present.
      ckh.Bj("other:SharedDocument", string.Concat((object)!bh.GX(sheet.DriveId)));
      ckh.Bj("other:tenantId", !bh.GX(sheet.TenantId) ? sheet.TenantId : "");
      ckh.Bj("TableType", "TABLE");
      ckh.Ge();
    }

    /// <summary>
    /// DefineTables holds comma-separated name=source pairs. Pairs with a missing part are skipped,
    /// and so is a source qualified with another catalog or schema. An unparseable source throws a
    /// DefineTables error.
    /// </summary>
    private AZm<string, SheetTableListOperation.DefinedTable> ParseDefinedTables() {
      AZm<string, SheetTableListOperation.DefinedTable> definedTables = new AZm<string, SheetTableListOperation.DefinedTable>();
      string definition = this.N.GetConnectionProperty("DefineTables");
      if (bh.GX(definition)) {
        return definedTables;
      }

      string[] entries = bh.y(definition, true, ",", true);
      foreach (string entry in entries) {
        string[] pair = bh.y(entry, false, "=", true);
        if (pair.Length != 2 || bh.GX(pair[0]) || bh.GX(pair[1])) {
          continue;
        }

        EvdeFen.Sql.SqlTable table;
        try {
          table = TableNameReader.v(new EvdeFen.Sql.SqlTokenizer(pair[1]));
        }
        catch (System.Exception ex) {
          throw new ProviderException("DefineTables", bh.Wr(ex));
        }

        if (table == null) {
          throw new ProviderException("DefineTables", "Error while parsing specification for DefineTables");
        }

        if (!bh.GX(table.GetCatalog()) && !bh.GF(table.GetCatalog(), catalogName) || !bh.GX(table.GetSchema()) && !bh.GF(table.GetSchema(), schemaName)) {
          continue;
        }

        string source;
        if (bh.GX(table.GetCatalog()) && bh.GX(table.GetSchema())) {
          // An unqualified source keeps its raw text, unless it starts with '[' or a quote. In
          // that case the parsed name is used instead.
          source = pair[1].StartsWith("[") || pair[1].StartsWith("\"") ? table.GetName() : pair[1];
        }
        else {
          source = bh.GX(table.GetName()) ? pair[1] : table.GetName();
        }

        SheetTableListOperation.DefinedTable definedTable;
        // The range follows the last '!', or the last '#' when there is no '!'. For
        // Book_Sheet1!A1:C10 the Name is Book_Sheet1 and the Range is A1:C10. If the split throws,
        // the whole source becomes the Name with an empty Range.
        if (source.Contains("!") || source.Contains("#")) {
          try {
            string separator = source.Contains("!") ? "!" : "#";
            string range = pEl.r(source, source.LastIndexOf(separator) + 1);
            definedTable = new SheetTableListOperation.DefinedTable(pEl.E(source, 0, source.LastIndexOf(separator)), range);
          }
          catch (System.Exception) {
            definedTable = new SheetTableListOperation.DefinedTable(source, "");
          }
        }
        else {
          definedTable = new SheetTableListOperation.DefinedTable(source, "");
        }

        // The key is the defined name with surrounding brackets and quotes trimmed.
        definedTables.p(pair[0].Trim('[', ']', '"'), definedTable);
      }

      return definedTables;
    }

    /// <summary>
    /// Collects every row of the workbook search or shared list. It records the next link only from
    /// the first row that has one on each page.
    /// </summary>
    public void aj(ValueRow row) {
      if (firstPage && !bh.GX(row.GV("nextLink"))) {
        this.nextLink = row.GV("nextlink");
        firstPage = false;
      }

      workbookRows.Add((object)row);
    }

    private string nextLink;
    private string catalogName;
    private string schemaName;
    private EvdeFen.Sql.SchemaInfo tableSchema;
    private pET<ValueRow> workbookRows = new pET<ValueRow>();
    private pEs usedTableNames = new pEs();
    private string lastRequestedLink = "";
    private bool firstPage = true;
    /// <summary>
    /// Error text that lets a failed worksheet request skip its workbook instead of failing the
    /// listing.
    /// </summary>
    static private string[] ignorableErrors = new string[] {"Invalid Id or Not Found"};

    /// <summary>
    /// One DefineTables entry: the target WorkbookName_SheetName (or WorkbookId_SheetName) and its
    /// optional cell range.
    /// </summary>
    public sealed class DefinedTable {
      public DefinedTable(string name, string range) {
        this.Name = name;
        this.Range = range;
      }

      public string Name;
      public string Range;
    }

    /// <summary>
    /// One table to report. DriveId and TenantId stay null for workbooks on the schema's own drive.
    /// </summary>
    public sealed class SheetEntry {
      public SheetEntry() {
      }

      public SheetEntry(string tableName) {
        this.TableName = tableName;
      }

      public SheetEntry(string tableName, string workbookId, string workbookName, string sheetName, string sheetId, string range, bool isUserDefined) {
        this.TableName = tableName;
        this.WorkbookId = workbookId;
        this.WorkbookName = workbookName;
        this.SheetName = sheetName;
        this.SheetId = sheetId;
        this.Range = range;
        this.IsUserDefined = isUserDefined;
      }

      public string WorkbookId;
      public string WorkbookName;
      public string SheetName;
      public string SheetId;
      public string TableName;
      public string Range;
      public bool IsUserDefined;
      public string DriveId;
      public string TenantId;
    }
  }
}
