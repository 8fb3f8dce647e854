/*
 * Fills a DataTable with one row per file-system element and routes row updates back to the file
 * system. BeforeFillSchema first sets up file-system access from the select text, and
 * FillSchemaInternal builds columns keyed on the file path. Fill then reads rows, drops filtered
 * ones while keeping folders that still hold kept rows, logs access errors and narrows to the
 * selected fields. Last, it removes conflict copies and marks their originals. During update, each
 * row is wrapped in CrudParameters and handed to the command through its CrudParameters parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    [DesignerCategory("Code")]
    public class DataAdapter : BaseDataAdapter
    {
        /// <summary>
        /// Reset to zero at the start of both Fill and InitializeProviderSpecificUpdate. During a
        /// fill it counts rows inside the filter; during an update it counts rows updated.
        /// </summary>
        private int _elementsProcessed;

        public DataAdapter(int maxRecordLicenseRestriction) : base(maxRecordLicenseRestriction, Provider.InvariantName)
        {
            // Registers NamingRestrictionViolationException with the base adapter as a skippable
            // error type.
            RegisterSkippableException(typeof(NamingRestrictionViolationException));
        }

        protected override void BeforeFillSchema()
        {
            var dataConnection = (DataConnection)SelectCommand.Connection;

            var selectStatement = SelectCommand.CommandText;

            // An empty command text is treated as selecting every field with no filter.
            if (string.IsNullOrEmpty(selectStatement))
            {
                selectStatement = "SELECT *";
            }

            dataConnection.InitializeFileSystemAccess(selectStatement);
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            // Ignore makes the fill drop values for columns this schema does not define instead of
            // adding those columns.
            MissingSchemaAction = MissingSchemaAction.Ignore;

            var connection = (DataConnection) SelectCommand.Connection;

            var columns = new ColumnDefinitions(connection.FileSystem, connection.FieldNames, connection.IncludeExtendedAttributes, connection.IncludeOwner);
            // Columns come from the same ColumnDefinitions the DataReader uses, so values line up
            // by position. The file path then becomes the primary key, so a second row with the
            // same path is rejected on add. The ColumnChanged handler rewrites a row's path
            // whenever its conflict role changes.
            columns.CreateColumns(dataTable);

            //define primary key
            dataTable.PrimaryKey = new[] { dataTable.Columns[connection.FieldNames.ColumnNameFilePath] };

            //events
            dataTable.ColumnChanged += (s,e) => DataTableOnColumnChanged(connection.FieldNames, e);
            return dataTable;
        }

        protected override int Fill(DataTable[] dataTables, IDataReader dataReader, int startRecord, int maxRecords)
        {
            _elementsProcessed = 0;

            if (dataTables == null)
            {
                throw new ArgumentNullException("dataTables");
            }

            if (dataReader == null)
            {
                throw new ArgumentNullException("dataReader");
            }

            // Only a single result table is supported.
            if (dataTables.Length != 1)
            {
                throw ErrorHandling.CreateException("Unexpected data tables count: {0}",dataTables.Length);
            }

            //skip startRecord amount of records
            for (int i = 0; i < startRecord; i++)
            {
                // Skipping stops early if the reader runs out, which leaves nothing to fill.
                if (!dataReader.Read())
                {
                    break;
                }
            }

            var table = dataTables[0];
           
            FillTable(dataReader, maxRecords, table);

            // Conflict handling runs last, and the returned count reflects the table after
            // conflict rows are removed.
            SetChangeProhibitedMarks(table);

            return table.Rows.Count;
        }

        private void SetChangeProhibitedMarks(DataTable table)
        {
            var fieldNames = ((DataConnection)SelectCommand.Connection).FieldNames;

            // Iterates over a copy because conflict rows are removed inside the loop. A CONFLICT
            // row whose path, with the FileNameSuffixRegex match removed, equals another row's
            // path marks that row as change-prohibited and ORIGINAL. The conflict row itself is
            // then removed.
            foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
            {
                using (row.AccessDeleted())
                {
                    // A missing conflict column ends the whole method at the first row, so no row
                    // is removed and AcceptChanges is not called.
                    if (!row.Table.Columns.Contains(fieldNames.ConflictRoleField))
                    {
                        // clouds that don't provide special conflict handling fields can't be handled correctly.
                        // all conflicting files will be uploaded to it's original location and only if we recognize that the file has been changed earlier.
                        // But we'll overwrite any version that has already been there then.
                        return;
                    }
                    if (row[fieldNames.ConflictRoleField] as string != "CONFLICT")
                    {
                        continue;
                    }
                    var filePath = row[fieldNames.ColumnNameFilePath] as string ?? string.Empty;
                    var originalRow = table.FindRow(fieldNames.ColumnNameFilePath, Constants.FileNameSuffixRegex.Replace(filePath, string.Empty));
                    if (originalRow != null)
                    {
                        originalRow.SetChangeProhibited();
                        // Setting ORIGINAL fires DataTableOnColumnChanged, which returns early for
                        // that value, so the original's path is not rewritten.
                        originalRow[fieldNames.ConflictRoleField] = "ORIGINAL";
                    }
                }
                // never accept conflict files.
                // if the original is selected and the old copy of it (edited by the user since) is also selected it will be uploaded before the original
                // that will overwrite the already backed up copy, screwing up the backup.
                // with the next sync we'll see it again and then them backup is even more obsolete.
                table.Rows.Remove(row);
            }
            // Commits the ORIGINAL markings and the removals so they are not seen as pending
            // changes.
            table.AcceptChanges();
        }

        private void FillTable(IDataReader dataReader, int maxRecords, DataTable table)
        {
            var dataConnection = (DataConnection) SelectCommand.Connection;

            // Zero or a negative value means no limit.
            if (maxRecords < 1)
            {
                maxRecords = Int32.MaxValue;
            }

            // CheckForAccessErrors runs after RestoreFolders, whose AcceptChanges removes filtered
            // rows so their errors are skipped. SelectFields comes after both because they read
            // the file path and IsFolder columns.
            var errorData = ReadRecords(maxRecords, (DataReader) dataReader, table);

            RestoreFolders(table, dataConnection.FieldNames);

            CheckForAccessErrors(dataConnection.FieldNames, errorData);

            dataConnection.SelectFields(table);

            // These extended properties name the conflict role and change detection columns. They
            // are set only when those columns survive field selection.
            SetExtendedPropertyFieldName(table, dataConnection.FieldNames.ConflictRoleField, "CloudConnector.ConflictRoleField");
            SetExtendedPropertyFieldName(table, dataConnection.FieldNames.ColumnNameLastChanged, "CloudConnector.ChangeDetectionField");
        }

        private static void SetExtendedPropertyFieldName(DataTable table, string columnName, string extendedProperty)
        {
            if (!table.Columns.Contains(columnName))
            {
                return;
            }
            table.ExtendedProperties[extendedProperty] = columnName;
        }

        private static void CheckForAccessErrors(FieldNames fieldNames, IDictionary<DataRow, IEnumerable<Exception>> errorData)
        {
            foreach (var dataRow in errorData.Keys)
            {
                // Rows removed by RestoreFolders are no longer Unchanged, so only kept rows are
                // reported.
                if (dataRow.RowState != DataRowState.Unchanged) 
                {
                    //don't care about this error, when this state holds all errors already have been handled
                    continue;
                }

                var errors = errorData[dataRow];
                // Only a ChildrenAccessException is logged, as a warning that files under this
                // element may be missing.
                var accessError = errors.FirstOrDefault(x => x is ChildrenAccessException);
                if (accessError != null)
                {
                    Logger.Write(LoggingLevel.Warning, "Element '{0}' couldn't be accessed: {1} Some files may be omitted in the result.", dataRow[fieldNames.ColumnNameFilePath], accessError.Message);
                }
            }
        }

        private static void RestoreFolders(DataTable table, FieldNames fieldNames)
        {
            // The deleted rows are the ones ReadRecords filtered out.
            var notDeletedRows = table.Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted).ToList();
            var deletedRows = table.Rows.Cast<DataRow>().Where(x => x.RowState == DataRowState.Deleted).ToList();

            foreach (var dataRow in deletedRows)
            {
                // Rejecting the deletions first returns the rows to Unchanged, so their IsFolder
                // value can be read; reading a deleted row's current value would throw.
                dataRow.RejectChanges();
            }

            //prevent temporary deletion of folders that are not empty
            var deletableRows = deletedRows.Where(x => !(bool) x[fieldNames.ColumnNameIsFolder] || !x.HasChildren(notDeletedRows, fieldNames.ColumnNameFilePath));
            foreach (var dataRow in deletableRows)
            {
                dataRow.Delete();
            }

            // Accepting removes the re-deleted rows from the table entirely.
            table.AcceptChanges();
        }

        public override int ElementsProcessed
        {
            get { return _elementsProcessed; }
        }

        /// <summary>
        /// Each pass builds one row. Errors from reading or adding the row and the element's own
        /// Error are gathered. Rows outside the filter are marked deleted, and rows inside it are
        /// counted and recorded with their errors.
        /// </summary>
        private IDictionary<DataRow, IEnumerable<Exception>> ReadRecords(int maxRecords, DataReader reader, DataTable table)
        {
            Dictionary<DataRow, IEnumerable<Exception>> errorData = new Dictionary<DataRow, IEnumerable<Exception>>();
            while (true)
            {
                object[] values = new object[reader.FieldCount];
                var errorHandler = CreateRowErrorHandler();
                DataRow dataRow = null;
                Exception caughtException = null;
                try
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                    reader.GetValues(values);
                    dataRow = table.Rows.Add(values);
                    // Accepting at once makes the row Unchanged, so a later Delete marks it
                    // Deleted instead of detaching it, which RestoreFolders relies on.
                    dataRow.AcceptChanges();
                }
                catch (Exception ex)
                {
                    caughtException = ex;
                }

                // The element's Error replaces any exception caught while adding the row.
                if (reader.ElementError != null)
                {
                    caughtException = reader.ElementError;
                }

                // A row that could not be added is logged as a warning and skipped; this path is
                // also taken when Read itself throws.
                if (dataRow == null)
                {
                    Logger.LogException(LoggingLevel.Warning, caughtException);
                    continue;
                }

                if (IsRowInFilter(dataRow))
                {
                    _elementsProcessed++;
                    if (caughtException != null)
                    {
                        errorHandler.HandleRowError(dataRow, caughtException);
                    }
                    errorData.Add(dataRow, errorHandler.RowErrors);
                }
                else
                {
                    //ignore filtered elements. Needed to ignore the accompanying visual files and e.g. *.af files.

                    // the problem with filtering is that we cannot determine in the end, if a file is filtered out because of the restrictions in the connectionstring (and then should be delete in case of sync) 
                    // or is excluded by A PLUGIN to intentionally delete a metadata file (This case could be omitted when we are not sure if the reader actually gives us all files including "hidden" ones)
                    
                    dataRow.Delete();
                }

                // Only rows inside the filter count toward maxRecords. With maxRecords 3, reading
                // stops when the third matching row is added, however many filtered rows came
                // before.
                if (_elementsProcessed == maxRecords)
                {
                    return errorData;
                }
            }

            return errorData;
        }

        private bool IsRowInFilter(DataRow row)
        {
            var dataConnection = (DataConnection) SelectCommand.Connection;
            var dsIsRowInFilter = dataConnection.IsRowInFilter(row);
            return dsIsRowInFilter;
        }

        private static void DataTableOnColumnChanged(FieldNames fieldNames, DataColumnChangeEventArgs e)
        {
            if (e.Column.ColumnName != fieldNames.ConflictRoleField)
            {
                //only do something for the conflict field
                return;
            }
            // Example: setting the role to 'CONFLICT' on 'docs/report.txt' strips any
            // FileNameSuffixRegex match from the name and appends ' (L2CC-CONFLICT)'. An empty
            // role only strips the suffix, and 'ORIGINAL' leaves the path alone.
            var conflictValue = e.Row[fieldNames.ConflictRoleField] as string ?? string.Empty;
            if (conflictValue == "ORIGINAL")
            {
                return;
            }
            if (!string.IsNullOrEmpty(conflictValue))
            {
                conflictValue = string.Format(" (L2CC-{0})", conflictValue);
            }
            var filePath = e.Row[fieldNames.ColumnNameFilePath] as string ?? string.Empty;
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            FilePath path = FilePath.Create(filePath, '/');
            path.FileName = Constants.FileNameSuffixRegex.Replace(path.FileName, string.Empty);
            path.FileName = path.FileName + conflictValue;
            
            // Writing the path fires ColumnChanged again, but for the path column, so the handler
            // returns at its first check.
            e.Row[fieldNames.ColumnNameFilePath] = path.ToString();
        }

        protected override IEnumerable<DataRow> InitializeProviderSpecificUpdate(IEnumerable<DataRow> dataRows)
        {
            // Materialized once so the rest of the method works on a fixed list.
            dataRows = dataRows.ToList();
            _elementsProcessed = 0;
            var selectStatement = SelectCommand.CommandText;
            var dataConnection = (DataConnection) SelectCommand.Connection;
            // File-system access is rebuilt from the select statement before any row is written.
            dataConnection.InitializeFileSystemAccess(selectStatement);
            return dataRows.PrepareChanges(dataConnection.FieldNames);
        }

        protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            var fieldNames = ((DataConnection) SelectCommand.Connection).FieldNames;
            // The CrudParameters parameter is the one DataCommandBuilder adds to each command, and
            // FileSystemCommand reads the row back through it.
            var crudParameters = new CrudParameters(row, fieldNames);

            ((IDataParameter)command.Parameters["CrudParameters"]).Value = crudParameters;
        }

        protected override void AfterRowUpdate(System.Data.Common.RowUpdatedEventArgs value)
        {
            _elementsProcessed++;
        }

        /// <summary>
        /// The file path identifies each row, matching the table's primary key.
        /// </summary>
        protected override string GetIdField()
        {
            var fieldNames = ((DataConnection)SelectCommand.Connection).FieldNames;
            return fieldNames.ColumnNameFilePath;
        }
    }
}
