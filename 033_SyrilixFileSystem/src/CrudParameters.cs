/*
 * Wraps one DataRow so file-system commands can read and write its file fields through typed
 * properties, with the column names supplied by a FieldNames instance. Every read goes through
 * ReadColumn, which falls back to a default when the column is missing or holds a value of another
 * type. Every write goes through SetColumn, which ignores deleted or detached rows and columns the
 * schema lacks. Original-version reads give the path and change time the row had before its
 * pending edits, which the commands use to spot renames and external changes.
 */
using System;
using System.Data;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    internal partial class CrudParameters
    {
        private readonly DataRow _row;
        /// <summary>
        /// Maps each logical field to this table's column name; a name absent from the table makes
        /// reads return defaults and writes do nothing.
        /// </summary>
        private readonly FieldNames _fieldNames;

        public CrudParameters(DataRow row, FieldNames fieldNames)
        {
            _row = row;
            _fieldNames = fieldNames;
        }

        /// <summary>
        /// A missing column or a DBNull value yields an empty string rather than null.
        /// </summary>
        public string FilePath => ReadColumn(_fieldNames.ColumnNameFilePath, string.Empty);

        public bool IsFolder => ReadColumn(_fieldNames.ColumnNameIsFolder, false);

        public IStreamSource FileContent => ReadColumn<IStreamSource>(_fieldNames.ColumnNameFileContent, null);

        public DateTime? Created
        {
            get => ReadColumn<DateTime?>(_fieldNames.ColumnNameCreated);
            set => SetColumn(_fieldNames.ColumnNameCreated, value);
        }

        private void SetColumn<T>(string columnName, T value)
        {
            var rowState = _row.RowState;
            if (rowState == DataRowState.Deleted || rowState == DataRowState.Detached)
            {
                // accessing deleted rows raises an exception, but in this case it is no problem to ignore this issue
                return;
            }
            if (!_row.Table.Columns.Contains(columnName))
            {
                // ignore values that don't fit to the defined schema.
                return;
            }
            var column = _row.Table.Columns[columnName];
            using (column.DisableReadOnly())
            {
                // A DateTime? without a value compares equal to null here, so clearing Created or
                // LastChanged stores DBNull when the column allows it and throws otherwise.
                if (value == null)
                {
                    if (column.AllowDBNull)
                    {
                        _row[column] = DBNull.Value;
                    }
                    else
                    {
                        throw ErrorHandling.CreateException("Column '" + columnName + "' does not allow null value!");
                    }
                }
                else
                {
                    _row[column] = value;
                }
            }
        }

        private T ReadColumn<T>(string columnName, T defaultValue = default)
        {
            using (_row.AccessDeleted())
            {
                var table = _row.Table;
                if (!table.Columns.Contains(columnName))
                {
                    //values that don't fit to the schema are neither contained in rows nor in excess data, so we just return the default value
                    return defaultValue;
                }
                var value = _row[columnName];
                // DBNull is not a T, so a DBNull LastChanged comes back as null for DateTime? and
                // a DBNull IsFolder as false; a boxed DateTime does match DateTime? and is
                // returned.
                if (!(value is T))
                {
                    return defaultValue;
                }
                return (T)value;
            }
        }



        public DateTime GetOriginalLastChanged()
        {
            // A DBNull original LastChanged counts as no original version.
            return _row.HasVersion(DataRowVersion.Original) ? (_row[_fieldNames.ColumnNameLastChanged, DataRowVersion.Original] as DateTime?) ?? DateTime.MinValue : DateTime.MinValue;
        }
                
        public DateTime? LastChanged
        {
            get => ReadColumn<DateTime?>(_fieldNames.ColumnNameLastChanged);
            set => SetColumn(_fieldNames.ColumnNameLastChanged, value);
        }

        /// <summary>
        /// Null when the original path is DBNull; empty for rows with no original version, such as
        /// newly added ones.
        /// </summary>
        public string OldFilePath => _row.HasVersion(DataRowVersion.Original) ? _row[_fieldNames.ColumnNameFilePath, DataRowVersion.Original] as string : string.Empty;

        public void SetSkipped(string reason)
        {
            _row.SetSkipped(reason);
        }

        public bool IsForceOverwriteEnabled()
        {
            return _row.Table.IsForceOverwriteEnabled();
        }
    }
}
