/*
 * Removes the target rows that match each source row. It uses a DELETE, or an UPDATE of the
 * _cdatasync_deleted column when StringUtilities.UX accepts options.egv against "SoftDelete".
 * Transfer follows the same lock, Y/K/A and Qt/Qc order as the insert writers but sets up no bulk
 * copier. BuildInsertSql is the override that supplies this class's statement text, a DELETE or
 * UPDATE despite its name.
 */
using System;
using System.Data;
using System.Data.Common;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Deletes, or soft deletes, the rows that match the transferred values.
  /// </summary>
  /// 
  internal sealed class DeleteWriter : BulkTransferBase {

    public DeleteWriter(SqlExecutionContext context, EvdeFen.Sql.ILogger logger, int setting) : base(context, logger, setting) {
    }

    public override WriteResult Transfer(EvdeFen.Sql.IResultSet source, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {
      // Only TransferRows assigns result, and the check at the end turns a null into an empty
      // WriteResult.
      WriteResult result = null;
      System.Data.Common.DbCommand dbCommand = null;
      try {
      lock (Host.oN()) {
        System.Data.DataTable dataTable;
        dbCommand = CreateInsertCommand(table, columns, columnMap, out dataTable, options);
        WriteOptions batchOptions = options.A();
        // A negative R in the batch settings is raised to 0 before TransferRows sees it.
        if (batchOptions.R < 0) {
          batchOptions.R = 0;
        }
        try {
          SqlTableHelper.Y(Host, false, options.f, Logger);
          try {
            Host.Qt(table);
            result = TransferRows(dbCommand, dataTable, source, columns, columnMap, batchOptions);
          } finally {
            Host.Qc(table);
          }
          SqlTableHelper.K(Host, false, options.f, Logger);
        }
        catch (Exception) {
          SqlTableHelper.A(Host, true, options.f, Logger);
          throw;
        }
      }
      } finally {
        if (dbCommand != null) {
          dbCommand.Dispose();
        }
      }
      if (result == null) {
        result = new WriteResult();
      }
      return result;
    }

    protected internal override string BuildInsertSql(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {

      EvdeFen.Sql.SqlConditionNode criteria = null;

      // The WHERE clause joins one equality per mapped column with AND, and the parameters are
      // numbered by position. columnMap {0, -1, 2} gives col0 = @p1 AND col2 = @p3. With no mapped
      // column, criteria stays null and is passed on as it is.
      for (int n = 0; n < columns.Length; n++) {
        if (columnMap[n] != -1) {
          EvdeFen.Sql.SqlGeneralColumn col = new EvdeFen.Sql.SqlGeneralColumn(columns[columnMap[n]].GetColumnName());
          EvdeFen.Sql.SqlValueExpression ve = new EvdeFen.Sql.SqlValueExpression("@p" + (n + 1));
          if (criteria == null)
          {
            criteria = new EvdeFen.Sql.SqlCriteria(col, EvdeFen.Sql.ComparisonType.EQUAL, ve);
          }
          else
          {
            criteria = new EvdeFen.Sql.SqlCondition(criteria, EvdeFen.Sql.SqlLogicalOperator.And, new EvdeFen.Sql.SqlCriteria(col, EvdeFen.Sql.ComparisonType.EQUAL, ve));
          }
        }
      }
      // The soft-delete branch reuses the same criteria, so the rows a DELETE would match get
      // their _cdatasync_deleted column set instead.
      if (StringUtilities.UX(options.egv, "SoftDelete")) {
        EvdeFen.Sql.SqlUpdateStatement updateStatement = new EvdeFen.Sql.SqlUpdateStatement(null);

        updateStatement.SetTable(table);
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCol = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
        // The value assigned is a BOOLEAN expression built from Host.cQ(true, 3, 0) through
        // StringUtilities.fk, not a parameter, so it is the same for every row.
        EvdeFen.Sql.SqlExpression ve = new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.BOOLEAN, StringUtilities.fk(this.Host.cQ(true, 3, 0)));
        EvdeFen.Sql.SqlColumn deletedColumn = new EvdeFen.Sql.SqlGeneralColumn("_cdatasync_deleted", ve);
        sqlCol.Add(deletedColumn);
        updateStatement.SetColumns(sqlCol);

        updateStatement.SetCriteria(criteria);

        return Host.hZ(updateStatement);
      } 

      EvdeFen.Sql.SqlDeleteStatement deleteStatement = new EvdeFen.Sql.SqlDeleteStatement(null);

      deleteStatement.SetTable(table);
      deleteStatement.SetCriteria(criteria);

      return Host.hZ(deleteStatement);
    }

  }
}
