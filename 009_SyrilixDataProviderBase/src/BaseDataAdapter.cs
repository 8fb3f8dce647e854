/*
 * Wraps the ADO.NET fill and update pipeline so that subclasses get hooks around each phase and
 * each row, progress is counted per row, and record counts are capped by a license restriction.
 * Fill resolves the target table and clamps maxRecords. It loads the schema once per table, using
 * a flag that the reader-based FillSchema sets. It counts rows through a RowChanged subscription,
 * which a finally block removes. Update checks the row count unless ApplyLicense was called, then
 * lets subclasses filter the rows and sorts them by row state. Per-row failures go to a
 * RowErrorHandler, and its error count is carried between rows in _updateRowErrors.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using Syrilix.CloudConnector.Common;
using System.Collections.ObjectModel;
using Syrilix.Diagnostics;
using Syrilix.License.Interfaces;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Common;

namespace Syrilix.Data.ProviderBase
{
    [DesignerCategory("Code")]
    public class BaseDataAdapter : DbDataAdapter, ILicensable, ISupportsMaxErrors, IProgressIndicator
    {
        /// <summary>
        /// -1 disables the restriction; any other value clamps every Fill, and it also limits the
        /// Update row count while the adapter is unlicensed.
        /// </summary>
        private readonly int _maxRecordLicenseRestriction;
        private readonly string _providerInvariantName;
        private bool _isLicensed;
        /// <summary>
        /// Running error count for one Update call. It is reset at the start and handed to each new
        /// RowErrorHandler, then read back, so the count spans the whole batch rather than a single
        /// row.
        /// </summary>
        private int _updateRowErrors;
        private readonly ProgressTracker _progressTracker = new ProgressTracker();
        /// <summary>
        /// Filled by subclasses through RegisterSkippableException and passed to every
        /// RowErrorHandler this adapter creates.
        /// </summary>
        private readonly ICollection<Type> _skippableExceptions = new Collection<Type>();

        public int MaxErrors { get; set; } = 10;

        protected BaseDataAdapter(int maxRecordLicenseRestriction, string providerInvariantName)
        {
            _providerInvariantName = providerInvariantName;
            _maxRecordLicenseRestriction = maxRecordLicenseRestriction;
        }

        public virtual int ElementsProcessed => _progressTracker.ElementsProcessed;

        #region Fill
        protected sealed override DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType, IDbCommand command, string srcTable, CommandBehavior behavior)
        {
            return base.FillSchema(dataSet, schemaType, command, srcTable, behavior);
        }

        /// <summary>
        /// Only this command-based DataTable overload runs the BeforeFillSchema hook; the DataSet
        /// overload above goes straight to the base class.
        /// </summary>
        protected sealed override DataTable FillSchema(DataTable dataTable, SchemaType schemaType, IDbCommand command, CommandBehavior behavior)
        {
            BeforeFillSchema();
            return base.FillSchema(dataTable, schemaType, command, behavior);
        }

        protected sealed override int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable, IDbCommand command, CommandBehavior behavior)
        {
            // The table is resolved before the try block so that the finally block can always
            // unsubscribe and run AfterFill, even when filling throws.
            var table = GetFillTable(dataSet, srcTable);
            try
            {
                maxRecords = BeforeFillInternal(table, maxRecords, command);
                return base.Fill(dataSet, startRecord, maxRecords, srcTable, command, behavior);
            }
            finally
            {
                AfterFillInternal(table);
            }
        }

        private DataTable GetFillTable(DataSet dataSet, string srcTable)
        {
            // With Passthrough, an unmapped srcTable is used as the DataSet table name. A missing
            // table is created here so the RowChanged handler is attached before base.Fill adds
            // rows.
            var mapping = DataTableMappingCollection.GetTableMappingBySchemaAction(TableMappings, srcTable, srcTable, MissingMappingAction.Passthrough);
            var name = mapping.DataSetTable;
            return dataSet.Tables.Contains(name) ? dataSet.Tables[name] : dataSet.Tables.Add(name);
        }

        private int BeforeFillInternal(DataTable table, int recordLimit, IDbCommand command)
        {
            _progressTracker.Reset();
            table.RowChanged += TableRowChanged;
            if (_maxRecordLicenseRestriction != -1)
            {
                // Example with a restriction of 100: a requested 0, which ADO.NET treats as all
                // rows, becomes 100; 250 becomes 100; 40 stays 40. Licensing does not affect this
                // clamp.
                recordLimit = recordLimit == 0 ? _maxRecordLicenseRestriction : Math.Min(recordLimit, _maxRecordLicenseRestriction);
            }

            // The flag is set by MarkAsFilled in the reader-based FillSchema override, so the
            // schema is loaded only on the first fill of a given table.
            if (table.ExtendedProperties["SchemaFilled"] == null)
            {
                this.FillSchema(table, SchemaType.Source);
            }

            BeforeFill(table, recordLimit, command);
            return recordLimit;
        }

        private void TableRowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Only additions step the tracker, so during a fill ElementsProcessed equals the
            // number of rows added so far.
            if (e.Action == DataRowAction.Add)
            {
                _progressTracker.Step();
            }
        }

        protected virtual void BeforeFillSchema()
        {
        }

        protected virtual void BeforeFill(DataTable table, int maxRecords, IDbCommand command)
        {
        }

        protected virtual void AfterFill(DataTable table)
        {
        }

        private void AfterFillInternal(DataTable dataTable)
        {
            // Resetting here makes ElementsProcessed read zero once the fill is over.
            _progressTracker.Reset();
            dataTable.RowChanged -= TableRowChanged;
            AfterFill(dataTable);
        }

        /// <summary>
        /// Only the first table of the array gets the record clamp, progress tracking and the
        /// Before/After hooks.
        /// </summary>
        protected override int Fill(DataTable[] dataTables, int startRecord, int maxRecords, IDbCommand command, CommandBehavior behavior)
        {
            try
            {
                maxRecords = BeforeFillInternal(dataTables[0], maxRecords, command);
                return base.Fill(dataTables, startRecord, maxRecords, command, behavior);
            }
            finally
            {
                AfterFillInternal(dataTables[0]);
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Every processed row steps progress, whether or not it failed, before error handling
        /// runs.
        /// </summary>
        protected sealed override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            _progressTracker.Step();
            HandleRowError(value);
        }

        /// <summary>
        /// Takes the connection from SelectCommand, or from InsertCommand when no select command is
        /// set. Either way it must be a BaseDataConnection, or an InvalidOperationException is
        /// thrown.
        /// </summary>
        protected RowErrorHandler CreateRowErrorHandler()
        {
            BaseDataConnection connection = null;
            if (this.SelectCommand == null)
            {
                connection = this.InsertCommand.Connection as BaseDataConnection;
                if (connection == null)
                {
                    throw new InvalidOperationException("InsertCommand.Connection could not be cast to BaseDataConnection");
                }
            }
            else
            {
                connection = this.SelectCommand.Connection as BaseDataConnection;
                if (connection == null)
                {
                    throw new InvalidOperationException("SelectCommand.Connection could not be cast to BaseDataConnection");
                }
            }
            return new RowErrorHandler(_updateRowErrors, MaxErrors, _skippableExceptions, connection);
        }

        /// <summary>
        /// Errors reported by the base update go straight to the handler. Otherwise the
        /// AfterRowUpdate hook runs, and any exception it throws is handled as that row's error.
        /// The updated count is stored afterwards.
        /// </summary>
        private void HandleRowError(RowUpdatedEventArgs value)
        {
            var rowErrorHandler = CreateRowErrorHandler();
            if (value.Errors != null)
            {
                rowErrorHandler.HandleRowErrorAfterUpdate(value.Row, value.Errors);
            }
            else
            {
                try
                {
                    AfterRowUpdate(value);
                }
                catch (Exception ex)
                {
                    rowErrorHandler.HandleRowErrorAfterUpdate(value.Row, ex);
                }
            }
            _updateRowErrors = rowErrorHandler.UpdateRowErrors;
        }

        private void HandleRowError(DataRow row, Exception exception)
        {
            var rowErrorHandler = CreateRowErrorHandler();
            rowErrorHandler.HandleRowError(row, exception);
            _updateRowErrors = rowErrorHandler.UpdateRowErrors;
        }

        private void HandleRowErrors(MultipleRowErrorsException exception)
        {
            var rowErrorHandler = CreateRowErrorHandler();
            rowErrorHandler.HandleRowErrors(exception);
            _updateRowErrors = rowErrorHandler.UpdateRowErrors;
        }

        protected virtual void AfterRowUpdate(RowUpdatedEventArgs value)
        {
        }

        protected sealed override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            try
            {
                BeforeRowUpdate(value.Command, value.Row);
            }
            catch (Exception ex)
            {
                // With ContinueUpdateOnError off, the failure stops the update; otherwise the row
                // is skipped.
                if (!this.ContinueUpdateOnError)
                {
                    throw;
                }
                // A null command together with SkipCurrentRow makes DbDataAdapter execute nothing
                // for this row and move on.
                value.Command = null;
                value.Status = UpdateStatus.SkipCurrentRow;
                HandleRowError(value.Row, ex);
            }
        }

        protected virtual void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            // Parameters are set before logging. The log call runs inside AccessDeleted so that a
            // deleted row's index and ID can still be read.
            SetRowUpdateParameters(command, row);
            var operationType = row.RowState;
            using (row.AccessDeleted())
            {
                Logger.Write(LoggingLevel.Verbose, "Initializing row-operation for row {0} with ID '{1}' and row-state '{2}'.", row.Index(), row.Id(), operationType);
            }
        }

        /// <summary>
        /// A deleted row sets only the "ID" parameter, from its original value in the GetIdField
        /// column. Any other row puts itself into the "Row" parameter and copies each remaining
        /// parameter from its SourceColumn.
        /// </summary>
        private void SetRowUpdateParameters(IDbCommand command, DataRow row)
        {
            if (row.RowState == DataRowState.Deleted)
            {
                using (row.AccessDeleted())
                {
                    ((DataParameter)command.Parameters["ID"]).Value = row[GetIdField()];
                }
                return;
            }

            ((DataParameter)command.Parameters["Row"]).Value = row;
            foreach (DataParameter parameter in command.Parameters)
            {
                if (parameter.ParameterName != "Row")
                {
                    // DBNull becomes null. For example, a DBNull in column "Name" leaves that
                    // parameter's Value as null rather than DBNull.Value.
                    parameter.Value = row[parameter.SourceColumn] == DBNull.Value ? null : row[parameter.SourceColumn];
                }
            }
        }

        protected virtual string GetIdField()
        {
            return "ID";
        }

        public sealed override int Update(DataSet dataSet)
        {
            // Only the first table of the DataSet is updated, with an empty default table mapping.
            var dataRows = dataSet.Tables[0].Rows.Cast<DataRow>().ToArray();
            return this.Update((IEnumerable<DataRow>)dataRows, new DataTableMapping());
        }

        private int Update(IEnumerable<DataRow> dataRows, DataTableMapping mapping)
        {
            _progressTracker.Reset();
            _updateRowErrors = 0;
            var completeDataRows = dataRows.ToArray();
            // The count is checked before InitializeUpdate, so rows that a subclass later filters
            // out still count toward the limit.
            CheckItemCountRestrictions(completeDataRows.Count());

            Logger.Write(LoggingLevel.Verbose, "Initializing ADO adapter update.");
            completeDataRows = InitializeUpdate(completeDataRows).ToArray();
            Logger.Write(LoggingLevel.Verbose, "Determined {0} table-row operation{1}.", completeDataRows.Length, completeDataRows.Length == 1 ? string.Empty : "s");
            int items = 0;
            // base.Update is skipped when no rows remain, but AfterUpdate still runs.
            if (completeDataRows.Length > 0)
            {
                items = base.Update(completeDataRows, mapping);
            }

            try
            {
                AfterUpdate();
            }
            catch (MultipleRowErrorsException ex)
            {
                HandleRowErrors(ex);
            }
            _progressTracker.Reset();
            return items;
        }

        /// <summary>
        /// Returns early when there is no restriction, when the adapter is licensed, or when the
        /// count is within the limit. For example, an unlicensed adapter with a limit of 100 throws
        /// for 101 rows.
        /// </summary>
        private void CheckItemCountRestrictions(int itemCount)
        {
            if (_maxRecordLicenseRestriction == -1)
            {
                return;
            }

            if (_isLicensed)
            {
                return;
            }

            if (itemCount <= _maxRecordLicenseRestriction)
            {
                return;
            }

            throw new ItemCountLimitationExceededException(string.Format(Syrilix_Data_ProviderBase_Texts.MaxItemsExceededMessage, _maxRecordLicenseRestriction, _providerInvariantName, itemCount));
        }

        protected virtual IEnumerable<DataRow> InitializeProviderSpecificUpdate(IEnumerable<DataRow> dataRows)
        {
            return dataRows;
        }

        private IEnumerable<DataRow> InitializeUpdate(IEnumerable<DataRow> dataRows)
        {
            var filteredRows = InitializeProviderSpecificUpdate(dataRows);
            // LINQ OrderBy is stable, so rows with the same state keep their incoming order.
            var sortedItems = filteredRows.OrderBy(x => x, new DataRowByRowStateComparer()).ToList();

            return sortedItems;
        }

        protected virtual void AfterUpdate()
        {
        }

        protected sealed override int Update(DataRow[] dataRows, DataTableMapping tableMapping)
        {
            return this.Update((IEnumerable<DataRow>)dataRows, tableMapping);
        }
        #endregion

        #region Fill Shema

        protected sealed override DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType, string srcTable, IDataReader dataReader)
        {
            return base.FillSchema(dataSet, schemaType, srcTable, dataReader);
        }

        protected sealed override DataTable FillSchema(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            // Whatever FillSchemaInternal returns gets the flag that stops BeforeFillInternal from
            // loading the schema again; by default the table is returned unchanged.
            var result = FillSchemaInternal(dataTable, schemaType, dataReader);
            MarkAsFilled(result);
            return result;
        }

        protected virtual DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            return dataTable;
        }

        private static void MarkAsFilled(DataTable dataTable)
        {
            dataTable.ExtendedProperties["SchemaFilled"] = true;
        }
        #endregion

        #region ILicensable Members

        /// <summary>
        /// After the caller check succeeds, this lifts only the Update row-count check; the Fill
        /// clamp still applies.
        /// </summary>
        public void ApplyLicense(string licenseFilePath)
        {
            LicenseHelper.EnsureCallerIsSyrilix();
            _isLicensed = true;
        }

        #endregion

        protected void RegisterSkippableException(Type exceptionType)
        {
            _skippableExceptions.Add(exceptionType);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected static T GetColumnValue<T>(DataRow row, string columnName)
        {
            using (row.AccessDeleted())
            {
                if (!row.Table.Columns.Contains(columnName))
                {
                    return default(T);
                }

                object value = row[columnName];
                if (value == null || value == DBNull.Value)
                {
                    return default(T);
                }

                if (value is T)
                {
                    return (T)value;
                }

                return default(T);
            }
        }
    }
}
