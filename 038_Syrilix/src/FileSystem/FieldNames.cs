/*
 * Resolves the column names the provider should use from the fields named in a query. Each
 * property maps one fixed internal name, such as FilePath or Modified, to the alias given for that
 * field. It falls back to the internal name when the field is absent or has no alias.
 * ColumnDefinitions reads these properties in its constructor to name its columns.
 */
namespace Syrilix.FileSystem
{
    using System.Collections.Generic;
    using Syrilix.Common;
    using Syrilix.Data;
    using System.Linq;

    internal class FieldNames
    {
        /// <summary>
        /// These constants are both the default column names and the keys matched against the
        /// query's field names.
        /// </summary>
        private const string _originalColumnNameFilePath = "FilePath";

        private const string _originalColumnNameFileContent = "FileContent";

        private const string _originalColumnNameLastChanged = "Modified";

        private const string _originalColumnNameCreated = "Created";

        private const string _originalColumnNameFileSize = "Size";

        private const string _originalColumnNameFileName = "FileName";

        private const string _originalConflictRoleField = "ConflictRole";

        private const string _originalColumnNameFileExtension = "FileExtension";

        private const string _originalColumnNameIsFolder = "IsFolder";

        private const string _originalColumnNameAccessed = "Accessed";

        private const string _originalColumnNameParent = "Parent";

        private const string _originalColumnNameRoot = "Root";

        private const string _originalColumnNameAttributes = "Attributes";

        private const string _originalColumnNameOwner = "Owner";

        private const string _originalColumnNameExtendedAttributes = "ExtendedAttributes";

        /// <summary>
        /// The empty-array initializer is replaced by whatever the constructor receives.
        /// </summary>
        private readonly IEnumerable<SqlElement> _fields = new SqlElement[0];

        /// <summary>
        /// The sequence is searched again on every property read, so a lazily built sequence is
        /// evaluated each time.
        /// </summary>
        public FieldNames(IEnumerable<SqlElement> fields)
        {
            this._fields = fields;
        }

        public string ColumnNameFilePath
        {
            get
            {
                return this.GetFieldName(_originalColumnNameFilePath);
            }
        }

        public string ColumnNameFileContent
        {
            get
            {
                return this.GetFieldName(_originalColumnNameFileContent);
            }
        }

        public string ColumnNameLastChanged
        {
            get
            {
                return this.GetFieldName(_originalColumnNameLastChanged);
            }
        }

        public string ColumnNameCreated
        {
            get
            {
                return this.GetFieldName(_originalColumnNameCreated);
            }
        }

        public string ColumnNameFileSize
        {
            get
            {
                return this.GetFieldName(_originalColumnNameFileSize);
            }
        }

        public string ColumnNameFileName
        {
            get
            {
                return this.GetFieldName(_originalColumnNameFileName);
            }
        }

        public string ConflictRoleField
        {
            get
            {
                return this.GetFieldName(_originalConflictRoleField);
            }
        }

        public string ColumnNameFileExtension
        {
            get
            {
                return this.GetFieldName(_originalColumnNameFileExtension);
            }
        }

        public string ColumnNameIsFolder
        {
            get
            {
                return this.GetFieldName(_originalColumnNameIsFolder);
            }
        }

        public string ColumnNameAccessed
        {
            get
            {
                return this.GetFieldName(_originalColumnNameAccessed);
            }
        }

        public string ColumnNameParent
        {
            get
            {
                return this.GetFieldName(_originalColumnNameParent);
            }
        }

        public string ColumnNameRoot
        {
            get
            {
                return this.GetFieldName(_originalColumnNameRoot);
            }
        }

        public string ColumnNameAttributes
        {
            get
            {
                return this.GetFieldName(_originalColumnNameAttributes);
            }
        }

        public string ColumnNameOwner
        {
            get
            {
                return this.GetFieldName(_originalColumnNameOwner);
            }
        }

        /// <summary>
        /// Read by ColumnDefinitions only when extended attributes are requested, just as the owner
        /// name is read only when the owner is included.
        /// </summary>
        public string ColumnExtendedAttributes
        {
            get
            {
                return this.GetFieldName(_originalColumnNameExtendedAttributes);
            }
        }

        /// <summary>
        /// Example: a field with Name FilePath and Alias p makes ColumnNameFilePath return p; the
        /// same field without an alias returns FilePath.
        /// </summary>
        private string GetFieldName(string originalFieldName)
        {
            // Only the first field matched via EqualsIgnoreCase counts; later duplicates with
            // other aliases are ignored.
            var element = this._fields.FirstOrDefault(x => x.Name.EqualsIgnoreCase(originalFieldName));
            if (element == null)
            {
                return originalFieldName;
            }

            var alias = element.Alias;
            // A null or empty alias is treated as no alias.
            if (!string.IsNullOrEmpty(alias))
            {
                return alias;
            }

            return originalFieldName;
        }
    }
}
