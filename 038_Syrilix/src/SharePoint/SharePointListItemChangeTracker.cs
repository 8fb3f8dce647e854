/*
 * Wraps a CSOM ListItem and buffers field assignments in _fieldValues until Update writes them all
 * to the item and clears the buffer. Reads through the indexer and FieldValues see buffered values
 * in place of the item's. Move relocates the item's file and runs a request on the context
 * immediately.
 */
using System.Collections.Generic;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    public class SharePointListItemChangeTracker
    {
        private readonly ListItem _listItem;
        private readonly PathUtility _pathUtility = PathUtility.Url;
        private readonly Dictionary<string, object> _fieldValues;
        
        public SharePointListItemChangeTracker(ListItem listItem)
        {
            _listItem = listItem;
            _fieldValues = new Dictionary<string, object>();
        }

        public Dictionary<string, object> FieldValues
        {
            get
            {
                var fieldValues = _listItem.FieldValues;

                // Buffered values overwrite entries in the dictionary the item returns, so pending
                // changes show up here and keys exist only in the buffer are added.
                foreach (var pair in _fieldValues)
                    fieldValues[pair.Key] = _fieldValues[pair.Key];

                return fieldValues;
            }
        }

        public int Id => _listItem.Id;
        public File File => _listItem.File;
        public ClientRuntimeContext Context => _listItem.Context;

        public void DeleteObject()
        {
            _listItem.DeleteObject();
        }

        public void Update()
        {
            foreach (var pair in _fieldValues)
                _listItem[pair.Key] = pair.Value;
            _listItem.Update();
            // The buffer is cleared after Update, so a second Update without new assignments
            // writes nothing from it.
            _fieldValues.Clear();
        }

        public object this[string key]
        {
            // A pending value wins over the item's value, even if that value is null.
            get => _fieldValues.ContainsKey(key)
                ? _fieldValues[key]
                : _listItem[key];

            set
            {
                if (!_fieldValues.ContainsKey(key))
                    _fieldValues.Add(key, value);
                else
                    _fieldValues[key] = value;
            }
        }

        public void Move(string targetPath)
        {
            var clientContext = (ClientContext) _listItem.Context;
            
            // An Id of -1 returns early, as does an item whose values lack FileRef.
            if (Id == -1)
                return;
            if (!FieldValues.ContainsKey("FileRef"))
                return;
            
            // This reads through the indexer, so a FileRef assigned but not yet written counts as
            // the current path. A missing value becomes an empty string.
            var currentPath = this["FileRef"] as string ?? string.Empty;
            if (_pathUtility.AreEqual(targetPath, currentPath))
                return;

            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, "The file path of item '{0}' has changed from '{1}' to '{2}'. Moving item...", Id, currentPath, targetPath);
            try
            {
                var file = File;
                // Outside document libraries, the file is looked up by its FileRef instead of
                // through the item's File property.
                if (!_listItem.ParentList.IsDocumentLibrary())
                    file = clientContext.GetFile(this["FileRef"] as string);
                file.MoveTo(targetPath);

                // Executing here sends the move at once, together with anything else already
                // queued on this context, and reloads the item.
                clientContext.Load(_listItem);
                clientContext.ExecuteQuery();
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown with the item ID and both paths, and the original
                // exception is kept as the inner one.
                throw new System.InvalidOperationException(
                    $"Error while moving item '{Id}' from '{currentPath}' to '{targetPath}': {ex.Message}", ex);
            }
        }
    }
}
