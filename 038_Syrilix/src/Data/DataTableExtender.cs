/*
 * Extension methods for ADO.NET tables: they set and read flags in a table's ExtendedProperties,
 * rebuild a column with a new type, and look up rows by primary key, by predicate or by a built
 * DataTable.Select filter. Other methods inspect key columns, count changes with constraints
 * lifted, trim columns and rows, and turn a ConstraintException into a message naming the first
 * row in error. The class keeps no state of its own beyond two property-key constants; all shared
 * state lives on the tables. GetChangesIgnoreConstraintsInternal removes and restores the source
 * table's constraints around GetChanges, then rebuilds the primary key on the copy by column name.
 * EnableConstraints and RefineConstraintException both build their text through
 * GetFirstErrorMessage.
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
    internal static class DataTableExtender
    {
        /// <summary>
        /// ExtendedProperties key read by HasAutoIncrementKeyColumn; when it holds true and dummy
        /// keys are excluded, the table counts as having no auto-increment key.
        /// </summary>
        private const string DUMMY_AUTOINCREMENTKEY_MARKER = "hasDummyAutoIncrementKey";
        /// <summary>
        /// ExtendedProperties key written by EnableForceOverwrite and read by
        /// IsForceOverwriteEnabled.
        /// </summary>
        private const string FORCE_OVERWRITE = "CloudConnector.ForceOverwrite";

        /// <summary>
        /// Stores true under the force-overwrite key; nothing in this class resets it.
        /// </summary>
        public static void EnableForceOverwrite(this DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);
            table.ExtendedProperties[FORCE_OVERWRITE] = true;
        }

        /// <summary>
        /// A missing key yields false; a present value is cast to bool, so anything other than a
        /// boxed bool under this key throws InvalidCastException.
        /// </summary>
        public static bool IsForceOverwriteEnabled(this DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);

            var propertyCollection = table.ExtendedProperties;
            if (!propertyCollection.Contains(FORCE_OVERWRITE))
            {
                return false;
            }

            var value = propertyCollection[FORCE_OVERWRITE];
            return (bool)value;
        }

        /// <summary>
        /// Only validates: a null or empty TableName throws ArgumentException, with alternativeName
        /// used both in the message and as the parameter name.
        /// </summary>
        public static void EnsureTableName(this DataTable table, string alternativeName)
        {
            ErrorHandling.CheckForNull("table", table);

            if (!string.IsNullOrEmpty(table.TableName))
            {
                return;
            }

            throw new ArgumentException("The table which is alternatively identified as '" + alternativeName +
                                        "' has no actual table-name!", alternativeName);
        }

        /// <summary>
        /// Every relation of the owning DataSet is cleared, not only those touching this table,
        /// because DataTableCollection.Remove rejects a table that takes part in a relation; a
        /// table without a DataSet is left as it is.
        /// </summary>
        public static void ClearDataSet(this DataTable table)
        {
            if (table.DataSet != null)
            {
                table.DataSet.Relations.Clear();
                table.DataSet.Tables.Remove(table);
            }
        }

        /// <summary>
        /// Forwards to the Type-based overload, passing typeof(TTarget) as the new column type.
        /// </summary>
        public static DataColumn ChangeColumnType<TSource, TTarget>(this DataTable table, DataColumn column, Func<TSource, TTarget> conversion)
        {
            return table.ChangeColumnType<TSource>(column, typeof(TTarget), x => conversion.Invoke(x));
        }

        /// <summary>
        /// Adds a column named "TMP" of the target type, fills it row by row, copies the old
        /// column's extended properties, removes the old column and gives TMP its name. The rebuilt
        /// column ends up last in the column order. If the table already has a "TMP" column, Add
        /// throws; if the old column cannot be removed, TMP stays in the table.
        /// </summary>
        public static DataColumn ChangeColumnType<TSource>(this DataTable table, DataColumn column, Type targetType, Func<TSource, object> conversion)
        {
            var temporaryColumn = table.Columns.Add("TMP", targetType);
            foreach (DataRow row in table.Rows)
            {
                var value = row[column];
                // Null cells become DBNull without calling conversion; other values are unboxed to
                // TSource, which must match the stored type exactly, e.g. an int cell 42 converted
                // with x => x.ToString() becomes "42".
                if (value == null || value == DBNull.Value)
                {
                    row[temporaryColumn] = DBNull.Value;
                }
                else
                {
                    row[temporaryColumn] = conversion((TSource)value);
                }
            }

            foreach (var key in column.ExtendedProperties.Keys)
            {
                temporaryColumn.ExtendedProperties[key] = column.ExtendedProperties[key];
            }

            // The name is captured before removal so the rebuilt column takes it over and callers
            // can still find the column by its old name.
            var columnName = column.ColumnName;
            table.Columns.Remove(columnName);

            temporaryColumn.ColumnName = columnName;
            return temporaryColumn;
        }

        /// <summary>
        /// Throws MissingPrimaryKeyException with the localized message when HasPrimaryKey is
        /// false.
        /// </summary>
        public static void EnsurePrimaryKey(this DataTable table)
        {
            if (table.HasPrimaryKey())
            {
                return;
            }

            throw new MissingPrimaryKeyException(string.Format(Syrilix_Data_Texts.MissingPrimaryKeyErrorMessage, table.TableName));
        }

        /// <summary>
        /// Searches by the id's values in primary-key order; an InvalidCastException from Find
        /// becomes null, but other failures such as a missing primary key still propagate.
        /// </summary>
        public static DataRow FindRow(this DataTable table, IDataRowId id)
        {
            try
            {
                return table.Rows.Find(id.ToArray());
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        /// <summary>
        /// Splits on ';' or ',' and converts each part with the TypeConverter of the key column at
        /// the same index, using the invariant culture; e.g. "7;abc" with a key of (int, string)
        /// becomes {7, "abc"}. More parts than key columns throws IndexOutOfRangeException.
        /// </summary>
        public static DataRow FindRow(this DataTable table, string id)
        {
            var strings = id.Split(new[] { ';', ',' });
            var objects = new List<object>();
            for (int i = 0; i < strings.Length; i++)
            {
                object value = TypeDescriptor.GetConverter(table.PrimaryKey[i].DataType).ConvertFromInvariantString(strings[i]);
                objects.Add(value);
            }

            return table.Rows.Find(objects.ToArray());
        }

        public static ICollection<DataRow> FindRows(this DataTable table, string columnName, object value)
        {
            var column = table.Columns[columnName];
            return table.FindRows(column, value);
        }

        /// <summary>
        /// The predicate runs in memory over every row; each cell is cast to T, so a DBNull cell
        /// throws unless T is object or DBNull.
        /// </summary>
        public static ICollection<DataRow> FindRows<T>(this DataTable table, string columnName, Predicate<T> criterion)
        {
            return table.Rows.Cast<DataRow>().Where(row => criterion((T) row[columnName])).ToList(); ;
        }

        /// <summary>
        /// First row matching the filter, or null when none matches.
        /// </summary>
        public static DataRow FindRow(this DataTable table, string columnName, object value)
        {
            return table.FindRows(columnName, value).FirstOrDefault();
        }

        private static ICollection<DataRow> FindRows(this DataTable table, DataColumn column, object value)
        {
            return table.FindRows(new[] { column }, new[] { value });
        }

        /// <summary>
        /// Pairs columns and values by index into a Select filter joined with AND; values must have
        /// at least as many items as columns. A null value, a value whose text is empty, or an
        /// empty column list returns no rows instead of matching. Example: Id (int) = 5 and Name =
        /// O'Neil gives "[Id]=5 AND [Name]='O''Neil'".
        /// </summary>
        public static ICollection<DataRow> FindRows(this DataTable table, ICollection<DataColumn> columns, ICollection<object> values)
        {
            var command = new StringBuilder();
            for (int i = 0; i < columns.Count; i++)
            {
                var column = columns.ElementAt(i);
                var value = values.ElementAt(i);
                if (value == null)
                {
                    return new DataRow[0];
                }

                var columnName = column.ColumnName;
                // Brackets let the filter accept column names that contain spaces.
                columnName = "[" + columnName + "]";
                // Doubling single quotes escapes them inside the quoted literal of the filter
                // expression.
                value = value.ToString().Replace("'", "''");
                if (value.ToString() == string.Empty)
                {
                    return new DataRow[0];
                }

                var quote = "'";
                // Only int columns are left unquoted; every other type, including long or decimal,
                // is compared as a quoted literal.
                if (column.DataType == typeof(int))
                {
                    quote = string.Empty;
                }

                command.Append(string.Format("{0}={1}{2}{1}{3}", columnName, quote, value, " AND "));
            }

            var criteria = command.ToString();
            if (criteria == string.Empty)
            {
                return new DataRow[0];
            }

            // Each clause was written with a trailing " AND ", so exactly one is cut off here.
            criteria = criteria.Remove(criteria.Length - " AND ".Length);
            return table.Select(criteria);
        }

        /// <summary>
        /// First primary-key column with AutoIncrement, or null when there is none.
        /// </summary>
        public static DataColumn GetAutoIncrementKeyColumn(this DataTable table)
        {
            return table.GetAutoIncrementKeyColumns().FirstOrDefault();
        }

        /// <summary>
        /// A null table yields null rather than an empty sequence; the filter is lazy and reads
        /// PrimaryKey only when enumerated.
        /// </summary>
        public static IEnumerable<DataColumn> GetAutoIncrementKeyColumns(this DataTable table)
        {
            return table == null ? null : table.Columns.Cast<DataColumn>().Where(column =>
                                                column.AutoIncrement
                                                   && table.PrimaryKey.Contains(column));
        }

        /// <summary>
        /// Int32 primary-key columns without AutoIncrement; other integer types are not included.
        /// </summary>
        public static IEnumerable<DataColumn> GetNonAutoIncrementIntegerKeyColumns(this DataTable table)
        {
            return table == null ? null : table.Columns.Cast<DataColumn>().Where(column =>
                            column.DataType == typeof(int)
                            && table.PrimaryKey.Contains(column)
                            && !column.AutoIncrement);
        }

        /// <summary>
        /// Unchanged rows are counted directly on the table; any other state goes through a copy of
        /// the changes, and a null copy counts as zero.
        /// </summary>
        public static int GetChangedRowCount(this DataTable table, DataRowState dataRowState)
        {
            if (dataRowState == DataRowState.Unchanged)
            {
                return table.Rows.Cast<DataRow>().Count(x => x.RowState == DataRowState.Unchanged);
            }

            var changes = GetChangesIgnoreConstraints(table, dataRowState);
            return changes == null ? 0 : changes.Rows.Count;
        }

        /// <summary>
        /// Counts every added, modified and deleted row through a constraint-free copy.
        /// </summary>
        public static int GetChangedRowCount(this DataTable table)
        {
            var changes = GetChangesIgnoreConstraints(table);
            return changes == null ? 0 : changes.Rows.Count;
        }

        /// <summary>
        /// Snapshots the constraints and primary key, makes the key columns nullable, clears all
        /// constraints and runs the getter. The finally block puts constraints and key back even
        /// when the getter throws.
        /// </summary>
        private static DataTable GetChangesIgnoreConstraintsInternal(DataTable table, Func<DataTable, DataTable> getTableChanges)
        {
            var originalConstraints = table.Constraints.Cast<Constraint>().ToArray();
            var originalPrimaryKeys = table.PrimaryKey;
            var orignalPrimaryKeyColumnNames = table.PrimaryKey.Select(x => x.ColumnName).ToArray();

            foreach (var column in originalPrimaryKeys)
            {
                column.AllowDBNull = true;
            }

            table.Constraints.Clear();
            DataTable changes;
            try
            {
                changes = getTableChanges(table);
            }
            finally
            {
                table.Constraints.AddRange(originalConstraints.ToArray());
                table.PrimaryKey = originalPrimaryKeys;
            }

            if (changes == null)
            {
                return null; // null indicates: no relevant changes (e.g. "Deleted" without any deleted row)
            }

            // The copy is placed in a DataSet with EnforceConstraints off, so the primary key set
            // below is not checked against copied rows that may hold duplicate or null keys.
            var dataSet = new DataSet();
            dataSet.EnforceConstraints = false;
            dataSet.Tables.Add(changes);
            // Key columns are looked up by name, ignoring case, in the original key order; a
            // missing one throws ApplicationException.
            var primaryKeys = new DataColumn[orignalPrimaryKeyColumnNames.Count()];
            for (int i = 0; i < orignalPrimaryKeyColumnNames.Length; i++)
            {
                var primaryKeyColumn = changes.GetColumnByColumnName(orignalPrimaryKeyColumnNames[i]);
                primaryKeys[i] = primaryKeyColumn;
            }

            changes.PrimaryKey = primaryKeys;
            return changes;
        }

        public static DataTable GetChangesIgnoreConstraints(this DataTable table, DataRowState rowState)
        {
            return GetChangesIgnoreConstraintsInternal(table, t => t.GetChanges(rowState));
        }

        public static DataTable GetChangesIgnoreConstraints(this DataTable table)
        {
            return GetChangesIgnoreConstraintsInternal(table, t => t.GetChanges());
        }

        /// <summary>
        /// An exact name match wins. Otherwise the other column's Caption is tried, and accepted
        /// only if the other table has no column of that name, which avoids a clash. Example:
        /// "CustNo" with caption "CustomerNumber" maps to this table's "CustomerNumber". The result
        /// holds at most one column and is empty when nothing matches.
        /// </summary>
        public static IEnumerable<DataColumn> GetCorrespondingColumns(this DataTable table, DataColumn otherTableColumn)
        {
            var columns = table.Columns;
            if (columns.Contains(otherTableColumn.ColumnName))
            {
                return new[] { columns[otherTableColumn.ColumnName] };
            }

            // ** compatibility via "Caption":
            var otherColumnName = otherTableColumn.Caption;

            var list = new List<DataColumn>();
            if (columns.Contains(otherColumnName))
            {
                if (!otherTableColumn.Table.Columns.Contains(otherColumnName))
                {
                    list.Add(columns[otherColumnName]);
                }

                return list;
            }

            return list;
        }

        /// <summary>
        /// Matches ignoring case under the current culture and throws ApplicationException naming
        /// column and table when nothing matches.
        /// </summary>
        private static DataColumn GetColumnByColumnName(this DataTable dataTable, string columnName)
        {
            var matchingColumn = dataTable.Columns.Cast<DataColumn>().
                        FirstOrDefault(c => string.Equals(c.ColumnName, columnName, StringComparison.CurrentCultureIgnoreCase));
            ErrorHandling.CheckIfConditionFulfilled(() => matchingColumn != null,
                () => new ApplicationException(string.Format(Syrilix_Data_Texts.ColumnWithNameDoesNotExistErrorMessage, columnName, dataTable.TableName)));
            return matchingColumn;
        }

        /// <summary>
        /// Null tables have no key. With dummies excluded, a true marker wins over any real
        /// auto-increment column; a marker that is not a bool throws InvalidCastException.
        /// </summary>
        public static bool HasAutoIncrementKeyColumn(this DataTable table, bool includeDummyAutoIncrementKeys = true)
        {
            if (table == null)
            {
                return false;
            }

            if (!includeDummyAutoIncrementKeys &&
                (table.ExtendedProperties[DUMMY_AUTOINCREMENTKEY_MARKER] != null &&
                (bool)table.ExtendedProperties[DUMMY_AUTOINCREMENTKEY_MARKER]))
            {
                return false;
            }

            return table.GetAutoIncrementKeyColumns().Any();
        }

        public static bool HasNonAutoIncrementIntegerKeyColumn(this DataTable table)
        {
            if (table == null)
            {
                return false;
            }

            return table.GetNonAutoIncrementIntegerKeyColumns().Any();
        }

        public static bool HasPrimaryKey(this DataTable table)
        {
            // True only when at least one key column exists.
            return (table.PrimaryKey != null) && (table.PrimaryKey.Length > 0);
        }

        /// <summary>
        /// The column is found ignoring case and becomes the sole primary key, replacing any
        /// previous key. DefaultValue is cleared before AutoIncrement is set, because ADO.NET
        /// refuses AutoIncrement on a column that has a default value.
        /// </summary>
        public static void SetPrimaryKey(this DataTable table, string columnName, bool autoIncrement)
        {
            var column = GetColumnByColumnName(table, columnName);
            column.DefaultValue = DBNull.Value;
            column.AutoIncrement = autoIncrement;
            table.PrimaryKey = new[] { column };
        }

        public static void SetPrimaryKey(this DataTable table, string columnName)
        {
            table.SetPrimaryKey(columnName, false);
        }

        private static IList<DataColumn> FindColumnsByCaption(IEnumerable columns, string caption)
        {
            // Compares captions exactly and case-sensitively.
            return columns.Cast<DataColumn>().Where(column => column.Caption == caption).ToList();
        }

        /// <summary>
        /// An empty list or one containing "*" keeps every column. Otherwise each column not named,
        /// ignoring case, is removed, but Hidden-mapped columns are always kept. Columns are copied
        /// to an array first so removal does not disturb the loop.
        /// </summary>
        public static void ReduceToColumns(this DataTable table, string[] fieldNames)
        {
            if (fieldNames.Any() && !fieldNames.Contains("*"))
            {
                var currentColumns = new DataColumn[table.Columns.Count];
                table.Columns.CopyTo(currentColumns, 0);

                foreach (var column in currentColumns)
                {
                    if (!fieldNames.Contains(column.ColumnName, StringComparer.OrdinalIgnoreCase) && table.Columns.Contains(column.ColumnName) && column.ColumnMapping != MappingType.Hidden)
                    {
                        table.Columns.Remove(column.ColumnName);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the first maxRows rows, and zero or a negative value means no limit. Removal runs
        /// from the end so lower indices stay valid: 10 rows with maxRows 3 removes indices 9 down
        /// to 3. RemoveAt drops rows outright rather than marking them deleted.
        /// </summary>
        public static void ReduceToMaxRowCount(this DataTable table, int maxRows)
        {
            if (maxRows > 0 && table.Rows.Count > maxRows)
            {
                for (int i = table.Rows.Count - 1; i >= maxRows; i--)
                {
                    table.Rows.RemoveAt(i);
                }
            }
        }

        public static IEnumerable<DataRow> GetDeletedRows(this DataTable table)
        {
            // Wraps the table in a DeletedRows sequence.
            return new DeletedRows(table);
        }

        /// <summary>
        /// "*" never counts as missing; missingFields lists the absent names in input order, and
        /// the result is true only when that list is empty.
        /// </summary>
        public static bool AllFieldNamesExistInTable(this DataTable table, string[] fieldNames, out string[] missingFields)
        {
            var missingFieldsEnumerator = from fieldName in fieldNames
                                          where fieldName != "*" && !table.Columns.Contains(fieldName)
                                          select fieldName;
            missingFields = missingFieldsEnumerator.ToArray();
            return !missingFields.Any();
        }

        /// <summary>
        /// Looks only at rows whose errors pass HasRelevantErrors. The first such row's first
        /// column in error gives a column-level message, otherwise a row-level one. An empty string
        /// means there is nothing to report.
        /// </summary>
        private static string GetFirstErrorMessage(this DataTable table)
        {
            DataRow[] errors = table.GetRelevantErrors();
            if (!errors.Any())
            {
                return string.Empty;
            }

            var row = errors.First();
            var columns = row.GetColumnsInError();
            if (!columns.Any())
            {
                return string.Format(Syrilix_Data_Texts.ConstraintViolationOnRowErrorMessage, row.Id(), row.RowError);
            }

            var column = columns.First();
            return string.Format(Syrilix_Data_Texts.ConstraintViolationOnColumnErrorMessage, column.ColumnName, row.Id(), row.RowError);
        }

        private static DataRow[] GetRelevantErrors(this DataTable table)
        {
            return table.GetErrors().Where(x => x.HasRelevantErrors()).ToArray();
        }

        public static void ClearRowColumnsToBeSkippedOnReadBack(this DataTable table)
        {
            // Applies the per-column clearing to each column of the table.
            foreach (DataColumn column in table.Columns)
            {
                column.ClearRowColumnsToBeSkippedOnReadBack();
            }
        }

        /// <summary>
        /// Target rows are cleared first; ImportRow then copies each row together with its row
        /// state and its original and current values.
        /// </summary>
        public static void CopyRowsTo(this DataTable table, DataTable targetTable)
        {
            targetTable.Rows.Clear();
            foreach (DataRow row in table.Rows.Cast<DataRow>().ToArray())
            {
                targetTable.ImportRow(row);
            }
        }

        /// <summary>
        /// Does nothing when constraints are already enforced. On ConstraintException, tables are
        /// checked in order, and the first with a reportable row error gives an exception naming
        /// that table. If none has one, the original message is wrapped without a table name.
        /// </summary>
        public static void EnableConstraints(this DataSet dataSet)
        {
            if (dataSet.EnforceConstraints)
            {
                return;
            }

            try
            {
                dataSet.EnforceConstraints = true;
            }
            catch (ConstraintException ex)
            {
                // Tables are copied to an array before the loop.
                foreach (DataTable table in dataSet.Tables.Cast<DataTable>().ToArray())
                {
                    var errorDetails = table.GetFirstErrorMessage();
                    if (!string.IsNullOrEmpty(errorDetails))
                    {
                        throw CreateRefinedConstraintException(ex, errorDetails, table.TableName);
                    }
                }

                throw CreateRefinedConstraintException(ex, ex.Message);
            }
        }

        /// <summary>
        /// A null or empty table name omits the table part; "orders" gives " for table 'orders'".
        /// </summary>
        private static RefinedConstraintException CreateRefinedConstraintException(ConstraintException originalException, string errorDetails, string tableName = null)
        {
            var tablePart = string.IsNullOrEmpty(tableName) ? string.Empty : string.Format(" for table '{0}'", tableName);
            return ErrorHandling.CreateException<RefinedConstraintException>(originalException,
                   "Failed to enable constraints{0}. The most common case for this is that an error which occurred earlier left the data in an inconsistent state. {1}",
                   tablePart, errorDetails);
        }

        /// <summary>
        /// Returns the original exception unchanged when no row error can be described, so callers
        /// can always throw the result.
        /// </summary>
        public static Exception RefineConstraintException(this DataTable table, ConstraintException originalException)
        {
            var errorDetails = table.GetFirstErrorMessage();
            if (string.IsNullOrEmpty(errorDetails))
            {
                return originalException;
            }

            return CreateRefinedConstraintException(originalException, errorDetails, table.TableName);
        }

        /// <summary>
        /// A missing property returns defaultValue; a present one is unboxed to T and must be of
        /// exactly that type.
        /// </summary>
        public static T GetExtendedProperty<T>(this DataTable table, string propertyName, T defaultValue)
        {
            var propertyCollection = table.ExtendedProperties;
            if (!propertyCollection.Contains(propertyName))
            {
                return defaultValue;
            }

            var value = (T)propertyCollection[propertyName];
            return value;
        }

        /// <summary>
        /// Works on a Copy, so the source table keeps its columns. Each name must exist in the
        /// copy, otherwise Remove throws ArgumentException.
        /// </summary>
        public static DataTable WithoutColumns(this DataTable dataTable, IEnumerable<string> columnNames)
        {
            ErrorHandling.CheckForNull("dataTable", dataTable);
            if (columnNames == null)
            {
                throw ErrorHandling.CreateException<ArgumentNullException>("columnNames");
            }

            var columnNamesConfirmed = columnNames.ToList();
            var copy = dataTable.Copy();
            foreach (var columnName in columnNamesConfirmed)
            {
                copy.Columns.Remove(columnName);
            }

            return copy;
        }
    }
}
