/*
 * Builds the fixed, ordered list of columns a file system query returns and turns elements into
 * row values. The constructor registers thirteen columns under names resolved through FieldNames,
 * then optionally Owner and ExtendedAttributes, so a table has 13 to 15 columns. CreateColumns
 * lays out a DataTable in that order. FillDataRow and the index-based getters read values by the
 * same positions, so the list order is what ties the schema to the rows.
 */
namespace Syrilix.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Syrilix.Common;
    using Syrilix.Common.Interfaces;

    internal class ColumnDefinitions
    {
        private readonly string _rootPath;

        private readonly IList<IColumnDefinition> _columnDefinitions = new List<IColumnDefinition>();

        public ColumnDefinitions(string rootPath, FieldNames fieldNames, bool includeExtendedAttributes, bool includeOwner)
        {
            this._rootPath        = rootPath;

            // FilePath holds the element path relative to the root, with forward slashes; see
            // CreateRelativePath.
            this.AddColumn(fieldNames.ColumnNameFilePath, this.CreateRelativePath);
            this.AddColumn(fieldNames.ColumnNameFileContent, CreateFileReference);
            // ConflictRole carries the conflict marker taken from the file name, and the column is
            // flagged to be left out of automatic mapping.
            this.AddColumn(fieldNames.ConflictRoleField, CreateFileNameSuffix, false, true);
            this.AddColumn(fieldNames.ColumnNameLastChanged, x => x.Modified);
            this.AddColumn(fieldNames.ColumnNameCreated, x => x.Created);
            this.AddColumn(fieldNames.ColumnNameAccessed, x => x.Accessed, true);
            this.AddColumn(fieldNames.ColumnNameFileSize, x => x.Size, true);
            this.AddColumn(fieldNames.ColumnNameFileName, x => x.NameWithoutExtension, true);
            this.AddColumn(fieldNames.ColumnNameFileExtension, x => x.Extension, true);
            this.AddColumn(fieldNames.ColumnNameIsFolder, x => x.IsFolder);
            this.AddColumn(fieldNames.ColumnNameParent, x => x.Parent, true);
            this.AddColumn(fieldNames.ColumnNameRoot, x => x.Root, true);
            this.AddColumn(fieldNames.ColumnNameAttributes, x => x.Attributes, true);

            if (includeOwner)
            {
                this.AddColumn(fieldNames.ColumnNameOwner, x => x.Owner, true);
            }

            if (includeExtendedAttributes)
            {
                this.AddColumn(fieldNames.ColumnExtendedAttributes, x => x.ExtendedAttributes, true);
            }
        }

        public int ColumnCount
        {
            get
            {
                return this._columnDefinitions.Count;
            }
        }

        public void CreateColumns(DataTable table)
        {
            // Existing columns are cleared so the table's ordinals match the definition list
            // exactly.
            table.Columns.Clear();

            foreach (var columnDefinition in this._columnDefinitions)
            {
                var columnData = table.Columns.Add(columnDefinition.Name, columnDefinition.DataType);
                columnData.ReadOnly = columnDefinition.IsReadOnly;

                if (columnDefinition.ExcludeFromAutoMapping)
                {
                    columnData.ExtendedProperties.Add("excludeFromAutoMapping", true);
                }
            }
        }

        /// <summary>
        /// Writes one value per column into values and returns values.Length, not the column count;
        /// a null array yields 0. The array must have at least ColumnCount slots, and any slots
        /// past that are left untouched.
        /// </summary>
        public int FillDataRow(object[] values, IFileSystemElement element)
        {
            if (values == null)
            {
                return 0;
            }

            for (int columnIndex = 0; columnIndex < this._columnDefinitions.Count; columnIndex++)
            {
                values[columnIndex] = this.GetColumnDataByIndex(element, columnIndex);
            }

            return values.Length;
        }

        public object GetColumnDataByIndex(IFileSystemElement element, int index)
        {
            this.EnsureColumnIndexIsValid(index);

            return this._columnDefinitions[index].GetValue(element);
        }

        public object GetColumnDataByName(IFileSystemElement element, string columnName)
        {
            // Names are compared with ==, so case-sensitively; Single throws when no column, or
            // more than one column, carries this name.
            var columnDefinition = this._columnDefinitions.Single(x => x.Name == columnName);
            return columnDefinition.GetValue(element);
        }

        public string GetColumnName(int ordinal)
        {
            this.EnsureColumnIndexIsValid(ordinal);
            return this._columnDefinitions[ordinal].Name;
        }

        public Type GetColumnType(int ordinal)
        {
            this.EnsureColumnIndexIsValid(ordinal);
            return this._columnDefinitions[ordinal].DataType;
        }

        private void EnsureColumnIndexIsValid(int index)
        {
            // Valid indices run from 0 to Count - 1; with 13 columns, index 13 or -1 throws.
            if (index < 0 || index > this._columnDefinitions.Count - 1)
            {
                throw ErrorHandling.CreateException(Syrilix_FileSystem_Provider_Texts.InvalidIndexErrorMessage, index, this._columnDefinitions.Count);
            }
        }

        private static IFileReference CreateFileReference(IFileSystemElement fileSystemElement)
        {
            // Content is exposed as a reference carrying path, folder flag and size, not as the
            // file bytes.
            return new FileReference(fileSystemElement.Path, fileSystemElement.IsFolder, fileSystemElement.Size);
        }

        private void AddColumn<T>(string name, Func<IFileSystemElement, T> extractionFunc, bool readOnly = false, bool excludeFromAutmapping = false)
        {
            this._columnDefinitions.Add(new ColumnDefinition<T>(name, extractionFunc, readOnly, excludeFromAutmapping));
        }

        /// <summary>
        /// Example: root C:\data and path C:\data\sub\a.txt lose the root to give \sub\a.txt, which
        /// then becomes /sub/a.txt.
        /// </summary>
        private string CreateRelativePath(IFileSystemElement fileSystemElement)
        {
            string path =  fileSystemElement.Path;

            // Remove root folder from path
            if (Syrilix.Common.PathUtility.FilePath.StartsWith(path, this._rootPath))
            {
                path = path.Substring(this._rootPath.Length);
            }

            // A root given with a trailing backslash leaves sub\a.txt, so the leading backslash is
            // restored before separators are converted.
            if (!path.StartsWith("\\"))
            {
                path = "\\" + path;
            }

            path = path.Replace('\\', '/');

            return path;
        }

        private static string CreateFileNameSuffix(IFileSystemElement element)
        {
            var filePath = Syrilix.Common.FilePath.Create(element.Path, '\\');
            // Example: a file name report (L2CC-CONFLICT).txt yields CONFLICT from group 1; a name
            // without the marker gives an empty string.
            Match match = Constants.FileNameSuffixRegex.Match(filePath.FileName);

            if (!match.Success)
            {
                return string.Empty;
            }

            return match.Groups[1].Value;
        }
    }
}
