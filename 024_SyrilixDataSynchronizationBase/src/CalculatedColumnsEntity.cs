/*
 * Wraps an inner data entity and adds calculated columns, each defined by a name and an
 * expression. On read, the inner entity fills the table. Each dynamic column is then added or
 * reused, filled row by row from a compiled CalculatedColumn, and every row's state is put back as
 * it was. On write, calculated values are pushed back into source fields with SetValue. The
 * dynamic columns, and any primary key built on them, are removed before the inner write and
 * restored afterwards. Compiled columns live in a static cache keyed by connection name, entity
 * display name and column name.
 */
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.CalculatedColumns;
using Syrilix.Data.Sdr.Operations.Ado;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Synchronization.Base
{
    internal class CalculatedColumnsEntity : IDataEntity, CloudConnector.Common.IProgressIndicator
    {
        /// <summary>
        /// Shared by every instance, so entities that have the same connection name, display name
        /// and column name reuse one compiled column.
        /// </summary>
        private static readonly Cache<string, CalculatedColumn> _cache = new Cache<string, CalculatedColumn>(TimeSpan.MaxValue, 100);

        private readonly IEnumerable<IDynamicColumnDefinition> _dynamicColumns;
        private readonly IDataEntity _innerDataEntity;
        private readonly string _connectionName;

        /// <summary>
        /// Progress, naming, direction and mandatory columns all come straight from the wrapped
        /// entity.
        /// </summary>
        public int ElementsProcessed { get { return _innerDataEntity.ElementsProcessed; } }
        public string DisplayName { get { return _innerDataEntity.DisplayName; } }
        public EntityDirection Direction { get { return _innerDataEntity.Direction; } }
        public string ConnectionString { get { return _innerDataEntity.ConnectionString; } }
        public IEnumerable<string> MandatoryColumns { get { return _innerDataEntity.MandatoryColumns; } }

        /// <summary>
        /// With an empty definition list, Read only adds an AcceptChanges after the inner read, and
        /// Write passes the table through unchanged apart from that step.
        /// </summary>
        public CalculatedColumnsEntity(IDataEntity innerDataEntity) : this(innerDataEntity, String.Empty, new List<IDynamicColumnDefinition>())
        {
        }

        public CalculatedColumnsEntity(IDataEntity innerDataEntity, string connectionName, IEnumerable<IDynamicColumnDefinition> dynamicColumns)
        {
            // connectionName is not checked; string concatenation treats null as empty, so a null
            // name still produces a usable cache key.
            ErrorHandling.CheckForNull("innerDataEntity", innerDataEntity);
            ErrorHandling.CheckForNull("dynamicColumns", dynamicColumns);

            _dynamicColumns = dynamicColumns;
            _innerDataEntity = innerDataEntity;
            _connectionName = connectionName;
        }

        public void Read(DataTable table, int count)
        {
            ErrorHandling.CheckForNull("table", table);

            _innerDataEntity.Read(table, count);
            AddDynamicFields(table);

            // Commits both the inner rows and the computed values, so a freshly read table reports
            // no pending changes.
            table.AcceptChanges();
        }

        private void AddDynamicFields(DataTable table)
        {
            AddDynamicFields(table, _dynamicColumns);
        }

        private void AddDynamicFields(DataTable table, IEnumerable<IDynamicColumnDefinition> dynamicColumns)
        {
            foreach(IDynamicColumnDefinition dynamicColumn in dynamicColumns)
            {
                CalculatedColumn calculatedColumn = GetCalculatedColumn(dynamicColumn, table);

                // Reuses a column the inner entity already returned under the same name, since
                // adding a second column with that name to the collection would throw.
                DataColumn newColumn = table.Columns.Contains(dynamicColumn.Name) ? table.Columns[dynamicColumn.Name] : new DataColumn(dynamicColumn.Name, calculatedColumn.GetColumnType());
                if (!table.Columns.Contains(newColumn.ColumnName))
                    table.Columns.Add(newColumn);
                // Cleared so cells can be assigned below; it is set again from the calculated
                // column's IsReadOnly once every row has been filled.
                newColumn.ReadOnly = false;

                foreach (DataRow row in table.Rows)
                {
                    // Captured before the assignment, because writing a cell turns an Unchanged
                    // row into Modified; SetRowState restores this value. Deleted and detached
                    // rows are skipped because their current values cannot be read.
                    DataRowState rowState = row.RowState;
                    if (rowState == DataRowState.Deleted || rowState == DataRowState.Detached)
                        continue;

                    object value = CalculateValue(row.CreateRecord(), dynamicColumn.Name, calculatedColumn);
                    row[dynamicColumn.Name] = value;

                    SetRowState(row, rowState);
                }

                newColumn.ReadOnly = calculatedColumn.IsReadOnly;
            }
        }

        /// <summary>
        /// Fails loudly rather than leaving a computed value looking like a user edit that the next
        /// Write would push back.
        /// </summary>
        private static void SetRowState(DataRow row, DataRowState rowState)
        {
            if (!row.SetState(rowState))
            {
                throw ErrorHandling.CreateException("Error adding dynamic column: Row state could not be reset to " + rowState.ToString());
            }
        }

        /// <summary>
        /// A cached column is reused only while its script's hash equals the hash of the current
        /// expression. A stale entry is disposed and recompiled against the schema of the table
        /// passed in now.
        /// </summary>
        private CalculatedColumn GetCalculatedColumn(IDynamicColumnDefinition dynamicColumn, DataTable table)
        {
            string dynamicColumnName = dynamicColumn.Name;
            int expressionPattern = dynamicColumn.Expression.GetHashCode();
            string cacheKey = _connectionName + "." + _innerDataEntity.DisplayName + "." + dynamicColumnName;
            CalculatedColumn calculatedColumn;

            if (_cache.Contains(cacheKey))
            {
                CalculatedColumn cachedColumn = _cache.Get(cacheKey);
                if (cachedColumn.Script.GetHashCode() == expressionPattern)
                {
                    return cachedColumn;
                }
                else
                    cachedColumn.Dispose();
            }

            calculatedColumn = new CalculatedColumn { Schema = table.ConvertSchema(), Script = dynamicColumn.Expression };

            try
            {
                calculatedColumn.Compile();
            }
            catch (Exception ex)
            {
                throw ErrorHandling.CreateException(ex, "Couldn't compile dynamic column '{0}': {1}", dynamicColumn.Name, ex.Message);
            }
            // Overwrites any stale entry for the same key, so later lookups get the newly compiled
            // script.
            _cache.Set(cacheKey, calculatedColumn);

            return calculatedColumn;
        }

        private static object CalculateValue(Record record, string columnName, CalculatedColumn calculatedColumn)
        {
            try
            {
                // A null result is stored as DBNull.Value, which is how DataRow represents a
                // missing value.
                return calculatedColumn.GetValue(record) ?? DBNull.Value;
            }
            catch (Exception ex)
            {
                throw ErrorHandling.CreateException(ex, "Error while retrieving value from dynamic column '{0}': {1}", columnName, ex.Message);
            }
        }


        /// <summary>
        /// Only Added and Modified rows are mapped back. Rows that fail are kept out of the inner
        /// write and are left pending with a RowError afterwards.
        /// </summary>
        public IEntityStatistics Write(DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);

            List<DataRow> rowsWithErrors = new List<DataRow>();

            foreach (var dynamicColumn in _dynamicColumns)
            {
                // Definitions whose column is not in the table, for example because it was never
                // read, are skipped.
                if (!table.Columns.Contains(dynamicColumn.Name))
                    continue;

                try
                {
                    UpdateRows(table, dynamicColumn, rowsWithErrors);
                }
                catch (Exception ex)
                {
                    throw ErrorHandling.CreateException(ex, "Error while writing value to dynamic column '{0}': {1}", dynamicColumn.Name, ex.Message);
                }
            }

            // Must run before RemoveDynamicColumns, because ADO.NET refuses to remove a column
            // that is part of the table's primary key.
            var primaryKeyColumnsInDynamic = GetAndRemoveDynamicPrimaryKeyColumns(table);
            RemoveDynamicColumns(table);

            // Captured before the loop below, because AcceptChanges turns Added rows into
            // Unchanged. Failed new rows are hidden from the inner write that way; failed existing
            // rows are rejected back to their original values. The captured list lets them be
            // marked Added again after the write.
            var addedRowsWithErrors = rowsWithErrors.Where(row => row.RowState == DataRowState.Added).ToList();
            foreach (var row in rowsWithErrors)
                if (row.RowState == DataRowState.Added)
                    row.AcceptChanges();
                else
                    row.RejectChanges();

            // The inner entity sees only source columns at this point.
            var result = _innerDataEntity.Write(table);

            // Runs after the inner write so the restored key columns are computed from the values
            // that were just saved.
            ReAddDynamicPrimaryKeyColumns(table, primaryKeyColumnsInDynamic);

            foreach (var row in addedRowsWithErrors)
                row.SetAdded();

            foreach (var row in rowsWithErrors)
                row.RowError = "Error while calculating dynamic column";

            return result;
        }

        /// <summary>
        /// Filters _dynamicColumns instead of iterating the removed columns, so the key columns
        /// come back in their definition order. The key is then rebuilt from the connection
        /// definition.
        /// </summary>
        private void ReAddDynamicPrimaryKeyColumns(DataTable table, IReadOnlyCollection<DataColumn> dynamicColumnsInKey)
        {
            if (!dynamicColumnsInKey.Any())
                return;

            //Keys must be re-added in original order.
            AddDynamicFields(table, _dynamicColumns
                .Where(x => dynamicColumnsInKey.Any(d => d.ColumnName.Equals(x.Name)))
                .Select(x => x));
            table.PrimaryKey = CloudConnectorDataTableExtender.GetConnectionDefinitionPrimaryKey(table).Select(columnName => table.Columns[columnName]).ToArray();
        }

        private void RemoveDynamicColumns(DataTable table)
        {
            foreach(IDynamicColumnDefinition dynamicColumn in _dynamicColumns)
            {
                if (table.Columns.Contains(dynamicColumn.Name))
                    table.Columns.Remove(dynamicColumn.Name);
            }
        }

        /// <summary>
        /// Example: with key {Id, Calc} where Calc is dynamic, [Calc] is returned and the key is
        /// reset to the source's own key, {Id}. A source key with no columns throws, because no key
        /// would remain once Calc is removed.
        /// </summary>
        private  List<DataColumn> GetAndRemoveDynamicPrimaryKeyColumns(DataTable table)
        {
            var primaryKeyColumnsInDynamic = table.PrimaryKey
                .Where(primaryKey => _dynamicColumns.Select(x => x.Name).Contains(primaryKey.ColumnName)).ToList();

            if (!primaryKeyColumnsInDynamic.Any())
                return new List<DataColumn>();

            if (CloudConnectorDataTableExtender.GetConnectionOriginalPrimaryKey(table).Length == 0)
                throw ErrorHandling.CreateException("Error while writing value data: Usage of dynamic columns as primary key is only possible if the data source contains a primary key independent of the dynamic column.");

            table.PrimaryKey = CloudConnectorDataTableExtender.GetConnectionOriginalPrimaryKey(table).Select(columnName => table.Columns[columnName]).ToArray();
            table.ClearDataSet();

            return primaryKeyColumnsInDynamic;
        }

        /// <summary>
        /// SetValue maps the dynamic column's value onto the record, and CopyTo writes the record's
        /// fields back into the row's source columns. A failure is logged as a warning, and each
        /// row is listed only once, even if several dynamic columns fail on it.
        /// </summary>
        private void UpdateRows(DataTable table, IDynamicColumnDefinition dynamicColumn, List<DataRow> rowsWithErrors)
        {
            CalculatedColumn calculatedColumn = GetCalculatedColumn(dynamicColumn, table);

            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                {
                    try
                    {
                        var record = row.CreateRecord();
                        calculatedColumn.SetValue(record, row[dynamicColumn.Name]);
                        record.CopyTo(row);
                    }
                    catch (Exception ex)
                    {
                        var exception = ErrorHandling.CreateException(ex, "Could not write value to dynamic column '{0}'.", dynamicColumn.Name);
                        Logger.LogException(LoggingLevel.Warning, exception);
                        if (!rowsWithErrors.Contains(row))
                            rowsWithErrors.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Only the inner entity is tested; expressions are compiled only when Read or Write runs.
        /// </summary>
        public void TestConnection()
        {
            _innerDataEntity.TestConnection();
        }
    }
}
