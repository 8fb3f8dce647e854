namespace Syrilix.Data.Synchronization.Base
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Linq;

    using Syrilix.Common;
    using Syrilix.Diagnostics;

    using Properties;

    /// <summary>
    /// Recovers the metabase from a non-fatal synchronization error.
    /// </summary>
    internal class MetabaseUpdater
    {
        /// <summary>
        /// Caps how many rejected metabase rows are logged one by one. At exactly this count a
        /// single notice replaces the row message, and nothing is logged above it, so a large
        /// failed run cannot flood the log.
        /// </summary>
        private const int MAX_METABASE_REJECTION_LOG_ENTRIES = 100;

        private const string METABASE_ID = "Metabase_ID";

        private const string RIGHT_METABASE_COLUMN_PREFIX = "right_";

        /// <summary>
        /// UpdateStatistics.
        /// </summary>
        private SynchronizationStatistics _statistics;

        /// <summary>
        /// The synchronization table.
        /// </summary>
        private readonly SynchronizationTable _synchronizationTable;

        /// <summary>
        /// Comparer to compare data in two <see cref="DataColumn"/>.
        /// </summary>
        private readonly DataColumnComparer _comparer;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetabaseUpdater"/> class.
        /// </summary>
        /// <param name="synchronizationTable">
        /// The synchronization table.
        /// </param>
        /// <param name="comparer">
        /// to use to compare data in two <see cref="DataColumn"/>.
        /// </param>
        public MetabaseUpdater(SynchronizationTable synchronizationTable, DataColumnComparer comparer)
        {
            _synchronizationTable = synchronizationTable;
            _comparer = comparer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetabaseUpdater"/> class.
        /// </summary>
        /// <param name="synchronizationTable">
        /// The synchronization table.
        /// </param>
        public MetabaseUpdater(SynchronizationTable synchronizationTable)
        {
            _synchronizationTable = synchronizationTable;            
            _comparer = DataColumnComparer.Create();
        }

        /// <summary>
        /// Updates the metabase.
        /// </summary>
        /// <param name="statistics">Statistics to write to.</param>
        public void Update(SynchronizationStatistics statistics)
        {
            // Read-back must run before fault handling. Rejecting a faulty row afterwards restores
            // its original values, which also discards any keys or values just read back into it.
            _statistics = statistics;
            this.ReadBackChanges();

            this.AdjustMetabaseToErrors();

            // Commits whatever is left after faulty rows were reverted, so accepted read-back
            // values become the new original state.
            _synchronizationTable.MetabaseTable.AcceptChanges();
            Logger.Write(LoggingLevel.Debug, "Metabase updated.");
        }

        /// <summary>
        /// Rejects all added and deleted rows in a given table.
        /// </summary>
        /// <param name="table">
        /// The table to be updated.
        /// </param>
        private void RejectAddedAndDeleted(DataTable table)
        {
            // ToList is required because RejectChanges on an Added row removes it from Rows, and
            // changing the collection while enumerating it would throw.
            table
                .Rows
                .Cast<DataRow>()
                .Where(x => x.RowState == DataRowState.Added || x.RowState == DataRowState.Deleted)
                .ToList()
                .ForEach(x => x.RejectChanges());
        }

        /// <summary>
        /// Traverses <see cref="_synchronizationTable"/> finding errors and synchronizing metabase
        /// with linker.
        /// </summary>
        private void AdjustMetabaseToErrors()
        {
            List<DataRow> deletedRows = new List<DataRow>();
            List<DataRow> rowsToReject = new List<DataRow>();            
            // A snapshot is taken because the following steps change row states and remove rows
            // from the live collection.
            List<DataRow> metabaseRows = _synchronizationTable.MetabaseTable.Rows.Cast<DataRow>().ToList();

            // Counts are logged before any rejection, so they reflect the state left by the run.
            LogModifiedRowInformation(_synchronizationTable.MetabaseTable);
            LogModifiedRowInformation(_synchronizationTable.LeftTable);
            LogModifiedRowInformation(_synchronizationTable.RightTable);

            // Provider rows that were added or deleted are reverted before the linker is
            // enumerated. Only rows the providers still hold take part in fault checks.
            this.RejectAddedAndDeleted(_synchronizationTable.LeftTable);
            this.RejectAddedAndDeleted(_synchronizationTable.RightTable);

            // We find all added or deleted rows in metabase and revert them. Later we will accept only the ones, not to be rejected.
            foreach (DataRow deletedRow in metabaseRows.Where(x => x.RowState == DataRowState.Deleted))
            {
                // Deleted rows are restored so their values can be read during fault checks. Rows
                // that stay in deletedRows are deleted again afterwards; rows removed from it stay
                // restored.
                deletedRow.RejectChanges();
                deletedRows.Add(deletedRow);
            }            

            // We enumerate all rows and check for possible faults. At the same time we mark modified rows (present in linker) as unmodified for performance.
            using (IEnumerator<SynchronizationRow> enumerator = _synchronizationTable.GetEnumerator(true))
            {
                bool moveNext = true;
                int errorCount = 0;

                while (moveNext)
                {
                    try
                    {
                        moveNext = enumerator.MoveNext();
                        if (moveNext)
                        {
                            CheckRowForFaults(enumerator.Current, deletedRows, rowsToReject);
                            // The counter only tracks consecutive failures, so any successful row
                            // resets it.
                            errorCount = 0;
                        }
                    }
                    catch (Exception exception)
                    {
                        // the error may originate from an incomplete tablewrapper implementation 
                        // and should not cause a stop to the ongoing recovering of the metabase
                        errorCount++;

                        Logger.Write(
                            LoggingLevel.Debug,
                            "Could not read next row from linker: {0}. It is skipped for metabase error recover.",
                            exception.Message);

                        Logger.LogException(LoggingLevel.Debug, exception);

                        const int MaximumAllowedConsecutiveErrors = 50;
                        // Gives up on the 51st failure in a row. Rows not yet enumerated are then
                        // neither checked nor counted.
                        if (errorCount > MaximumAllowedConsecutiveErrors)
                        {
                            // probably the error occurs always in which case 
                            // the loop can safely be aborted afyter a number of tries.
                            Logger.Write(
                                LoggingLevel.Debug,
                                "Metabase error recover is aborted due to too many consecutive errors.");
                            moveNext = false;
                        }
                    }
                }
            }

            // to be safe accept changes before reverting changes
            foreach (DataRow deletedRow in deletedRows)
            {
                // Delete followed by AcceptChanges removes the row from the table for good, so the
                // later AcceptChanges in Update has nothing left to commit for it.
                deletedRow.Delete();
                
                deletedRow.AcceptChanges();
            }

            if (rowsToReject.Count > 0)
            {
                Logger.Write(LoggingLevel.Info, "{0} metabase row(s) will be recovered due to incomplete synchronization.", rowsToReject.Count);
            }

            foreach (DataRow faultyRow in rowsToReject)
            {
                // For a Modified row this restores the original values; for an Added row it
                // removes the row.
                faultyRow.RejectChanges();
            }
        }

        /// <summary>
        /// Logs information about the modified rows in a table.
        /// </summary>
        /// <param name="table">
        /// The table to query.
        /// </param>
        private static void LogModifiedRowInformation(DataTable table)
        {
            var modifiedRows = table.Rows
                .Cast<DataRow>()
                .Where(x => x.RowState == DataRowState.Modified)
                .ToList();

            Logger.Write(LoggingLevel.Debug, "{0} contains {1} modified rows.", table.TableName, modifiedRows.Count);
        }

        /// <summary>
        /// A deletion counts as failed only when the provider row still carries the same
        /// Metabase_ID; otherwise false is returned and nothing is recorded.
        /// </summary>
        private bool HandleDeletionFault(DataRow metabaseRow, DataRow tableRow, ICollection<DataRow> rowsToReject)
        {
            if (!metabaseRow[METABASE_ID].Equals(tableRow[METABASE_ID]))
            {
                return false;
            }

            string faultReason = string.Format(
                "The table '{0}' still contains the corresponding row with ID '{1}'. ", tableRow.Table.TableName, DataRowExtender.Id(tableRow));

            this.HandleRowFault(metabaseRow, rowsToReject, "deleted", faultReason);

            return true;
        }

        private void HandleInsertionFault(DataRow metabaseRow, DataTable table, IList<DataRow> rowsToReject)
        {
            string faultReason = string.Format(
                "The table '{0}' does not contain a corresponding row.", table.TableName);

            this.HandleRowFault(metabaseRow, rowsToReject, "added", faultReason);
        }       

        /// <summary>
        /// The order of the checks matters: skip first, then unaccepted provider changes, then
        /// skip-on-read-back columns, pending deletion, pending insertion, and finally conflict and
        /// error marks. Each row is counted in at most one statistic.
        /// </summary>
        private void CheckRowForFaults(SynchronizationRow row, ICollection<DataRow> deletedRows, IList<DataRow> rowsToReject)
        {
            // Rows without a metabase entry only update statistics; there is no metabase row to
            // revert.
            if (!row.RoleExists(TableRole.Metabase))
            {
                if (row.FaultExists())
                {
                    // in linker, but not in metabase and a fault on collect...
                    _statistics.SkippedDueToErrorCount++;
                }
                else if (row.IsSkipped)
                {
                    // in linker, but not in metabase and skipped
                    var skipReason = row.GetSkipReason();
                    _statistics.AddSkip(skipReason);
                }

                return;
            }

            var metabaseRow = row.GetRow(TableRole.Metabase);

            // Skipped rows are reverted but logged at Info, not Error, and are not counted as
            // errors.
            if (row.IsSkipped)
            {
                // in linker, but metabase state does not match linker state
                var skipReason = row.GetSkipReason();
                _statistics.AddSkip(skipReason);
                RejectMetabaseRow(
                    metabaseRow,
                    rowsToReject, 
                    "skipped", 
                    string.Empty,
                    logAsError: false);

                return;
            }

            TableRole notAccepted = GetUnacceptedRole(row);
            // A provider row still in Modified state means the provider did not accept the change.
            if (metabaseRow.RowState == DataRowState.Modified && notAccepted != TableRole.Unspecified)
            {
                // failed to synchronize on update
                // in linker, but not accepted in one or both providers (not present in provider)
                var tableRow = row.GetRow(notAccepted);                
                string faultReason = string.Format(
                    "The changes on row '{0}' in table '{1}' have not been accepted by the provider.",
                    DataRowExtender.Id(tableRow), 
                    tableRow.Table.TableName);
                this.HandleRowFault(metabaseRow, rowsToReject, "modified", faultReason);
            }
            else if (ColumnsToBeSkippedOnReadBackCompletelyHandled(metabaseRow))
            {
                _statistics.UnchangedCount++;
            }
            else if (deletedRows.Contains(metabaseRow))
            {
                // failed to synchronize delete. Was metabase not updated?
                // in linker, but deleted from one or both providers
                if (IsSilentOperation(metabaseRow))
                {
                    return;
                }

                // A row with a deletion fault is taken out of deletedRows so it is not deleted
                // again and stays restored.
                if (this.HasDeletionFault(row, rowsToReject))
                {
                    deletedRows.Remove(metabaseRow);
                }
                else
                {
                    _statistics.SuccessfulCount++;
                }
            }
            else if (metabaseRow.RowState == DataRowState.Added)
            {
                // failed to synchronize insert. Missing in client or server? It does not occur.
                // in linker, but failed to add to one or both providers (not present in provider, errors in rows)
                if (!this.HasInsertionFault(row, rowsToReject))
                {
                    _statistics.SuccessfulCount++;
                }
            }
            else
            {
                // Faults should not occur for these. Delete conflict added as exception (as decided by business people)
                // in linker, but no sync changes in metabase because collect failed or ___
                if (this.HasDeleteConflictFault(row, rowsToReject))
                {
                }
                else if (this.HasUpdateFault(row, rowsToReject))
                {
                    // has fault mark
                }
                else
                {
                    // no fault - accept changes, perhaps
                    if (metabaseRow.RowState == DataRowState.Unchanged || IsSilentOperation(metabaseRow))
                    {
                        _statistics.UnchangedCount++;
                    }
                    else
                    {
                        _statistics.SuccessfulCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when an Added row was dropped because one of its changed columns lists
        /// this row's Metabase_ID. For other rows, such columns are set back to their original
        /// values and false is returned.
        /// </summary>
        private static bool ColumnsToBeSkippedOnReadBackCompletelyHandled(DataRow metabaseRow)
        {
            foreach (var metabaseColumn in metabaseRow.Table.Columns.Cast<DataColumn>())
            {
                if (metabaseRow.IsColumnChanged(metabaseColumn.ColumnName))
                {
                    var rowsToBeSkippedOnReadBack = metabaseColumn.GetRowsToBeSkippedOnReadBack();
                    if (rowsToBeSkippedOnReadBack.Any() && rowsToBeSkippedOnReadBack.Contains(metabaseRow[METABASE_ID].ToString()))
                    {
                        if (metabaseRow.RowState == DataRowState.Added)
                        {
                            metabaseRow.RejectChanges();
                            return true; // If we have a newly added item skip completely.
                        }

                        // Assigning the Original version keeps the row Modified but makes this
                        // column's value match what it was before the run.
                        metabaseRow[metabaseColumn.ColumnName] = metabaseRow[metabaseColumn.ColumnName, DataRowVersion.Original];
                    }
                }
            }

            return false;
        }

        private static bool IsSilentOperation(DataRow metabaseRow)
        {
            var silentOperation = metabaseRow["SilentOperation"];
            // Both DBNull and null mean not silent. Any other value must be a bool, or the cast
            // throws.
            if (silentOperation != DBNull.Value && silentOperation != null && (bool)silentOperation)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the role of the not accepted version of the row.
        /// </summary>
        /// <param name="synchronizationRow">The row to check.</param>
        /// <returns>The unaccepted role, if any.</returns>
        /// <remarks>
        /// <c>TableRole.Unspecified</c> is returned if at least one row has been accepted.
        /// </remarks>
        private static TableRole GetUnacceptedRole(SynchronizationRow synchronizationRow)
        {
            // Left is checked before Right, so when both are unaccepted only Left is reported.
            if (IsModified(synchronizationRow, TableRole.Left))
            {
                return TableRole.Left;
            }

            if (IsModified(synchronizationRow, TableRole.Right))
            {
                return TableRole.Right;
            }

            return TableRole.Unspecified;
        }

        /// <summary>
        /// Determines whether a given role in a given row has not been accepted.
        /// </summary>
        /// <param name="row">The linker row.</param>
        /// <param name="role">The connector table role.</param>
        /// <returns><c>True</c> if changes has not been accepted, otherwise <c>false</c>.</returns>
        private static bool IsModified(SynchronizationRow row, TableRole role)
        {
            // A missing role counts as accepted.
            return row.RoleExists(role) && row.GetRow(role).RowState == DataRowState.Modified;
        }

        /// <summary>
        /// Rejects a row, but leaves the changes intact for manual repair.
        /// </summary>
        /// <param name="metabaseRow">The row to reject.</param>
        /// <param name="rowsToReject">A collection to add the row to.</param>
        /// <param name="operation">The operation which failed.</param>
        /// <param name="faultReason">Some text describing the reason for the operation failure.</param>
        private void HandleRowFault(
            DataRow metabaseRow,
            ICollection<DataRow> rowsToReject,
            string operation,
            string faultReason)
        {
            this.HandleRowFault(metabaseRow, rowsToReject, operation, faultReason, logAsError: true);
        }

        private void HandleRowFault(
            DataRow metabaseRow,
            ICollection<DataRow> rowsToReject,
            string operation,
            string faultReason,
            bool logAsError)
        {
            // After an abort, faults are counted as skips with a fixed reason and are never logged
            // as errors.
            if (_statistics.IsAborted)
            {
                faultReason = "The synchronization has been aborted.";
                logAsError = false;

                _statistics.AddSkip("due to abort of synchronization");
            }
            else
            {
                _statistics.SkippedDueToErrorCount++;
            }

            RejectMetabaseRow(metabaseRow, rowsToReject, operation, faultReason, logAsError);
        }

        private static void RejectMetabaseRow(
            DataRow metabaseRow,
            ICollection<DataRow> rowsToReject,
            string operation,
            string faultReason,
            bool logAsError)
        {
            // The row is added before the count check, so the 100th row gets the notice instead of
            // its own message.
            rowsToReject.Add(metabaseRow);
            // Errors are cleared so the reverted row does not carry marks from this run into the
            // next.
            metabaseRow.ClearErrors();

            if (rowsToReject.Count > MAX_METABASE_REJECTION_LOG_ENTRIES)
            {
                return;
            }

            if (rowsToReject.Count == MAX_METABASE_REJECTION_LOG_ENTRIES)
            {
                // The notice is only written when the log level is below Warning.
                if (Logger.MinLoggingLevel < LoggingLevel.Warning)
                {
                    Logger.Write(
                        LoggingLevel.Important,
                        "More than {0} metabase recovering operations have been logged. Further logging of recovery messages is disabled.",
                        MAX_METABASE_REJECTION_LOG_ENTRIES);
                }

                return;
            }

            LoggingLevel loggingLevel = logAsError ? LoggingLevel.Error : LoggingLevel.Info;
            string faultReasonPart = string.IsNullOrEmpty(faultReason) ? string.Empty : faultReason + " ";

            Logger.Write(
                loggingLevel,
                "The metabase record '{0}' is marked to be {1}. {2}Changes made to this metabase record will be reset to the initial state.",
                DataRowExtender.Id(metabaseRow),
                operation,
                faultReasonPart);
        }

        private void HandleRowsWithFaultMark(
            DataRow metabaseRow,
            DataRow row,
            IList<DataRow> rowsToReject,
            string operation)
        {
            string faultReason = string.Format(
                "The row '{0}' in table '{1}' is marked with the error '{2}'. ",
                DataRowExtender.Id(row),
                row.Table.TableName,
                row.RowError);

            this.HandleRowFault(metabaseRow, rowsToReject, operation, faultReason, logAsError: false);
        }

        /// <summary>
        /// Checks whether there is a delete conflict on the specified row.
        /// </summary>
        /// <param name="row">
        /// The row to check.
        /// </param>
        /// <returns>
        /// True if the row has a fault, otherwise false.
        /// </returns>
        /// <remarks>
        /// We have to do this, since we no longer thinks delete conflict is acceptable.
        /// However, we still use the absence of a Left or Right row
        /// to indicate that records have been deleted before a row operation.
        /// In this case there is not a delete conflict.
        /// </remarks>
        private bool HasDeleteConflictFault(SynchronizationRow row, IList<DataRow> rowsToReject)
        {
            DataRow metabaseRow = row.GetRow(TableRole.Metabase);

            // Right is checked before Left, so when both are missing only the Right table is named
            // in the log.
            if (!row.RoleExists(TableRole.Right))
            {
                this.HandleInsertionFault(metabaseRow, this._synchronizationTable.RightTable, rowsToReject);
                return true;
            }

            if (!row.RoleExists(TableRole.Left))
            {
                this.HandleInsertionFault(metabaseRow, this._synchronizationTable.LeftTable, rowsToReject);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether a failure to delete records has occurred.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <returns>
        /// True if the row has a fault, otherwise false.
        /// </returns>
        private bool HasDeletionFault(SynchronizationRow row, IList<DataRow> rowsToReject)
        {
            DataRow metabaseRow = row.GetRow(TableRole.Metabase);

            // If a Left row exists, its result is final and Right is not checked, even when the
            // Left IDs differ.
            if (row.RoleExists(TableRole.Left))
            {
                return this.HandleDeletionFault(metabaseRow, row.GetRow(TableRole.Left), rowsToReject);
            }

            return row.RoleExists(TableRole.Right) &&
                this.HandleDeletionFault(metabaseRow, row.GetRow(TableRole.Right), rowsToReject);
        }

        private bool HasInsertionFault(SynchronizationRow row, IList<DataRow> rowsToReject)
        {
            DataRow metabaseRow = row.GetRow(TableRole.Metabase);

            if (!row.RoleExists(TableRole.Right))
            {
                this.HandleInsertionFault(metabaseRow, this._synchronizationTable.RightTable, rowsToReject);
                return true;
            }

            if (!row.RoleExists(TableRole.Left))
            {
                this.HandleInsertionFault(metabaseRow, this._synchronizationTable.LeftTable, rowsToReject);
                return true;
            }

            // From here both provider rows exist. Error marks are checked Left, then Right, then
            // the metabase row itself; the first one found is reported.
            DataRow leftRow = row.GetRow(TableRole.Left);
            if (leftRow.HasRelevantErrors())
            {
                this.HandleRowsWithFaultMark(metabaseRow, leftRow, rowsToReject, "added");
                return true;
            }

            DataRow rightRow = row.GetRow(TableRole.Right);
            if (rightRow.HasRelevantErrors())
            {
                this.HandleRowsWithFaultMark(metabaseRow, rightRow, rowsToReject, "added");
                return true;
            }

            if (metabaseRow.HasRelevantErrors())
            {
                this.HandleRowsWithFaultMark(metabaseRow, metabaseRow, rowsToReject, "added");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads back changes from the left and right connectors into the metabase.
        /// </summary>
        private void ReadBackChanges()
        {
            // The tables only borrow a temporary DataSet so they can be related by Metabase_ID.
            // The finally block detaches them again, so disposing the set leaves them usable.
            using (DataSet linkerDataSet = new DataSet())
            {
                try
                {
                    Logger.Write(LoggingLevel.Debug, "Updating Metabase.");

                    DataTable metabaseTable = _synchronizationTable.MetabaseTable;
                    DataTable leftTable = _synchronizationTable.LeftTable;
                    DataTable rightTable = _synchronizationTable.RightTable;

                    // A DataTable can belong to only one DataSet. Adding a table that still
                    // belongs to another set throws.
                    metabaseTable.ClearDataSet();
                    leftTable.ClearDataSet();
                    rightTable.ClearDataSet();

                    linkerDataSet.Tables.Add(metabaseTable);
                    linkerDataSet.Tables.Add(leftTable);
                    linkerDataSet.Tables.Add(rightTable);

                    // Passing false creates the relation without constraints, so provider rows
                    // with no matching metabase row, or with duplicate IDs, do not cause an error.
                    linkerDataSet.Relations.Add(
                        "MetabaseToLeft",
                        metabaseTable.Columns[METABASE_ID],
                        leftTable.Columns[METABASE_ID],
                        false);
                    linkerDataSet.Relations.Add(
                        "MetabaseToRight",
                        metabaseTable.Columns[METABASE_ID],
                        rightTable.Columns[METABASE_ID],
                        false);

                    foreach (DataRow metabaseRow in metabaseTable.Rows)
                    {
                        // Only Added and Modified metabase rows receive read-back values.
                        if (metabaseRow.RowState != DataRowState.Deleted && metabaseRow.RowState != DataRowState.Unchanged)
                        {
                            DataRow leftLine = null;
                            DataRow rightLine = null;

                            // Only the first matching provider row is used; any further matches
                            // are ignored.
                            if (metabaseRow.GetChildRows("MetabaseToLeft").Any())
                            {
                                leftLine = metabaseRow.GetChildRows("MetabaseToLeft")[0];
                            }

                            if (metabaseRow.GetChildRows("MetabaseToRight").Any())
                            {
                                rightLine = metabaseRow.GetChildRows("MetabaseToRight")[0];
                            }

                            // Keys are read first, then mandatory fields, then ordinary values. A
                            // later step can overwrite a column an earlier one set when the column
                            // names coincide.
                            ReadBackKeys(leftLine, metabaseRow, "LeftKey");
                            ReadBackKeys(rightLine, metabaseRow, "RightKey");

                            ReadBackMetabaseMandatoryFields(leftLine, metabaseRow, string.Empty);
                            ReadBackMetabaseMandatoryFields(rightLine, metabaseRow, RIGHT_METABASE_COLUMN_PREFIX);

                            ReadBackRow(leftLine, metabaseRow, string.Empty);
                            ReadBackRow(rightLine, metabaseRow, RIGHT_METABASE_COLUMN_PREFIX);
                        }
                    }
                }
                finally
                {
                    // Relations must be removed before the tables, because a table that takes part
                    // in a relation cannot be removed from the set.
                    linkerDataSet.Relations.Clear();
                    linkerDataSet.Tables.Clear();
                }
            }
        }

        private void ReadBackRow(DataRow row, DataRow metabaseRow, string columnNamePrefix)
        {
            if (row == null)
            {
                return;
            }

            // The prefix maps metabase columns to provider columns. For example, "right_Name" with
            // prefix "right_" reads provider column "Name". An empty prefix selects every metabase
            // column.
            IEnumerable<string> columnsToUpdate = metabaseRow.Table.Columns.Cast<DataColumn>()
                .Select(column => column.ColumnName)
                .Where(currentColumnTitle => currentColumnTitle.StartsWith(columnNamePrefix));
            foreach (string metabaseTitle in columnsToUpdate)
            {
                var currentColumnTitle = metabaseTitle.Substring(columnNamePrefix.Length);

                if (row.Table.Columns.Contains(currentColumnTitle))
                {
                    var newValue = row[currentColumnTitle];
                    var metabaseColumn = _synchronizationTable.MetabaseTable.Columns[metabaseTitle];
                    var metabaseValue = metabaseRow[metabaseTitle];
                    DataColumn dataColumn = row.Table.Columns[currentColumnTitle];
                    // A value is copied only when it differs under the comparer and the provider
                    // column is significant.
                    if (!_comparer.AreEqual(metabaseColumn, metabaseValue, dataColumn, newValue) &&
                        _synchronizationTable.IsColumnSignificant(dataColumn))
                    {
                        // A value that a provider emptied is not copied. The provider row gets an
                        // error mark instead, and reading stops for the rest of this row's
                        // columns.
                        if (HasValueBeenCleared(metabaseValue, newValue))
                        {
                            string message = string.Format(Properties.Messages.ValueWasEmptyOnReadbackErrorMessage, metabaseValue ?? "<null>", currentColumnTitle, newValue ?? "<null>");
                            Logger.Write(LoggingLevel.Error, message);
                            row.RowError = message;

                            return;
                        }

                        Logger.Write(
                            LoggingLevel.Debug,
                            "Updating Metabase with server side field value '{0}' in field '{1}' of record '{2}' in table '{3}'.",
                            newValue,
                            currentColumnTitle,
                            DataRowExtender.Id(row),
                            row.Table.TableName);
                        metabaseRow[metabaseTitle] = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a non-empty old value becomes null, DBNull or "". For example,
        /// "abc" to DBNull is true, while DBNull to "abc" is false.
        /// </summary>
        private static bool HasValueBeenCleared(object oldValue, object newValue)
        {
            if (oldValue == null || oldValue == DBNull.Value || oldValue.ToString() == string.Empty)
            {
                return false;
            }

            if (oldValue.Equals(newValue))
            {
                return false;
            }

            return newValue == null || newValue == DBNull.Value || newValue.ToString() == string.Empty;
        }

        private void ReadBackKeys(DataRow row, DataRow metabaseRow, string columnNamePrefix)
        {
            if (row == null)
            {
                return;
            }

            var rowTable = row.Table;

            // Key read-back cannot map columns without a primary key, so the whole update stops
            // here.
            if (!rowTable.HasPrimaryKey())
            {
                throw ErrorHandling.CreateException<MissingTablePrimaryKeyException>(
                    "Error reading back keys, because table '{0}' no longer has a primary key defined. The most common case for this is that an error which occurred earlier left the data in an inconsistent state. Metabase will not be updated.",
                    rowTable.TableName);
            }

            // Checking to see if we have new keys to import.
            var keysAreModified = false;
            // Metabase key columns are named by prefix and position. For a two-part key with
            // prefix "LeftKey", they are "LeftKey0" and "LeftKey1", matched to PrimaryKey[0] and
            // PrimaryKey[1].
            for (var index = 0; index < rowTable.PrimaryKey.Length; index++)
            {
                var metabaseColumn = metabaseRow.Table.Columns[columnNamePrefix + index.ToString()];
                var keyColumn = rowTable.PrimaryKey[index];
                keysAreModified = keysAreModified ||
                                  !_comparer.AreEqual(
                                      metabaseColumn, metabaseRow[metabaseColumn], keyColumn, row[keyColumn]);
            }

            if (!keysAreModified)
            {
                return;
            }

            Logger.Write(
                LoggingLevel.Debug,
                "Updating Metabase with server side ID '{0}' of element created in table '{1}'.",
                DataRowExtender.Id(row),
                rowTable.TableName);

            // All key parts are written together once any part differs, so the metabase never
            // holds a mix of old and new key parts.
            for (var index = 0; index < rowTable.PrimaryKey.Length; index++)
            {
                metabaseRow[columnNamePrefix + index.ToString()] = row[rowTable.PrimaryKey[index]];
            }
        }

        private static void ReadBackMetabaseMandatoryFields(DataRow row, DataRow metabaseRow, string columnNamePrefix)
        {
            if (row == null)
            {
                return;
            }

            // Flagged columns are copied without any comparison. The metabase must have a column
            // with the prefixed name, or the lookup below returns null.
            var mandatoryFields = row.Table.Columns.Cast<DataColumn>().Where(x => x.HasFlag("CloudConnector.MetabaseMandatoryField"));
            foreach (var mandatoryField in mandatoryFields)
            {
                var metabaseColumn = metabaseRow.Table.Columns[columnNamePrefix + mandatoryField.ColumnName];
                metabaseRow[metabaseColumn.ColumnName] = row[mandatoryField.ColumnName];
            }
        }

        /// <summary>
        /// Checks for faults when trying to check for fault marks on a specified
        /// metabase row and linker row.
        /// </summary>
        /// <param name="row">
        /// The linker rows to check
        /// </param>
        /// <returns>
        /// True if faults were handled, otherwise false.
        /// </returns>
        private bool HasUpdateFault(SynchronizationRow row, IList<DataRow> rowsToReject)
        {
            // Both provider rows exist here, because HasDeleteConflictFault has already returned
            // false for this row.
            var metabaseRow = row.GetRow(TableRole.Metabase);
            var rightRow = row.GetRow(TableRole.Right);
            var leftRow = row.GetRow(TableRole.Left);

            // Right is checked before Left here, the reverse of the order in HasInsertionFault.
            if (rightRow.HasRelevantErrors())
            {
                this.HandleRowsWithFaultMark(metabaseRow, rightRow, rowsToReject, "updated");
                return true;
            }

            if (leftRow.HasRelevantErrors())
            {
                this.HandleRowsWithFaultMark(metabaseRow, leftRow, rowsToReject, "updated");
                return true;
            }

            if (metabaseRow.HasRelevantErrors())
            {
                this.HandleRowsWithFaultMark(metabaseRow, metabaseRow, rowsToReject, "updated");
                return true;
            }

            return false;
        }
    }
}
