/*
 * Writes the rows of a result set into a table through a parameterized INSERT command. When
 * Host.Qr returns a bulk copier for the options, batch commits switch to that copier. Transfer
 * builds the command and a buffer DataTable with CreateInsertCommand, points the copier at the
 * table and its mapped columns, and hands the rows to TransferRows. AddRow appends a row to the
 * buffer, and CommitBatch sends a filled buffer through the copier or, without one, the base
 * implementation. All of it runs under a lock on Host.oN(), and the command is disposed whether
 * the transfer succeeds or throws.
 */
using System;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Inserts rows into a table, using the bulk copy mode where the host provides it.
  /// </summary>
  /// 
  internal sealed class BulkInsertWriter : BulkTransferBase {

    public BulkInsertWriter(SqlExecutionContext context, EvdeFen.Sql.ILogger logger, int setting) : base(context, logger, setting) {
    }

    public override WriteResult Transfer(EvdeFen.Sql.IResultSet source, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {

      WriteResult result;

      System.Data.Common.DbCommand dbCommand = null;
      try { 
      lock (Host.oN()) {
      
        System.Data.DataTable dataTable;
        dbCommand = CreateInsertCommand(table, columns, columnMap, out dataTable, options);

        // The batch settings come from options.A(), and a negative R there is raised to 0: R = -1
        // becomes 0, while R = 500 is kept.
        WriteOptions batchOptions = options.A();
        if (batchOptions.R < 0) {
          batchOptions.R = 0;
        }

        // BulkCopier stays null when Host.Qr gives none, and CommitBatch checks for exactly that
        // to fall back to the base path.
        this.BulkCopier = Host.Qr(options);

        if (this.BulkCopier != null) {

          this.BulkCopier.Qf(table);

          this.BulkCopier.Qu(SqlTableHelper.e(columns, columnMap));

          if (Logger != null) {
            Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Insert Mode] ", "Use the BulkCopy mode to insert data to table {0}", new string[] { this.BulkCopier.wS(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }
        }

        // Host.Qt and Host.Qc bracket TransferRows in try/finally, so Qc runs for the table even
        // when a row fails. The exception then reaches the catch, which calls SqlTableHelper.A and
        // rethrows.
        try { 
          SqlTableHelper.Y(Host, false, options.f, Logger);
          try { 
            Host.Qt(table);
            result = TransferRows(dbCommand, dataTable, source, columns, columnMap, batchOptions);
          } finally {
            Host.Qc(table);
          }
          SqlTableHelper.K(Host, false, options.f, Logger);
        } catch (Exception) {
          SqlTableHelper.A(Host, true, options.f, Logger);
          throw;
        }
      }
      } finally {
        if (dbCommand != null) {
          dbCommand.Dispose();
        }
      }
      // Only TransferRows assigns result, so replacing a null with an empty WriteResult means a
      // caller that gets a return value never gets null.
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

      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCol = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
      // Parameters are numbered by position n plus one, not by the mapped index. With columnMap
      // {2, -1, 0}, columns[2] gets @p1, columns[0] gets @p3 and @p2 is unused. columnMap must be
      // at least as long as columns.
      for (int n = 0; n < columns.Length; n++) {
        if (columnMap[n] != -1) {
          sqlCol.Add(new EvdeFen.Sql.SqlGeneralColumn(columns[columnMap[n]].GetColumnName(), new EvdeFen.Sql.SqlValueExpression("@p" + (n + 1))));
        }
      }

      EvdeFen.Sql.SqlInsertStatement insertStatement = new EvdeFen.Sql.SqlInsertStatement(null);
      insertStatement.SetTable(table);
      insertStatement.SetColumns(sqlCol);

      return Host.hZ(insertStatement); 
    }

    protected internal override WriteResult CommitBatch(System.Data.Common.DbDataAdapter adapter, System.Data.Common.DbTransaction transaction, System.Data.DataTable dataTable) {

      if (this.BulkCopier == null) {
        return base.CommitBatch(adapter, transaction, dataTable );
      }

      // The row count is read before the finally clears the buffer, so 500 buffered rows report P
      // = 500. The buffer is emptied for the next batch even when the copier call throws.
      try {
        WriteResult result = new WriteResult();
        BulkCopier.Qv(transaction);
        BulkCopier.QJ(dataTable);
        result.P = dataTable.Rows.Count;
        return result;
      } finally {
        dataTable.Rows.Clear();
      }
    }

    /// <summary>
    /// values must follow the buffer table's column order, since DataRowCollection.Add assigns them
    /// by position.
    /// </summary>
    protected internal override void AddRow(System.Data.DataTable dataTable, object[] values) {
      dataTable.Rows.Add(values);
    }
  }
}
