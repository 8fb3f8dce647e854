using System;
using System.Data;

using Syrilix.Common.Interfaces;
using Syrilix.Data;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// Constructs the crud parameters and wraps them.
    /// </summary>
    internal partial class CrudParameters
    {
        private readonly DataRow _row;
        private readonly FieldNames _fieldNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="CrudParameters" /> class.
        /// </summary>
        public CrudParameters(DataRow row, FieldNames fieldNames)
        {
            _row = row;
            _fieldNames = fieldNames;
        }

        /// <summary>
        /// Gets the relative path of a data row in a file system (e.g. "C:\folder\a.txt" or "a.txt").
        /// </summary>
        /// <validity>Not null, not empty, no trailing slash, no leading slash, no composition of volume labels like "C:\".</validity>
        public string FilePath => ReadColumn(_fieldNames.ColumnNameFilePath, string.Empty);

        /// <summary>
        /// Gets a value indicating whether the file represents a folder.
        /// </summary>
        public bool IsFolder => ReadColumn(_fieldNames.ColumnNameIsFolder, false);

        /// <summary>
        /// Gets the file content data row parameter. Allows <see langword="null" />.
        /// </summary>
        public IFileReference FileContent => ReadColumn<IFileReference>(_fieldNames.ColumnNameFileContent, null);

        /// <summary>
        /// Gets the created timestamp for this file.
        /// </summary>
        public DateTime? Created
        {
            get => ReadColumn<DateTime?>(_fieldNames.ColumnNameCreated);
            set => SetColumn(_fieldNames.ColumnNameCreated, value);
        }

        private void SetColumn<T>(string columnName, T value)
        {
            if (_row.RowState == DataRowState.Deleted || _row.RowState == DataRowState.Detached)
            {
                return;
            }

            if (!_row.Table.Columns.Contains(columnName))
            {
                return;
            }

            _row[columnName] = value;
        }

        private T ReadColumn<T>(string columnName, T defaultValue)
        {
            using (DataRowExtender.AccessDeleted(_row))
            {
                if (!_row.Table.Columns.Contains(columnName))
                {
                    return defaultValue;
                }

                var value = _row[columnName];
                return value is T converted
                     ? converted
                     : defaultValue;
            }
        }

        /// <summary>
        /// Gets the original changed <see cref="DataRowVersion"/>.
        /// </summary>
        public DateTime GetOriginalLastChanged()
        {
            return _row.HasVersion(DataRowVersion.Original)
                ? (_row[_fieldNames.ColumnNameLastChanged, DataRowVersion.Original] as DateTime?) ?? DateTime.MinValue
                : DateTime.MinValue;
        }

        /// <summary>
        /// Gets the last changed <see cref="DateTime"/>.
        /// </summary>
        public DateTime? LastChanged
        {
            get => ReadColumn<DateTime?>(_fieldNames.ColumnNameLastChanged);
            set => SetColumn(_fieldNames.ColumnNameLastChanged, value);
        }

        /// <summary>
        /// Gets the old file path.
        /// </summary>
        public string OldFilePath => _row.HasVersion(DataRowVersion.Original)
            ? _row[_fieldNames.ColumnNameFilePath, DataRowVersion.Original] as string
            : string.Empty;

        /// <summary>
        /// Gets the extended attributes.
        /// </summary>
        public string ExtendedAttributes
        {
            get => ReadColumn<string>(_fieldNames.ColumnExtendedAttributes);
            set => SetColumn(_fieldNames.ColumnExtendedAttributes, value);
        }

        /// <summary>
        /// Sets the row as skipped.
        /// </summary>
        /// <param name="reason">The reason.</param>
        public void SetSkipped(string reason) => DataRowSkipMark.SetSkipped(_row, reason);

        /// <summary>
        /// Determines whether [is force overwrite enabled].
        /// </summary>
        public bool IsForceOverwriteEnabled()
        {
            return _row.Table.IsForceOverwriteEnabled();
        }
    }
}
