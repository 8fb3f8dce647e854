using System;
using System.Linq;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Provides an abstract class for backup/restore
  /// </summary>

  internal abstract class BackupStrategy {

    /// <summary>
    /// State: the original table is in place.
    /// </summary>

    public static readonly int StateOriginal = 1;

    /// <summary>
    /// State: the table is backed up.
    /// </summary>

    public static readonly int StateBackedUp = 2;

    /// <summary>
    /// The execution context
    /// </summary>
    protected internal SqlExecutionContext Context;

    /// <summary>
    /// The logger, may be null
    /// </summary>
    protected internal EvdeFen.Sql.ILogger Logger;

    /// <summary>
    /// The current state flags
    /// </summary>
    protected internal int stateFlags;

    /// <summary>
    /// The backup table
    /// </summary>
    protected internal EvdeFen.Sql.SqlTable backupTable;

    private bool useTransaction;

    /// <summary>
    /// Gets the backup table for a table.
    /// </summary>
    /// <param name="table"></param>
    /// <returns></returns>

    protected internal static EvdeFen.Sql.SqlTable GetBackupTable(EvdeFen.Sql.SqlTable table) {
      // Backup name example: table "Orders" gives "Orders_evdefen_backup_table_" in the same
      // catalog and schema; both strategies rely on this fixed name.
      EvdeFen.Sql.SqlTable backup = new EvdeFen.Sql.SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_evdefen_backup_table_");
      return backup;
    }

    /// <summary>
    /// Initializer for the abstract class.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="useTransaction"></param>
    /// <param name="logger"></param>
    public BackupStrategy(SqlExecutionContext context, bool useTransaction, EvdeFen.Sql.ILogger logger) {
      this.Context = context;
      this.Logger = logger;
      this.useTransaction = useTransaction;
      // Every strategy starts as original, so the first CreateBackup is never skipped.
      stateFlags = StateOriginal;
    }

    /// <summary>
    /// Backs up the table
    /// </summary>
    /// <param name="table"></param>
    public abstract void CreateBackup(EvdeFen.Sql.SqlTable table);

    /// <summary>
    /// Restores the table from its backup
    /// </summary>
    /// <param name="table"></param>
    public abstract void RestoreBackup(EvdeFen.Sql.SqlTable table);

    /// <summary>
    /// Drops the backup table of a backed up table.
    /// </summary>
    /// <param name="table"></param>
    public void DropBackup(EvdeFen.Sql.SqlTable table) {
      // Without a backup there is nothing to drop; repeated calls after a successful drop return
      // here.
      if (!HasState(StateBackedUp)) {
        return;
      }

      if (this.backupTable == null) {
        // The rename strategy never sets backupTable, so the name is derived from the table.
        backupTable = GetBackupTable(table);
      }

      try {
        try {
          SqlTableHelper.Y(this.Context, true, useTransaction, this.Logger);
          SqlTableHelper.d(this.Context, backupTable);
          SqlTableHelper.K(this.Context, true, useTransaction, this.Logger);
        } catch (Exception) {
          SqlTableHelper.A(this.Context, true, useTransaction, this.Logger);
          throw;
        }
        // The state goes back to original only after a successful drop; on failure it stays backed
        // up, the error is logged and not rethrown.
        stateFlags = StateOriginal;
      } catch (Exception ex) {
        if (this.Logger != null) {
          this.Logger.Log(2, "", "[" + this.Context.La() + "|Q-Id]\t[{2}|{3}] Unable to drop the backup table of '{0}'. Error: {1}", new string[] { table.GetFullName(), StringUtilities.eL(ex), "SQL ", "Transc" }, "SQL ", "Transc");
        }
      }
    }

    /// <summary>
    /// Whether the given state flag is set.
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>

    public bool HasState(int state) {
      // States are bit flags (1 and 2); a value with either bit set tests true.
      return (state & stateFlags) > 0;
    }
  }
}
