/*
 * Exposes a string field named ConflictRole that reads and writes a suffix kept inside another
 * field's text. For document libraries it delegates to a FilePathSuffixedField over the file path
 * field, and for other lists to a SuffixedField over the title field. The choice is made again on
 * every read and write, not at construction.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class FileNameSuffixField : FieldDefinition
    {
        private readonly List _list;
        private readonly IFieldDefinition _documentLibraryField;
        private readonly IFieldDefinition _listField;

        public FileNameSuffixField(List list, FilePathField filePathField, IFieldDefinition titleField)
        {
            _list = list;
            // Both wrappers are built up front, and each call uses the one that SuffixedField
            // picks.
            _documentLibraryField = new FilePathSuffixedField(filePathField);
            _listField = new SuffixedField(titleField);
        }

        public override Type DataType
        {
            get { return typeof (string); }
        }

        public override string Name
        {
            get { return "ConflictRole"; }
        }

        public override bool ExcludeFromAutomapping
        {
            get { return true; }
        }

        #region Data Access

        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            return SuffixedField.GetValue(listItem);
        }

        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            SuffixedField.SetValue(listItem, value);
        }

        #endregion

        private IFieldDefinition SuffixedField
        {
            // Reads the list's BaseTemplate and BaseType, so those properties must be loaded on
            // the list before GetValue or SetValue is called.
            get { return _list.IsDocumentLibrary() ? _documentLibraryField : _listField; }
        }
    }
}
