/*
 * Extension methods over ADO.NET DataTable and DataSet that read and write extended properties,
 * copy rows and tables, swap a column's type, find rows by primary key or by column values, and
 * report primary-key and auto-increment key columns. Lookups by key go through Rows.Find, while
 * lookups by column value build a DataTable.Select filter string. The change-extraction helpers
 * strip every constraint from the live table while GetChanges runs and restore it in a finally
 * block. The resulting copy then goes into its own DataSet with constraints off. Constraint
 * failures become RefinedConstraintException messages that name the first row and column carrying
 * a relevant error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

using Syrilix.Common;
using Syrilix.Data.Interfaces;

namespace Syrilix.Data

{
    public static class CommonDataTableExtender
    {
        /// <summary>
        /// Key in ExtendedProperties under which SetDataSourcePrimaryKey stores its value and
        /// GetDataSourcePrimaryKey reads it back.
        /// </summary>
        private const string EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY = "DataSourcePrimaryKey";
        /// <summary>
        /// Key in ExtendedProperties read by HasAutoIncrementKeyColumn; when present, its value
        /// must be a bool or the cast there throws.
        /// </summary>
        private const string DUMMY_AUTOINCREMENTKEY_MARKER = "hasDummyAutoIncrementKey";

        public static void SetExtendedProperty<T>(this DataTable table, string propertyName, T value)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            table.ExtendedProperties[propertyName] = value;
        }

        public static T GetExtendedProperty<T>(this DataTable table, string propertyName, T defaultValue)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            PropertyCollection propertyCollection = table.ExtendedProperties;
            if (!propertyCollection.Contains(propertyName))
                return defaultValue;

            // The stored value is cast straight to T, so a value of another type throws
            // InvalidCastException instead of falling back to defaultValue; the default applies
            // only when the key is absent.
            return (T)propertyCollection[propertyName];
        }

        public static DataRow CloneRow(this DataTable table, DataRow row)
        {
            ErrorHandling.CheckForNull(nameof(table), table);
            ErrorHandling.CheckForNull(nameof(row), row);

            // The row takes this table's schema and is detached; the caller must add it to Rows,
            // and row must have a compatible item count for the ItemArray assignment to succeed.
            DataRow cloneRow = table.NewRow();
            // Cloning the array copies the slot values only; reference-type values stay shared
            // with the source row.
            cloneRow.ItemArray = (object[])row.ItemArray.Clone();
            return cloneRow;
        }

        public static void EnsureTableName(this DataTable table, string alternativeName)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            if (string.IsNullOrEmpty(table.TableName))
            {
                // alternativeName is used only to identify the table in the message and as the
                // exception's parameter name; nothing is assigned to TableName.
                string message = $"The table which is alternatively identified as '{alternativeName}' has no actual table-name!";
                throw new ArgumentException(message, alternativeName);
            }
        }

        public static void ClearDataSet(this DataTable table)
        {
            if (table.DataSet != null)
            {
                // Every relation of the whole DataSet is cleared, not only this table's, because
                // Tables.Remove refuses a table that still takes part in a relation.
                table.DataSet.Relations.Clear();
                table.DataSet.Tables.Remove(table);
            }
        }

        public static DataColumn ChangeColumnType<TSource, TTarget>(this DataTable table, DataColumn column, Func<TSource, TTarget> conversion)
        {
            // Adapts a typed conversion to the object-returning overload so both share one
            // implementation.
            return table.ChangeColumnType<TSource>(column, typeof(TTarget), x => (object)conversion(x));
        }

        public static DataColumn ChangeColumnType<TSource>(this DataTable table, DataColumn column, Type targetType, Func<TSource, object> conversion)
        {
            // Works through a second column named "TMP", so a table that already has a column with
            // that name makes Add throw.
            DataColumn tmpColumn = table.Columns.Add("TMP", targetType);

            foreach (DataRow row in table.Rows)
            {
                object value = row[column];
                // Null and DBNull skip the conversion and stay DBNull; every other value is cast
                // to TSource, which throws when the stored type differs.
                if (value == null || value == DBNull.Value)
                {
                    row[tmpColumn] = DBNull.Value;
                    continue;
                }
                row[tmpColumn] = conversion((TSource)value);
            }

            // Only extended properties are carried over; caption, default value, AllowDBNull and
            // similar settings take the new column's defaults.
            foreach (object key in column.ExtendedProperties.Keys)
            {
                tmpColumn.ExtendedProperties[key] = column.ExtendedProperties[key];
            }

            string columnName = column.ColumnName;
            // The original must go before the rename, otherwise the names would clash; the
            // returned column sits at the end of the column list, so ordinals change.
            table.Columns.Remove(columnName);
            tmpColumn.ColumnName = columnName;

            return tmpColumn;
        }

        public static void EnsurePrimaryKey(this DataTable table)
        {
            if (HasPrimaryKey(table))
                return;

            string message = string.Format(Syrilix_Data_Texts.MissingPrimaryKeyErrorMessage, table.TableName);
            throw new MissingPrimaryKeyException(message);
        }

        public static DataRow FindRow(this DataTable table, IDataRowId id)
        {
            try
            {
                // Only a cast failure on the key values is mapped to null; a missing primary key
                // or a wrong number of values still throws from Rows.Find.
                return table.Rows.Find(id.ToArray());
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        public static DataRow FindRow(this DataTable table, string id)
        {
            // The id is split on ';' or ',' and part i is converted for key column i with the
            // invariant culture, so for an int plus string key "12;ab" becomes [12, "ab"]; more
            // parts than key columns throws IndexOutOfRangeException, and key values containing a
            // separator can't be written.
            string[] keys = id.Split(new[] { ';', ',' });
            List<object> keysList = new List<object>();
            for (int i = 0; i < keys.Length; ++i)
            {
                Type columnType = table.PrimaryKey[i].DataType;
                TypeConverter converter = TypeDescriptor.GetConverter(columnType);
                object key = converter.ConvertFromInvariantString(keys[i]);
                keysList.Add(key);
            }

            return table.Rows.Find(keysList.ToArray());
        }

        public static ICollection<DataRow> FindRows(this DataTable table, string columnName, object value)
        {
            DataColumn column = table.Columns[columnName];
            return FindRows(table, column, value);
        }

        public static ICollection<DataRow> FindRows<T>(this DataTable table, string columnName, Predicate<T> criterion)
        {
            // Every row in Rows is visited, including deleted ones, whose current values throw
            // when read; DBNull also fails the cast to T unless T is object.
            return table.Rows.Cast<DataRow>().Where(row => criterion((T)row[columnName])).ToList();
        }

        public static DataRow FindRow(this DataTable table, string columnName, object value)
        {
            // Returns the first row matched by the Select filter, or null when none matches.
            return FindRows(table, columnName, value).FirstOrDefault();
        }

        private static ICollection<DataRow> FindRows(DataTable table, DataColumn column, object value)
        {
            return FindRows(table, new[] { column }, new[] { value });
        }

        public static ICollection<DataRow> FindRows(this DataTable table, ICollection<DataColumn> columns, ICollection<object> values)
        {
            // Builds a Select expression; for a string column Name and an int column Id with
            // values "O'Neil" and 5 the filter is "[Name]='O''Neil' AND [Id]=5".
            var sb = new StringBuilder();

            // columns and values are paired by position, so values needs at least as many items as
            // columns.
            for (int index = 0; index < columns.Count; index++)
            {
                DataColumn column = columns.ElementAt(index);
                object value = values.ElementAt(index);

                // A null value means no row can match, so the search returns nothing instead of
                // filtering for DBNull.
                if (value == null)
                    return new DataRow[0];

                string columnName = column.ColumnName;
                columnName = "[" + columnName + "]";

                value = value.ToString().Replace("'", "''");

                // An empty text value also short-circuits to no rows, so rows holding an empty
                // string are never found this way.
                if (value.ToString() == string.Empty)
                    return new DataRow[0];

                string valueDelimiter = "'";
                // Only Int32 columns get an unquoted literal; every other type is compared as
                // quoted text.
                if (column.DataType == typeof(int))
                    valueDelimiter = string.Empty;

                sb.Append($"{columnName}={valueDelimiter}{value}{valueDelimiter}{" AND "}");
            }

            string constraints = sb.ToString();
            // An empty column list yields no filter, and no rows are returned rather than every
            // row.
            if (constraints == string.Empty)
                return new DataRow[0];

            // Strips the trailing " AND " that every loop pass appends.
            constraints = constraints.Remove(constraints.Length - " AND ".Length);

            // Select without a row-state argument returns current rows, so deleted rows are not
            // part of the result.
            return table.Select(constraints);
        }

        public static DataColumn GetAutoIncrementKeyColumn(this DataTable table)
        {
            return table.GetAutoIncrementKeyColumns().FirstOrDefault();
        }

        public static IEnumerable<DataColumn> GetAutoIncrementKeyColumns(this DataTable table)
        {
            if (table == null)
                return null;

            // The query is lazy, so it reflects the key and columns as they are when enumerated,
            // not when this method returns.
            IEnumerable<DataColumn> keyColumns = table.Columns.Cast<DataColumn>().Where(column => column.AutoIncrement && table.PrimaryKey.Contains(column));
            return keyColumns;
        }

        public static IEnumerable<DataColumn> GetNonAutoIncrementIntegerKeyColumns(this DataTable table)
        {
            if (table == null)
                return null;

            // Only Int32 key columns count; other integer types such as Int64 are not reported.
            IEnumerable<DataColumn> keyColumns = table.Columns.Cast<DataColumn>().Where(column => column.DataType == typeof(int) && table.PrimaryKey.Contains(column) && !column.AutoIncrement);
            return keyColumns;
        }

        public static int GetChangedRowCount(this DataTable table, DataRowState dataRowState)
        {
            if (dataRowState == DataRowState.Unchanged)
            {
                // Unchanged rows are counted directly on the live table without building a change
                // copy.
                return table.Rows.Cast<DataRow>().Count(x => x.RowState == DataRowState.Unchanged);
            }
            DataTable tableChanges = table.GetChangesIgnoreConstraints(dataRowState);
            // GetChanges yields null when no row has the requested state, which is counted as 0.
            return tableChanges?.Rows.Count ?? 0;
        }

        public static int GetChangedRowCount(this DataTable table)
        {
            DataTable changes = table.GetChangesIgnoreConstraints();
            return changes?.Rows.Count ?? 0;
        }

        private static DataTable GetChangesIgnoreConstraintsInternal(DataTable table, Func<DataTable, DataTable> getTableChanges)
        {
            // Constraints and key are snapshotted first so they can be restored after they are
            // detached below.
            Constraint[] constraints = table.Constraints.Cast<Constraint>().ToArray();
            DataColumn[] keyColumns = table.PrimaryKey;
            string[] keyColumnNames = table.PrimaryKey.Select(x => x.ColumnName).ToArray();

            foreach (DataColumn column in keyColumns)
                column.AllowDBNull = true;
            // With no constraints on the source, GetChanges can copy change subsets such as a
            // deleted and an added row that share a key without failing.
            table.Constraints.Clear();

            DataTable result;
            try
            {
                result = getTableChanges(table);
            }
            finally
            {
                // Runs even when GetChanges throws, so the live table always gets its constraints
                // and key back; the key is reassigned explicitly after the constraints are
                // re-added.
                table.Constraints.AddRange(constraints.ToArray());
                table.PrimaryKey = keyColumns;
            }

            if (result == null)
                return null;

            // The copy gets its own DataSet with EnforceConstraints off, so the primary key set
            // below is not checked against duplicate key values in the change rows.
            var changesDataSet = new DataSet { EnforceConstraints = false };
            changesDataSet.Tables.Add(result);

            DataColumn[] primaryKeyColumns = new DataColumn[keyColumnNames.Count()];

            for (int index = 0; index < keyColumnNames.Length; index++)
            {
                // Key columns are matched in the copy by name, ignoring case, and a missing name
                // throws ApplicationException.
                DataColumn primaryKeyColumn = result.GetColumnByColumnName(keyColumnNames[index]);
                primaryKeyColumns[index] = primaryKeyColumn;
            }

            result.PrimaryKey = primaryKeyColumns;
            return result;
        }

        public static DataTable GetChangesIgnoreConstraints(this DataTable table, DataRowState rowState)
        {
            return GetChangesIgnoreConstraintsInternal(table, t => t.GetChanges(rowState));
        }

        public static DataTable GetChangesIgnoreConstraints(this DataTable table)
        {
            return GetChangesIgnoreConstraintsInternal(table, t => t.GetChanges());
        }

        public static IEnumerable<DataColumn> GetCorrespondingColumns(this DataTable table, DataColumn otherTableColumn)
        {
            DataColumnCollection otherColumns = table.Columns;
            // A column with the same name wins; otherwise the other column's caption is tried as a
            // column name here.
            if (otherColumns.Contains(otherTableColumn.ColumnName))
            {
                return new[] { otherColumns[otherTableColumn.ColumnName] };
            }

            string otherColumnCaption = otherTableColumn.Caption;
            var otherColumnsList = new List<DataColumn>();

            if (!otherColumns.Contains(otherColumnCaption))
            {
                return otherColumnsList;
            }

            // The caption match is accepted only if the other column's own table has no column
            // named after that caption, so the result has zero or one element; for example,
            // caption "CustomerId" on column "CUST_ID" matches this table's "CustomerId" only when
            // the other table has no "CustomerId" column.
            DataTable sourceTable = otherTableColumn.Table;
            if (!sourceTable.Columns.Contains(otherColumnCaption))
                otherColumnsList.Add(otherColumns[otherColumnCaption]);
            return otherColumnsList;
        }

        private static DataColumn GetColumnByColumnName(this DataTable dataTable, string columnName)
        {
            // Matches column names with a case-insensitive current-culture comparison and takes
            // the first hit; no match throws ApplicationException.
            DataColumn primaryKeyColumn = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(c => string.Equals(c.ColumnName, columnName, StringComparison.CurrentCultureIgnoreCase));
            if (primaryKeyColumn != null)
                return primaryKeyColumn;

            string message = string.Format(Syrilix_Data_Texts.ColumnWithNameDoesNotExistErrorMessage, columnName, dataTable.TableName);
            throw new ApplicationException(message);
        }

        public static bool HasAutoIncrementKeyColumn(this DataTable table, bool includeDummyAutoIncrementKeys = true)
        {
            if (table == null)
                return false;

            // When dummy keys are excluded, a table whose marker property is true reports no
            // auto-increment key, whatever its columns say.
            if (!includeDummyAutoIncrementKeys && table.ExtendedProperties[DUMMY_AUTOINCREMENTKEY_MARKER] != null && (bool)table.ExtendedProperties[DUMMY_AUTOINCREMENTKEY_MARKER])
                return false;

            IEnumerable<DataColumn> keyColumns = table.GetAutoIncrementKeyColumns();
            return keyColumns.Any();
        }

        public static bool HasNonAutoIncrementIntegerKeyColumn(this DataTable table)
        {
            if (table == null)
                return false;

            IEnumerable<DataColumn> keyColumns = table.GetNonAutoIncrementIntegerKeyColumns();
            return keyColumns.Any();
        }

        public static bool HasPrimaryKey(this DataTable table)
        {
            return table.PrimaryKey != null && table.PrimaryKey.Length > 0;
        }

        public static void SetPrimaryKey(this DataTable table, string columnName, bool autoIncrement)
        {
            DataColumn primaryKeyColumn = GetColumnByColumnName(table, columnName);

            // The default is cleared so new rows get no preset key value; the column replaces any
            // existing key as the table's only key column.
            primaryKeyColumn.DefaultValue = DBNull.Value;
            primaryKeyColumn.AutoIncrement = autoIncrement;

            table.PrimaryKey = new[] { primaryKeyColumn };
        }

        public static void SetPrimaryKey(this DataTable table, string columnName)
        {
            table.SetPrimaryKey(columnName, autoIncrement: false);
        }

        private static IList<DataColumn> FindColumnsByCaption(IEnumerable columns, string caption)
        {
            // Exact, case-sensitive caption comparison; several columns may share a caption, so a
            // list is returned.
            return columns.Cast<DataColumn>().Where(column => column.Caption == caption).ToList();
        }

        public static void ReduceToColumns(this DataTable table, string[] fieldNames)
        {
            // An empty list or a "*" entry leaves every column in place.
            if (fieldNames.Any() && !fieldNames.Contains("*"))
            {
                var columns = new DataColumn[table.Columns.Count];
                // Iterates over a copied array because columns are removed from the live
                // collection inside the loop.
                table.Columns.CopyTo(columns, 0);
                foreach (DataColumn column in columns)
                {
                    // Names are compared ignoring case, and Hidden-mapped columns are always kept;
                    // a removed column that takes part in a constraint or expression makes Remove
                    // throw.
                    if (!fieldNames.Contains(column.ColumnName, StringComparer.OrdinalIgnoreCase) &&
                         table.Columns.Contains(column.ColumnName) &&
                         column.ColumnMapping != MappingType.Hidden)
                    {
                        table.Columns.Remove(column.ColumnName);
                    }
                }
            }
        }

        public static void ReduceToMaxRowCount(this DataTable table, int maxRows)
        {
            // A maxRows of zero or less means no limit.
            if (maxRows > 0 && table.Rows.Count > maxRows)
            {
                // Removes from the end, so with 10 rows and maxRows 3 the rows at indexes 9 down
                // to 3 go and 0 to 2 stay; RemoveAt drops rows outright instead of marking them
                // Deleted.
                for (int i = table.Rows.Count - 1; i >= maxRows; --i)
                {
                    table.Rows.RemoveAt(i);
                }
            }
        }

        public static IEnumerable<DataRow> GetDeletedRows(this DataTable table)
        {
            return new DeletedRows(table);
        }

        public static bool AllFieldNamesExistInTable(this DataTable table, string[] fieldNames, out string[] missingFields)
        {
            // "*" is never reported as missing; with a table that has only Id, ["Id", "*", "Foo"]
            // gives missingFields ["Foo"] and false.
            IEnumerable<string> nonexistentFields = fieldNames.Where(fieldName => fieldName != "*" && !table.Columns.Contains(fieldName));
            missingFields = nonexistentFields.ToArray();
            return !missingFields.Any();
        }

        private static string GetFirstErrorMessage(this DataTable table)
        {
            DataRow[] errors = GetRelevantErrors(table);
            // An empty string signals that there is nothing to refine; EnableConstraints and
            // RefineConstraintException both test for it.
            if (!errors.Any())
                return string.Empty;

            DataRow firstRowInError = errors.First();
            DataColumn[] columnsInError = firstRowInError.GetColumnsInError();
            // A row with no column errors gets the row-level message; otherwise the first column
            // in error is named as well.
            if (!columnsInError.Any())
            {
                return string.Format(Syrilix_Data_Texts.ConstraintViolationOnRowErrorMessage, firstRowInError.Id(), firstRowInError.RowError);
            }

            DataColumn firstColumnInError = columnsInError.First();
            return string.Format(Syrilix_Data_Texts.ConstraintViolationOnColumnErrorMessage, firstColumnInError.ColumnName, firstRowInError.Id(), firstRowInError.RowError);
        }

        private static DataRow[] GetRelevantErrors(this DataTable table)
        {
            return table.GetErrors().Where(x => x.HasRelevantErrors()).ToArray();
        }

        public static void ClearRowColumnsToBeSkippedOnReadBack(this DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                column.ClearRowColumnsToBeSkippedOnReadBack();
            }
        }

        public static void CopyRowsTo(this DataTable table, DataTable targetTable)
        {
            // The target is emptied first, so it ends up holding only this table's rows.
            targetTable.Rows.Clear();

            // ImportRow copies each row together with its row state and original values.
            foreach (DataRow row in table.Rows.Cast<DataRow>().ToArray())
            {
                targetTable.ImportRow(row);
            }
        }

        public static void EnableConstraints(this DataSet dataSet)
        {
            // Already-enforced constraints make this a no-op.
            if (dataSet.EnforceConstraints)
                return;

            try
            {
                dataSet.EnforceConstraints = true;
            }
            catch (ConstraintException ce)
            {
                // A failed switch leaves error marks on the offending rows, which the loop reads
                // to describe the first table with a relevant error.
                DataTable[] tables = dataSet.Tables.Cast<DataTable>().ToArray();
                foreach (DataTable table in tables)
                {
                    string errorMessage = GetFirstErrorMessage(table);
                    if (string.IsNullOrEmpty(errorMessage))
                        continue;

                    throw CreateRefinedConstraintException(ce, errorMessage, table.TableName);
                }

                // No table yielded a message, so the original exception's text is wrapped instead;
                // either way the catch block always throws.
                throw CreateRefinedConstraintException(ce, ce.Message);
            }
        }

        public static void SetDataSourcePrimaryKey(this DataTable table, IEnumerable<string> value)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            table.ExtendedProperties[EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY] = value;
        }

        public static IEnumerable<string> GetDataSourcePrimaryKey(this DataTable table)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            if (!table.ExtendedProperties.ContainsKey(EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY))
            {
                // A fresh empty list is returned when nothing was stored; if null was stored, null
                // comes back.
                return new List<string>();
            }

            return (IEnumerable<string>)table.ExtendedProperties[EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY];
        }

        private static RefinedConstraintException CreateRefinedConstraintException(ConstraintException originalException, string errorDetails, string tableName = null)
        {
            // For table "Orders" this gives " for table 'Orders'"; without a name the part is
            // empty.
            string tableMessage = string.IsNullOrEmpty(tableName) ? string.Empty : $" for table '{tableName}'";
            // tableMessage and errorDetails are passed, in that order, as the template's
            // arguments.
            return ErrorHandling.CreateException<RefinedConstraintException>(originalException, "Failed to enable constraints{0}. The most common case for this is that an error which occurred earlier left the data in an inconsistent state. {1}", tableMessage, errorDetails);
        }

        public static Exception RefineConstraintException(this DataTable table, ConstraintException originalException)
        {
            string errorMessage = GetFirstErrorMessage(table);
            if (string.IsNullOrEmpty(errorMessage))
            {
                // The result is returned, not thrown; the caller must throw it, and with nothing
                // to add it is the original exception instance itself.
                return originalException;
            }

            return CreateRefinedConstraintException(originalException, errorMessage, table.TableName);
        }

        /// <summary>
        /// Creates a new DataTable that contains a copy of the given DataTable without the columns that are identified by the columnNames parameter. This copy will be a deep copy.
        /// </summary>
        /// <returns>The copy of the DataTable. You must clean up this DataTable by yourself if you don't need it anymore.</returns>
        public static DataTable WithoutColumns(this DataTable dataTable, IEnumerable<string> columnNames)
        {
            ErrorHandling.CheckForNull(nameof(dataTable), dataTable);

            if (columnNames == null)
                throw ErrorHandling.CreateException<ArgumentNullException>(nameof(columnNames));

            // The names are materialized once, so a lazy sequence is enumerated only a single
            // time.
            var columnNamesList = columnNames.ToList();
            DataTable dataTableCopy = dataTable.Copy();
            foreach (string columnName in columnNamesList)
            {
                // Columns.Remove throws when a name does not exist in the copy, so every name must
                // be present.
                dataTableCopy.Columns.Remove(columnName);
            }

            return dataTableCopy;
        }
    }
}
