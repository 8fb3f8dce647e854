/*
 * Builds schema metadata for a Smartsheet connection: one operation lists the columns of a table,
 * the other lists the tables. Both start an API call with themselves as the record handler, so
 * every returned record reaches Gh before the call returns. Only after that do they emit their own
 * rows, each made of dcx.Xh attributes and closed by dcx.PK. For a sheet or report, the columns
 * come from the column records of one request, optionally with sampled cell rows for type
 * detection; the two info tables instead read a .rsd definition. The table list turns each
 * home-listing record into a sheet or report row, and gathers templates and folders into two extra
 * info tables.
 */
using System;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Data.Common;
using System.ComponentModel;
using System.Security.Cryptography;
using bs220P;
using bs220P.a.b;
using System.Data.CData.Smartsheet;

namespace bs220P {
    //projection
    internal class ListColumnsOperation : SmartsheetOperationBase, eD, hD {
        /// <summary>
        /// One output column. Index is its position in the emitted schema, with 0 held by RowId,
        /// and Name may later gain a numeric suffix or be replaced by a header value.
        /// </summary>
        private sealed class ColumnInfo {
            public string Name;
            public string DataType;
            public string ColumnId;
            public int Index;
            public string TableName;
            public bool IsKey = false;
            public string Format;
            /// <summary>
            /// Set only for multi-select types, to MULTI_PICKLIST or MULTI_CONTACT; while empty,
            /// AddColumn writes no OTHER:ISMULTI attribute.
            /// </summary>
            public string MultiType;

            public ColumnInfo() {
            }

            public ColumnInfo(string name, string dataType, string columnId, int index, string tableName, bool isKey, string format) {
                Name = name;
                DataType = dataType;
                ColumnId = columnId;
                Index = index;
                TableName = tableName;
                IsKey = isKey;
                Format = format;
            }
        }

        private EvdeFen.Sql.TableInfo tableInfo = null;
        /// <summary>
        /// Columns keyed by lowercased final name; used to spot duplicate titles and as the source
        /// that AdjustTableSchema emits.
        /// </summary>
        private bs220P.CxL columns = new CxL();
        /// <summary>
        /// The same ColumnInfo objects keyed by column id (the virtual id for reports), so header
        /// mode can rename a column using the id that each cell carries.
        /// </summary>
        private bs220P.CxL columnsById = new CxL();
        /// <summary>
        /// Filled by O() from the definition file and emitted by W(); used only for the info
        /// tables.
        /// </summary>
        private RtV<TableDefinitionField> rsdFields = new RtV<TableDefinitionField>();
        /// <summary>
        /// Starts as Template and becomes Report or Sheet once the table info is loaded; it decides
        /// which id attributes are read from column and cell records.
        /// </summary>
        private SmartsheetOperationBase.YN objectType = YN.Template;
        private bool useSimpleNames = false;
        private bool rowScan = false;
        /// <summary>
        /// Stays true until the first cell record arrives; while it is true, AddColumn flags each
        /// column as coming from an empty sheet.
        /// </summary>
        private bool sheetEmpty = true;
        /// <summary>
        /// Together with firstRow, marks the first row of cells: the first cell's column id is
        /// kept, and seeing that id again means a second row has begun.
        /// </summary>
        private string firstColumnId = "";
        private bool firstRow = true;
        private string catalogName;
        private string schemaName;
        private string tableName;
        private bool header;

        public void GF(OperationContext a) {
            I(a);
            catalogName = dcw.GetCatalogName();
            schemaName = dcw.GetSchemaName();
            tableName = m.Pi("tablename");
            rowScan = WK.hf(m.Pi("TypeDetectionScheme"), "rowscan");
            useSimpleNames = WK.hB(m.Pi("UseSimpleNames"), false);
            ddc = WK.hB(dcw.GetConnectionProperty("hideformattingcharacters"), false);
            header = WK.hB(dcw.GetConnectionProperty("header"), false);
            // The info tables have no sheet behind them, so their columns come from the definition
            // file instead of an API call.
            if (WK.hf("Info_Folders", tableName) || WK.hf("Info_Templates", tableName)) {
                O();
                W();

            } else {
                //we need to make the table schema now. First we get the tableinfo like any other table.
                tableInfo = IM.D(a, m.Pi("tablename"), true);
                objectType = WK.hf(tableInfo.GetExtraInfo("OTHER:OBJECTTYPE"), "reports") ? YN.Report : YN.Sheet;
                //add the rowid.
                columns.B("rowid", new ColumnInfo("RowId", "string", "", 0, tableInfo.GetTableName(), true, ""));
                string url = ddb + tableInfo.GetExtraInfo("OTHER:OBJECTTYPE") + "/" + tableInfo.GetExtraInfo("OTHER:VIEWID");
                // Without row scanning only one row is requested and the jsonpath selects only
                // /json/columns, so Gh receives column records alone.
                string pagesize = rowScan ? m.Pi("RowScanDepth") : "1";
                m.tP("url", url + "?pageSize=" + pagesize + "&level=2&include=objectValue,format");
                m.tP("jsonpath", "/json/columns" + (rowScan ? ";/json/rows/cells" : ""));
                m.tP("requesttype", "GET");
                // Runs the request with this object as handler; each column or cell record goes
                // through Gh before the call returns, so the columns map and the sampled values
                // are complete afterwards.
                a.et(new ApiCallOperation(), m, this);

                // The collected columns are emitted in index order first. ToTop is then appended
                // last as a pseudo column; it is kept out of the columns map, so it takes part in
                // no duplicate-name check.
                AdjustTableSchema();
                ColumnInfo yJ = new ColumnInfo("ToTop", "boolean", null, 1, tableInfo.GetTableName(), false, "");
                AddColumn(yJ, true);
            }
        }

        /// <summary>
        /// Maps the table name to its definition file name, for example Info_Folders to
        /// Info_Folders.rsd; O() looks the name up here.
        /// </summary>
        public virtual Rzh<string, string> B() {
            Rzh<string, string> rzh = new Rzh<string, string>();
            rzh.n(tableName, tableName + ".rsd");
            return rzh;
        }

        /// <summary>
        /// Any exception while reading or parsing is swallowed. A missing or broken file therefore
        /// leaves rsdFields partly filled or empty, and W() then writes fewer rows or none.
        /// </summary>
        public virtual void O() {
            Rzh<string, string> rzzh = B();
            string text = rzzh.U(tableName);
            if (!WK.hq(text))
                try {
                    TableDefinitionReader oz = new TableDefinitionReader(dcw, null);
                    RtV<Record> items = oz.O(oz.x(text));
                    CxB<Record> ccxb = items.f();
                    try {
                        while (ccxb.MoveNext()) {
                            Record cUO = ccxb.get_Current();
                            //Only return the columns.
                            string eN3 = cUO.Pi("info:type");
                            // Only data and input items become fields; every other item in the
                            // definition is skipped.
                            if (eN3 != null && (Cxg.V(eN3, "data") || Cxg.V(eN3, "input"))) {
                                TableDefinitionField yJx = new TableDefinitionField(cUO.Pi("info:name"), tableName, schemaName, catalogName);
                                j(cUO, yJx);
                                rsdFields.Add(yJx);
                            }
                        }
                    } finally {
                        if (ccxb != null)
                            ccxb.Dispose();
                    }
                }
                catch (Exception) { }
        }

        /**
		 * Sets the columns in RsdField from the Record based off the field's meta data
		 *
		 * @param b containing meta data
		 * @param c object being populated with the information
		 */
        public virtual void j(Record b, TableDefinitionField c) {
            c.p = WK.hB(b.Pi("info:iskey"), false);
            c.L = WK.ha(b.Pi("info:datatype"), "string");
            c.t = WK.ha(b.Pi("info:description"), "");
            c.J = WK.hB(b.Pi("info:filterable"), false);
            c.V = WK.ha(b.Pi("other:internalname"), "");
            c.cyy = WK.ha(b.Pi("other:filtername"), "");
            c.cyz = WK.ha(b.Pi("other:aggregate"), "");
            // A missing column size becomes -1, which W() reads as unset and leaves out.
            c.G = WK.hP(b.Pi("info:columnsize"), -1);
            c.U = WK.hB(b.Pi("info:isreadonly"), false);
            c.cyu = WK.hB(b.Pi("info:required"), false);
            c.czb = WK.ha(b.Pi("info:references"), "");
            c.cza = WK.ha(b.Pi("info:values"), "");
            // The field is marked as input only when its type is input, not data.
            c.b = WK.hf(b.Pi("info:type"), "input");
            c.czc = WK.ha(b.Pi("info:precision"), "");
            c.Q = WK.ha(b.Pi("info:scale"), "");
            // Each other:* attribute is copied as-is, so that W() can write it back later as an
            // extra column under its own name.
            String[] array = b.Pr("other:*");
            for (int i = 0; i < array.Length; ++i) {
                String text = array[i];
                c.g(text, b.Pi(text));
            }
        }

        /**
		 * This method add the additional columns for our Rest socket that don't already
		 * I also take this opportunity to change the table names to their real name
		 * so that a maint request will generate the same filenames and seektable.
		 */

        public virtual void W() {
            RtV<TableDefinitionField> ccs = rsdFields;
            CxB<TableDefinitionField> ccxb = ccs.f();
            try {
                while (ccxb.MoveNext()) {
                    TableDefinitionField yJx = ccxb.get_Current();
                    // Only a non-empty name is replaced, so the field then carries the requested
                    // table name, the current schema and the current catalog.
                    if (!WK.hq(yJx.B())) {
                        yJx.Y(tableName);
                    }
                    if (!WK.hq(yJx.k())) {
                        yJx.W(dcw.GetSchemaName());
                    }
                    if (!WK.hq(yJx.T())) {
                        yJx.R(dcw.GetCatalogName());
                    }
                    //Additional RSD Columns
                    dcx.Xh("TableName", yJx.B());
                    dcx.Xh("BaseSchemaName", yJx.k());
                    dcx.Xh("BaseCatalogName", yJx.T());
                    dcx.Xh("IsKey", yJx.I() + "");
                    dcx.Xh("IsReadOnly", yJx.Y() + "");
                    dcx.Xh("IsRequired", yJx.s() + "");
                    dcx.Xh("IsHidden", yJx.CY() + "");
                    dcx.Xh("ColumnName", yJx.W());
                    dcx.Xh("DataTypeName", yJx.q());
                    dcx.Xh("IsPseudoColumn", yJx.f() + "");
                    //Additional Columns for us
                    dcx.Xh("other:internalname", yJx.E());
                    dcx.Xh("other:filterable", yJx.z() + "");
                    dcx.Xh("other:filtername", yJx.CA());
                    dcx.Xh("other:aggregate", yJx.CC());
                    dcx.Xh("Description", yJx.CP());
                    dcx.Xh("Values", yJx.C());
                    dcx.Xh("References", yJx.O());
                    dcx.Xh("NumericPrecision", yJx.Cs());
                    dcx.Xh("NumericScale", yJx.CO());
                    // -1 is the default from j, so ColumnSize is written only when the definition
                    // supplied a size.
                    if (yJx.CI() > -1) {
                        dcx.Xh("ColumnSize", yJx.CI() + "");
                    }
                    // The extra attributes that j gathered from other:* follow the fixed ones,
                    // each written under its own name.
                    CxY ccm = yJx.Cr().g();
                    while (ccm.Jb()) {
                        String text = (String)ccm.Jo();
                        dcx.Xh(text, (String)yJx.Cr().B(text));
                    }
                    // Closes the output row; each field yields exactly one row.
                    dcx.PK();

                }
            } finally {
                if (ccxb != null)
                    ccxb.Dispose();
            }

        }

        /// <summary>
        /// Called by the API operation for each record. Column records become ColumnInfo entries,
        /// and any other record is treated as a cell and passed to AddCellValue.
        /// </summary>
        public void Gh(Record cUO) {
            string eN = cUO.Pi("json:repeatelementname");
            if (WK.hf(eN, "columns")) {
                // Reports identify columns by virtualId and sheets by id; AddCellValue reads the
                // matching columnId or virtualColumnId from cells.
                string eN1 = objectType == YN.Sheet ? cUO.Pi("id") : cUO.Pi("virtualId");
                ColumnInfo lesfColumn = new ColumnInfo();
                string text = useSimpleNames ? WK.Fn(cUO.Pi("title")) : cUO.Pi("title");
                string text1 = cUO.Pi("type");
                lesfColumn.Name = text;
                lesfColumn.DataType = SmartsheetOperationBase.E(text1);
                if (WK.hf(text1, "MULTI_PICKLIST") || WK.hf(text1, "MULTI_CONTACT_LIST")) {
                    lesfColumn.MultiType = WK.hf(text1, "MULTI_PICKLIST") ? "MULTI_PICKLIST" : "MULTI_CONTACT";
                }
                lesfColumn.ColumnId = eN1;
                // API indices start at 0 and slot 0 is RowId, so an API index of 2 gives Index 3.
                lesfColumn.Index = WK.hP(cUO.Pi("index"), 0) + 1;
                lesfColumn.TableName = tableInfo.GetTableName();

                lesfColumn.Format = GetFormat(text1, cUO.Pi("format"));

                //This is an extra field that contains the original Column Names to use to Write the XML back to the server. I can't add the column before this because the schema gets sent to the command.
                dcu.n(eN1, text);
                // Both maps hold the unsuffixed title and the raw type per column id; AddCellValue
                // reads them back to key the sampled values.
                dcv.n(eN1, text1);

                columnsById.B(eN1, lesfColumn);
                String lowerCase = lesfColumn.Name.ToLower();
                // Duplicate titles, compared after lowercasing, take the first free numeric
                // suffix. Three columns titled Status become Status, Status_1 and Status_2.
                if (columns.ContainsKey(lowerCase)) {
                    for (int i = 1; true; i++) {
                        if (!columns.ContainsKey(lowerCase + "_" + i)) {
                            lesfColumn.Name = lesfColumn.Name + "_" + i;
                            columns.B(lesfColumn.Name.ToLower(), lesfColumn);
                            break;
                        }
                    }
                } else {
                    columns.B(lesfColumn.Name.ToLower(), lesfColumn);
                }
            } else {
                sheetEmpty = false;
                AddCellValue(cUO, objectType);
            }
        }

        private void AddCellValue(Record a, SmartsheetOperationBase.YN b) {
            string columnIdName = (b == YN.Sheet) ? a.Pi("columnId") : a.Pi("virtualColumnId");
            // With hideformattingcharacters set the raw value is used, otherwise the display
            // value; in both cases an empty result falls back to the raw value.
            string text = ddc ? a.Pi("value") : a.Pi("displayValue");
            if (WK.hq(text)) {
                text = a.Pi("value");
            }
            String columnName = dcu.U(columnIdName);
            String columnType = SmartsheetOperationBase.E(dcv.U(columnIdName));
            // Trace with cells for columns A, B, C, A: the first A sets firstColumnId, B and C
            // keep firstRow true, and the second A ends the first row.
            if (WK.hf(firstColumnId, "")) {
                firstColumnId = columnIdName;
            } else if (WK.hf(firstColumnId, columnIdName) && firstRow) {
                firstRow = false;
            }
            // In header mode the first row's raw values replace the column names, so those cells
            // give names and not sample data. The lookup uses the column id, so a column
            // renamed with a suffix like "_1" is still found.
            if (header && firstRow) {
                ((ColumnInfo)columnsById.B(columnIdName)).Name = useSimpleNames ? WK.Fn(a.Pi("value")) : a.Pi("value");
            }
            // Cells whose column id has no known title are skipped. The others are sampled under
            // the unsuffixed title, with the column type alongside, into dcz; AddColumn queries
            // dcz by name for DataTypeName when row scanning.
            if (!WK.hq(columnName)) {
                dcz.q(columnName, text);
                if (!WK.hq(columnType)) {
                    dcz.n(columnName, columnType);
                }
            }
        }

        // Supplies a default format for the column type when none is given
        private string GetFormat(string b, string a) {
            // Only an empty format is replaced: MULTI_PICKLIST and CHECKBOX get the default
            // containing 2, and every other type gets the one containing 1.
            if (WK.hq(a)) {
                if (WK.hf(b, "TEXT_NUMBER"))
                    a = ",,,,,,1,,,,,,,,,,";
                else if (WK.hf(b, "DATE"))
                    a = ",,,,,,1,,,,,,,,,,";
                else if (WK.hf(b, "CONTACT_LIST"))
                    a = ",,,,,,1,,,,,,,,,,";
                else if (WK.hf(b, "MULTI_CONTACT_LIST"))
                    a = ",,,,,,1,,,,,,,,,,";
                else if (WK.hf(b, "PICKLIST"))
                    a = ",,,,,,1,,,,,,,,,,";
                else if (WK.hf(b, "MULTI_PICKLIST"))
                    a = ",,,,,,2,,,,,,,,,,";
                else if (WK.hf(b, "CHECKBOX"))
                    a = ",,,,,,2,,,,,,,,,,";
                else
                    a = ",,,,,,1,,,,,,,,,,";
            }
            return a;
        }

        // Adds Columns to the meta data response
        private void AdjustTableSchema() {
            // The array has one slot per column, and each column is placed at its Index. Indices
            // must therefore run from 0 to count-1 with no repeats; a sheet with three columns
            // plus RowId fills slots 0 to 3.
            CxY bbcy = columns.g();
            ColumnInfo[] lesfColumnList = new ColumnInfo[columns.H()];
            while (bbcy.Jb()) {
                ColumnInfo lesfColumn = (ColumnInfo)columns.B(bbcy.Jo());
                lesfColumnList[lesfColumn.Index] = lesfColumn;
            }

            // Emitted in index order, so RowId comes first and the sheet columns follow in their
            // API order.
            foreach (ColumnInfo lesfColumn in lesfColumnList) {
                AddColumn(lesfColumn, false);
            }
        }

        /// <summary>
        /// b marks a pseudo column. The shared schema and catalog names are written for every
        /// column.
        /// </summary>
        private void AddColumn(ColumnInfo a, bool b) {
            dcx.Xh("ColumnName", a.Name);
            dcx.Xh("BaseSchemaName", schemaName);
            dcx.Xh("BaseCatalogName", catalogName);
            // Without row scanning every column is declared string; with it, the type comes from
            // the values sampled under this column name.
            dcx.Xh("DataTypeName", rowScan ? dcz.p(a.Name) : "string");
            dcx.Xh("TableName", a.TableName);
            dcx.Xh("OTHER:COLUMNID", a.ColumnId);
            dcx.Xh("OTHER:COLUMNTYPE", a.DataType);
            dcx.Xh("IsKey", a.IsKey + "");
            dcx.Xh("OTHER:FORMAT", a.Format);
            if (!WK.hq(a.MultiType)) {
                dcx.Xh("OTHER:ISMULTI", a.MultiType);
            }
            if (b) {
                //Add this so these fields are invisible to Mapping
                dcx.Xh("IsPseudoColumn", "true");
            }
            // sheetEmpty is settled by this point, because AddColumn runs only after the API call
            // has delivered all of its records.
            if (sheetEmpty) {
                dcx.Xh("other:isSheetEmpty", "true");
            }
            dcx.PK();
        }

        public string GQ() {
            return null;
        }

    }

    //Info tables
    internal class ListTablesOperation : SmartsheetOperationBase, eD, hD {

        private String catalogName;
        private String schemaName;
        private bool useSimpleNames;
        private bool useFullPaths;
        /// <summary>
        /// Folder id mapped to workspace id, only for folders that belong to a workspace;
        /// serialized into the Info_Folders row.
        /// </summary>
        private CxL foldersAndWorkspaces = new CxL();
        /// <summary>
        /// Template id mapped to a pair of folder id and workspace id; serialized into the
        /// Info_Templates row.
        /// </summary>
        private CxL templates = new CxL();

        internal RtV<string> ddm = new RtV<string>();

        /// <summary>
        /// Fetches the home listing, and Gh handles each record during the call. The two info
        /// tables are added afterwards, so they carry the folders and templates gathered from that
        /// listing.
        /// </summary>
        public void GF(OperationContext a) {
            I(a);
            catalogName = dcw.GetCatalogName();
            schemaName = dcw.GetSchemaName();
            useFullPaths = WK.hB(m.Pi("UseFullFilePathsAsTableNames"), false);
            m.tP("jsonPath", "/json");
            m.tP("requesttype", "GET");
            m.tP("useJsonHomeParser", "true");
            m.tP("url", ddb + "home");
            useSimpleNames = WK.hB(dcw.GetConnectionProperty("UseSimpleNames"), false);
            a.et(new ApiCallOperation(), m, this);

            AddFoldersTable();
            AddTemplatesTable();
            

        }

        /**
		 * This just adds Info_Folders as a table name and lets it return Folders info.
		 */
        private void AddFoldersTable() {
            dcx.Xh("BaseCatalogName", catalogName);
            dcx.Xh("BaseSchemaName", schemaName);
            dcx.Xh("TableName", "Info_Folders");
            dcx.Xh("Description", "Query Smartsheet Folders in the Sheets Folder for the User, in another Folder, or in a Workspace.");
            dcx.Xh("TableType", "VIEW");
            dcx.Xh("other:foldersandworkspaces", SmartsheetOperationBase.Y(foldersAndWorkspaces));
            dcx.PK();
        }

        /**
		 * This just adds Info_Templates as a table name and lets it return template related info.
		 */ 
        private void AddTemplatesTable() {
            dcx.Xh("BaseCatalogName", catalogName);
            dcx.Xh("BaseSchemaName", schemaName);
            dcx.Xh("TableName", "Info_Templates");
            dcx.Xh("Description", "Query Smartsheet Templates.");
            dcx.Xh("TableType", "VIEW");
            dcx.Xh("other:templatelocations", SmartsheetOperationBase.U(templates));
            dcx.PK();
        }

        public string GQ() {
            return null;
        }

        /**
		 * Creates the RTDs for reach home object top level Sheets to show in the table list.
		 */
        public void Gh(Record cUO) {

            // Each record is sorted by the first non-empty id, checked in the order sheets,
            // reports, templates, folders. A folder is recorded only when it also has a workspace
            // id; other records are ignored.
            if (!WK.hq(cUO.Pi("sheets.id"))) {
                AddTable(cUO.Pi("sheets.name"), cUO.Pi("sheets.id"), "Sheet", cUO.Pi("workspaces.id"), cUO.Pi("folders.id"), cUO.Pi("folders.path"));
            } else if (!WK.hq(cUO.Pi("reports.id"))) {
                AddTable(cUO.Pi("reports.name"), cUO.Pi("reports.id"), "Report", cUO.Pi("workspaces.id"), cUO.Pi("folders.id"), cUO.Pi("folders.path"));
            } else if (!WK.hq(cUO.Pi("templates.id"))) {
                //Keeps the template id with its folder and workspace ids.
                templates.B(cUO.Pi("templates.id"), new String[] { cUO.Pi("folders.id"), cUO.Pi("workspaces.id") });
            } else if (!WK.hq(cUO.Pi("folders.id")) && !WK.hq(cUO.Pi("workspaces.id"))) {
                foldersAndWorkspaces.B(cUO.Pi("folders.id"), cUO.Pi("workspaces.id"));
            }
        }

        private void AddTable(string name, String objectId, String dataType, String workspaceId, String folderId, String folderpath) {
            CxP sb = new CxP();
            // The description keeps the original slash-separated path, while the table name uses
            // the path with slashes replaced by underscores.
            String str = dataType + " '" + name + "' in the folder path: /" + (WK.ha(folderpath, "")) + ".";
            folderpath = WK.yg(folderpath, "/", "_");
            // Sheets are listed as TABLE, reports as VIEW.
            String tableType = WK.hf(dataType, "sheet") ? "TABLE" : "VIEW";

            // Example: sheet Budget in folder path Projects/Team becomes
            // Projects_Team_Sheet_Budget with full paths and Sheet_Budget without. With simple
            // names, each part goes through WK.Fn first.
            if (useFullPaths && !WK.hq(folderpath)) {
                sb.JP(useSimpleNames ? WK.Fn(folderpath) : folderpath).JP("_");
            }
            sb.JP(dataType).JP("_").JP(useSimpleNames ? WK.Fn(name) : name);

            dcx.Xh("TableName", WK.R(ddm, sb.ToString(), true));
            dcx.Xh("BaseCatalogName", catalogName);
            dcx.Xh("BaseSchemaName", schemaName);
            dcx.Xh("Description", str);
            dcx.Xh("OTHER:VIEWID", objectId);
            // Gives the plural object type, such as "sheets" or "reports". ListColumnsOperation joins it into the
            // request url and tests it against "reports".
            dcx.Xh("OTHER:OBJECTTYPE", WK.hB(dataType) + "s");
            dcx.Xh("TableType", tableType);
            dcx.Xh("workspaceId", workspaceId);
            dcx.Xh("folderid", folderId);
            // Each sheet or report yields one row in the table list.
            dcx.PK();
        }

    }
}
