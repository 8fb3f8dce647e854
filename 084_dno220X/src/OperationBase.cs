/*
 * Builds SOAP-style record XML from query rows and sends it one request at a time or in batches,
 * with session handling and a retry on session timeout, then writes one outcome row per source row
 * into a result store. l, or j, must run first: it fills the shared context csy, request o,
 * connection csz, session pool E and retry limit ctb that every instance helper reads. X builds
 * records from a type-model tree and the 13-argument j builds them from table metadata; both flush
 * full batches through e, send the remainder through S or e, and hand the collected replies to
 * ProcessBatchResults. In the other direction, i expands aggregate XML columns of fetched rows
 * into flat columns through w and ExpandTempTable, c fetches records by internal id and groups
 * them with MergeRows, and q reads a temporary table into rows while counting rows per key for
 * WriteResults.
 */
using EvdeFen.Net.IO;
using EvdeFen.Sql;
using EvdeFen.Sql.Reflection;
using dnz220X;
using dnz220X.Eway;
using dnz220X.Sx;
using dno220X.Sx;
using dno220X.Przl;
using dno220X.Eway.Bf;
using dno220X.Eway;
using dno220X.Sql;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace dno220X
{
    /// <summary>
    /// Instance members share state, so one instance belongs to one operation setup. That state is
    /// the fields set by l, the aggregate suffix cached in ctc, and the qGG builders declared at
    /// the bottom. The recursive serializers clear and refill those builders, so two serializations
    /// must never run on one instance at the same time.
    /// </summary>
    internal class OperationBase
    {
        /// <summary>
        /// Shorthand for l with a session pool, which is the setup most callers use.
        /// </summary>
        protected internal void j(qAx context)
        {
            l(context, true);
        }

        /// <summary>
        /// The order matters. The context and request come first because xG.tl, xG.k and Bqq.S all
        /// work on o. The connection must be read before the SessionPool is built and before any
        /// connection property is consulted. Gk runs last so that an override sees every field
        /// already set.
        /// </summary>
        protected internal void l(qAx context, bool useSessionPool)
        {
            csy = context;
            o = context.Da();
            xG.tl(context.DP(), o, false);
            xG.k(o, Bnw.U, Bnw.l, Bnw.s, Bnw.k, "CONTAINS");
            csz = (GA)context.DI("connection");
            // With useSessionPool false, E stays null. s then skips the pool calls, both the one
            // before the send and the one in its finally block, and the session-timeout retry can
            // never be taken because no session is obtained.
            if (useSessionPool)
            { E = new SessionPool(csz); }
            cta = (EvdeFen.Sql.SqlParser)context.DI("query");
            Bqq.S(context, o, csz);
            o.HD("sensitiveurlparams", "platformCore:password,platformCore:consumerKey,platformCore:token");
            // ctb starts at 2 and is passed to csz.tw as the fallback, so it changes only when the
            // Bnw.Ln property passes the xG.AI check. s uses it as maxRetries. With 2, attempts 0
            // and 1 may each retry after a timeout and attempt 2 rethrows, which gives at most
            // three sends.
            if (!xG.AI(csz.GetConnectionProperty(Bnw.Ln)))
            { ctb = csz.tw(Bnw.Ln, ctb); }
            // When the Bnw.j connection flag is true, three extra flags are put on the shared
            // request o, so every later send made through o carries them.
            if (csz.tI(Bnw.j, false))
            {
                o.HD("pushexactnetsuiteaggregates", "true");
                o.HD("printtags", "true");
                o.HD("removeprefixesfromexactxml", "true");
            }
            Gk(context);
        }

        /// <summary>
        /// Hook that subclasses can override to replace or skip the catalog warm-up. The base
        /// version only runs Q.
        /// </summary>
        protected virtual void Gk(qAx context)
        {
            Q(context);
        }

        /// <summary>
        /// Repeats the xG.k call from l on the shared request, with Bnw.o and Bnw.N in place of the
        /// Bnw.s and Bnw.k pair used there.
        /// </summary>
        protected internal void y()
        {
            xG.k(o, Bnw.U, Bnw.l, Bnw.o, Bnw.N, "CONTAINS");
        }

        /// <summary>
        /// Runs a one-off ListSimpleTypeValuesOperation, but only while RecordModelCatalog.M has
        /// nothing for the connection's version (aR). It uses a fresh request from context.Da, so
        /// the shared request o is untouched. After the call, "type" is passed to sX on that same
        /// request.
        /// </summary>
        protected internal static void Q(qAx context)
        {
            GA connection = (GA)context.DI("connection");
            if (RecordModelCatalog.M(aR(connection)) == null)
            {
                qKl request = context.Da();
                xG.XJ(request, Bnw.U, Bnw.l);
                Bqq.S(context, request, connection);
                request.HD("type", "SearchDate");
                ((qAy)(object)context).Xm((IProviderOperation)new ListSimpleTypeValuesOperation(), request);
                request.sX("type");
            }
        }

        /// <summary>
        /// Logs message at level 2 to the Ex.F logger for category. Nothing happens when
        /// xG.AI(category) is true. The context argument is not read.
        /// </summary>
        public void i(qAx context, string message, string category)
        {
            if (!xG.AI(category))
            { Ex.F(category).g(2, message); }
        }

        /// <summary>
        /// Only names that contain '-' or '_' are changed: they are upper-cased and each '-'
        /// becomes '_'. For example "due-date" becomes "DUE_DATE", while "DueDate" is returned as
        /// is. A null name throws NullReferenceException at Contains.
        /// </summary>
        public static string F(string name)
        {
            if (name.Contains("-") || name.Contains("_"))
            { name = name.ToUpper().Replace('-', '_'); }
            return name;
        }

        /// <summary>
        /// Sends with attempt 0 and cookie-header mode off. C differs only in turning that mode on,
        /// which changes how v prepares credentials and which keys ClearCookies removes afterwards.
        /// </summary>
        protected internal void S(IProviderOperation operation, qAx context, qKl request, IRowReceiver handler)
        { ExecuteWithRetry(operation, context, request, handler, 0, false); }

        protected internal void C(IProviderOperation operation, qAx context, qKl request, IRowReceiver handler)
        { ExecuteWithRetry(operation, context, request, handler, 0, true); }

        /// <summary>
        /// Binds the instance's session pool E, retry limit ctb and connection csz into the static
        /// s, so s itself holds no instance state.
        /// </summary>
        private void ExecuteWithRetry(IProviderOperation operation, qAx context, qKl request, IRowReceiver handler, int attempt, bool useCookieHeader)
        { s(operation, context, request, handler, attempt, useCookieHeader, E, ctb, csz); }

        /// <summary>
        /// Flow: Bqq.n on the connection, then a session from the pool, then the credentials from
        /// v, then the SearchMoreWithId page adjustment, then dispatch. A handler sends the result
        /// through context.tu together with a fresh request; without one, context.XP is used. Each
        /// recursion level runs its own finally block with the session it obtained.
        /// </summary>
        public static void s(IProviderOperation operation, qAx context, qKl request, IRowReceiver handler, int attempt, bool useCookieHeader, SessionPool sessionPool, int maxRetries, GA connection)
        {
            Bqq.n(connection);
            string session = "";
            try
            {
                try
                {
                    if (sessionPool != null)
                    {
                        // sessionPool.U hands out the session for this request. The literal
                        // "sessionlock" and values that fail the xG.AI check are not parsed as
                        // cookies, but they are still passed back to sessionPool.i in the finally
                        // block.
                        session = sessionPool.U(context, request);
                        if (!"sessionlock".Equals(session) && !xG.AI(session))
                        { r(session, request); }
                    }
                    v(connection, request, useCookieHeader);
                    // Only the search-more operation advances the page provider. It reads
                    // "pageobj" from the state store and "pageindex" from the request, giving
                    // xG.RX -1 as its second argument. With pageindex "3" and page.o 5, tP
                    // receives "4". With no page object nothing is changed.
                    if (operation is SearchMoreWithIdOperation)
                    {
                        fix stateStore = (fix)context.DI("statestore");
                        Bnr page = (Bnr)(object)stateStore.LI("pageobj");
                        zy pageProvider = (zy)context.DI("pageprovider");
                        int pageIndex = xG.RX(request.sY("pageindex"), -1);
                        if (page != null && pageIndex < page.o)
                        { pageProvider.tP(string.Concat(pageIndex + 1)); }
                    }
                    if (handler != null)
                    { context.tu(operation, request, handler, context.Da()); }
                    else
                    { context.XP(operation, request); }
                }
                catch (Ew ex)
                {
                    string message = xG.kS((Exception)ex);
                    // A retry needs three things: the message contains SESSION_TIMED_OUT, attempt
                    // is still below maxRetries, and a session was obtained. sessionPool.T
                    // receives the stale session before s calls itself with attempt + 1 and the
                    // same request and handler.
                    if (message.Contains("SESSION_TIMED_OUT") && attempt < maxRetries && !xG.AI(session))
                    {
                        sessionPool.T(session, context, connection, request);
                        s(operation, context, request, handler, attempt + 1, useCookieHeader, sessionPool, maxRetries, connection);
                    }
                    else
                    {
                        // The two concurrency and blocking codes are rethrown wrapped in xo so
                        // that callers can catch that one type. An exception that is already xo is
                        // not wrapped again. Every other Ew is rethrown as caught.
                        if ((message.Contains("WS_CONCUR_SESSION_DISALLWD") || message.Contains("WS_REQUEST_BLOCKED")) && !(ex is xo))
                        { throw new xo(ex); }
                        throw ex;
                    }
                }
            }
            finally
            {
                if (sessionPool != null)
                { sessionPool.i(session, context, connection, request); }
            }
            // Runs only when s returns normally, because a thrown exception leaves after the
            // finally block. After a successful retry it runs both in the inner call and in the
            // outer one.
            ClearCookies(useCookieHeader, request);
        }

        /// <summary>
        /// Wraps an operation and request into a call object for batching. The "Timeout" connection
        /// property, with 300 as its fallback, is passed to sP. The constants 200 and 0 are passed
        /// to sG and sD unchanged.
        /// </summary>
        private qKM CreateRequest(IProviderOperation operation, qAx context, qKl request)
        {
            qKM call = context.Xu(operation, request);
            call.sG(200);
            call.sP(csz.tw("Timeout", 300));
            call.sD(0);
            return call;
        }

        /// <summary>
        /// Each piece of the cookie string that xG.XX yields for ';' is used only if it contains
        /// '='. For such a piece only the first two elements that xG.XX yields for '=' reach uA.F,
        /// as name and value. Pieces without '=' are skipped.
        /// </summary>
        public static void r(string cookies, qKl request)
        {
            foreach (string pair in xG.XX(cookies, ";"))
            {
                if (pair.IndexOf("=") > -1)
                {
                    string[] parts = xG.XX(pair, "=");
                    uA.F(request, parts[0], parts[1]);
                }
            }
        }

        /// <summary>
        /// Removes whichever cookie keys the chosen mode uses: cookiename and cookievalue in header
        /// mode, cookies otherwise. This keeps the shared request o from carrying them into the
        /// next send.
        /// </summary>
        private static void ClearCookies(bool useCookieHeader, qKl request)
        {
            if (useCookieHeader)
            {
                request.sX("cookiename");
                request.sX("cookievalue");
            }
            else
            { request.sX("cookies"); }
        }

        /// <summary>
        /// Looks up a record type model for tableName in the catalog for the connection's version
        /// (aR), accepting only models derived from "Record".
        /// </summary>
        protected internal TypeModel n(string tableName)
        {
            return x(tableName, aR(csz), true);
        }

        /// <summary>
        /// Scans the whole catalog for version and returns the first match in the order its keys
        /// enumerate. With recordsOnly true, a model counts only if its base S is named "Record",
        /// it is a ComplexTypeModel and qGJ.Hu matches its name; all others are skipped. With
        /// recordsOnly false, any model whose name matches is returned. No match throws the "table
        /// is not defined" error. If RecordModelCatalog.M returns null, models.K() throws
        /// NullReferenceException.
        /// </summary>
        public static TypeModel x(string tableName, string version, bool recordsOnly)
        {
            fzv<string, TypeModel> models = RecordModelCatalog.M(version);
            TypeModel found = null;
            qTC keys = models.K();
            while (keys.sG())
            {
                string key = (string)keys.sN();
                TypeModel model = models.p(key);
                if (recordsOnly && model.S != null && model.S.e.Equals("Record"))
                {
                    if (model is ComplexTypeModel && qGJ.Hu(tableName, model.e))
                    {
                        found = model;
                        break;
                    }
                }
                else if (!recordsOnly && qGJ.Hu(tableName, model.e))
                {
                    found = model;
                    break;
                }
            }
            if (found == null)
            { throw BnT.O("Core", "The {0} table is not defined.", new object[] { tableName }); }
            return found;
        }

        /// <summary>
        /// Builds a fresh record tree, seeded from table through table.C, and fills it with the
        /// row's values along each column's internal path. There are two modes. When names is null,
        /// the row's own names are ordered through TableColumnSorter.O, and only those found in
        /// columns are used. Otherwise names, positions, infos and paths are parallel arrays
        /// prepared by ClassifyColumns.
        /// </summary>
        private TypeModel BuildRecordModel(qKl row, fzv<string, EvdeFen.Sql.ColumnInfo> columns, TypeModel table, string[] names, int[] positions, EvdeFen.Sql.ColumnInfo[] infos, Bqi[] paths)
        {
            TypeModel record = new ComplexTypeModel();
            table.C(record);
            fiB<Bqn> sortedNames = null;
            if (names == null)
            {
                names = row.sJ();
                sortedNames = new fiB<Bqn>();
                foreach (string name in names)
                { TableColumnSorter.O(sortedNames, new OperationBase.ColumnKey(name), false, false); }
            }
            for (int index = 0; index < names.Length; index++)
            {
                if (infos == null && !columns.ContainsKey((object)sortedNames.Xa(index).GV()))
                { continue; }
                EvdeFen.Sql.ColumnInfo column = infos != null ? infos[index] : columns.p(sortedNames.Xa(index).GV());
                string columnName = column.GetColumnName();
                string internalName = column.GetExtraInfo("other:internalcolumnname");
                // Columns without an internal column name have no place in the model tree and are
                // skipped.
                if (xG.AI(internalName))
                { continue; }
                string prefix = internalName;
                string suffix = "";
                bool repeated = false;
                string valueName = xG.uc(columnName);
                if (paths == null)
                {
                    string path = "";
                    // Grows the path one comma-separated segment at a time and asks i whether the
                    // latest segment is a repeated element. For "a,b,c" it tests "a", then "a,b",
                    // then "a,b,c". The first prefix that i reports as repeated is kept, and the
                    // remainder after it becomes the suffix.
                    string[] parts = qGJ.HB(internalName, ",");
                    for (int part = 0; part < parts.Length; part++)
                    {
                        if (path.Length > 0)
                        { path += ","; }
                        path += parts[part];
                        if (i(path, table))
                        {
                            repeated = true;
                            prefix = path;
                            if (prefix.Length < internalName.Length)
                            { suffix = qGJ.Ha(internalName, prefix.Length); }
                            break;
                        }
                    }
                }
                else
                {
                    prefix = paths[index].M;
                    suffix = paths[index].A;
                    repeated = paths[index].F;
                }
                // Repeated paths get one l call per occurrence that row.sf reports, each with its
                // own numbered path. For prefix "a,b" and suffix ",c", occurrence 0 gives
                // "a,b#1,c" and occurrence 1 gives "a,b#2,c". The '#n' keeps sibling nodes apart
                // in l, and O strips it again before serialization.
                if (repeated)
                {
                    for (int occurrence = 0; occurrence < row.sf(valueName); occurrence++)
                    {
                        string indexedPath = string.Concat(new object[] { prefix, "#", occurrence + 1, suffix });
                        l(record, table, qGJ.HB(indexedPath, ","), row.HR(valueName, occurrence), column.GetExtraInfo("other:internaltype"));
                    }
                }
                else if (paths == null)
                { l(record, table, qGJ.HB(internalName, ","), row.HR(valueName, 0), column.GetExtraInfo("other:internaltype")); }
                else
                {
                    string value = M(row, valueName, positions[index]);
                    l(record, table, qGJ.HB(internalName, ","), value, column.GetExtraInfo("other:internaltype"));
                }
            }
            return record;
        }

        /// <summary>
        /// Serializes each row into a platformMsgs:record element and sends the records. Per row,
        /// it builds the custom-list fragments with a and stores them in the row with n. It
        /// re-classifies columns if the schema grew, builds the record tree with BuildRecordModel,
        /// renders the standalone custom fields with g and strips the '#n' markers with O. The
        /// trees are then turned into XML in a second loop, so every row is processed before any
        /// record string exists.
        /// </summary>
        protected internal void X(qTd<EvdeFen.Sql.ColumnInfo> columns, TypeModel table, qTd<qKl> rows, string recordNamespace, string internalId, string placeholderField, IProviderOperation operation, string tempTable, IRowReceiver handler, bool sendNullFields, string columnFilter, fzv<int, int> rowCounts, bool largeBatch, bool useBatches, int batchIndex)
        {
            int batchSize = this.M(largeBatch);
            qTd<string> records = new qTd<string>();
            qTd<TypeModel> models = new qTd<TypeModel>();
            qTd<string> customFieldLists = new qTd<string>();
            qTd<qTd<string>> nullFieldLists = new qTd<qTd<string>>();
            qGf schema = null;
            BqA layout = new BqA();
            int schemaSize = -1;
            // The schema is taken from the first row only, and only when rows.Q(0).st() holds.
            // Every later row is assumed to share it.
            if (rows.M() > 0 && rows.Q(0).st())
            {
                schema = (qGf)(object)rows.Q(0).sc();
                schemaSize = schema.T();
            }
            ClassifyColumns(schema, table, columns, rows, columnFilter, layout);
            for (int index = 0; index < rows.M(); index++)
            {
                qKl row = rows.K(index);
                qTd<string> fieldLists = a(row, layout.p, table.v, layout.t, layout.j);
                this.n(row, fieldLists, layout.p);
                // The schema's size is compared with the size recorded before the loop. If it has
                // grown, the cached layout would miss the new columns, so ClassifyColumns rebuilds
                // it before this row's record is built.
                if (schema != null && schemaSize < schema.T())
                { ClassifyColumns(schema, table, columns, rows, columnFilter, layout); }
                TypeModel model = BuildRecordModel(row, layout.O, table, layout.J, layout.Y, layout.X, layout.E);
                qTd<string> nullFields = new qTd<string>();
                nullFieldLists.Add((object)nullFields);
                string customFields = g(row, layout.m, model.v, nullFields);
                O(model);
                models.Add((object)model);
                customFieldLists.Add((object)customFields);
            }
            fzv<string, string> namespaces = new fzv<string, string>();
            fiB<qKM> calls = new fiB<qKM>();
            // The three platform namespace prefixes are preset, with URNs formatted from the
            // connection version, so SerializeField never declares them inline. The first model's
            // own prefix and URI are added as well and so also stay undeclared.
            namespaces.d("platformMsgs", string.Format("urn:messages_{0}.platform.webservices.netsuite.com", aR(csz)));
            namespaces.d("platformCore", string.Format("urn:core_{0}.platform.webservices.netsuite.com", aR(csz)));
            namespaces.d("platformCommon", string.Format("urn:common_{0}.platform.webservices.netsuite.com", aR(csz)));
            if (models.M() > 0)
            { namespaces.d(models.Q(0).v, models.Q(0).cxu); }
            qGG fields = new qGG();
            qGG recordXml = new qGG();
            qGG idAttribute = new qGG();
            qGG attributes = new qGG();
            qGG scratch = new qGG();
            for (int index = 0; index < models.M(); index++)
            {
                // A full batch is flushed before the next record is added, so records never
                // exceeds batchSize. These in-loop flushes always go through e, whatever
                // useBatches says. Only the remainder after the loop follows useBatches.
                if (records.M() == batchSize)
                {
                    this.e(operation, records, sendNullFields, calls);
                    records.Clear();
                }
                fields.A(0);
                recordXml.A(0);
                TypeModel model = models.K(index);
                string customFields = customFieldLists.K(index);
                attributes.A(0);
                if (model is ComplexTypeModel)
                {
                    ComplexTypeModel complex = (ComplexTypeModel)(object)model;
                    for (int child = 0; child < complex.A.M(); child++)
                    { fields.su(SerializeField(complex.A.K(child), "        ", namespaces, true, nullFieldLists.Q(index), scratch)); }
                    for (int attr = 0; attr < complex.M.M(); attr++)
                    {
                        TypeModel attribute = complex.M.K(attr);
                        if (!xG.AI(attribute.U))
                        { attributes.su(" platformCore:").su(attribute.e).su("=\"").su(xG.ub(attribute.U)).su("\""); }
                    }
                }
                idAttribute.A(0);
                if (!xG.AI(internalId))
                { idAttribute.su("internalId=\"").su(xG.ub(internalId)).su("\""); }
                string nullFieldList = sendNullFields ? BuildNullFieldList(nullFieldLists.Q(index)) : "";
                // When placeholderField is set and the record would otherwise have no fields and
                // no custom fields, an empty element is written so the record is not empty. With
                // prefix "p" and placeholder "x", this is "<p:x/>".
                if (!xG.AI(placeholderField) && fields.n() == 0 && customFields.Length == 0)
                { fields.su("        <").su(model.v).su(":").su(placeholderField).su("/>\r\n"); }
                recordXml.su("      <platformMsgs:record ").su(idAttribute.ToString()).su(" xsi:type=\"").su(model.v).su(":").su(table.e).su("").su(model.v).su("=\"").su(recordNamespace).su("\"").su(attributes).su(">\r\n").su(fields.ToString()).su(customFields).su(nullFieldList).su("      </platformMsgs:record>\r\n");
                records.Add((object)recordXml.ToString());
            }
            if (records.M() > 0)
            {
                if (!useBatches)
                {
                    // Sends one record per request through S. The shared request o gets each
                    // record through Hs. After every 200th record o is sent and "record" is
                    // cleared. Because records holds at most batchSize, which M caps at 200, 150
                    // records give a single send at the end and exactly 200 give one send inside
                    // the loop and none after it.
                    for (int index = 0; index < records.M(); index++)
                    {
                        o.Hs("record", records.K(index));
                        if (index % 200 == 199)
                        {
                            this.S(operation, csy, o, handler);
                            o.sX("record");
                        }
                    }
                    if (records.M() > 0 && records.M() % 200 != 0)
                    { this.S(operation, csy, o, handler); }
                }
                else
                { this.e(operation, records, sendNullFields, calls); }
                // ProcessBatchResults returns at once when calls is empty. That happens on the
                // per-record path when no in-loop flush occurred.
                ProcessBatchResults(calls, tempTable, batchIndex, rowCounts);
                records.Clear();
            }
        }

        /// <summary>
        /// Splits the columns into three groups: custom columns that belong to a custom field list
        /// (listColumns), other custom columns, and standard columns in layout.O. All groups are
        /// keyed by lower-cased name. When a schema is given, only columns whose lower-cased names
        /// it contains are kept. Every layout array is reset first, so arrays from an earlier call
        /// never survive.
        /// </summary>
        private void ClassifyColumns(qGf schema, TypeModel table, qTd<EvdeFen.Sql.ColumnInfo> columns, qTd<qKl> rows, string columnFilter, BqA layout)
        {
            qTd<EvdeFen.Sql.ColumnInfo> customColumns = new qTd<EvdeFen.Sql.ColumnInfo>();
            qTd<EvdeFen.Sql.ColumnInfo> listColumns = new qTd<EvdeFen.Sql.ColumnInfo>();
            fzv<string, EvdeFen.Sql.ColumnInfo> customByName = new fzv<string, EvdeFen.Sql.ColumnInfo>();
            fzv<string, EvdeFen.Sql.ColumnInfo> listByName = new fzv<string, EvdeFen.Sql.ColumnInfo>();
            layout.O.Clear();
            foreach (EvdeFen.Sql.ColumnInfo column in columns)
            {
                bool included = schema == null || schema.ContainsKey((object)column.GetColumnName().ToLower());
                if (xG.Rt(column.GetExtraInfo("other:iscustom"), false))
                {
                    if (!xG.AI(column.GetExtraInfo("other:customfieldlistname")))
                    {
                        if (included)
                        {
                            listColumns.Add((object)column);
                            listByName.d(column.GetColumnName().ToLower(), column);
                        }
                    }
                    else if (included)
                    {
                        customColumns.Add((object)column);
                        customByName.d(column.GetColumnName().ToLower(), column);
                    }
                }
                else if (included)
                { layout.O.d(column.GetColumnName().ToLower(), column); }
            }
            layout.J = null;
            layout.Y = null;
            layout.X = null;
            layout.E = null;
            layout.m = null;
            layout.t = null;
            layout.j = null;
            layout.p = null;
            // The parallel arrays are built only when a column filter is set and rows exist. Their
            // order follows the first row's names as ordered by TableColumnSorter.O. Those names
            // are looked up unchanged in maps whose keys were lower-cased. Without a filter, J
            // stays null, so BuildRecordModel takes its own row-sorting path.
            if (!xG.AI(columnFilter) && rows.M() > 0)
            {
                string[] names = rows.Q(0).sJ();
                schema = (qGf)(object)rows.Q(0).sc();
                fiB<Bqn> standardNames = new fiB<Bqn>();
                fiB<Bqn> customNames = new fiB<Bqn>();
                fiB<Bqn> listNames = new fiB<Bqn>();
                foreach (string name in names)
                {
                    if (layout.O.ContainsKey((object)name))
                    { TableColumnSorter.O(standardNames, new OperationBase.ColumnKey(name), false, false); }
                    else if (customByName.ContainsKey((object)name))
                    { TableColumnSorter.O(customNames, new OperationBase.ColumnKey(name), false, false); }
                    else if (listByName.ContainsKey((object)name))
                    { TableColumnSorter.O(listNames, new OperationBase.ColumnKey(name), false, false); }
                }
                layout.J = new string[standardNames.Ha()];
                layout.Y = new int[standardNames.Ha()];
                layout.X = new EvdeFen.Sql.ColumnInfo[standardNames.Ha()];
                layout.E = new Bqi[standardNames.Ha()];
                for (int index = 0; index < standardNames.Ha(); index++)
                {
                    layout.J[index] = standardNames.Xa(index).GV();
                    // Y holds each standard column's position in the schema. E holds a Bqi filled
                    // by n from the column's internal path and the table model, so
                    // BuildRecordModel does not have to rerun i for every row.
                    layout.Y[index] = (int)schema.e(layout.J[index]);
                    layout.X[index] = layout.O.p(layout.J[index]);
                    layout.E[index] = new Bqi();
                    layout.E[index].n(layout.X[index].GetExtraInfo("other:internalcolumnname"), table);
                }
                layout.m = new EvdeFen.Sql.ColumnInfo[customNames.Ha()];
                for (int index = 0; index < customNames.Ha(); index++)
                { layout.m[index] = customByName.p(customNames.Xa(index).GV()); }
                layout.t = new string[listNames.Ha()];
                layout.j = new int[listNames.Ha()];
                layout.p = new EvdeFen.Sql.ColumnInfo[listNames.Ha()];
                for (int index = 0; index < listNames.Ha(); index++)
                {
                    layout.t[index] = listNames.Xa(index).GV();
                    layout.j[index] = (int)schema.e(layout.t[index]);
                    layout.p[index] = listByName.p(layout.t[index]);
                }
            }
            else
            {
                layout.m = new EvdeFen.Sql.ColumnInfo[customColumns.M()];
                for (int index = 0; index < layout.m.Length; index++)
                { layout.m[index] = customColumns.Q(index); }
            }
            // The list-column array falls back to every included list column, in the order of
            // columns, whenever the filter branch did not set it.
            if (layout.p == null)
            {
                layout.p = new EvdeFen.Sql.ColumnInfo[listColumns.M()];
                for (int index = 0; index < listColumns.M(); index++)
                { layout.p[index] = listColumns.Q(index); }
            }
        }

        /// <summary>
        /// Returns the null-field block, or an empty string when names is empty. For ["a","b"] it
        /// writes the opening nullFieldList tag, one platformCore:name line per name, then the
        /// closing tag. Names are written as given.
        /// </summary>
        private string BuildNullFieldList(qTd<string> names)
        {
            qGG xml = new qGG();
            foreach (string name in names)
            {
                if (xml.n() == 0)
                { xml.su("        <platformCore:nullFieldList>\r\n"); }
                xml.su("          <platformCore:name>" + name + "</platformCore:name>\r\n");
            }
            if (xml.n() > 0)
            { xml.su("        </platformCore:nullFieldList>\r\n"); }
            return xml.ToString();
        }

        /// <summary>
        /// Stores the i-th list fragment into the row at occurrence i via YD. All fragments go
        /// under the list name taken from columns[0]. Nothing is stored when either input is empty
        /// or that name fails the xG.AI check.
        /// </summary>
        protected internal void n(qKl row, qTd<string> fieldLists, EvdeFen.Sql.ColumnInfo[] columns)
        {
            if (fieldLists.M() > 0 && columns.Length > 0)
            {
                string listName = columns[0].GetExtraInfo("other:customfieldlistname");
                if (!xG.AI(listName))
                {
                    for (int index = 0; index < fieldLists.M(); index++)
                    { row.YD(listName, fieldLists.K(index), index); }
                }
            }
        }

        /// <summary>
        /// count ends up as the largest number of occurrences found in any list column. Without a
        /// schema this comes from row.sf on the xG.uc name. With a schema, a list cell contributes
        /// its p() count, and a plain string counts as 1 only while count is still 0. Columns with
        /// 2 and 3 values give three fragments, each built by C at its occurrence index, without
        /// the customFieldList wrapper.
        /// </summary>
        protected internal qTd<string> a(qKl row, EvdeFen.Sql.ColumnInfo[] columns, string prefix, string[] names, int[] positions)
        {
            qTd<string> lists = new qTd<string>();
            int count = 0;
            for (int index = 0; index < columns.Length; index++)
            {
                if (!row.st())
                {
                    string name = xG.uc(columns[index].GetColumnName());
                    if (row.sf(name) > count)
                    { count = row.sf(name); }
                }
                else
                {
                    qGf schema = (qGf)(object)row.sc();
                    qTM values = (qTM)(object)row.sY();
                    int position = (int)schema.e(columns[index].GetColumnName().ToLower());
                    object cell = values.C(position);
                    if (cell is string && count == 0)
                    { count = 1; }
                    else if (cell is qTM)
                    {
                        qTM list = (qTM)cell;
                        if (list.p() > count)
                        { count = list.p(); }
                    }
                }
            }
            for (int index = 0; index < count; index++)
            { lists.Add((object)this.C(row, columns, prefix, index, "            ", false, (qTd<string>)null)); }
            return lists;
        }

        /// <summary>
        /// Renders the non-list custom fields for occurrence 0, wrapped in a customFieldList
        /// element under prefix. It also collects the ids of empty id columns into nullFields.
        /// </summary>
        protected internal string g(qKl row, EvdeFen.Sql.ColumnInfo[] columns, string prefix, qTd<string> nullFields)
        {
            return this.C(row, columns, prefix, 0, "        ", true, nullFields);
        }

        /// <summary>
        /// Renders one customField element per column that has a value at occurrence index. Select
        /// and multi-select values are merged per field into references by AddReferenceValue and
        /// written after the loop by AppendSelectCustomFields, so several columns for one field
        /// become one element. The other internal types map to a typed CustomFieldRef name and are
        /// written straight away.
        /// </summary>
        protected internal string C(qKl row, EvdeFen.Sql.ColumnInfo[] columns, string prefix, int index, string indent, bool wrapList, qTd<string> nullFields)
        {
            fzv<string, Bqx> references = new fzv<string, Bqx>();
            qGG xml = new qGG();
            qGf schema = null;
            qTM values = null;
            if (row.st())
            {
                schema = (qGf)(object)row.sc();
                values = (qTM)(object)row.sY();
            }
            string fieldId = "";
            for (int position = 0; position < columns.Length; position++)
            {
                EvdeFen.Sql.ColumnInfo column = columns[position];
                string name = column.GetColumnName();
                string value = null;
                bool present = false;
                // The same lookup as M, with one difference: a plain string cell counts only for
                // occurrence 0, so single-valued columns do not repeat across list occurrences.
                if (!row.st())
                {
                    name = xG.uc(name);
                    if (row.sf(name) > index)
                    {
                        present = true;
                        value = row.HR(name, index);
                    }
                }
                else
                {
                    int valueIndex = (int)schema.e(name.ToLower());
                    if (values.p() > valueIndex)
                    {
                        object cell = values.C(valueIndex);
                        if (cell is qTM && ((qTM)cell).p() > index)
                        {
                            present = true;
                            value = (string)((qTM)cell).C(index);
                        }
                        else if (cell is string && index == 0)
                        {
                            present = true;
                            value = (string)cell;
                        }
                    }
                }
                if (!present)
                { continue; }
                string path = column.GetExtraInfo("other:internalcolumnname");
                int dataType = column.GetDataType();
                // For an empty value, fieldId is the column's scriptid or, failing that, its
                // internalid cut before the first '.'. It is added to nullFields only for columns
                // whose names pass the xG.Xy check for "_internalid" or "_externalid", and only
                // once.
                if (xG.AI(value))
                {
                    fieldId = column.GetExtraInfo("other:scriptid");
                    if (xG.AI(fieldId))
                    {
                        fieldId = column.GetExtraInfo("other:internalid");
                        if (fieldId.IndexOf('.') > 0)
                        { fieldId = qGJ.Ha(fieldId, fieldId.IndexOf('.')); }
                    }
                    if (nullFields != null && !nullFields.Contains((object)fieldId))
                    {
                        if (xG.Xy(name, "_internalid", true) || xG.Xy(name, "_externalid", true))
                        { nullFields.Add((object)fieldId); }
                    }
                }
                else
                {
                    if (nullFields != null)
                    { nullFields.Remove((object)fieldId); }
                    value = lX(value, dataType);
                    // The customFieldList opening tag is written lazily, before the first
                    // non-empty value, and only when wrapList is true. The closing tag at the end
                    // is added only when something was written.
                    if (xml.n() == 0 && wrapList)
                    { xml.su(indent + "<" + prefix + ":customFieldList>\r\n"); }
                    string refType = "";
                    string internalType = column.GetExtraInfo("other:internaltype");
                    if (internalType.Equals("_listRecord") || internalType.Equals("_document") || internalType.Equals("_image"))
                    {
                        refType = "SelectCustomFieldRef";
                        // A bare path gets ",name" so that AddReferenceValue treats the value as
                        // the reference's name. For example "f" becomes "f,name". Paths that
                        // already carry ',' or '.' keep their own property.
                        if (path.IndexOf(',') == -1 && path.IndexOf('.') == -1)
                        { path += ",name"; }
                        if (!xG.AI(value))
                        { AddReferenceValue(path, references, value, column.GetExtraInfo("other:internalid"), refType); }
                    }
                    else if (internalType.Equals("_multipleSelect"))
                    {
                        refType = "MultiSelectCustomFieldRef";
                        if (path.IndexOf(',') == -1 && path.IndexOf('.') == -1)
                        { path += ",name"; }
                        if (!xG.AI(value))
                        { AddReferenceValue(path, references, value, column.GetExtraInfo("other:internalid"), refType); }
                    }
                    else
                    {
                        if (internalType.Equals("_datetime") || internalType.Equals("_date") || internalType.Equals("_timeOfDay"))
                        { refType = "DateCustomFieldRef"; }
                        else if (internalType.Equals("_currency") || internalType.Equals("_decimalNumber") || internalType.Equals("_percent"))
                        { refType = "DoubleCustomFieldRef"; }
                        else if (internalType.Equals("_checkBox"))
                        { refType = "BooleanCustomFieldRef"; }
                        else if (internalType.Equals("_integerNumber"))
                        { refType = "LongCustomFieldRef"; }
                        else
                        { refType = "StringCustomFieldRef"; }
                        // StringCustomFieldRef values are always written. Other types are skipped
                        // when xG.AI reports the converted value as empty.
                        if (!refType.Equals("StringCustomFieldRef") && xG.AI(value))
                        { continue; }
                        xml.su(string.Format(indent + "  <platformCore:customField platformCore:internalId=\"{0}\" xsi:type=\"platformCore:{1}\"><platformCore:value>{2}</platformCore:value></platformCore:customField>\r\n", column.GetExtraInfo("other:internalid"), refType, xG.ub(value)));
                    }
                }
            }
            AppendSelectCustomFields(references, xml, indent + "  ");
            if (xml.n() > 0 && wrapList)
            { xml.su(indent + "</" + prefix + ":customFieldList>\r\n"); }
            return xml.ToString();
        }

        /// <summary>
        /// Reads one value for name at occurrence index, or returns null. Without a schema it uses
        /// the xG.uc name and HR, and only when row.sf exceeds index. With a schema, a list cell
        /// gives its index-th element, and a plain string cell is returned for any index. A
        /// position beyond the stored values gives null.
        /// </summary>
        public static string M(qKl row, string name, int index)
        {
            string value = null;
            qGf schema = null;
            qTM values = null;
            if (row.st())
            {
                schema = (qGf)(object)row.sc();
                values = (qTM)(object)row.sY();
            }
            if (!row.st())
            {
                name = xG.uc(name);
                if (row.sf(name) > index)
                { value = row.HR(name, index); }
            }
            else
            {
                int position = (int)schema.e(name.ToLower());
                if (values.p() > position)
                {
                    object cell = values.C(position);
                    if (cell is qTM && ((qTM)cell).p() > index)
                    { value = (string)((qTM)cell).C(index); }
                    else if (cell is string)
                    { value = (string)cell; }
                }
            }
            return value;
        }

        private void AppendSelectCustomFields(fzv<string, Bqx> references, qGG xml, string indent)
        {
            qTC keys = references.K();
            while (keys.sG())
            {
                Bqx reference = references.p((string)keys.sN());
                xml.su(indent).su("<platformCore:customField platformCore:internalId=\"").su(reference.I).su("\" xsi:type=\"platformCore:").su(reference.h).su("\">\r\n");
                if (reference.h.Equals("MultiSelectCustomFieldRef"))
                {
                    for (int index = 0; index < reference.o.M(); index++)
                    { AppendCustomFieldValue(xml, reference.o.K(index), indent); }
                }
                else
                { AppendCustomFieldValue(xml, reference, indent); }
                xml.su(indent).su("</platformCore:customField>\r\n");
            }
        }

        /// <summary>
        /// The attribute helpers share the scratch builder and clear it after use, so they must run
        /// one after another and never nested. InternalIdAttribute and ExternalIdAttribute call
        /// Equals on their argument, so a null id throws NullReferenceException. TypeIdAttribute
        /// and NameElement test with xG.AI instead.
        /// </summary>
        private void AppendCustomFieldValue(qGG xml, Bqx reference, string indent)
        {
            scratch.A(0);
            string internalId = InternalIdAttribute(reference.Q);
            string externalId = ExternalIdAttribute(reference.V);
            string typeId = TypeIdAttribute(reference.P);
            string name = NameElement(reference.N);
            xml.su(indent).su("  <platformCore:value ").su(internalId).su(externalId).su(typeId).su(">").su(name).su("</platformCore:value>\r\n");
        }

        /// <summary>
        /// Returns the internalId attribute text with a trailing space, or an empty string for "",
        /// so that adjacent attributes can be joined without extra separators.
        /// </summary>
        private string InternalIdAttribute(string internalId)
        {
            string attribute = "";
            if (!internalId.Equals(""))
            {
                scratch.su("platformCore:internalId=\"").su(xG.ub(internalId)).su("\" ");
                attribute = scratch.ToString();
                scratch.A(0);
            }
            return attribute;
        }

        private string ExternalIdAttribute(string externalId)
        {
            string attribute = "";
            if (!externalId.Equals(""))
            {
                scratch.su("platformCore:externalId=\"").su(xG.ub(externalId)).su("\" ");
                attribute = scratch.ToString();
                scratch.A(0);
            }
            return attribute;
        }

        /// <summary>
        /// The same as InternalIdAttribute for typeId, except that emptiness is tested with xG.AI.
        /// </summary>
        private string TypeIdAttribute(string typeId)
        {
            string attribute = "";
            if (!xG.AI(typeId))
            {
                scratch.su("platformCore:typeId=\"").su(xG.ub(typeId)).su("\" ");
                attribute = scratch.ToString();
                scratch.A(0);
            }
            return attribute;
        }

        /// <summary>
        /// Returns the platformCore:name child element, or nothing when xG.AI reports name as
        /// empty.
        /// </summary>
        private string NameElement(string name)
        {
            string element = "";
            if (!xG.AI(name))
            {
                scratch.su("<platformCore:name>").su(xG.ub(name)).su("</platformCore:name>");
                element = scratch.ToString();
                scratch.A(0);
            }
            return element;
        }

        /// <summary>
        /// Writes one model node and its subtree into xml, which is cleared first. Recursive calls
        /// share childXml, and each result is taken as a string before the next sibling clears it.
        /// A double, int, boolean, long or dateTime field with no value writes no element; its name
        /// is added to nullFields when a list is given. Any prefix declared here is removed from
        /// namespaces at the end, so siblings declare it again.
        /// </summary>
        private string SerializeField(TypeModel field, string indent, fzv<string, string> namespaces, bool writeElement, qTd<string> nullFields, qGG xml)
        {
            qTd<string> declared = new qTd<string>();
            xml.A(0);
            string prefix = field.v;
            if ((field.D.Equals("double") || field.D.Equals("int") || field.D.Equals("boolean") || field.D.Equals("long") || field.D.Equals("dateTime")) && (field.U == null || field.U.Length == 0))
            {
                if (nullFields != null)
                { nullFields.Add((object)field.e); }
                writeElement = false;
            }
            if (writeElement)
            {
                string declaration = NamespaceDeclaration(field, namespaces);
                if (declaration.Length > 0)
                { declared.Add((object)prefix); }
                typeAttribute.A(0);
                // The xsi:type attribute is written only when the field has both a type name and a
                // type prefix and the prefix is not "xsd".
                if (!xG.AI(field.D) && !xG.AI(field.H) && !field.H.Equals("xsd"))
                { typeAttribute.su(" xsi:type=\"").su(field.H).su(":").su(field.D).su("\""); }
                xml.su(indent).su("<").su(prefix).su(":").su(field.e).su(declaration).su(typeAttribute.ToString());
                attributeXml.A(0);
                AppendAttributes(field, namespaces, declared, attributeXml);
                xml.su(attributeXml.ToString());
                xml.su(">");
            }
            childIndent.A(0);
            childIndent.su("  ").su(indent);
            string nestedIndent = childIndent.ToString();
            // A leaf with a value ends the element. When the field's Y flag is set, as it is for
            // aggregate columns in l, the value is written as stored and followed by the indent.
            // Otherwise it goes through xG.ub.
            if (field.U != null && field.U.Length > 0)
            {
                if (!field.Y)
                { xml.su(xG.ub(field.U)); }
                else
                { xml.su(field.U).su(indent); }
            }
            else
            {
                qGG childXml = new qGG();
                bool hasContent = false;
                if (field is ComplexTypeModel)
                {
                    ComplexTypeModel complex = (ComplexTypeModel)(object)field;
                    for (int index = 0; index < complex.A.M(); index++)
                    {
                        if (index == 0)
                        { xml.su("\r\n"); }
                        xml.su(SerializeField(complex.A.K(index), nestedIndent, namespaces, true, null, childXml));
                        hasContent = true;
                    }
                }
                // The base type's children are rendered into a separate buffer. The buffer is kept
                // only if hasContent is true, which happens when this field produced any child of
                // its own or a base child ends with text according to EndsWithTextContent. The
                // SalesOrderItem/GrossAmt pair is always left out.
                if (field.S != null && field.S is ComplexTypeModel)
                {
                    ComplexTypeModel baseType = (ComplexTypeModel)(object)field.S;
                    qGG inherited = new qGG();
                    for (int index = 0; index < baseType.A.M(); index++)
                    {
                        if (index == 0)
                        { xml.su("\r\n"); }
                        if (!(xG.RA(baseType.e, "SalesOrderItem") && xG.RA(baseType.A.K(index).e, "GrossAmt")))
                        {
                            string child = SerializeField(baseType.A.K(index), nestedIndent, namespaces, true, null, childXml);
                            inherited.su(child);
                            if (EndsWithTextContent(child))
                            { hasContent = true; }
                        }
                    }
                    if (hasContent)
                    { xml.su(inherited.ToString()); }
                }
                if (writeElement && hasContent)
                { xml.su(indent); }
            }
            if (writeElement)
            { xml.su("</").su(prefix).su(":").su(field.e).su(">\r\n"); }
            for (int index = 0; index < declared.M(); index++)
            { namespaces.l(declared.K(index)); }
            return xml.ToString();
        }

        /// <summary>
        /// Reports whether the character before the last "&lt;/" is not '&gt;', meaning the last
        /// closing tag follows text and not another tag. "&lt;a&gt;5&lt;/a&gt;" gives true,
        /// "&lt;a&gt;&lt;b&gt;x&lt;/b&gt;&lt;/a&gt;" gives false, and a string without "&lt;/"
        /// gives false.
        /// </summary>
        private bool EndsWithTextContent(string xml)
        {
            if (xml.Contains("</"))
            {
                int close = xml.LastIndexOf("</");
                return xml[close - 1] != '>';
            }
            return false;
        }

        /// <summary>
        /// Writes the attributes of the base chain first, then the field's own attributes that have
        /// values, in the model's order. A declaration is attempted only when field.v is already in
        /// namespaces. declared then gets field.v even when NamespaceDeclaration wrote nothing
        /// because attribute.v was already mapped.
        /// </summary>
        private void AppendAttributes(TypeModel field, fzv<string, string> namespaces, qTd<string> declared, qGG xml)
        {
            if (field.S != null)
            { AppendAttributes(field.S, namespaces, declared, xml); }
            if (field is ComplexTypeModel)
            {
                ComplexTypeModel complex = (ComplexTypeModel)(object)field;
                for (int index = 0; index < complex.M.M(); index++)
                {
                    TypeModel attribute = complex.M.K(index);
                    if (!xG.AI(attribute.U))
                    {
                        if (namespaces.ContainsKey((object)field.v))
                        {
                            xml.su(NamespaceDeclaration(attribute, namespaces));
                            declared.Add((object)field.v);
                        }
                        xml.su(" ").su(attribute.v).su(":").su(attribute.e).su("=\"").su(xG.ub(attribute.U)).su("\"");
                    }
                }
            }
        }

        /// <summary>
        /// Declares prefix the first time only. It stores prefix with the field's URI and returns
        /// an xmlns attribute. It returns an empty string while the prefix is already mapped. The
        /// caller must later remove the prefix through namespaces.l to keep the declaration scoped
        /// to one element.
        /// </summary>
        private string NamespaceDeclaration(TypeModel field, fzv<string, string> namespaces)
        {
            string uri = field.cxu;
            string prefix = field.v;
            string declaration = "";
            if (!namespaces.ContainsKey((object)prefix))
            {
                namespaces.d(prefix, uri);
                declaration = " xmlns:" + prefix + "=\"" + uri + "\"";
            }
            return declaration;
        }

        /// <summary>
        /// Removes the '#n' occurrence markers that BuildRecordModel put into node names. A name
        /// with '#' after position 0 is replaced by the qGJ.x result up to the '#', so "item#2"
        /// becomes "item". It then recurses through attributes, children and the base type.
        /// </summary>
        protected internal void O(TypeModel field)
        {
            if (field.e.IndexOf('#') > 0)
            {
                string name = field.e;
                field.e = qGJ.x(name, 0, name.IndexOf('#'));
            }
            if (field is ComplexTypeModel)
            {
                ComplexTypeModel complex = (ComplexTypeModel)(object)field;
                for (int index = 0; index < complex.M.M(); index++)
                { O(complex.M.K(index)); }
                for (int index = 0; index < complex.A.M(); index++)
                { O(complex.A.K(index)); }
            }
            if (field.S != null)
            { O(field.S); }
        }

        /// <summary>
        /// Builds records straight from table metadata instead of a model tree. Each requested
        /// column that uA.U's metadata knows is resolved once into parallel arrays: value name,
        /// column info, script id, path, internal id, internal type and custom flag. Unknown
        /// columns get a null value name and are skipped for every row. Rows then become
        /// platformInsert records that are flushed by batch size like X.
        /// </summary>
        protected internal void j(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, string recordType, string recordNamespace, string tableName, string recordTypeId, qKl[] rows, IProviderOperation operation, IRowReceiver handler, bool sendNullFields, fzv<int, int> rowCounts, bool largeBatch, bool useBatches, int batchIndex)
        {
            int batchSize = this.M(largeBatch);
            MB metadata = uA.U((EvdeFen.Sql.IDataConnection)csz, tableName);
            string escapedTableName = xG.ub(tableName);
            string[] valueNames = new string[columns.Size()];
            EvdeFen.Sql.ColumnInfo[] infos = new EvdeFen.Sql.ColumnInfo[columns.Size()];
            string[] scriptIds = new string[columns.Size()];
            string[] internalPaths = new string[columns.Size()];
            string[] internalIds = new string[columns.Size()];
            string[] internalTypes = new string[columns.Size()];
            bool[] isCustom = new bool[columns.Size()];
            bool hasSchema = rows.Length > 0 && rows[0].st();
            for (int index = 0; index < columns.Size(); index++)
            {
                if (metadata.Q(columns.Get(index).GetColumnName()))
                {
                    valueNames[index] = columns.Get(index).GetColumnName().ToLower();
                    // Without a schema, values are looked up under the xG.uc form of the
                    // lower-cased name, which is the same name handling C and M use for rows
                    // without a schema.
                    if (!hasSchema)
                    { valueNames[index] = xG.uc(valueNames[index]); }
                    infos[index] = metadata.d(columns.Get(index).GetColumnName());
                    scriptIds[index] = infos[index].GetExtraInfo("other:scriptid");
                    internalPaths[index] = infos[index].GetExtraInfo("other:internalcolumnname");
                    internalIds[index] = infos[index].GetExtraInfo("other:internalid");
                    internalTypes[index] = infos[index].GetExtraInfo("other:internaltype");
                    isCustom[index] = xG.Rt(infos[index].GetExtraInfo("other:iscustom"), false);
                }
                else
                {
                    valueNames[index] = null;
                    infos[index] = null;
                }
            }
            fiB<qKM> calls = new fiB<qKM>();
            qTd<string> records = new qTd<string>();
            qGG fields = new qGG();
            qGG customFields = new qGG();
            qGG recordXml = new qGG();
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                if (records.M() == batchSize)
                {
                    this.e(operation, records, sendNullFields, calls);
                    records.Clear();
                }
                fields.A(0);
                customFields.A(0);
                fzv<string, Bqx> references = new fzv<string, Bqx>();
                fzv<string, Bqx> customReferences = new fzv<string, Bqx>();
                qKl row = rows[rowIndex];
                scratch.A(0);
                string idAttribute = "";
                // The record's internalId attribute comes from the row's "internalid" value. It is
                // left out when xG.AI reports that value as empty.
                if (!xG.AI(row.sY("internalid")))
                {
                    scratch.su("internalId=\"").su(xG.ub(row.sY("internalid"))).su("\"");
                    idAttribute = scratch.ToString();
                    scratch.A(0);
                }
                qTd<string> nullFields = new qTd<string>();
                for (int index = 0; index < valueNames.Length; index++)
                {
                    if (valueNames[index] == null)
                    { continue; }
                    EvdeFen.Sql.ColumnInfo column = infos[index];
                    bool missing = row.sY(valueNames[index]) == null;
                    string value = row.sY(valueNames[index]);
                    int dataType = column.GetDataType();
                    string path = internalPaths[index];
                    string scriptId = scriptIds[index];
                    value = lX(value, dataType);
                    // A missing or empty value may become a null field. A path with '.' is split
                    // into field and subfield, and a script id replaces the field name. The field
                    // is listed only when there is no subfield or the subfield is "internalid".
                    // For example "f.internalid" adds "f", while "f.name" adds nothing.
                    if (missing || xG.AI(value))
                    {
                        string subField = "";
                        if (path.IndexOf('.') > 0)
                        {
                            subField = qGJ.Ha(path, path.IndexOf('.') + 1);
                            path = qGJ.x(path, 0, path.IndexOf('.'));
                        }
                        if (!xG.AI(scriptId))
                        { path = scriptId; }
                        if (xG.AI(subField) || qGJ.Hu(subField, "internalid"))
                        { nullFields.Add((object)path); }
                    }
                    else if (!isCustom[index])
                    {
                        // A standard path without '_', '.' or ',' is a plain element and is
                        // written directly. Any other standard path is a reference and is gathered
                        // in references, so that several columns build one element with
                        // attributes.
                        if (path.IndexOf('_') == -1 && path.IndexOf('.') == -1 && path.IndexOf(',') == -1)
                        { fields.su("        <platformInsert:").su(path).su(">").su(xG.ub(value)).su("</platformInsert:").su(path).su(">\r\n"); }
                        else
                        { AddReferenceValue(path, references, value, "", ""); }
                    }
                    else
                    {
                        // The custom field list is opened on the first custom column that reaches
                        // this branch. It is closed after the row only if something was written.
                        if (customFields.n() == 0)
                        { customFields.su("        <platformInsert:customFieldList>\r\n"); }
                        string refType = "";
                        string internalType = internalTypes[index];
                        if (internalType.Equals("_listRecord") || internalType.Equals("_document") || internalType.Equals("_image"))
                        {
                            refType = "SelectCustomFieldRef";
                            if (path.IndexOf(',') == -1 && path.IndexOf('.') == -1)
                            { path = path + ",name"; }
                            if (!xG.AI(value))
                            { AddReferenceValue(path, customReferences, value, internalIds[index], refType); }
                        }
                        else if (internalType.Equals("_multipleSelect"))
                        {
                            refType = "MultiSelectCustomFieldRef";
                            if (path.IndexOf(',') == -1 && path.IndexOf('.') == -1)
                            { path = path + ",name"; }
                            if (!xG.AI(value))
                            { AddReferenceValue(path, customReferences, value, internalIds[index], refType); }
                        }
                        else
                        {
                            if (internalType.Equals("_datetime") || internalType.Equals("_date") || internalType.Equals("_timeOfDay"))
                            { refType = "DateCustomFieldRef"; }
                            else if (internalType.Equals("_currency") || internalType.Equals("_decimalNumber") || internalType.Equals("_percent"))
                            { refType = "DoubleCustomFieldRef"; }
                            else if (internalType.Equals("_checkBox"))
                            { refType = "BooleanCustomFieldRef"; }
                            else if (internalType.Equals("_integerNumber"))
                            { refType = "LongCustomFieldRef"; }
                            else
                            { refType = "StringCustomFieldRef"; }
                            if (!refType.Equals("StringCustomFieldRef") && xG.AI(value))
                            { continue; }
                            customFields.su("          <platformCore:customField platformCore:internalId=\"").su(internalIds[index]).su("\" xsi:type=\"platformCore:").su(refType).su("\"><platformCore:value>").su(xG.ub(value)).su("</platformCore:value></platformCore:customField>\r\n");
                        }
                    }
                }
                string nullFieldList = sendNullFields ? BuildNullFieldList(nullFields) : "";
                AppendSelectCustomFields(customReferences, customFields, "          ");
                if (customFields.n() > 0)
                { customFields.su("        </platformInsert:customFieldList>\r\n"); }
                // Each gathered reference becomes one platformInsert element named after its
                // field. The reference's id, external id and type id become attributes, and its
                // name becomes a child element.
                qTC keys = references.K();
                while (keys.sG())
                {
                    Bqx reference = references.p((string)keys.sN());
                    scratch.A(0);
                    string internalIdAttribute = InternalIdAttribute(reference.Q);
                    string externalIdAttribute = ExternalIdAttribute(reference.V);
                    string typeIdAttribute = TypeIdAttribute(reference.P);
                    string nameElement = NameElement(reference.N);
                    fields.su("        <platformInsert:").su(reference.d).su(" ").su(internalIdAttribute).su(externalIdAttribute).su(typeIdAttribute).su(">").su(nameElement).su("</platformInsert:").su(reference.d).su(">\r\n");
                }
                recordXml.A(0);
                // CustomRecord records also carry a recType element with recordTypeId and the
                // table name after xG.ub. Other record types carry only the fields, the null-field
                // list and the custom fields.
                if (!recordType.Equals("CustomRecord"))
                { recordXml.su("      <platformMsgs:record ").su(idAttribute).su(" xsi:type=\"platformInsert:").su(recordType).su("\" xmlns:platformInsert=\"").su(recordNamespace).su("\">\r\n").su(fields.ToString()).su(nullFieldList).su(customFields.ToString()).su(nullFieldList).su("      </platformMsgs:record>\r\n"); }
                else
                { recordXml.su("      <platformMsgs:record ").su(idAttribute).su(" xsi:type=\"platformInsert:").su(recordType).su("\" xmlns:platformInsert=\"").su(recordNamespace).su("\">\r\n").su("        <platformInsert:recType internalId=\"").su(recordTypeId).su("\"><platformCore:name>").su(escapedTableName).su("</platformCore:name></platformInsert:recType>\r\n").su(fields.ToString()).su(customFields.ToString()).su(nullFieldList).su("      </platformMsgs:record>\r\n"); }
                records.Add((object)recordXml.ToString());
            }
            if (records.M() > 0)
            {
                if (!useBatches)
                {
                    o.Hs("record", records.K(0));
                    this.S(operation, csy, o, handler);
                }
                else
                { this.e(operation, records, sendNullFields, calls); }
                records.Clear();
            }
            // Called even when nothing was batched. ProcessBatchResults returns straight away when
            // calls is empty.
            ProcessBatchResults(calls, tableName, batchIndex, rowCounts);
        }

        /// <summary>
        /// Parses a reference path into a field and a property and stores value on that field's
        /// shared Bqx. The path may hold at most one '.' or at most one ',', never both; anything
        /// else throws. The first call for a field fixes its internal id and ref type. Later
        /// columns for the same field only fill more properties, so "f,name" and "f,internalid" end
        /// up on one element.
        /// </summary>
        private void AddReferenceValue(string path, fzv<string, Bqx> references, string value, string internalId, string refType)
        {
            if (path.IndexOf('.') != -1 && path.IndexOf('.') != path.LastIndexOf('.'))
            { throw BnT.O("Core", "Error when reading information about the columns.", new object[0]); }
            if (path.IndexOf(',') != -1 && path.IndexOf(',') != path.LastIndexOf(','))
            { throw BnT.O("Core", "Error when reading information about the columns.", new object[0]); }
            if (path.IndexOf(',') > -1 && path.IndexOf('.') > -1)
            { throw BnT.O("Core", "Error when reading information about the columns.", new object[0]); }
            string field = path;
            string property;
            if (path.IndexOf('.') > -1)
            {
                field = qGJ.x(path, 0, path.IndexOf('.'));
                property = qGJ.Ha(path, path.IndexOf('.') + 1);
            }
            else
            {
                field = qGJ.x(field, 0, field.LastIndexOf(','));
                property = qGJ.Ha(path, path.LastIndexOf(',') + 1);
            }
            Bqx reference;
            if (references.ContainsKey((object)field))
            { reference = references.p(field); }
            else
            {
                reference = new Bqx();
                reference.d = field;
                reference.I = internalId;
                reference.h = refType;
                references.d(field, reference);
            }
            // The property decides which member gets the value: name, type or typeid, externalid,
            // or internalid. The comparison goes through qGJ.Hu. Any other property throws for
            // single references. Multi-select references ignore an unknown property without
            // throwing.
            bool isName = qGJ.Hu(property, "name");
            bool isType = qGJ.Hu(property, "type") || qGJ.Hu(property, "typeid");
            bool isExternalId = qGJ.Hu(property, "externalid");
            bool isInternalId = qGJ.Hu(property, "internalid");
            if (reference.h.Equals("MultiSelectCustomFieldRef"))
            {
                // The multi-select value is read as comma-separated text and only its first line
                // is used. The first call for a field creates one entry per item. Later calls fill
                // only as many entries as both lists share: if the first column gave 3 items and a
                // later one gives 2, only the first 2 entries get the new property.
                DelimitedValuesReader reader = new DelimitedValuesReader(value, ",", "\r\n", false);
                qTM lines = reader.M();
                if (lines.p() > 0)
                {
                    qTM items = (qTM)lines.b(0);
                    if (reference.o.M() == 0)
                    {
                        for (int index = 0; index < items.p(); index++)
                        { reference.o.Add((object)new Bqx()); }
                    }
                    int count = reference.o.M() < items.p() ? reference.o.M() : items.p();
                    for (int index = 0; index < count; index++)
                    {
                        if (isName)
                        { reference.o.K(index).d = (string)items.b(index); }
                        else if (isType)
                        { reference.o.K(index).P = (string)items.b(index); }
                        else if (isExternalId)
                        { reference.o.K(index).V = (string)items.b(index); }
                        else if (isInternalId)
                        { reference.o.K(index).Q = (string)items.b(index); }
                    }
                }
            }
            else
            {
                if (isName)
                { reference.N = value; }
                else if (isType)
                { reference.P = value; }
                else if (isExternalId)
                { reference.V = value; }
                else if (isInternalId)
                { reference.Q = value; }
                else
                { throw BnT.O("Core", "Error when reading information about the columns.", new object[0]); }
            }
        }

        /// <summary>
        /// Walks path through the model tree and mirrors each step in the record tree, creating
        /// record nodes where needed, then stores the converted value on the final node. When a
        /// step is missing from the current complex model, the walk moves into the base type S,
        /// creating a matching record.S, and retries the same segment through index--. A step found
        /// in neither place throws the metadata error. path is rewritten in place.
        /// </summary>
        protected internal void l(TypeModel record, TypeModel model, string[] path, string value, string internalType)
        {
            TypeModel field = new TypeModel();
            bool isAttribute = false;
            // A path starting with internalid or externalid is first tried as an attribute. If the
            // attribute is not found, the walk falls back to the root record and model and treats
            // the segment as an element.
            if (path[0].ToLower().Equals("internalid") || path[0].ToLower().Equals("externalid"))
            { isAttribute = true; }
            TypeModel rootRecord = record;
            TypeModel rootModel = model;
            for (int index = 0; index < path.Length; index++)
            {
                AddDefaultDurationUnit(record, model);
                string name = path[index];
                // The '#n' marker is removed only for matching against the model. The record child
                // is still looked up and named with the full segment, so occurrences "a#1" and
                // "a#2" become separate siblings.
                if (name.IndexOf('#') > 0)
                { name = qGJ.x(name, 0, name.IndexOf('#')); }
                bool found = false;
                if (model is ComplexTypeModel && isAttribute)
                {
                    ComplexTypeModel complex = (ComplexTypeModel)(object)model;
                    for (int attr = 0; attr < complex.M.M(); attr++)
                    {
                        TypeModel attribute = complex.M.K(attr);
                        if (attribute.e.Equals(name))
                        {
                            model = attribute;
                            found = true;
                            break;
                        }
                    }
                    if (!found && complex.S != null && complex.S is ComplexTypeModel)
                    {
                        model = complex.S;
                        if (record.S != null)
                        { record = record.S; }
                        else
                        {
                            record.S = new ComplexTypeModel();
                            complex.S.C(record.S);
                            record = record.S;
                        }
                        index--;
                        continue;
                    }
                }
                if (!found && isAttribute)
                {
                    isAttribute = false;
                    record = rootRecord;
                    model = rootModel;
                }
                if (model is ComplexTypeModel && !found)
                {
                    if (name.IndexOf('.') > 0)
                    { name = qGJ.x(name, 0, name.IndexOf('.')); }
                    ComplexTypeModel complex = (ComplexTypeModel)(object)model;
                    for (int child = 0; child < complex.A.M(); child++)
                    {
                        TypeModel element = complex.A.K(child);
                        if (element.e.Equals(name))
                        {
                            model = element;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        if (complex.S != null && complex.S is ComplexTypeModel)
                        {
                            model = complex.S;
                            if (record.S != null)
                            { record = record.S; }
                            else
                            {
                                record.S = new ComplexTypeModel();
                                complex.S.C(record.S);
                                record = record.S;
                            }
                            index--;
                            continue;
                        }
                        throw BnT.O("500", "Error when reading the table metadata.", new object[0]);
                    }
                }
                ComplexTypeModel container = null;
                if (record is ComplexTypeModel)
                { container = (ComplexTypeModel)(object)record; }
                else if (record.S != null && record.S is ComplexTypeModel)
                { container = (ComplexTypeModel)(object)record.S; }
                // The record container is the node itself when it is complex, or else its base. A
                // child with a matching name is reused. Otherwise a new node of the model's kind
                // is seeded through model.C and added to the container's attributes or elements,
                // depending on isAttribute.
                if (container != null)
                {
                    field = new TypeModel();
                    string childName = path[index];
                    if (childName.IndexOf('.') > 0)
                    {
                        childName = qGJ.x(childName, 0, childName.IndexOf('.'));
                        if (path[index].IndexOf('#') > 0)
                        { childName = string.Concat(childName, path[index].IndexOf('#')); }
                    }
                    for (int child = 0; child < container.A.M(); child++)
                    {
                        if (childName.Equals(container.A.K(child).e))
                        {
                            field = container.A.K(child);
                            break;
                        }
                    }
                    if (xG.AI(field.e))
                    {
                        if (model is ComplexTypeModel)
                        { field = new ComplexTypeModel(); }
                        else if (model is SimpleTypeModel)
                        { field = new SimpleTypeModel(); }
                        else
                        { field = new TypeModel(); }
                        model.C(field);
                        if (path[index].IndexOf('.') == -1)
                        { field.e = path[index]; }
                        else
                        { field.e = name; }
                        if (isAttribute)
                        { container.M.Add((object)field); }
                        else
                        { container.A.Add((object)field); }
                    }
                }
                // A simple element whose base type is complex continues in that base, on both the
                // model side and the record side, so deeper segments can be resolved.
                if (!(field is ComplexTypeModel) && field.S != null && field.S is ComplexTypeModel)
                {
                    model = model.S;
                    record = field.S;
                }
                else
                { record = field; }
                // A segment of the form "x.prop" is handled in two passes. The first pass resolves
                // the element x. Then the segment is rewritten to "prop", isAttribute is set and
                // the same index is processed again as an attribute of x.
                if (path[index].IndexOf('.') > 0)
                {
                    isAttribute = true;
                    path[index] = path[index].Substring(path[index].IndexOf('.') + 1);
                    index--;
                }
            }
            // The value is converted for the final record node's type name D through Q. The
            // "aggregate" internal type sets Y on the last node created or reused, which makes
            // SerializeField write the value as stored.
            value = Q(value, record.D);
            if (!xG.AI(internalType) && internalType.Equals("aggregate"))
            { field.Y = true; }
            field.U = value;
        }

        /// <summary>
        /// An empty "Duration" record gets, for every model child whose M is "DurationUnit", a
        /// seeded child node with the value "hour". Both arguments are cast to ComplexTypeModel, so
        /// a record named Duration that is not complex throws InvalidCastException.
        /// </summary>
        private void AddDefaultDurationUnit(TypeModel record, TypeModel model)
        {
            if ("Duration".Equals(record.e) && ((ComplexTypeModel)(object)record).A.M() == 0)
            {
                foreach (TypeModel child in ((ComplexTypeModel)(object)model).A)
                {
                    if ("DurationUnit".Equals(child.M))
                    {
                        ComplexTypeModel unit = new ComplexTypeModel();
                        child.C(unit);
                        unit.U = "hour";
                        ((ComplexTypeModel)(object)record).A.Add((object)unit);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the element reached by the last segment of path has a k value other than
        /// empty or "1". The flag is reset for every segment, so only the final segment counts;
        /// that is why BuildRecordModel calls it with growing prefixes. It throws when the walk
        /// reaches a non-complex node whose name does not match, or reaches one before the last
        /// segment.
        /// </summary>
        protected internal static bool i(string path, TypeModel model)
        {
            string[] parts = qGJ.HB(path, ",");
            bool repeated = false;
            for (int index = 0; index < parts.Length; index++)
            {
                repeated = false;
                string part = parts[index];
                bool hasProperty = parts[index].IndexOf('.') > 0;
                if (model is ComplexTypeModel)
                {
                    ComplexTypeModel complex = (ComplexTypeModel)(object)model;
                    if (!hasProperty)
                    {
                        for (int child = 0; child < complex.A.M(); child++)
                        {
                            TypeModel element = complex.A.K(child);
                            if (element.e.Equals(part))
                            {
                                if (!xG.AI(element.k) && !element.k.Equals("1"))
                                { repeated = true; }
                                if (element is ComplexTypeModel)
                                { model = element; }
                                else if (element.S != null && element.S is ComplexTypeModel)
                                { model = element.S; }
                                else
                                { model = element; }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // For "x.prop", the walk first moves into element x unless the current
                        // model is already named x, then looks up prop among the attributes. It
                        // marks repeated when x itself repeats.
                        string parent = qGJ.x(part, 0, part.IndexOf('.'));
                        if (!model.e.Equals(parent))
                        {
                            for (int child = 0; child < complex.A.M(); child++)
                            {
                                TypeModel element = complex.A.K(child);
                                if (element.e.Equals(parent))
                                {
                                    model = element;
                                    if (model is ComplexTypeModel)
                                    { complex = (ComplexTypeModel)(object)model; }
                                    else if (model.S != null && model.S is ComplexTypeModel)
                                    { complex = (ComplexTypeModel)(object)model.S; }
                                    if (!xG.AI(element.k) && !element.k.Equals("1"))
                                    { repeated = true; }
                                }
                            }
                        }
                        string property = qGJ.x(part, part.IndexOf('.') + 1, part.Length);
                        for (int attr = 0; attr < complex.M.M(); attr++)
                        {
                            TypeModel attribute = complex.M.K(attr);
                            if (attribute.e.Equals(property))
                            {
                                model = attribute;
                                break;
                            }
                        }
                    }
                }
                else if (!model.e.Equals(part) || index != parts.Length - 1)
                {
                    throw BnT.O("Core", "A valid path could not be determined given the table model.", new object[0]);
                }
            }
            return repeated;
        }

        /// <summary>
        /// Decides whether a column must be read as a repeated value. Custom columns that belong to
        /// a custom field list always count as repeated. Otherwise the column's internal path is
        /// walked like i, but the walk stops at the first repeated element, at any depth. A column
        /// without an internal path gives false unless it is such a list column.
        /// </summary>
        protected internal bool h(EvdeFen.Sql.ColumnInfo column, TypeModel model)
        {
            bool repeated = false;
            bool isCustom = xG.Rt(column.GetExtraInfo("other:iscustom"), false);
            if (isCustom && !xG.AI(column.GetExtraInfo("other:customfieldlistname")))
            { repeated = true; }
            string path = column.GetExtraInfo("other:internalcolumnname");
            string[] parts = null;
            if (path != null)
            { parts = qGJ.HB(path, ","); }
            for (int index = 0; parts != null && index < parts.Length && !repeated; index++)
            {
                string part = parts[index];
                bool hasProperty = parts[index].IndexOf('.') > 0;
                if (model is ComplexTypeModel)
                {
                    ComplexTypeModel complex = (ComplexTypeModel)(object)model;
                    if (!hasProperty)
                    {
                        for (int child = 0; child < complex.A.M() && !repeated; child++)
                        {
                            TypeModel element = complex.A.K(child);
                            if (element.e.Equals(part))
                            {
                                if (!xG.AI(element.k) && !element.k.Equals("1"))
                                {
                                    repeated = true;
                                    break;
                                }
                                if (element is ComplexTypeModel)
                                { model = element; }
                                else if (element.S != null && element.S is ComplexTypeModel)
                                { model = element.S; }
                                else
                                { model = element; }
                                break;
                            }
                        }
                    }
                    else
                    {
                        part = qGJ.x(part, part.IndexOf('.'), part.Length);
                        for (int attr = 0; attr < complex.M.M(); attr++)
                        {
                            TypeModel attribute = complex.M.K(attr);
                            if (attribute.e.Equals(part))
                            {
                                model = attribute;
                                break;
                            }
                        }
                    }
                }
                else if (!model.e.Equals(part) || index != parts.Length - 1)
                {
                    throw BnT.O("Core", "A valid path could not be determined given the table model.", new object[0]);
                }
            }
            return repeated;
        }

        /// <summary>
        /// Copies every row into a fresh request and flattens the copy's aggregate columns. A value
        /// ending in "#temp" is expanded from that temporary table. A column under listPrefix is
        /// serialized against the model. A value with an XML row list is split into one new column
        /// per child element. The original aggregate value is cleared when none of the columns it
        /// produced has the same name.
        /// </summary>
        protected internal qTd<qKl> i(fzv<string, string> aggregates, qKl[] rows, TypeModel model, string listPrefix)
        {
            qTd<qKl> result = new qTd<qKl>(rows.Length);
            fzv<string, string> namespaces = new fzv<string, string>();
            namespaces.d("platformMsgs", string.Format("urn:messages_{0}.platform.webservices.netsuite.com", aR(csz)));
            namespaces.d("platformCore", string.Format("urn:core_{0}.platform.webservices.netsuite.com", aR(csz)));
            namespaces.d("platformCommon", string.Format("urn:common_{0}.platform.webservices.netsuite.com", aR(csz)));
            bool hasSchema = false;
            int[] positions = null;
            string[] names = null;
            qGf schema = null;
            qTC keys = aggregates.K();
            int count;
            // With a schema, only aggregate names the schema contains are kept, together with
            // their positions. The arrays are then shrunk to that count: 3 aggregates of which the
            // schema knows 2 leave arrays of length 2. Without a schema, every aggregate name is
            // kept and values are read by name.
            if (rows.Length > 0 && rows[0].st())
            {
                schema = (qGf)(object)rows[0].sc();
                hasSchema = true;
                positions = new int[aggregates.e()];
                names = new string[aggregates.e()];
                count = 0;
                while (keys.sG())
                {
                    string name = (string)keys.sN();
                    if (schema.ContainsKey((object)name.ToLower()))
                    {
                        names[count] = name;
                        positions[count] = (int)schema.e(name.ToLower());
                        count++;
                    }
                }
                if (names.Length > count)
                {
                    int[] keptPositions = new int[count];
                    string[] keptNames = new string[count];
                    int kept = 0;
                    for (int index = 0; index < count; index++)
                    {
                        if (names[index] != null)
                        {
                            keptNames[kept] = names[index];
                            keptPositions[kept] = positions[index];
                            kept++;
                        }
                    }
                    positions = keptPositions;
                    names = keptNames;
                }
            }
            else
            {
                count = 0;
                names = new string[aggregates.e()];
                while (keys.sG())
                { names[count++] = (string)keys.sN(); }
            }
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                qKl copy = csy.Da();
                if (hasSchema)
                {
                    copy.sV(true);
                    copy.sE(rows[0].sc());
                    copy.sk(rows[rowIndex].sY());
                }
                else
                {
                    foreach (string name in rows[rowIndex].sJ())
                    {
                        for (int index = 0; index < rows[rowIndex].sf(name); index++)
                        { copy.YD(name, rows[rowIndex].HR(name, index), index); }
                    }
                }
                result.Add((object)copy);
            }
            qGG nameBuilder = new qGG();
            qGG columnBuilder = new qGG();
            qGG xpath = new qGG();
            qGG wrapped = new qGG();
            string suffix = this.p();
            for (int rowIndex = 0; rowIndex < result.M(); rowIndex++)
            {
                qKl row = result.Q(rowIndex);
                qTM values = null;
                if (hasSchema)
                { values = (qTM)(object)row.sY(); }
                for (int column = 0; column < names.Length; column++)
                {
                    string name = names[column];
                    bool remove = true;
                    int valueCount = 0;
                    bool hasValue = false;
                    if (values != null)
                    {
                        object cell = values.C(positions[column]);
                        if (cell is qTM)
                        { valueCount = ((qTM)cell).p(); }
                        else if (cell is string && !xG.AI((string)cell))
                        { valueCount = 1; }
                    }
                    else
                    { valueCount = row.sf(name); }
                    for (int valueIndex = 0; valueIndex < valueCount; valueIndex++)
                    {
                        try
                        {
                            string xml = M(row, name, valueIndex);
                            if (xG.AI(xml))
                            { continue; }
                            hasValue = true;
                            // Short values that end in "#temp" and do not start with '<' are names
                            // of temporary tables, not XML, and are expanded row by row from the
                            // store.
                            if (!xml.StartsWith("<") && xml.Length < 400 && xml.ToLower().EndsWith("#temp"))
                            { ExpandTempTable(xml, row, model, namespaces, name); }
                            else if (!xG.AI(listPrefix) && name.ToLower().StartsWith(listPrefix.ToLower()))
                            {
                                XmlPathReader reader = new XmlPathReader();
                                reader.Mk("ResolveXPathOnSet=false");
                                reader.MA(xml);
                                reader.MM("/[1]");
                                // The aggregate's mapped path is followed through the model one
                                // '_' segment at a time. For "a_b_c" the target is v(v(v(model,
                                // "a"), "b"), "c"). Only a resolved target is serialized back into
                                // the same column.
                                string remaining = aggregates.p(name);
                                TypeModel target = model;
                                while (remaining.IndexOf('_') > -1)
                                {
                                    string segment = qGJ.x(remaining, 0, remaining.IndexOf('_'));
                                    target = v(target, segment);
                                    remaining = qGJ.Ha(remaining, remaining.IndexOf('_') + 1);
                                }
                                target = v(target, remaining);
                                if (target != null)
                                {
                                    string serialized = this.w(target, "            ", reader, false, namespaces, true);
                                    row.YD(name, serialized, valueIndex);
                                    remove = false;
                                }
                            }
                            else
                            {
                                XmlPathReader reader = new XmlPathReader();
                                reader.Mk("ResolveXPathOnSet=false");
                                if (xml.StartsWith("<Row>"))
                                {
                                    wrapped.A(0);
                                    wrapped.su("<Top>").su(xml).su("</Top>");
                                }
                                reader.MA(xml);
                                reader.MM("/[1]");
                                // The aggregate name is the part of reader.n() after its first
                                // '_', or all of it when there is no '_'. A node reported as
                                // "x_Items" maps to model member "Items".
                                string aggregateName = "";
                                if (reader.n().IndexOf('_') > -1)
                                { aggregateName = reader.n().Substring(reader.n().IndexOf('_') + 1); }
                                else
                                { aggregateName = reader.n(); }
                                TypeModel target = v(model, aggregateName);
                                // A list of row elements whose target has exactly one child
                                // element is unwrapped to that child, so each row maps directly to
                                // a list item.
                                if (reader.v() > 0 && target != null && xG.RA("row", reader.l(0)))
                                {
                                    if (target is ComplexTypeModel && ((ComplexTypeModel)(object)target).A.M() == 1)
                                    { target = ((ComplexTypeModel)(object)target).A.K(0); }
                                    else if (target.S != null && target.S is ComplexTypeModel && ((ComplexTypeModel)(object)target.S).A.M() == 1)
                                    { target = ((ComplexTypeModel)(object)target.S).A.K(0); }
                                    for (int rowNumber = 0; rowNumber < reader.v(); rowNumber++)
                                    {
                                        xpath.A(0);
                                        xpath.su("/[1]/[").su(rowNumber + 1).su("]");
                                        reader.MM(xpath.ToString());
                                        for (int child = 0; child < reader.v(); child++)
                                        {
                                            string childName = reader.l(child);
                                            nameBuilder.su(aggregateName);
                                            xpath.A(0);
                                            xpath.su("/[1]/[").su(rowNumber + 1).su("]/").su(childName);
                                            reader.MM(xpath.ToString());
                                            // A leaf child becomes a flat column named the
                                            // aggregate name plus the text after the child's first
                                            // '_'. It is stored at the row's occurrence index. A
                                            // nested child is serialized through w into a column
                                            // named aggregate, '_', child and suffix. The reader
                                            // is moved back to the row after every child so that
                                            // the next child's path resolves.
                                            if (reader.v() == 0)
                                            {
                                                nameBuilder.A(0);
                                                nameBuilder.su(aggregateName);
                                                if (childName.IndexOf('_') > 0)
                                                { nameBuilder.su("_").su(qGJ.Ha(childName, childName.IndexOf('_') + 1)); }
                                                string text = reader.y();
                                                string columnName = nameBuilder.ToString();
                                                row.YD(columnName, xG.uL(text), rowNumber);
                                                if (name.Length == nameBuilder.n() && xG.RA(name, columnName))
                                                { remove = false; }
                                            }
                                            else
                                            {
                                                if (!xG.AI(suffix) && childName.EndsWith(suffix))
                                                { childName = qGJ.x(childName, 0, childName.Length - suffix.Length); }
                                                string serialized = this.w(v(target, childName), "            ", reader, false, namespaces, false);
                                                columnBuilder.A(0);
                                                columnBuilder.su(aggregateName).su("_").su(childName).su(suffix);
                                                string columnName = columnBuilder.ToString();
                                                row.YD(columnName, serialized, rowNumber);
                                                if (columnName.Length == name.Length && xG.RA(name, columnName))
                                                { remove = false; }
                                            }
                                            xpath.A(0);
                                            xpath.su("/[1]/[").su(rowNumber + 1).su("]");
                                            reader.MM(xpath.ToString());
                                        }
                                        reader.MM("/[1]");
                                    }
                                }
                                else if (name.Equals("customfieldlistaggregate"))
                                {
                                    target = v(model, "CustomFieldList");
                                    if (target != null)
                                    {
                                        string serialized = this.w(target, "            ", reader, false, namespaces, false);
                                        row.YD(name, serialized, 0);
                                        remove = false;
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            throw BnT.O("Core", "The aggregate is not valid XML.", new object[0]);
                        }
                    }
                    if (remove && hasValue)
                    {
                        if (values != null)
                        { values.x((object)null, positions[column]); }
                        else
                        { row.sX(name); }
                    }
                }
                // Copies the first "internalid" occurrence to the copy through HD, so later code
                // can read the id as a single value.
                if (row.sf("internalid") > 0)
                { row.HD("internalid", row.HR("internalid", 0)); }
            }
            return result;
        }

        /// <summary>
        /// Reads every row of the named temporary table into row, at increasing occurrence indexes.
        /// The "#temp" ending is cut at the last '#', and failures while opening the table are
        /// wrapped in QueryValueException. Columns whose names end with the aggregate suffix hold
        /// XML and are serialized against the matching model member. All other columns are copied
        /// as they are.
        /// </summary>
        private void ExpandTempTable(string tableName, qKl row, TypeModel model, fzv<string, string> namespaces, string columnName)
        {
            ro store = csz.YN();
            uC reader = null;
            EvdeFen.Sql.ColumnInfo[] tempColumns = null;
            try
            {
                if (tableName.ToLower().EndsWith("#temp"))
                { tableName = qGJ.x(tableName, 0, tableName.LastIndexOf("#")); }
                reader = store.S(new EvdeFen.Sql.SqlTable(tableName));
                tempColumns = store.A("", "", tableName);
            }
            catch (System.Exception ex)
            { throw new QueryValueException(ex); }
            string prefix = "";
            // When the source column carries the suffix, the prefix is its name minus the suffix
            // length plus "_". With suffix "Aggregate", "ItemsAggregate" gives "Items_". The
            // prefix is put only in front of a CustomFieldList column, so that list stays tied to
            // its parent aggregate.
            if (columnName.ToLower().IndexOf(this.p().ToLower()) > -1)
            { prefix = qGJ.x(columnName, 0, columnName.Length - this.p().Length) + "_"; }
            int rowIndex = 0;
            while (reader.fL())
            {
                foreach (EvdeFen.Sql.ColumnInfo column in tempColumns)
                {
                    string value = reader.YB(reader.Yo(column.GetColumnName().ToLower()));
                    if (!xG.AI(this.p()) && column.GetColumnName().ToLower().EndsWith(this.p().ToLower()))
                    {
                        XmlPathReader xmlReader = new XmlPathReader();
                        xmlReader.Mk("ResolveXPathOnSet=false");
                        xmlReader.MA(value);
                        xmlReader.MM("/[1]");
                        string fieldName = column.GetColumnName().Substring(0, column.GetColumnName().Length - this.p().Length);
                        string serialized = this.w(v(model, fieldName), "            ", xmlReader, false, namespaces, false);
                        if (xG.RA(column.GetColumnName(), "CustomFieldList" + this.p()) && columnName.ToLower().IndexOf(this.p().ToLower()) > 0)
                        { row.YD(prefix + column.GetColumnName().ToLower(), serialized, rowIndex); }
                        else
                        { row.YD(column.GetColumnName().ToLower(), serialized, rowIndex); }
                    }
                    else
                    { row.YD(column.GetColumnName().ToLower(), value, rowIndex); }
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// Serializes the reader's current node against the model field, recursing through matched
        /// children and the base type. The reader position is saved with reader.M() and restored
        /// through MM after each child. The shared builders typeAttribute, pathBuilder and
        /// childIndent are always turned into strings before the recursive call, because that call
        /// clears them again.
        /// </summary>
        protected internal string w(TypeModel field, string indent, XmlPathReader reader, bool writeElement, fzv<string, string> namespaces, bool escapeValues)
        {
            qGG xml = new qGG();
            qTd<string> declared = new qTd<string>();
            bool hasChildren = false;
            if (writeElement)
            {
                // An explicit "type" attribute on the source node wins. The model's prefix:type
                // pair is used only when the node has none and the prefix is not "xsd".
                typeAttribute.A(0);
                for (int index = 0; index < reader.h(); index++)
                {
                    string attributeName = reader.p(index).ToLower();
                    if (attributeName.Equals("type"))
                    { typeAttribute.su(" xsi:type=\"").su(reader.W(index)).su("\""); }
                }
                if (typeAttribute.n() == 0 && !xG.AI(field.D) && !xG.AI(field.H) && !field.H.Equals("xsd"))
                { typeAttribute.su(" xsi:type=\"").su(field.H).su(":").su(field.D).su("\""); }
                string declaration = NamespaceDeclaration(field, namespaces);
                if (declaration.Length > 0)
                { declared.Add((object)field.v); }
                xml.su(indent).su("<").su(field.v).su(":").su(field.e).su(typeAttribute.ToString());
                AppendXmlAttributes(field, reader, xml, namespaces, declared);
            }
            if (field is ComplexTypeModel)
            {
                if (writeElement)
                { xml.su(">\r\n"); }
                for (int index = 0; index < reader.v(); index++)
                {
                    hasChildren = true;
                    TypeModel child = v(field, reader.l(index));
                    string current = reader.M();
                    if (child != null)
                    {
                        pathBuilder.A(0);
                        pathBuilder.su(reader.M()).su("/[").su(index + 1).su("]");
                        reader.MM(pathBuilder.ToString());
                        childIndent.A(0);
                        childIndent.su("  ").su(indent);
                        xml.su(this.w(child, childIndent.ToString(), reader, true, namespaces, escapeValues)).su("\r\n");
                        reader.MM(current);
                    }
                    else if (reader.l(index).ToLower().Equals("value"))
                    {
                        pathBuilder.A(0);
                        pathBuilder.su(reader.M()).su("/[").su(index + 1).su("]");
                        reader.MM(pathBuilder.ToString());
                        typeAttribute.A(0);
                        for (int attr = 0; attr < reader.h(); attr++)
                        {
                            string attributeName = reader.p(attr).ToLower();
                            if (attributeName.Equals("type"))
                            { typeAttribute.su(" xsi:type=\"").su(reader.W(attr)).su("\""); }
                            else if (attributeName.Equals("internalid"))
                            { typeAttribute.su(" platformCore:internalId=\"").su(reader.W(attr)).su("\""); }
                            else if (attributeName.Equals("typeid"))
                            { typeAttribute.su(" platformCore:typeId=\"").su(reader.W(attr)).su("\""); }
                            else if (attributeName.Equals("scriptid"))
                            { typeAttribute.su(" platformCore:scriptId=\"").su(reader.W(attr)).su("\""); }
                            else if (attributeName.Equals("externalid"))
                            { typeAttribute.su(" platformCore:externalId=\"").su(reader.W(attr)).su("\""); }
                        }
                        string value = escapeValues ? xG.ub(reader.y()) : reader.y();
                        xml.su(indent).su("  <platformCore:value").su(typeAttribute.ToString()).su(">").su(value).su("</platformCore:value>\r\n");
                        reader.MM(current);
                    }
                }
            }
            else if (writeElement)
            {
                xml.su(">");
                // A simple field's text is converted for its type name through Q, the same
                // conversion used when records are built.
                string value = Q(reader.y(), field.D);
                xml.su(value);
            }
            // Inherited members are rendered without a wrapping element and added only when they
            // produce text. That also counts as having children, which puts the indent before the
            // closing tag.
            if (field.S != null)
            {
                string inherited = this.w(field.S, indent, reader, false, namespaces, escapeValues);
                if (inherited.Length > 0)
                {
                    xml.su("\r\n").su(inherited);
                    hasChildren = true;
                }
            }
            if (writeElement)
            {
                if (hasChildren)
                { xml.su(indent); }
                xml.su("</").su(field.v).su(":").su(field.e).su(">");
            }
            for (int index = 0; index < declared.M(); index++)
            { namespaces.l(declared.K(index)); }
            return xml.ToString();
        }

        /// <summary>
        /// Copies the source node's attributes that v matches against the field, with the model's
        /// prefix and name and the source's raw value. The namespace declaration is written after
        /// the attribute. Attributes of the base chain are handled through the recursion on S.
        /// </summary>
        private void AppendXmlAttributes(TypeModel field, XmlPathReader reader, qGG xml, fzv<string, string> namespaces, qTd<string> declared)
        {
            if (field is ComplexTypeModel)
            {
                for (int index = 0; index < reader.h(); index++)
                {
                    TypeModel attribute = v(field, reader.p(index));
                    if (attribute != null)
                    {
                        xml.su(" " + attribute.v + ":" + attribute.e + "=\"" + reader.W(index) + "\"");
                        string declaration = NamespaceDeclaration(attribute, namespaces);
                        if (declaration.Length > 0)
                        {
                            xml.su(declaration);
                            declared.Add((object)attribute.v);
                        }
                    }
                }
            }
            if (field.S != null)
            { AppendXmlAttributes(field.S, reader, xml, namespaces, declared); }
        }

        /// <summary>
        /// Adds the columns of child tables named tableName, '_' and child name, where child comes
        /// from the aggregate map. A child is added only when some insert or update row has a
        /// column matching "child_*" according to sL. Keys with '_' after position 0 and custom
        /// field list keys are skipped, and the whole step is skipped when the Bnw.L property is
        /// "ignore" in any case. Columns already present are not added twice, and errors while
        /// reading a child table skip only that child.
        /// </summary>
        protected internal void g(fzv<string, string> aggregates, string tableName, IRowReceiver handler, qTd<string> columnNames, qTd<EvdeFen.Sql.ColumnInfo> columns, qTd<qKl> insertRows, qTd<qKl> updateRows)
        {
            string mode = csz.GetConnectionProperty(Bnw.L);
            if (!xG.AI(mode) && mode.ToLower().Equals("ignore"))
            { return; }
            qTC keys = aggregates.K();
            while (keys.sG())
            {
                string key = (string)keys.sN();
                if (key.IndexOf('_') > 0 || key.ToLower().EndsWith("customfieldlistaggregate"))
                { continue; }
                string child = aggregates.p(key);
                string pattern = child + "_*";
                bool found = false;
                if (insertRows != null)
                {
                    for (int index = 0; index < insertRows.M() && !found; index++)
                    {
                        if (insertRows.K(index).sL(pattern).Length > 0)
                        { found = true; }
                    }
                }
                if (updateRows != null)
                {
                    for (int index = 0; index < updateRows.M() && !found; index++)
                    {
                        if (updateRows.K(index).sL(pattern).Length > 0)
                        { found = true; }
                    }
                }
                if (!found)
                { continue; }
                string childTable = tableName + "_" + child;
                o.HD("query:table", childTable);
                csx.Clear();
                try
                {
                    foreach (EvdeFen.Sql.ColumnInfo column in uA.F(csy, childTable))
                    {
                        if (!columnNames.Contains((object)column.GetColumnName()))
                        {
                            columns.Add((object)column);
                            columnNames.Add((object)column.GetColumnName());
                        }
                    }
                }
                catch (System.Exception)
                { }
            }
        }

        /// <summary>
        /// Loads tableName's columns into both lists. For columns of internal type "aggregate" it
        /// also records the xG.uc form of the lower-cased column name, mapped to the xG.uc form of
        /// the internal path, which i and g later read.
        /// </summary>
        protected internal void v(qTd<EvdeFen.Sql.ColumnInfo> columns, qTd<string> columnNames, fzv<string, string> aggregates, qAx context, string tableName)
        {
            foreach (EvdeFen.Sql.ColumnInfo column in uA.F(context, tableName))
            {
                columns.Add((object)column);
                columnNames.Add((object)column.GetColumnName());
                if ("aggregate".Equals(column.GetExtraInfo("other:internaltype")))
                { aggregates.d(xG.uc(column.GetColumnName()).ToLower(), xG.uc(column.GetExtraInfo("other:internalcolumnname"))); }
            }
        }

        /// <summary>
        /// Picks the columns to fetch and to merge. For a custom list these are the fixed value
        /// columns; "abbreviation" is requested but not selected. Otherwise "internalid" is
        /// selected, plus every visible column that h reports as repeated. A repeated column is
        /// also added to columnNames, and is selected too when it starts with listPrefix.
        /// Non-repeated custom columns are selected only.
        /// </summary>
        protected internal void g(bool customList, fiB<string> selected, qTd<string> columnNames, qTd<EvdeFen.Sql.ColumnInfo> columns, TypeModel model, string listPrefix)
        {
            if (customList)
            {
                if (selected != null)
                {
                    selected.Add("valueid");
                    selected.Add("value");
                    selected.Add("isinactive");
                }
                columnNames.Add((object)"valueid");
                columnNames.Add((object)"value");
                columnNames.Add((object)"isinactive");
                columnNames.Add((object)"abbreviation");
            }
            else
            {
                if (selected != null)
                { selected.Add("internalid"); }
                foreach (EvdeFen.Sql.ColumnInfo column in columns)
                {
                    if (column.GetIsHidden())
                    { continue; }
                    if (h(column, model))
                    {
                        string name = column.GetColumnName().ToLower();
                        columnNames.Add((object)name);
                        if (selected != null && name.StartsWith(listPrefix.ToLower()))
                        { selected.Add(name); }
                    }
                    else if (selected != null && xG.Rt(column.GetExtraInfo("other:iscustom"), false))
                    { selected.Add(column.GetColumnName().ToLower()); }
                }
            }
        }

        /// <summary>
        /// Fetches the records with the given internal ids through one search and returns them
        /// keyed by internal id, or under "customList". The criteria XML holds a single anyOf
        /// internalId block, with a memorized flag for transaction searches and a type filter for
        /// transaction or item searches. With no ids the criteria is empty and the search still
        /// runs.
        /// </summary>
        protected internal fzv<string, qKl> c(qTd<EvdeFen.Sql.ColumnInfo> columns, TypeModel model, EvdeFen.Sql.TableInfo table, qTd<string> ids, qTd<string> columnNames, IRowReceiver handler, string listPrefix, bool customList)
        {
            fiB<string> selected = new fiB<string>();
            fzv<string, qKl> result = new fzv<string, qKl>();
            qGG criteria = new qGG();
            g(customList, selected, columnNames, columns, model, listPrefix);
            string searchName = table.GetExtraInfo("other:searchname");
            string searchType = table.GetExtraInfo("other:searchtype");
            bool memorized = csz.tI(Bnw.D, false);
            foreach (string id in ids)
            {
                // The first id opens the criteria, the basic block and the internalId list. Each
                // later id adds only a searchValue line. Ids ["1","2"] give one list with two
                // values, which is closed at the end.
                if (criteria.n() > 0)
                { criteria.su("            <platformCore:searchValue platformCore:internalId=\"").su(xG.ub(id)).su("\" ></platformCore:searchValue>\r\n"); }
                else
                {
                    criteria.su("    <platformSearch:criteria>\r\n");
                    criteria.su("      <platformSearch:basic>\r\n");
                    if (searchName.EndsWith("TransactionSearchAdvanced"))
                    { criteria.su("        <platformCommon:memorized>\r\n          <platformCore:searchValue>").su(memorized ? "true" : "false").su("</platformCore:searchValue>\r\n        </platformCommon:memorized>\r\n"); }
                    criteria.su("        <platformCommon:internalId platformCommon:operator=\"anyOf\">\r\n");
                    criteria.su("            <platformCore:searchValue platformCore:internalId=\"").su(xG.ub(id)).su("\"></platformCore:searchValue>\r\n");
                }
            }
            if (criteria.n() > 0)
            {
                criteria.su("        </platformCommon:internalId>\r\n");
                if ((!xG.AI(searchType) && searchName.EndsWith("TransactionSearchAdvanced")) || searchName.EndsWith("ItemSearchAdvanced"))
                {
                    criteria.su("        <platformCommon:type platformCommon:operator=\"anyOf\">\r\n");
                    criteria.su("          <platformCore:searchValue>").su(xG.ub(searchType)).su("</platformCore:searchValue>\r\n");
                    criteria.su("        </platformCommon:type>\r\n");
                }
                criteria.su("      </platformSearch:basic>\r\n");
                criteria.su("    </platformSearch:criteria>\r\n");
            }
            SelectProcedure search = new SelectProcedure();
            BBu options = new BBu();
            options.Q(criteria.ToString());
            options.O(true);
            search.i(csy, table.GetTableName(), -1, false, options, 1, table.GetTableName(), "", true);
            fiB<qKl> found = search.A();
            string[] resultColumns = null;
            qGf schema = null;
            if (found.Ha() > 0 && found.Xa(0).st())
            {
                resultColumns = found.Xa(0).sL("*");
                schema = (qGf)(object)found.Xa(0).sc();
            }
            else
            { schema = new qGf(); }
            // The first search was made with "" as the page, so paging starts at 2. It continues
            // while the state store's page object reports at least that many pages.
            int page = 2;
            while (true)
            {
                Bnr pageInfo = (Bnr)(object)((fix)csy.DI("statestore")).LI("pageobj");
                if (found.Ha() <= 0 || pageInfo == null || pageInfo.o < page)
                { break; }
                search.i(csy, table.GetTableName(), -1, false, options, 1, table.GetTableName(), string.Concat(page), true);
                found = search.A();
                page++;
            }
            // For list lookups other than "customValueList", every row is reduced to internalid,
            // tranid, externalid and the columns that start with the lower-cased prefix. The
            // reduced columns are given consecutive positions in a new shared schema, and
            // positions a row lacks are set to null.
            if (!xG.AI(listPrefix) && found.Ha() > 0 && !listPrefix.Equals("customValueList"))
            {
                if (found.Xa(0).st())
                {
                    qGf filtered = new qGf();
                    qTM[] rowValues = new qTM[found.Ha()];
                    for (int index = 0; index < rowValues.Length; index++)
                    { rowValues[index] = new qTM(); }
                    string prefix = listPrefix.ToLower();
                    schema = (qGf)(object)found.Xa(0).sc();
                    foreach (string name in found.Xa(0).sJ())
                    {
                        if (name.Equals("internalid") || name.Equals("tranid") || name.Equals("externalid") || name.StartsWith(prefix))
                        {
                            int position = (int)schema.e(name);
                            filtered.O(name, rowValues[0].p());
                            for (int rowIndex = 0; rowIndex < found.Ha(); rowIndex++)
                            {
                                qTM values = (qTM)(object)found.Xa(rowIndex).sY();
                                if (values.p() > position)
                                { rowValues[rowIndex].Add(values.C(position)); }
                                else
                                { rowValues[rowIndex].Add((object)null); }
                            }
                        }
                    }
                    for (int index = 0; index < rowValues.Length; index++)
                    {
                        found.Xa(index).sk(rowValues[index]);
                        found.Xa(index).sE(filtered);
                    }
                    schema = filtered;
                }
            }
            if (found.Ha() > 0)
            { MergeRows(found, customList, result, schema, resultColumns, selected, columnNames); }
            return result;
        }

        /// <summary>
        /// Groups rows by internal id. The first row of an id becomes the merged row, and it takes
        /// that row's values directly when the two schemas have the same hash code. Later rows of
        /// the same id add their selected and requested columns at the next occurrence index.
        /// occurrence is a single counter reset only when a new id appears, so indexes count per id
        /// only when each id's rows arrive together.
        /// </summary>
        private void MergeRows(fiB<qKl> rows, bool customList, fzv<string, qKl> result, qGf schema, string[] columnNames, fiB<string> selected, qTd<string> requested)
        {
            int occurrence = 0;
            qKl merged = null;
            qGB<qKl> iterator = rows.j();
            try
            {
                while (iterator.MoveNext())
                {
                    qKl row = iterator.Current;
                    if (customList)
                    {
                        // Custom list rows all fold into one merged row stored under "customList".
                        // Each row's four value columns are passed to Hs on that row.
                        if (result.e() == 0)
                        {
                            merged = csy.Da();
                            merged.sV(true);
                            merged.sE(schema);
                            result.d("customList", merged);
                        }
                        else
                        { merged = result.p("customList"); }
                        merged.Hs("valueid", row.sY("valueid"));
                        merged.Hs("value", row.sY("value"));
                        merged.Hs("isinactive", row.sY("isinactive"));
                        merged.Hs("abbreviation", row.sY("abbreviation"));
                    }
                    else
                    {
                        bool duplicate = false;
                        if (!result.ContainsKey((object)row.sY("internalid")))
                        {
                            occurrence = 0;
                            merged = csy.Da();
                            merged.sV(true);
                            result.d(row.sY("internalid"), merged);
                            merged.sE(schema);
                            if (row.st() && row.sc().GetHashCode() == schema.GetHashCode())
                            { merged.sk(row.sY()); }
                        }
                        else
                        {
                            occurrence++;
                            duplicate = true;
                            merged = result.p(row.sY("internalid"));
                            merged.sE(schema);
                        }
                        if (duplicate || !row.st() || row.sc().GetHashCode() != schema.GetHashCode())
                        {
                            string[] names = columnNames;
                            if (names == null)
                            { names = row.sJ(); }
                            for (int index = 0; index < names.Length; index++)
                            {
                                if (selected.Contains(names[index]) && requested.Contains((object)names[index].ToLower()))
                                { merged.YD(names[index], row.sY(names[index]), occurrence); }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (iterator != null)
                { ((System.IDisposable)iterator).Dispose(); }
            }
        }

        /// <summary>
        /// Reads every row of the temporary table into a request, laying out source columns in the
        /// positions of the target columns under one shared schema. It also counts how many rows
        /// share each key, giving rowCounts one slot per distinct key in the order keys first
        /// appear. For keys A, B, A, rowCounts becomes {0:2, 1:1}, so WriteResults repeats the
        /// first reply twice. A null table throws a validation error, and failures while opening
        /// the table are wrapped.
        /// </summary>
        public qKl[] q(EvdeFen.Sql.SqlTable table, fzv<int, int> rowCounts, bool unused, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sourceColumns, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> targetColumns)
        {
            if (table == null)
            { throw BnT.O("NetSuiteProviderQueryValidation", "The name of the temporary table used to perform the bulk operation could not be determined.", new object[0]); }
            ro store = csz.YN();
            uC reader = null;
            try
            { reader = store.S(table); }
            catch (System.Exception ex)
            { throw new QueryValueException(ex); }
            string key = null;
            string keyColumn = null;
            fzv<string, int> keyRows = new fzv<string, int>();
            bool first = true;
            qKl[] rows = new qKl[reader.fH()];
            int[] positions = new int[sourceColumns.Size()];
            int rowIndex = 0;
            qGf schema = new qGf();
            while (reader.fL())
            {
                rows[rowIndex] = csy.Da();
                rows[rowIndex].sV(true);
                rows[rowIndex].sE(schema);
                // The key column is chosen from the first row only. internalid wins whenever it
                // holds a value. externalid replaces an empty choice or tranid. tranid is used
                // only when nothing else was chosen. This order holds whatever the order of the
                // columns.
                if (first)
                {
                    for (int index = 0; index < sourceColumns.Size(); index++)
                    {
                        positions[index] = reader.Yo(sourceColumns.Get(index).GetColumnName());
                        schema.O(targetColumns.Get(index).GetColumnName().ToLower(), index);
                        if (xG.RA("internalid", targetColumns.Get(index).GetColumnName()) && !xG.AI(reader.YB(positions[index])))
                        { keyColumn = "internalid"; }
                        else if ((xG.AI(keyColumn) || "tranid".Equals(keyColumn)) && xG.RA("externalid", targetColumns.Get(index).GetColumnName()) && !xG.AI(reader.YB(positions[index])))
                        { keyColumn = "externalid"; }
                        else if (xG.AI(keyColumn) && xG.RA("tranid", targetColumns.Get(index).GetColumnName()) && !xG.AI(reader.YB(positions[index])))
                        { keyColumn = "tranid"; }
                    }
                    first = false;
                }
                for (int index = 0; index < positions.Length; index++)
                { rows[rowIndex].sY().Add((object)reader.YB(positions[index])); }
                if (!xG.AI(keyColumn))
                {
                    qTM values = (qTM)(object)rows[rowIndex].sY();
                    key = (string)values.C((int)schema.e(keyColumn));
                }
                if (!xG.AI(key))
                {
                    int countForKey = 1;
                    int slot = rowCounts.e();
                    if (keyRows.ContainsKey((object)key))
                    {
                        slot = keyRows.p(key);
                        countForKey += rowCounts.p(slot);
                    }
                    else
                    { keyRows.d(key, rowCounts.e()); }
                    rowCounts.d(slot, countForKey);
                }
                rowIndex++;
            }
            return rows;
        }

        /// <summary>
        /// Maps an operation name to a new operation instance, comparing case-sensitively. An
        /// unknown name returns null, so callers must check the result.
        /// </summary>
        public IProviderOperation K(string name)
        {
            IProviderOperation operation = null;
            if (name.Equals("netsuiteAddList"))
            { operation = new BEq(); }
            else if (name.Equals("netsuiteAddListAsync"))
            { operation = new BEB(); }
            else if (name.Equals("netsuiteAttach"))
            { operation = new BEE(); }
            else if (name.Equals("netsuiteCheckAsyncStatus"))
            { operation = new BEx(); }
            else if (name.Equals("netsuiteDeleteList"))
            { operation = new BEi(); }
            else if (name.Equals("netsuiteDeleteListAsync"))
            { operation = new BEA(); }
            else if (name.Equals("netsuiteDescribeNativeLists"))
            { operation = new DescribeNativeListsOperation(); }
            else if (name.Equals("netsuiteExecuteSoapRequest"))
            { operation = new ExecuteSoapRequestOperation(); }
            else if (name.Equals("netsuiteGetAll"))
            { operation = new GetAllOperation(); }
            else if (name.Equals("netsuiteGetAllCustomizations"))
            { operation = new GetAllCustomizationsOperation(); }
            else if (name.Equals("netsuiteGetAsyncResults"))
            { operation = new GetAsyncResultsOperation(); }
            else if (name.Equals("netsuiteGetCustomizationBasicInformation"))
            { operation = new GetCustomizationBasicInformationOperation(); }
            else if (name.Equals("netsuiteGetDataCenterUrls"))
            { operation = new GetDataCenterUrlsOperation(); }
            else if (name.Equals("netsuiteSearchDeleted"))
            { operation = new SearchDeletedOperation(); }
            else if (name.Equals("netsuiteGetList"))
            { operation = new GetListOperation(); }
            else if (name.Equals("netsuiteGetRoles"))
            { operation = new GetRolesOperation(); }
            else if (name.Equals("netsuiteGetSavedSearch"))
            { operation = new GetSavedSearchOperation(); }
            else if (name.Equals("netsuiteGetServerTime"))
            { operation = new GetServerTimeOperation(); }
            else if (name.Equals("netsuiteListSimpleTypeValues"))
            { operation = new ListSimpleTypeValuesOperation(); }
            else if (name.Equals("netsuiteLogin"))
            { operation = new LoginOperation(); }
            else if (name.Equals("netsuiteLogout"))
            { operation = new LogoutOperation(); }
            else if (name.Equals("netsuiteSearch"))
            { operation = new SearchOperation(); }
            else if (name.Equals("netsuiteSearchMoreWithId"))
            { operation = new SearchMoreWithIdOperation(); }
            else if (name.Equals("netsuiteUpdateList"))
            { operation = new UpdateListOperation(); }
            else if (name.Equals("netsuiteUpdateListAsync"))
            { operation = new UpdateListAsyncOperation(); }
            else if (name.Equals("netsuiteUpsertList"))
            { operation = new UpsertListOperation(); }
            else if (name.Equals("netsuiteUpsertListAsync"))
            { operation = new UpsertListAsyncOperation(); }
            else if (name.Equals("netsuiteUploadFile"))
            { operation = new UploadFileOperation(); }
            else if (name.Equals("netsuiteDownloadFile"))
            { operation = new DownloadFileOperation(); }
            else if (name.Equals("GetOAuthAccessToken"))
            { operation = new GetOAuthAccessTokenOperation(); }
            else if (name.Equals("GetOAuthAuthorizationURL"))
            { operation = new GetOAuthAuthorizationUrlOperation(); }
            else if (name.Equals("RefreshOAuthAccessToken"))
            { operation = new RefreshOAuthAccessTokenOperation(); }
            else if (name.Equals("netsuiteDetachRelationship"))
            { operation = new DetachRelationshipOperation(); }
            else if (name.Equals("netsuiteAttachRelationship"))
            { operation = new BEn(); }
            return operation;
        }

        /// <summary>
        /// Returns the batch size from the Bnw.I property. The default and the ceiling are 200 for
        /// large batches and 100 otherwise, and values below 1 fall back to that ceiling. With
        /// largeBatch false, 500 gives 100, 0 gives 100 and 50 gives 50.
        /// </summary>
        protected internal int M(bool largeBatch)
        {
            int maximum = largeBatch ? 200 : 100;
            int size = csz.tw(Bnw.I, maximum);
            if (size < 1)
            { size = maximum; }
            if (size > maximum)
            { size = maximum; }
            return size;
        }

        /// <summary>
        /// Queues one batch call for records. The shared request o is prepared with "pusherrors"
        /// and cleared of any "record" left by the per-record path. The batch is named after the
        /// connection id and its position: with connection id "c1" and two calls already queued, it
        /// becomes "c1:batch-3".
        /// </summary>
        protected internal void e(IProviderOperation operation, qTd<string> records, bool sendNullFields, fiB<qKM> calls)
        {
            o.HD("pusherrors", "true");
            o.sX("record");
            BBl batch = new BBl();
            for (int index = 0; index < records.M(); index++)
            { batch.n("record", records.K(index)); }
            batch.T(o.sY("connectionid") + ":batch-" + (calls.Ha() + 1));
            SubmitBatch(batch, operation, null, calls);
        }

        /// <summary>
        /// Collects every row returned by the queued calls. In async mode (Bnw.LV) it writes one
        /// job row per result through h; otherwise it writes one outcome row per source row through
        /// WriteResults.
        /// </summary>
        private void ProcessBatchResults(fiB<qKM> calls, string tableName, int batchIndex, fzv<int, int> rowCounts)
        {
            if (calls.Ha() == 0)
            { return; }
            qTd<qKl> results = new qTd<qKl>();
            bool asyncMode = csz.tI(Bnw.LV, false);
            CollectResults(calls, results);
            ro store = csz.YN();
            if (asyncMode)
            { h(tableName, results, batchIndex); }
            else
            { WriteResults(results, rowCounts, store); }
        }

        private void CollectResults(fiB<qKM> calls, qTd<qKl> results)
        {
            for (int index = 0; index < calls.Ha(); index++)
            {
                qKM call = calls.Xa(index);
                while (call.sf())
                { results.Add((object)call.sL()); }
            }
        }

        /// <summary>
        /// The batch gets a fresh operation of the same kind from NewOperationLike, the instance's
        /// retry limit and its session pool. It is then wrapped by CreateRequest with the shared
        /// request o, so all batches of one call share its settings.
        /// </summary>
        private void SubmitBatch(BBl batch, IProviderOperation operation, IRowReceiver handler, fiB<qKM> calls)
        {
            batch.K(handler);
            batch.Q(NewOperationLike(operation));
            batch.O(ctb);
            batch.i(E);
            calls.Add(CreateRequest((IProviderOperation)batch, csy, o));
        }

        /// <summary>
        /// Creates a fresh instance of the same list operation type for each batch, so batches
        /// never share an operation object. Any other operation type gives null.
        /// </summary>
        private IProviderOperation NewOperationLike(IProviderOperation operation)
        {
            IProviderOperation copy;
            if (operation is BEB)
            { copy = new BEB(); }
            else if (operation is BEA)
            { copy = new BEA(); }
            else if (operation is UpdateListAsyncOperation)
            { copy = new UpdateListAsyncOperation(); }
            else if (operation is UpsertListAsyncOperation)
            { copy = new UpsertListAsyncOperation(); }
            else if (operation is BEq)
            { copy = new BEq(); }
            else if (operation is BEi)
            { copy = new BEi(); }
            else if (operation is UpdateListOperation)
            { copy = new UpdateListOperation(); }
            else if (operation is UpsertListOperation)
            { copy = new UpsertListOperation(); }
            else
            { copy = null; }
            return copy;
        }

        /// <summary>
        /// Writes one outcome row of eight values per reply, in this order: success, error codes,
        /// error messages, null, "1" or "0" from xG.Rt(success), internal id, external id and "1".
        /// A reply without error messages is forced to "True"; one with errors keeps its reported
        /// flag, or "false" when none was given. Messages and codes are joined with CRLF. Replies
        /// are paired with rowCounts by position, so reply i is written rowCounts[i] times, or once
        /// when i has no entry.
        /// </summary>
        private void WriteResults(qTd<qKl> results, fzv<int, int> rowCounts, ro store)
        {
            qGG messages = new qGG();
            qGG codes = new qGG();
            for (int index = 0; index < results.M(); index++)
            {
                qKl result = results.K(index);
                messages.A(0);
                codes.A(0);
                string internalId = result.sY("baseref_internalid");
                string externalId = result.sY("baseref_externalid");
                string success = result.sY("baseref_issuccess");
                if (success == null)
                { success = "false"; }
                if (result.sf("errormessage") > 0)
                {
                    for (int error = 0; error < result.sf("errormessage"); error++)
                    {
                        messages.su(error > 0 ? "\r\n" : "").su(result.HR("errormessage", error));
                        codes.su(error > 0 ? "\r\n" : "").su(result.sf("errormessage") > error ? result.HR("errorcode", error) : "");
                    }
                }
                else
                { success = "True"; }
                int repeat = rowCounts.ContainsKey((object)index) ? rowCounts.p(index) : 1;
                for (int copy = 0; copy < repeat; copy++)
                {
                    qTM values = new qTM();
                    values.Add((object)success);
                    values.Add((object)codes.ToString());
                    values.Add((object)messages.ToString());
                    values.Add((object)null);
                    values.Add((object)(xG.Rt(success, false) ? "1" : "0"));
                    values.Add((object)internalId);
                    values.Add((object)externalId);
                    values.Add((object)"1");
                    try
                    {
                        store.T(ro.O, values);
                    }
                    catch (System.Exception ex)
                    { throw new QueryValueException(ex); }
                }
            }
        }

        /// <summary>
        /// Finds a member by name through qGJ.Hu. The base chain is searched first, so inherited
        /// members win over the type's own, then the attributes, then the child elements. It
        /// returns null when nothing matches.
        /// </summary>
        public static TypeModel v(TypeModel model, string name)
        {
            TypeModel found = null;
            if (model.S != null)
            { found = v(model.S, name); }
            if (found == null && model is ComplexTypeModel)
            {
                ComplexTypeModel complex = (ComplexTypeModel)(object)model;
                for (int index = 0; index < complex.M.M(); index++)
                {
                    TypeModel attribute = complex.M.K(index);
                    if (qGJ.Hu(name, attribute.e))
                    {
                        found = attribute;
                        break;
                    }
                }
                if (found == null)
                {
                    for (int index = 0; index < complex.A.M(); index++)
                    {
                        TypeModel child = complex.A.K(index);
                        if (qGJ.Hu(name, child.e))
                        {
                            found = child;
                            break;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Writes one job row per async reply: "true", three nulls, the batch index as text, the
        /// reply's status and job id, and the table name. No rows are written for an empty result
        /// list.
        /// </summary>
        protected internal void h(string tableName, qTd<qKl> results, int batchIndex)
        {
            ro store = csz.YN();
            if (results.M() > 0)
            {
                foreach (qKl result in results)
                {
                    qTM values = new qTM();
                    values.Add((object)"true");
                    values.Add((object)null);
                    values.Add((object)null);
                    values.Add((object)null);
                    values.Add((object)(batchIndex + ""));
                    values.Add((object)result.sY("status"));
                    values.Add((object)result.sY("jobid"));
                    values.Add((object)tableName);
                    try
                    {
                        store.T(ro.O, values);
                    }
                    catch (System.Exception ex)
                    { throw new QueryValueException(ex); }
                }
            }
        }

        /// <summary>
        /// The suffix that marks aggregate columns is "Aggregate" when the Bnw.n property is true
        /// (its default) and "" otherwise. It is computed once and cached in ctc for the life of
        /// the instance.
        /// </summary>
        protected internal string p()
        {
            if (ctc == null)
            {
                if (csz.tI(Bnw.n, true))
                { ctc = "Aggregate"; }
                else
                { ctc = ""; }
            }
            return ctc;
        }

        /// <summary>
        /// Turns a version string into a number. A null version is replaced by "2021_2". A string
        /// longer than five characters with '_' at index 4 has '_' replaced by '.', so "2021_2" is
        /// read as 2021.2 and "2019_1" as 2019.1. Any other string is handed to xG.n as it is, with
        /// -1 as the fallback argument.
        /// </summary>
        public static double Z(string version)
        {
            if (version == null)
            { version = "2021_2"; }
            double number = -1d;
            if (version.Length > 5 && version.IndexOf('_') == 4)
            { number = xG.n(version.Replace('_', '.'), number, CultureInfo.InvariantCulture); }
            else
            { number = xG.n(version, number, CultureInfo.InvariantCulture); }
            return number;
        }

        /// <summary>
        /// Version of a request as a number, using "2021_2" when the request is null or carries no
        /// nsversion. v compares the result against 2020.
        /// </summary>
        public static double aH(qKl request)
        {
            string version = "2021_2";
            if (request != null && !xG.AI(aa(request)))
            { version = aa(request); }
            return Z(version);
        }

        /// <summary>
        /// Returns the request's "nsversion" value or "2021_2". The request is dereferenced, so a
        /// null request throws NullReferenceException; aH checks for null first.
        /// </summary>
        public static string aa(qKl request)
        {
            string version = "2021_2";
            if (!xG.AI(request.sY("nsversion")))
            { version = request.sY("nsversion"); }
            return version;
        }

        /// <summary>
        /// Returns the connection's Bnw.Ly version property or "2021_2". It keys RecordModelCatalog
        /// lookups and is formatted into the platform namespace URNs.
        /// </summary>
        public static string aR(EvdeFen.Sql.IDataConnection connection)
        {
            string version = "2021_2";
            if (!xG.AI(connection.GetConnectionProperty(Bnw.Ly)))
            { version = connection.GetConnectionProperty(Bnw.Ly); }
            return version;
        }

        /// <summary>
        /// Parses value with EG.Q. When a time zone is given, the result is passed through EG.Lc
        /// first; either way it is formatted with tG("").
        /// </summary>
        public static string y(string timeZone, string value)
        {
            string result = value;
            EG date = EG.Q(value, "");
            if (!xG.AI(timeZone))
            {
                EG converted = EG.Lc(date, timeZone);
                result = converted.tG("");
            }
            else
            { result = date.tG(""); }
            return result;
        }

        /// <summary>
        /// Empty values are returned as they are. Otherwise the value is parsed with EG.Q and
        /// passed to m(). It is adjusted with C(-8), adjusted again with b(1) when the wE/ww check
        /// holds, and formatted as "yyyy-MM-dd".
        /// </summary>
        public static string S(string timeZone, string value)
        {
            string result = value;
            if (!xG.AI(value))
            {
                EG date = EG.Q(value, "").m();
                date.C(-8);
                if (date.wE() > 4 || (date.wE() == 4 && date.ww() > 0))
                { date.b(1); }
                result = date.tG("yyyy-MM-dd");
            }
            return result;
        }

        /// <summary>
        /// Maps a type name to a data type code through fqT.U and converts value with lX.
        /// </summary>
        public static string Q(string value, string typeName)
        {
            return lX(value, fqT.U(typeName));
        }

        /// <summary>
        /// Converts non-empty values for the data type codes handled here and returns all other
        /// values unchanged. Code 3 becomes "true" or "false" according to xG.Rt. Code 6 is parsed,
        /// passed to m() and formatted with a literal 'T' and 'Z'. Code 5 is parsed and
        /// reformatted. Code 17 keeps only the wE, ww and wg parts of the parsed value on a fixed
        /// base date.
        /// </summary>
        public static string lX(string value, int dataType)
        {
            if (!xG.AI(value))
            {
                if (dataType == 3)
                {
                    value = xG.Rt(value, false) ? "true" : "false";
                }
                else if (dataType == 6)
                {
                    EG date = EG.C(value, false, true).m();
                    value = date.tG("yyyy-MM-dd'T'HH:mm:ss'Z'");
                }
                else if (dataType == 5)
                {
                    EG date = EG.C(value, false, true);
                    value = date.tG("");
                }
                else if (dataType == 17)
                {
                    EG date = EG.C(value, false, true);
                    date = new EG(1970, 1, 1, date.wE(), date.ww(), date.wg());
                    value = date.tG("");
                }
            }
            return value;
        }

        /// <summary>
        /// Orders the map's values through TableColumnSorter.O using Bqy entries made from each key
        /// and value, and returns the values in the resulting order.
        /// </summary>
        protected internal qTd<qKl> aj(fzv<string, qKl> rows)
        {
            fiB<Bqn> sorted = new fiB<Bqn>();
            qTC keys = rows.K();
            while (keys.sG())
            {
                string key = (string)keys.sN();
                TableColumnSorter.O(sorted, new Bqy(key, rows.p(key)), true, false);
            }
            qTd<qKl> result = new qTd<qKl>();
            qGB<Bqn> iterator = sorted.j();
            try
            {
                while (iterator.MoveNext())
                {
                    Bqn entry = iterator.Current;
                    result.Add((object)((Bqy)(object)entry).C);
                }
            }
            finally
            {
                if (iterator != null)
                { ((System.IDisposable)iterator).Dispose(); }
            }
            return result;
        }

        /// <summary>
        /// Copies the OAuth settings that are set on the connection into the request under the
        /// names the operations read. client_id also brings version "1.0", and sign_method defaults
        /// to "HMAC-SHA256" when the connection has none.
        /// </summary>
        protected internal static void ll(GA connection, qKl request)
        {
            if (!xG.AI(connection.GetConnectionProperty("oauthclientid")))
            {
                request.HD("client_id", connection.GetConnectionProperty("oauthclientid"));
                request.HD("version", "1.0");
            }
            if (!xG.AI(connection.GetConnectionProperty("oauthclientsecret")))
            { request.HD("client_secret", connection.GetConnectionProperty("oauthclientsecret")); }
            if (!xG.AI(connection.GetConnectionProperty("oauthaccesstoken")))
            { request.HD("token", connection.GetConnectionProperty("oauthaccesstoken")); }
            if (!xG.AI(connection.GetConnectionProperty("oauthaccesstokensecret")))
            { request.HD("token_secret", connection.GetConnectionProperty("oauthaccesstokensecret")); }
            if (!xG.AI(connection.GetConnectionProperty("oauthsignmethod")))
            { request.HD("sign_method", connection.GetConnectionProperty("oauthsignmethod")); }
            else
            { request.HD("sign_method", "HMAC-SHA256"); }
        }

        /// <summary>
        /// Prepares credentials before each send. Versions below 2020 with the token-passport flag
        /// (Bnw.Lg, default true), and every cookie-header send, clear "user", "password" and ""
        /// from the request. A cookie-header send without an OAuth access token but with user and
        /// password set gets an NLAuth "authentication" header built from the account, user,
        /// password and optional role, for example ", nlauth_role=3".
        /// </summary>
        protected internal static void v(GA connection, qKl request, bool useCookieHeader)
        {
            double version = aH(request);
            bool tokenPassport = connection.tI(Bnw.Lg, true);
            if ((version < 2020d && tokenPassport) || useCookieHeader)
            {
                request.sX("user");
                request.sX("password");
                request.sX("");
            }
            if (useCookieHeader)
            {
                if (xG.AI(connection.GetConnectionProperty("oauthaccesstoken")) && !xG.AI(connection.GetConnectionProperty("user")) && !xG.AI(connection.GetConnectionProperty("password")))
                {
                    string role = !xG.AI(connection.GetConnectionProperty(Bnw.Lc)) ? ", nlauth_role=" + connection.GetConnectionProperty(Bnw.Lc) : "";
                    string header = "NLAuth nlauth_account=" + connection.GetConnectionProperty(Bnw.c) + ", nlauth_email=" + connection.GetConnectionProperty("user") + ", nlauth_signature=" + connection.GetConnectionProperty("password") + role;
                    request.HD("authentication", header);
                }
            }
        }

        /// <summary>
        /// Builds the restlet URL from the request's "resturl", a fixed restlet path, and the
        /// deployment, script id, page index and search id from the context, each passed through
        /// xG.AW except index. All three context values are required; any one missing throws the
        /// 500-coded error.
        /// </summary>
        protected internal static void r(qAx context, qKl request, int index)
        {
            string baseUrl = request.sY("resturl");
            string deployment = context.Do("deploymentnum");
            string scriptId = context.Do("scriptid");
            string searchId = context.Do("searchid");
            if (xG.AI(deployment) || xG.AI(scriptId) || xG.AI(searchId))
            {
                throw BnT.O("500", "Please specify a deployment number, scriptid, and searchid for executing a Restlet.", new object[0]);
            }
            request.HD("url", baseUrl + "/app/site/hosting/restlet.nl?script=" + xG.AW(scriptId) + "&deploy=" + xG.AW(deployment) + "&index=" + index + "&searchid=" + xG.AW(searchId));
        }

        /// <summary>
        /// Finds the value list of a "column IN (...)" test for columnName. It descends only
        /// through AND conditions, left side first and then right. For "a = 1 AND id IN (1, 2)"
        /// with columnName "id" it returns the expressions for 1 and 2. OR conditions and other
        /// operators give null, as does a null expression.
        /// </summary>
        protected internal static EvdeFen.Sql.SqlExpression[] lr(EvdeFen.Sql.SqlExpression expression, string columnName)
        {
            EvdeFen.Sql.SqlExpression[] values = null;
            if (expression == null)
            { return values; }
            if (expression is EvdeFen.Sql.SqlCondition)
            {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)(object)expression;
                if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
                {
                    values = lr(condition.GetLeft(), columnName);
                    if (values == null)
                    { values = lr(condition.GetRight(), columnName); }
                }
            }
            else if (expression is EvdeFen.Sql.SqlCriteria)
            {
                EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)(object)expression;
                if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.IN && criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && xG.RA(((EvdeFen.Sql.SqlGeneralColumn)(object)criteria.GetLeft()).GetColumnName(), columnName) && criteria.GetRight() is EvdeFen.Sql.SqlExpressionList)
                {
                    EvdeFen.Sql.SqlExpressionList list = (EvdeFen.Sql.SqlExpressionList)(object)criteria.GetRight();
                    values = list.GetExprList();
                }
            }
            return values;
        }

        /// <summary>
        /// Session pool shared by every send; null when l was called without one, which disables
        /// session acquisition and the timeout retry.
        /// </summary>
        protected internal SessionPool E;

        /// <summary>
        /// Cleared by the 7-argument g for every child table it visits.
        /// </summary>
        protected internal qTd<qKl> csx = new qTd<qKl>();

        protected internal qAx csy = null;

        /// <summary>
        /// Shared request that the per-record sends and every batch use. l fills it, and X, j and e
        /// add or clear "record" and flags on it between sends.
        /// </summary>
        protected internal qKl o = null;

        protected internal GA csz = null;

        protected internal EvdeFen.Sql.SqlParser cta = null;

        /// <summary>
        /// Retry limit for session timeouts. It is passed to s as maxRetries and to each batch
        /// through BBl.O.
        /// </summary>
        protected internal int ctb = 2;

        protected internal string ctc = null;

        /// <summary>
        /// The qGG builders below are reused across calls and recursion. Each is cleared before use
        /// and turned into a string before any nested call can clear it again.
        /// </summary>
        private qGG typeAttribute = new qGG();

        private qGG pathBuilder = new qGG();

        private qGG childIndent = new qGG();

        private qGG attributeXml = new qGG();

        private qGG scratch = new qGG();

        /// <summary>
        /// Bqn wrapper around a column name so TableColumnSorter.O can order names. GV returns the
        /// name and GR replaces it.
        /// </summary>
        internal sealed class ColumnKey : Bqn
        {
            private string name = "";

            public ColumnKey(string name)
            { this.name = name; }

            public void GR(string name)
            { this.name = name; }

            public string GV()
            {
                return name;
            }
        }
    }
}
