/*
 * Backs up a table into the second table that GetBackupTable names, and later puts its rows back.
 * It moves between StateOriginal and StateBackedUp, so each call acts only from the matching
 * state. CreateBackup runs Context.v and then SqlTableHelper.X from the table to the backup.
 * RestoreBackup runs SqlTableHelper.I on the table, X from the backup back into it, and then the
 * inherited DropBackup. Both wrap their work in SqlTableHelper.Y and K, and on any failure they
 * log the step, call A and rethrow.
 */
using System;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Provides a class for backup and restoration of data by copying rows
  /// </summary>

  internal sealed class CopyBackupStrategy : BackupStrategy {
    
    /// <summary>
    /// The base class keeps its own useTransaction private, so this copy is what the SqlTableHelper
    /// calls below receive.
    /// </summary>
    private bool useTransaction;

    /// <summary>
    /// Constructs an instance of this class using the base class
    /// </summary>
    /// <param name="context"></param>
    /// <param name="useTransaction"></param>
    /// <param name="logger"></param>

    public CopyBackupStrategy(SqlExecutionContext context, bool useTransaction, EvdeFen.Sql.ILogger logger) : base(context, useTransaction, logger) {
      this.useTransaction = useTransaction;
    }

    /// <summary>
    /// Backup the records by copying them into the backup table
    /// </summary>
    /// <param name="table"></param>

    public override void CreateBackup(EvdeFen.Sql.SqlTable table) {
      // A second CreateBackup without a restore does nothing: after a success stateFlags is 2, and
      // (1 & 2) is 0.
      if (!HasState(StateOriginal)) {
        return;
      }

      backupTable = GetBackupTable(table);

      try {
        SqlTableHelper.Y(this.Context, true, useTransaction, this.Logger);

        try {
          // backupTable is replaced by what Context.v returns, and RestoreBackup later reads this
          // field instead of rebuilding the name.
          backupTable = this.Context.v(table, backupTable, true, null);
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to create the backup table of the '{0}' for backup. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
          }
          throw;
        }

        try {
          SqlTableHelper.X(this.Context, table, backupTable);
          // The state changes only after X succeeds, so a failure in X leaves StateOriginal and a
          // later CreateBackup can try again.
          stateFlags = StateBackedUp;
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to merge the original table '{0}' to the backup table for backup. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
          }
          throw;
        }

        SqlTableHelper.K(this.Context, true, useTransaction, this.Logger);
      } catch (Exception) {
        SqlTableHelper.A(this.Context, true, useTransaction, this.Logger);
        throw;
      }
    }

    /// <summary>
    /// Replaces original table with backup
    /// </summary>
    /// <param name="table"></param>

    public override void RestoreBackup(EvdeFen.Sql.SqlTable table) {
      if (!HasState(StateBackedUp)) {
        return;
      }
      
      try {
        SqlTableHelper.Y(this.Context, true, useTransaction, this.Logger);

        try {
          // SqlTableHelper.I runs on the table before any backup rows come back. A failure here is
          // logged and rethrown before X is reached.
          SqlTableHelper.I(this.Context, table);
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to clear rows of the original table '{0}'. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
          }
          throw;
        }

        try {
          SqlTableHelper.X(this.Context, backupTable, table);
          // DropBackup still sees StateBackedUp at this point, so it goes ahead. It catches and
          // logs its own failures, so a failed drop does not stop the restore, and the next line
          // sets StateOriginal either way.
          DropBackup(table);
          stateFlags = StateOriginal;
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to merge the backup table back to the original table '{0}' for restoration. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
          }
          throw;
        }
        SqlTableHelper.K(this.Context, true, useTransaction, this.Logger);
      } catch (Exception) {
        SqlTableHelper.A(this.Context, true, useTransaction, this.Logger);
        throw;
      }
    }
  }
}
