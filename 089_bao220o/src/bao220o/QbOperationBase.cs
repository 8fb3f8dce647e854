/*
 * Keeps the state an operation shares across its steps and turns responses into output rows.
 * InitRequest, SetQbXmlVersion and ReadObjectInfo fill the connection, parser, inputs and entity
 * fields. CreateInsertInfo builds a request builder from them, executed functions add to
 * responses, and the Write... methods emit each response as context rows, using the collections
 * list for nested columns. Line-level rows carry a composite "parent|line" id that SetUpdateIds
 * splits back into id and line-key inputs. connectionGuids and functionMap are static, so every
 * operation instance shares them.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Net;

namespace bao220o {
    class QbOperationBase {
        /// <summary>
        /// Holds the parsed SQL from the "query" context value; CreateInsertInfo reads its table
        /// name and Insert reads its columns and SELECT source.
        /// </summary>
        protected internal EvdeFen.Sql.SqlParser parser;

        protected internal void InitRequest(OperationContext c) {
            this.context = c;
            
            this.connection = (QbConnection)c.dB("connection");
            this.parser = (SqlParser)c.dB("query");

            this.inputs = c.dg();            
            TextHelpers.tF(c.dd(), inputs, false);

            DataAccessRegistry.v(c, inputs);
        }
        
        /// <summary>
        /// entityname is required for every object type, and linekey only for LineItem, because
        /// line outputs and behavior keys are built from it.
        /// </summary>
        public void ReadObjectInfo(OperationContext c) {
            this.entityName = c.Oz("entityname");
            if (TextHelpers.oG(this.entityName))
                throw QbErrors.n("500", "The name of the entity must be specified.", new object[0]);

            this.objectType = c.Oz("objecttype");

            this.lineKey = c.Oz("linekey");
            if (TextHelpers.oG(this.lineKey) && this.objectType.Equals("LineItem"))
                throw QbErrors.n("500", "The line key must be specified if the object type is LineItem.", new object[0]);
        }

        public QbRequestBuilder CreateInsertInfo(OperationContext c) {
            QbRequestBuilder info = new QbRequestBuilder();
            // The builder is configured from the target table, the cached qbXML version as a
            // number, the rename setting, and the aggregatecolumns, childtables, childlinekeys and
            // qbcollections settings. The version must already be cached by SetQbXmlVersion.
            info.R(SchemaHelpers.l(c, this.parser.GetStatement().GetTableName()));
            info.E(ParseVersion(this.connection.GetConnectionProperty("_temp_qbxmlversion")));
            info.Q(this.connection.GetConnectionProperty(RemoteConnectorSettings.v));

            info.K(c.Oz("aggregatecolumns"));
            info.o(c.Oz("childtables"));
            info.Z(c.Oz("childlinekeys"));

            info.YI(this.connection.Ha(RemoteConnectorSettings.A, false));
            info.YY(c.Oz("qbcollections"));
            return info;
        }

        public void SetQbXmlVersion(OperationContext c) {
            //if we don't have any inputs, we didn't get sent the ver info yet.
            if (TextHelpers.oG(this.inputs.dd(""))) {
                // For the QBDEFAULT setting, the version comes from aXM only when the oG check on
                // the cached _temp_qbxmlversion property holds, so later calls on the same
                // connection reuse the stored value. Any other configured version is copied into
                // both the cache and the qbxmlversion input.
                string s = this.connection.GetConnectionProperty(RemoteConnectorSettings.g);

                if (TextHelpers.oG(s) || TextHelpers.dV(s,"QBDEFAULT")) {
                    if (TextHelpers.oG(this.connection.GetConnectionProperty("_temp_qbxmlversion")))
                        this.connection.SetConnectionProperty("_temp_qbxmlversion", new aXM().P(c, inputs));

                    this.inputs.eV("qbxmlversion", this.connection.GetConnectionProperty("_temp_qbxmlversion"));
                }
                else {
                    this.connection.SetConnectionProperty("_temp_qbxmlversion", this.connection.GetConnectionProperty(RemoteConnectorSettings.g));
                    this.inputs.eV("qbxmlversion", this.connection.GetConnectionProperty(RemoteConnectorSettings.g));
                }
            }
        }

        /// <summary>
        /// Starts from the default 8. The loop replaces s through SubstringHelpers.n while its
        /// first character is not a digit, stepping i back so the same position is checked again.
        /// It stops once s starts with a digit or i reaches its length, and an empty remainder
        /// keeps 8. s must not be null, since ToLower is called on it.
        /// </summary>
        public static Double ParseVersion(String s) {
            Double dValue = 8;

            s = s.ToLower();

            for (int i = 0; i < s.Length; i++) {
                if (s[0] >= '0' && s[0] <= '9')
                    break;
                else {
                    s = SubstringHelpers.n(s,0, s.Length - 1);
                    i--;
                }
            }
            
            if(s.Length>0)
                dValue = TextHelpers.u(s,8, System.Globalization.CultureInfo.InvariantCulture);
            
            return dValue;
        }

        /// <summary>
        /// Finds the highest count over all input keys and writes s2 under the behavior key for
        /// each index: with a highest count of 3 and line key expenselineid it sets
        /// expensebehavior#1 to #3. It writes into this.inputs rather than i, so callers pass
        /// this.inputs as i.
        /// </summary>
        protected internal void SetLineBehavior(NamedValues i, String s2) {
            string[] _arr = i.du();

            int iCount=0;

            //get the highest count
            for (int x=0; x<_arr.Length; x++) {
                if (i.dy(_arr[x]) > iCount)
                    iCount = i.dy(_arr[x]);
            }

            //get the key to add to
            string sBaseKey = GetBehaviorKey(this.lineKey);

            //add the key
            for (int x = 0; x < iCount; x++) {
                this.inputs.eV(sBaseKey + "#" + (x + 1), s2);
            }
        }

        /// <summary>
        /// Maps a line key, ignoring case, to the input key that carries line behavior; three line
        /// keys share item_behavior. Any unlisted key yields "", which makes keys such as "#1". s
        /// must not be null.
        /// </summary>
        public static string GetBehaviorKey(String s) {
            String s2 = "";

            if (s.ToLower().Equals("itemlineid") || s.ToLower().Equals("lineitemid") || s.ToLower().Equals("lineitemnumber"))
                s2 = "item_behavior";
            else if (s.ToLower().Equals("expenselineid"))
                s2 = "expensebehavior";
            else if (s.ToLower().Equals("appliedtorefid"))
                s2 = "appliedto_behavior";
            else if (s.ToLower().Equals("earningsid"))
                s2 = "earningsbehavior";
            else if (s.ToLower().Equals("lineid"))
                s2 = "linebehavior";
            else if (s.ToLower().Equals("shiptoname"))
                s2 = "shiptobehavior";
            else if (s.ToLower().Equals("noteid"))
                s2 = "notebehavior";

            return s2;
        }

        protected internal void SetUpdateIds(String sLineItemID) {
            string[] sIDs = TextHelpers.Nd(sLineItemID, "|");//the keys separated by | 

            // A composite id such as "100|7" sets id to 100, and sets lineId and the line-key
            // input to 7. Without a second part only id is set, and lineId keeps its previous
            // value.
            this.inputs.eV("id", sIDs[0]);//the parent ID
            
            if (sIDs.Length > 1) {
                //the line ID
                this.lineId = sIDs[1];
                this.inputs.eV(this.lineKey, this.lineId);
            }
        }

        public void SetAffectedRows(int iAffectedRows) {
            this.context.Ny("@affectedrows", iAffectedRows + "");
            this.context.dx();
        }

        /// <summary>
        /// Writes one output row per response: its columns, custom fields when present, and an id.
        /// For List and Transaction the id is replaced by listid or txnid when that value is
        /// present.
        /// </summary>
        public void WriteOutputs() {
            String[] sTableEntity = new String[0];

            // renameoutputs is read in pairs, source then target, so "a,b,c,d" copies a into b and
            // c into d. It needs an even number of entries, since index d + 1 is read for each
            // pair.
            if (!TextHelpers.oG(this.context.Oz("renameoutputs")))
                sTableEntity = TextHelpers.NN(this.context.Oz("renameoutputs"), ',');

            string sRenameTo = this.connection.GetConnectionProperty(RemoteConnectorSettings.v);

            // The rename setting falls back to RemoteConnectorSettings.c and is passed to
            // WriteCustomFields, which picks JSON or XML formatting from it.
            if (TextHelpers.oG(sRenameTo))
                sRenameTo = RemoteConnectorSettings.c;

            for (int i=0; i< responses.h(); i++) {
                ResponseColumns h = (ResponseColumns)responses.i(i);//response

                    //outputs
                    NamedValues view = this.context.dy();

                    ResponseColumns view2 = ((ResponseValues)(Object)view).c();
                    view2.Ot(h.G());
                    if (!TextHelpers.oG(view2.D("customfield_name", 1)))
                        this.WriteCustomFields(view2, "customfield_name", sRenameTo);

                    this.context.Ny("id", h.K("id"));

                    if (this.objectType.Equals("List")) {
                        string s7 = view2.K("listid");

                        if (!TextHelpers.oG(s7))
                            this.context.Ny("id", s7);
                    }
                    else if (this.objectType.Equals("Transaction")) {
                        string s7 = view2.K("txnid");

                        if (!TextHelpers.oG(s7))
                            this.context.Ny("id", s7);
                    }

                    for (int d = 0; d < sTableEntity.Length; d += 2)
                        this.context.Ny(sTableEntity[d + 1], this.context.dy().dd(sTableEntity[d]));

                    this.context.dx();
            }
        }

        /// <summary>
        /// First gathers every column name that any collection maps, so those columns are nested
        /// instead of written flat.
        /// </summary>
        public void WriteCollectionOutputs() {
            TypedList<String> i35s = new TypedList<String>();
                int i12 = this.collections.h();

                for (int i = 0; i < i12; i++) {
                    QbCollectionInfo i1 = (QbCollectionInfo)this.collections.i(i);

                    KeySnapshotEnumerator keys = i1.ColumnMap.E();
                    while (keys.yV())
                        i35s.Add((string)keys.yw());
                }

            for (int i = 0; i < this.responses.h(); i++) {
                ResponseColumns i2 = (ResponseColumns)this.responses.i(i);

                    string sRenameTo = this.connection.GetConnectionProperty(RemoteConnectorSettings.v);
                    if (TextHelpers.oG(sRenameTo))
                        sRenameTo = RemoteConnectorSettings.c;

                    ObjectList i26 = i2.OD("*");

                    int length1 = 0;
                    //get the maximum length of child tables

                    for (int XMLC2 = 0; XMLC2 < i26.h(); XMLC2++) {
                        if (i2.M((String)i26.G(XMLC2)) > length1)
                            length1 = i2.M((String)i26.G(XMLC2));
                    }

                    int iColumns = i26.h();

                    this.context.Ny("id", i2.K("id"));

                    for (int XMLC2 = 0; XMLC2 < iColumns; XMLC2++) {
                        string name = (String)i26.G(XMLC2);
                        
                        if (i35s.Contains(name))
                            continue;//collection columns are written below

                        // For List and Transaction, listid or txnid replaces the response id
                        // instead of becoming its own column.
                        if (this.objectType.Equals("List") && name.Equals("listid")) {
                            this.context.Ny("id", i2.K(name));//different base keyname for key reference [txnid vs listid]
                            continue;//skip the rest
                        }
                        else if (this.objectType.Equals("Transaction") && name.Equals("txnid")) {
                            this.context.Ny("id", i2.K(name));
                            continue;//skip the rest
                        }

                        if (name.Equals("customfield_name")) {
                            this.WriteCustomFields(i2, name, sRenameTo);
                            continue;//skip the rest
                        }
                        else {
                            this.context.Ny(name, i2.D(name, 1));
                        }
                    }

                    // For each row index from 1 up to the largest count, each collection column
                    // with a value at that index is appended as an element to the collection that
                    // maps it, under the mapped name.
                    for (int rr = 1; rr <= length1; rr++) {
                        for (int rrr = 0; rrr < i35s.f(); rrr++) {
                            string s = i35s.l(rrr);

                            //add the value to the row of the collection that holds this column
                            if (i2.M(s) >= rr) {
                                string sValue = i2.D(s, rr);

                                if (!TextHelpers.oG(sValue)) {
                                    string sKeyName = s;

                                    for (int x = 0; x < i12; x++) {
                                        QbCollectionInfo collection = (QbCollectionInfo)this.collections.i(x);

                                        if (collection.ColumnMap.ContainsKey(sKeyName)) {
                                            // The first collection holding the column wins because
                                            // of the break, so a column mapped by two collections
                                            // lands only in the first.
                                            sKeyName = (String)collection.ColumnMap.c(sKeyName);
                                            this.AppendElement(collection.RowXml, sKeyName, sValue);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Each filled row buffer is wrapped in <Row> and moved to RowsXml, then
                        // reset, so the next row index starts empty.
                        for (int XMLC2 = 0; XMLC2 < this.collections.h(); XMLC2++) {
                            QbCollectionInfo i9 = (QbCollectionInfo)this.collections.i(XMLC2);

                            if (i9.RowXml.yO() > 0) {
                                i9.RowsXml.yp("  <Row>\r\n" + i9.RowXml + "  </Row>\r\n");
                                i9.RowXml.j(0);//reset
                            }
                        }
                    }

                    // Each collection with rows is written to its OutputColumn as
                    // <CollectionName>...</CollectionName>, and its buffer is reset before the
                    // next response.
                    for (int x = 0; x < this.collections.h(); x++) {
                        QbCollectionInfo i9 = (QbCollectionInfo)this.collections.i(x);

                        if (i9.RowsXml.yO() > 0) {
                            this.context.Ny(i9.OutputColumn, "<" + i9.CollectionName + ">\r\n" + i9.RowsXml + "</" + i9.CollectionName + ">");
                            i9.RowsXml.j(0);//reset
                        }
                    }

                    this.context.dx();
            }
        }
        
        
        /// <summary>
        /// Execute passes true, so only the last response is processed. The key column is chosen as
        /// id, then txnid, then listid. When a line value exists, it writes &lt;short name&gt;id
        /// and a composite id such as "100|7", which SetUpdateIds can split. A row is emitted only
        /// when the key value is present; until one is emitted, rows@next is kept as the return
        /// value.
        /// </summary>
        public String WriteLineItemOutputs(String sLineItemID, Boolean bReturnLineCustomers) {
            string sRenameTo = this.connection.GetConnectionProperty(RemoteConnectorSettings.v);

            if (TextHelpers.oG(sRenameTo))
                sRenameTo = RemoteConnectorSettings.c;
            
            string sResponseID = "";

            Boolean newColumnSet = false;

            int iJ = 0;
            //only use the last response
            if (bReturnLineCustomers && this.responses.h() > 0)
                iJ = this.responses.h() - 1;

            for (; iJ<this.responses.h(); iJ++) {
                ResponseColumns i3 = (ResponseColumns)this.responses.i(iJ);

                // lineId stays "" unless SetUpdateIds found a line part; when it is set, only
                // responses whose line-key value matches are written.
                if (!this.lineId.Equals("") && !i3.K(sLineItemID).Equals(this.lineId))//skip this response
                    continue;

                ResponseColumns outputCols = ((ResponseValues)(Object)this.context.dy()).c();
                outputCols.Ot(i3.G());

                String sKeyType = "";

                if (!TextHelpers.oG(outputCols.K("id")))
                    sKeyType = "id";
                else if (!TextHelpers.oG(outputCols.K("txnid")))
                    sKeyType = "txnid";
                else if (!TextHelpers.oG(outputCols.K("listid")))
                    sKeyType = "listid";

                if (!TextHelpers.oG(sKeyType) && !TextHelpers.oG(sLineItemID) && !TextHelpers.oG(outputCols.K(sLineItemID))) {
                    //output ID needed
                    string comm = GetShortName(this.entityName);

                    this.context.Ny(comm+"id", outputCols.K(sKeyType));
                    this.context.Ny("id", outputCols.K(sKeyType) + "|" + outputCols.K(sLineItemID));
                }

                if (!TextHelpers.oG(outputCols.D("customfield_name", 1)))
                    this.WriteCustomFields(i3, "customfield_name", sRenameTo);
                    
                if (!TextHelpers.oG(outputCols.K(sKeyType))) {
                    this.context.dx();

                    sResponseID = "";
                    newColumnSet = true;
                }
                else {
                    if (!newColumnSet) {
                        sResponseID = outputCols.K("rows@next");
                    }
                }
            }

            return sResponseID;
        }

        /// <summary>
        /// Emits one row per line of the outputcols column (Execute passes the line key), skipping
        /// lines that differ from lineId when it is set. id, txnid and listid become &lt;short
        /// name&gt;id and a "key|line" composite id. Columns for which M returns 1 are written
        /// through K on every row, and the others take their value at the row's index.
        /// </summary>
        public void WriteOtherCollectionOutputs(String outputcols) {
            for (int iCon = 0; iCon < this.responses.h(); iCon++) {
                ResponseColumns i3 = (ResponseColumns)this.responses.i(iCon);

                ObjectList cols = i3.OD("*");

            for (int iRow = 1; iRow <= i3.M(outputcols); iRow++) {                    
                    //skip it, if a line id is set and does not match
                    if (!this.lineId.Equals("") && !i3.D(outputcols, iRow).Equals(this.lineId))
                        continue;

                    for (int k = 0; k < cols.h(); k++) {
                        string sCol = (string)cols.G(k);

                        if (sCol.Equals("id") || sCol.Equals("txnid") || sCol.Equals("listid")) {
                            string comm = GetShortName(this.entityName);
                            this.context.Ny(comm+"id", i3.K(sCol));
                            this.context.Ny("id", i3.K(sCol) + "|" + i3.D(outputcols, iRow));
                            continue;
                        }

                        if (i3.M(sCol) == 1)//dont need row here
                            this.context.Ny(sCol, i3.K(sCol));
                        else
                            this.context.Ny(sCol, i3.D(sCol, iRow));
                    }

                    this.context.dx();
                }
            }
        }

        /// <summary>
        /// The value passes through TextHelpers.Ni while the element name is written as given. Each
        /// element is indented four spaces and ends with CRLF inside the two-space &lt;Row&gt;
        /// lines.
        /// </summary>
        private void AppendElement(TextBuilder r, String sColumnName, String sValue) {
            r.yp("    <").yp(sColumnName).yp(">").yp(TextHelpers.Ni(sValue)).yp("</").yp(sColumnName).yp(">\r\n");
        }
        
        /// <summary>
        /// Pairs each customfield_name entry with the customfield_value at the same index. When the
        /// Q check of the rename setting against "JSON" holds, the pairs are joined with ", " and
        /// wrapped in braces; otherwise they become consecutive &lt;CustomField&gt; elements.
        /// Either form goes to the customfields output.
        /// </summary>
        private void WriteCustomFields(ResponseColumns xmlColumnSet, String sOutputCol, String sRenametoNameToFirst) {
            TextBuilder str = new TextBuilder();

            for (int n = 1; n <= xmlColumnSet.M(sOutputCol); n++) {
                string jName = xmlColumnSet.D(sOutputCol, n);
                string valSet = xmlColumnSet.D("customfield_value", n);

                if (SubstringHelpers.Q(sRenametoNameToFirst,"JSON")) {//add comma
                    if (n > 1)
                        str.yp(", ");

                    str.yp(TextHelpers.NS("{0}:{1}", new string[] { TextHelpers.Nm(jName), TextHelpers.Nm(valSet) }));
                }
                else
                    str.yp("<CustomField><Name>").yp(jName).yp("</Name><Value>").yp(TextHelpers.Ni(valSet)).yp("</Value></CustomField>");
            }

            if(SubstringHelpers.Q(sRenametoNameToFirst,"JSON"))//create the object
                this.context.Ny("customfields", "{"+str.ToString()+"}");
            else
                this.context.Ny("customfields", str.ToString());
        }

        /// <summary>
        /// Shortens three long entity names to the prefix used in parent id column names:
        /// CreditCardCharge gives CCCharge, so the column is CCChargeid. Other names pass through
        /// unchanged.
        /// </summary>
        public static String GetShortName(string v) {
            string ss = v;

            if (v.Equals("BillPaymentCheck") || v.Equals("BillPaymentCreditCard"))
                ss = "BillPayment";
            else if (v.Equals("CreditCardCredit"))
                ss = "CCCredit";
            else if (v.Equals("CreditCardCharge"))
                ss = "CCCharge";

            return ss;
        }

        public static String ReplacePlaceholder(String sValue, String sPlaceHolder, String sPlaceValue) {
            if (TextHelpers.oG(sPlaceHolder))
                return sValue;
            else {
                sValue = TextHelpers.tG(sValue, sPlaceHolder, sPlaceValue);
                return sValue;
            }
        }

        public static string FormatDate(string dt) {
            return ParsedDate.G(dt, false, true).Hy("yyyy-MM-dd");
        }

        protected internal static string FormatDateTime(string dt) {
            return ParsedDate.G(dt, false, true).Hy("");
        }

        protected internal static void RethrowError(QbException e) {
            string s = TextHelpers.iL(e);
            if (TextHelpers.P(s, "Authorization has been denied for this request", true))
                throw new UnauthorizedException("401",s);

            throw e;
        }

        /// <summary>
        /// responses is filled by the row receiver and read by every Write... method; collections
        /// is set from the request builder in SendInsert.
        /// </summary>
        protected internal ObjectList responses = new ObjectList();
        protected internal ObjectList collections = new ObjectList();

        protected internal OperationContext context = null;
        protected internal NamedValues inputs = null;
        protected internal QbConnection connection = null;

        protected internal String entityName = "";
        protected internal String objectType = "";
        /// <summary>
        /// "" means no line filter; only SetUpdateIds assigns a line value.
        /// </summary>
        protected internal String lineId = "";
        protected internal String lineKey = "";

        /// <summary>
        /// Shared by all instances; QbReleaseConnectionOperation passes the keys whose value equals
        /// its connection's ki() string and then removes them.
        /// </summary>
        protected internal static ObjectMap connectionGuids = new ObjectMap();
        protected internal static OperationsByName functionMap = new OperationsByName();
    }
}
