/*
 * Three table writers copy rows from an IResultSet into a SQL table, and each hands the row loop
 * to the inherited this.L with a prepared command and DataTable. TempTableMergeWriter loads rows
 * into a staging table built from either the source or the destination column metadata. It merges
 * into the destination only when rows were loaded, then tries to drop the staging table whether or
 * not the load succeeded. UpsertWriter sends rows through the command from J.aE, and InsertWriter
 * writes straight to the destination. Each database step runs L before, C after (passing the
 * exception on failure) and Y in a finally, all while holding the lock object from J.A().
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;

using EvdeFen.Sql;

namespace HubSpotConnector {
  internal sealed class TempTableMergeWriter : TableWriterBase {
    
    public TempTableMergeWriter(WriteContext context, ILogger logger, int mode) : base(context, logger, mode) {
    }

    #region Overrides

    /// <summary>
    /// Drives the full staging cycle: build the staging table, load it, merge it into destination,
    /// and drop it. Only the drop is inside its own catch, so a load or merge exception still
    /// propagates after being logged.
    /// </summary>
    public override WriteResult TransferRows(IResultSet source, SqlTable destination, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg) {
      WriteResult R = null;
      DbCommand DbC = null;
      SqlTable t = null;

      try {
      if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Begin to transfer rows into the table {0}.", new object[]{destination.GetFullName('[', ']')});
      // Load and merge both run while holding the J.A() lock object, so other code locking the
      // same object cannot interleave with them; the cleanup in finally takes the lock again.
      lock(J.A()) {
        // get temporary table name from condition. if not set, use default table name.
        string tempSuffix = cfg.D;
        // When Qj holds for cfg.D, the staging suffix falls back to "cdata_d_temp".
        if (StringHelper.Qj(tempSuffix)) tempSuffix = "cdata_d_temp";

        string temporaryTableName;
        // Example: schema dbo and table Contacts with the default suffix give
        // dbo_Contacts_cdata_d_temp; with no schema (per Qj) it is Contacts_cdata_d_temp.
        if (StringHelper.Qj(destination.GetSchema())) temporaryTableName = destination.GetName() + "_" + tempSuffix;
        else temporaryTableName = destination.GetSchema() + "_" + destination.GetName() + "_" + tempSuffix ;
        
        // get temporary table object
        t = SqlTable.CreateBuilder(destination.GetCatalog(), destination.GetSchema(), temporaryTableName).Build();
        t = J.Gh(t, true);
                
        // cfg.E picks custom query mode: the staging table's shape comes from the result set's own
        // metadata, not from the destination table.
        if (cfg.E) { // custom query mode. create the temporary table from the source metadata.
          // Get column metadata from resultset
          ColumnInfo[] sourceColumns = SqlOperationHelper.X(source.GetMetadata(), J);

          // create temporary table using column metadata
          try {
            SqlOperationHelper.L(J, true, cfg.n, w);
            t = this.CreateTemporaryTable(t, sourceColumns, cfg);
            SqlOperationHelper.C(J, true, cfg.n, w);
          } catch (Exception ex) {
            SqlOperationHelper.C(J, true, cfg.n, w, ex);
            throw;
          } finally {
            SqlOperationHelper.Y(J, true);
          }
          if (w != null) w.Log(WriteContext.G, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "The temporary table {0} was created by source metadata. ", new object[]{t.GetFullName('[', ']')});
          
          // insert data to temporary table
          DbC = this.CreateUpsertCommand(t, sourceColumns, this.CreateIdentityMap(sourceColumns), out DataTable dta, cfg);
          
          // Get Command Before Insert
          WriteOptions acfg = cfg.B();
          // A negative t in the options passed to the loop is replaced by J times 500; for example
          // J = 4 gives 2000.
          if (acfg.t < 0) acfg.t = acfg.J * 500;
          // ber must be assigned before the loop at this.L runs, because the overridden WriteBatch
          // reads it to choose bulk copy or the base adapter path.
          ber = J.CreateBulkCopy(cfg.bfw, cfg.J);
          if (ber != null) {
            ber.SetDestinationTable(t);
            ber.SetColumnMappings(sourceColumns);
            if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Use the BulkCopy mode to insert data to temporary table {0}", new object[]{ber.GetDestinationTableName()});
          }
          try {
            SqlOperationHelper.L(J, false, cfg.n, w);
            // GU and Gf bracket the load, and Gf sits in a finally so it runs even when the load
            // throws.
            try {
              J.GU(t, cfg);
              R = this.L(DbC, dta, source, sourceColumns, this.CreateIdentityMap(sourceColumns), acfg);
            } finally {
              J.Gf(t, cfg);
            }
            SqlOperationHelper.C(J, false, cfg.n, w);
          } catch (Exception ex) {
            SqlOperationHelper.C(J, false, cfg.n, w, ex);
            throw;
          } finally {
            SqlOperationHelper.Y(J, true);
          }

        } else {
          // general mode. create the temporary table from the destination metadata.
          try {
            SqlOperationHelper.L(J, true, cfg.n, w);
            // General mode: J.ah derives the staging table from destination, and the caller's
            // columns and columnMap are reused for loading.
            t = J.ah(destination, t, true, cfg);
            SqlOperationHelper.C(J, true, cfg.n, w);
          } catch (Exception ex) {
            SqlOperationHelper.C(J, true, cfg.n, w, ex);
            throw;
          } finally {
            SqlOperationHelper.Y(J, true);
          }
          if (w != null) w.Log(WriteContext.G, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "The temporary table {0} was created by destination metadata. ", new object[]{t.GetFullName('[', ']')});
          
          // insert data to temporary table
          DbC = this.CreateUpsertCommand(t, columns, columnMap, out DataTable dta, cfg);
          
          // Get Command Before Insert
          WriteOptions acfg = cfg.B();
          if (acfg.t < 0) acfg.t = acfg.J * 500;
          ber = J.CreateBulkCopy(cfg.bfw, cfg.J);
          if (ber != null) {
            ber.SetDestinationTable(t);
            // The bulk copy mappings come from SqlOperationHelper.s applied to columns and
            // columnMap, the same pair the insert command was built from.
            ber.SetColumnMappings(SqlOperationHelper.s(columns, columnMap));
            if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Use the BulkCopy mode to insert data to temporary table {0}", new object[]{ber.GetDestinationTableName()});
          }
          try {
            SqlOperationHelper.L(J, false, cfg.n, w);
            try {
              J.GU(t, cfg);
              R = this.L(DbC, dta, source, columns, columnMap, acfg);
            } finally {
              J.Gf(t, cfg);
            }
            SqlOperationHelper.C(J, false, cfg.n, w);
          } catch (Exception ex) {
            SqlOperationHelper.C(J, false, cfg.n, w, ex);
            throw;
          } finally {
            SqlOperationHelper.Y(J, true);
          }
        }
        if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "{0} row(s) is inserted into the temporary table {1}", new object[]{R == null ? "0" : R.V + "", t.GetFullName('[', ']')});
        // A null result or a count of zero or less skips the merge; the staging table is still
        // dropped in the finally below.
        if (R == null || R.V <= 0) {
          // Do nothing. No changes in source table.
          if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "No changes found in source table. Skip merging rows.", new object[0]);
        } else {
          // The flag from ShouldMerge is what the merge step passes to L and C.
          bool hg = this.ShouldMerge(cfg);
          try {
            SqlOperationHelper.L(J, hg, cfg.n, w);

            MergeIntoTarget(t, destination, cfg);

                SqlOperationHelper.C(J, hg, cfg.n, w);
            } catch (Exception ex) {
                SqlOperationHelper.C(J, hg, cfg.n, w, ex);
                throw;
            } finally {
                SqlOperationHelper.Y(J, true);
            }
          if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Merge rows from table {0} to {1}", new object[]{t.GetFullName('[', ']'), destination.GetFullName('[', ']')});
        }
      }
      if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "{0} row(s) is inserted/updated into the table {1}.", new object[]{(R == null ? "0" : R.V + ""), destination.GetFullName('[', ']')});

      } catch (Exception ex) {
        if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Unable to transfer rows. " + StringHelper.kP(ex), new object[0]);
        throw;
      } finally {
        // t is still null only if a failure happened before the staging table object was built;
        // otherwise a drop is attempted. A drop failure is logged and swallowed so it cannot
        // replace an exception already in flight.
        if (t != null) lock(J.A()) {
          try {
            try {
              SqlOperationHelper.L(J, true, cfg.n, w);

              SqlOperationHelper.m(J, t);
                  SqlOperationHelper.C(J, true, cfg.n, w);
              } catch (Exception ex) {
                  SqlOperationHelper.C(J, true, cfg.n, w, ex);
                  throw;
              } finally {
                  SqlOperationHelper.Y(J, true);
              }
            if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "The temporary table {0} is deleted.", new object[]{t.GetFullName('[', ']')});
          } catch (Exception ex) {
            if (w != null) w.Log(WriteContext.G, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Unable to delete the temporary table: {0}. Error: {1}", new object[]{t.GetFullName('[', ']'), StringHelper.kP(ex)});
          }
        }
        // The command is disposed after the staging cleanup, on both the success and failure
        // paths.
        if (DbC != null) {
          DbC.Dispose();
        }
      }

      // Callers never get null; an empty WriteResult stands in when no rows were written.
      if (R == null) R = new WriteResult();
      return R;
    }

    protected internal override string BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg ) {
      SqlCollection<SqlColumn> columnList = new SqlCollection<SqlColumn>();
      for (int i = 0; i < columns.Length; i++) {
      if (columnMap[i] == -1) // if value is null.
        continue;
        // The column name comes from columns[columnMap[i]], so columnMap maps each source position
        // to a destination column index.
        columnList.Add(new SqlGeneralColumn(columns[columnMap[i]].GetColumnName(), new SqlValueExpression("@p" + (i + 1 ))));
      }
      SqlInsertStatement insertQuery = new SqlInsertStatement(null);
      insertQuery.SetTable(table);
      insertQuery.SetColumns(columnList);
      string query = J.MS(insertQuery);
      return query;
    }

    /// <summary>
    /// With ber set, the batch goes through bulk copy inside the caller's transaction instead of
    /// the adapter.
    /// </summary>
    protected internal override WriteResult WriteBatch(DbDataAdapter adapter, DbTransaction transaction, DataTable table) {
      // if connector does not support bulkcopymode return previous method.
      if (ber == null) return base.WriteBatch(adapter, transaction, table);
      try {  // Bulk Copy Mode
        WriteResult result;
        result = new WriteResult();
        ber.SetTransaction(transaction);
        ber.WriteToServer(table);
        // The count is read from table.Rows before the finally clears it.
        result.V = table.Rows.Count;
        return result;
      } finally {
        // Rows are cleared even when WriteToServer throws, so the same DataTable starts each batch
        // empty.
        table.Rows.Clear();
      }
    }

    /// <summary>
    /// Rows go into the DataTable as given, with values in the table's column order.
    /// </summary>
    protected internal override void AddRow(DataTable table, object[] values) {
      table.Rows.Add(values);
    }

    #endregion Overrides

    protected internal bool ShouldMerge(WriteOptions cfg) {
        bool merge = false;

      return merge;
    }

    /// <summary>
    /// cfg.b always raises an exception here; otherwise the merge from the staging table into
    /// target is delegated to J.aI.
    /// </summary>
    protected internal void MergeIntoTarget(SqlTable source, SqlTable target, WriteOptions cfg) {
      if (cfg.b) throw new Exception("History mode is no longer supported in Replicate version 1");
      else J.aI(source, target , cfg);
    }

    /// <summary>
    /// Recreates the staging table from the given column metadata. A failure in the pre-drop step
    /// is only logged, so creation is still attempted.
    /// </summary>
    private SqlTable CreateTemporaryTable(SqlTable t, ColumnInfo[] columns, WriteOptions cfg) {
      
        try {
          // m is called only when o holds for t.
          if (SqlOperationHelper.o(J, t)) SqlOperationHelper.m(J, t);
          if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "The temporary table {0} was dropped.", new object[]{t.GetFullName('[', ']')});
        } catch (Exception) {
          if (w != null) w.Log(WriteContext.G, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "Unable to drop the temporary table {0}.", new object[]{t.GetFullName('[', ']')});
        }

      // When cfg.T is set, the text from J.MW(false) is passed to table creation; otherwise an
      // empty string is passed.
      SqlOperationHelper.C(J, t, columns, cfg.T ? J.MW(false) : "", null, cfg);
      if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Temporary Table Mode]"), "The temporary table {0} was created.", new object[]{t.GetFullName('[', ']')});


      return t;
    }

    /// <summary>
    /// Returns {0, 1, …, n-1}; for example, three columns give {0, 1, 2}.
    /// </summary>
    private int[] CreateIdentityMap(ColumnInfo[] columns) {
      int[] map = new int[columns.Length];
      for (int i = 0; i < columns.Length; i++) map[i] = i;
      return map;
    }
  }



    /// <summary>
    /// Sends rows through a command prepared by J.aE. It does not assign ber, so batching follows
    /// the inherited WriteBatch.
    /// </summary>
    internal sealed class UpsertWriter : TableWriterBase {
        
        public UpsertWriter(WriteContext context, ILogger logger, int mode) : base(context, logger, mode) {
        }
        
        #region Overrides
        
        /// <summary>
        /// Unlike the staging writer, a negative t becomes 0 here. The whole load runs under the
        /// J.A() lock, and the command is disposed in the outer finally.
        /// </summary>
        public override WriteResult TransferRows(IResultSet source, SqlTable destination, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg) {
            WriteResult R;
            DbCommand DbC = null;
            try {
                lock(J.A()) {
                    DbC = this.CreateUpsertCommand(destination, columns, columnMap, out DataTable dta, cfg);
                    
                    // Get Command Before Insert
                    WriteOptions acfg = cfg.B();
                    if (acfg.t < 0) acfg.t = 0;
                     
                    try {
                        SqlOperationHelper.L(J, false, cfg.n, w);
                        try {
                          // Gf runs in a finally, so it follows GU even when the load throws.
                          J.GU(destination, cfg);
                          R = this.L(DbC, dta, source, columns, columnMap, acfg);
                        } finally {
                          J.Gf(destination, cfg);
                        }
                        SqlOperationHelper.C(J, false, cfg.n, w);
                    } catch(Exception ex) {
                        SqlOperationHelper.C(J, true, cfg.n, w, ex);
                        throw;
                    } finally {
                        SqlOperationHelper.Y(J, true);
                    }
                }
            } finally {
                if (DbC != null) {
                    DbC.Dispose();
                }
            }
            // A null result from the loop is turned into an empty WriteResult.
            if (R == null) R = new WriteResult();
            return R;
        }
        
        /// <summary>
        /// Returns no SQL text; the command comes from the CreateUpsertCommand override instead.
        /// </summary>
        protected internal override string BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg )
        {
            return null;
        }

        /// <summary>
        /// dta is produced by J.aE together with the command and is the table that this.L fills
        /// with rows.
        /// </summary>
        protected internal override DbCommand CreateUpsertCommand(SqlTable t, ColumnInfo[] columns, int[] columnMap, out DataTable dta, WriteOptions cfg)
        {
            if (w != null) w.Log(4, LogModule.JJ.WithConnId(J.GetUserConnectionId()), "Preparing upsert statement.", new object[0]);
            DbCommand command = J.aE(t, columns, columnMap, out dta);
            return command;
        }
        
        protected internal override void AddRow(DataTable table, object[] values) {
            // Row insertion is delegated to J.GM rather than a plain Rows.Add.
            J.GM(table, values);
        }
        
        #endregion Overrides
    }

  /// <summary>
  /// Writes rows straight into the destination without staging. It uses bulk copy when
  /// J.CreateBulkCopy returns an object, and the adapter path otherwise.
  /// </summary>
  internal sealed class InsertWriter : TableWriterBase {
    
    public InsertWriter(WriteContext context, ILogger logger, int mode) : base(context, logger, mode) {
    }
    
    #region Overrides
    
    public override WriteResult TransferRows(IResultSet source, SqlTable destination, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg) {
      WriteResult R;
      DbCommand DbC = null;

      try {
        lock(J.A()) {
          DbC = this.CreateUpsertCommand(destination, columns, columnMap, out DataTable dta, cfg);
          
          // Get Command Before Insert
          WriteOptions acfg = cfg.B();
          // A negative t becomes 0 in the options handed to the row loop.
          if (acfg.t < 0) acfg.t = 0;
             
          // ber is set before the loop so the WriteBatch override can take the bulk copy path.
          ber = J.CreateBulkCopy(cfg.bfw, cfg.J);
          if (ber != null) {
            ber.SetDestinationTable(destination);
            ber.SetColumnMappings(SqlOperationHelper.s(columns, columnMap));
            if (w != null) w.Log(WriteContext.bcn, LogModule.I.WithConnId(J.GetUserConnectionId()).WithCode("[Insert Mode]"), "Use the BulkCopy mode to insert data to table {0}", new object[]{ber.GetDestinationTableName()});
          }

          try {
            SqlOperationHelper.L(J, false, cfg.n, w);
            try {
              J.GU(destination, cfg);
              R = this.L(DbC, dta, source, columns, columnMap, acfg);
            } finally {
              J.Gf(destination, cfg);
            }
                SqlOperationHelper.C(J, false, cfg.n, w);
          } catch (Exception ex) {
                SqlOperationHelper.C(J, true, cfg.n, w, ex);
                throw;
          } finally {
                SqlOperationHelper.Y(J, true);
          }
        }
      } finally {
        if (DbC != null) {
          DbC.Dispose();
        }
      }
      if (R == null) R = new WriteResult();
      return R;
    }
    protected internal override string BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg )
    {
      SqlCollection<SqlColumn> columnList = new SqlCollection<SqlColumn>();
      for (int i = 0; i < columns.Length; i++) {
      if (columnMap[i] == -1) // if value is null.
        continue;
        columnList.Add(new SqlGeneralColumn(columns[columnMap[i]].GetColumnName(), new SqlValueExpression("@p" + (i + 1 ))));
      }
      SqlInsertStatement insertQuery = new SqlInsertStatement(null);
      insertQuery.SetTable(table);
      insertQuery.SetColumns(columnList);
      string query = J.MS(insertQuery);
      return query;
    }
    /// <summary>
    /// Bulk copy uses the caller's transaction, and the DataTable is emptied in the finally for the
    /// next batch.
    /// </summary>
    protected internal override WriteResult WriteBatch(DbDataAdapter adapter, DbTransaction transaction, DataTable table) {
      // if connector does not support bulkcopymode return previous method.
      if (ber == null) return base.WriteBatch(adapter, transaction, table);
      try {  // Bulk Copy Mode
        WriteResult result;
        result = new WriteResult();
        ber.SetTransaction(transaction);
        ber.WriteToServer(table);
        result.V = table.Rows.Count;
        return result;
      } finally {
        table.Rows.Clear();
      }
    }

    /// <summary>
    /// Values are added in the DataTable's column order with no conversion.
    /// </summary>
    protected internal override void AddRow(DataTable table, object[] values) {
      table.Rows.Add(values);
    }
    
    #endregion Overrides
  }
}
