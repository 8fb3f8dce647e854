/*
 * Runs an XML get for a SQL table statement, a stored-procedure script, or no statement at all,
 * and receives the resulting rows through the IRowReceiver callback Hf. Hk chooses between two
 * flows, F and c, based on the "BackwardsCompatibilityMode" input. Both flows build an iterator id
 * and look up an XmlIteratorState under it in the context's "statestore". When paging is off and
 * cached state exists, they reuse that state instead of reading again; otherwise they fill in
 * request inputs and pass the columns to o or J. ConnectionInputs copies connection properties
 * into a request item wherever the item has no value of its own, and CloseHandleOperation closes a
 * stored handle by name.
 */
using System;

namespace ixmerio {
    internal class XmlGetOperation : XmlRequestReader, IScriptOperation, IRowReceiver {
        /// <summary>
        /// Column metadata for a table statement, replaced on each read. AddAggregateColumns reads
        /// it first and uses d only when this is null.
        /// </summary>
        private ColumnTable columnTable;
        private bool affectedRowsReported = false;
        /// <summary>
        /// Output descriptors of the stored-procedure script, in script order. Only items whose
        /// "info:type" equals "output" (case-sensitive) are kept, and it is filled only in the
        /// stored-procedure branches.
        /// </summary>
        internal ScriptItem[] d = null;

        public string Hr() {
            return "";
        }

        public void Hk(OperationContext context) {
            base.q(context);
            // notCompatible is the negation of ValueHelpers.ak for "BackwardsCompatibilityMode"
            // with false as the fallback. A true setting therefore sends the call to F, and
            // anything else, including a missing value when ak returns its fallback, goes to c.
            bool notCompatible = !ValueHelpers.ak(dqq.lt("BackwardsCompatibilityMode"), false);
            if(!notCompatible) {
                F(context);
            } else {
                c(context);
            }
        }

        /// <summary>
        /// Unlike c, this flow always sets "usevectoritems" and "getallrepeatelementtags" and
        /// splits the xpath into repeat elements for every statement kind. It does no data-model or
        /// XMLTABLE handling and passes columns to o rather than J.
        /// </summary>
        public void F(OperationContext context) {
            // The id is "XML-" followed by StatementHelpers.Xk's result, so calls with the same Xk
            // value share one XmlIteratorState entry in the state store.
            string iteratorId = "XML-" + StatementHelpers.Xk(context, dqq);
            dqq.ul("iteratorid", iteratorId);
            // Paging defaults on only for a statement that is neither SELECT, SELECTINTO nor a
            // stored procedure. A SELECT with no "enablepaging" input gets false, and so does a
            // missing statement (dqs null).
            bool defaultPaging = dqs != null && dqs.GetStatementType() != EvdeFen.Sql.StatementType.SELECT && dqs.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO && !dqs.IsStoredProcedure();
            dqu = ValueHelpers.ak(dqq.lt("enablepaging"), defaultPaging);
            HandleStateStore stateStore = (HandleStateStore)context.lu("statestore");
            XmlIteratorState state = (XmlIteratorState)stateStore.Ol(iteratorId);
            // With no stored state, base.d is cleared, which forces the read path below.
            if(state != null) {
                base.d = state.G;
            } else {
                base.d = null;
            }
            // The cached state is used only with paging off; with paging on the request is issued
            // again even when state exists.
            if(base.d != null && !dqu) {
                // When Si() is true the cached result is replayed through XmlRequestReader.q. Otherwise SH() is
                // called on it and nothing is pushed here.
                if(base.d.Si()) {
                    XmlRequestReader.q(v, dqq, base.d);
                } else {
                    base.d.SH();
                }
            } else {
                // These inputs are written before the dqs null check, so they are set even when
                // only an empty PushedRows is passed to v.kY.
                dqq.ul("usevectoritems", "TRUE");
                dqq.ul("getallrepeatelementtags", ValueHelpers.ax(dqq.lt("getallrepeatelementtags"), "FALSE"));
                // pushrowsnext is the inverse of paging: "FALSE" when paging, "TRUE" otherwise.
                if(dqu) {
                    dqq.ul("pushrowsnext", "FALSE");
                } else {
                    dqq.ul("pushrowsnext", "TRUE");
                }
                // Repeat elements are derived only when none are set yet and xpath is not empty.
                // Each string ValueHelpers.EN returns for the xpath with separator ";" is stored
                // at the next index, starting at 0.
                if(dqq.lj("repeatelement") == 0 && !ValueHelpers.rW(dqq.lt("xpath"))) {
                    int index = 0;
                    foreach(string repeatElement in ValueHelpers.EN(dqq.lt("xpath"), true, ";")) {
                        dqq.kX("repeatelement", repeatElement, index);
                        index += 1;
                    }
                }
                // With no parsed statement, an empty PushedRows goes to v.kY with this as receiver
                // and the method ends before any column lookup.
                if(dqs == null) {
                    v.kY(new PushedRows(), dqq, this);
                    return;
                }
                if(dqs.IsStoredProcedure()) {
                    string scriptName;
                    // The script name comes from the EXEC target table when there is one,
                    // otherwise from the statement's original text, with ".mirorel" appended; a
                    // target table "Orders" gives "Orders.mirorel".
                    if(dqs.GetExec() != null && dqs.GetExec().GetTable() != null) {
                        scriptName = dqs.GetExec().GetTable().GetName();
                    } else {
                        scriptName = dqs.GetOriginal();
                    }

                    scriptName += ".mirorel";
                    if(!ValueHelpers.rW(scriptName)) {
                        ScriptItem[] infoItems;
                        ObjectList outputs;
                        int outputIndex;
                        // "@info" is set to an empty value before v.kb reads the script items.
                        dqq.ul("@info", "");
                        infoItems = v.kb(scriptName, dqq, null);
                        outputs = new ObjectList();
                        foreach(ScriptItem infoItem in infoItems) {
                            if(infoItem.lt("info:type") != null && infoItem.lt("info:type").Equals("output")) {
                                outputs.Add(infoItem);
                            }
                        }
                        // The kept outputs are copied into d in the order found.
                        // AddAggregateColumns must run after this, because it reads d whenever
                        // columnTable is null.
                        d = new ScriptItem[outputs.P()];
                        for(outputIndex = 0; outputIndex < outputs.P(); outputIndex++) {
                            d[outputIndex] = (ScriptItem)outputs.s(outputIndex);
                        }
                        AddAggregateColumns(dqq);
                    } else {
                        throw new ws("XMLProviderError", "Failed to get columns for table.");
                    }
                    // The final argument is true exactly when paging is off.
                    o(v, d, dqq, this, !dqu);
                } else {
                    EvdeFen.Sql.SqlStatement statement;
                    EvdeFen.Sql.SqlTable table;
                    string tableName;
                    string uri;
                    EvdeFen.Sql.ColumnInfo[] columns;
                    bool isWrite;
                    statement = dqs.GetStatement();
                    table = statement.GetTable();
                    tableName = table.GetName();
                    // A table-specific URI is looked up only when XmlReadSettings.J accepts the current "uri".
                    // An empty lookup result leaves the input unchanged.
                    if(XmlReadSettings.J(dqq.lt("uri"))) {
                        uri = XmlReadSettings.F(v, tableName);
                        if(!ValueHelpers.rW(uri)) {
                            dqq.ul("uri", uri);
                        }
                    }

                    // Columns are looked up by the table's catalog, schema and name through
                    // StatementHelpers.s on dqr cast to IDataConnection. columnTable must be set
                    // before AddAggregateColumns so that its columns are scanned rather than d.
                    columns = StatementHelpers.s((EvdeFen.Sql.IDataConnection)dqr, table.GetCatalog(), table.GetSchema(), table.GetName());
                    columnTable = new ColumnTable(columns);
                    AddAggregateColumns(dqq);
                    dqq.ul("query:table", table.GetName());
                    // Only INSERT, UPDATE, UPSERT and DELETE count as writes. For these,
                    // affectedRowsReported starts false, so Hf or the check after o emits one
                    // "@affectedrows" row.
                    isWrite = dqs.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || dqs.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || dqs.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || dqs.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
                    affectedRowsReported = !isWrite;
                    o(v, columnTable, dqq, this, !dqu);
                    // If no row reached Hf during o, the write still reports one affected row
                    // here: "@affectedrows" is set to "1" on v and v.lN is called once.
                    if(!affectedRowsReported) {
                        v.Yj("@affectedrows", "1");
                        v.lN();
                    }
                }
            }
        }

        /// <summary>
        /// For each column whose "other:valueformat" equals "aggregate" ignoring case, calls
        /// item.uS with the column's lowercased "other:xPath" and lowercased name. Columns come
        /// from columnTable when it is set, otherwise from d, so one of them must be filled before
        /// this runs.
        /// </summary>
        private void AddAggregateColumns(ScriptItem item) {
            int columnCount = 0;
            int columnIndex;
            string valueFormat;
            string xPath;
            string columnName;
            if(columnTable != null) {
                columnCount = columnTable.q();
            } else {
                columnCount = d.Length;
            }

            for(columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                valueFormat = "";
                if(columnTable != null) {
                    // A missing valueformat becomes "" through ValueHelpers.ax with "" as the
                    // fallback, so such a column is not treated as an aggregate.
                    valueFormat = ValueHelpers.ax(columnTable.Wj(columnIndex, "other:valueformat"), "");
                } else {
                    valueFormat = ValueHelpers.ax(d[columnIndex].lt("other:valueformat"), "");
                }

                // "Aggregate" and "AGGREGATE" match, but "aggregated" does not.
                if(valueFormat.ToLower().Equals("aggregate")) {
                    // Both sources are lowercased, so an xPath of "/Root/Items" is passed as
                    // "/root/items".
                    xPath = columnTable != null ? ValueHelpers.ax(columnTable.Wj(columnIndex, "other:xPath"), "").ToLower() : ValueHelpers.ax(d[columnIndex].lt("other:xPath"), "").ToLower();
                    columnName = "";
                    if(columnTable != null) {
                        columnName = columnTable.h(columnIndex);
                    } else {
                        // For script outputs, "columnname" is preferred, and "info:name" is used
                        // only when it is null.
                        columnName = d[columnIndex].lt("columnname");
                        if(columnName == null) {
                            columnName = d[columnIndex].lt("info:name");
                        }
                    }

                    // uS is called once per aggregate column under the same two keys,
                    // "splitaggregatepath" and "splitaggregatename".
                    item.uS("splitaggregatepath", xPath);
                    item.uS("splitaggregatename", columnName.ToLower());
                }
            }
        }

        /// <summary>
        /// This is the default flow. Compared with F, it can pass on a pending PushedRows, may
        /// request errors in the result set, splits the xpath into repeat elements only for stored
        /// procedures, resolves the table's XPath from the XMLTABLE format or data model, and
        /// collects dotted select columns for J.
        /// </summary>
        public void c(OperationContext context) {
            string iteratorId = "XML-" + StatementHelpers.Xk(context, dqq);
            dqq.ul("iteratorid", iteratorId);
            bool defaultPaging = dqs != null && dqs.GetStatementType() != EvdeFen.Sql.StatementType.SELECT && dqs.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO && !dqs.IsStoredProcedure();
            dqu = ValueHelpers.ak(dqq.lt("enablepaging"), defaultPaging);
            HandleStateStore stateStore = (HandleStateStore)context.lu("statestore");
            XmlIteratorState state = (XmlIteratorState)stateStore.Ol(iteratorId);
            if(state != null) {
                base.d = state.G;
            } else {
                base.d = null;
            }
            if(base.d != null && !dqu) {
                if(base.d.Si()) {
                    XmlRequestReader.q(v, dqq, base.d);
                } else {
                    base.d.SH();
                    // state is non-null here, because base.d can only be non-null when it came
                    // from state. After SH, the PushedRows saved in state.Q, if any, is passed to
                    // base.c.
                    PushedRows pendingResult = state.Q;
                    if(pendingResult != null) {
                        base.c(pendingResult);
                    }
                }
            } else {
                if(dqu) {
                    dqq.ul("pushrowsnext", "FALSE");
                } else {
                    dqq.ul("pushrowsnext", "TRUE");
                    // Errors are pushed into the result set only in non-paging mode, and only when
                    // XmlReadSettings.n says so.
                    bool pushErrors = XmlReadSettings.n(v, dqq, l, S);
                    if(pushErrors) {
                        dqq.ul("pusherrorsinresultset", "TRUE");
                    }
                }
                if(dqs == null) {
                    v.kY(new PushedRows(), dqq, this);
                    return;
                }
                if(dqs.IsStoredProcedure()) {
                    // In c, only the stored-procedure path derives repeat elements from the xpath;
                    // table statements skip this step.
                    if(dqq.lj("repeatelement") == 0 && !ValueHelpers.rW(dqq.lt("xpath"))) {
                        int index = 0;
                        foreach(string repeatElement in ValueHelpers.EN(dqq.lt("xpath"), true, ";")) {
                            dqq.kX("repeatelement", repeatElement, index);
                            index += 1;
                        }
                    }

                    string scriptName;
                    if(dqs.GetExec() != null && dqs.GetExec().GetTable() != null) {
                        scriptName = dqs.GetExec().GetTable().GetName();
                    } else {
                        scriptName = dqs.GetOriginal();
                    }

                    scriptName += ".mirorel";
                    if(!ValueHelpers.rW(scriptName)) {
                        ScriptItem[] infoItems;
                        ObjectList outputs;
                        int outputIndex;
                        dqq.ul("@info", "");
                        infoItems = v.kb(scriptName, dqq, null);
                        outputs = new ObjectList();
                        foreach(ScriptItem infoItem in infoItems) {
                            if(infoItem.lt("info:type") != null && infoItem.lt("info:type").Equals("output")) {
                                outputs.Add(infoItem);
                            }
                        }
                        d = new ScriptItem[outputs.P()];
                        for(outputIndex = 0; outputIndex < outputs.P(); outputIndex++) {
                            d[outputIndex] = (ScriptItem)outputs.s(outputIndex);
                        }
                        AddAggregateColumns(dqq);
                    } else {
                        throw new ws("XMLProviderError", "Failed to get columns for table.");
                    }
                    o(v, d, dqq, this, !dqu);
                } else {
                    string dataModel;
                    bool isRelational = false;
                    // A "datamodel" input takes precedence over the connection's DataModel. Either
                    // falls back to XmlRequestReader.M, and only a match with XmlRequestReader.a selects the relational
                    // branch.
                    if(!ValueHelpers.rW(dqq.lt("datamodel"))) {
                        dataModel = ValueHelpers.ax(dqq.lt("datamodel"), XmlRequestReader.M);
                        isRelational = dataModel.ToUpper().Equals(XmlRequestReader.a);
                    } else {
                        dataModel = ValueHelpers.ax(dqr.GetConnectionProperty("DataModel"), XmlRequestReader.M);
                        isRelational = dataModel.ToUpper().Equals(XmlRequestReader.a);
                    }

                    EvdeFen.Sql.SqlStatement statement = dqs.GetStatement();
                    EvdeFen.Sql.SqlTable table = statement.GetTable();
                    // "query:table" is set before the format and data-model branches, so all three
                    // branches have it.
                    dqq.ul("query:table", table.GetName());
                    // The XMLTABLE format wins over the data model and uses the table info
                    // directly. Errors other than ws are wrapped in WrappedException; ws passes through
                    // unchanged.
                    if(ValueHelpers.ax(dqq.lt("xmlformat"), "XML").ToUpper().Equals("XMLTABLE")) {
                        EvdeFen.Sql.TableInfo tableInfo;
                        try {
                            tableInfo = StatementHelpers.h(context, table.GetName(), true);
                        } catch(ws) {
                            throw;
                        } catch(Exception ex) {
                            throw new WrappedException(ex);
                        }

                        // In XMLTABLE mode no XPath or parent path is worked out here; the table
                        // info goes to XmlRequestReader.n as it is.
                        XmlRequestReader.n(dqq, tableInfo);
                    } else if(isRelational) {
                        string parentName = "";
                        string leafName = "";
                        string childPath = "";
                        string middleName = "";
                        // For a dotted name, leafName is the part after the last dot, parentName
                        // the part before the first dot, childPath everything after the first dot,
                        // and middleName what lies between them. For "a.b.c" this gives "c", "a",
                        // "b.c" and "b"; for "a.c", middleName stays empty. A name with no dot, or
                        // whose only dot is its first character, leaves all four empty.
                        int lastDot = table.GetName().LastIndexOf('.');
                        if(lastDot > 0) {
                            leafName = table.GetName().Substring(lastDot + 1);
                            int firstDot = table.GetName().IndexOf('.');
                            parentName = table.GetName().Substring(0, firstDot);
                            childPath = table.GetName().Substring(firstDot + 1);
                            if(firstDot < lastDot) {
                                middleName = table.GetName().Substring(firstDot + 1, lastDot - firstDot - 1);
                            }
                        }

                        string tableXPath = null;
                        string parentTablePath = null;
                        try {
                            // Looks up the leaf name when one was split off, otherwise the full
                            // name. Any exception is swallowed, leaving tableXPath and
                            // parentTablePath null.
                            EvdeFen.Sql.TableInfo tableInfo = StatementHelpers.h(context, !ValueHelpers.rW(leafName) ? leafName : table.GetName(), true);
                            tableXPath = tableInfo.GetExtraInfo("xpath");
                            parentTablePath = tableInfo.GetExtraInfo("parenttablepath");
                            // When the found xpath already ends with the leaf name, as "/a/b/c"
                            // does for leaf "c", parentName and childPath are cleared so the table
                            // is not resolved under a parent below.
                            if(tableXPath != null && !ValueHelpers.rW(leafName) && tableXPath.EndsWith(leafName)) {
                                parentName = "";
                                childPath = "";
                            }
                        } catch(Exception) {
                        }

                        // A parent is resolved only when one remains and no xpath was found for
                        // the leaf. The parent's xpath is tried first, then the "xpath" input;
                        // with neither, the request fails.
                        if(!ValueHelpers.rW(parentName) && ValueHelpers.rW(tableXPath)) {
                            try {
                                EvdeFen.Sql.TableInfo tableInfo = StatementHelpers.h(context, parentName, false);
                                tableXPath = tableInfo.GetExtraInfo("xpath");
                            } catch(Exception) {
                            }

                            if(ValueHelpers.rW(tableXPath)) {
                                tableXPath = dqq.lt("xpath");
                            }

                            if(ValueHelpers.rW(tableXPath)) {
                                throw new ws("XMLGet", "Vertically flattening tables defined in RSD files is not permitted.  A XPath must be specified to vertically flatten this table.");
                            }

                            // R's return value becomes "parenttablepath", with "." and middleName
                            // appended when middleName is set; for "a.b.c" that is R's result
                            // followed by ".b".
                            string parentPath = XmlRequestReader.R(dqq, tableXPath, parentName, childPath, dataModel);
                            dqq.ul("parenttablepath", ValueHelpers.rW(middleName) ? parentPath : parentPath + "." + middleName);
                        } else {
                            // Without a parent to resolve, the "xpath" input fills a missing table
                            // xpath and any stored parent table path is passed on. R's return
                            // value is not used in this branch.
                            if(ValueHelpers.rW(tableXPath)) {
                                tableXPath = dqq.lt("xpath");
                            }

                            if(!ValueHelpers.rW(parentTablePath)) {
                                dqq.ul("parenttablepath", parentTablePath);
                            }

                            XmlRequestReader.R(dqq, tableXPath, parentName, childPath, dataModel);
                        }
                    } else {
                        string leafName = "";
                        string childPath = "";
                        // The split here is at the first dot only: for "a.b.c", leafName is "a"
                        // and childPath "b.c". A name with no dot, or one starting with a dot,
                        // leaves both empty, and the full name is looked up.
                        int firstDot = table.GetName().IndexOf('.');
                        if(firstDot > 0) {
                            leafName = table.GetName().Substring(0, firstDot);
                            childPath = table.GetName().Substring(firstDot + 1);
                        }

                        bool foundTable = false;
                        string tableXPath = null;
                        try {
                            // foundTable becomes true only when the lookup returns without
                            // throwing, even if its xpath is empty.
                            EvdeFen.Sql.TableInfo tableInfo = StatementHelpers.h(context, !ValueHelpers.rW(leafName) ? leafName : table.GetName(), false);
                            tableXPath = tableInfo.GetExtraInfo("xpath");
                            foundTable = true;
                        } catch(Exception) {
                        }

                        if(ValueHelpers.rW(tableXPath)) {
                            tableXPath = dqq.lt("xpath");
                        }

                        // These checks apply only to dotted names. Not found with no "xpath" input
                        // gives the invalid-vertical-table error; found but still without an xpath
                        // gives the RSD error. An undotted name goes on to R even when tableXPath
                        // is null or empty.
                        if(!ValueHelpers.rW(leafName)) {
                            if(!foundTable && ValueHelpers.rW(tableXPath)) {
                                throw new ws("XMLGet", "Invalid vertical table specified for the provided XPaths.  The vertical table must start with the last element in the XPath.");
                            }

                            if(ValueHelpers.rW(tableXPath)) {
                                throw new ws("XMLGet", "Vertically flattening tables defined in RSD files is not permitted.  A XPath must be specified to vertically flatten this table.");
                            }
                        }

                        XmlRequestReader.R(dqq, tableXPath, leafName, childPath, dataModel);
                    }

                    // For a SELECT, every selected column name with a dot after its first
                    // character is collected, such as "a.b" but not ".b" or "b". Other statement
                    // kinds pass an empty list to J.
                    TypedList<string> dottedColumns = new TypedList<string>();
                    if(dqs.GetStatementType() == EvdeFen.Sql.StatementType.SELECT) {
                        EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)dqs.GetSelect();
                        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns = select.GetColumns();
                        foreach(EvdeFen.Sql.SqlColumn column in selectColumns) {
                            if(column.GetColumnName().IndexOf('.') > 0) {
                                dottedColumns.Add(column.GetColumnName());
                            }
                        }
                    }

                    // The column lookup happens after the XPath inputs above are set, and it
                    // replaces columnTable on every call.
                    EvdeFen.Sql.ColumnInfo[] columns = StatementHelpers.s((EvdeFen.Sql.IDataConnection)dqr, table.GetCatalog(), table.GetSchema(), table.GetName());
                    columnTable = new ColumnTable(columns);
                    bool isWrite = dqs.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || dqs.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || dqs.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || dqs.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
                    affectedRowsReported = !isWrite;
                    // J receives the dotted column names along with the columns; the final
                    // argument is true when paging is off.
                    this.J(v, dottedColumns, columnTable, dqq, this, !dqu);
                    if(!affectedRowsReported) {
                        v.Yj("@affectedrows", "1");
                        v.lN();
                    }
                }

            }
        }

        /// <summary>
        /// Receives each row. With paging on, the row goes to dqv.c when dqv is set and dqv.M
        /// accepts it. For a write that still owes its affected-rows report, the first row is
        /// handled specially, and every call ends with v.lN.
        /// </summary>
        public void Hf(ScriptItem item) {
            string affectedRows;
            ScriptItem row;
            if(dqu) {
                if(dqv != null) {
                    if(dqv.M(item)) {
                        dqv.c(item);
                    }
                }
            }

            if(!affectedRowsReported) {
                // A first row that already carries "@affectedrows" passes through unchanged.
                // Otherwise a new row from v.lf gets ld(true) when item.lC is true, and
                // ValueHelpers.JT is called with item and that row. "@affectedrows" is then set to
                // "1" and emitted with v.lN, after which JT is called with the row and v.lj().
                affectedRows = item.lt("@affectedrows");
                if(ValueHelpers.rW(affectedRows)) {
                    row = v.lf();
                    if(item.lC()) {
                        row.ld(true);
                    }

                    ValueHelpers.JT(item, row, false);
                    v.Yj("@affectedrows", "1");
                    v.lN();
                    ValueHelpers.JT(row, v.lj(), false);
                }

                // The flag is set even when the row already carried "@affectedrows", so this
                // branch runs at most once until F or c resets it.
                affectedRowsReported = true;
            }

            // This runs for every row, so a write's first row without "@affectedrows" leads to two
            // lN calls.
            v.lN();
        }
    }

    /// <summary>
    /// Per-iterator state kept in the handle state store under the "XML-" id. G is the cached
    /// result that F and c reuse, and Q is a pending PushedRows that only c passes on; HH calls SH
    /// on G and then drops both references.
    /// </summary>
    internal class XmlIteratorState : HandleState {
        public void HH() {
            G.SH();
            G = null;
            Q = null;
        }

        public CachedRows G = null;
        public PushedRows Q = null;
    }

    internal class ConnectionInputs {
        /// <summary>
        /// Fills a request item from the connection stored under "connection" in the context. Apart
        /// from the keys noted below, each key follows one rule: the item keeps any non-empty value
        /// of its own, and the connection property is copied in only when the item value is empty
        /// and the property is not. For example, an empty item "xpath" with XPath "/a/b" becomes
        /// "/a/b", while an item "xpath" of "/c" stays "/c".
        /// </summary>
        public static void q(OperationContext context, ScriptItem item) {
            EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)context.lu("connection");
            StatementHelpers.q(item, connection);
            // connectionid is overwritten whenever "_userconnection" is set, regardless of any
            // value already on the item.
            if(!ValueHelpers.rW(connection.GetConnectionProperty("_userconnection"))) {
                item.ul("connectionid", connection.GetConnectionProperty("_userconnection"));
            }

            // filelocation is taken from ProviderDataConnection.IW, not from the Location property
            // itself; Location only has to be non-empty. The cast throws InvalidCastException for
            // any other connection type.
            if(!ValueHelpers.rW(item.lt("filelocation")) || ValueHelpers.rW(connection.GetConnectionProperty("Location"))) {
            } else {
                item.ul("filelocation", ((ProviderDataConnection)connection).IW());
            }

            if(!ValueHelpers.rW(item.lt("backwardscompatibilitymode")) || ValueHelpers.rW(connection.GetConnectionProperty("BackwardsCompatibilityMode"))) {
            } else {
                item.ul("backwardscompatibilitymode", connection.GetConnectionProperty("BackwardsCompatibilityMode"));
            }

            // uriseparator is always written, from URISeparator or "," when that is unset, so it
            // replaces any value already on the item.
            item.ul("uriseparator", ValueHelpers.ax(connection.GetConnectionProperty("URISeparator"), ","));
            if(!ValueHelpers.rW(item.lt("uri")) || ValueHelpers.rW(connection.GetConnectionProperty("URI"))) {
            } else {
                item.ul("uri", connection.GetConnectionProperty("URI"));
            }

            // XmlReadSettings.F runs after uri is filled in and before xpath and the remaining
            // keys are copied.
            XmlReadSettings.F(context, item, connection);
            if(!ValueHelpers.rW(item.lt("xpath")) || ValueHelpers.rW(connection.GetConnectionProperty("XPath"))) {
            } else {
                item.ul("xpath", connection.GetConnectionProperty("XPath"));
            }

            if(!ValueHelpers.rW(item.lt("flattenarrays")) || ValueHelpers.rW(connection.GetConnectionProperty("FlattenArrays"))) {
            } else {
                item.ul("flattenarrays", connection.GetConnectionProperty("FlattenArrays"));
            }

            if(!ValueHelpers.rW(item.lt("flattenobjects")) || ValueHelpers.rW(connection.GetConnectionProperty("FlattenObjects"))) {
            } else {
                item.ul("flattenobjects", connection.GetConnectionProperty("FlattenObjects"));
            }

            if(!ValueHelpers.rW(item.lt("qualifycolumns")) || ValueHelpers.rW(connection.GetConnectionProperty("QualifyColumns"))) {
            } else {
                item.ul("qualifycolumns", connection.GetConnectionProperty("QualifyColumns"));
            }

            if(!ValueHelpers.rW(item.lt("dropprefixcount")) || ValueHelpers.rW(connection.GetConnectionProperty("DropPrefixCount"))) {
            } else {
                item.ul("dropprefixcount", connection.GetConnectionProperty("DropPrefixCount"));
            }

            if(!ValueHelpers.rW(item.lt("datamodel")) || ValueHelpers.rW(connection.GetConnectionProperty("DataModel"))) {
            } else {
                // The DataModel property is uppercased, must equal XmlRequestReader.M, dqo or a,
                // and is stored uppercased; any other value throws ws. An item that already has
                // "datamodel" skips this check.
                string dataModel = connection.GetConnectionProperty("DataModel").ToUpper();
                if(!dataModel.ToUpper().Equals(XmlRequestReader.M) && !dataModel.ToUpper().Equals(XmlRequestReader.dqo) && !dataModel.ToUpper().Equals(XmlRequestReader.a)) {
                    throw new ws("JSONStreamTablesParser", "Invalid DataModel Specified: " + dataModel);
                }

                item.ul("datamodel", dataModel);
            }

            if(!ValueHelpers.rW(item.lt("pushattributes")) || ValueHelpers.rW(connection.GetConnectionProperty("PushAttributes"))) {
            } else {
                item.ul("pushattributes", connection.GetConnectionProperty("PushAttributes"));
            }

            if(!ValueHelpers.rW(item.lt("xmlformat")) || ValueHelpers.rW(connection.GetConnectionProperty("XMLFormat"))) {
            } else {
                // XMLFormat is uppercased and must be "XML" or "XMLTABLE", so "xmltable" is stored
                // as "XMLTABLE"; other values throw ws.
                string xmlFormat = connection.GetConnectionProperty("XMLFormat").ToUpper();
                if(!xmlFormat.Equals("XML") && !xmlFormat.Equals("XMLTABLE")) {
                    throw new ws("ProviderXML", "Invalid XMLFormat Specified: " + xmlFormat);
                }

                item.ul("xmlformat", xmlFormat);
            }

            if(!ValueHelpers.rW(item.lt("rowscandepth")) || ValueHelpers.rW(connection.GetConnectionProperty("RowScanDepth"))) {
            } else {
                item.ul("rowscandepth", connection.GetConnectionProperty("RowScanDepth"));
            }

            if(!ValueHelpers.rW(item.lt("pagesize")) || ValueHelpers.rW(connection.GetConnectionProperty("PageSize"))) {
            } else {
                item.ul("pagesize", connection.GetConnectionProperty("PageSize"));
            }

            if(!ValueHelpers.rW(item.lt("typedetectionscheme")) || ValueHelpers.rW(connection.GetConnectionProperty("typedetectionscheme"))) {
            } else {
                item.ul("typedetectionscheme", connection.GetConnectionProperty("typedetectionscheme"));
            }

            if(!ValueHelpers.rW(item.lt("metadatadiscoveryuri")) || ValueHelpers.rW(connection.GetConnectionProperty("MetadataDiscoveryURI"))) {
            } else {
                item.ul("metadatadiscoveryuri", connection.GetConnectionProperty("MetadataDiscoveryURI"));
            }

            if(!ValueHelpers.rW(item.lt("tableidentificationoptions")) || ValueHelpers.rW(connection.GetConnectionProperty("TableIdentificationOptions"))) {
            } else {
                // TableIdentificationOptions, PushKeyColumn and PrefixColumns are stored
                // uppercased, like DataModel and XMLFormat above. Other copied values keep their
                // case.
                item.ul("tableidentificationoptions", connection.GetConnectionProperty("TableIdentificationOptions").ToUpper());
            }

            if(!ValueHelpers.rW(item.lt("pushkeycolumn")) || ValueHelpers.rW(connection.GetConnectionProperty("PushKeyColumn"))) {
            } else {
                item.ul("pushkeycolumn", connection.GetConnectionProperty("PushKeyColumn").ToUpper());
            }

            if(!ValueHelpers.rW(item.lt("keycolumnname")) || ValueHelpers.rW(connection.GetConnectionProperty("KeyColumnName"))) {
            } else {
                item.ul("keycolumnname", connection.GetConnectionProperty("KeyColumnName"));
            }

            if(!ValueHelpers.rW(item.lt("columnprefixdelimiter")) || ValueHelpers.rW(connection.GetConnectionProperty("ColumnPrefixDelimiter"))) {
            } else {
                item.ul("columnprefixdelimiter", connection.GetConnectionProperty("ColumnPrefixDelimiter"));
            }

            if(!ValueHelpers.rW(item.lt("prefixcolumns")) || ValueHelpers.rW(connection.GetConnectionProperty("PrefixColumns"))) {
            } else {
                item.ul("prefixcolumns", connection.GetConnectionProperty("PrefixColumns").ToUpper());
            }

            if(!ValueHelpers.rW(item.lt("pathdelimiter")) || ValueHelpers.rW(connection.GetConnectionProperty("PathDelimiter"))) {
            } else {
                item.ul("pathdelimiter", connection.GetConnectionProperty("PathDelimiter"));
            }

            if(!ValueHelpers.rW(item.lt("identifyaggregates")) || ValueHelpers.rW(connection.GetConnectionProperty("IdentifyAggregates"))) {
            } else {
                item.ul("identifyaggregates", connection.GetConnectionProperty("IdentifyAggregates"));
            }

            if(!ValueHelpers.rW(item.lt("roottablename")) || ValueHelpers.rW(connection.GetConnectionProperty("TableName"))) {
            } else {
                // The connection's TableName property is stored under "roottablename".
                item.ul("roottablename", connection.GetConnectionProperty("TableName"));
            }

            if(!ValueHelpers.rW(item.lt("enablepaging")) || ValueHelpers.rW(connection.GetConnectionProperty("enablepaging"))) {
            } else {
                item.ul("enablepaging", connection.GetConnectionProperty("enablepaging"));
            }

            if(!ValueHelpers.rW(item.lt("sorttablecolumns")) || ValueHelpers.rW(connection.GetConnectionProperty("sorttablecolumns"))) {
            } else {
                item.ul("sorttablecolumns", connection.GetConnectionProperty("sorttablecolumns"));
            }

            if(!ValueHelpers.rW(item.lt("sorttablecolumnsordinal")) || ValueHelpers.rW(connection.GetConnectionProperty("sorttablecolumnsordinal"))) {
            } else {
                item.ul("sorttablecolumnsordinal", connection.GetConnectionProperty("sorttablecolumnsordinal"));
            }

            if(!ValueHelpers.rW(item.lt("includeresourcecolumns")) || ValueHelpers.rW(connection.GetConnectionProperty("includeresourcecolumns"))) {
            } else {
                item.ul("includeresourcecolumns", connection.GetConnectionProperty("includeresourcecolumns"));
            }

            if(!ValueHelpers.rW(item.lt("generateschemaoptions")) || ValueHelpers.rW(connection.GetConnectionProperty("generateschemaoptions"))) {
            } else {
                item.ul("generateschemaoptions", connection.GetConnectionProperty("generateschemaoptions"));
            }

            if(!ValueHelpers.rW(item.lt("ignorecontenttype")) || ValueHelpers.rW(connection.GetConnectionProperty("IgnoreContentType"))) {
            } else {
                item.ul("ignorecontenttype", connection.GetConnectionProperty("IgnoreContentType"));
            }

            if(!ValueHelpers.rW(item.lt("flattenrowlimit")) || ValueHelpers.rW(connection.GetConnectionProperty("flattenrowlimit"))) {
            } else {
                item.ul("flattenrowlimit", connection.GetConnectionProperty("flattenrowlimit"));
            }

            // Accept and AcceptContentType follow the same copy rule under separate keys, "accept"
            // and "acceptcontenttype".
            if(!ValueHelpers.rW(item.lt("accept")) || ValueHelpers.rW(connection.GetConnectionProperty("Accept"))) {
            } else {
                item.ul("accept", connection.GetConnectionProperty("Accept"));
            }

            if(!ValueHelpers.rW(item.lt("acceptcontenttype")) || ValueHelpers.rW(connection.GetConnectionProperty("AcceptContentType"))) {
            } else {
                item.ul("acceptcontenttype", connection.GetConnectionProperty("AcceptContentType"));
            }

            if(!ValueHelpers.rW(item.lt("encodepostdata")) || ValueHelpers.rW(connection.GetConnectionProperty("encodepostdata"))) {
            } else {
                item.ul("encodepostdata", connection.GetConnectionProperty("encodepostdata"));
            }

            if(!ValueHelpers.rW(item.lt("followredirects")) || ValueHelpers.rW(connection.GetConnectionProperty("FollowRedirects"))) {
            } else {
                item.ul("followredirects", connection.GetConnectionProperty("FollowRedirects"));
            }
        }
    }

    /// <summary>
    /// Closes a stored handle by passing the context's "handle" value to HandleStateCloser.F; Hr
    /// returns an empty string.
    /// </summary>
    internal class CloseHandleOperation : IScriptOperation {
        public string Hr() {
            return "";
        }

        public void Hk(OperationContext context) {
            // An empty or missing handle is rejected before HandleStateCloser.F is reached.
            string handle = context.li("handle");
            if(ValueHelpers.rW(handle)) {
                throw new ws("Close", "Handle required by Close operation");
            }

            HandleStateCloser.F(handle);
        }
    }
}
