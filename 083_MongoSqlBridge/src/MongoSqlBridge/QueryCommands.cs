/*
 * Turns parsed SQL write, DDL and helper statements into commands against a document collection,
 * and wraps each outcome as a result set. Most executors follow one pattern. They build a
 * translator from the connection settings and, where present, cached rows, and pass it the
 * statement. They copy its outputs into a QueryMessage whose Limit is -1, read the reply through a
 * DocumentReader whose CursorFactory picks reply fields, and close the reader. Executors that hold
 * a ResultInfoStore first call yG with "LastResultInfo" and fetch the cached rows for the target
 * table with t; they give those rows to the translator and, after the reply, to ResultReporter.
 * The rest rewrite their parameters into another statement and delegate to another executor,
 * stream a projected cursor, or write a schema script file.
 */
using System;
using EvdeFen.Sql;

namespace MongoSqlBridge
{
    /// <summary>
    /// Runs an insert and returns a one-row result holding the inserted document's _id. When the
    /// statement has no _id column and settings flag B is set, an _id column is generated first.
    /// </summary>
    sealed class InsertWithIdQuery : QueryExecutorBase
    {
        /// <summary>
        /// Built once in the static constructor and attached to every generated _id column, so all
        /// of them share one metadata instance.
        /// </summary>
        private static EvdeFen.Sql.ColumnInfo idColumnInfo = null;
        private static EvdeFen.Sql.SqlColumnMeta idColumnMeta = null;
        /// <summary>
        /// Builds the _id column description once for the type. The four strings go in this order
        /// as the final ColumnInfo argument, and both values name bson:ObjectId; the numeric
        /// arguments are passed as they stand.
        /// </summary>
        static InsertWithIdQuery()
        {
            ItemList<String> list = new ItemList<String>();
            list.Add("SystemDataType");
            list.Add("bson:ObjectId");
            list.Add("__SOURCE_BSON_TYPE_NAME");
            list.Add("bson:ObjectId");
            idColumnInfo = new EvdeFen.Sql.ColumnInfo(0, null, null, null, "_id", 16, 0, 2000, 0, 0, false, false, false, false, false, false, false, null, null, list);
            idColumnMeta = new EvdeFen.Sql.SqlColumnMeta(idColumnInfo);
        }

        /// <summary>
        /// Result shape is a single _id column; ExecuteQuery appends the one row to it.
        /// </summary>
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[] { new EvdeFen.Sql.ColumnInfo(0, new EvdeFen.Sql.ColumnInfo("_id", 16, 2000)) });
        public InsertWithIdQuery(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }
        /// <summary>
        /// Adds a generated _id when needed, translates and sends the insert, then checks the reply
        /// for a first write error. It then returns the _id row, after passing it to the session
        /// scope when the connection is an ExtendedConnection.
        /// </summary>
        protected internal override IResultSet ExecuteQuery()
        {
            bool foundIdCol = false;
            EvdeFen.Sql.SqlColumn idCol = null;
            // Scans the statement's columns for one that StringHelper.lH pairs with "_id". It
            // stops at the first hit, so idCol is that column.
            foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns())
            {
                if (StringHelper.lH("_id", col.GetColumnName()))
                {
                    foundIdCol = true;
                    idCol = col;
                    break;
                }
            }
            // An _id is generated only when none was found and flag B is true. If none was found
            // and B is false, idCol stays null and the result row gets no _id value.
            if ((!foundIdCol) && this.connectionSettings.B)
            {
                string docid = ColumnBinder.F();
                // The value from ColumnBinder.F becomes a string literal column appended to the
                // statement itself. It is therefore sent with the insert and also echoed back in
                // the result row below.
                idCol = new EvdeFen.Sql.SqlGeneralColumn("_id", (new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(SqlValueType.STRING, docid))));
                idCol.SetMetadata(idColumnMeta);
                statement.GetColumns().Add(idCol);
            }

            ScriptWriter writer = new ScriptWriter();
            // The translator is handed this ScriptWriter. If writer.v() is above zero once the
            // outputs have been taken, the writer's text becomes the exception message.
            sortSpec = new WriteTranslator(connection, this.connectionSettings, new Document[0], writer);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            // Every QueryMessage in this document gets Limit -1.
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();
            if (writer.v() > 0)
                throw ExceptionFactory.y(null, "Failed to write bson, {0}", writer.ToString());

            Document doc = ColumnMetadataFactory.y();
            // The _id is read back from the column's literal expression as a string, with ""
            // passed as the fallback. This works the same for a found column and a generated one.
            if (idCol != null)
                doc.AY("_id", idCol.GetValueExpr().Evaluate().GetValueAsString(""));
            result.Rows.Add(doc);

            // Reply field paths read by position. Indexes 2, 3 and 4 are the first write error's
            // index, code and errmsg. The alias array repeats the paths, so the names are
            // unchanged.
            string[] cols = new string[]{"ok", "n", "writeErrors.0.index", "writeErrors.0.code", "writeErrors.0.errmsg"};
            string[] aliases = new string[]{"ok", "n", "writeErrors.0.index", "writeErrors.0.code", "writeErrors.0.errmsg"};
            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(cols, aliases));

            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);
            // uR is called once and its return value is not checked before the fields are read.
            rcf.uR();
            // Only errIndex can stay null: it is null when position 2 is null. errCode and errMsg
            // are always concatenated into strings, even "" from null, so errIndex alone decides
            // the throw below.
            String errIndex = ((null != rcf.uE(2)) ? "" + rcf.uE(2) : null);
            String errCode = "" + rcf.uE(3);
            String errMsg = "" + rcf.uE(4);
            rcf.uX();
            // Throws when StringHelper.fg(errIndex) is false, after the reader has been closed.
            if (!StringHelper.fg(errIndex))
                throw ExceptionFactory.y(null, "Error Message: index:{0}, code:{1}, errmsg: \"{2}\".", errIndex, errCode, errMsg);

            // The result rows and sqlTable go to the SessionScope from pf only for an
            // ExtendedConnection; other connections skip this step.
            if (this.connection is ExtendedConnection)
            {
                SessionScope sts = ((ExtendedConnection) this.connection).pf();
                sts.c(sqlTable, sts.t(), result.Rows, result.Rows.AK());
            }

            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Sends the statement through a SelectTranslator that has no cached rows and discards the
    /// reply. It then returns one row with no columns.
    /// </summary>
    sealed class InsertEmptyRowCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);
        public InsertEmptyRowCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }
        protected internal override IResultSet ExecuteQuery()
        {
            sortSpec = new SelectTranslator(connection, this.connectionSettings, new Document[0]);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();

            // ColumnInfoProviderBase.c serves as both field list and alias list; no reply value is
            // read here.
            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);

            // The reply is stepped once and closed. The return value of uR is ignored, so the
            // outcome does not affect the result.
            rcf.uR();
            rcf.uX();
            
            // Exactly one empty row is added on every successful run.
            result.Rows.Add(ColumnMetadataFactory.y());
            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Sends an insert whose translated output goes to a BsonWriter and collects the rows of the
    /// reply's writeErrors. These rows and the cached table rows go to ResultReporter.O. The
    /// returned result itself has no columns and no rows.
    /// </summary>
    sealed class InsertCheckedCommand : QueryExecutorBase
    {
        /// <summary>
        /// Projection over the reply's $cmd.writeErrors table. It is built once and shared by every
        /// instance.
        /// </summary>
        private static readonly ProjectionSpec writeErrorsSpec = ProjectionSpec.d(new EvdeFen.Sql.SqlTable("$cmd.writeErrors"));
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.MetaInfo[0]);
        private readonly ResultInfoStore resultStore = null;
        /// <summary>
        /// The connection is cast to ExtendedConnection without a check, so this command needs one.
        /// The store comes from pN.
        /// </summary>
        public InsertCheckedCommand(IDataConnection dataConnection, Connection ser, SqlStatement select) : base(dataConnection, ser, select, new EvdeFen.Sql.QueryParameterCollection()) 
        { resultStore = ((ExtendedConnection) this.connection).pN(); }
        protected internal override IResultSet ExecuteQuery()
        {
            // Called before the cached rows are fetched, as in every store-holding executor here.
            resultStore.yG("LastResultInfo");
            EvdeFen.Sql.SqlInsertStatement stmt = (EvdeFen.Sql.SqlInsertStatement)statement;
            String table = stmt.GetSelect().GetTableName();
            // The same array goes to the translator, may get _id values below, and is passed to
            // ResultReporter.O at the end.
            Document[] cachedRows = resultStore.t(table);

            if (this.connectionSettings.B)
            { // _id column is required
                bool foundIdCol = false;
                foreach (EvdeFen.Sql.SqlColumn col in statement.GetColumns())
                {
                    if (StringHelper.lH("_id", col.GetColumnName()))
                    {
                        foundIdCol = true;
                        break;
                    }
                }
                if (!foundIdCol)
                { // update cache without _id value
                    // Each cached row gets its own ColumnBinder.F value before the bare _id column
                    // is added. For example, three cached rows receive three separate F results.
                    foreach (Document doc in cachedRows)
                        doc.AY("_id", ColumnBinder.F());

                    // Unlike the literal column in InsertWithIdQuery, this column carries only its
                    // name.
                    EvdeFen.Sql.SqlColumn idCol = new EvdeFen.Sql.SqlGeneralColumn("_id");
                    statement.GetColumns().Add(idCol);
                }
            }
            
            // The translator receives the BsonWriter, and the message takes it as cd.Writer in
            // place of a Buffer. The value returned by LN is therefore dropped.
            BsonWriter ens = new BsonWriter(null);
            sortSpec = new InsertTranslator(connection, this.connectionSettings, cachedRows, new ScriptWriter(), ens);
            sortSpec.uX((statement));
            sortSpec.LN();

            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Writer = ens;
            cd.Body = sortSpec.LC();

            // The SQL text is parsed on every run to get the join and main column lists for index,
            // code and errmsg of each write error.
            ColumnMapping rsp = ColumnMapping.Create(EvdeFen.Sql.SqlParser.Parse("SELECT index, code, errmsg FROM [$cmd.writeErrors]").GetStatement(), this.connectionSettings);
            CursorFactory paramsCons = new ProjectionFactory(this.connectionSettings, writeErrorsSpec.drg, rsp.JoinColumns, rsp.MainColumns);
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);
            // Starts empty; ResultReporter.y fills it from the reader before the reader is closed.
            ItemList<Document> zeroRows = new ItemList<Document>();
            ResultReporter.y(this.connectionInfo, rcf, zeroRows);
            rcf.uX();

            ResultReporter.O(resultStore, cachedRows, zeroRows);

            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Like InsertCheckedCommand, but it uses a SelectTranslator over the cached rows, sets
    /// cd.Buffer, and reports through ResultReporter.h. It adds no _id handling.
    /// </summary>
    sealed class InsertResultCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);
        private readonly ResultInfoStore resultStore = null;
        public InsertResultCommand(IDataConnection dataConnection, Connection ser, SqlStatement select) : base(dataConnection, ser, select, new EvdeFen.Sql.QueryParameterCollection()) 
        { resultStore = ((ExtendedConnection) this.connection).pN(); }
        protected internal override IResultSet ExecuteQuery()
        {
            resultStore.yG("LastResultInfo");
            EvdeFen.Sql.SqlInsertStatement stmt = (EvdeFen.Sql.SqlInsertStatement)statement;
            String table = stmt.GetSelect().GetTableName();
            Document[] cachedRows = resultStore.t(table);

            // The cached rows from the store are handed to the translator, unlike
            // InsertEmptyRowCommand, which passes none.
            this.sortSpec = new SelectTranslator(connection, this.connectionSettings, cachedRows);
            this.sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = this.sortSpec.LN();
            cd.Body = this.sortSpec.LC();

            ColumnMapping rsp = ColumnMapping.Create(EvdeFen.Sql.SqlParser.Parse("SELECT index, code, errmsg FROM [$cmd.writeErrors]").GetStatement(), this.connectionSettings);
            // Built per run here, while InsertCheckedCommand keeps the same projection in a static
            // field.
            ProjectionSpec errorsSpec = ProjectionSpec.d(new EvdeFen.Sql.SqlTable("$cmd.writeErrors"));
            CursorFactory paramsCons = new ProjectionFactory(this.connectionSettings, errorsSpec.drg, rsp.JoinColumns, rsp.MainColumns);
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);
            ItemList<Document> zeroRows = new ItemList<Document>();
            ResultReporter.y(this.connectionInfo, rcf, zeroRows);
            rcf.uX();

            ResultReporter.h(resultStore, cachedRows, zeroRows);

            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Returns as many empty rows as the integer at reply position 1. For example, 3 gives three
    /// rows. It returns none when uR returns false or the value is zero or negative.
    /// </summary>
    sealed class RepeatedRowsCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);
        public RepeatedRowsCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }
        protected internal override IResultSet ExecuteQuery()
        {
            sortSpec = new MatchTranslator(connection, this.connectionSettings, new Document[0]);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();

            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);

            if (rcf.uR())
            {
                // The boxed value at position 1 must be an int for this unboxing cast to succeed.
                // The loop counts down and adds one row per step.
                for (int i = (int)rcf.uE(1); i > 0; i--)
                    result.Rows.Add(ColumnMetadataFactory.y());
            }
            rcf.uX();
            
            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Sends a delete built by a MatchTranslator over the cached table rows, ignores the reply's
    /// fields, and reports the cached rows to ResultReporter.h with an empty error list.
    /// </summary>
    sealed class DeleteCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);
        private readonly ResultInfoStore resultStore = null;
        public DeleteCommand(IDataConnection dataConnection, Connection ser, SqlStatement select) : base(dataConnection, ser, select, new EvdeFen.Sql.QueryParameterCollection()) 
        { this.resultStore = ((ExtendedConnection) this.connection).pN(); }
        protected internal override IResultSet ExecuteQuery()
        {
            this.resultStore.yG("LastResultInfo");
            EvdeFen.Sql.SqlDeleteStatement stmt = (EvdeFen.Sql.SqlDeleteStatement)statement;
            String table = stmt.GetSelect().GetTableName();
            Document[] cachedRows = this.resultStore.t(table);

            sortSpec = new MatchTranslator(connection, this.connectionSettings, cachedRows);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();

            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);

            // Reply content is not inspected, so the reported outcome rests on the cached rows
            // alone.
            rcf.uR();
            rcf.uX();
            
            ResultReporter.h(this.resultStore, cachedRows, new ItemList<Document>());

            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Returns one empty row per document affected, as read from the reply. The translator and
    /// reply fields depend on whether settings.dqa is ServerFlavor.d.
    /// </summary>
    sealed class UpdateCountCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);
        public UpdateCountCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }
        protected internal override IResultSet ExecuteQuery()
        {
            // For ServerFlavor.d a SimpleTranslator is used. Otherwise an UpsertTranslator with no
            // cached rows and settings O is used. The same test picks the reply fields below, so
            // the two branches must stay paired.
            if (this.connectionSettings.dqa == ServerFlavor.d)
                sortSpec = new SimpleTranslator(connection, this.connectionSettings);
            else
                sortSpec = new UpsertTranslator(connection, this.connectionSettings, new Document[0], this.connectionSettings.O);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();

            CursorFactory paramsCons = null;
            if (this.connectionSettings.dqa == ServerFlavor.d)
                paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(new string[] {"ok", "lastErrorObject.n"}, new string[] {"ok", "lastErrorObject.n"}));
            else
                paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));

            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);

            rcf.uR();
            int updateN = 0;
            // A boxed int at position 0 is taken as is. A double becomes 0 when zero and 1
            // otherwise; for example, 1.0 gives 1 and 0.5 also gives 1. Any other boxed type makes
            // the double cast throw.
            if (rcf.uE(0) is int)
            {
                updateN = (int) rcf.uE(0);
            }
            else
            {
                Double uN = (double) rcf.uE(0);
                if (uN == 0)
                    updateN = 0;
                else
                    updateN = 1;
            }
            // The row count; it must be a boxed int.
            int updatePerDoc = (int) rcf.uE(1);

            // Rows are added only when updateN is exactly 1. An int of 2 at position 0 yields no
            // rows, while ok 1 with n 4 yields four.
            if (1 == updateN)
            {
                for (int i = 0; i < updatePerDoc; i++)
                    result.Rows.Add(ColumnMetadataFactory.y());
            }
            rcf.uX();
            
            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Handles update, upsert and insert statements through an UpsertTranslator over the cached
    /// rows of the target table. It then reports those rows through ResultReporter.h and returns no
    /// rows.
    /// </summary>
    sealed class UpsertCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);
        private readonly ResultInfoStore resultStore = null;

        public UpsertCommand(IDataConnection dataConnection, Connection ser, SqlStatement select) : base(dataConnection, ser, select, new EvdeFen.Sql.QueryParameterCollection()) 
        { resultStore = ((ExtendedConnection) this.connection).pN(); }

        protected internal override IResultSet ExecuteQuery()
        {
            resultStore.yG("LastResultInfo");

            // The target table comes from the select part of the statement. Anything that is
            // neither an update nor an upsert is cast as an insert, and the cast throws for other
            // statement kinds.
            EvdeFen.Sql.SqlTable stmt_table = null;
            if (statement is EvdeFen.Sql.SqlUpdateStatement)
                stmt_table = ((EvdeFen.Sql.SqlUpdateStatement) statement).GetSelect().GetTable();
            else if (statement is EvdeFen.Sql.SqlUpsertStatement)
                stmt_table = ((EvdeFen.Sql.SqlUpsertStatement) statement).GetSelect().GetTable();
            else
                stmt_table = ((EvdeFen.Sql.SqlInsertStatement) statement).GetSelect().GetTable();
            Document[] cachedRows = resultStore.t(stmt_table.GetName());

            // An SqlUpsertStatement forces true as the translator's last argument; the other kinds
            // pass settings O.
            if (statement is EvdeFen.Sql.SqlUpsertStatement)
                sortSpec = new UpsertTranslator(connection, this.connectionSettings, cachedRows, true);
            else
                sortSpec = new UpsertTranslator(connection, this.connectionSettings, cachedRows, this.connectionSettings.O);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();

            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);

            rcf.uR();
            rcf.uX();

            // The error list is always empty here, since the reply is not read for write errors.
            ResultReporter.h(resultStore, cachedRows, new ItemList<Document>());

            return new ResultSetReader(result);
        }
    }

    /// <summary>
    /// Sends the statement through an EmptyTranslator, discards the reply, and returns a result
    /// with no columns and no rows.
    /// </summary>
    sealed class EmptyResultCommand : QueryExecutorBase
    {
        private readonly ResultSource result = new ResultSource(new EvdeFen.Sql.ColumnInfo[0]);

        public EmptyResultCommand(IDataConnection dataConnection, Connection ser, SqlStatement select) : base(dataConnection, ser, select, new EvdeFen.Sql.QueryParameterCollection()) { }

        protected internal override IResultSet ExecuteQuery()
        {
            sortSpec = new EmptyTranslator(connection, this.connectionSettings);
            sortSpec.uX((statement));
            QueryMessage cd = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            cd.Limit = -1;
            cd.Buffer = sortSpec.LN();
            cd.Body = sortSpec.LC();
            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));
            DocumentReader rcf = new DocumentReader(this.connectionInfo, cd, paramsCons);
            rcf.uR();
            rcf.uX();
            
            return new ResultSetReader(result);
        }
    }
    /// <summary>
    /// Creates a collection by sending an insert of one document whose defined columns are all
    /// null. It then sends a delete from the same table with no criteria set. An existing table is
    /// rejected unless the statement asks to create only if it does not exist.
    /// </summary>
    sealed class CreateTableCommand : QueryExecutorBase
    {
        /// <summary>
        /// One shared empty result is returned on both the early exit and the normal path.
        /// </summary>
        private static readonly IResultSet emptyResult = new EmptyResultSet();

        public CreateTableCommand(IDataConnection dataConnection, Connection ser, SqlStatement select) : base(dataConnection, ser, select, new EvdeFen.Sql.QueryParameterCollection()) { }

        protected internal override IResultSet ExecuteQuery()
        {
            EvdeFen.Sql.SqlCreateTableStatement ctstmt = (EvdeFen.Sql.SqlCreateTableStatement)statement;

            EvdeFen.Sql.TableInfo ti = null;
            // A NotFoundException is swallowed and leaves ti null; only that path goes on to
            // create the table.
            try
            {
                ti = ParameterLookup.W(connection, null, collectionName, sqlTable.GetName(), false, false);
            }
            catch (NotFoundException)
            {}

            if (ti != null)
            {
                // With the if-not-exists option, an existing table returns quietly; otherwise the
                // existing table's name appears in the error.
                if (ctstmt.GetCreateIfNotExists())
                    return emptyResult;
                else
                    throw ExceptionBuilder.t(null, "The table [{0}] already exists.", ti.GetTableName());
            }


            // This ScriptWriter's content is never checked, unlike in InsertWithIdQuery.
            sortSpec = new WriteTranslator(connection, this.connectionSettings, new Document[0], new ScriptWriter());
            EvdeFen.Sql.SqlInsertStatement s1 = new EvdeFen.Sql.SqlInsertStatement(null);
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> coll = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
            foreach (EvdeFen.Sql.SqlColumnDefinition cd in ctstmt.GetColumnDefinitions())
            {
                // Each defined column becomes a null-valued column of the synthetic insert, so a
                // definition list of three columns sends three nulls.
                EvdeFen.Sql.SqlColumn col = new EvdeFen.Sql.SqlGeneralColumn(cd.ColumnName, new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValue.GetNullValueInstance()));
                coll.Add(col);
            }
            s1.SetColumns(coll);
            s1.SetTable(sqlTable);
            sortSpec.uX((s1));
            QueryMessage stmt = new QueryMessage(collectionName, MessageFactory.u, this.connectionSettings.Q);
            stmt.Limit = -1;
            stmt.Buffer = sortSpec.LN();
            stmt.Body = sortSpec.LC();

            CursorFactory paramsCons = new SingleScanFactory(this.connectionSettings, ColumnSelector.r(ColumnInfoProviderBase.c, ColumnInfoProviderBase.c));
            DocumentReader rcf = new DocumentReader(this.connectionInfo, stmt, paramsCons);

            rcf.uR();
            rcf.uX();

            // The second step reuses stmt and paramsCons and replaces only Buffer and Body, so
            // Limit -1 carries over.
            sortSpec = new MatchTranslator(connection, this.connectionSettings, new Document[0]);
            // The delete statement has only its table set and no criteria.
            EvdeFen.Sql.SqlDeleteStatement s2 = new EvdeFen.Sql.SqlDeleteStatement(null);
            s2.SetTable(sqlTable);
            sortSpec.uX((s2));
            stmt.Buffer = sortSpec.LN();
            stmt.Body = sortSpec.LC();

            DocumentReader rcfd = new DocumentReader(this.connectionInfo, stmt, paramsCons);
            rcfd.uR();
            rcfd.uX();

            return emptyResult;
        }

        private static readonly EvdeFen.Sql.ColumnInfo idColumn = new EvdeFen.Sql.ColumnInfo("_id", "_id", 16, 24);
    }

    /// <summary>
    /// Runs the statement through an ErrorTranslator via CommandFactory.RunDocumentCommand. If a
    /// writeErrors element is present it throws; otherwise it returns one row whose success column
    /// holds the string "true".
    /// </summary>
    sealed class SuccessResultCommand : QueryExecutorBase
    {
        private static EvdeFen.Sql.ColumnInfo successColumn = new EvdeFen.Sql.ColumnInfo("success", "success", 16, 24);
        public SuccessResultCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }

        protected internal override IResultSet ExecuteQuery()
        {
            sortSpec = new ErrorTranslator(connection, this.connectionSettings);
            sortSpec.uX((statement));

            DocumentListReader sf = new CommandFactory(this.connectionInfo).RunDocumentCommand(collectionName, sortSpec);
            // errMeta is the writeErrors lookup on reply entry 0; null means the success row is
            // built.
            ResponseElement errMeta = sf.t().EE(0).t("writeErrors");
            if (errMeta != null)
            {
                // ColumnBinder.W is called with element 0 before the exception is raised. The
                // message includes that element's code value.
                ColumnBinder.W<ResponseElement>(errMeta.I(0), "writeErrors");
                throw ExceptionFactory.y(null, "Error code: [{0}] - \"{1}\".", "" + errMeta.I(0).t("code").v, "" + errMeta.I(0).t("").v);
            }

            Document doc = ColumnMetadataFactory.y();
            doc.AY("success", "true");
            
            // A new single-column result is built on each run around the shared successColumn.
            ResultSource rs = new ResultSource(new EvdeFen.Sql.ColumnInfo[]{successColumn});
            rs.Rows.Add(doc);
            return new ResultSetReader(rs);
        }
    }

    /// <summary>
    /// Delegates to a DocumentListExecutor running a FindCommand built from the statement's three
    /// parameters. Each parameter must be an SqlValueExpression, or the cast throws.
    /// </summary>
    sealed class EvalCommand : QueryExecutorBase
    {
        public EvalCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }

        protected internal override IResultSet ExecuteQuery()
        {
            ItemList<String> collection = new ItemList<String>();
            EvdeFen.Sql.SqlValueExpression exp1 = ((EvdeFen.Sql.SqlValueExpression) statement.GetParameterList().Get(0));
            // Parameter 0 becomes the only entry of the collection list, with "" as its fallback.
            collection.Add(exp1.Evaluate().GetValueAsString(""));

            EvdeFen.Sql.SqlValueExpression exp2 = ((EvdeFen.Sql.SqlValueExpression) statement.GetParameterList().Get(1));
            EvdeFen.Sql.SqlValueExpression exp3 = ((EvdeFen.Sql.SqlValueExpression) statement.GetParameterList().Get(2));
            // Parameters 1 and 2 are evaluated to strings with "{}" as their fallback.
            ShellCommandBase stmt = new FindCommand(collection, exp2.Evaluate().GetValueAsString("{}"), exp3.Evaluate().GetValueAsString("{}"));

            QueryExecutorBase dml = new DocumentListExecutor(connection, this.connectionInfo, stmt);
            return dml.ExecuteQuery();
        }
    }

    sealed class FindDocumentCommand : QueryExecutorBase
    {
        public FindDocumentCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }

        protected internal override IResultSet ExecuteQuery()
        {
            EvdeFen.Sql.SqlSelectStatement sel_stmt = new EvdeFen.Sql.SqlSelectStatement(null);
            EvdeFen.Sql.SqlValueExpression exp1 = ((EvdeFen.Sql.SqlValueExpression) statement.GetParameterList().Get(0));
            sel_stmt.SetTable(new EvdeFen.Sql.SqlTable(exp1.Evaluate().GetValueAsString("")));

            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> sel_cols_coll = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
            // The wildcard is the only argument of the DOCUMENT formula column, which is also the
            // only selected column.
            sel_cols_coll.Add(new EvdeFen.Sql.SqlWildcardColumn());
            EvdeFen.Sql.SqlFormulaColumn sel_form_col = new EvdeFen.Sql.SqlFormulaColumn("DOCUMENT", "DOCUMENT", sel_cols_coll);
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sel_in_col_coll = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
            sel_in_col_coll.Add(sel_form_col);
            sel_stmt.SetColumns(sel_in_col_coll);
            
            EvdeFen.Sql.SqlValueExpression exp2 = ((EvdeFen.Sql.SqlValueExpression) statement.GetParameterList().Get(1));
            // Parameter 1 is used as an expression directly, without evaluation, on the right side
            // of the equality.
            EvdeFen.Sql.SqlConditionNode where_cond = new EvdeFen.Sql.SqlCriteria(new EvdeFen.Sql.SqlGeneralColumn("_id"), EvdeFen.Sql.ComparisonType.EQUAL, exp2);
            sel_stmt.SetCriteria(where_cond);

            QueryExecutorBase dml = new SelectExecutor(connection, this.connectionInfo, sel_stmt);
            return dml.ExecuteQuery();
        }
    }
    /// <summary>
    /// Returns a cursor-backed result for the statement's columns. It combines column metadata from
    /// ColumnInfoResolver.Yp, one selector per statement column, and a cursor opened by
    /// SendRawCommand with the translator outputs.
    /// </summary>
    sealed class SelectColumnsCommand : QueryExecutorBase
    {
        public SelectColumnsCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) { }

        protected internal override IResultSet ExecuteQuery()
        {
            sortSpec = new ProjectionTranslator(connection, this.connectionSettings);
            sortSpec.uX((statement));
            schemaProvider = new ColumnInfoResolver(connection, this.connectionInfo, connection.GetCatalogName());        
            EvdeFen.Sql.ColumnInfo[] returnCols = schemaProvider.Yp(collectionName, statement);
            // One selector per statement column, in statement order.
            ColumnSelector[] retCols = new ColumnSelector[statement.GetColumns().Size()];
            for (int i=0; i < statement.GetColumns().Size(); i++)
            {
                EvdeFen.Sql.SqlColumn one = (EvdeFen.Sql.SqlColumn) statement.GetColumns().Get(i);
                // Each selector covers one column with its alias, a comma separator, and the first
                // character of settings dpm. X is set to the column's index.
                retCols[i] = ColumnSelector.m(new string[]{one.GetColumnName()}, new string[]{one.GetAlias()}, ",", this.connectionSettings.dpm[0]);
                retCols[i].X = i;
            }

            // The translator outputs LN and LC are the last two arguments of SendRawCommand, after
            // the message code, 0 and the -1 limit.
            IResultSet resultSet = new CursorResultSet(returnCols,
                                       new ResultSetEnumerator(new CursorReader(this.connectionInfo,
                                            new CommandFactory(this.connectionInfo).SendRawCommand(collectionName, MessageFactory.u, 0, -1, sortSpec.LN(), sortSpec.LC())), retCols),
                                       0, this.connectionSettings);

            return resultSet;
        }
    }

    /// <summary>
    /// Writes a schema script describing a collection's columns to the file named by parameter 2,
    /// then returns an empty result.
    /// </summary>
    sealed class SchemaScriptCommand : QueryExecutorBase
    {
        private static readonly string generatedBy = "This rsd file is generated by MongoDB23.0.8920.0";
        private String schemaName = null;
        private  String collection = "";
        private String filePath = "";
        private String nativeTableType = "UNKNOWN";

        /// <summary>
        /// All four parameters are evaluated once here with "" as the fallback, in the order
        /// schema, collection, file path, native table type.
        /// </summary>
        public SchemaScriptCommand(IDataConnection dataConnection, Connection ser, SqlStatement select, QueryParameterCollection parameters) : base(dataConnection, ser, select, parameters) 
        {
            schemaName = statement.GetParameterList().Get(0).Evaluate().GetValueAsString("");
            collection = statement.GetParameterList().Get(1).Evaluate().GetValueAsString("");
            filePath = statement.GetParameterList().Get(2).Evaluate().GetValueAsString("");
            nativeTableType = statement.GetParameterList().Get(3).Evaluate().GetValueAsString("");
        }

        /// <summary>
        /// Runs the file write before returning. A write failure inside it does not stop the empty
        /// result from being returned.
        /// </summary>
        protected internal override IResultSet ExecuteQuery()
        {
            WriteSchemaFile();
            return new EmptyResultSet();
        }

        private void WriteSchemaFile()
        {
            // Only for an ExtendedConnection, l is called with CommandKind.R and "CreateSchema"
            // before anything else.
            if (connection is ExtendedConnection)
                ((ExtendedConnection) connection).l(CommandKind.R, "CreateSchema");
            // When StringHelper.fg(schemaName) holds, settings S is used as the schema name.
            if (StringHelper.fg(schemaName))
                schemaName = this.connectionSettings.S;
            
            // The target is rebuilt from the text before the last separator found by
            // StringHelper.gf, that separator, and StringHelper.k of the full path.
            string pathSeparator = StringHelper.gf(filePath);
            int lastSlashIdx = filePath.LastIndexOf(pathSeparator);
            String path = StringSlicer.P(filePath, 0, lastSlashIdx);
            String url = path + pathSeparator + StringHelper.k(filePath);

            // Nothing is written when StringHelper.z(url) holds.
            if (StringHelper.z(url))
                return;

            CollectionKind tableType = ColumnBinder.k(nativeTableType);
            // Unsupported table kinds end here without output.
            if (tableType == CollectionKind.UNSUPPORTED)
                return;

            // CUSTOM uses a CatalogProvider and CUBE uses a ColumnResolverBasic. Other kinds use a
            // CatalogProvider when settings T is true, otherwise a ColumnInfoProvider.
            ColumnInfoProviderBase cr = null;
            if (tableType == CollectionKind.CUSTOM)
                cr = new CatalogProvider(this.connectionInfo, connection.GetCatalogName());
            else if (tableType == CollectionKind.CUBE)
                cr = new ColumnResolverBasic(this.connectionInfo, connection.GetCatalogName());
            else if (this.connectionSettings.T)
                cr = new CatalogProvider(this.connectionInfo, connection.GetCatalogName());
            else
                cr = new ColumnInfoProvider(this.connectionInfo, connection.GetCatalogName());

            EvdeFen.Sql.ColumnInfo[] columns = cr.YX(schemaName, collection);
            ScriptWriter builder = new ScriptWriter();

            // The header opens api:script. Attribute lines go inside api:info, and the two api:set
            // lines follow it, before the closing tag.
            builder.gZ("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:other=\"http://apiscript.com/ns?v1\">\n\n");
            // Only a native type that lH pairs with "View" is written as VIEW; any other type is
            // written as TABLE.
            string tableType2key = (StringHelper.lH(nativeTableType, "View")) ? "VIEW" : "TABLE";
            builder.gZ("  <api:info title=\"" + collection + "\" desc=\"" + generatedBy + "\" other:tabletype=\"" + tableType2key + "\"")
                   .gZ(" other:NativeTableType=\"" + nativeTableType + "\">\n");
            builder.gZ("    <!-- You can modify the name, type, and column size here.  The name must match the values in the api:script block below -->\n");

            foreach (EvdeFen.Sql.ColumnInfo col in columns)
            {
                ScriptWriter tmp = new ScriptWriter();
                String columnName = col.GetColumnName();
                // Dotted names are rebuilt by a selector split on '.' and rendered with settings
                // dpn; names without a dot pass through unchanged.
                if (columnName.IndexOf('.') > -1)
                {
                    ColumnSelector generator = ColumnSelector.m(new string[]{ columnName}, new string[]{ columnName}, ",", '.');
                    columnName = ColumnSelector.c(generator, this.connectionSettings.dpn);
                }
                // Each column is assembled in its own writer and appended whole; the name is
                // passed through StringHelper.CH and the type through BsonTypeMapper.b.
                tmp.gZ("    <attr name=\"")
                   .gZ(StringHelper.CH(columnName, false, true))
                   .gZ("\" xs:type=\"")
                    .gZ(BsonTypeMapper.b(col.GetDataType())).gZ("\"");
                if (col.GetIsKey())
                    tmp.gZ(" key = \"true\"");
                // Size, precision and scale appear only when positive, and key only when true. For
                // example, a column with size 0 and scale 2 gets scale but no columnsize.
                if (col.GetColumnSize() > 0)
                    tmp.gZ(" columnsize = \"" + col.GetColumnSize() + "\"");
                if (col.GetPrecision() > 0)
                    tmp.gZ(" precision = \"" + col.GetPrecision() + "\"");
                if (col.GetScale() > 0)
                    tmp.gZ(" scale = \"" + col.GetScale() + "\"");
                // readonly and isNullable are always written, as either true or false.
                if (col.GetIsReadonly())
                    tmp.gZ(" readonly = \"true\"");
                else
                    tmp.gZ(" readonly = \"false\"");
                if (col.GetIsNullable())
                    tmp.gZ(" isNullable = \"true\"");
                else
                    tmp.gZ(" isNullable = \"false\"");
                if (!StringHelper.fg(col.GetDataTypeName()))
                    tmp.gZ(" other:datasourcedatatype = \"" + col.GetDataTypeName() + "\"");
            
                // For CUBE tables, columns whose names lH pairs with any of settings kF, kb, kn or
                // kc get no bsonpath. Every other column gets $. followed by its other:bsonpath
                // extra info when present, else its name; a column named price with no extra info
                // gives $.price.
                if (tableType == CollectionKind.CUBE)
                {
                    if (StringHelper.lH((this.connectionSettings).kF,col.GetColumnName())
                        || StringHelper.lH((this.connectionSettings).kb,col.GetColumnName())
                        || StringHelper.lH((this.connectionSettings).kn,col.GetColumnName())
                        || StringHelper.lH((this.connectionSettings).kc,col.GetColumnName())) {
                    } else {
                        if (col.GetExtraInfo("other:bsonpath") != null)
                            tmp.gZ(" other:bsonpath = \"$." + col.GetExtraInfo("other:bsonpath") + "\"");
                        else
                            tmp.gZ(" other:bsonpath = \"$." + col.GetColumnName()  + "\"");
                    }
                } else {
                    if (col.GetExtraInfo("other:bsonpath") != null)
                        tmp.gZ(" other:bsonpath = \"$." + col.GetExtraInfo("other:bsonpath") + "\"");
                    else
                        tmp.gZ(" other:bsonpath = \"$." + col.GetColumnName() + "\"");                
                }
                // desc is added only when the description is non-null.
                if (col.GetDescription() != null)
                    tmp.gZ(" desc=\"" + col.GetDescription() + "\"");
                tmp.gZ("/>\n");
                builder.gZ(tmp.ToString());
            }
            builder.gZ("  </api:info>\n\n");
            builder.gZ("  <api:set attr=\"collection\" value=\"" + collection + "\"/>\n");
            builder.gZ("  <api:set attr=\"schema\" value=\"" + schemaName + "\"/>\n");
            builder.gZ("</api:script>");

            // A failure in ScriptExecutor.r is caught and its text from StringHelper.cj is passed
            // to connectionInfo.YE with 0, so no exception leaves WriteSchemaFile from this call.
            try
            {
                ScriptExecutor.r(ScriptSettings.c, builder.ToString(), url, 2);
            }
            catch (System.Exception err)
            {
                this.connectionInfo.YE(StringHelper.cj(err), 0);
            }

        }
    }
}
