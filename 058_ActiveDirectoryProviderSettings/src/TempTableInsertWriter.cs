/*
 * Loads transferred rows into a staging table beside the target table, then moves them into the
 * target in one step. Transfer names and recreates the staging table and fills it with
 * TransferRows, using either a bulk copier from the host or the insert command from
 * CreateInsertCommand. It then copies or renames the staging table into the target and drops
 * whatever staging table remains. CommitBatch and AddRow override base-class hooks, and
 * CommitBatch switches to the bulk copier whenever Transfer set one. Each database phase is
 * bracketed by SqlTableHelper.Y, then K on success or A on failure with a rethrow.
 */
using System;
using System.Linq;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Inserts rows into a temporary table first and then moves them into the target table.
  /// </summary>
  /// 
  internal sealed class TempTableInsertWriter : BulkTransferBase {

    public TempTableInsertWriter(SqlExecutionContext context, EvdeFen.Sql.ILogger logger, int setting) : base(context, logger, setting) {
    }

    public override WriteResult Transfer(EvdeFen.Sql.IResultSet source, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {

      WriteResult result;

      System.Data.Common.DbCommand dbCommand = null;

      // When StringUtilities.og reports options.egt as empty, the staging suffix falls back to
      // "evdefen_d_temp".
      string tempTableName = options.egt;
      if (StringUtilities.og(tempTableName)) {
        tempTableName = "evdefen_d_temp";
      }

      // Staging name example: schema empty, table "Users" gives "Users_evdefen_d_temp"; schema
      // "dbo" gives "dbo_Users_evdefen_d_temp", kept in the same catalog and schema as the
      // target.
      EvdeFen.Sql.SqlTable newTable = null;
      if (StringUtilities.og(table.GetSchema())) {
        newTable = new EvdeFen.Sql.SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_" + tempTableName);
      } else {
        newTable = new EvdeFen.Sql.SqlTable(table.GetCatalog(), table.GetSchema(), table.GetSchema() + "_" + table.GetName() + "_" + tempTableName);
      }

      // Any failure below is logged once more here and rethrown; finally disposes the insert
      // command on both success and failure.
      try {

        if (Logger != null) {
          Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Begin to transfer rows into the table {0}.",
            new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
        }

        // The create, fill and move phases all run under one lock on the object from Host.oN().
        lock (Host.oN()) {

          try { 
            SqlTableHelper.Y(Host, true, options.f, Logger);
            // dropExisting is true, so a staging table of the same name is removed before it is
            // created again.
            newTable = CreateTempTable(newTable, columns, true, options);
            SqlTableHelper.K(Host, true, options.f, Logger);
          } catch (Exception) {
            SqlTableHelper.A(Host, true, options.f, Logger);
            throw;
          }


          System.Data.DataTable dataTable;
          // CreateInsertCommand also returns dataTable, the row buffer that AddRow fills and
          // CommitBatch empties.
          dbCommand = CreateInsertCommand(newTable, columns, columnMap, out dataTable, options);

          // batchOptions comes from options.A() and a negative R is clamped to 0, so R = -5
          // becomes 0 before TransferRows sees it.
          WriteOptions batchOptions = options.A();
          if (batchOptions.R < 0) {
            batchOptions.R = 0;
          }

          // Host.Qr may return null; in that case CommitBatch falls back to the base batch commit
          // through the insert command.
          this.BulkCopier = Host.Qr(options);

          if (this.BulkCopier != null) {

            this.BulkCopier.Qf(newTable);

            // The copier's column mapping is derived from columns and columnMap by
            // SqlTableHelper.e.
            this.BulkCopier.Qu(SqlTableHelper.e(columns, columnMap));

            if (Logger != null) {
              Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Use the BulkCopy mode to insert data to temporary table {0}",
                new string[] { this.BulkCopier.wS(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }
          }

          try { 
            // The fill phase passes false to Y, K and A, while the create and move phases pass
            // true.
            SqlTableHelper.Y(Host, false, options.f, Logger);
            try { 
              // Qt and Qc bracket the fill, and Qc sits in finally so it runs even when
              // TransferRows throws.
              Host.Qt(newTable);
                result = TransferRows(dbCommand, dataTable, source, columns, columnMap, batchOptions);
            } finally {
              Host.Qc(newTable);
            }
            SqlTableHelper.K(Host, false, options.f, Logger);
          } catch (Exception) {
            SqlTableHelper.A(Host, false, options.f, Logger);
            throw;
          }

          // result may be null here, and the log then reports 0 rows.
          if (Logger != null) {
            Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "{0} row(s) is inserted into the temporary table {1}",
              new string[] { result == null ? "0" : result.P + "", newTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }

          try { 
            // Move phase: the rows go into the target, and then the staging table is removed
            // within the same Y/K bracket.
            SqlTableHelper.Y(Host, true, options.f, Logger);
            CopyToTargetTable(newTable, table, source.GetMetadata(), options);
            if (Logger != null) {
              Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "{0} row(s) is inserted into the table {1}.",
                new string[] { result == null ? "0" : result.P + "", table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }

            if (newTable != null) {
              try {
                // The existence check matters after the rename branch of CopyToTargetTable, where
                // the staging name no longer refers to a table.
                if (SqlTableHelper.A(Host, newTable)) {
                  SqlTableHelper.d(Host, newTable);
                }
                if (Logger != null) {
                  Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} is deleted.",
                    new string[] { newTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                }
              } catch (Exception dropEx) {
                if (Logger != null) {
                  Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Unable to delete the temporary table: {0}. Error: {1}",
                  new string[] { newTable.GetFullName('[', ']'), StringUtilities.eL(dropEx), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                  }
              }
            }
            SqlTableHelper.K(Host, true, options.f, Logger);
          } catch (Exception) {
            SqlTableHelper.A(Host, true, options.f, Logger);
            throw;
          }
        }
      } catch (Exception ex) {
        if (Logger != null) {
          Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] [Insert Temporary Table Mode] ", "Unable to transfer rows. " + StringUtilities.eL(ex), "SQL ", "Bulk  ");
        }
        throw;
      } finally {
        if (dbCommand != null) {
          dbCommand.Dispose();
        }
      }

      // A null result from TransferRows is replaced by an empty WriteResult, so callers always get
      // an object.
      if (result == null) {
        result = new WriteResult();
      }

      return result;
    }

    /// <summary>
    /// Builds the parameterized INSERT statement for the selected columns of a table.
    /// </summary>
    /// <param name="table">Table</param>
    /// <param name="columns">Columns of the table</param>
    /// <param name="columnMap">Index of the selected columns</param>
    /// <param name="options">Write options</param>
    /// <returns>Query as a string</returns>
    /// 
    protected internal override string BuildInsertSql(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {

      // Parameters are numbered by position n+1, not by column index, and skipped entries leave
      // gaps. Example: columnMap {2, -1, 0} binds columns[2] to @p1 and columns[0] to @p3.
      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCol = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
      for (int n = 0; n < columns.Length; n++) {
        if (columnMap[n] != -1) {
          sqlCol.Add(new EvdeFen.Sql.SqlGeneralColumn(columns[columnMap[n]].GetColumnName(), new EvdeFen.Sql.SqlValueExpression("@p" + (n + 1))));
        }
      }

      EvdeFen.Sql.SqlInsertStatement insertStatement = new EvdeFen.Sql.SqlInsertStatement(null);
      insertStatement.SetTable(table);
      insertStatement.SetColumns(sqlCol);

      // The statement text is rendered by the host through hZ.
      return Host.hZ(insertStatement); 
    }

    /// <summary>
    /// Without a bulk copier the base class commits the batch; otherwise the batch goes through the
    /// copier under the given transaction.
    /// </summary>
    protected internal override WriteResult CommitBatch(System.Data.Common.DbDataAdapter adapter, System.Data.Common.DbTransaction transaction, System.Data.DataTable dataTable) {

      if (this.BulkCopier == null) {
        return base.CommitBatch(adapter, transaction, dataTable);
      }

      try {
        WriteResult result = new WriteResult();
        BulkCopier.Qv(transaction);
        BulkCopier.QJ(dataTable);
        // The count is read before the finally block clears the buffer, so a batch of 500 rows
        // reports 500.
        result.P = dataTable.Rows.Count;
        return result;
      } finally {
        // Rows are cleared in finally, so the next batch starts empty even when the write fails.
        dataTable.Rows.Clear();
      }
    }

    /// <summary>
    /// Each values array becomes one buffered row, in the column order that CreateInsertCommand
    /// gave the DataTable.
    /// </summary>
    protected internal override void AddRow(System.Data.DataTable dataTable, object[] values) {
      dataTable.Rows.Add(values);
    }

    /// <summary>
    /// Creates the temporary table with the given columns.
    /// </summary>
    /// <param name="table">Temporary table to create</param>
    /// <param name="columns">Columns to use</param>
    /// <param name="dropExisting">Whether or not to drop table if exists</param>
    /// <param name="options">Write options</param>
    /// <returns>The created table (same as <paramref name="table"/>)</returns>
    
    private EvdeFen.Sql.SqlTable CreateTempTable(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, bool dropExisting, WriteOptions options) {

      // Try to drop the table if exists
      if (dropExisting) {
        // A failed drop is only logged as a warning, and creation of the table still goes ahead.
        try {
          if (SqlTableHelper.A(this.Host, table)) {
            SqlTableHelper.d(this.Host, table);
          }
          if (Logger != null) {
            Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} was dropped.",
              new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }
        } catch (Exception) {
          if (Logger != null) {
            Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Unable to drop the temporary table {0}.",
              new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }
        }
      }

      // Create the table
      Options.O(table, columns, options);

      if (Logger != null) {
        Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} was created.",
          new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
      }

      // The same table instance is returned, and Transfer assigns it back to newTable.
      return table;
    }

    /// <summary>
    /// Moves the rows of table <paramref name="source"/> into table <paramref name="target"/>: copies them when the target exists, otherwise renames the source to the target.
    /// </summary>
    /// <param name="source">The source table, i.e. Service_TEMP</param>
    /// <param name="target">The target table, i.e. Service</param>
    /// <param name="columns">The columns of the transferred rows</param>
    /// <param name="options">Write options</param>
    
    private void CopyToTargetTable(EvdeFen.Sql.SqlTable source, EvdeFen.Sql.SqlTable target, EvdeFen.Sql.ColumnInfo[] columns, WriteOptions options) {
      
      // A failing column lookup is treated the same as a missing target table.
      EvdeFen.Sql.ColumnInfo[] columnInfo;
      try {
        columnInfo = this.Host.GetColumns(target.GetCatalog(), target.GetSchema(), target.GetName(), null);
      } catch (Exception) {
        columnInfo = null;
      }
      
      // The target only counts as present when the lookup returned at least one column.
      bool containsDestTable = (columnInfo != null && columnInfo.Length > 0);

      if (containsDestTable) {
        // When both option checks pass, the target is dropped and the rename path is taken.
        // Otherwise the other pair of checks may truncate the target, which keeps its schema and
        // stays on the copy path.
        if (options.A(1) && options.m(1)) {
          SqlTableHelper.d(this.Host, target);
          containsDestTable = false;
          if (Logger != null) {
            Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Drop table {0}",
              new string[] { target.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }
        } else if (options.A(2) && options.k(1)) {
          SqlTableHelper.I(this.Host, target);
          if (Logger != null) {
            Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Truncate table {0}",
              new string[] { target.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }
        }
      }

     // Copy into an existing table, otherwise rename the temporary table.
     if (containsDestTable) {
       // Options.I receives both the incoming columns and the target's current columnInfo, and
       // only runs when options.A(1) holds.
       if (options.A(1)) {
         Options.I(target, columns, columnInfo, options);
       }

       if (Logger != null) {
         Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Ensure the schema for the table {0}",
           new string[] { target.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
       }

       // Rows are copied from the staging table into the existing target by SqlTableHelper.X, and
       // the staging table is dropped afterwards in Transfer.
       SqlTableHelper.X(this.Host, source, target);

       if (Logger != null) {
        Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Copy table rows from table {0} to {1}",
          new string[] { source.GetFullName('[', ']'), target.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
       }
     } else {
       // With no usable target, SqlTableHelper.q renames the staging table so it becomes the
       // target, and no rows are copied.
       SqlTableHelper.q(this.Host, source, target);
       if (Logger != null) {
        Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Rename table {0} to {1}",
          new string[] { source.GetFullName('[', ']'), target.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
       }
     }
    }
  }
}
