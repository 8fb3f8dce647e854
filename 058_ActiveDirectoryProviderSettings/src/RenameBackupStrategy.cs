/*
 * Backs up a table by moving it under the name GetBackupTable gives, and restores it by moving it
 * back. CreateBackup runs SqlTableHelper.d on any leftover backup, then SqlTableHelper.q from the
 * table to the backup name. RestoreBackup runs d on the table, then q from the backup name back to
 * the table. Both act only from the matching state flag and wrap their steps in SqlTableHelper.Y
 * and K, calling A and rethrowing on failure.
 */
using System;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Provides a class for backup and restoration of data by renaming the table
  /// </summary>

  internal sealed class RenameBackupStrategy : BackupStrategy {
    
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

    public RenameBackupStrategy(SqlExecutionContext context, bool useTransaction, EvdeFen.Sql.ILogger logger) : base(context, useTransaction, logger) {
      this.useTransaction = useTransaction;
    }

    /// <summary>
    /// Backup the table by renaming it to the backup table
    /// </summary>
    /// <param name="table"></param>

    public override void CreateBackup(EvdeFen.Sql.SqlTable table) {
      // A repeated CreateBackup while stateFlags is 2 returns at once, because (1 & 2) is 0.
      if (!HasState(StateOriginal)) {
        return;
      }

      // The backup name is held only locally here and backupTable stays unset. The inherited
      // DropBackup rebuilds the same name from GetBackupTable when it finds the field null.
      EvdeFen.Sql.SqlTable tempTable = GetBackupTable(table);

      try {
        SqlTableHelper.Y(this.Context, true, useTransaction, this.Logger);

        // drop a previous backup
        try {
          SqlTableHelper.d(this.Context, tempTable);
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(5, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to drop the table '{0}' for backup. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
          }
        }

        // rename original
        try {
          SqlTableHelper.q(this.Context, table, tempTable);
          // StateBackedUp is set only after the rename succeeds. A failed rename leaves
          // StateOriginal, so RestoreBackup will not touch the table.
          stateFlags = StateBackedUp;
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to rename the table '{0}' for backup. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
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

        // Drop original.
        EvdeFen.Sql.SqlTable tempTable;
        try {
          // Unlike the drop in CreateBackup, a failure here is logged and rethrown, so the rename
          // back never runs while the original still holds the name.
          SqlTableHelper.d(this.Context, table);
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(5, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to drop the table '{0}' for restoration. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
          }
          throw;
        }

        // Rename back.
        tempTable = GetBackupTable(table);
        try {
          SqlTableHelper.q(this.Context, tempTable, table);
          // StateOriginal returns only after the rename back succeeds. A failure keeps
          // StateBackedUp, so a later RestoreBackup repeats both the drop and the rename.
          stateFlags = StateOriginal;
        } catch (Exception ex) {
          if (this.Logger != null) {
            this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to rename the backup table back to the table '{0}' for restoration. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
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
