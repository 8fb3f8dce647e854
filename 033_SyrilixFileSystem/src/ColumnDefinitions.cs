/*
 * Maps file-system elements onto rows of a DataTable. An ordered list of column definitions is
 * built lazily on first use. Its order sets the ordinals used by CreateColumns, FillDataRow and
 * the by-index getters, so they all agree on which value sits at which position. Each column's
 * availability decides whether it is left out, read-only or writable. The owner and
 * extended-attribute columns are appended only when the constructor flags ask for them.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using System.Linq;
using System.Data;
using JetBrains.Annotations;

namespace Syrilix.FileSystem
{
    internal class ColumnDefinitions
    {
        private readonly FileSystem _fileSystem;

        private readonly FieldNames _fieldNames;

        private readonly bool _includeExtendedAttributes;

        private readonly bool _includeOwner;
        /// <summary>
        /// Built once on first access and then reused; the file system's availabilities and the two
        /// flags are read only at that moment.
        /// </summary>
        private readonly Lazy<IColumnDefinition[]> _columnDefinitions;

        public ColumnDefinitions(FileSystem fileSystem, FieldNames fieldNames, bool includeExtendedAttributes, bool includeOwner)
        {
            _fileSystem = fileSystem;

            _fieldNames = fieldNames;

            _includeExtendedAttributes = includeExtendedAttributes;

            _includeOwner = includeOwner;

            _columnDefinitions = new Lazy<IColumnDefinition[]>(CreateColumnDefinitions);
        }

        /// <summary>
        /// Thirteen columns are added in a fixed order, then optionally Owner and
        /// ExtendedAttributes. The last-changed and created columns drop out when the file system
        /// reports None for them, so the count ranges from 11 to 15. For example, both dates
        /// available and no extras gives 13.
        /// </summary>
        private IColumnDefinition[] CreateColumnDefinitions()
        {
            // Relative paths and root paths use differently configured formatters; the parent
            // column shares the relative one.
            var relativePathUtility = new Common.PathUtility(true, false, false, '/', '\\');

            var rootPathUtility = new Common.PathUtility(false, false, false, '/', '\\');

            var columnDefinitionBuilder = new ColumnDefinitionBuilder();

            // Omitting the availability argument makes a column read-only, and only columns given
            // Full are writable. The conflict-role column is the only one flagged to be excluded
            // from auto mapping.
            columnDefinitionBuilder.Add(_fieldNames.ColumnNameFilePath, x => relativePathUtility.Format(x.RelativePath), FieldAvailability.Full)
                .Add(_fieldNames.ColumnNameFileContent, x => x.CreateStreamSource(), FieldAvailability.Full)
                .Add(_fieldNames.ConflictRoleField, CreateFileNameSuffix, FieldAvailability.Full, true)
                .Add(_fieldNames.ColumnNameLastChanged, x => x.Modified, _fileSystem.GetLastChangedAvailability())
                .Add(_fieldNames.ColumnNameCreated, x => x.Created, _fileSystem.GetCreatedAvailability())
                .Add(_fieldNames.ColumnNameAccessed, x => x.Accessed)
                .Add(_fieldNames.ColumnNameFileSize, x => x.Size)
                .Add(_fieldNames.ColumnNameFileName, x => x.NameWithoutExtension)
                .Add(_fieldNames.ColumnNameFileExtension, x => x.Extension)
                .Add(_fieldNames.ColumnNameIsFolder, x => x.IsFolder, FieldAvailability.Full)
                .Add(_fieldNames.ColumnNameParent, x => relativePathUtility.Format(x.Parent))
                .Add(_fieldNames.ColumnNameRoot, x => rootPathUtility.Format(x.Root))
                .Add(_fieldNames.ColumnNameAttributes, x => x.Attributes);

            if (_includeOwner)
            {
                columnDefinitionBuilder.Add(_fieldNames.ColumnNameOwner, x => x.Owner);
            }

            if (_includeExtendedAttributes)
            {
                columnDefinitionBuilder.Add(_fieldNames.ColumnExtendedAttributes, x => x.ExtendedAttributes);
            }

            return columnDefinitionBuilder.ToArray();
        }

        public int ColumnCount => _columnDefinitions.Value.Length;

        public void CreateColumns([NotNull] DataTable table)
        {
            // Existing columns are removed first so the table's column ordinals match the
            // definition order exactly.
            table.Columns.Clear();

            foreach (var columnDefinition in _columnDefinitions.Value)
            {
                var column = table.Columns.Add(columnDefinition.Name, columnDefinition.DataType);

                column.ReadOnly = columnDefinition.IsReadOnly;

                if (columnDefinition.ExcludeFromAutoMapping)
                {
                    // Marker for consumers of the DataTable; only the conflict-role column carries
                    // it.
                    column.ExtendedProperties.Add("excludeFromAutoMapping", true);
                }
            }
        }

        /// <summary>
        /// Writes one element's values into the caller's array in column order, so the array needs
        /// at least ColumnCount slots. A null array writes nothing and returns 0; otherwise the
        /// array's length is returned.
        /// </summary>
        public int FillDataRow([NotNull] object[] values, IElement element)
        {
            if (values == null)
            {
                return 0;
            }

            for (var i = 0; i < _columnDefinitions.Value.Length; ++i)
            {
                values[i] = GetColumnDataByIndex(element, i);
            }

            return values.Length;
        }

        public object GetColumnDataByIndex(IElement element, int index)
        {
            EnsureColumnIndexIsValid(index);
            return _columnDefinitions.Value[index].GetValue(element);
        }

        public object GetColumnDataByName(IElement element, string columnName)
        {
            // Single throws when no column, or more than one, has exactly this name; the
            // comparison is case-sensitive.
            return _columnDefinitions.Value.Single(x => x.Name == columnName).GetValue(element);
        }

        public string GetColumnName(int ordinal)
        {
            EnsureColumnIndexIsValid(ordinal);
            return _columnDefinitions.Value[ordinal].Name;
        }

        public Type GetColumnType(int ordinal)
        {
            EnsureColumnIndexIsValid(ordinal);
            return _columnDefinitions.Value[ordinal].DataType;
        }

        private void EnsureColumnIndexIsValid(int index)
        {
            // Valid indexes run from 0 to ColumnCount - 1; with 13 columns, both 13 and -1 throw.
            if (index < 0 || index > _columnDefinitions.Value.Length - 1)
            {
                throw Common.ErrorHandling.CreateException(Syrilix_FileSystem_Provider_Texts.InvalidIndexErrorMessage, index,
                                                           _columnDefinitions.Value.Length);
            }
        }

        /// <summary>
        /// Reads the conflict role from a file name. The relative path is parsed with a backslash
        /// separator, and its file name is matched against FileNameSuffixRegex, returning the first
        /// group. For example, "report (L2CC-CONFLICT).txt" yields "CONFLICT", and a name without
        /// the marker yields an empty string.
        /// </summary>
        private static string CreateFileNameSuffix(IElement element)
        {
            var filePath = CloudConnector.Common.FilePath.Create(element.RelativePath, '\\');

            var fileNameSuffixMatch = Constants.FileNameSuffixRegex.Match(filePath.FileName);

            return fileNameSuffixMatch.Success ? fileNameSuffixMatch.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// Collects definitions in call order; Add returns the builder so calls can be chained.
        /// </summary>
        private class ColumnDefinitionBuilder
        {
            private readonly List<IColumnDefinition> _columns = new List<IColumnDefinition>();

            public ColumnDefinitionBuilder Add<T>(string name, Func<IElement, T> extractionFunc, FieldAvailability availability = FieldAvailability.ReadOnly, bool excludeFromAutomapping = false)
            {
                // None means the column is not created at all, so it takes no ordinal.
                if (availability != FieldAvailability.None)
                {
                    _columns.Add(new ColumnDefinition<T>(name,
                                                         element => extractionFunc(element),
                                                         availability == FieldAvailability.ReadOnly,
                                                         excludeFromAutomapping));
                }

                return this;
            }

            /// <summary>
            /// Chosen when the lambda returns a nullable value type. DataColumn does not accept
            /// Nullable&lt;T&gt; as its type, so the column is typed as T and a missing value is
            /// stored as DBNull.Value.
            /// </summary>
            public ColumnDefinitionBuilder Add<T>(string name, Func<IElement, T?> extractionFunc, FieldAvailability availability = FieldAvailability.ReadOnly, bool excludeFromAutomapping = false) where T : struct
            {
                if (availability != FieldAvailability.None)
                {
                    _columns.Add(new ColumnDefinition<T>(name,
                        element => (object) extractionFunc(element) ?? DBNull.Value,
                        availability == FieldAvailability.ReadOnly,
                        excludeFromAutomapping));
                }

                return this;
            }

            public IColumnDefinition[] ToArray()
            {
                return _columns.ToArray();
            }
        }
    }
}
