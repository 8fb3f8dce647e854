/*
 * Runs an insert and writes its outputs. rz loads the connection, query and inputs, sets the qbXML
 * version, and reads the entity name, object type and line key. Insert then picks an add or update
 * function name from the object type. A plain INSERT is sent once through SendInsert. An INSERT
 * ... SELECT reads the source table and either collects every row into one line-item request or
 * sends a parsed single-row INSERT for each row. Execute calls the named function with this object
 * as row receiver, so py gathers the responses, and then writes either LastResultInfo rows or the
 * insert's output rows.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Data.SqlTypes;

namespace bao220o {
    class QbInsertOperation: QbOperationBase, IQbOperation, IRowReceiver {
        public virtual void rz(OperationContext c) {
            this.context = c;
            
            // InitRequest must run first because SetQbXmlVersion reads the connection and inputs
            // it sets, and CreateInsertInfo later parses the version that SetQbXmlVersion caches
            // on the connection.
            this.InitRequest(c);//connection, query
            this.SetQbXmlVersion(c);//qbxmlversion
            this.ReadObjectInfo(c);//entityname, objecttype, linekey

            try {
                this.Insert(c);
            }
            catch (QbException e) {
                // RethrowError turns an authorization-denied message into an UnauthorizedException
                // with code 401 and rethrows any other QbException unchanged.
                RethrowError(e);
            }
        }

        /// <summary>
        /// s, the function name, decides the path. KnownList and KnownTransaction use "qbAdd" plus
        /// the entity name. List, Transaction and OtherCollection use the generic "qbAdd" with
        /// objecttype and objectname inputs. LineItem uses "qbAdd" plus the entity name, switched
        /// to "qbUpdate" when the statement carries the parent id column. Any other object type
        /// leaves s as "" and reaches the error 500 below.
        /// </summary>
        public void Insert(OperationContext c) {
            string s = "";
            Boolean bIntegerObj = false;//set for an insert from a select
            int i = 1;//numbers the line inputs of a bulk insert

            WZ vt = null;
            QbRequestBuilder info = this.CreateInsertInfo(c); info.U("selectindividualcolumns");

            if (this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction")) {
                s = "qbAdd" + this.entityName;
            }
            else if (this.objectType.Equals("List") || this.objectType.Equals("Transaction") || this.objectType.Equals("OtherCollection")) {
                s = "qbAdd";
                info.c(true);

                // A listtype setting overrides objecttype; otherwise List maps to "List" and
                // Transaction or OtherCollection to "Txn".
                if (!TextHelpers.oG(this.inputs.dd("listtype"))) {
                    this.inputs.eV("objecttype", this.inputs.dd("listtype"));
                }
                else if (this.objectType.Equals("List"))
                    this.inputs.eV("objecttype", "List");
                else
                    this.inputs.eV("objecttype", "Txn");

                this.inputs.eV("objectname", this.entityName);
            }
            else if (this.objectType.Equals("LineItem")) {
                s = "qbAdd" + this.entityName;

                //get the column value for the parent id, if it exists
                string str = QbOperationBase.GetShortName(this.entityName);//CCCharge or BillPayment
                string s2 = SchemaHelpers.Z(this.parser.GetStatement().GetColumns(), str + "id");

                if (!TextHelpers.oG(s2)) {
                    s = "qbUpdate" + this.entityName;
                    this.inputs.eV("id", s2);
                }
            }

            if (TextHelpers.oG(s))
                throw QbErrors.n("500", "Unknown {0}. Please set one of the following: {1}.", new object[] { "ObjectType", "KnownList, KnownTransaction, LineItem, List, or Transaction."});

            // responses is cleared only here, so in the per-row branch below the responses of all
            // rows collect in the same list.
            this.responses.Clear();

            // Without a SELECT source the statement's own values go out in one request, and
            // bIntegerObj stays false, so outputs are written as normal rows.
            if (this.parser.GetInsert() == null || this.parser.GetInsert().GetSelect()==null) {
                this.SendInsert(false, info, this.parser.GetInsert(), s, vt);
            }
            else {
                bIntegerObj = true;
                // bIntegerObj true makes Execute record success or failure as LastResultInfo rows
                // on vt instead of throwing.
                vt = this.connection.rC();

                string tableName = this.parser.GetInsert().GetSelect().GetTable().GetName();

                WH dataReader = null;

                try {
                    dataReader = vt.E(new SqlTable(tableName));
                }
                catch (Exception exc) {
                    throw new YK(ErrorInfo.f(exc));
                }

                if (dataReader != null && dataReader.pe() > 0) {
                    ObjectMap hashtable = new ObjectMap();
                    Wb selectStatementColumnInfos =  new Wb(dataReader, this.parser.GetInsert().GetSelect().GetColumns(), this.parser.GetInsert().GetColumns(), this.parser.GetInsert().GetTable(), (IDataConnection)this.connection);

                    while (dataReader.pB()) {
                        // For line items, all selected rows build a single request. Non-array
                        // columns must carry the same value in every row and are stored once.
                        // Array columns are numbered per row: with three rows a column X becomes
                        // X#1, X#2 and X#3, and the behavior key (item_behavior for line key
                        // itemlineid) gets "ADD" under #1 to #3.
                        if (TextHelpers.dV(this.entityName, "LineItem")) {
                            string sObjectId = QbOperationBase.GetBehaviorKey(this.lineKey);
                            for (int iCol = 0; iCol < selectStatementColumnInfos.U.Length; iCol++) {
                                //setup the request from the selected columns
                                ColumnInfo column = selectStatementColumnInfos.r[iCol];
                                string sColumnname = column.GetColumnName();
                                string sValue = dataReader.rx(iCol);

                                // The column's other:isArray extra info decides whether its value
                                // belongs to each line or to the whole request.
                                if (!TextHelpers.dm((String)column.GetExtraInfo("other:isArray"), false)) {
                                    if (hashtable.ContainsKey(sColumnname)) {
                                        if (!((string)hashtable.c(sColumnname)).Equals(sValue))
                                            throw QbErrors.n("500", "Multiple values found for the {0} column. Please specify only a single value.", new object[] { sColumnname });
                                    }
                                    else {
                                        this.inputs.eV(sColumnname, sValue);
                                        hashtable.j(sColumnname, (string)sValue);
                                    }
                                }
                                else {
                                    this.inputs.eV(column.GetColumnName() + "#" + i, sValue);
                                }
                            }

                            // i is incremented after use, so after the loop it equals the row
                            // count plus one, which Execute uses as its loop bound.
                            this.inputs.eV(sObjectId + "#" + i++, "ADD");
                        }
                        else {
                            //build a single row insert for this row
                            TextBuilder parserStringCols = new TextBuilder();
                            TextBuilder parserStringVals = new TextBuilder();

                            for (int iCol = 0; iCol < selectStatementColumnInfos.U.Length; iCol++) {
                                ColumnInfo column = selectStatementColumnInfos.r[iCol];
                                string sColValue = dataReader.rx(iCol);
                                if (sColValue != null)
                                    sColValue = sColValue.Replace("'", "''");
                                parserStringCols.yp(column.GetColumnName()).yp(", ");
                                parserStringVals.yp("'").yp(sColValue).yp("'").yp(", ");
                            }

                            // The -2 matches the two-character ", " separator appended after the
                            // last column and the last value.
                            if (parserStringCols.yO() > 1)
                                parserStringCols.j(parserStringCols.yO() - 2);

                            if (parserStringVals.yO() > 1)
                                parserStringVals.j(parserStringVals.yO() - 2);

                            string sParser = "INSERT INTO " + this.parser.GetInsert().GetTable().GetName() + " ("+ parserStringCols.ToString() + ") VALUES (" + parserStringVals.ToString() + ")";
                            SqlParser tempParser = SqlParser.Parse(sParser);

                            // isParentBulk marks these inputs as coming from a per-row send of a
                            // SELECT source.
                            this.inputs.eV("isParentBulk", "true");
                            this.SendInsert(bIntegerObj, info, tempParser.GetInsert(), s, vt);
                        }
                    }

                    //after looping through the result set, send the collected line items
                    if (TextHelpers.dV(this.entityName, "LineItem")) {
                        if (hashtable.Contains(this.entityName.ToLower() + "id")) {
                            s = "qbUpdate" + this.entityName;
                            this.inputs.eV("id", (string)hashtable.c(this.entityName.ToLower() + "id"));
                        }
                        this.Execute(bIntegerObj, s, i, vt);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the builder from the insert statement and inputs, keeps the collection info it
        /// returns for later output, and executes with iOutItems 2, which gives exactly one result
        /// row in bulk mode.
        /// </summary>
        private void SendInsert(Boolean bIntegerObj, QbRequestBuilder info, SqlInsertStatement insert, string sQBFunction, WZ resultSet) {
            info.cpa = this.connection;
            info.Q(insert, this.inputs);//also populates the request inputs

            if (TextHelpers.h(sQBFunction, "qbUpdate", false)) {//an update, must specify ID
                // For updates, every numbered line index in the inputs gets behavior "ADD" under
                // the line key's behavior key.
                this.SetLineBehavior(this.inputs, "ADD");

                this.inputs.eV("includeretelements", info.Y());
            }

            this.collections = info.Fj();

            this.Execute(bIntegerObj, sQBFunction, 2, resultSet);//exec the XML
        }

        /// <summary>
        /// In bulk mode (bIntegerObj true), a failure of the call is caught and recorded, and rows
        /// 1 to iOutItems-1 are written to resultSet under LastResultInfo. Otherwise errors
        /// propagate, affected rows is set to 1, and outputs are written according to the object
        /// type.
        /// </summary>
        private void Execute(Boolean bIntegerObj, string sQBFunction, int iOutItems, WZ resultSet) {
            if (bIntegerObj) {
                Boolean bSuccess = true;
                String sErrorMsg = "", sErrorCode = "";

                try {
                    this.context.kI(functionMap.c(sQBFunction), this.inputs, this);
                }
                catch (System.Exception exc) {                    
                    sErrorMsg = ErrorInfo.f(exc);
                    sErrorCode = ErrorInfo.h(exc) + "";
                    bSuccess = false;
                }

                //build the result set
                ObjectMap outputCols = new ObjectMap();
                int x = 0;
                outputCols.j("Id", x++);
                outputCols.j("Success", x++);
                outputCols.j("ErrorStatusCode", x++);
                outputCols.j("ErrorMessage", x++);
                outputCols.j("ErrorDescription", x++);
                outputCols.j("AffectedRows", x++);

                for (int i = 1; i < iOutItems; i++) {
                    String sReturnID = "";

                    // The id of response i-1 is used only when this guard holds; otherwise the Id
                    // column comes from an empty string.
                    if (this.responses.h() < iOutItems && i <= this.responses.h()) {
                        sReturnID = ((ResponseColumns)this.responses.i(i - 1)).K("id");
                    }

                    NamedValues viewSet = this.context.dg();
                    viewSet.dF(true);

                    ObjectList viewRow = new ObjectList();
                    viewRow.Add(TextHelpers.db(sReturnID, ""));
                    // Success and AffectedRows follow bSuccess as "true"/"1" or "false"/"0", and
                    // ErrorDescription is always written empty.
                    viewRow.Add(bSuccess ? "true" : "false");
                    viewRow.Add(sErrorCode);
                    viewRow.Add(sErrorMsg);
                    viewRow.Add("");
                    viewRow.Add(bSuccess ? "1" : "0");

                    viewSet.ds(outputCols);
                    viewSet.dT(viewRow);

                    try {
                        // A failure while storing the row is rethrown as a QbException whose first
                        // argument is empty.
                        resultSet.v("LastResultInfo", viewSet);
                    }
                    catch (System.Exception exc) {
                        throw new QbException("", ErrorInfo.f(exc));
                    }
                }
            }
            else {
                this.context.kI(functionMap.c(sQBFunction), this.inputs, this);

                // The line key is lowercased before the output writers use it to look up response
                // columns.
                if (!TextHelpers.oG(this.lineKey))
                    this.lineKey = this.lineKey.ToLower();

                this.SetAffectedRows(1);

                // List and Transaction types, including their Known forms, write plain rows or
                // collection rows depending on the collections list SendInsert stored. LineItem
                // writes from the last response only, and OtherCollection writes one row per line.
                if (this.objectType.Equals("List") || this.objectType.Equals("Transaction") || this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction")) {
                    if (this.collections.h() < 1)
                        this.WriteOutputs();
                    else
                        this.WriteCollectionOutputs();
                }
                else if (this.objectType.Equals("LineItem"))   
                    this.WriteLineItemOutputs(this.lineKey,true);
                else if (this.objectType.Equals("OtherCollection"))   
                    this.WriteOtherCollectionOutputs(this.lineKey);
            }
        }

        public String pu() {
            String sResult = "";
            return sResult;
        }

        /// <summary>
        /// Called for each response from the executed function; the converted columns are appended
        /// to responses for Execute and the output writers.
        /// </summary>
        public void py(NamedValues response) {
            ResponseColumns s = ((ResponseValues)(object)response).c();
            this.responses.Add(s);
        }

    }
}
