/*
 * Builds the table list for the connection. It reads the spreadsheet, folder and drive connection
 * properties, resolves them to spreadsheets through Drive searches, fetches each spreadsheet's
 * sheet properties from the Sheets API, and writes one table entry per sheet or defined table. Vu
 * drives the whole flow. GetSpreadsheets either takes ids directly or searches Drive by folder,
 * drive or recursive subfolder criteria, and SearchFiles pages through results while fs collects
 * spreadsheet rows and the next page token. These methods share their working state in fields they
 * read and change in order, so Vu must set fileQuery, the id lists and the flags before
 * GetSpreadsheets runs. WriteTables writes the DefineTables entries first and the default
 * SpreadsheetTitle_SheetTitle tables after, and GetUniqueTableName suffixes names that repeat.
 */
using System;
using System.Text.RegularExpressions;

namespace rlo220g {

    /// <summary>
    ///  Lists the sheets of the selected spreadsheets as tables, including the tables set in the DefineTables connection property.
    /// </summary>
    internal class ListSheetsOperation : ListTablesOperationBase, IOperation, IRowHandler {

        public override void VK() {
        }

        /// <summary>
        ///  Lists the sheets of the spreadsheets given by ids, names, folders or drives.
        /// </summary>
        public override void Vu() {
            string folderIdValue, folderNameValue, teamDriveValue;
            bool useSimpleNames;
            PZl<string, TableDefinition> definedTables;
            ObjectList spreadsheets;
            RowList<SheetInfo> sheets;
            string spreadsheetId, url;
            // SpreadsheetId takes precedence: its value goes through xa.hS with a "," separator
            // into spreadsheetIds, and Spreadsheet is then not read, so spreadsheetValue stays
            // unset and allIds stays true.
            if (!xa.hw(g.GetConnectionProperty("SpreadsheetId"))) {
                spreadsheetIds = xa.rn(xa.hS(g.GetConnectionProperty("SpreadsheetId"), ","));
            } else {
                // Spreadsheet may mix ids and names; SplitSpreadsheets sorts each entry and clears
                // allIds as soon as one is not taken as an id.
                spreadsheetValue = g.GetConnectionProperty("Spreadsheet");
                if (!xa.hw(spreadsheetValue)) {
                    SplitSpreadsheets(xa.G(spreadsheetValue, true, ",", false));
                }
            }
            // Folder and drive criteria are gathered only while spreadsheetIds.qK() is not above
            // zero; a Spreadsheet value made only of names still reaches this block, although
            // GetSpreadsheets will then use the spreadsheet branch.
            if (spreadsheetIds.qK() <= 0) {
                folderIdValue = g.GetConnectionProperty("FolderId");
                folderNameValue = g.GetConnectionProperty("FolderName");
                teamDriveValue = g.GetConnectionProperty("TeamDrive");
                if (!xa.hw(folderIdValue)) {
                    folderIds = xa.rn(xa.hS(folderIdValue, ","));
                    // Any one of FolderId, FolderName or TeamDrive sets hasFolderCriteria, which
                    // sends GetSpreadsheets down the folder-query branch instead of the plain
                    // spreadsheet search.
                    hasFolderCriteria = true;
                }
                if (!xa.hw(folderNameValue)) {
                    folderNames = xa.rn(xa.hS(folderNameValue, ","));
                    hasFolderCriteria = true;
                }
                if (!xa.hw(teamDriveValue)) {
                    teamDrives = xa.rn(xa.hS(teamDriveValue, ","));
                    hasFolderCriteria = true;
                }
            }
            // recurseFolders is a field because GetSpreadsheets reads it and may clear it;
            // useSimpleNames is only passed on to WriteTables.
            recurseFolders = xa.wF(g.GetConnectionProperty("RecurseFolders"), false);
            useSimpleNames = xa.wF(g.GetConnectionProperty("UseSimpleNames"), false);
            definedTables = GetDefinedTables();
            N.yz("NextPageToken");
            N.qK("requesttype", "GET");
            // fileQuery must be set before GetSpreadsheets, because GetSpreadsheetIdsByName and
            // GetFolderIds hand it to l and both GetSpreadsheets branches append the spreadsheet
            // mimeType clause to it. When xa.wF yields true for ShowTrashedFiles the prefix is
            // empty; otherwise these queries start with trashed=false AND.
            fileQuery = xa.wF(N.yG("ShowTrashedFiles"), false) ? "" : "trashed=false AND ";
            // With an API key only direct ids are accepted: giving no spreadsheet at all is
            // rejected, and so is any Spreadsheet entry that SplitSpreadsheets took as a name,
            // both before any request is made.
            if (!xa.hw(N.yG("APIKey"))) {
                if (xa.hw(spreadsheetValue) && spreadsheetIds.qK() <= 0) {
                    throw ErrorBuilder.k("500", "You must specify at least one Spreadsheet Id while using the APIKey authentication.", new object[0]);
                }
                if (!allIds) {
                    throw ErrorBuilder.k("500", "You can only specify Ids in Spreadsheet connection property while using the APIKey authentication.", new object[0]);
                }
            }
            // Items are id strings when the ids came from connection properties through ToList,
            // and Drive file rows when they came from SearchFiles through fs, so each item is
            // handled by type below; null means the folder criteria resolved to no folder ids.
            spreadsheets = GetSpreadsheets();
            sheets = new RowList<SheetInfo>();
            if (spreadsheets != null) {
                foreach (object spreadsheet in spreadsheets) {
                    if (spreadsheet is jcx) {
                        spreadsheetId = ((jcx)spreadsheet).yG("id");
                    } else {
                        spreadsheetId = xa.wV(spreadsheet);
                    }
                    // The key parameter is appended only on the branch where the APIKey setting
                    // fails the xa.hw test, the same test that gates the API key checks above.
                    url = xa.hw(N.yG("APIKey")) ? "https://sheets.googleapis.com/v4/spreadsheets/" + spreadsheetId + "?includeGridData=false" : "https://sheets.googleapis.com/v4/spreadsheets/" + spreadsheetId + "?includeGridData=false&key=" + N.yG("APIKey");
                    // Each entry under /json/sheets/properties gives one row; the
                    // elementpath#/elementname# pairs tie the locale, spreadsheet id and title
                    // paths to the __culture, __spreadsheetid and __title names that the loop
                    // below reads from each row.
                    N.qK("repeatElementXpath", "/json/sheets/properties");
                    N.qK("elementpath#", "json/properties/locale");
                    N.qK("elementname#", "__culture");
                    N.qK("elementpath#", "json/spreadsheetId");
                    N.qK("elementname#", "__spreadsheetid");
                    N.qK("elementpath#", "json/properties/title");
                    N.qK("elementname#", "__title");
                    N.qK("url", url);

                    // N is reused for every spreadsheet; the url and the mapping settings are set
                    // again on each pass before the request.
                    try {
                        sheetRows = F.qX(new SheetValuesReader(), N);
                    } catch (Exception ex) {
                        // if the request is throttled we retry the request
                        if (ex is xT) {
                            // The wait and retry budget are read again for every throttled
                            // spreadsheet, so the doubling done in C starts over from the
                            // configured value each time.
                            retryWaitTime = xa.wS(g.GetConnectionProperty("RetryWaitTime"), 2000);
                            remainingRetries = xa.wS(g.GetConnectionProperty("MaximumRequestRetries"), 4);
                            // C sleeps before its first attempt: with the defaults of 2000 ms and
                            // 4 retries it waits 2000, 4000, 8000 and 16000 ms, about 30 seconds
                            // in all, before giving up.
                            sheetRows = C(N, F);
                        } else {
                            // Any other failure aborts the whole listing, with the spreadsheet id
                            // added to the message so the failing spreadsheet can be identified.
                            throw new Tn("500", xa.rq(ex) + " SpreadsheetId:" + spreadsheetId);
                        }
                    }
                    // sheetRows is a field, but the assignment in the try block or from C replaces
                    // it for each spreadsheet before it is read here.
                    if (sheetRows != null) {
                        foreach (jcx sheetAttributes in sheetRows) {
                            SheetInfo sheet = new SheetInfo();
                            sheet.SpreadSheetId = sheetAttributes.yG("__spreadsheetid");
                            sheet.SheetId = sheetAttributes.yG("sheetId");
                            sheet.SpreadSheetTitle = sheetAttributes.yG("__title");
                            sheet.Culture = sheetAttributes.yG("__culture");
                            sheet.SheetTitle = sheetAttributes.yG("title");
                            sheet.ColumnCount = sheetAttributes.yG("gridProperties.columncount");
                            sheet.RowCount = sheetAttributes.yG("gridProperties.rowcount");
                            sheets.Add(sheet);
                        }
                    }
                }
            }
            // Runs even when no sheet was found, so DefineTables entries are still written as bare
            // tables.
            WriteTables(useSimpleNames, sheets, definedTables);
        }

        /// <summary>
        ///  Try request, when response code is 429 this will wait and do the request again, doubling the wait each time
        /// </summary>
        public jcx[] C(jcx request, jlb reader) {
            // Each call sleeps first and then spends one retry, recursing with a doubled wait
            // while xT keeps coming back; remainingRetries and retryWaitTime are shared fields
            // that Vu sets before the first call. With 4 retries, after the fourth failed attempt
            // remainingRetries is 0 and the error is rethrown.
            System.Threading.Thread.Sleep(retryWaitTime);
            remainingRetries--;
            try {
                return reader.qX(new SheetValuesReader(), request);
            } catch (Tn ex) {
                if (ex is xT) {
                    if (remainingRetries > 0) {
                        retryWaitTime *= 2;
                        return C(request, reader);
                    }
                    // When none of folderid, foldername and spreadsheet is set, the message
                    // suggests narrowing the listing with those properties; otherwise the original
                    // error text is passed on.
                    if (xa.hw(g.GetConnectionProperty("folderid")) && xa.hw(g.GetConnectionProperty("foldername")) && xa.hw(g.GetConnectionProperty("spreadsheet"))) {
                        throw new Tn("500", "Use Spreadsheet/Folder connection property to avoid 429 and list subset of sheets");
                    }
                    throw new Tn("500", xa.rq(ex));
                }
                throw new Tn("500", xa.rq(ex));
            }
        }

        /// <summary>
        /// Retrieves list of Google Spreadsheets by given ids or names, folder and subfolders or team drive
        /// </summary>
        private ObjectList GetSpreadsheets() {
            PIQ<string> ids;
            // When either Spreadsheet or SpreadsheetId was given, the ids come only from those
            // properties and any folder criteria are ignored; entries taken as names are first
            // looked up on Drive and their ids are given to spreadsheetIds.F.
            if (!(xa.hw(spreadsheetValue) && xa.hw(g.GetConnectionProperty("SpreadsheetId")))) {
                if (!allIds) {
                    ids = GetSpreadsheetIdsByName(spreadsheetNames);
                    spreadsheetIds.F(ids);
                }
                return ToList(spreadsheetIds);
            }
            if (hasFolderCriteria) {
                // Team drive names or ids are resolved first so their ids join folderIds and are
                // used as parents in the query below.
                if (teamDrives.qK() > 0) {
                    ids = GetDriveIds(teamDrives);
                    folderIds.F(ids);
                }
                if (folderNames.qK() > 0) {
                    // With RecurseFolders, LoadSubfolders itself finds the folders named in
                    // folderNames and adds their descendants, so GetFolderIds is not needed.
                    if (recurseFolders) {
                        LoadSubfolders();
                    } else {
                        ids = GetFolderIds(folderNames);
                        folderIds.F(ids);
                    }
                }
                // With no folder id, no spreadsheet can match, and Vu then lists no sheets.
                if (folderIds.qK() <= 0) {
                    return null;
                }
                if (recurseFolders) {
                    // Recursion must also expand FolderId and TeamDrive criteria; LoadSubfolders
                    // is skipped here when folderParents.A() is nonzero, as after the names branch
                    // above has run it, so the full folder scan is not repeated.
                    if (!(folderParents != null && folderParents.A() != 0)) {
                        LoadSubfolders();
                    }
                }
                // The query opens a parenthesis that each chunk closes when it is finished;
                // queryStart keeps this prefix so every chunk starts again from it.
                fileQuery += "mimeType='application/vnd.google-apps.spreadsheet' AND (";
                string folderParentTemplate = "('{0}' in parents) OR ";
                TextBuilder parentBuilder = new TextBuilder();
                string queryStart = fileQuery;
                int queryMaxLength = 8192;
                // Folder ids are ORed into chunks of parents conditions. A chunk ends at the last
                // id, or when GetQueryLength of the encoded text plus the next condition is over
                // 8191; the id that triggers this closes the chunk. For example, 6500 encoded
                // characters give 1750 + 6500 = 8250, which is over the limit, so that id ends the
                // chunk and the chunk is searched at once.
                for (int index = 0; index < folderIds.qK(); index++) {
                    string parentCondition = xa.hu(folderParentTemplate, new string[] { folderIds.nV(index) });
                    int queryLength = GetQueryLength(xa.hh(parentBuilder.ToString() + parentCondition).Length);
                    if (index == folderIds.qK() - 1 || queryLength > queryMaxLength - 1) {
                        fileQuery = queryStart + parentBuilder.ToString() + "('" + folderIds.nV(index) + "' in parents))";
                        // The query of the last chunk is kept, and it is searched once in the try
                        // block below.
                        if (index < folderIds.qK() - 1) {
                            // Earlier chunks are searched immediately; spreadsheetFiles gathers
                            // the results of all chunks through fs.
                            N.qK("query", fileQuery);
                            SearchFiles();
                            parentBuilder = new TextBuilder();
                        }
                    } else {
                        parentBuilder.tV(parentCondition);
                    }
                }
            } else {
                fileQuery += "mimeType='application/vnd.google-apps.spreadsheet'";
                // Without folder criteria there is nothing to recurse into, and clearing the flag
                // lets the search below run.
                recurseFolders = false;
            }
            try {
                // Both branches above leave this condition true: the folder branch has
                // hasFolderCriteria set and the other branch clears recurseFolders.
                if (!recurseFolders || hasFolderCriteria) {
                    N.qK("query", fileQuery);
                    SearchFiles();
                }
            } catch (Tn ex) {
                // A credentials failure from the search becomes a 401 WO when xa.qP finds Invalid
                // Credentials in the message; every other Tn is rethrown unchanged.
                if (xa.qP(xa.rq(ex), "Invalid Credentials", true)) {
                    throw new WO("401", "Invalid credentials");
                }
                throw ex;
            }
            return spreadsheetFiles;
        }

        private int GetQueryLength(int length) {
            // Adds a fixed 1750 to the encoded condition length, and the caller compares the sum
            // with 8192 - 1. For 6000 encoded characters it returns 7750, which is still under the
            // limit.
            int queryLength = 1750 + length;
            return queryLength;
        }

        /// <summary>
        ///  Searches files with question parameter "query"
        /// </summary>
        private void SearchFiles() {
            // The first page uses whatever NextPageToken N holds. fs then stores each row's
            // NextPageToken in nextPageToken, and the loop asks for more pages until a row leaves
            // it null. The token is blanked on N after each later page so the next search starts
            // from the first page.
            N.qK("columnFilters", "id,name,mimeType");
            F.pi(new DriveSearchOperation(), N, this);
            while (nextPageToken != null) {
                N.qK("NextPageToken", nextPageToken);
                F.pi(new DriveSearchOperation(), N, this);
                N.qK("NextPageToken", "");
            }
        }

        /// <summary>
        ///  Reads all folders and adds the subfolders of the given folders
        /// </summary>
        private void LoadSubfolders() {
            // Lists every visible folder page by page, because subfolders are found by walking
            // parent links in memory rather than by querying folder after folder.
            N.qK("columnFilters", "id,name,parents");
            string folderQuery = xa.wF(N.yG("ShowTrashedFiles"), false) ? "" : " (trashed=false) and ";
            folderQuery += "mimeType='application/vnd.google-apps.folder'";
            N.qK("query", folderQuery);
            // Unlike SearchFiles, rows come back as an array, and ReadFolders takes the next page
            // token from the last row.
            jcx[] folders = F.py(new DriveSearchOperation(), N, null);
            ReadFolders(folders);
            while (nextPageToken != null) {
                N.qK("NextPageToken", nextPageToken);
                folders = F.py(new DriveSearchOperation(), N, null);
                ReadFolders(folders);
            }
            N.qK("NextPageToken", "");
            // Descendants are first gathered into subfolders and added to folderIds only after the
            // walk over folderIds is done, so the list is not changed while it is being walked.
            ListWalker<string> folderEnumerator = folderIds.x();
            try {
                while (folderEnumerator.MoveNext()) {
                    AddSubfolders(folderEnumerator.Current);
                }
            } finally {
                IDisposable disposable = folderEnumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            // subfolders is keyed by a running counter with folder ids as values, so the values
            // are read back and added unless folderIds already has them; the starting folders are
            // among them.
            KeyWalker keys = subfolders.o();
            while (keys.tV()) {
                string subfolderId = (string)subfolders.E((string)keys.tt());
                if (!folderIds.Contains(subfolderId)) {
                    folderIds.Add(subfolderId);
                }
            }
        }

        private void ReadFolders(jcx[] folders) {
            N.qK("NextPageToken", "");
            // The folder listing carries the token as nextPageToken on the last row, unlike the
            // NextPageToken field that fs reads; an empty page sets it to null and ends the paging
            // loop.
            nextPageToken = folders.Length > 0 ? folders[folders.Length - 1].yG("nextPageToken") : null;
            if (folders.Length > 0) {
                foreach (jcx folder in folders) {
                    // In the recursive case this is where FolderName values become ids, matched
                    // through Contains on the folder's name.
                    if (folderNames.qK() > 0) {
                        if (folderNames.Contains(folder.yG("name"))) {
                            folderIds.Add(folder.yG("id"));
                        }
                    }
                    // folderParents maps a folder id to its parentids value; folders without one
                    // are not recorded.
                    if (!xa.hw(folder.yG("parentids"))) {
                        folderParents.U(folder.yG("id"), folder.yG("parentids"));
                    }
                }
            }
        }

        private void AddSubfolders(string folderId) {
            // The folder is recorded under the next counter value unless subfolders.Contains
            // reports it, and then every folder whose recorded parent equals it is visited in
            // turn. For A containing B and B containing C, AddSubfolders(A) records A as 1, B as 2
            // and C as 3.
            if (!subfolders.Contains(folderId)) {
                subfolderCount++;
                subfolders.U(subfolderCount.ToString(), folderId);
            }
            KeyWalker keys = folderParents.o();
            while (keys.tV()) {
                string childId = (string)keys.tt();
                string parentId = (string)folderParents.E(childId);
                if (xa.wp(folderId, parentId)) {
                    AddSubfolders(childId);
                }
            }
        }

        /// <summary>
        ///  Gets folder ids by given folder names
        /// </summary>
        private PIQ<string> GetFolderIds(PIQ<string> names) {
            // Searches with the names query that l builds from fileQuery; the query is removed
            // afterwards so later searches do not inherit it, and ids already in folderIds are
            // left out.
            N.qK("query", this.l(names, fileQuery, true));
            N.qK("skipChildren", "true");
            jcx[] files = F.py(new DriveSearchOperation(), N, null);
            N.yz("query");
            PIQ<string> ids = new PIQ<string>();
            if (files.Length > 0) {
                foreach (jcx file in files) {
                    if (!folderIds.Contains(file.yG("id"))) {
                        ids.Add(file.yG("id"));
                    }
                }
            }
            return ids;
        }

        /// <summary>
        ///  Gets drive ids by given drive names or ids
        /// </summary>
        private PIQ<string> GetDriveIds(PIQ<string> drives) {
            // All drives are listed once, and each requested entry is compared with every drive's
            // name and then its id through xa.wp, so a TeamDrive value may give either.
            jcx[] driveRows = F.qX(new ListDrivesOperation(), N);
            PIQ<string> ids = new PIQ<string>();
            if (driveRows.Length > 0) {
                ListWalker<string> driveEnumerator = drives.x();
                try {
                    while (driveEnumerator.MoveNext()) {
                        string drive = driveEnumerator.Current;
                        foreach (jcx file in driveRows) {
                            if (!folderIds.Contains(file.yG("id"))) {
                                if (xa.wp(drive, file.yG("name"))) {
                                    ids.Add(file.yG("id"));
                                } else if (xa.wp(drive, file.yG("id"))) {
                                    ids.Add(file.yG("id"));
                                }
                            }
                        }
                    }
                } finally {
                    IDisposable disposable = driveEnumerator as IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
            }
            return ids;
        }

        /// <summary>
        ///  Gets spreadsheet ids by given spreadsheet names
        /// </summary>
        private PIQ<string> GetSpreadsheetIdsByName(PIQ<string> names) {
            // Only ids not already in spreadsheetIds are returned, so a name that resolves to an
            // id also given directly is not listed twice.
            N.qK("query", this.l(names, fileQuery, false));
            N.qK("columnFilters", "id,name,driveId,mimeType");
            jcx[] files = F.py(new DriveSearchOperation(), N, null);
            N.yz("query");
            PIQ<string> ids = new PIQ<string>();
            if (files.Length > 0) {
                foreach (jcx file in files) {
                    if (!spreadsheetIds.Contains(file.yG("id"))) {
                        ids.Add(file.yG("id"));
                    }
                }
            }
            return ids;
        }

        /// <summary>
        ///  Checks if given arguments are Ids or Names, creates collections of ids and names
        /// </summary>
        private void SplitSpreadsheets(string[] spreadsheets) {
            foreach (string spreadsheet in spreadsheets) {
                // An entry counts as an id when it contains a 33- or 44-character run of letters,
                // digits, '-' or '_' between word boundaries; the match is not anchored, so the
                // rest of the entry is not checked. Any other entry is a name and clears allIds,
                // which the API key check in Vu and GetSpreadsheets depend on.
                if (!Regex.Match(spreadsheet, @"\b([a-zA-Z0-9-_]{33})\b|\b([a-zA-Z0-9-_]{44})\b").Success) {
                    allIds = false;
                    spreadsheetNames.Add(spreadsheet);
                } else {
                    spreadsheetIds.Add(spreadsheet);
                }
            }
        }

        /// <summary>
        /// Writes the defined tables and the default sheet tables.
        /// </summary>
        protected internal void WriteTables(bool useSimpleNames, RowList<SheetInfo> sheets, PZl<string, TableDefinition> definedTables) {
            // definedSheets gathers, by lowercased SpreadsheetTitle_SheetTitle, the sheets that a
            // DefineTables entry claimed without a range, so their default tables are not written
            // a second time.
            PZl<string, SheetInfo> definedSheets = new PZl<string, SheetInfo>();
            if (definedTables.F() > 0) {
                KeyWalker keys = definedTables.v();
                bool couldMatchKey;
                while (keys.tV()) {
                    couldMatchKey = false;
                    string key = (string)keys.tt();
                    TableDefinition expectedTable = definedTables.S(key);
                    foreach (SheetInfo sheet in sheets) {
                        // A definition matches a sheet by SpreadsheetTitle_SheetTitle or
                        // SpreadsheetId_SheetTitle, and only the first matching sheet is used.
                        // Budget=Finance_Q1 writes sheet Q1 of spreadsheet Finance as table Budget
                        // and suppresses the default Finance_Q1 table, while
                        // Budget=Finance_Q1!A1:C10 writes Budget with that range and still writes
                        // Finance_Q1.
                        if (expectedTable != null && (xa.wp(expectedTable.SheetName, sheet.SpreadSheetTitle + "_" + sheet.SheetTitle) || xa.wp(expectedTable.SheetName, sheet.SpreadSheetId + "_" + sheet.SheetTitle))) {
                            couldMatchKey = true;
                            sheet.TableName = key;
                            sheet.IsUserDefine = true;
                            sheet.Range = expectedTable.Range;
                            WriteTable(useSimpleNames, sheet);
                            if (xa.hw(expectedTable.Range)) {
                                definedSheets.j((sheet.SpreadSheetTitle + "_" + sheet.SheetTitle).ToLower(), sheet);
                            }
                            break;
                        }
                    }
                    // A definition that matches no listed sheet, or whose entry gave no
                    // definition, is still written as a table carrying only its name.
                    if (!couldMatchKey) {
                        WriteTable(useSimpleNames, new SheetInfo(key));
                    }
                }
            }
            // The loop above changed these same SheetInfo objects, so name, range and flag are
            // reset before each default table is written.
            foreach (SheetInfo sheetTable in sheets) {
                sheetTable.TableName = sheetTable.SpreadSheetTitle + "_" + sheetTable.SheetTitle;
                sheetTable.Range = null;
                sheetTable.IsUserDefine = false;
                if (!definedSheets.ContainsKey(sheetTable.TableName.ToLower())) {
                    WriteTable(useSimpleNames, sheetTable);
                }
            }
        }

        /// <summary>
        ///  Writes a table to the rowset
        /// </summary>
        protected internal void WriteTable(bool useSimpleNames, SheetInfo sheetTable) {
            F.nG("BaseCatalogName", g.GetCatalogName());
            F.nG("BaseSchemaName", g.GetSchemaName());
            F.nG("other:SheetName", sheetTable.SheetTitle);
            // With UseIdAsTableName the name is SpreadsheetId_SheetId and GetUniqueTableName is
            // skipped, so such names are neither simplified nor recorded in tableNames.
            F.nG("TableName", xa.wF(g.GetConnectionProperty("UseIdAsTableName"), false) ? sheetTable.SpreadSheetId + "_" + sheetTable.SheetId : GetUniqueTableName(sheetTable.TableName, tableNames, useSimpleNames));
            F.nG("other:RowCount", sheetTable.RowCount);
            F.nG("other:ColumnCount", sheetTable.ColumnCount);
            F.nG("other:SpreadsheetId", sheetTable.SpreadSheetId);
            F.nG("other:SheetId", sheetTable.SheetId);
            F.nG("other:Culture", sheetTable.Culture);
            // Range is null for default tables and empty for definitions that gave no range.
            F.nG("other:Range", sheetTable.Range);
            F.nG("other:IsUserDefine", xa.we(sheetTable.IsUserDefine));
            F.nG("TableType", "TABLE");
            F.yr();
        }

        /// <summary>
        /// Reads the tables defined in the DefineTables connection property.
        /// </summary>
        private PZl<string, TableDefinition> GetDefinedTables() {
            PZl<string, TableDefinition> definitions = new PZl<string, TableDefinition>();
            string defineTables = g.GetConnectionProperty("DefineTables");
            if (!xa.hw(defineTables)) {
                // xa.G is given ',' to get the entries and '=' to get each entry's parts; an entry
                // without exactly two non-empty parts stores null under its first part.
                string[] entries = xa.G(defineTables, true, ",", true);
                if (entries.Length > 0) {
                    foreach (string entry in entries) {
                        string[] viewArr = xa.G(entry, false, "=", true);
                        TableDefinition definition = null;
                        if (viewArr.Length == 2 && !xa.hw(viewArr[0]) && !xa.hw(viewArr[1])) {
                            // The range follows the last '!' or, only when there is no '!', the
                            // last '#'. For Finance_Q1!A1:C10 the sheet name is Finance_Q1 and the
                            // range is A1:C10.
                            if (viewArr[1].Contains("!") || viewArr[1].Contains("#")) {
                                try {
                                    string separator = "!";
                                    string range;
                                    if (!viewArr[1].Contains("!")) {
                                        separator = "#";
                                    }
                                    range = viewArr[1].Substring(viewArr[1].LastIndexOf(separator) + 1);
                                    // The A1Range constructor is used to validate the range, and if it
                                    // fails the whole value is kept as the sheet name with no
                                    // range.
                                    new A1Range(range);
                                    definition = new TableDefinition(viewArr[1].Substring(0, viewArr[1].LastIndexOf(separator)), range);
                                } catch (Exception) {
                                    definition = new TableDefinition(viewArr[1], "");
                                }
                            } else {
                                definition = new TableDefinition(viewArr[1], "");
                            }
                        }
                        definitions.j(viewArr[0], definition);
                    }
                }
            }
            return definitions;
        }

        /// <summary>
        ///  Simplifies the table name if asked and appends a number when the name is already used.
        /// </summary>
        private string GetUniqueTableName(string tableName, ObjectMap usedNames, bool changeName) {
            // With UseSimpleNames the name first goes through xa.hn. If the lowercased name is
            // already a key of usedNames, the number E gives for it plus one is appended: the
            // first Sheet1 is returned as is and U gets 0 for sheet1, a second becomes Sheet11
            // with U getting 1 for sheet1, and a third becomes Sheet12. The suffixed name is then
            // registered as well.
            if (changeName) {
                tableName = xa.hn(tableName);
            }
            string key = tableName.ToLower();
            if (usedNames.ContainsKey(key)) {
                int number = (int)usedNames.E(key) + 1;
                tableName += number;
                usedNames.U(key, number);
            }
            usedNames.U(tableName.ToLower(), 0);
            return tableName;
        }

        private ObjectList ToList(PIQ<string> ids) {
            // Copies the ids into the ObjectList form that GetSpreadsheets also returns from its
            // search branch; Vu reads these plain strings through xa.wV.
            ObjectList list = new ObjectList();
            ListWalker<string> idEnumerator = ids.x();
            try {
                while (idEnumerator.MoveNext()) {
                    list.Add(idEnumerator.Current);
                }
            } finally {
                IDisposable disposable = idEnumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            return list;
        }

        public string fz() {
            return null;
        }

        /// <summary>
        /// Stores the next page token and keeps the spreadsheet files.
        /// </summary>
        public override void fs(jcx file) {
            // Called for each row DriveSearchOperation yields during SearchFiles; the token is
            // overwritten on every row, so the last row's value decides whether SearchFiles asks
            // for another page, and only rows with the spreadsheet mimetype are kept.
            nextPageToken = file.yG("NextPageToken");
            if (xa.wp(file.yG("mimetype"), "application/vnd.google-apps.spreadsheet")) {
                spreadsheetFiles.Add(file);
            }
        }

        /// <summary>
        /// Shared by fs, ReadFolders and the paging loops; null ends paging.
        /// </summary>
        private string nextPageToken;
        private string spreadsheetValue;
        private string fileQuery;

        /// <summary>
        /// Child folder id to its parentids value, filled by ReadFolders.
        /// </summary>
        private ObjectMap folderParents = new ObjectMap();
        /// <summary>
        /// Counter string to folder id, filled by AddSubfolders.
        /// </summary>
        private ObjectMap subfolders = new ObjectMap();
        private ObjectList spreadsheetFiles = new ObjectList();
        /// <summary>
        /// Lowercased names of tables already written, each mapped to the last numeric suffix used
        /// for it.
        /// </summary>
        private ObjectMap tableNames = new ObjectMap();

        private PIQ<string> folderIds = new PIQ<string>();
        private PIQ<string> folderNames = new PIQ<string>();
        private PIQ<string> teamDrives = new PIQ<string>();
        private PIQ<string> spreadsheetNames = new PIQ<string>();
        private PIQ<string> spreadsheetIds = new PIQ<string>();

        private bool hasFolderCriteria = false;
        /// <summary>
        /// Stays true until SplitSpreadsheets meets an entry it does not take as an id.
        /// </summary>
        private bool allIds = true;
        private bool recurseFolders = false;

        /// <summary>
        /// Changed by C while retrying; Vu sets both again from RetryWaitTime and
        /// MaximumRequestRetries before each retry run.
        /// </summary>
        private int retryWaitTime = 2000;
        private int remainingRetries = 4;

        private jcx[] sheetRows = null;
        /// <summary>
        /// Supplies the keys under which AddSubfolders records folders in subfolders.
        /// </summary>
        private int subfolderCount = 0;

        /// <summary>
        /// Range is empty when the entry gave none or A1Range rejected it.
        /// </summary>
        public sealed class TableDefinition {
            public string SheetName;
            public string Range;
            public TableDefinition(string sheetName, string range) {
                SheetName = sheetName;
                Range = range;
            }
        }

        /// <summary>
        /// IsUserDefine marks tables from DefineTables; RowCount and ColumnCount keep the text read
        /// from gridProperties.
        /// </summary>
        public sealed class SheetInfo {
            public string SpreadSheetId;
            public string SheetId;
            public string Culture;
            public string SpreadSheetTitle;
            public string SheetTitle;
            public string RowCount;
            public string ColumnCount;
            public string Range;
            public string TableName;
            public bool IsUserDefine;
            public SheetInfo() {
            }
            public SheetInfo(string tableName) {
                TableName = tableName;
            }
        }
    }
}
