/*
 * Synchronizes the rows of a SynchronizationTable, which pairs a left and a right DataTable with a
 * metabase table that records the last synchronized state. Synchronize first calls
 * PrepareSynchronization. That call resets the error counter and throws if any involved table has
 * pending changes. It then picks a bidirectional or unidirectional method and reseeds integer key
 * columns to negative autoincrement values. Each row then goes through SynchronizeRow, which
 * dispatches on which roles hold a row: insert, delete, conflict resolution or column-by-column
 * copy. Failed rows are rejected and counted in _consecutiveErrors, and the run aborts once the
 * count exceeds MaxConsecutiveErrors, unless that limit is 0.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

#endregion

namespace Syrilix.Data.Synchronization.Base {
    internal class DataTableSynchronizer {
        /// <summary>
        /// Column name whose value HandleOldRow copies from the metabase row into the surviving row
        /// before deleting both.
        /// </summary>
        private const string METABASE_ID = "Metabase_ID";
        /// <summary>
        /// ExtendedProperties key set to true on tables whose non-autoincrement integer key columns
        /// were given a dummy negative autoincrement.
        /// </summary>
        private const string DUMMY_AUTOINCREMENTKEY_MARKER = "hasDummyAutoIncrementKey";

        private readonly SynchronizationConfiguration _configuration;
        /// <summary>
        /// Chosen in InitializeSynchronizationMethod, so it is null until PrepareSynchronization
        /// has run; row handling relies on it.
        /// </summary>
        private ISynchronizationMethod _synchronizationMethod;
        /// <summary>
        /// Reset to 0 on preparation and after any row without conversion errors; raised by a row's
        /// conversion error count or by one per caught exception, then compared with
        /// MaxConsecutiveErrors.
        /// </summary>
        private int _consecutiveErrors;

        private readonly SynchronizationTable _synchronizationTable;

        public DataTableSynchronizer(SynchronizationConfiguration configuration, SynchronizationTable synchronizationTable) {
            this._configuration = configuration;
            this._synchronizationTable = synchronizationTable;
        }

        /// <summary>
        /// Preparation must come first because it sets _synchronizationMethod and the key column
        /// seeds that the per-row code uses.
        /// </summary>
        public void Synchronize() {
            this.PrepareSynchronization();

            // SynchronizeRow absorbs most per-row exceptions, so the loop continues past failing
            // rows; only conflict and too-many-errors exceptions end it.
            foreach (var row in this._synchronizationTable) {
                this.SynchronizeRow(row);
            }
        }

        /// <summary>
        /// Pending-change checks run before anything is modified. On a first run the metabase is
        /// not checked, and key columns are checked last.
        /// </summary>
        private void PrepareSynchronization() {
            this._consecutiveErrors = 0;
            this.CheckLeftAndRightTableChanges();
            this.InitializeSynchronizationMethod();
            this.HandleInitialSynchronization();

            if (!this._synchronizationTable.IsInitialSynchronization) {
                CheckTableChanges(this._synchronizationTable.MetabaseTable);
            }

            this.CheckKeyFields();
        }

        private void CheckKeyFields() {
            CheckKeyFields(this._synchronizationTable.GetSourceTable());
            CheckKeyFields(this._synchronizationTable.GetTargetTable());
        }

        private void CheckLeftAndRightTableChanges() {
            CheckTableChanges(this._synchronizationTable.LeftTable);
            CheckTableChanges(this._synchronizationTable.RightTable);
        }

        /// <summary>
        /// Any added, modified or deleted row makes the run fail with the table's name; a null
        /// result or zero changed rows passes.
        /// </summary>
        private static void CheckTableChanges(DataTable table) {
            var changes = table.GetChangesIgnoreConstraints();

            if (changes != null && changes.Rows.Count > 0) {
                throw ErrorHandling.CreateException(Messages.TableHasPendingChangesErrorMessage, table.TableName);
            }
        }

        private void InitializeSynchronizationMethod() {
            // Bidirectional runs keep both tables as they are; only the unidirectional branch
            // below forces overwriting on the target.
            if (this._configuration.SynchronizationType == SynchronizationType.Bidirectional) {
                Logger.Write(LoggingLevel.Informational, "Starting - bidirectional - synchronization of '{0}' with '{1}'",
                    this._synchronizationTable.LeftTable.TableName,
                    this._synchronizationTable.RightTable.TableName);
                this._synchronizationMethod = new BidirectionalSynchronization();
                return;
            }

            var source = this._synchronizationTable.GetSourceTable();
            var target = this._synchronizationTable.GetTargetTable();
            Logger.Write(LoggingLevel.Informational, "Starting - unidirectional - synchronization of '{0}' to '{1}'", source.TableName,
                target.TableName);
            // The target is switched to forced overwrite, so its values are replaced by the
            // source's rather than merged.
            target.EnableForceOverwrite();

            this._synchronizationMethod = new UnidirectionalSynchronization(this._configuration);
        }

        /// <summary>
        /// On a first run the target's key columns are prepared, and in bidirectional mode so are
        /// the source's, since rows can be inserted into either side.
        /// </summary>
        private void HandleInitialSynchronization() {
            if (!this._synchronizationTable.IsInitialSynchronization) return;

            var sourceTable = this._synchronizationTable.GetSourceTable();
            CheckKeyFields(this._synchronizationTable.GetTargetTable());
            if (this._configuration.SynchronizationType == SynchronizationType.Bidirectional) {
                CheckKeyFields(sourceTable);
            }
        }

        /// <summary>
        /// Autoincrement keys are handled before non-autoincrement integer keys; both end up with a
        /// negative autoincrement seed.
        /// </summary>
        private static void CheckKeyFields(DataTable table) {
            CheckAutoIncrementFields(table);
            CheckNonAutoIncrementIntegerFields(table);
        }

        private static void CheckNonAutoIncrementIntegerFields(DataTable table) {
            // These integer key columns are turned into autoincrement columns so rows created
            // locally get temporary negative ids instead of needing explicit values.
            if (table.HasNonAutoIncrementIntegerKeyColumn()) {
                var keyColumn = table.GetNonAutoIncrementIntegerKeyColumns();

                SetDummyAutoIncrement(table, keyColumn);
                table.ExtendedProperties[DUMMY_AUTOINCREMENTKEY_MARKER] = true;
            }
        }

        private static void CheckAutoIncrementFields(DataTable table) {
            // rows exist already - postpone changes until they have been persisted
            if (table.HasAutoIncrementKeyColumn(true) && table.Rows.Count <= 0) {
                // Reseeding only happens on an empty table; with rows present the change is
                // postponed, as the comment above says.
                var keyColumns = table.GetAutoIncrementKeyColumns();
                SetDummyAutoIncrement(table, keyColumns);
            }
        }

        /// <summary>
        /// Each key column counts downward from a seed at or below -1 and under the lowest existing
        /// int id. Example: ids 5 and 12 give min 5, so Math.Min(-1, 4) = -1 and new rows get -1,
        /// -2 and so on; ids 3 and -4 give seed -5. Non-int values such as DBNull are skipped by
        /// OfType&lt;int&gt;.
        /// </summary>
        private static void SetDummyAutoIncrement(DataTable table, IEnumerable<DataColumn> keyColumns) {
            foreach (DataColumn column in keyColumns) {
                //negative values beginning at -1
                var currentSeed = -1;
                var existingIds = (from DataRow x in table.Rows
                                   select x[column]).OfType<int>().ToList();
                if (existingIds.Any()) {
                    currentSeed = Math.Min(-1, existingIds.Min() - 1);
                }

                //workaround to guarantee the AutoIncrementSeed to take effect, turn off and on
                column.AutoIncrement = false;
                //prevent dataset designer from generating a default value, as that would set the autoincrement
                //value to the fixed default value
                column.DefaultValue = null;
                // Seed and step are set while AutoIncrement is off, then switched back on so the
                // new seed applies.
                column.AutoIncrementSeed = currentSeed;
                column.AutoIncrementStep = -1;
                column.AutoIncrement = true;
            }
        }

        /// <summary>
        /// Conflict and too-many-errors exceptions propagate and stop Synchronize.
        /// ThreadAbortException is caught without handling, and any other exception is logged and
        /// counted per row. Conversion errors are only inspected when the row synchronized without
        /// throwing.
        /// </summary>
        private void SynchronizeRow(SynchronizationRow currentRow) {
            try {
                this.SynchronizeRowInternal(currentRow);
                this.HandleConversionErrors(currentRow);
            }
            catch (ThreadAbortException) {
                //IGNORE
            }
            catch (SynchronizationConflictException) {
                throw;
            }
            catch (ProviderBase.TooManyConsecutiveErrorsException) {
                throw;
            }
            catch (Exception ex) {
                this.HandleSynchronizationError(ex, currentRow);
            }
        }

        private void SynchronizeRowInternal(SynchronizationRow row) {
            // Delete/update conflicts are only looked for after the first run, since they need a
            // metabase record from an earlier sync.
            if (!this._synchronizationTable.IsInitialSynchronization && this.IsDeleteUpdateConflict(row)) {
                var tableOperations = new Dictionary<TableRole, TableOperations> {
                    { TableRole.Left, this._configuration.GetOperations(TableRole.Left) },
                    { TableRole.Right, this._configuration.GetOperations(TableRole.Right) }
                };
                // The resolver returns the role whose version wins; Unspecified leaves the row
                // untouched because no branch below runs.
                var conflictRole = this._configuration.GlobalConflictResolution.ResolveDeleteChangeConflict(row, tableOperations);
                if (conflictRole != TableRole.Unspecified) {
                    // deleterole is the opposite side of the winner: Right when Left wins,
                    // otherwise Left.
                    TableRole deleterole = TableRole.Left;
                    if (conflictRole == TableRole.Left) deleterole = TableRole.Right;
                    // If the losing side still has its row, the winner's values are copied over.
                    // If it lacks one, the row is recreated there, subject to insert permission.
                    if (row.RoleExists(deleterole)) {
                        SynchronizeData(row, conflictRole);
                    }
                    else {
                        HandleNewRow(row, conflictRole, deleterole);
                    }
                }
            }
            else if (!row.RoleExists(TableRole.Left) && row.RoleExists(TableRole.Right)) {
                // Row exists only on the right, so the method decides whether it is new on the
                // right or deleted on the left.
                this.InsertOrDelete(row, TableRole.Right, TableRole.Left);
            }
            else if (!row.RoleExists(TableRole.Right) && row.RoleExists(TableRole.Left)) {
                this.InsertOrDelete(row, TableRole.Left, TableRole.Right);
            }
            else if (!row.RoleExists(TableRole.Right) &&
                     !row.RoleExists(TableRole.Left) &&
                     row.RoleExists(TableRole.Metabase)) {
                // Both sides are gone but a metabase record remains, so only that record is
                // removed.
                row.Delete(TableRole.Metabase, true);
            }
            else {
                // All remaining cases, including rows present on both sides, use per-column
                // determination with no preset winning role.
                this.SynchronizeData(row, TableRole.Unspecified);
            }
        }

        private bool IsDeleteUpdateConflict(SynchronizationRow row) {
            // A conflict needs bidirectional mode, a metabase record and exactly one side still
            // holding the row; the XOR of the two negations is true only when one side exists.
            // Example: Left deleted, Right edited since the last sync, Right allows Delete, so
            // true.
            if (this._synchronizationMethod is BidirectionalSynchronization &&
                row.RoleExists(TableRole.Metabase)
                && (!row.RoleExists(TableRole.Left) ^ !row.RoleExists(TableRole.Right))) {
                var existingRole = !row.RoleExists(TableRole.Left) ? TableRole.Right : TableRole.Left;
                if (this._configuration.GetOperations(existingRole).Contains<TableOperations>(TableOperations.Delete)) {
                    return HasTableRoleChanges(row, existingRole);
                }
            }

            return false;
        }

        /// <summary>
        /// Metabase bookkeeping columns (LeftKey*, RightKey*, Metabase_*) and columns without a
        /// metabase counterpart are ignored. Any other changed column on the surviving side counts
        /// as an update.
        /// </summary>
        private static bool HasTableRoleChanges(SynchronizationRow row, TableRole existingRole) {
            foreach (var sColumn in row.Columns) {
                var mColumn = sColumn.GetColumn(TableRole.Metabase);
                if (mColumn != null) {
                    var metabaseName = mColumn.ColumnName;
                    if (!metabaseName.StartsWith("LeftKey") && !metabaseName.StartsWith("RightKey") &&
                        !metabaseName.StartsWith("Metabase_")
                        && sColumn.HasColumnChanged(existingRole)) {
                        return true;
                    }
                }
            }

            return false;
        }

        private void InsertOrDelete(SynchronizationRow row, TableRole roleWithRow, TableRole roleWithoutRow) {
            // The method judges whether the one-sided row is new, to be copied over, or was
            // deleted on the other side, to be deleted here.
            var isNewRow = this._synchronizationMethod.IsNewRow(row, roleWithRow, this._configuration.GlobalConflictResolution);
            // Define what to do if (depending on 'isNewRow'):
            // a) row is new: Add this new row to the other table and synchronize
            if (isNewRow) {
                this.HandleNewRow(row, roleWithRow, roleWithoutRow);
            }
            // b) row is old: The row seems be deleted in the other table, but give it a second chance in case of concurrent edit
            else {
                this.HandleOldRow(row, roleWithRow);
            }
        }

        private void HandleNewRow(SynchronizationRow row, TableRole roleWithRow, TableRole roleWithoutRow) {
            // Creates the missing row and brackets the copy with conflict roles taken from the
            // metabase. force=true copies values even where updates are disabled for a side.
            void operation() {
                row.Create(roleWithoutRow);
                row.SetConflictRoleFromMetabase(roleWithRow, true);
                this.SynchronizeData(row, roleWithRow, true);
                row.SetConflictRoleFromMetabase(roleWithoutRow, false);
            }
            //INSERT
            this.ExecuteOperation(TableOperations.Insert, row, roleWithoutRow, operation);
        }

        internal void SynchronizeData(SynchronizationRow row, TableRole determiningRole, bool force = false) {
            // A metabase row is created first, so every synchronized row afterwards has a metabase
            // record to commit.
            CreateMetabaseRow(row);

            foreach (var currentColumn in row.Columns) {
                var columnDeterminingRole = GetColumnDeterminingRole(row, determiningRole, currentColumn);

                // Columns are processed in order, and a false result from conflict resolution
                // stops the remaining columns; changes made so far are still committed below.
                if (!this.SynchronizeColumn(columnDeterminingRole, row, currentColumn, force)) {
                    break;
                }
            }

            row.CommitChanges();
        }

        private static void CreateMetabaseRow(SynchronizationRow row) {
            if (!row.RoleExists(TableRole.Metabase))
                row.Create(TableRole.Metabase);
        }

        private TableRole GetColumnDeterminingRole(SynchronizationRow row, TableRole determiningRole, SynchronizationColumn currentColumn) {
            // Primary key precedence is tried first; only if it gives Unspecified does the
            // synchronization method decide.
            var columnDeterminingRole = this.HandlePrimaryKeyPrecedence(row, determiningRole, currentColumn);
            if (columnDeterminingRole == TableRole.Unspecified) {
                columnDeterminingRole = this._synchronizationMethod.GetDeterminingRole(currentColumn);
            }

            return columnDeterminingRole;
        }

        /// <summary>
        /// Checks if the primary key role has precendece over the other roles based on the sychronization method.
        /// </summary>
        private TableRole HandlePrimaryKeyPrecedence(SynchronizationRow row, TableRole determingingRole, SynchronizationColumn currentColumn) {
            // A column in exactly two roles, or keyed on the metabase, always takes the key role.
            var primaryKeyRole = currentColumn.GetPrimaryKeyRole();
            if (currentColumn.RoleCount == 2 || primaryKeyRole == TableRole.Metabase)
                return primaryKeyRole;

            // Without a key role, or when the key sits on the unidirectional target, the caller's
            // role is kept.
            if (primaryKeyRole == TableRole.Unspecified || (this._configuration.SynchronizationType != SynchronizationType.Bidirectional && this._configuration.GetTargetRole() == primaryKeyRole)) {
                return determingingRole;
            }

            var primaryColumnRowState = row.GetRow(primaryKeyRole).RowState;
            var primaryKeyValue = currentColumn.GetValue(primaryKeyRole);

            // The key side wins only for a detached row whose key value is set and not a negative
            // integer. A negative value is a temporary autoincrement id from
            // SetDummyAutoIncrement.
            if (primaryColumnRowState != DataRowState.Detached ||
                primaryKeyValue.IsEmpty() || primaryKeyValue.IsIntegerAndLessThanZero()) {
                return determingingRole;
            }

            return primaryKeyRole;
        }

        private bool SynchronizeColumn(TableRole columnDeterminingRole, SynchronizationRow row, SynchronizationColumn currentColumn, bool force) {
            // The prohibition check runs before any value is written. Updates are then disabled
            // per side unless the configuration allows them or force is set.
            currentColumn.CheckChangeProhibited();

            this.SetRowUpdateState(currentColumn, TableRole.Left, force);
            this.SetRowUpdateState(currentColumn, TableRole.Right, force);

            if (columnDeterminingRole == TableRole.Unspecified) {
                // A column-level resolution overrides the global one; its boolean result tells
                // SynchronizeData whether to continue with later columns.
                var resolutionStrategy = currentColumn.ConflictResolution ?? this._configuration.GlobalConflictResolution;
                return resolutionStrategy.ResolveConflict(this, row, currentColumn);
            }

            currentColumn.Synchronize(columnDeterminingRole);

            return true;
        }

        private void SetRowUpdateState(SynchronizationColumn currentColumn, TableRole role, bool force) {
            // force, used by HandleNewRow, bypasses the update switch so a freshly created row can
            // be filled.
            if (!this._configuration.IsUpdateEnabled(role) && !force) {
                currentColumn.DisableForUpdate(role);
            }
        }

        private void ExecuteOperation(TableOperations operationType, SynchronizationRow row, TableRole role, Action operation) {
            if (this._configuration.GetOperations(role).Contains<TableOperations>(operationType)) {
                operation();
            }
            else {
                // The message names the operation in lower case, e.g. "due to disabled delete
                // operations".
                row.MarkAsSkipped("due to disabled " + operationType.ToString().ToLower() + " operations");
            }
        }

        private void HandleOldRow(SynchronizationRow row, TableRole roleWithRow) {
            // The row vanished on the other side, so it is deleted here and its metabase record
            // removed. Runs only when Delete is enabled for the side still holding the row.
            void operation() {
                var currentRow = row.GetRow(roleWithRow);
                // Metabase row may have been deleted in a previous sync step.
                if (row.RoleExists(TableRole.Metabase)) {
                    if (this._configuration.GlobalConflictResolution is ConflictKeepBoth &&
                        !this._configuration.GlobalConflictResolution.IsOriginalMaster(row, roleWithRow)) {
                        // Under ConflictKeepBoth on a non-master side with changes prohibited, a
                        // warning is logged that the item was deleted on the master. It names the
                        // key stored in the metabase's LeftKey0 or RightKey0 column.
                        if (row.IsChangeProhibited(roleWithRow)) {
                            TableRole roleBeingDeleted = roleWithRow == TableRole.Left ? TableRole.Right : TableRole.Left;
                            string currentRowKey = roleWithRow == TableRole.Left ? "LeftKey0" : "RightKey0";
                            Logger.Write(LoggingLevel.Warning,
                                string.Format(Messages.ItemHasBeenDeletedOnMasterAndMineMightRemainWarning,
                                    row.GetRow(TableRole.Metabase)[currentRowKey],
                                    row.GetTableName(roleBeingDeleted),
                                    ConflictRole.Conflict,
                                    row.GetTableName(roleWithRow)));
                        }

                    }
                    // Restore original row so the MetabaseTable accepts the changes when synchronizing the Metabase row.
                    currentRow[METABASE_ID] = row.GetRow(TableRole.Metabase)[METABASE_ID];
                    // Accepting after copying METABASE_ID makes the row unchanged, so the metabase
                    // table takes the later deletion.
                    currentRow.AcceptChanges();
                    row.Delete(TableRole.Metabase, false);
                }

                // The surviving row is deleted whether or not a metabase record existed.
                row.Delete(roleWithRow, false);
            }

            this.ExecuteOperation(TableOperations.Delete, row, roleWithRow, operation);
        }

        private void HandleConversionErrors(SynchronizationRow currentRow) {
            // Each conversion error marks the metabase row, discards the left and right edits and
            // commits, then adds to the counter.
            var conversionErrors = currentRow.ColumnUpdateErrors;
            if (conversionErrors > 0) {
                currentRow.GetRow(TableRole.Metabase).RowError = "Conversion error";
                currentRow.GetRow(TableRole.Left).RejectChangesIfNecessary();
                currentRow.GetRow(TableRole.Right).RejectChangesIfNecessary();
                currentRow.CommitChanges();

                this._consecutiveErrors += conversionErrors;
            }
            else {
                this._consecutiveErrors = 0;
            }

            // A limit of 0 disables the check. Example: limit 5 and rows with 2, 2 and 2 errors
            // give 6 > 5, which throws on the third; a clean row between them resets the count to
            // 0.
            if (this._configuration.MaxConsecutiveErrors != 0 && this._consecutiveErrors > this._configuration.MaxConsecutiveErrors) {
                throw ErrorHandling.CreateException(Messages.MaximumConsecutiveConversionErrorsOccurredErrorMessage,
                    this._configuration.MaxConsecutiveErrors);
            }
        }

        private void HandleSynchronizationError(Exception ex, SynchronizationRow currentRow) {
            // Each failed row counts one; the error text goes on the metabase row when one exists,
            // and both sides' edits are rolled back before committing.
            ++this._consecutiveErrors;
            Logger.LogException(ex);

            if (currentRow.RoleExists(TableRole.Metabase)) {
                currentRow.GetRow(TableRole.Metabase).RowError = ex.Message;
            }

            currentRow.RejectChanges(TableRole.Left);
            currentRow.RejectChanges(TableRole.Right);
            currentRow.CommitChanges();

            // Example: limit 3 tolerates three consecutive failures and throws on the fourth,
            // wrapping the original exception; limit 0 never throws.
            if (this._configuration.MaxConsecutiveErrors == 0 ||
                this._consecutiveErrors <= this._configuration.MaxConsecutiveErrors) {
                return;
            }

            throw ErrorHandling.CreateException(ex, Messages.MaximumConsecutiveErrorsOccurredErrorMessage, this._configuration.MaxConsecutiveErrors, ex.Message);
        }

        public static DataTableSynchronizer Create(SynchronizationTable table) {
            // One parameter set is shared by the converter and comparer, and the configuration is
            // always bidirectional.
            var parameters = new SynchronizationParameters();
            var converter = new DataColumnConverter(parameters);

            var configuration = new SynchronizationConfiguration {
                SynchronizationType = SynchronizationType.Bidirectional,
                Converter = converter,
                Comparer = new DataColumnComparer(converter, parameters)
            };

            return new DataTableSynchronizer(configuration, table);
        }
    }
}
