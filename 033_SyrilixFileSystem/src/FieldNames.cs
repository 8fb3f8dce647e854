/*
 * Maps the fixed column names the file system exposes, such as path, content, timestamps and size,
 * to the names the caller asked for. Each property looks up its original name in the given field
 * list and returns that field's alias when it has one. A query that selects Size as Bytes
 * therefore gets "Bytes" for ColumnNameFileSize. With no match, or an empty alias, the original
 * name is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;

namespace Syrilix.FileSystem
{
	internal class FieldNames
	{
		private readonly IEnumerable<SqlIdentifier> _fields;

		private const string _originalColumnNameFilePath = "FilePath";
		private const string _originalColumnNameFileContent = "FileContent";
		/// <summary>
		/// The property for this column is ColumnNameLastChanged, though the column itself is named
		/// "Modified".
		/// </summary>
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

		public FieldNames(IEnumerable<SqlIdentifier> fields) => _fields = fields;

		public string ColumnNameFilePath => GetFieldName(_originalColumnNameFilePath);

		public string ColumnNameFileContent => GetFieldName(_originalColumnNameFileContent);

		public string ColumnNameLastChanged => GetFieldName(_originalColumnNameLastChanged);

		public string ColumnNameCreated => GetFieldName(_originalColumnNameCreated);

		public string ColumnNameFileSize => GetFieldName(_originalColumnNameFileSize);

		public string ColumnNameFileName => GetFieldName(_originalColumnNameFileName);

		public string ConflictRoleField => GetFieldName(_originalConflictRoleField);

		public string ColumnNameFileExtension => GetFieldName(_originalColumnNameFileExtension);

		public string ColumnNameIsFolder => GetFieldName(_originalColumnNameIsFolder);

		public string ColumnNameAccessed => GetFieldName(_originalColumnNameAccessed);

		public string ColumnNameParent => GetFieldName(_originalColumnNameParent);

		public string ColumnNameRoot => GetFieldName(_originalColumnNameRoot);

		public string ColumnNameAttributes => GetFieldName(_originalColumnNameAttributes);

		public string ColumnNameOwner => GetFieldName(_originalColumnNameOwner);

		public string ColumnExtendedAttributes => GetFieldName(_originalColumnNameExtendedAttributes);

		/// <summary>
		/// Matching ignores case and takes the first identifier whose name fits, so if two fields
		/// are both named "size", only the first one's alias counts. Each identifier checked before
		/// a match must be a SqlName, or the cast throws InvalidCastException.
		/// </summary>
		private string GetFieldName(string originalFieldName)
		{
			var sqlIdentifier = _fields.FirstOrDefault(x => ((SqlName) x).Name.EqualsIgnoreCase(originalFieldName));
			if (sqlIdentifier == null)
			{
				return originalFieldName;
			}

			var fieldAlias = sqlIdentifier.Alias;
			return string.IsNullOrEmpty(fieldAlias)
					   ? originalFieldName
					   : fieldAlias;
		}
	}
}
