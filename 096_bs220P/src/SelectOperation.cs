/*
 * Builds a paged GET request for one table and reshapes each Record that comes back. GF checks the
 * statement and derives the URL, json paths and element maps from table and column metadata. It
 * also fills the lookups (column ids, object and template locations, folder workspaces) and starts
 * an ApiCallOperation through dcx.et, passing this instance as the hD argument. Gh handles each
 * row: it drops a header row, aliases cell columns or copies criteria values, and counts rows to
 * write a rows@next value of the form "next page|row offset|url". It then fills parent, folder and
 * workspace fields before dcx.PK(), and GF resumes paging from a rows@next value in that same
 * form.
 */
using System;
using System.Collections;
using EvdeFen.Sql;

namespace bs220P
{
    #region SelectOperation Class
    
	internal class SelectOperation : SmartsheetOperationBase , eD, hD
    {
        #region Structures
        
        /// <summary>
        /// Pairs a lowercased column name (B) with the value found for it in the statement
        /// criteria. When no object type is set, Gh writes P into column B of every row.
        /// </summary>
        public sealed class CriteriaValue
        {
            public string B;
		
            public string P;

            public CriteriaValue(string name, string value)
            {
                this.B = name;
            
                this.P = value;
            }
        }

        #endregion
        
        #region Private Fields
        /// <summary>
        /// Filled in GF only for path-parameter columns that pass the path check. Gh applies the
        /// entries to every row.
        /// </summary>
        private Cgn<CriteriaValue> criteriaValues = new Cgn<CriteriaValue>();
        /// <summary>
        /// Stays YN.B unless the table has an OTHER:OBJECTTYPE. It is then YN.Q for "reports" and
        /// YN.P for any other type, which makes MapCells read _virtualcolumnid or _columnid.
        /// </summary>
        private YN objectKind = YN.B;
        /// <summary>
        /// Maps OTHER:COLUMNID values to lowercased column names; MapCells uses it to name cells.
        /// </summary>
        private CxL columnIds = new CxL();
        /// <summary>
        /// Counts the non-header rows seen by this operation; UpdatePaging compares it with
        /// pageSize.
        /// </summary>
        private int rowCount = 0;
        /// <summary>
        /// Rows before the current page: 0 at the start, or the offset restored from rows@next.
        /// </summary>
        private int rowOffset = 0;
        private int pageNumber = 1;
        /// <summary>
        /// Built from the first row by MapCells and reused for later rows. It maps a cell key such
        /// as cells_0_value to a column name.
        /// </summary>
        private CxL cellMap;
        private int pageSize;
        /// <summary>
        /// Stays -1 until SetAttachmentParent looks up the parenttype and parentid positions on the
        /// first row.
        /// </summary>
        private int parentTypeIndex = -1;
        private int parentIdIndex = -1;
        /// <summary>
        /// Empty until the first attachment row arrives, then cached for the rest.
        /// </summary>
        private string sheetId = "";
        private string url = "";
        private bool isAttachments = false;
        private bool isSheets = false;
        private bool isReports = false;
        private bool isTemplates = false;
        private bool isFolders = false;
        private bool useHome = false;
        /// <summary>
        /// Keyed by view id; each entry holds the folder id at index 0 and the workspace id at
        /// index 1.
        /// </summary>
        private CxL objectLocations = new CxL();
        /// <summary>
        /// Gh reads it with the same two-slot layout as objectLocations.
        /// </summary>
        private CxL templateLocations = new CxL();
        private CxL folderWorkspaces = new CxL();
        private ColumnInfo[] columns;
        /// <summary>
        /// Set only when useHome is on for folders, reports or sheets. MapHomeObject puts it in
        /// front of column names.
        /// </summary>
        private string homePrefix;
        private bool hasHeader;
        #endregion

        #region SelectOperation Methods

        /// <summary>
        /// Must run before any row arrives, because it sets pageSize, columns, the flags and the
        /// lookups that Gh reads. It ends by starting the request, so every setting the request
        /// needs is placed on m first.
        /// </summary>
        public void GF(OperationContext statement)
        {
            this.I(statement);
            this.a(statement);
            if (this.dda.GetStatementType() == StatementType.CREATEVIEW || this.dda.GetStatementType() == StatementType.ALTERVIEW)
            {
                throw new ProviderException("500", "Only Tables can be used as DDL targets.");
            }
            this.url = this.ddb;
            // 500 is the fallback. The value is used both as the pageSize query argument and as
            // the row count at which UpdatePaging writes rows@next.
            this.pageSize = WK.hP(this.m.Pi("PageSize"), 500);
            this.hasHeader = WK.hB(this.dcw.GetConnectionProperty("header"), false);
            TableInfo table = this.dcy.B();
            this.columns = this.dcy.g().k();
            this.useHome = this.dcy.Y();
            // Decides which cell field MapCells prefers: true picks cells_N_value, false picks
            // cells_N_displayvalue.
            this.ddc = WK.hB((this.dcw.GetConnectionProperty("hideformattingcharacters")), false);
            string jsonPath, subJsonPath = null;
            string[] next;
            this.isAttachments = WK.hf(this.ddd, "Info_Attachments");
            this.isSheets = WK.hf(this.ddd, "info_sheets");
            this.isReports = WK.hf(this.ddd, "info_reports");
            this.isTemplates = WK.hf(this.ddd, "Info_Templates");
            this.isFolders = WK.hf(this.ddd, "Info_Folders");
            // Only sheet and report listings load object locations. These come from the metadata
            // of every table with the matching object type.
            if (this.isSheets)
            {
                this.LoadObjectLocations("sheets");
            }
            else if (this.isReports)
            {
                this.LoadObjectLocations("reports");
            }
            // This branch reads rows at /json/rows; the else branch builds its URL and json path
            // from dcy pieces instead.
            if (WK.hq(table.GetExtraInfo("OTHER:OBJECTTYPE")) == false)
            {
                this.LoadColumnIds();
                this.objectKind = WK.hf(table.GetExtraInfo("OTHER:OBJECTTYPE"), "reports") ? YN.Q : YN.P;
                jsonPath = "/json/rows";
                // A first request builds the URL from scratch. With object type sheets, view 123
                // and pageSize 500, it appends sheets/123?pageSize=500&page=1 to ddb.
                if (WK.hq(this.m.Pi("rows@next")))
                {
                    this.url = this.url + table.GetExtraInfo("OTHER:OBJECTTYPE") + "/" + table.GetExtraInfo("OTHER:VIEWID");
                    this.url = this.url + "?pageSize=" + this.pageSize + "&page=1";
                    if (this.objectKind == YN.Q)
                    {
                        // The level argument is placed before page=, so ResumePaging, which cuts
                        // the URL right after page=, keeps it: ...?pageSize=500&level=L&page=1.
                        this.url = this.url.Replace("&page=1", "&level=" + this.dcw.GetConnectionProperty("ReportCompatibilityLevel") + "&page=1");
                    }
                }
                else
                {
                    next = WK.jP(this.m.Pi("rows@next"), "|");
                    this.ResumePaging(next);
                }
                this.m.tJ("elementmap:path", "/json/rows/id");
                this.m.tJ("elementmap:name", "rowid");
            }
            else
            {
                jsonPath = this.dcy.B(this.m.Pi("relativexpath"));
                if (WK.hq(this.m.Pi("rows@next")))
                {
                    this.url = this.url + this.dcy.n() + this.dcy.s();
                    // Only one of the three suffixes is appended, chosen by the WK.z checks on
                    // "?", "pageSize=" and "page=" in that order. Each suffix ends in page=1,
                    // which gives ResumePaging a page= to cut at.
                    if (!WK.z(this.url, "?", true))
                    {
                        this.url = this.url + "?pageSize=" + this.pageSize + "&page=1";
                    }
                    else if (!WK.z(this.url, "pageSize=", true))
                    {
                        this.url = this.url + "&pageSize=" + this.pageSize + "&page=1";
                    }
                    else if (!WK.z(this.url, "page=", true))
                    {
                        this.url = this.url + "&page=1";
                    }
                }
                else
                {
                    next = WK.jP(this.m.Pi("rows@next"), "|");
                    this.ResumePaging(next);
                }
                subJsonPath = this.dcy.O();
                ColumnInfo[] tableColumns = this.columns;
                // Each column takes at most one role in the else-if chain: aggregate path first,
                // then output name, then path parameter. A column with an aggregate path or output
                // name is therefore never recorded as a criteria value.
                for (int index = 0; index < tableColumns.Length; index++)
                {
                    string aggregatePath;
                    string outputName;
                    string columnName;
                    string criteriaValue;
                    bool isPathParameter;
                    ColumnInfo column;
                    CriteriaValue criteria;
                    column = tableColumns[index];
                    aggregatePath = column.GetExtraInfo("other:aggregatexpath");
                    outputName = column.GetExtraInfo("other:outputname");
                    columnName = column.GetColumnName().ToLower();
                    criteriaValue = IM.qD((EvdeFen.Sql.SqlExpression)this.dda.GetStatement().GetCriteria(), columnName);
                    isPathParameter = WK.hB(column.GetExtraInfo("OTHER:PATHPARAMETER"), false);
                    if (WK.hq(aggregatePath) == false)
                    {
                        IM.o(column, this.m, "other:aggregatexpath", "aggregatexpaths#", "aggregatenames#");
                    }
                    else if (WK.hq(outputName) == false)
                    {
                        IM.V("other:outputname", this.m, column, jsonPath);
                    }
                    else if (WK.hq(criteriaValue) == false && isPathParameter && WK.z("/" + this.dcy.n() + "/", "/" + criteriaValue + "/", true))
                    {
                        criteria = new CriteriaValue(columnName, criteriaValue);
                        this.criteriaValues.Add(criteria);
                    }
                }
                this.m.tJ("elementmap:path", "/json/totalCount");
                this.m.tJ("elementmap:name", "totalRowCount");
            }
            // When dcy.E() returns 0, a folder listing switches to the home parser. Otherwise
            // folder workspaces are read from other:foldersandworkspaces.
            if (this.isFolders && !this.useHome)
            {
                string foldersAndWorkspaces = this.m.Pi("other:foldersandworkspaces");
                // The assignment inside the test both updates useHome and picks the branch.
                if (!(this.useHome = (this.dcy.E() == 0)))
                {
                    this.folderWorkspaces = SmartsheetOperationBase.B(foldersAndWorkspaces);
                }
            }
            if (this.isTemplates)
            {
                string templateLocationList = this.m.Pi("other:templatelocations");
                if (!WK.hq(templateLocationList))
                {
                    this.templateLocations = SmartsheetOperationBase.H(templateLocationList);
                }
            }
            // homePrefix follows the first flag set, in the order folders, reports, sheets; if
            // none is set it stays unset.
            if (this.useHome)
            {
                this.m.tP("useJsonHomeParser", "true");
                if (this.isFolders)
                {
                    this.homePrefix = "folders";
                }
                else if (this.isReports)
                {
                    this.homePrefix = "reports";
                }
                else if (this.isSheets)
                {
                    this.homePrefix = "sheets";
                }
            } 
            // Set after both branches; where the answer holds no totalRowCount (a list's pages),
            // the reader keeps the value the earlier totalCount path gave.
            this.m.tJ("elementmap:path", "/json/totalRowCount");
            this.m.tJ("elementmap:name", "totalRowCount");
            this.m.tP("jsonPath", jsonPath);
            this.m.tP("subJsonPath", subJsonPath);
            this.m.tP("url", this.url);
            this.m.tP("requesttype", "GET");
            // isinfo is passed as the string form of WK.q's result on the table name with "Info_".
            this.m.tP("isinfo", (("" + WK.q(table.GetTableName(), "Info_", true))));
            this.dcx.et(((eD)(new ApiCallOperation())), this.m, ((hD)(this)));
        }

        /// <summary>
        /// Restores paging from rows@next split on "|": [0] is the next page number, [1] the row
        /// offset, [2] the previous URL. "2|500|base?pageSize=500&amp;page=1" gives pageNumber 2,
        /// rowOffset 500 and url base?pageSize=500&amp;page=2. The first "page=" match skips
        /// "pageSize=".
        /// </summary>
        private void ResumePaging(string[] next)
        {
            this.rowOffset = WK.hP(next[1], 0);
            this.pageNumber = WK.hP(next[0], 1);
            this.url = next[2].Substring(0, next[2].IndexOf("page=") + 5) + next[0];
            // The else branch of GF has no other LoadColumnIds call, so a resumed request of that
            // kind gets its column ids here.
            this.LoadColumnIds();
        }

        /// <summary>
        /// Only columns with an OTHER:COLUMNID get an entry. Names are lowercased, as in GF's
        /// criteria loop.
        /// </summary>
        private void LoadColumnIds()
        {
            ColumnInfo[] tableColumns = this.dcy.g().k();
            for (int index = 0; index < tableColumns.Length; index++)
            {
                ColumnInfo column = tableColumns[index];
                if (WK.hq(column.GetExtraInfo("OTHER:COLUMNID")) == false)
                {
                    this.columnIds.B(column.GetExtraInfo("OTHER:COLUMNID"), column.GetColumnName().ToLower());
                }
            }
        }

        /// <summary>
        /// Scans the table list that dcw.a returns for all-null filters. For each table of the
        /// requested type, its folderid and workspaceId are stored under its OTHER:VIEWID, and Gh
        /// later looks them up by row id.
        /// </summary>
        private void LoadObjectLocations(string objectType)
        {
            TableInfo[] tables;
            tables = this.dcw.a(((string)(null)), ((string)(null)), ((string)(null)), false).W();
            for (int index = 0; index < tables.Length; index++)
            {
                TableInfo table;
                table = tables[index];
                if (WK.hf(table.GetExtraInfo("OTHER:OBJECTTYPE"), objectType))
                {
                    this.objectLocations.B(table.GetExtraInfo("OTHER:VIEWID"), new string[] { table.GetExtraInfo("folderid"), table.GetExtraInfo("workspaceId") });
                }
            }
        }

        /// <summary>
        /// Returns null both for a missing key and for a key that holds null.
        /// </summary>
        private object GetValue(string key, System.Collections.Hashtable values)
        {
            return values[key];
        }

        /// <summary>
        /// values holds positions into items, so index is a boxed int; a null index yields null.
        /// </summary>
        private object GetItem(object index, System.Collections.ArrayList items)
        {
            if (index == null || (int)index > items.Count)
            {
                return null;
            }
            else
            {
                return items[(int)index];
            }
        }

        /// <summary>
        /// Adds or overwrites, so a column name can point to a new position on each row.
        /// </summary>
        private void SetValue(System.Collections.Hashtable values, string key, object value)
        {
            if (GetValue(key, values) == null)
            {
                values.Add(key, value);
            }
            else
            {
                values[key] = value;
            }
        }

        /// <summary>
        /// Called per returned row. The row's values table maps field names to positions in items,
        /// and both are written back before dcx.PK().
        /// </summary>
        public void Gh(Record row)
        {
            System.Collections.Hashtable values = row.PS();
            System.Collections.ArrayList items = row.Pd();
            // With header on, the row numbered "1" returns here, before counting, so it neither
            // reaches dcx.PK() nor counts toward pageSize.
            if ((this.hasHeader == true) && (row.Pi("rownumber") != null))
            {
                if (row.Pi("rownumber").Equals("1"))
                {
                    return;
                }
            }   
            if ((this.objectKind != YN.B))
            {
                this.MapCells(row, values, items);
            }
            else
            {
                foreach (CriteriaValue criteria in this.criteriaValues)
                {
                    row.tP(criteria.B, criteria.P);
                }
            }
            // Counting happens before the home filter, so rows that MapHomeObject rejects still
            // count toward the page.
            this.UpdatePaging(row);
            if (this.isAttachments)
            {
                this.SetAttachmentParent(row);
            }
            if (this.useHome)
            {
                // A rejected home row returns early and skips the write-back and dcx.PK().
                if (!this.MapHomeObject(row))
                {
                    return;
                }
            }
            else
            {
                // The three lookups are exclusive. A folder row matched in folderWorkspaces never
                // reaches the sheet, report or template fills.
                if (((this.isFolders && WK.hq(row.Pi("workspaceId"))) && (WK.hq(row.Pi("id"))==false)) && this.folderWorkspaces.ContainsKey(row.Pi("id")))
                {
                    row.tP("workspaceId", ((string)(this.folderWorkspaces.B(row.Pi("id")))));
                }
                else if (((this.isSheets || this.isReports) && (WK.hq(row.Pi("id"))==false)) && this.objectLocations.ContainsKey(row.Pi("id")))
                {
                    // folderid and workspaceId are each set only when WK.hq holds for the row's
                    // current value. location[0] is the folder and location[1] the workspace, as
                    // LoadObjectLocations stored them.
                    string[] location = (string[])(this.objectLocations.B(row.Pi("id")));
                    if (WK.hq(row.Pi("folderid")))
                    {
                        row.tP("folderid", location[0]);
                    }
                    if (WK.hq(row.Pi("workspaceId")))
                    {
                        row.tP("workspaceId", location[1]);
                    }
                }
                else if (((this.isTemplates && WK.hq(row.Pi("id"))==false) && this.templateLocations.ContainsKey(row.Pi("id"))))
                {
                    // Templates also apply WK.hq to the stored location parts, not only to the
                    // row's fields.
                    string[] location = (string[])(this.templateLocations.B(row.Pi("id")));
                    if (WK.hq(row.Pi("folderid")) && WK.hq(location[0]) == false)
                    {
                        row.tP("folderid", location[0]);
                    }
                    if (WK.hq(row.Pi("workspaceId")) && WK.hq(location[1])==false)
                    {
                        row.tP("workspaceId", location[1]);
                    }
                }
            }
            // values may have gained column aliases in MapCells, so it is written back along with
            // items.
            row.Jm(values);
            row.JF(items);
            this.dcx.PK();
        }

        /// <summary>
        /// The first row builds the mapping. For each cells_N_columnid (or _virtualcolumnid), from
        /// N=0 until one is missing, the item at its position is a column id, which columnIds turns
        /// into a name. That name is pointed at the cell's value position: if cells_0_columnid is
        /// at 7, items[7] is "123", columnIds["123"] is "status" and cells_0_displayvalue is at 9,
        /// then values["status"] becomes 9.
        /// </summary>
        private void MapCells(Record row, System.Collections.Hashtable values, System.Collections.ArrayList items)
        {
            if (this.cellMap == null)
            {
                this.cellMap = new CxL();
                int cellIndex = 0;
                string idSuffix = ((this.objectKind == YN.P) ? "_columnid" : "_virtualcolumnid");
                object columnIdIndex = this.GetValue((("cells_" + cellIndex) + idSuffix), values);
                while (columnIdIndex != null)
                {
                    object columnId = GetItem(columnIdIndex, items);
                    string columnName = ((string)columnIds.B(((string)columnId)));
                    string cellKey = (("cells_" + cellIndex) + (ddc ? "_value" : "_displayvalue"));
                    object cellIndexValue = this.GetValue(cellKey, values);
                    // Falls back to _value when the preferred key is missing; the key actually
                    // used is the one cellMap records.
                    if(cellIndexValue == null)
                    {
                        cellKey = (("cells_" + cellIndex) + "_value");
                        cellIndexValue = this.GetValue(cellKey, values);
                    }
                    object cellValue = this.GetItem(cellIndexValue, items);
                    if (cellValue != null && WK.hq(columnName) == false)
                    {
                        this.SetValue(values, columnName, cellIndexValue);
                    }
                    // cellMap records the key even when the first row's cell has no item, so later
                    // rows can still map that column.
                    if (WK.hq(columnName) == false)
                    {
                        if (cellValue != null)
                        {
                            this.SetValue(values, columnName, cellIndexValue);
                        }
                        this.cellMap.B(cellKey, columnName);
                    }
                    cellIndex++;
                    columnIdIndex = this.GetValue((("cells_" + cellIndex) + idSuffix), values);
                }
            }
            else
            {
                // Later rows reuse the first row's keys and re-point only the columns whose cell
                // key is present in that row.
                CxY keys = this.cellMap.g();
                while (keys.Jb())
                {
                    object key = keys.Jo();
                    object cellIndexValue = this.GetValue(((string)key), values);
                    if (cellIndexValue != null)
                    {
                        this.SetValue(values, ((string)this.cellMap.B(key)), cellIndexValue);
                    }
                }
            }
        }

        /// <summary>
        /// rows@next is written at most once, on the row where rowCount reaches pageSize, and only
        /// if rowOffset is still below totalRowCount. With pageSize 500, a resumed offset of 500
        /// and totalRowCount 1200, that row makes rowOffset 1000 and writes "3|1000|" followed by
        /// the page=2 URL.
        /// </summary>
        private void UpdatePaging(Record row)
        {
            this.rowCount++;
            if ((this.rowCount == this.pageSize))
            {
                this.rowOffset += this.rowCount;
                // -1 is the fallback for totalRowCount. When it applies, the test fails, because
                // rowOffset is already at least pageSize.
                int totalRowCount = WK.hP(row.tL("totalRowCount", 0), -1);
                if ((this.rowOffset < totalRowCount))
                {
                    row.tP("rows@next", ((this.pageNumber + 1) + "|" + this.rowOffset + "|" + this.url));
                }
            }
        }

        /// <summary>
        /// The parenttype and parentid positions are looked up once, and sheetId is cached from
        /// dcy.n() split on "/". SheetId is set on each row. The parent id goes to commentid for a
        /// comment parent, to rowid for a row parent, and to neither for any other type.
        /// </summary>
        private void SetAttachmentParent(Record row)
        {
            if (((this.parentTypeIndex != -1) && (this.parentIdIndex != -1)) == false)
            {
                this.parentTypeIndex = row.Jy("parenttype");
                this.parentIdIndex = row.Jy("parentid");
            }
            if (this.sheetId.Equals(""))
            {
                this.sheetId = WK.jP(this.dcy.n(), "/")[1];
            }
            row.tP("SheetId", this.sheetId);
            if (WK.hf(row.Pi(this.parentTypeIndex), "comment") == true)
            {
                row.tP("commentid", row.Pi(this.parentIdIndex));
            }
            else if (WK.hf(row.Pi(this.parentTypeIndex), "row") == true)
            {
                row.tP("rowid", row.Pi(this.parentIdIndex));
            }
        }

        /// <summary>
        /// A row passes only if it matches each active listing: isFolderObject for folders,
        /// sheets.id for sheets, reports.id for reports. A false result makes Gh drop the row. A
        /// passing row gets FolderId (except in folder listings) and WorkspaceId from folders.id
        /// and workspaces.id.
        /// </summary>
        private bool MapHomeObject(Record row)
        {
            if ((!this.isFolders || WK.hB(row.Pi("isFolderObject"), false)) && (!this.isSheets || WK.hq(row.Pi("sheets.id")) == false) && (!this.isReports || WK.hq(row.Pi("reports.id")) == false))
            {
                string folderId;
                folderId = row.Pi("folders.id");
                if (!this.isFolders && WK.hq(folderId) == false)
                {
                    row.tP("FolderId", folderId);
                }

                string workspaceId;
                workspaceId = row.Pi("workspaces.id");
                if (WK.hq(workspaceId) == false)
                {
                    row.tP("WorkspaceId", workspaceId);
                }

                ColumnInfo[] tableColumns = this.columns;
                for (int index = 0; index < tableColumns.Length; index++)
                {
                    ColumnInfo column;
                    string columnName;
                    string value;
                    column = tableColumns[index];
                    columnName = column.GetColumnName();
                    // Copies the prefixed home field into the column, keeping the column name's
                    // case; with prefix sheets, column name reads sheets.name.
                    value = row.Pi((this.homePrefix + "." + columnName));
                    if (WK.hq(value) == false)
                    {
                        row.tP(columnName, value);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Always returns null.
        /// </summary>
        public String GQ()
        {
            return null;
        }
    }
    #endregion
}
