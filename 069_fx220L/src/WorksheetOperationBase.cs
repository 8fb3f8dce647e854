/*
 * Serves as the shared base for worksheet operations. It reads the operation context into instance
 * state, splits the SQL table name into a sheet name and an optional cell range, and builds the
 * JSON request bodies and range-address URL segments used to read and write sheet cells.
 * x(context) has to run first. It fills the connection, parser and settings fields, then calls
 * d(), which resolves the column set, sheet and workbook identifiers, header index and page size
 * that the row builders and ID checks read later. Outgoing rows go from SQL values into SheetRow
 * and SheetCell objects, and RowRange computes their bounds so that t(int) and VP can render JSON
 * arrays. Returned records go the other way through g(record, ...), which maps positional cell
 * values back to named columns and assigns an Id. The class also picks a drive path, decides which
 * errors may be retried, and gets and caches per-tenant access tokens, optionally signing a JWT
 * client assertion.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using EvdeFen;

namespace fx220L
{
    internal class WorksheetOperationBase
    {
        /// <summary>
        /// Settings row that x() builds from a fresh context row plus the context's own values;
        /// Header, ValueInputOption, AllowFormula and the JWT store settings are all read from
        /// here.
        /// </summary>
        protected internal ValueRow ckg = null;
        protected internal OperationContext ckh = null;
        protected internal EvdeFen.Sql.SqlParser cki = null;
        /// <summary>
        /// Table metadata that d() loads for the sheet name m; it supplies the sheet and workbook
        /// ids, the drive id used by F and the tenant id used by p.
        /// </summary>
        protected internal EvdeFen.Sql.TableInfo q = null;
        protected internal FilterableColumns ckk = null;
        protected internal TableColumns ckj = null;
        /// <summary>
        /// Sheet name with any range suffix removed by b(); it stays null for the listing tables
        /// returned by s().
        /// </summary>
        protected internal string m = null;
        protected internal int ckq = 0;
        protected internal int ckr = 0;
        protected internal string cks = null;
        protected internal string k = null;
        /// <summary>
        /// ValueRenderOption connection property; o() maps it to the JSON field that C() reads
        /// values from.
        /// </summary>
        protected internal string cku = null;
        /// <summary>
        /// Shared documents are listed only when ShowSharedDocuments is set and the connection uses
        /// neither the CLIENT grant type nor the azureServicePrincipal scheme.
        /// </summary>
        protected internal bool ckw = false;
        /// <summary>
        /// External shared documents additionally require ckw, so this is never true when ckw is
        /// false.
        /// </summary>
        protected internal bool h = false;
        protected internal DataConnectionBase N = null;
        /// <summary>
        /// Map that t() scans for a key equal to "id", ignoring case, to find the target row for
        /// SELECT and UPDATE.
        /// </summary>
        protected internal pEs w = new pEs();
        /// <summary>
        /// Optional cell range, taken from a name suffix in b() or from a defined table in
        /// s(TableInfo); it shifts column indexes in t(header, row, id) and sets the lower ID bound
        /// in VY.
        /// </summary>
        protected internal CellRange a = null;
        /// <summary>
        /// Sheet id from the table's extra info; it keeps its empty default for listing tables.
        /// </summary>
        protected internal string ckl = "";
        protected internal string ckm = null;
        /// <summary>
        /// Address of the last single row rendered by t(int), or empty when that row's address was
        /// blank.
        /// </summary>
        protected internal string ckn = "";
        protected internal bool cko = false;
        protected internal bool I = true;
        /// <summary>
        /// Header row index read from the Id column; new rows default to ckp + 1 and IDs are
        /// checked against it.
        /// </summary>
        protected internal int ckp = 1;
        /// <summary>
        /// Page size from the connection, 1000 by default; d() also maps -1 to 1000.
        /// </summary>
        protected internal int ckt = 1000;
        /// <summary>
        /// Set when the table is user-defined or its name carried a range; in the no-header branch
        /// of g(record, ...) it stops rowId from being used as the Id.
        /// </summary>
        protected internal bool ckv = false;
        /// <summary>
        /// Result of d(): true only when a non-procedure statement was parsed and prepared.
        /// </summary>
        protected internal bool ckx = false;
        /// <summary>
        /// True for the CLIENT grant type or the azureServicePrincipal scheme; the same test
        /// appears in F and RequestExternalToken.
        /// </summary>
        protected internal bool cky = false;
        private EvdeFen.Sql.StatementType statementType;
        /// <summary>
        /// The message, code and retry-code paths below, and the single retry code, are passed
        /// together to bh.L in x().
        /// </summary>
        private static string[] errorMessagePaths = { "/json/error/message", "/json/error/status" };
        private static string[] errorCodePaths = { "/json/error/code" };
        private static string[] retryCodePaths = { "/json/error/code" };
        private static string[] retryCodes = { "429" };

        /// <summary>
        /// Finds the last row of a worksheet by sending a GET for its usedRange address. It expects
        /// at least one result row carrying excel:value.
        /// </summary>
        protected internal int d(OperationContext context, ValueRow settings, string baseUrl, string worksheetPath) {
            ValueRow request = context.GR();
            // Copies the caller's settings into the request before the request-specific keys are
            // set over them.
            bh.io(settings, request, false);
            request.TG("pushprefix", "excel");
            request.TG("url", baseUrl + worksheetPath + "/usedRange/address");
            request.mG("repeatelementxpath", "/json", 0);
            request.TG("requestType", "GET");
            // Adds an externalToken for q's tenant; the token is null when no tenant id is
            // present.
            this.p(request, q);
            ValueRow[] results = context.BD((IOperation) new JsonRequest(), request);
            string address = results[0].GV("excel:value");
            // The address text is split on "!" and the second part is kept. For example,
            // "Sheet1!A1:C42" yields "A1:C42".
            string rangeText = bh.UT(address, "!")[1];
            int defaultLastRow = 100;
            CellRange usedRange = new CellRange(rangeText);
            // When usedRange.d() is zero or negative, the fixed default of 100 is returned in its
            // place.
            int lastRow =
                ((usedRange.d() <= 0)
                ? (defaultLastRow)
                : (usedRange.d()));
            return lastRow;
        }
        /// <summary>
        /// Lists the names of the listing tables. d() looks up the lowercased statement table name
        /// among these keys and skips sheet metadata loading when it is found. Each call builds a
        /// new map.
        /// </summary>
        protected internal static pEs s() {
            pEs tables = new pEs();
            tables.y("workbooks", true);
            tables.y("shareddocuments", true);
            tables.y("worksheets", true);
            tables.y("drives", true);
            tables.y("sharepointsites", true);
            pEs result = tables;
            return result;
        }
        /// <summary>
        /// Maps the render option to the JSON field that holds cell data: formattedvalue gives
        /// "text", formula gives "formulas", and unformattedvalue, any other value or null give
        /// "values".
        /// </summary>
        protected internal static string o(string renderOption) {
            string result = (((bh.GF(renderOption, "formattedvalue"))
                ? ("text")
                : (((bh.GF(renderOption, "unformattedvalue"))
                ? ("values")
                : (((bh.GF(renderOption, "formula"))
                ? ("formulas")
                : ("values")))))));
            return result;
        }
        /// <summary>
        /// Reads the Header setting, with true passed as the fallback to bh.GU.
        /// </summary>
        protected internal bool g() {
            bool header = bh.GU(ckg.GV("Header"), true);
            return header;
        }
        /// <summary>
        /// Translates ValueInputOption to USER_ENTERED or RAW, and throws for any other value,
        /// including a missing one. FormatValue calls it for every non-empty cell, so a bad setting
        /// fails the whole row.
        /// </summary>
        protected internal string Q() {
            string option = ckg.GV("ValueInputOption");
            string result;
            if (bh.GF(option, "UserEntered")) {
                result = "USER_ENTERED";
            } else if (bh.GF(option, "Raw")) {
                result = "RAW";
            } else {
                throw OperationErrors.r("500", "Invalid [{0}] property value", new object[] { "ValueInputOption" });
            }
            return result;
        }
        /// <summary>
        /// Initializes the instance from the context, and the order of steps matters. ckh has to be
        /// stored before GR() builds ckg; the connection, parser and settings have to be in place
        /// before d() runs, because d() reads all three.
        /// </summary>
        protected internal void x(OperationContext context) {
            ckh = context;
            N = (DataConnectionBase) context.Gc("connection");
            cki = (EvdeFen.Sql.SqlParser) context.Gc("query");
            ckg = ckh.GR();
            // Context values are copied first so that the error-path configuration and XAZ.M see
            // the complete settings.
            bh.io(ckh.Gc(), ckg, false);
            bh.L(ckg, errorMessagePaths, errorCodePaths, retryCodePaths, retryCodes, "EQUALS", null, null, "json");
            XAZ.M(ckh, ckg);
            k = ckg.GV("TypeDetectionScheme");
            I = bh.GU(ckg.GV("AllowFormula"), true);
            cku = N.GetConnectionProperty("ValueRenderOption");
            ckw = (N.IY("ShowSharedDocuments", false) && !bh.GF(N.GetConnectionProperty("oauthgranttype"), "CLIENT") && !bh.GF(N.GetConnectionProperty("authscheme"), "azureServicePrincipal"));
            h = (ckw && N.IY("ShowExternalSharedDocuments", false));
            // ckx depends on cki, ckg and N, which are all assigned above this line.
            ckx = d();
            cky = bh.GF(N.GetConnectionProperty("oauthgranttype"), "CLIENT") || bh.GF(N.GetConnectionProperty("authscheme"), "azureServicePrincipal");
        }
        /// <summary>
        /// Returns false when there is no parsed query or the query is a stored procedure.
        /// Otherwise it checks the statement kind, loads the columns, resolves the sheet for
        /// non-listing tables, and prepares the filterable column set.
        /// </summary>
        protected internal bool d() {
            bool result;
            if (!((cki == null)
                        || (cki.IsStoredProcedure()))) {
                statementType = cki.GetStatementType();
                if (!(((((statementType == EvdeFen.Sql.StatementType.SELECT)
                                || (statementType == EvdeFen.Sql.StatementType.UPDATE))
                                || (statementType == EvdeFen.Sql.StatementType.DELETE))
                                || (statementType == EvdeFen.Sql.StatementType.INSERT)))) {
                    // Any statement other than SELECT, UPDATE, DELETE or INSERT is rejected here,
                    // before any metadata is loaded.
                    throw OperationErrors.r("Invalid Statement", "'{0}' statement is not supported.", new object[0]);
                }
                // Columns are loaded using the statement's full table name, so this happens before
                // b() strips the range suffix.
                ckj = hf.A(ckh, cki.GetStatement().GetTable().GetCatalog(), cki.GetStatement().GetTable().GetSchema(), cki.GetStatement().GetTableName());
                if (!(s().ContainsKey(cki.GetStatement().GetTableName().ToLower()))) {
                    // b() splits off any "#" or "!" range into a and leaves the bare sheet name in
                    // m, which the lookup below then uses.
                    b(cki.GetStatement().GetTableName());
                    q = hf.E(ckh, m, true);
                    // s(q) may set a from a defined table's range. It throws if b() has already
                    // taken a range from the name, so this call must come after b().
                    s(q);
                    ckl = q.GetExtraInfo("other:SheetId");
                    ckm = q.GetExtraInfo("other:WorkbookId");
                    cko = bh.GU(ckg.GV("header"), true);
                    // The header index comes from the Id column's OTHER:HEADERINDEX extra info,
                    // with 0 passed as the fallback.
                    ckp = bh.H(hf.Z("Id", ckj).GetExtraInfo("OTHER:HEADERINDEX"), 0);
                    ckt = bh.H(N.GetConnectionProperty("PageSize"), 1000);
                    // A PageSize of -1 is treated the same as an unset value.
                    if ((ckt == -1)) {
                        ckt = 1000;
                    }
                }
                ckk = new FilterableColumns();
                // m is still null here for listing tables, and it is passed to bh.GO along with
                // the statement's table name.
                ckk.J(bh.GO(m, cki.GetStatement().GetTableName()));
                ckk.l(ckj);
                ckk.v(cki.GetStatement());
                ckk.H(statementType);
                ckk.g(N.IY("supportenhancedsql", true));
                result = true;
            } else {
                result = false;
            } return result;
        }

        /// <summary>
        /// Builds the drive segment of a request path, taking sources in a fixed order: the user
        /// property, the driveId argument, the table's DriveId, the drive property, me/drive for
        /// delegated auth, and finally the client id. For example, a user "u" gives XAZ.A +
        /// "users/u/drive".
        /// </summary>
        public static string F(string driveId, DataConnectionBase connection, EvdeFen.Sql.TableInfo table) {
            string path = XAZ.A;
            string user = connection.GetConnectionProperty("user");
            string drive = connection.GetConnectionProperty("drive");

            if (!(bh.GX(user))) {
                path = path + "users/" + user + "/drive";
            } else if (!(bh.GX(driveId))) {
                path = path + "drives/" + driveId;
            } else if (((!(table == null))
                        && !(bh.GX(table.GetExtraInfo("DriveId"))))) {
                path = (path
                            + ("drives/" + table.GetExtraInfo("DriveId")));
            } else if (!(bh.GX(drive))) {
                path = (path
                            + ("drives/" + drive));
            } else if (!bh.GF(connection.GetConnectionProperty("oauthgranttype"), "CLIENT") && !bh.GF(connection.GetConnectionProperty("authscheme"), "azureServicePrincipal")) {
                path = (path + "me/drive");
            } else {
                string clientId = connection.GetConnectionProperty("oauthclientid");
                // The oauthclientid property decides the branch. When it is set, the OAuthClientId
                // property value followed by /drive is appended; otherwise plain "drive" is
                // appended.
                path += bh.GX(clientId) ? "drive" : connection.GetConnectionProperty("OAuthClientId") + "/drive";
            }
            return path;
        }

        protected internal string C(string driveId) {
            string path = F(driveId, N, q);
            return path;
        }

        /// <summary>
        /// Splits a site URL into two or three parts: the scheme prefix with "://", the value of
        /// url.b(), and the path with its trailing slash removed. The path part is left out when it
        /// is blank or only "/". Any parse failure or a scheme other than http or https throws a
        /// ProviderException tagged SharepointURL.
        /// </summary>
        public static AYU<string> Q(string sharePointUrl) {
            AYU<string> parts = new AYU<string>();
            UrlParts url = null;
            try {
                url = new UrlParts(sharePointUrl);
            } catch (Exception ex) {
                throw new ProviderException("SharepointURL", ("Error parsing SharePoint URL: " + bh.Wr(ex)));
            }if ((url == null)) {
                throw new ProviderException("SharepointURL", "Error parsing SharePoint URL.");
            }if (bh.GF(url.s(), "https")) {
                parts.Add("https://");
            } else if (bh.GF(url.s(), "http")) {
                parts.Add("http://");
            } else {
                throw new ProviderException("SharepointURL", "Error parsing SharePoint URL: invalid protocol prefix detected at beginning of SharePointURL property. Please specify 'http://' or 'https://'.");
            }parts.Add(url.b());
            if (!((bh.GX(url.C()) || bh.GF(url.C(), "/")))) {
                string path = url.C();
                if (path.EndsWith("/")) {
                    path = path.Substring(0, (path.Length - 1));
                }
                parts.Add(path);
            }return parts;
        }

        /// <summary>
        /// Marks user-defined tables with ckv and takes their range into a. It refuses the case
        /// where a range already came from the table name, because two ranges cannot be combined.
        /// </summary>
        protected internal void s(EvdeFen.Sql.TableInfo table) {
            if (bh.GU(table.GetExtraInfo("other:IsUserDefine"), false)) {
                ckv = true;
                if ((bh.GX(table.GetExtraInfo("other:Range")) == false)) {
                    if (!(a == null)) {
                        throw OperationErrors.r("500", "Range is not supported for defined tables with range. To use this range you should add another define table with proper range or add a new define table without range", new object[0]);
                    }
                    a = new CellRange(table.GetExtraInfo("other:Range"));
                }
            }
        }

        /// <summary>
        /// Makes a name unique against usedNames, ignoring case, by appending a counter. For
        /// example, the first "Name" is stored with 0; the second finds count 0, becomes "Name1",
        /// stores name→1 and name1→0; the third becomes "Name2". When normalize is set, the name
        /// first goes through bh.Gv.
        /// </summary>
        protected internal string A(string name, pEs usedNames, bool normalize) {
            if (normalize) {
                name = bh.Gv(name);
            }
            string key = name.ToLower();
            if (usedNames.ContainsKey(key)) {
                int count =
                    ((int) usedNames.cG(key)
                    + 1);
                name += count;
                usedNames.y(key, count);
            }
            usedNames.y(name.ToLower(), 0);
            string result = name;
            return result;
        }

        /// <summary>
        /// Reads the table name from the TableName setting instead of the parsed statement.
        /// </summary>
        protected internal void W() {
            b(ckg.GV("TableName"));
        }

        /// <summary>
        /// Splits a table name into the sheet name m and the range a, using the last "#" if there
        /// is one, otherwise the last "!". For example, "Sheet1!A1:D20" gives m "Sheet1", a range
        /// built from "A1:D20", and ckv true. With no separator, m takes the whole name and a is
        /// left unchanged.
        /// </summary>
        protected internal void b(string tableName) {
            m = tableName;
            string separator;
            if (tableName.Contains("#")) {
                separator = "#";
            } else if (tableName.Contains("!")) {
                separator = "!";
            } else {
                return;
            }
            try {
                string range = m.Substring(m.LastIndexOf(separator) + 1);
                a = new CellRange(range);
                m = m.Substring(0, m.LastIndexOf(separator));
                ckv = true;
            } catch (Exception) {
                a = null;
            }
        }

        /// <summary>
        /// Builds the JSON body for writing one row, which is a values key holding an array that
        /// contains one row array. When the row has a non-negative id and at least one cell, it
        /// also records the row's range address in ckn.
        /// </summary>
        protected internal string t(int rowId) {
            WorksheetOperationBase.SheetRow row = VV(rowId);
            pEZ json = new pEZ();
            pEZ values = BuildRowJson(row);
            AZf<int, WorksheetOperationBase.SheetRow> rows;
            WorksheetOperationBase.RowRange rowRange;
            // g() is -1 when the row has no cells, so an empty row never updates ckn.
            if (((row.F() >= 0)
                        && (row.g() >= 0))) {
                rows = new AZs<int, WorksheetOperationBase.SheetRow>();
                rows.qI(row.F(), row);
                rowRange = new WorksheetOperationBase.RowRange(rows);
                string address = rowRange.p().o();
                ckn =
                    ((bh.GX(address)
                    == false)
                    ? (address)
                    : (""));
            }json.cG("{");
            json.cG(bh.GH("values", true)).cG(":");
            // The row array from BuildRowJson is wrapped in another pair of brackets, so "values"
            // holds a two-dimensional array with a single row.
            json.cG("[").cG(values.ToString()).cG("]");
            json.cG("}");
            string result = json.ToString();
            return result;
        }

        /// <summary>
        /// Renders a row's cells in list order with commas between them. Cell column indexes are
        /// not consulted, so gaps between columns are not padded.
        /// </summary>
        private pEZ BuildRowJson(WorksheetOperationBase.SheetRow row) {
            pEZ json = new pEZ();
            pET<WorksheetOperationBase.SheetCell> cells = row.x();
            for (int i = 0; (i < cells.y()); i++) {
                json.cG(
                    ((json.A() > 0)
                    ? (",")
                    : ("")));
                json.cG(FormatCell(cells.b(i)));
            }json.Tw(0, "[").cG("]");
            pEZ result = json;
            return result;
        }

        /// <summary>
        /// Renders a placeholder row with one null for each column from firstColumn through
        /// lastColumn, inclusive. For example, 1 and 3 give [null,null,null].
        /// </summary>
        private pEZ BuildEmptyRowJson(int firstColumn, int lastColumn) {
            pEZ json = new pEZ();
            for (int i = firstColumn; (i <= lastColumn); i++) {
                json.cG(
                    ((i == firstColumn)
                    ? ("")
                    : (","))).cG("null");
            }json.Tw(0, "[").cG("]");
            pEZ result = json;
            return result;
        }

        private string FormatCell(WorksheetOperationBase.SheetCell cell) {
            string result = FormatValue(cell.O.GetDataType(), cell.j);
            return result;
        }

        /// <summary>
        /// Chooses how a cell value is written. Null becomes a bare null and "" becomes an empty
        /// quoted string. In USER_ENTERED mode every other value goes through bh.GH. In RAW mode
        /// the listed type codes are written as-is, so their text must already be a valid JSON
        /// literal, code 3 is rendered as true or false, and any other code goes through bh.GH.
        /// </summary>
        private string FormatValue(int dataType, string value) {
            string result;
            if ((value == null)) {
                result = "null";
            } else if (value.Equals("")) {
                result = "\"\"";
            } else if (Q().Equals("USER_ENTERED")) {
                result = bh.GH(value, true);
            } else if ((dataType == 12)
                                || (dataType == 11)
                                || (dataType == 7)
                                || (dataType == 8)
                                || (dataType == 15)
                                || (dataType == 10)
                                || (dataType == 2)) {
                result = value;
            } else if ((dataType == 3)) {
                result = ((bh.GU(value, false))
                    ? ("true")
                    : ("false"));
            } else {
                result = bh.GH(value, true);
            } return result;
        }

        /// <summary>
        /// Finds the row ID of the statement. For SELECT and UPDATE it takes the first key in w
        /// equal to "id" regardless of case; for INSERT it takes the first id column whose value
        /// evaluates to an int. It returns -1 when nothing is found, and DELETE always gets -1.
        /// </summary>
        protected internal int t() {
            if (((statementType == EvdeFen.Sql.StatementType.UPDATE)
                        || (statementType == EvdeFen.Sql.StatementType.SELECT))) {
                pED keys = w.n();
                while (keys.cS()) {
                    string key = ((string) keys.cf());
                    if ((key.ToLower().Equals("id") == false)) {
                        continue;
                    } int id = bh.yk(((string) w.cG(key)));
                    return id;
                }
            } else if ((cki.GetStatementType() == EvdeFen.Sql.StatementType.INSERT)) {
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = cki.GetInsert().GetColumns();
                using (EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        EvdeFen.Sql.SqlColumn column = enumerator.Current;
                        if ((column.GetColumnName().ToLower().Equals("id") == false)) {
                            continue;
                        } try {
                            int id = column.EvaluateValue().GetValueAsInt(-1);
                            return id;
                        } catch (Exception) {
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds a single row from the filter values alone, with no header and no batch row.
        /// </summary>
        protected internal WorksheetOperationBase.SheetRow VV(int rowId) {
            WorksheetOperationBase.SheetRow row = t((InsertHeader) null, (hl) null, rowId);
            return row;
        }

        /// <summary>
        /// Turns the supplied column values into a SheetRow. It walks ckj's columns in order, skips
        /// Id, and gives each visited column a cell, with a null value when nothing was supplied
        /// for it. The walk stops once every supplied value is used, so the cells cover columns up
        /// to the last supplied one.
        /// </summary>
        protected internal WorksheetOperationBase.SheetRow t(InsertHeader header, hl row, int rowId) {
            bool found = false;
            pET<WorksheetOperationBase.SheetCell> cells = new pET<WorksheetOperationBase.SheetCell>();
            // In batch mode the id comes from the row's own Id column, with -1 passed as the
            // fallback to bh.H; otherwise the rowId argument is used.
            int id =
                (((row != null)
                        && ((header != null)
                        && (row.mR("Id") > -1)))
                ? (bh.H(row.mw(row.mR("Id")), -1))
                : (rowId));
            pEs values = ckk.o();
            EvdeFen.Sql.ColumnInfo[] columns = ckj.o();
            for (int i = 0; (i < columns.Length); i++) {
                EvdeFen.Sql.ColumnInfo column = columns[i];
                // Stopping once values is empty keeps trailing unspecified columns out of the row.
                if ((values.r() == 0)) {
                    break;
                }
                string value = null;
                string columnName = column.GetColumnName().ToUpper();
                int headerIndex = FindHeaderIndex(header, columnName);
                if (pEl.n(columnName, "Id")) {
                    continue;
                }
                int columnIndex = 0;
                // With a header, the index comes from the ColumnIndex extra info, defaulting to 1,
                // and is shifted by a.g() - 1. For example, ColumnIndex 2 with a.g() 3 gives 4.
                // Without a header, the index is derived from the column name through CellRange.v,
                // minus 1.
                if (g()) {
                    columnIndex = bh.H(column.GetExtraInfo("other:ColumnIndex"), 1);
                    if ((a != null)) {
                        columnIndex += (a.g() - 1);
                    }
                } else {
                    columnIndex = (CellRange.v(columnName) - 1);
                } if (values.ContainsKey(columnName)) {
                    value = ((((header != null)
                                && ((row != null)
                                && (headerIndex > -1)))
                    ? (row.mw(headerIndex))
                    : (((string) values.cG(columnName)))));
                    values.Remove(columnName);
                    found = true;
                }cells.Add(new WorksheetOperationBase.SheetCell(columnIndex, value, column));
            }
            // Any value still unconsumed names a column that does not exist; the error reports the
            // first leftover name.
            if ((values.r() > 0)) {
                throw OperationErrors.r("500", "The column [{0}] does not exist.", new object[] { values.n().cf() });
            }

            // In batch mode a row with no matched value gets an empty cell list. Otherwise a
            // non-positive id falls back to ckp + 1, the first row after the header.
            WorksheetOperationBase.SheetRow result = ((row != null) && (header != null))
                ? new WorksheetOperationBase.SheetRow(id, ((found) ? (cells) : (new pET<WorksheetOperationBase.SheetCell>())))
                : new WorksheetOperationBase.SheetRow(((id > 0) ? id : (ckp + 1)), cells);
            return result;
        }

        /// <summary>
        /// Returns the first position in header.W that bh.GF matches to the column name, or -1 when
        /// there is no header or no match.
        /// </summary>
        private int FindHeaderIndex(InsertHeader header, string columnName) {
            int index = -1;
            if ((header == null)) {
                return index;
            } for (int i = 0; (i < header.W.Length); i++) {
                if (!(bh.GF(header.W[i], columnName))) {
                    continue;
                }
                index = i;
                break;
            }return index;
        }

        /// <summary>
        /// Checks that a target ID is positive and not below the first allowed row. With a range,
        /// the bound is a.p(), plus ckp when there is a header; for example, a.p() 5 and ckp 1
        /// reject any ID below 6. With only a header, IDs below ckp are rejected. With neither, any
        /// positive ID passes.
        /// </summary>
        protected internal void VY(int id) {
            if ((id <= 0)) {
                throw OperationErrors.r("500", "[{0}] parameter must be an integer greater than 0", new object[] { "ID" });
            }if ((a != null)) {
                int first = a.p();
                int last = a.r();
                if (g()) {
                    first = (ckp + first);
                }if ((id < first)) {
                    throw OperationErrors.r("500", "ID out of range. ID must be an integer equal or greater than {0} and equal or lower than {1}", new object[] { first, last });
                }
            } else if (g()) {
                if ((id < ckp)) {
                    throw OperationErrors.r("500", "ID out of range. ID must be an integer greater than {0}", new object[] { (ckp - 1) });
                }
            }
        }

        /// <summary>
        /// Same retry decision as l, with no extra messages.
        /// </summary>
        public static bool J(string message, int statusCode, ValueRow settings) {
            bool result = l(message, statusCode, settings, null);
            return result;
        }

        /// <summary>
        /// Decides whether a failed request should be retried. It never does when the XAZ.T setting
        /// turns retry off. Otherwise it retries on status 501 or 403, or when bh.z matches the
        /// message to one of the listed phrases.
        /// </summary>
        public static bool l(string message, int statusCode, ValueRow settings, string[] extraMessages) {
            bool retryEnabled = bh.GU(settings.GV(XAZ.T), true);
            bool retryable = (statusCode == 501)
                        || (statusCode == 403)
                        || bh.z(message, "workbook cannot be opened", true)
                        || bh.z(message, "gateway timeout", true)
                        || bh.z(message, "service unavailable", true)
                        || bh.z(message, "OpenWorkbookTooLarge", true)
                        || bh.z(message, "FileCorruptTryRepair", true)
                        || bh.z(message, "UnknownError", true)
                        || bh.z(message, "[accessDenied] There has been an error authenticating the request", true);
            // The extra messages are checked only when no built-in rule matched and the array is
            // non-empty; the loop stops at the first match.
            if (!(retryable
                        || (extraMessages == null)
                        || !(extraMessages.Length > 0)))
            {
                for (int i = 0; (i < extraMessages.Length); i++) {
                    retryable = (bh.z(message, extraMessages[i], true));
                    if ((retryable == true)) {
                        break;
                    }
                }
            }
            bool result =
                ((!(retryEnabled))
                ? (false)
                : (retryable));
            return result;
        }

        /// <summary>
        /// Removes the items that t(item, remote) excludes. It walks from the end so that removing
        /// an item does not shift indexes not yet visited.
        /// </summary>
        internal void x(pET<ValueRow> items, bool remote) {
            ValueRow item;
            for (int i = (items.y() - 1); (i >= 0); i--) {
                item = items.b(i);
                if ((t(item, remote) == false)) {
                    continue;
                }
                items.x(i);
            }
        }

        /// <summary>
        /// Excludes an item when its mime type field is missing or its name, lowercased, ends in
        /// neither .xlsx nor .xlsm. For remote items the remoteItem_ mime type key is read.
        /// </summary>
        internal bool t(ValueRow item, bool remote) {
            string mimeTypeKey = (remote ? ("remoteItem_file_mimetype") : ("file_mimetype"));
            bool excluded = ((item.GV(mimeTypeKey) == null)
                        || !((item.GV("name").ToLower().EndsWith(".xlsx") || item.GV("name").ToLower().EndsWith(".xlsm"))));
            return excluded;
        }

        /// <summary>
        /// Renders every row of the range's row span as a JSON array of row arrays, in order. Any
        /// row number missing from the map becomes an all-null row across the range's columns, so
        /// the write covers a contiguous block.
        /// </summary>
        protected internal string VP(WorksheetOperationBase.RowRange rowRange) {
            pEZ json = new pEZ();
            AZf<int, WorksheetOperationBase.SheetRow> rows = rowRange.y();
            for (int i = rowRange.p().g(); (i <= rowRange.p().d()); i++) {
                if ((json.A() > 0)) {
                    json.cG(",");
                }
                if ((rows.ContainsKey(i) == false)) {
                    json.cG(BuildEmptyRowJson(rowRange.p().p(), rowRange.p().r()));
                } else {
                    json.cG(BuildRowJson(rows.Xk(i)));
                }
            }json.Tw(0, "[").cG("]");
            string result = json.ToString();
            return result;
        }

        /// <summary>
        /// True when bh.GX flags every excel:_ value of the record, and also when the record has
        /// none.
        /// </summary>
        protected internal bool Vo(ValueRow record) {
            int count = record.Gu("excel:_");
            for (int i = 0; (i < count); i++) {
                string value = record.TS("excel:_", i);
                if ((bh.GX(value) == false)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets up ckg for a GET read. It pulls positional values from the JSON field that o()
        /// picks for the render option, under the excel prefix.
        /// </summary>
        protected internal void C() {
            ckg.TG("useIndexParentNodes", "true");
            ckg.TG("repeatelementxpath", "/json");
            ckg.TG("repeatelementxpath", ((("/json/" + o(cku)) + "[i]")));
            ckg.TG("pushprefix", "excel");
            ckg.TG("requesttype", "GET");
            ckg.TG("usevectoritem", "true");
        }

        /// <summary>
        /// Maps one returned record's positional excel:_ values onto named columns and sets its Id.
        /// It returns false when no column received a value, so the caller can drop blank rows.
        /// </summary>
        protected internal bool g(ValueRow record, int index, int rowId, int offset) {
            bool empty = true;
            bool result = true;
            if (cko) {
                for (int i = 0; (i < ckj.J()); i++) {
                    EvdeFen.Sql.ColumnInfo column = ckj.W(i);
                    string columnIndex = column.GetExtraInfo("other:ColumnIndex");
                    // Columns without a numeric ColumnIndex of 0 or more are skipped in header
                    // mode; in the branch below they are set to null instead.
                    if (((bh.WB(columnIndex)
                                && (bh.yk(columnIndex) > -1))
                                == false)) {
                        continue;
                    } string cell = record.TS("excel:_", bh.yk(columnIndex));
                    string value = FormatColumnValue(column, cell);
                    if ((bh.GX(value) == false)) {
                        value = ConvertValue(column, value);
                        record.TG(column.GetColumnName(), value);
                        empty = false;
                    }
                }
                // In header mode an Id is always written: rowId when positive, otherwise index +
                // offset. For example, index 0 and offset 2 give "2".
                int id =
                    ((rowId > 0)
                    ? (rowId)
                    : ((index + offset)));
                record.TG("Id", bh.yP(id));
                result = (!empty);
            } else {
                for (int i = 0; (i < ckj.J()); i++) {
                    EvdeFen.Sql.ColumnInfo column = ckj.W(i);
                    string columnIndex = column.GetExtraInfo("other:ColumnIndex");
                    if (((bh.WB(columnIndex)
                                && (bh.yk(columnIndex) > -1))
                                == false)) {
                        record.TG(column.GetColumnName(), ((string) null));
                    } else {
                        string cell = record.TS("excel:_", bh.yk(columnIndex));
                        string value = FormatColumnValue(column, cell);
                        if ((bh.GX(value) == false)) {
                            value = ConvertValue(column, value);
                            record.TG(column.GetColumnName(), value);
                            empty = false;
                        }
                    }
                }
                // In the no-header branch an Id is written only for non-empty rows, and rowId is
                // used only when the table carries no range.
                if ((empty == false)) {
                    if (((rowId > 0)
                                && !ckv)) {
                        record.TG("Id", ("" + rowId));
                    } else {
                        record.TG("Id", ("" + ((index + offset))));
                    }
                } else {
                    result = false;
                }
            } return result;
        }

        /// <summary>
        /// Picks a number-format kind from the column type code, with d as the default, u for code
        /// 6 and c for code 7. Default-kind columns whose format is General return their text
        /// unchanged; all others are reformatted by CellNumberFormats.p.
        /// </summary>
        private string FormatColumnValue(EvdeFen.Sql.ColumnInfo column, string value) {
            string kind = CellNumberFormats.wt.d;
            if ((column.GetDataType() == 6)) {
                kind = CellNumberFormats.wt.u;
            } else if ((column.GetDataType() == 7)) {
                kind = CellNumberFormats.wt.c;
            }string result;
            if ((bh.GF(kind, CellNumberFormats.wt.d)
                        && bh.GF(column.GetExtraInfo("OTHER:COLUMNFORMAT"), "General"))) {
                result = value;
            } else {
                result = CellNumberFormats.p(kind, column.GetExtraInfo("OTHER:COLUMNFORMAT"), value, false);
            }
            return result;
        }

        /// <summary>
        /// Runs a post-conversion by column type: code 5 goes through ConvertSerialDate, code 17
        /// through ConvertTime, and columns whose CalculatedDataType is Currency go through bh.yo.
        /// Any other value is returned unchanged.
        /// </summary>
        private string ConvertValue(EvdeFen.Sql.ColumnInfo column, string value) {
            string result =
                ((column.GetDataType() == 5)
                ? (ConvertSerialDate(value))
                : (((column.GetDataType() == 17)
                ? (ConvertTime(value))
                : ((((bh.GX(value) == false)
                && bh.GF(column.GetExtraInfo("other:CalculatedDataType"), "Currency"))
                ? (bh.yo(value))
                : (value))))));
            return result;
        }

        /// <summary>
        /// Treats the value as a day count, floored and parsed with the invariant culture, and adds
        /// that many days to 1899-12-30. For example, "45000.75" adds 45000 days. Text that does
        /// not parse as a number is returned unchanged.
        /// </summary>
        private string ConvertSerialDate(string value) {
            int days;
            try {
                days = (int) Math.Floor(double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            } catch (System.FormatException) {
                string unchanged = value;
                return unchanged;
            } mh date = mh.l("1899-12-30");
            date.i(days);
            string result = date.ToString();
            return result;
        }

        /// <summary>
        /// Returns the value unchanged when mh.J accepts it. Otherwise it reads the value as a
        /// fraction of a day and formats it as hours:minutes:seconds.millis, with hours not wrapped
        /// at 24. For example, 0.5 gives 43200000 ms, which is "12:00:00.000", and 1.5 gives
        /// "36:00:00.000". A value that cannot be read, or that reads as -1, gives null.
        /// </summary>
        private string ConvertTime(string value) {
            double days;
            try {
                mh.J(value, "");
                mh.J(value, "");
                return value;
            } catch (ProviderException) {
                try {
                    days = bh.p(value, -1d);
                    if (days == -1d) {
                        return null;
                    }
                } catch (ProviderException) {
                    return null;
                }
                double millis = Math.Round(days * 86400000d);
                double hours = Math.Floor(millis / 3600000d);
                double minutes = Math.Floor(millis / 60000d) % 60d;
                double seconds = Math.Floor(millis / 1000d) % 60d;
                string millisText = string.Format("{0:000}", millis % 1000d);
                if (bh.Gr(millisText, "1000")) {
                    seconds++;
                    millisText = "";
                }
                return ((hours < 10d) ? "0" : "") + (int) hours + ":" + ((minutes < 10d) ? "0" : "") + (int) minutes
                    + ":" + ((seconds < 10d) ? "0" : "") + (int) seconds
                    + "." + millisText;
            }
        }

        /// <summary>
        /// Appends the /Range(address=...) segment for a read or write. A positive rowId selects
        /// one row, then an explicit address is used, lowercased, and otherwise a block from the
        /// first row to endColumn and endRow. With a header, the block starts at row ckp: ckp 1,
        /// "D" and "50" give A1:D50. Without a header, it starts at A1.
        /// </summary>
        protected internal void H(pEZ url, string address, int rowId, string endColumn, string endRow, EvdeFen.Sql.ColumnInfo column) {
            if (cko) {
                if (rowId > 0) {
                    url.cG(BuildRowRange(rowId));
                    // rowId is also stored in the settings so that later steps can read it.
                    ckg.TG("rowId", ("" + rowId));
                } else if (bh.GX(address) == false) {
                    url.cG("/Range(address='").cG(address.ToLower()).cG("')");
                } else {
                    url.cG("/Range(address='A").cG((object) ckp).cG(":").cG(endColumn).cG(endRow).cG("')");
                }
            } else if (rowId > 0) {
                if (bh.GX(endColumn) == false) {
                    url.cG("/Range(address='").cG("a").cG((object) rowId).cG(":").cG(endColumn).cG((object) rowId).cG("')");
                } else {
                    // When no end column is given, the last column letter comes from the
                    // columncount extra info through CellRange.l, with 0 passed as the fallback.
                    string lastColumn = CellRange.l(bh.H(column.GetExtraInfo("other:columncount"), 0));
                    url.cG("/Range(address='").cG("a").cG((object) rowId).cG(":").cG(lastColumn).cG((object) rowId).cG("')");
                }
            } else if (bh.GX(address) == false) {
                url.cG("/Range(address='").cG(address.ToLower()).cG("')");
            } else {
                url.cG("/Range(address='");
                url.cG("A1:");
                url.cG(endColumn).cG(endRow).cG("')");
            }
        }

        /// <summary>
        /// Addresses columns a through z of one row. For example, row 5 gives
        /// /Range(address='a5:z5').
        /// </summary>
        private string BuildRowRange(int rowId) {
            string range = "/Range(address='a" + rowId +
                           ":z" + rowId + "')";
            return range;
        }

        /// <summary>
        /// Attaches the externalToken request value. The tenant comes from the table's tenantId
        /// extra info or, when there is no table, from the request's externalTenantId. A token is
        /// fetched only when a tenant id is present; otherwise null is set.
        /// </summary>
        protected internal void p(ValueRow request, EvdeFen.Sql.TableInfo table) {
            string tenantId = null;
            string token = null;
            if (table != null) {
                tenantId = table.GetExtraInfo("other:tenantId");
            } else {
                tenantId = request.GV("externalTenantId");
            }
            if (bh.GX(tenantId) == false) {
                token = Vx(tenantId);
            }
            request.TG("externalToken", token);
        }

        protected internal string Vx(string tenantId) {
            string token = v(tenantId, null, false);
            return token;
        }

        /// <summary>
        /// Returns an access token for a tenant and scope, cached in connection values under
        /// externalIdToData. The cache key joins the tenant and scope with a colon; for example,
        /// tenant t1 and scope s give "t1:s". Each cache entry holds the token, its issue time and
        /// its expires_in value. The map is written back after every call.
        /// </summary>
        protected internal string v(string tenantId, string scope, bool useAlternateStore) {
            tenantId = bh.GO(tenantId, "common");
            scope = bh.GO(scope, "");
            string cacheKey = tenantId + ":" + scope;
            // useAlternateStore chooses which connection-value store, hf.aN or hf.ax, holds the
            // cache.
            ConnectionValues store = (useAlternateStore ? hf.aN(ckh) : hf.ax(ckh));
            pEs tokens = ((pEs)(hf.XL(store, "externalIdToData")));
            if ((tokens == null)) {
                tokens = new pEs();
            } string[] tokenData;
            if (!tokens.ContainsKey(cacheKey)) {
                tokenData = RequestExternalToken(tenantId, scope);
            } else {
                tokenData = ((string[])(tokens.cG(cacheKey)));
                tokenData = RefreshIfExpired(tenantId, tokenData, scope);
            } tokens.y(cacheKey, tokenData);
            hf.FP(store, "externalIdToData", tokens);
            string token = tokenData[0];
            return token;
        }

        /// <summary>
        /// Adds the cached expires_in to the issue time through mh.ee and requests a new token when
        /// eG reports the result as earlier than now. expires_in has to parse as an int, or
        /// int.Parse throws.
        /// </summary>
        private string[] RefreshIfExpired(string tenantId, string[] tokenData, string scope) {
            string issuedAt = tokenData[1];
            string expiresIn = tokenData[2];
            mh expiry = mh.l(issuedAt);
            expiry.ee(int.Parse(expiresIn));
            if ((expiry.eG(mh.K()) < 0)) {
                tokenData = RequestExternalToken(tenantId, scope);
            } string[] result = tokenData;
            return result;
        }

        /// <summary>
        /// Requests a new token from the tenant's endpoint, built from XAG.M[1]. Client credentials
        /// use the client_credentials grant; otherwise a refresh token is used. It returns the
        /// access token, the current time as the issue time, and expires_in.
        /// </summary>
        private string[] RequestExternalToken(string tenantId, string scope) {
            AG oauthSettings = hf.at(N);
            string tokenUrlFormat = XAG.M[1];
            oauthSettings.Iq(bh.Ub(tokenUrlFormat, new string[] { tenantId }));
            oauthSettings.VY("application/x-www-form-urlencoded");
            oauthSettings.Ik("client_id,client_secret,refresh_token");
            oauthSettings.VD(true);
            oauthSettings.Ip("access_token,refresh_token");
            oauthSettings.Vu(true);
            AD tokenRequest = new AD(oauthSettings);
            ValueRow oauthProperties = ckh.GR();
            hf.H(oauthProperties, (EvdeFen.Sql.IDataConnection) N);
            if (bh.GU(oauthProperties.GV("IsEvdeFenApp"), false)) {
                oauthProperties.TG("UseEvdeFenCallback", "true");
            }
            pZC.D(N, oauthProperties, XAZ.Q, XAZ.O, "http://localhost:33333");
            string clientId = oauthProperties.GV("client_id");
            string clientSecret = oauthProperties.GV("client_secret");
            string jwtCert = N.GetConnectionProperty("oauthjwtcert");
            string refreshToken = oauthProperties.GV("refresh_token");
            bool isClientCredentials = bh.GF(N.GetConnectionProperty("oauthgranttype"), "CLIENT") || bh.GF(N.GetConnectionProperty("authscheme"), "azureServicePrincipal");
            // A client id is always required, plus either a secret or a JWT certificate; a refresh
            // token is needed as well unless client credentials are used.
            bool hasCredentials = !bh.GX(clientId)
                && (!bh.GX(clientSecret) || !bh.GX(jwtCert))
                && (isClientCredentials || !bh.GX(refreshToken));
            if (!hasCredentials) {
                throw OperationErrors.r("500", "The connection properties [{0}] are required to preform this operation.", new object[] { isClientCredentials ? "OAuthClientId, OAuthClientSecret" : "OAuthClientId, OAuthClientSecret, OAuthRefreshToken" });
            }
            tokenRequest.s("client_id", clientId);
            if (isClientCredentials) {
                tokenRequest.s("grant_type", "client_credentials");
            } else {
                tokenRequest.s("prompt", "select_account");
                tokenRequest.s("grant_type", "refresh_token");
                tokenRequest.s("refresh_token", refreshToken);
            }
            // Setting the oauthjwtcert property switches from sending the secret to sending a
            // signed client assertion.
            if (bh.GX(jwtCert)) {
                tokenRequest.s("client_secret", clientSecret);
            } else {
                tokenRequest.s("client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");
                tokenRequest.s("client_assertion", BuildClientAssertion(clientId, tenantId));
            }
            if (!bh.GX(scope)) {
                tokenRequest.s("scope", scope);
            }
            string response = "";
            // tokenRequest.v() runs in the finally block even when the POST fails, and a
            // ProviderException is rethrown with code 500 and its message text.
            try {
                try {
                    response = new Aj().P(tokenRequest, "POST");
                } catch (ProviderException ex) {
                    throw new ProviderException("500", bh.Wr(ex));
                }
            } finally {
                tokenRequest.v();
            }
            G json = new G();
            json.F("StringProcessingOptions=3");
            json.w(response);
            json.v("/json/access_token");
            string accessToken = json.e();
            string issuedAt = Convert.ToString(mh.K());
            json.v("/json/expires_in");
            string expiresIn = json.e();
            string[] result = new string[] { accessToken, issuedAt, expiresIn };
            return result;
        }

        /// <summary>
        /// Builds the client assertion as header, claims and signature joined by dots. The store
        /// path, the subject and a positive store type are required before any signing is
        /// attempted; the store password is passed through without being checked.
        /// </summary>
        private string BuildClientAssertion(string clientId, string tenantId) {
            int storeType = bh.WP(ckg.GV("jwt_cert_store_type"));
            string store = ckg.GV("jwt_cert_store");
            string storePassword = ckg.GV("jwt_cert_store_password");
            string subject = ckg.GV("jwt_cert_subject");
            if (bh.GX(store) || bh.GX(subject) || storeType <= 0)
            {
                throw SignInErrors.b("OAuthException", "The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", new object[0]);
            }
            string header = bh.Gf(BuildJwtHeader());
            string claims = bh.Gf(BuildJwtClaims(clientId, tenantId));
            string signature = bh.Gj(SignJwt(header + "." + claims, storeType, store, storePassword, subject));
            string assertion = header + "." + claims + "." + signature;
            return assertion;
        }

        private string BuildJwtHeader() {
            XA header = new XA();
            header.p("json/typ", "JWT", pU<pk>.G);
            header.p("json/alg", "RS256", pU<pk>.G);
            header.p("json/x5t", XAs.s(N), pU<pk>.G);
            string result = header.ToString();
            return result;
        }

        /// <summary>
        /// Builds the assertion claims with the client id as both issuer and subject, the tenant's
        /// token endpoint as audience, exp set 3600 above iat, and jti taken from bh.b().
        /// </summary>
        private string BuildJwtClaims(string clientId, string tenantId) {
            XA claims = new XA();
            long issuedAt = mh.K().AJ();
            long expiresAt = issuedAt + 3600L;
            claims.p("json/aud", "https://login.microsoftonline.com/" + tenantId + "/oauth2/token", pU<pk>.G);
            claims.p("json/iss", clientId, pU<pk>.G);
            claims.p("json/iat", "" + issuedAt, pU<pk>.C);
            claims.p("json/exp", "" + expiresAt, pU<pk>.C);
            claims.p("json/sub", clientId, pU<pk>.G);
            claims.p("json/nbf", "" + mh.K().AJ(), pU<pk>.G);
            claims.p("json/jti", bh.b(), pU<pk>.G);
            string result = claims.ToString();
            return result;
        }

        /// <summary>
        /// Runs the signer steps in a fixed order: configure, load the key from the store, feed the
        /// content bytes, finish, then read the signature.
        /// </summary>
        private static byte[] SignJwt(string content, int storeType, string store, string storePassword, string subject) {
            mmO signer = new mmO((mmf) null, new object());
            signer.C(2);
            signer.p(storeType, store, storePassword, subject);
            signer.K(bh.WL(content));
            signer.H();
            byte[] signature = signer.t();
            return signature;
        }

        /// <summary>
        /// Pairs a map of rows keyed by row number with their bounding range. The range is computed
        /// once in the constructor, so later changes to the map are not reflected in it.
        /// </summary>
        public sealed class RowRange {
            private CellRange range;
            private AZf<int, WorksheetOperationBase.SheetRow> rows;

            public RowRange(AZf<int, WorksheetOperationBase.SheetRow> rows) {
                this.rows = rows;
                ComputeRange(rows);
            }

            public CellRange p() {
                CellRange result = range;
                return result;
            }

            /// <summary>
            /// Builds an address from column A of startRow to the range's U() column at startRow +
            /// rowCount. For example, 2, 10 and "D" give "A2:D12".
            /// </summary>
            public string U(int startRow, int rowCount) {
                string address = "A";
                address = address + startRow;
                address += ":";
                address = address + range.U() + (startRow + rowCount);
                string result = address;
                return result;
            }

            public AZf<int, WorksheetOperationBase.SheetRow> y() {
                AZf<int, WorksheetOperationBase.SheetRow> result = this.rows;
                return result;
            }

            /// <summary>
            /// Takes the first key enumerated as the start row and the last as the end row, so the
            /// map must enumerate keys in ascending order for the bounds to be right. The column
            /// bounds start from the first row and widen to the smallest first column and largest
            /// last column across all rows.
            /// </summary>
            private void ComputeRange(AZf<int, WorksheetOperationBase.SheetRow> rows) {
                int position = 0;
                int count = rows.H();
                range = new CellRange();
                foreach (int rowId in rows.Keys) {
                    WorksheetOperationBase.SheetRow row = rows.Xk(rowId);
                    if (position == 0) {
                        range.C(rowId);
                        range.K(row.g());
                        range.n(row.J());
                    }
                    if (position == count - 1) {
                        range.A(rowId);
                    }
                    if (row.g() < range.p()) {
                        range.K(row.g());
                    }
                    if (row.J() > range.r()) {
                        range.n(row.J());
                    }
                    position++;
                }
            }
        }

        /// <summary>
        /// One sheet row: its row id and its cells. The column bounds come from the first and last
        /// cells, so the cells must be in ascending column order; both bounds stay -1 when there
        /// are no cells.
        /// </summary>
        public sealed class SheetRow {
            private int id;
            private pET<WorksheetOperationBase.SheetCell> cells;
            private int firstColumn = -1;
            private int lastColumn = -1;

            public SheetRow(int id, pET<WorksheetOperationBase.SheetCell> cells) {
                this.id = id;
                this.cells = cells;
                SetColumnBounds(cells);
            }

            public int F() {
                int result = id;
                return result;
            }

            public pET<WorksheetOperationBase.SheetCell> x() {
                pET<WorksheetOperationBase.SheetCell> result = cells;
                return result;
            }

            public int g() {
                int result = firstColumn;
                return result;
            }

            public int J() {
                int result = lastColumn;
                return result;
            }

            private void SetColumnBounds(pET<WorksheetOperationBase.SheetCell> cells) {
                if (cells.y() > 0) {
                    firstColumn = cells.b(0).l;
                    lastColumn = cells.b(cells.y() - 1).l;
                }
            }
        }

        /// <summary>
        /// One cell: the column index in l, the value text in j (null for an unset cell) and the
        /// column metadata in O, whose type code FormatValue uses.
        /// </summary>
        public sealed class SheetCell {
            public int l;
            public string j;
            public EvdeFen.Sql.ColumnInfo O;

            public SheetCell(int columnIndex, string value, EvdeFen.Sql.ColumnInfo column) {
                l = columnIndex;
                j = value;
                this.O = column;
            }
        }

        /// <summary>
        /// Holds three strings. Note that the accessors do not follow the constructor order: J
        /// returns the first, b the second and n the third.
        /// </summary>
        public sealed class ColumnSpec {
            private string first;
            private string second;
            private string third;

            public ColumnSpec(string first, string second, string third) {
                this.first = first;
                this.second = second;
                this.third = third;
            }

            public string n() {
                string result = this.third;
                return result;
            }

            public string J() {
                string result = first;
                return result;
            }

            public string b() {
                string result = second;
                return result;
            }
        }
    }
}
