/*
 * Runs an INSERT statement in one of four ways, chosen by insertMode: a single execution, a bulk
 * path that stages rows in a cache table and copies them with INSERT ... SELECT, a batch-manager
 * path, or one parameterized statement per value row. qS picks the mode, from the
 * InsertOptimizationBehavior option or from GetInsertMode. qq then dispatches on it, and qM
 * rejects inserts the data source or provider does not allow. The multi-row paths and SU each
 * collapse their results into a TIB result carrying only an affected-row count. dhz is the target
 * table shared by every path, and columnMetadata caches its column list after the first lookup.
 */
using EvdeFen.Sql;
using System;

namespace ft220W
{
    class InsertExecutor : StatementExecutor
    {

        /// <summary>
        /// Mode read by qq: 0 runs ExecuteSingle, 1 runs ExecuteBulk, 3 runs ExecuteBatchManager,
        /// and 2 or any other value runs ExecuteMultiple. It stays 0 unless qS assigns it.
        /// </summary>
        protected internal int insertMode = 0;

        /// <summary>
        /// Column metadata for dhz. GetColumnMetadata fills it on first use and returns it
        /// afterwards, and nothing in this class resets it.
        /// </summary>
        protected internal EvdeFen.Sql.ColumnInfo[] columnMetadata = null;

        /// <summary>
        /// Set by qp when oCm.Vd matches the OptimizationEtc option against
        /// "PreBuildBatchParameters". When true, ExecuteBatchManager clears each row's parameter
        /// collection after handing it to AddBatch.
        /// </summary>
        protected internal bool preBuildBatchParameters = false;

        /// <summary>
        /// 0 means "not computed yet". GetNullValueType fills it lazily, so a computed result of 0
        /// is recomputed on every call.
        /// </summary>
        protected internal int nullValueType = 0;
        /// <summary>
        /// When true, a failure to load column metadata in the bulk, batch-manager and multiple-row
        /// paths falls back to BuildColumnInfo, which types columns from the insert's own value
        /// expressions.
        /// </summary>
        protected internal bool supportInsertWithoutCreateTable = false;

        public InsertExecutor()
        {
        }

        /// <summary>
        /// Runs base initialisation first, then caches the two insert options that later steps
        /// read, so changes to those options after this call are not seen.
        /// </summary>
        public override void qp()
        {
            base.qp();
            this.supportInsertWithoutCreateTable = this.d.Np(EvdeFen.Sql.DbOptions.SupportInsertWithoutCreateTable, false);
            if (oCm.Vd(this.d.Nq(EvdeFen.Sql.DbOptions.OptimizationEtc, null), "PreBuildBatchParameters"))
            {
                preBuildBatchParameters = true;
            }
        }

        /// <summary>
        /// For INSERT ... SELECT, and only when X also holds, drops the cache entry for the
        /// SELECT's source table before the base step runs. ExecuteSingle repeats the same drop in
        /// its finally block.
        /// </summary>
        public override void qh()
        {
            if (this.IsInsertSelect() && X)
            {
                oYk cache = this.d.XN();
                EvdeFen.Sql.SqlTable selectTable = this.GetSelectTable();
                if (selectTable != null && cache.v(selectTable))
                {
                    cache.W(selectTable);
                }
            }
            base.qh();
        }

        /// <summary>
        /// Dispatches on insertMode as set by qS.
        /// </summary>
        protected internal override EvdeFen.Sql.IResultSet qq()
        {
            if (insertMode == 0)
            {
                return ExecuteSingle();
            }
            if (insertMode == 1)
            {
                return ExecuteBulk();
            }
            if (insertMode == 3)
            {
                return ExecuteBatchManager();
            }
            return ExecuteMultiple();
        }

        /// <summary>
        /// Executes the statement once. It reuses the prepared dhw when both dhw and dhx are set.
        /// Otherwise it refreshes dhz via Pi, builds a query from c and stores the prepared result
        /// of wU in dhw, so a later call can reuse it.
        /// </summary>
        protected internal EvdeFen.Sql.IResultSet ExecuteSingle()
        {
            EvdeFen.Sql.IDataAccess dataAccess = this.z();
            EvdeFen.Sql.IResultSet resultSet;
            try
            {
                if (dhw != null && dhx != null)
                {
                    resultSet = dataAccess.ExecuteQuery(dhw, Y, dhy);
                }
                else
                {
                    dhz = Pi();
                    EvdeFen.Sql.SQLQuery query = new EvdeFen.Sql.SQLQuery(c, base.A, null, n());
                    dhw = this.wU(dataAccess, query);
                    resultSet = dataAccess.ExecuteQuery(dhw, Y, dhy);
                }
            }
            catch (Exception ex)
            {
                // When the UpdateLastResultInfo flag is on for a plain INSERT, the failure is
                // recorded before rethrowing. The row holds "false", null, the exception text from
                // oCm.qR, null and "0", padded with nulls to the cache table's width.
                if (this.d.Nd("UpdateLastResultInfo", false) && !this.IsInsertSelect())
                {
                    oYk cache = this.d.XN();
                    ResetLastResultInfo();
                    int columnCount = cache.k().cw();
                    dQo row = new dQo();
                    row.Add("false");
                    row.Add(null);
                    row.Add(oCm.qR(ex));
                    row.Add(null);
                    row.Add("0");
                    // The row width must match the cache table's column count. With 8 columns,
                    // three nulls are appended after the five fixed cells.
                    while (row.B() < columnCount)
                    {
                        row.Add(null);
                    }
                    cache.G(oYk.Y, row);
                }
                // Bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
            finally
            {
                // Runs after both success and failure, so the SELECT source table's cache entry is
                // dropped either way.
                if (X && this.IsInsertSelect())
                {
                    oYk cache = this.d.XN();
                    EvdeFen.Sql.SqlTable selectTable = this.GetSelectTable();
                    if (selectTable != null && cache.v(selectTable))
                    {
                        cache.W(selectTable);
                    }
                }
            }
            // A failure in AfterExecute must not leak the open result set, so it is closed before
            // rethrowing. Any error from Close is swallowed so the AfterExecute error is the one
            // propagated.
            try
            {
                AfterExecute();
                return resultSet;
            }
            catch (Exception)
            {
                if (resultSet != null)
                {
                    try
                    {
                        resultSet.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// For INSERT ... SELECT, the last-result cache table is reset before the base step so no
        /// stale rows remain.
        /// </summary>
        protected internal override void qV()
        {
            if (this.IsInsertSelect())
            {
                ResetLastResultInfo();
            }
            base.qV();
        }

        /// <summary>
        /// Preparation, skipped entirely when d.Va() is true. The order matters: qZ may rewrite c,
        /// so dhz is taken again from Pi afterwards, and the view check, column validation and mode
        /// choice all use that refreshed table.
        /// </summary>
        protected internal override void qS()
        {
            if (!this.d.Va())
            {
                Pv();
                if (qZ())
                {
                    dhz = Pi();
                }
                if (base.M)
                {
                    this.CheckNotView();
                }
                // Only runs when ValidateInsertColumns is enabled. It rejects the insert if any
                // listed column is read-only in the metadata.
                if (this.d.Np(EvdeFen.Sql.DbOptions.ValidateInsertColumns, false))
                {
                    CheckReadOnlyColumns(c.GetInsert(), GetColumnMetadata(PB()));
                }
                // INSERT ... SELECT never changes insertMode here, so it keeps the
                // single-execution path unless the mode was set earlier.
                if (!this.IsInsertSelect())
                {
                    // When the option value passes the oCm.Ah test, it is matched by oCm.VU
                    // against four names. A value matching none leaves insertMode unchanged rather
                    // than falling back to GetInsertMode.
                    if (!oCm.Ah(this.d.pR(EvdeFen.Sql.DbOptions.InsertOptimizationBehavior)))
                    {
                        string behavior = this.d.pR(EvdeFen.Sql.DbOptions.InsertOptimizationBehavior);
                        if (oCm.VU(behavior, "NONE"))
                        {
                            insertMode = 0;
                            return;
                        }
                        if (oCm.VU(behavior, "BULK"))
                        {
                            insertMode = 1;
                            return;
                        }
                        if (oCm.VU(behavior, "MULTIPLE"))
                        {
                            insertMode = 2;
                            return;
                        }
                        if (oCm.VU(behavior, "BATCH_MANAGER"))
                        {
                            insertMode = 3;
                            return;
                        }
                    }
                    else
                    {
                        insertMode = this.GetInsertMode(PB(), c.GetStatement());
                    }
                }
            }
        }

        /// <summary>
        /// Validation run after the base checks, each rule throwing immediately. A read-only source
        /// may not insert at all, a provider without oNJ.J rejects any INSERT when dia is set, and
        /// INSERT ... SELECT needs SupportsBulkInsert.
        /// </summary>
        protected internal override void qM()
        {
            base.qM();
            if (this.d.Nd("readonly", false) && !this.d.Va())
            {
                throw oNz.C("ExecuteException", "The read-only data source supports only SELECT queries.");
            }
            if (dia && !this.d.pW(oNJ.J) && c.GetInsert() != null)
            {
                throw oNz.C("InsertStatement", "The provider does not allow the \"{0}\" operation.", new object[]
                {
                    "INSERT"
                });
            }
            if (!this.d.Va() && this.IsInsertSelect() && !this.SupportsBulkInsert())
            {
                throw oNz.C("", oNz.R("Batch operations are not supported."));
            }
        }

        /// <summary>
        /// Post-processes a completed execution. It records the result on the last-result object
        /// via k, optionally rebuilds the last-result cache table, then replaces the result set
        /// with a TIB holding only the affected-row count.
        /// </summary>
        protected internal override EvdeFen.Sql.IResultSet SU(EvdeFen.Sql.IResultSet resultSet)
        {
            resultSet = base.SU(resultSet);
            ToI lastResult = this.d.wp();
            lastResult.k(dhz, c, resultSet);
            int num;
            if (this.d.Nd("UpdateLastResultInfo", false) && !this.IsInsertSelect())
            {
                ResetLastResultInfo();
                oYk cache = this.d.XN();
                // One success row per record from lastResult.D(). Each row has "true", three nulls
                // and L() as text, then the record's values for the remaining cache columns,
                // looked up by column name.
                dQC<ENI> records = lastResult.D();
                for (int i = 0; i < records.cw(); i++)
                {
                    ENI record = records.bw(i);
                    dQo row = new dQo();
                    row.Add("true");
                    row.Add(null);
                    row.Add(null);
                    row.Add(null);
                    // string.Concat over a one-element object array turns L() into text, and a
                    // null becomes an empty string.
                    row.Add(string.Concat(new object[]
                    {
                        lastResult.L()
                    }));
                    dQC<EvdeFen.Sql.ColumnInfo> cacheColumns = cache.k();
                    // Starts at 5 because the first five cells are the fixed status cells added
                    // above.
                    for (int j = 5; j < cacheColumns.cw(); j++)
                    {
                        row.Add(record.hr(cacheColumns.bw(j).GetColumnName()));
                    }
                    cache.G(oYk.Y, row);
                }
            }
            try
            {
                num = resultSet.GetRowsAffected();
            }
            finally
            {
                // The original result set is closed even when GetRowsAffected throws, since only
                // the count survives.
                resultSet.Close();
            }
            resultSet = new TIB(this.d, null).j(num).j();
            return resultSet;
        }


        /// <summary>
        /// Unless d.Va() is true, gives the ola modifier a chance to rewrite c before the base
        /// check. Column metadata is supplied first only when AllowNormalizeBitAsBool is on, and
        /// base.Q(c) is called only when Modify reports a change.
        /// </summary>
        public override bool qZ()
        {
            if (!this.d.Va())
            {
                ola modifier = new ola(this.d);
                if (this.d.Nd("AllowNormalizeBitAsBool", false))
                {
                    modifier.R(GetColumnMetadata(PB()));
                }
                if (modifier.Modify(c))
                {
                    base.Q(c);
                }
            }
            return base.qZ();
        }

        /// <summary>
        /// True only when c holds an INSERT whose source is a SELECT, so any null along the chain
        /// yields false.
        /// </summary>
        protected internal virtual bool IsInsertSelect()
        {
            return c != null && c.GetInsert() != null && c.GetInsert().GetSelect() != null;
        }

        /// <summary>
        /// The SELECT's table for INSERT ... SELECT, or null whenever IsInsertSelect would be
        /// false.
        /// </summary>
        protected internal virtual EvdeFen.Sql.SqlTable GetSelectTable()
        {
            if (c != null && c.GetInsert() != null && c.GetInsert().GetSelect() != null)
            {
                return c.GetInsert().GetSelect().GetTable();
            }
            return null;
        }

        /// <summary>
        /// True when BatchOperationMode equals "General" by oCm.VU, or when oCm.Vd matches d.pl for
        /// the statement against "BULK_INSERT".
        /// </summary>
        protected internal virtual bool SupportsBulkInsert()
        {
            return oCm.VU("General", this.d.pR(EvdeFen.Sql.DbOptions.BatchOperationMode)) || oCm.Vd(this.d.pl(c.GetStatement()), "BULK_INSERT");
        }

        /// <summary>
        /// Builds the copy statement for the bulk path: INSERT INTO the dhz table, then the column
        /// list, SELECT the same column list, FROM the temp table that SqlUtilities.BuildTempTable
        /// derives from dhz. For columns a and b, the same BuildColumns text appears in both lists,
        /// so names and order agree.
        /// </summary>
        protected internal virtual string BuildInsertFromTempTable(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> collection, EvdeFen.Sql.ColumnInfo[] info)
        {
            EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
            string text = sqlBuilder.BuildColumns(collection);
            dEB builder = new dEB();
            builder.lT("INSERT INTO ").lT(sqlBuilder.BuildTable(this.dhz)).lT(" (").lT(text).lT(") ").lT("SELECT ").lT(text).lT(" FROM " + sqlBuilder.BuildTable(EvdeFen.Sql.SqlUtilities.BuildTempTable(this.dhz)));
            return builder.ToString();
        }

        /// <summary>
        /// Picks a mode from the statement shape. Non-INSERT statements and inserts with at most
        /// one value row get 0. Otherwise "General" batch mode gives 3, bulk support gives 1, and
        /// everything else gives 2. The "General" test must come first, because SupportsBulkInsert
        /// is also true for "General" and would otherwise send it to 1.
        /// </summary>
        protected internal virtual int GetInsertMode(EvdeFen.Sql.IDataMetadata metadata, EvdeFen.Sql.SqlStatement statement)
        {
            if (statement is EvdeFen.Sql.SqlInsertStatement)
            {
                if (((EvdeFen.Sql.SqlInsertStatement)statement).GetValues().Size() <= 1)
                {
                    return 0;
                }
                if (oCm.VU("General", this.d.pR(EvdeFen.Sql.DbOptions.BatchOperationMode)))
                {
                    return 3;
                }
                if (this.SupportsBulkInsert())
                {
                    return 1;
                }
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Refuses inserts into views unless AllowUpdateView is set. Any non-empty view metadata
        /// found for dhz throws. When dhz is null, nothing is checked.
        /// </summary>
        protected internal void CheckNotView()
        {
            if (this.d.pd(EvdeFen.Sql.DbOptions.AllowUpdateView))
            {
                return;
            }
            if (dhz != null)
            {
                EvdeFen.Sql.TableInfo[] array = GetViewMetadata(PB());
                if (array != null && array.Length != 0)
                {
                    throw oNz.C("Statement", "Views cannot be inserted, updated or deleted.");
                }
            }
        }

        protected internal virtual int GetNullValueType()
        {
            if (nullValueType == 0)
            {
                nullValueType = Tok.XU(this.d, 1);
            }
            return nullValueType;
        }

        /// <summary>
        /// The metadata argument is used only on the first call. Later calls return the cached
        /// array even if a different metadata source is passed. dhz must be set before the first
        /// call.
        /// </summary>
        protected internal EvdeFen.Sql.ColumnInfo[] GetColumnMetadata(EvdeFen.Sql.IDataMetadata metadata)
        {
            if (columnMetadata == null)
            {
                columnMetadata = metadata.GetColumnMetadata(dhz.GetCatalog(), dhz.GetSchema(), dhz.GetName());
            }
            return columnMetadata;
        }

        /// <summary>
        /// Regenerates SQL text from the parsed statement and parses it again, so the executed text
        /// is the builder's form. Parameters are bound via y only when the collection is non-empty.
        /// The prepared query is stored in dhw before running.
        /// </summary>
        protected internal EvdeFen.Sql.IResultSet ExecuteStatement(EvdeFen.Sql.SqlParser parser, EvdeFen.Sql.QueryParameterCollection collection)
        {
            EvdeFen.Sql.SqlStatement statement = parser.GetStatement();
            parser = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder().Build(statement));
            this.Sw(parser);
            if (collection != null && collection.Size() > 0)
            {
                this.y(parser, collection, this.dhv.XT());
            }
            EvdeFen.Sql.IDataAccess dataAccess = this.z();
            EvdeFen.Sql.SQLQuery sQLQuery = new EvdeFen.Sql.SQLQuery(parser, this.v(), null, null);
            this.dhw = this.wU(dataAccess, sQLQuery);
            return dataAccess.ExecuteQuery(this.dhw, collection, base.m());
        }

        /// <summary>
        /// Prepares the last-result cache table: t is called on oYk.Y if the cache already has it,
        /// otherwise i is called on the cache.
        /// </summary>
        protected internal void ResetLastResultInfo()
        {
            oYk cache = this.d.XN();
            if (cache.v(oYk.Y))
            {
                cache.t(oYk.Y);
                return;
            }
            cache.i();
        }

        /// <summary>
        /// Runs a statement and derives the affected-row count from the last-result cache table
        /// instead of the driver. The table is reset first so only rows written by this execution
        /// are summed.
        /// </summary>
        protected internal EvdeFen.Sql.IResultSet ExecuteWithResultInfo(EvdeFen.Sql.SqlParser parser, EvdeFen.Sql.QueryParameterCollection collection)
        {
            this.ResetLastResultInfo();
            EvdeFen.Sql.IResultSet executed = this.ExecuteStatement(parser, collection);
            int num = 0;
            try
            {
                oYk cache = this.d.XN();
                oYB reader = cache.P(oYk.Y);
                int ordinal = reader.MK("Success");
                int ordinal2 = reader.MK("AffectedRows");
                while (reader.qg())
                {

                    // num2 comes from the AffectedRows cell, and the Success cell decides whether
                    // the row counts. A counted row adds num2 when it is positive, otherwise 1.
                    // For rows (true, 3), (true, 0) and (false, 5), the total is 3 + 1 = 4.
                    int num2 = oCm.bC(reader.SI(ordinal2), 1);

                    if (oCm.bH(reader.SI(ordinal), false))
                    {
                        num += ((num2 <= 0) ? 1 : num2);
                    }
                }
            }
            finally
            {
                // The executed result set is closed whether or not reading the cache table
                // succeeds.
                if (executed != null)
                {
                    executed.Close();
                }
            }
            return new TIB(this.d, null).j(num).j();
        }

        /// <summary>
        /// Looks up view metadata for dhz, returning null when dhz is null. A catalog or schema
        /// that fails the oCm.Ah test on dhz is taken from dhv instead, and an empty fallback
        /// string becomes null.
        /// </summary>
        protected internal EvdeFen.Sql.TableInfo[] GetViewMetadata(EvdeFen.Sql.IDataMetadata metadata)
        {
            if (this.dhz == null)
            {
                return null;
            }
            string catalogName;
            if (!oCm.Ah(dhz.GetCatalog()))
            {
                catalogName = dhz.GetCatalog();
            }
            else
            {
                catalogName = this.dhv.GetCatalogName();
                if (catalogName != null && catalogName.Length == 0)
                {
                    catalogName = null;
                }
            }
            string schemaName;
            if (!oCm.Ah(dhz.GetSchema()))
            {
                schemaName = dhz.GetSchema();
            }
            else
            {
                schemaName = this.dhv.GetSchemaName();
                if (schemaName != null && schemaName.Length == 0)
                {
                    schemaName = null;
                }
            }
            return metadata.GetViewMetadata(catalogName, schemaName, dhz.GetName());
        }

        private EvdeFen.Sql.IResultSet ExecuteBatchManager()
        {
            EvdeFen.Sql.IBatchOperationMgr batchManager = this.d.pe(c.GetStatement());
            EvdeFen.Sql.SqlInsertStatement insert = c.GetInsert();
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = insert.GetColumns();
            EvdeFen.Sql.ColumnInfo[] array = null;
            try
            {
                array = GetColumnMetadata(PB());
            }
            catch (Exception e)
            {
                if (supportInsertWithoutCreateTable)
                {
                    try
                    {
                        array = this.BuildColumnInfo(insert.GetColumns());
                    }
                    catch (Exception)
                    {
                        // The original metadata error is rethrown, not the fallback's error.
                        throw e;
                    }
                }
                else
                {
                    throw e;
                }
            }
            // info[k] lines up with column k only when each insert column matches exactly one
            // metadata entry.
            EvdeFen.Sql.ColumnInfo[] info = MatchColumnInfo(columns, array);
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression[]> values = insert.GetValues();
            dEB builder = new dEB();
            EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
            builder.lT("INSERT INTO ").lT(this.dhz.GetFullName()).lT(" (").lT(sqlBuilder.BuildColumns(columns)).lT(") VALUES (");
            for (int i = 0; i < columns.Size(); i++)
            {
                if (i != 0)
                {
                    builder.lT(", ");
                }
                builder.lT("@" + columns.Get(i).GetColumnName());
            }
            builder.lT(")");
            EvdeFen.Sql.SqlParser query = EvdeFen.Sql.SqlParser.Parse(builder.ToString());
            int num = 0;
            int num2 = values.Size();
            for (int j = 0; j < num2; j++)
            {
                EvdeFen.Sql.QueryParameterCollection queryParameterCollection = new EvdeFen.Sql.QueryParameterCollection(num2);
                EvdeFen.Sql.SqlExpression[] array2 = values.Get(j);
                for (int k = 0; k < array2.Length; k++)
                {
                    object originalValue = array2[k].Evaluate().GetOriginalValue();
                    // Parameter k takes column k's name and type, so a value row needs no more
                    // expressions than there are columns.
                    queryParameterCollection.Add(new EvdeFen.Sql.QueryParameter(columns.Get(k).GetColumnName(), info[k].GetDataType(), originalValue));
                }
                batchManager.AddBatch(query, queryParameterCollection);
                // Each row is released from the statement once queued, and the list is cleared
                // afterwards, so the insert's values are consumed by this call.
                values.Set(j, null);
                if (preBuildBatchParameters)
                {
                    queryParameterCollection.Clear();
                }
            }
            values.Clear();
            try
            {
                // A null result array adds nothing, so the count stays 0. The first entry with a
                // batch error is thrown, and counts for entries after it are not added.
                int[] array3 = batchManager.ExecuteBatch();
                if (array3 != null)
                {
                    for (int l = 0; l < array3.Length; l++)
                    {
                        Exception batchError = batchManager.GetBatchError(l);
                        if (batchError == null)
                        {
                            num += array3[l];
                        }
                        else
                        {
                            throw batchError;
                        }
                    }
                }
            }
            finally
            {
                // Clearing in finally leaves the manager empty even when execution or a batch
                // error throws.
                batchManager.ClearBatch();
            }
            return new TIB(this.d, null).j(num).j();
        }

        /// <summary>
        /// Stages the rows in a cache table registered under dhz with the matched column info, then
        /// copies them in one INSERT ... SELECT through ExecuteWithResultInfo. The finally block
        /// removes the staged table with W and then calls y on the cache, whether or not the copy
        /// succeeds.
        /// </summary>
        private EvdeFen.Sql.IResultSet ExecuteBulk()
        {
            EvdeFen.Sql.SqlInsertStatement insert = c.GetInsert();
            EvdeFen.Sql.SqlTable table = this.dhz;
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = insert.GetColumns();
            oYk cache = this.d.XN();
            ogQ valueConverter = this.d.Xb();
            EvdeFen.Sql.ColumnInfo[] array = null;
            try
            {
                array = GetColumnMetadata(PB());
            }
            catch (Exception e)
            {
                if (supportInsertWithoutCreateTable)
                {
                    try
                    {
                        array = this.BuildColumnInfo(insert.GetColumns());
                    }
                    catch (Exception)
                    {
                        throw e;
                    }
                }
                else
                {
                    throw e;
                }
            }
            try
            {
                cache.A(table, MatchColumnInfo(insert.GetColumns(), array));
                dQh columnIndexes = new dQh();
                int num = 0;
                
                foreach (EvdeFen.Sql.SqlColumn current in columns)
                {
                    // Names are lower-cased, so each record's name-to-position map is
                    // case-insensitive in effect. Position follows the insert column order.
                    columnIndexes.i(current.GetColumnName().ToLower(), num++);
                }
                
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression[]> values = insert.GetValues();
                for (int i = 0; i < values.Size(); i++)
                {
                    EvdeFen.Sql.SqlExpression[] array2 = values.Get(i);
                    dQo row = new dQo();
                    for (int j = 0; j < array2.Length; j++)
                    {
                        // Only literal value expressions add a cell. Any other expression kind
                        // adds nothing, shifting later cells one position left.
                        if (array2[j] is EvdeFen.Sql.SqlValueExpression)
                        {
                            EvdeFen.Sql.SqlValue sqlValue = array2[j].Evaluate();
                            if (EvdeFen.Sql.SqlValueType.NULL == sqlValue.GetValueType())
                            {
                                // SQL NULL becomes the null representation from Tok.XN for the
                                // lazily computed null value type. Other values go through the
                                // converter from d.Xb.
                                row.Add(Tok.XN(null, this.GetNullValueType()));
                            }
                            else
                            {
                                row.Add(valueConverter.Dy(sqlValue.GetOriginalValue()));
                            }
                        }
                    }
                    ENI record = TFk.A();
                    record.hg(true);
                    record.hJ(columnIndexes);
                    record.hf(row);
                    cache.Q(table, record);
                }
                return this.ExecuteWithResultInfo(EvdeFen.Sql.SqlParser.Parse(this.BuildInsertFromTempTable(columns, null)), null);
            }
            finally
            {
                cache.W(table);
                cache.y();
            }
        }

        /// <summary>
        /// Runs one parameterized INSERT per value row and sums the rows each reports. Unlike the
        /// other paths, MatchColumnInfo sits inside the try, so its failure also triggers the
        /// fallback, and the fallback info is used unmatched in insert column order.
        /// </summary>
        private EvdeFen.Sql.IResultSet ExecuteMultiple()
        {
            EvdeFen.Sql.SqlInsertStatement insert = c.GetInsert();
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = insert.GetColumns();
            EvdeFen.Sql.ColumnInfo[] array = null;
            try
            {
                array = MatchColumnInfo(columns, GetColumnMetadata(PB()));
            }
            catch (Exception e)
            {
                if (supportInsertWithoutCreateTable)
                {
                    try
                    {
                        array = this.BuildColumnInfo(columns);
                    }
                    catch (Exception)
                    {
                        throw e;
                    }
                }
                else
                {
                    throw e;
                }
            }
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression[]> values = insert.GetValues();
            dEB builder = new dEB();
            EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
            builder.lT("INSERT INTO ").lT(this.dhz.GetFullName()).lT(" (").lT(sqlBuilder.BuildColumns(columns)).lT(") VALUES (");
            for (int i = 0; i < columns.Size(); i++)
            {
                if (i != 0)
                {
                    builder.lT(", ");
                }
                builder.lT("@" + columns.Get(i).GetColumnName());
            }
            builder.lT(")");
            int num = 0;
            for (int j = 0; j < values.Size(); j++)
            {
                EvdeFen.Sql.SqlExpression[] array2 = values.Get(j);
                EvdeFen.Sql.QueryParameterCollection queryParameterCollection = new EvdeFen.Sql.QueryParameterCollection();
                for (int k = 0; k < array2.Length; k++)
                {
                    object originalValue = array2[k].Evaluate().GetOriginalValue();
                    queryParameterCollection.Add(new EvdeFen.Sql.QueryParameter(columns.Get(k).GetColumnName(), array[k].GetDataType(), originalValue));
                }
                EvdeFen.Sql.IResultSet resultSet;
                resultSet = null;
                try
                {
                    // The same text is parsed again for every row, and each result set is closed
                    // after its count is read, even on failure.
                    resultSet = this.ExecuteStatement(EvdeFen.Sql.SqlParser.Parse(builder.ToString()), queryParameterCollection);
                    num += resultSet.GetRowsAffected();
                }
                finally
                {
                    if (resultSet != null)
                    {
                        resultSet.Close();
                    }
                }
            }
            return new TIB(this.d, null).j(num).j();
        }

        /// <summary>
        /// Returns metadata entries in insert column order, appending every entry whose name
        /// matches by oCm.VU. For insert columns (b, a) and metadata [a, b, c], the result is [b,
        /// a]. An unmatched column adds nothing, and duplicate matches add several entries.
        /// </summary>
        private EvdeFen.Sql.ColumnInfo[] MatchColumnInfo(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> collection1, EvdeFen.Sql.ColumnInfo[] collection2)
        {
            osa list = new osa();
            foreach (EvdeFen.Sql.SqlColumn current in collection1)
            {
                ColumnInfo[] array = collection2;
                for (int i = 0; i < array.Length; i++)
                {
                    EvdeFen.Sql.ColumnInfo info = array[i];
                    if (oCm.VU(current.GetColumnName(), info.GetColumnName()))
                    {
                        list.E(info);
                    }
                }
            }
            return list.i();
        }

        /// <summary>
        /// Types each column by evaluating its value expression. The table name fills both table
        /// fields and the column name fills both name fields, with converter.F supplying the second
        /// type value.
        /// </summary>
        private EvdeFen.Sql.ColumnInfo[] BuildColumnInfo(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> collection)
        {
            osa list = new osa();
            omU converter = this.d.bn();
            for (int i = 0; i < collection.Size(); i++)
            {
                EvdeFen.Sql.SqlColumn sqlColumn = collection.Get(i);
                EvdeFen.Sql.SqlValue sqlValue = sqlColumn.GetValueExpr().Evaluate();
                string tableName = sqlColumn.GetTableName();
                string columnName = sqlColumn.GetColumnName();
                list.E(new EvdeFen.Sql.ColumnInfo(tableName, tableName, columnName, columnName, sqlValue.GetDataType(), converter.F(sqlValue.GetDataType())));
            }
            return list.i();
        }

        private void AfterExecute()
        {
        }

        /// <summary>
        /// Skips the check when either argument is null. Otherwise it throws on the first insert
        /// column whose matching metadata entry is read-only.
        /// </summary>
        private static void CheckReadOnlyColumns(EvdeFen.Sql.SqlInsertStatement insert, EvdeFen.Sql.ColumnInfo[] columns)
        {
            if (insert == null || columns == null)
            {
                return;
            }
            foreach (EvdeFen.Sql.SqlColumn sqlColumn in insert.GetColumns())
            {
                ColumnInfo[] array = columns;
                for (int i = 0; i < array.Length; i++)
                {
                    EvdeFen.Sql.ColumnInfo columnInfo = array[i];
                    if (oCm.VU(sqlColumn.GetColumnName(), columnInfo.GetColumnName()) && columnInfo.GetIsReadonly())
                    {
                        throw oNz.C("ReadOnlyException", "Column [{0}] could not be inserted. This column is read-only.", new object[]
                        {
                            sqlColumn.GetColumnName()
                        });
                    }
                }
            }
        }
    }
}
